/*
 * A first-recharge limited-purchase element. At start it unpacks a tuple parameter into purchase
 * data and a reward row. It then picks one banner node by reward type, loads the title, slogan and
 * scene images, fills up to four reward slots and wires the buy button. Every update redraws the
 * purchase progress and the button state from that purchase data. Reward slots whose item is
 * flagged for special tips get a preview badge that opens a dialog listing a discount package's
 * rewards.
 */
using System.Collections.Generic;
using ProtoTable;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 限时购买
    /// </summary>
    [UiBind("Other/Activity/FirstRecharge/UnitFirstRechargeItem")]
    public class UnitFirstRechargeItem : BaseElement
    {
        /// <summary>
        /// Fields are bound to prefab nodes by their UiBind names. The four numbered groups that
        /// follow are the four reward slots.
        /// </summary>
        [UiBind("立即充值")] private GameObject mCharge;
        [UiBind("充值价格 文本")] private UIText mPrice;
        [UiBind("货币图标")] private UIImage mCurrency;
        [UiBind("累计充值进度 数值")] private UIText mProgress;
        [UiBind("累计充值进度 图片")] private UIImage mImgProgress;
        [UiBind("累计充值进度")] private GameObject mProgressLine;
        [UiBind("背景图片")] private UIImage mBg;
        [UiBind("敢达图片")] private UIImage mGundam;
        [UiBind("物品图片")] private UIImage mMaterial;
        [UiBind("机师图片")] private UIImage mPoliter;
        [UiBind("前景图片")] private UIImage mFg;
        [UiBind("Slogan图片")] private UIImage mSlogan;
        [UiBind("奖励标题")] private UIImage mTitle;

        [UiBind("奖励列表节点")] private GameObject mRewardNode;
        [UiBind("奖励1")] private GameObject mReward1;
        [UiBind("奖励物品Icon1")] private UIImage mRewardIcon1;
        [UiBind("奖励物品名称1")] private UIText mRewardName1;
        [UiBind("碎片图标1")] private GameObject fragment1;
        [UiBind("额外角标1")] private UIImage cornerIcon1;
        [UiBind("预览角标1")] private GameObject previewIcon1;
        [UiBind("奖励2")] private GameObject mReward2;
        [UiBind("奖励物品Icon2")] private UIImage mRewardIcon2;
        [UiBind("奖励物品名称2")] private UIText mRewardName2;
        [UiBind("碎片图标2")] private GameObject fragment2;
        [UiBind("额外角标2")] private UIImage cornerIcon2;
        [UiBind("预览角标2")] private GameObject previewIcon2;
        [UiBind("奖励3")] private GameObject mReward3;
        [UiBind("奖励物品Icon3")] private UIImage mRewardIcon3;
        [UiBind("奖励物品名称3")] private UIText mRewardName3;
        [UiBind("碎片图标3")] private GameObject fragment3;
        [UiBind("额外角标3")] private UIImage cornerIcon3;
        [UiBind("预览角标3")] private GameObject previewIcon3;
        [UiBind("奖励4")] private GameObject mReward4;
        [UiBind("奖励物品Icon4")] private UIImage mRewardIcon4;
        [UiBind("奖励物品名称4")] private UIText mRewardName4;
        [UiBind("碎片图标4")] private GameObject fragment4;
        [UiBind("额外角标4")] private UIImage cornerIcon4;
        [UiBind("预览角标4")] private GameObject previewIcon4;

        /// <summary>
        /// These are parallel arrays built in OnStart so that reward slot i can be addressed by
        /// index, in order from slot 1 to slot 4.
        /// </summary>
        private GameObject[] mRewards;
        private UIImage[] mRewardIcons;
        private UIText[] mTxtRewardCounts;
        private GameObject[] fragments;
        private UIImage[] cornerIcons;
        private GameObject[] previewIcons;

        private ActivityPurchaseCommonData purchaseData;
        private TableActivityFirstRechargeReward.tData mReward;
        /// <summary>
        /// These are parallel lists appended in OnStart from the purchase rewards. Entry i feeds
        /// slot i.
        /// </summary>
        private List<int> mRewardIDs = new List<int>();
        private List<int> mRewardCounts = new List<int>();

        /// <summary>
        /// The values match the reward row's Type column and choose which banner image node is
        /// shown.
        /// </summary>
        private enum NodeType
        {
            Gundam = 1,
            Politer = 2,
            Material = 3
        }

        protected override void OnStart()
        {
            base.OnStart();
            var data =
                mParam as System.Tuple<ActivityPurchaseCommonData, TableActivityFirstRechargeReward.tData>;
            // When the parameter is null or not exactly this tuple type, the cast yields null and
            // start returns before any field or button is set up.
            if (data == null)
            {
                return;
            }

            purchaseData = data.Item1;
            mReward = data.Item2;

            //检查图片是否显示
            switch (mReward.Type)
            {
                case (int)NodeType.Gundam:
                    mGundam.UISet(mReward.Banner, "");
                    mGundam.gameObject.SetActive(true);
                    mMaterial.gameObject.SetActive(false);
                    mPoliter.gameObject.SetActive(false);
                    break;
                case (int)NodeType.Politer:
                    mPoliter.UISet(mReward.Banner, "");
                    mPoliter.gameObject.SetActive(true);
                    mMaterial.gameObject.SetActive(false);
                    mGundam.gameObject.SetActive(false);
                    break;
                case (int)NodeType.Material:
                    mMaterial.UISet(mReward.Banner, "");
                    mMaterial.gameObject.SetActive(true);
                    mGundam.gameObject.SetActive(false);
                    mPoliter.gameObject.SetActive(false);
                    break;
            }

            mTitle.UISet(mReward.Title, "AD");
            mSlogan.UISet(mReward.Slogan, "AD");
            mFg.UISet(mReward.Img_FrontSence, "AD");
            mBg.UISet(mReward.BackSence, "AD");

            // The price is stored as text and parsed to an int before formatting. int.Parse throws
            // on non-numeric text.
            mPrice.text = Utils.GetCurrency(int.Parse(purchaseData.Data.NewPrice));
            mCurrency.UISetCurrency();

            mRewards = new[] {mReward1, mReward2, mReward3, mReward4};
            mRewardIcons = new[] {mRewardIcon1, mRewardIcon2, mRewardIcon3, mRewardIcon4};
            mTxtRewardCounts = new[] {mRewardName1, mRewardName2, mRewardName3, mRewardName4};
            fragments = new[] {fragment1, fragment2, fragment3, fragment4};
            cornerIcons = new[] {cornerIcon1, cornerIcon2, cornerIcon3, cornerIcon4};

            previewIcons = new[] {previewIcon1, previewIcon2, previewIcon3, previewIcon4};

            // Reward IDs and counts are unsigned and are cast to int for the slot lists.
            foreach (var item in purchaseData.Rewards)
            {
                mRewardIDs.Add((int)item.uiId);
                mRewardCounts.Add((int)item.uiCount);
            }

            // 显示奖励道具
            for (var i = 0; i < mRewards.Length; i++)
            {
                // A slot is shown only if a reward exists at its index with a positive ID. For
                // example, with two rewards, slots 3 and 4 are hidden. A fifth reward or beyond
                // gets no slot.
                if (i < mRewardIDs.Count && mRewardIDs[i] > 0)
                {
                    mRewards[i].SetActive(true);

                    mRewardIcons[i].UISetProp(mRewardIDs[i]);
                    // The label bound as the slot's name receives the reward count.
                    mTxtRewardCounts[i].text = mRewardCounts[i];
                    // The fragment marker is hidden on every shown slot.
                    fragments[i].SetActive(false);
                    ActivityUtils.ShowItemTips(mRewards[i], mRewardIDs[i], mRewardCounts[i]);
                }
                else
                {
                    mRewards[i].SetActive(false);
                    continue;
                }

                //角标相关逻辑
                var TmpItemInfo = TableManager.GetPropDataInfo(mRewardIDs[i]);
                if (TmpItemInfo == null)
                {
                    continue;
                }
                // 预览角标
                previewIcons[i].SetActive(TmpItemInfo.SpecialTips == 1);
                // The click is wired even when the badge is hidden. Every slot's badge opens the
                // same package preview, not its own item.
                previewIcons[i].UIOnClick(RewardPreview);
                //额外声明的角标
                if (string.IsNullOrEmpty(TmpItemInfo.CornerIcon))
                {
                    cornerIcons[i].gameObject.SetActive(false);
                }
                else
                {
                    cornerIcons[i].gameObject.SetActive(true);
                    cornerIcons[i].UISet(TmpItemInfo.CornerIcon, "Props");
                }

            }

            // Buying passes the purchase's recharge ID with a null callback.
            mCharge.UIOnClick(btn =>
            {
                ActivityUtils.BuyWithRmb(purchaseData.Data.RechargeID, null);
            });
        }

        /// <summary>
        /// Progress and the button state are refreshed on every update, so gains and sell-outs show
        /// without any event.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
            UpdateUI();
        }

        private void UpdateUI()
        {
            RefreshProgress();
            RefreshButton();
        }

        private void RefreshButton()
        {
            // A sold-out purchase disables the buy button. Otherwise it is enabled.
            var state = purchaseData.SoldOut ? UIBtn.EState.Disable : UIBtn.EState.Enable;
            UIBtn.Get(mCharge).SetState(state);
        }

        private void RefreshProgress()
        {
            mProgress.text = TEXT.Get("Activity_LimitBuy") + ": " +
                             purchaseData.GainedCount + "/" + purchaseData.Data.Limit;
            // The cast to float comes before the division, so 3 of 5 gives 0.6 rather than integer
            // 0. With a Limit of 0, the float division yields infinity or NaN instead of throwing.
            mImgProgress.fillAmount = (float)purchaseData.GainedCount / purchaseData.Data.Limit;
        }

        private void RewardPreview(UIBtn btn)
        {
            // The purchase's ShowProp value is used as the discount package ID. A missing package
            // logs a warning and nothing opens.
            var reward = TableManager.GetDiscountPackage(purchaseData.Data.ShowProp);
            if (reward == null)
            {
                DebugUtils.LogWarning("Not find DiscountPackage : " + purchaseData.Data.ShowProp);
                return;
            }

            // The eight reward columns and eight number columns are paired by position.
            var rewardList = new[]
                {reward.Reward1, reward.Reward2, reward.Reward3, reward.Reward4,
                    reward.Reward5, reward.Reward6, reward.Reward7, reward.Reward8};
            var numberList = new[]
                {reward.Num1, reward.Num2, reward.Num3, reward.Num4,
                    reward.Num5, reward.Num6, reward.Num7, reward.Num8};

            // Only packages of type 2 open a dialog. Any other type does nothing.
            if (reward.Type == 2) // 首付礼包
            {
                var rewards = new List<ProtoMsg.Item>();
                for (var i = 0; i < rewardList.Length; i++)
                {
                    // A pair is kept only when both its ID and its number are positive. For
                    // example, Reward3 = 0 is skipped while Reward4 is still added.
                    if (rewardList[i] > 0 && numberList[i] > 0)
                        rewards.Add(new ProtoMsg.Item {uiId = (uint) rewardList[i], uiCount = (uint) numberList[i]});
                }

                // The panel is created with a two-value parameter array ending in the package ID.
                // The filtered list is handed over afterwards through SetData.
                var dialog = GameUi.Instance.CreatePanel<DialogFirstRechargeRewardPreview>(new uint[] {1, (uint) purchaseData.Data.ShowProp});
                dialog.SetData(rewards);
            }
        }
    }
}
