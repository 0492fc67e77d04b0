/*
 * Renders an exchange activity page bound to the same prefab path as PageActivityExchange and
 * reuses ElementActivityExchange for its goods list. InitUI hooks the activity, gift and drop-item
 * refresh callbacks to this page. OnClose removes them, moves on to the next advertisement and
 * refreshes the head panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    [UiBind("Other/PageActivityExchange")]
    public class PageActivityExchange2 : BaseActivityWidget
    {
        [UiBind("标题 图片")]
        private UIImage mTitleImage = null;
        [UiBind("活动规则 文本")]
        private UIText mRuleDescription = null;

        [UiBind("完成进度 文本")]
        private UIText mCompleteProgress = null;

        [UiBind("货币 图片")]
        private UIImage mCurrencyIcon = null;
        [UiBind("货币 文本")]
        private UIText mCurrencyNum = null;

        [UiBind("商品 视窗")]
        private ScrollRect mScrollRect = null;
        [UiBind("商品 挂点")]
        private GameObject mBindPoint = null;

        [UiBind("截止日期 文本")]
        private UIText mEndDate = null;

        [UiBind("进度 图片")]
        private UIImage mProgress = null;

        private ActivityExchange mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            // InitUI dereferences mActivity directly, so the page has to be opened with an
            // ActivityExchange as its parameter.
            mActivity = mParam as ActivityExchange;
            InitUI();
        }

        private void InitUI()
        {
            ActivityUtils.UpdatePopup(
                (PopupType)mActivity.Data.Popup,
                mActivity.GetType(),
                mActivity.Data.Version);

            DateTime startTime = ActivityUtils.GetStartTime(mActivity.Time);
            var serverTime = ActivityUtils.GetServerTime();
            var _currDay = ActivityUtils.DayDiff(startTime, serverTime) + 1;
            // The end date is the start time advanced by the activity's day count, shown as month,
            // day, hour and minute.
            DateTime endTime = startTime.AddDays(mActivity.Time.uiDay);
            mEndDate.text = string.Format(TEXT.ActivityTimeFormart, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);

            // The Korean build shows the end time one hour later.
            if (Constants.LANG_ENV == Constants.eLanguage.KO)
            {
                endTime = endTime.AddHours(1);
                mEndDate.text = string.Format(TEXT.ActivityTimeFormart, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);
            }

            mRuleDescription.text = TEXT.Get(mActivity.Data.Rule);

            CreateElement<ElementActivityExchange, ActivityGiftCommonData>(
                mBindPoint, mActivity.Gift.Datas, mActivity.Gift.BuyGift);

            UIExtension.UISet(mTitleImage, mActivity.Gift.MainData.Banner, "AD");

            mActivity.Gift.OnRefresh = GiftRefresh;
            mActivity.DropItem.OnRefresh = DropItemRefresh;

            mActivity.OnRefresh = Refresh;
            // The activity's Refresh calls back into this page's Refresh, which runs both the gift
            // and drop-item refreshes, so the view is filled once on open.
            mActivity.Refresh();
        }

        protected override void Refresh()
        {
            base.Refresh();
            mActivity.Gift.Refresh();
            mActivity.DropItem.Refresh();
        }

        private void DropItemRefresh()
        {
            mCompleteProgress.text = string.Format("{0}/{1}", mActivity.DropItem.DropProgress, mActivity.DropItem.MainData.RewardLimit);
            // The cast to float before dividing means that, for example, 3 of 10 fills 0.3 instead
            // of truncating to 0.
            mProgress.fillAmount = (float)mActivity.DropItem.DropProgress / mActivity.DropItem.MainData.RewardLimit;
        }

        private void GiftRefresh()
        {
            var data = mActivity.Gift.Datas[0];
            // Only the first gift's price is read. Its first '#'-separated part is the item id
            // whose held count and icon are shown.
            var costs = ActivityUtils.Split(data.Data.NewPrice, '#');

            mCurrencyNum.text = ItemManager.Instance.GetItemCount(costs[0]);
            UIExtension.UISetProp(mCurrencyIcon, costs[0]);

            RefreshAllElement(ActivityFunctionType.Gift);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Callbacks are set to null so that later activity refreshes no longer call into this
            // closed page.
            mActivity.Gift.OnRefresh = null;
            mActivity.DropItem.OnRefresh = null;
            mActivity.OnRefresh = null;

			if (Hf_ActivityManager.Instance != null)
			{
				Hf_ActivityManager.Instance.NextAdvertisement();
			}
			if (GameUi.Instance != null)
			{
				PageHead pageHead = GameUi.Instance.GetPanel<PageHead>();
				if (pageHead != null)
				{
					pageHead.RefreshGloriousBattle();
					pageHead.RefreshCombatAction();
				}
			}
        }
    }
}
