/*
 * Shows an exchange activity page with a title banner, rule text, end date, drop-progress bar, the
 * player's amount of the exchange currency, and a list of ElementActivityExchange items built from
 * the gift data. InitUI wires this page's refresh methods into the activity's callbacks and
 * triggers a first refresh. The activity's Refresh calls back into this page's Refresh, which fans
 * out to the gift and drop-item refreshes. OnClose unhooks each callback, asks the activity
 * manager for the next advertisement and refreshes the head panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    [UiBind("Other/PageActivityExchange")]
    public class PageActivityExchange : BaseActivityWidget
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
            // The end date is the start time plus the activity's day count. For example, a start
            // at 10:00 on day 1 with 7 days ends at 10:00 on day 8.
            DateTime endTime = startTime.AddDays(mActivity.Time.uiDay);
            mEndDate.text = string.Format(TEXT.ActivityTimeFormart, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);

            // For the Korean language environment the shown end time is pushed one hour later; the
            // underlying activity time is unchanged.
            if (Constants.LANG_ENV == Constants.eLanguage.KO)
            {
                endTime = endTime.AddHours(1);
                mEndDate.text = string.Format(TEXT.ActivityTimeFormart, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);
            }

            mRuleDescription.text = TEXT.Get(mActivity.Data.Rule);

            CreateElement<ElementActivityExchange, ActivityGiftCommonData>(
                mBindPoint, mActivity.Gift.Datas, mActivity.Gift.BuyGift);

            UIExtension.UISet(mTitleImage, mActivity.Gift.MainData.Banner, "AD");

            // These callbacks stay set while the page is open and are set back to null in OnClose.
            mActivity.Gift.OnRefresh = GiftRefresh;
            mActivity.DropItem.OnRefresh = DropItemRefresh;

            mActivity.OnRefresh = Refresh;
            // The activity's Refresh calls back into this page's Refresh, so both the gift and
            // drop-item parts are filled once on open.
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
            // The fill amount is progress over limit; for example, 3 of 10 gives 0.3.
            mProgress.fillAmount = (float)mActivity.DropItem.DropProgress / mActivity.DropItem.MainData.RewardLimit;
        }

        private void GiftRefresh()
        {
            // The currency shown comes from the first gift's price string. Its first '#'-separated
            // part is used as the item id for both the count and the icon.
            var data = mActivity.Gift.Datas[0];
            var costs = ActivityUtils.Split(data.Data.NewPrice, '#');

            mCurrencyNum.text = ItemManager.Instance.GetItemCount(costs[0]);
            UIExtension.UISetProp(mCurrencyIcon, costs[0]);

            RefreshAllElement(ActivityFunctionType.Gift);
        }

        protected override void OnClose()
        {
            base.OnClose();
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

    [UiBind("Other/Listitem/Notice/ElementActivityExchange")]
    public class ElementActivityExchange : BaseElementBuyGift
    {
        [UiBind("商品 绑点")]
        private GameObject mBindPos = null;

        /// <summary>
        /// Builds the single reward preview from the first reward id and count, which the base
        /// InitData prepares, so the base call must come first.
        /// </summary>
        public override void InitData(BaseActivityFunctionData data, Action<int,Action,Action> action, object param = null)
        {
            base.InitData(data, action, param);
            //物品信息
            var item = CreateListitem<UnitShowItem_02>(mBindPos);
            item.Data = new ProtoMsg.Item { uiId = (uint)mRewards[0], uiCount = (uint)mCounts[0] };
            item.AddShowInfo();
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // The buy button is marked invalid once the entry is sold out.
            mBuy.IsValid = !mData.SoldOut;
        }
    }
}
