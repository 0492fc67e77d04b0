using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// Page for the three-tier combat challenge. The selected tier's level data in mData drives the
    /// reward lists, the cost text and both fight buttons.
    /// </summary>
    [UiBind("Other/Activity/CommonPVECopy/PageCommonPVECopy")]
    public class PageCommonPVECopy : BaseActivityWidget
    {
        [UiBind("Toggles")]
        protected UIToggles mToggles;

        [UiBind("时间文本")]
        protected UIText mTime = null;

        [UiBind("推荐战力文本")]
        protected UIText mSuggestFight = null;

        [UiBind("首次通关奖励滚动栏")]
        protected ScrollRect mFirDropScroll = null;

        [UiBind("可能掉落滚动栏")]
        protected ScrollRect mMayDropScroll = null;

        [UiBind("首次通关奖励容器")]
        protected GameObject mFirDropContainer = null;


        [UiBind("可能掉落容器")]
        protected GameObject mMayDropContainer = null;

        [UiBind("挑战")]
        protected UIBtn mChallengeBtn = null;

        [UiBind("挑战花费")]
        protected UIText mChallengeSpendTxt = null;

        [UiBind("自动战斗")]
        protected UIBtn mAutoFightBtn = null;

        [UiBind("充能按钮")]
        protected UIBtn BtnBuyFightItem = null;

        [UiBind("当前剩余能量")]
        protected UIText CurVit = null;

        [UiBind("锁定提示")]
        protected UIText mLockTipTxt = null;

        [UiBind("规则节点")]
        protected GameObject  Rule = null;

        [UiBind("行动力1")]
        protected UIImage mActionPointImg1 = null;

        [UiBind("行动力2")]
        protected UIImage mActionPointImg2 = null;

        [UiBind("首次掉落")]
        protected ItemPvEAutoFight mFirDropItem = null;

        [UiBind("可能掉落")]
        protected ItemPvEAutoFight mMayDropItem = null;

        protected ActivityChallengeCommonData mData = null;
        protected BaseActivity mActivity;

        private int mCurGrade = 0;
        protected List<ItemPvEAutoFight> firDrops = new List<ItemPvEAutoFight>();
        protected List<ItemPvEAutoFight> MayDrops = new List<ItemPvEAutoFight>();

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;
            mActivity = mParam as BaseActivity;
            if (mActivity == null)
                return;
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup,mActivity.GetType(),mActivity.Data.Version);
            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time);
            SetRule();

            mChallengeBtn.OnClick = ChallengeCopy;
            mAutoFightBtn.OnClick = AutoCopy;
            BtnBuyFightItem.OnClick = BuyFightItemHandle;

            // MaxPassChallenge picks the default tab. Both 0 and 1 open tier 1, so a player with
            // no clears starts on the first tier. A value outside 0..3 leaves DefaulftPress
            // unchanged.
            mCurGrade = Challenge.MaxPassChallenge;
            switch (mCurGrade)
            {
                case 0:
                case 1:
                    mToggles.DefaulftPress = "btn_01";
                    break;
                case 2:
                    mToggles.DefaulftPress = "btn_02";
                    break;
                case 3:
                    mToggles.DefaulftPress = "btn_03";
                    break;
            }
            // OnToggled is assigned after DefaulftPress is set, and ChangeCopy is what fills
            // mData. The challenge buttons read mData, so they depend on a tab having been toggled
            // first.
            mToggles.OnToggled = ChangeCopy;
            mActionPointImg1.UISetProp(Challenge.VigourPropId);
            mActionPointImg2.UISetProp(Challenge.VigourPropId);

            // These handlers are added with +=, but OnClose clears them by assigning null. That
            // also removes any other subscribers on the same objects.
            Challenge.OnRefresh += Refresh;
            Gift.OnRefresh += Refresh;
            Refresh();
        }

        protected virtual void SetRule()
        {
            InitRule(Rule, mActivity.Data.Rule);
        }


        /// <summary>
        /// Both accessors cast mActivity with "as". If the activity is not an
        /// ActivityCommonPVECopy, the cast yields null and reading Challenge or Gift throws.
        /// </summary>
        protected virtual ActivityChallengeCommon Challenge
        {
            get
            {
                return (mActivity as ActivityCommonPVECopy).Challenge;
            }
        }

        protected virtual ActivityGiftCommon Gift
        {
            get
            {
                return (mActivity as ActivityCommonPVECopy).Gift;
            }
        }


        /// <summary>
        /// Unlock rule: a tier can be challenged once the tier below it is cleared, and auto-battle
        /// only becomes enabled after the tier itself is cleared. For example, with mCurGrade 1,
        /// tier 2 shows Challenge while auto-battle is disabled, and tier 3 shows the lock tip
        /// naming difficulty 2.
        /// </summary>
        private void ChangeCopy(UIBtn btn)
        {
            switch (btn.name)
            {
                case "btn_01":
                    mData = Challenge.GetChallengeDataByGrade(1);
                    mLockTipTxt.gameObject.SetActive(false);
                    mChallengeBtn.gameObject.SetActive(true);
                    mAutoFightBtn.gameObject.SetActive(true);
                    // Tier 1 can always be challenged. Only auto-battle waits for the first clear.
                    mAutoFightBtn.SetState(mCurGrade >= 1 ? UIBtn.EState.Enabled : UIBtn.EState.Disabled);
                    mChallengeSpendTxt.gameObject.SetActive(true);
                    break;
                case "btn_02":
                    mData = Challenge.GetChallengeDataByGrade(2);
                    if (mCurGrade >= 2)
                    {
                        mLockTipTxt.gameObject.SetActive(false);
                        mChallengeBtn.gameObject.SetActive(true);
                        mAutoFightBtn.gameObject.SetActive(true);
                        mAutoFightBtn.SetState(UIBtn.EState.Enabled);
                        mChallengeSpendTxt.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (mCurGrade == 1)
                        {
                            mLockTipTxt.gameObject.SetActive(false);
                            mChallengeBtn.gameObject.SetActive(true);
                            mAutoFightBtn.gameObject.SetActive(true);
                            mAutoFightBtn.SetState(UIBtn.EState.Disabled);
                            mChallengeSpendTxt.gameObject.SetActive(true);
                        }
                        else
                        {
                            mLockTipTxt.gameObject.SetActive(true);
                            mLockTipTxt.text = string.Format(TEXT.Activity_COPY_LOCK_TIP, TEXT.Activity_Challenge_TxtDifficuty1);
                            mChallengeBtn.gameObject.SetActive(false);
                            mAutoFightBtn.gameObject.SetActive(false);
                            mChallengeSpendTxt.gameObject.SetActive(false);
                        }
                    }
                    break;
                case "btn_03":
                    mData = Challenge.GetChallengeDataByGrade(3);
                    if (mCurGrade >= 3)
                    {
                        mLockTipTxt.gameObject.SetActive(false);
                        mChallengeBtn.gameObject.SetActive(true);
                        mAutoFightBtn.gameObject.SetActive(true);
                        mAutoFightBtn.SetState(UIBtn.EState.Enabled);
                        mChallengeSpendTxt.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (mCurGrade == 2)
                        {
                            mLockTipTxt.gameObject.SetActive(false);
                            mChallengeBtn.gameObject.SetActive(true);
                            mAutoFightBtn.gameObject.SetActive(true);
                            mAutoFightBtn.SetState(UIBtn.EState.Disabled);
                            mChallengeSpendTxt.gameObject.SetActive(true);
                        }
                        else
                        {
                            mLockTipTxt.gameObject.SetActive(true);
                            mLockTipTxt.text = string.Format(TEXT.Activity_COPY_LOCK_TIP, TEXT.Activity_Challenge_TxtDifficuty2);
                            mChallengeBtn.gameObject.SetActive(false);
                            mAutoFightBtn.gameObject.SetActive(false);
                            mChallengeSpendTxt.gameObject.SetActive(false);
                        }
                    }
                    break;
            }
            // This runs for every tab name, so a button name other than btn_01..btn_03 would reuse
            // the previous mData, or null on the first call.
            mSuggestFight.text = mData.Data.Battle;
            mChallengeSpendTxt.text = mData.Data.Energy_Spend;
            CreateFirDrop();
            CreateMayDrop();
        }

        private void ChallengeCopy(UIBtn btn)
        {
            // This check only shows a tip. Entering the level is left to ChallengeLevel.
            if(mData.Data.Energy_Spend> Challenge.Vigour)
                PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get("PROP_NAME_" + Challenge.VigourPropId)));
            else
                Challenge.ChallengeLevel(mData.Data.Level);
        }

        private void AutoCopy(UIBtn btn)
        {
            // The level's own time window is checked only when both bounds are set. It is open at
            // the start: with start 1000 and end 2000, second 1000 is refused and second 2000 is
            // allowed.
            if (!string.IsNullOrEmpty(mData.Data.StartTime) && !string.IsNullOrEmpty(mData.Data.EndTime))
            {
                long startTime = Utils.GetDateServerSecond(mData.Data.StartTime);
                long endTime = Utils.GetDateServerSecond(mData.Data.EndTime);
                long curTime = PlayerManager.Instance.CurServerSecond;
                if (curTime <= startTime || curTime > endTime)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
                    return;
                }
            }
            if (mData.Data.Energy_Spend > Challenge.Vigour)
                PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get("PROP_NAME_" + Challenge.VigourPropId)));
            else
            {
                // The confirm dialog receives the activity and the level id, in this order, as its
                // param array.
                object[] param = { mActivity, mData.Data.Level };
                GameUi.Instance.CreatePanel(GetAutoFightType(), param, true);
            }
        }

        /// <summary>
        /// Item views are pooled and reused. The template item becomes slot 0, later slots are
        /// clones, and slots beyond the current reward count are hidden rather than destroyed. Each
        /// entry in FristReward is "id#count", and entries are separated by '|'.
        /// </summary>
        protected virtual void CreateFirDrop()
        {
            string[] datas = mData.Data.FristReward.Split('|');
            // The loop runs to the larger of the two counts so surplus pooled slots get hidden.
            // With 2 rewards and 4 pooled items, slots 2 and 3 are set inactive.
            int maxCount = Mathf.Max(datas.Length, firDrops.Count);
            for (int i = 0; i < maxCount; i++)
            {
                if (i == 0 && firDrops.Count == 0)
                {
                    int[] reward = ActivityUtils.Split(datas[i], '#');
                    mFirDropItem.InitData(reward[0], reward[1]);
                    firDrops.Add(mFirDropItem);
                }
                else if (i >= firDrops.Count)
                {
                    ItemPvEAutoFight item = CloneListitem(mFirDropItem, mFirDropContainer);
                    int[] reward = ActivityUtils.Split(datas[i], '#');
                    item.InitData(reward[0], reward[1]);
                    firDrops.Add(item);
                }
                else
                {
                    if (i < datas.Length)
                    {
                        int[] reward = ActivityUtils.Split(datas[i], '#');
                        firDrops[i].InitData(reward[0], reward[1]);
                        firDrops[i].SetShow(true);
                    }
                    else
                        firDrops[i].SetShow(false);
                }
            }
            // Scrolls back to the first reward after the tab changes.
            mFirDropScroll.horizontalNormalizedPosition = 0f;
        }


        /// <summary>
        /// This uses the same pooling as CreateFirDrop, but here only the first field of each
        /// "id#text" entry is parsed as a number. The second field is passed to the item as a
        /// string.
        /// </summary>
        protected virtual void CreateMayDrop()
        {
            string[] datas = mData.Data.RewardShow.Split('|');
            int maxCount = Mathf.Max(datas.Length, MayDrops.Count);
            for (int i = 0; i < maxCount; i++)
            {
                if (i == 0 && MayDrops.Count == 0)
                {
                    string[] reward = datas[i].Split('#');
                    mMayDropItem.InitData(int.Parse(reward[0]), reward[1]);
                    MayDrops.Add(mMayDropItem);
                }
                else if (i >= MayDrops.Count)
                {
                    ItemPvEAutoFight item = CloneListitem(mMayDropItem, mMayDropContainer);
                    string[] reward = datas[i].Split('#');
                    item.InitData(int.Parse(reward[0]), reward[1]);
                    MayDrops.Add(item);
                }
                else
                {
                    if (i < datas.Length)
                    {
                        string[] reward = datas[i].Split('#');
                        MayDrops[i].InitData(int.Parse(reward[0]), reward[1]);
                        MayDrops[i].SetShow(true);
                    }
                    else
                        MayDrops[i].SetShow(false);
                }
            }
            mMayDropScroll.horizontalNormalizedPosition = 0f;
        }


        protected virtual Type GetAutoFightType()
        {
            return typeof(DialogCommonPVECopyChallengeConfirm);
        }

        private void BuyFightItemHandle(UIBtn btn)
        {
            // Only the first gift entry is used as the energy purchase. A Limit of 0 means
            // unlimited, so the gift can be bought while GainedCount is still below a non-zero
            // Limit.
            if (Gift.Datas[0].Data.Limit == 0 || Gift.Datas[0].GainedCount < Gift.Datas[0].Data.Limit)
                Gift.BuyGift(Gift.Datas[0].Data.GoodsID);
        }

        protected override void Refresh()
        {
            base.Refresh();
            CurVit.text = Challenge.Vigour;
            // This applies the same limit rule as BuyFightItemHandle, so the button is disabled
            // exactly when a purchase would be refused.
            BtnBuyFightItem.SetState(Gift.Datas[0].Data.Limit != 0 && Gift.Datas[0].GainedCount >= Gift.Datas[0].Data.Limit ? UIBtn.EState.Disabled : UIBtn.EState.Enabled);
        }

        protected override void OnClose()
        {
            base.OnClose();
            Challenge.OnRefresh = null;
            Gift.OnRefresh = null;
        }
    }

    //通用副本弹窗
    [UiBind("Other/Activity/CommonPVECopy/DialogCommonPVECopyChallengeConfirm")]
    public class DialogCommonPVECopyChallengeConfirm : DialogChallengeConfirm
    {
        protected override Type GetAutoFightType()
        {
            return typeof(DialogCommonPVECopy);
        }

        protected override ActivityChallengeCommon Challenge
        {
            get
            {
                return (mActivity as ActivityCommonPVECopy).Challenge;
            }
        }

        protected override ActivityGiftCommon Gift
        {
            get
            {
                return (mActivity as ActivityCommonPVECopy).Gift;
            }
        }

      
        /// <summary>
        /// Number of fights offered in one batch. Below 20 energy it is fixed at 10. From 20 up it
        /// is energy divided by cost, capped at 10, for example 50 / 10 = 5 and 150 / 10 = 15
        /// gives 10.
        /// </summary>
        protected override int MaxCount
        {
            get
            {
                if (Challenge.Vigour < 20)
                    return 10;
                else if (Challenge.Vigour < 100)
                    return Math.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);
                else
                    return Math.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);

            }
        }
    }

    [UiBind("Other/Activity/CommonPVECopy/DialogCommonPVECopy")]
    public class DialogCommonPVECopy : DialogActivityPvE
    {
        protected override void OnStart()
        {
            base.OnStart();
            ChallengeRefresh();
        }

        protected override ActivityChallengeCommon Challenge
        {
            get
            {
                return (mActivity as ActivityCommonPVECopy).Challenge;
            }
        }

        protected override ActivityGiftCommon Gift
        {
            get
            {
                return (mActivity as ActivityCommonPVECopy).Gift;
            }
        }

        /// <summary>
        /// This uses the same batch-size rule as the confirm dialog above, so both show the same
        /// count.
        /// </summary>
        protected override int MaxCount
        {
            get
            {
                if (Challenge.Vigour < 20)
                    return 10;
                else if (Challenge.Vigour < 100)
                    return Math.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);
                else
                    return Math.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);

            }
        }

        protected override void ChallengeRefresh()
        {
            base.ChallengeRefresh();
            // The displayed cost is cost per fight times the batch size. For example, 10 energy
            // per fight with a batch of 5 shows 50.
            CostTxt10.text = string.Format(TEXT.Activity_Challenge_Cost, levelData.Data.Energy_Spend * MaxCount);
            TxtFight2.text = string.Format(TEXT.Activity_Challenge_AutoFight, MaxCount);
        }

        protected override void FightOneHandle(int level, bool isFree = false)
        {
            if (!isFree && Challenge.Vigour < levelData.Data.Energy_Spend)
            {
                // The energy item's id is taken from the first field of the first gift's reward
                // string, not from VigourPropId as on the page.
                int vigorId = int.Parse(Gift.Datas[0].Data.Reward.Split('#')[0]);
                PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get("PROP_NAME_" + vigorId)));
            }
            else
                base.FightOneHandle(level, isFree);
        }

        /// <summary>
        /// This override is left empty on purpose, so the base close behaviour does not run here.
        /// </summary>
        protected override void ClosePanal()
        {
        }

        protected override ElementActivityPvEAutoFight ActivityItem
        {
            get
            {
                return CreateListitem<ElementCommonPVECopyAutoFight>(Content);
            }
        }
    }

    [UiBind("Other/Activity/CommonPVECopy/ElementCommonPVECopyAutoFight")]
    public class ElementCommonPVECopyAutoFight : ElementActivityPvEAutoFight { }


}
