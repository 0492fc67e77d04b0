/*
 * Time-supply activity page and the gift element it lists. OnStart subscribes GiftRefresh,
 * ProgressRefresh and the page's Refresh to the activity's events and then calls
 * mActivity.Refresh; Refresh asks the Gift and Progress helpers to refresh. The gift list reuses,
 * creates or closes ElementActivitySupply items to match ShowDatas. Refreshing the list goes
 * through a confirmation dialog, and tapping the progress icon claims the first unclaimed tier
 * once progress reaches its threshold.
 */
using HotFix_Project.Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/TimeSupply/PageTimeSupply")]
    public class PageActivityTimeSupply : BaseActivityWidget
    {
        [UiBind("规则")]
        GameObject Rule;
        [UiBind("活动时间")]
        UIText Time;
        [UiBind("挂点")]
        GameObject Node;
        [UiBind("刷新按钮")]
        UIBtn RefreshBtn;
        [UiBind("免费刷新按钮 文本")]
        UIText RefreshBtnTxt;
        [UiBind("进度奖励图标")]
        UIImage ProgressImg;
        [UiBind("进度奖励数量")]
        UIText ProgressCount;
        [UiBind("进度条")]
        UIImage ProgressBar;
        [UiBind("进度条件文本")]
        UIText ProgressTxt;
        [UiBind("进度比文本")]
        UIText ProgressPercentage;
        [UiBind("刷新按钮节点")]
        UIText TxtCostRefreshBtn;
        [UiBind("刷新按钮消耗图标")]
        UIImage ImgCostRefresh;
        [UiBind("已领取节点")]
        GameObject Gained;
        ActivityTimeSupply mActivity;
        List<ElementActivitySupply> SupplyElements = new List<ElementActivitySupply>();
        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;
            mActivity = mParam as ActivityTimeSupply;
            // Without an ActivityTimeSupply parameter nothing is set up and no events are hooked.
            if (mActivity == null)
                return;
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);
            Time.text = ActivityUtils.GetActivityTime(mActivity.Time.strDate, mActivity.Time.strTime, (int)mActivity.Time.uiDay);
            Rule.UIOnClick((btn) =>
            {
                ShowActivityRule(TEXT.Get(mActivity.Data.Rule));
            });
            InitGift();
            InitProgress();
            // Subscribed with +=, while OnClose clears the events with = null, which also drops
            // any other subscribers.
            mActivity.Gift.OnRefresh += GiftRefresh;
            mActivity.Progress.OnRefresh += ProgressRefresh;
            mActivity.OnRefresh += Refresh;
            mActivity.Refresh();
        }
        void InitGift()
        {
            // The refresh cost icon uses the first price's cost item id, so Prices needs at least
            // one entry.
            var price = mActivity.Gift.Prices[0];
            var item = ActivityUtils.Split(price.Cost, '#');
            ImgCostRefresh.UISetProp(item[0]);

            // Each click creates a new confirmation dialog; only confirming calls RefreshGiftList.
            RefreshBtn.OnClick = (btn) =>
            {
                var dialog = GameUi.Instance.CreatePanel<DialogTimeSupply>();
                dialog.Action += RefreshGiftList;
                dialog.Tips = TEXT.Acticity_TimeSupply_Tips;
            };

            UpdateGift();
        }

        void RefreshGiftList()
        {
            mActivity.Gift.RefreshGift();
        }

        void UpdateGift()
        {
            // Surplus elements are closed from the end first, so removal doesn't shift indices
            // still to be visited.
            for (int i = SupplyElements.Count - 1; i >= mActivity.Gift.ShowDatas.Count; --i)
            {
                var element = SupplyElements[i];
                SupplyElements.Remove(element);
                element.Close();
            }
            // Existing elements are re-initialised in place; missing ones are created under Node.
            for (int i = 0; i < mActivity.Gift.ShowDatas.Count; ++i)
            {
                var data = mActivity.Gift.ShowDatas[i];
                if (i < SupplyElements.Count)
                {
                    var element = SupplyElements[i];
                    element.InitData(data, mActivity.Gift.BuyGift);
                }
                else
                {
                    var element = CreateListitem<ElementActivitySupply>(Node);
                    element.InitData(data, mActivity.Gift.BuyGift);
                    SupplyElements.Add(element);
                }
            }
        }

        void InitProgress()
        {
            ProgressImg.gameObject.UIOnClick((btn) =>
            {
                ActivityProgressGiftCommonData item = null;
                // The first unclaimed tier in Datas order is the only one the icon can claim.
                for (int i = 0; i < mActivity.Progress.Datas.Count; ++i)
                {
                    var data = mActivity.Progress.Datas[i];
                    if (!data.Gained)
                    {
                        item = data;
                        break;
                    }
                }
                // Claims only once progress reaches that tier's threshold, e.g. 40 of 50 does
                // nothing.
                if (item != null && mActivity.Progress.Progress >= item.Data.Progress && !item.Gained)
                {
                    mActivity.Progress.GainReward(item.Data.Progress);
                }
            });
        }

        void ProgressRefresh()
        {
            // Shows the first unclaimed tier, or the last tier once all are claimed; Datas must
            // not be empty.
            ActivityProgressGiftCommonData target = null;
            for (int i = 0; i < mActivity.Progress.Datas.Count; ++i)
            {
                var data = mActivity.Progress.Datas[i];
                if (!data.Gained)
                {
                    target = data;
                    break;
                }
            }
            if (target == null)
            {
                target = mActivity.Progress.Datas[mActivity.Progress.Datas.Count - 1];
            }
            var reward = target.Data.Reward.Split('|');
            // Only the first reward in the tier's '|' list is shown, read as id#count.
            var item = ActivityUtils.Split(reward[0], '#');
            ProgressImg.UISetProp(item[0]);
            ProgressCount.text = string.Format("x{0}", item[1]);
            ProgressTxt.text = TEXT.Get(target.Data.Description);
            ProgressPercentage.text = string.Format("{0}/{1}", mActivity.Progress.Progress, target.Data.Progress);
            // Float division gives the fill fraction, e.g. 30 of 50 gives 0.6.
            ProgressBar.fillAmount = (float)mActivity.Progress.Progress / target.Data.Progress;
            var last = mActivity.Progress.Datas[mActivity.Progress.Datas.Count - 1];
            // The claimed marker appears only when the last tier has been claimed.
            Gained.SetActive(last.Gained);
        }

        void GiftRefresh()
        {
            UpdateGift();
            SupplyElements.ForEach(val => val.Refresh());
            // The refresh button is enabled only while GetRefreshTime is positive.
            RefreshBtn.IsValid = mActivity.Gift.GetRefreshTime() > 0;
            // The free-refresh text and the cost text are exclusive: free refreshes left are
            // MaxFreeRefresh minus FreeRefresh, e.g. 3 - 1 shows 2, and at zero the price shows
            // instead.
            RefreshBtnTxt.gameObject.SetActive(mActivity.Gift.MaxFreeRefresh > mActivity.Gift.FreeRefresh);
            TxtCostRefreshBtn.gameObject.SetActive(mActivity.Gift.MaxFreeRefresh <= mActivity.Gift.FreeRefresh);
            if (mActivity.Gift.MaxFreeRefresh > mActivity.Gift.FreeRefresh)
            {
                RefreshBtnTxt.text = string.Format(TEXT.Acticity_TimeSupply_FreeRefreshTimes, mActivity.Gift.MaxFreeRefresh - mActivity.Gift.FreeRefresh);
            }
            else
            {
                TxtCostRefreshBtn.text = mActivity.Gift.GetRefreshPrice();
            }
        }

        protected override void Refresh()
        {
            base.Refresh();
            // Asks both helpers to refresh, which is how OnStart's mActivity.Refresh call reaches
            // the redraw handlers.
            mActivity.Gift.Refresh();
            mActivity.Progress.Refresh();
        }
        protected override void OnClose()
        {
            base.OnClose();
            // Clears all three events, detaching this page's handlers before its widgets are gone.
            mActivity.Gift.OnRefresh = null;
            mActivity.Progress.OnRefresh = null;
            mActivity.OnRefresh = null;
        }
    }

    [UiBind("Other/Activity/TimeSupply/ElementActivitySupply")]
    public class ElementActivitySupply : BaseElementBuyGift
    {
        [UiBind("折扣文本")]
        UIText Discount;
        [UiBind("礼包名称")]
        UIText RewardName;
        [UiBind("限购类型文本")]
        UIText LimitType;
        [UiBind("碎片节点")]
        GameObject UnitIcon;
        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            RewardName.text = TEXT.Get(mData.Data.GiftName);
            var oldPrice = ActivityUtils.Split(mData.Data.OldPrice, '#');
            var newPrice = ActivityUtils.Split(mData.Data.NewPrice, '#');
            // Shows the saving as a percentage of the old price, the paid share rounded up, e.g. 45
            // over 60 gives 25; the badge hides when the prices are equal.
            var discount = 100 - Mathf.CeilToInt((float)newPrice[1] / oldPrice[1] * 100);
            Discount.text = string.Format("{0}%off", discount);
            Discount.transform.parent.gameObject.SetActive(newPrice[1] != oldPrice[1]);
            // Reset selects the first limit-type wording, otherwise the second.
            LimitType.text = mData.Data.Reset ? TEXT.Activity_Gift_LimitType_1 : TEXT.Activity_Gift_LimitType_2;
            var item = TableManager.GetPropDataInfo(mRewards[0]);
            // The fragment marker shows when the first reward's prop type is 6 or 8.
            UnitIcon.SetActive(item.type == 6 || item.type == 8);

            mBuy.OnClick = (btn) =>
            {
                // Buying is refused with a flash tip once the manager no longer holds a TimeSupply
                // activity.
                if (Hf_ActivityManager.Instance.TimeSupply == null)
                {
                    PageFlashTip.ShowFlashTip(TEXT.ActivityManager_NotInActivityTime);
                    return;
                }
                // Passes no success or failure callbacks, only the goods id.
                action(mData.Data.GoodsID, null, null);
            };
            ActivityUtils.ShowItemTips(RewardIcon.gameObject, mRewards[0], mCounts[0]);
            // The limit text shows only for entries with a positive limit.
            mLimitText.gameObject.SetActive(mData.Data.Limit > 0);
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // The buy button is disabled once the entry is sold out.
            mBuy.IsValid = !mData.SoldOut;
        }
    }
}
