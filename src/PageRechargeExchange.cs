/*
 * Main page of the recharge-exchange activity. OnStart reads the activity passed as the parameter,
 * then shows its time, the exchange item icon and the held count. It builds or reuses one element
 * per gift. It also subscribes to both progress trackers so the two accumulated-recharge labels
 * update when they refresh. OnClose clears those subscriptions.
 */
using System.Collections.Generic;
using BrimeTor.EUI;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/RechargeExchange/PageRechargeExchange")]
    public class PageRechargeExchange : BaseActivityWidget
    {
        [UiBind("活动时间")]
        private UIText Time;

        [UiBind("挂点")]
        private GameObject Node;

        [UiBind("兑换icon")]
        private UIImage mExchangeIcon;
        [UiBind("兑换道具数量")]
        private UIText mExchangeCount;
        [UiBind("充值")]
        private UIBtn mRechargeBtn;

        [UiBind("累计充值上")]
        private UIText AccumulateTop;
        [UiBind("累计充值下")]
        private UIText AccumulateDown;

        int mExchangePropId = 0;

        ActivityRechargeExchange mActivity;

        List<ElementRechargeExchange> GiftElements = new List<ElementRechargeExchange>();

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;
            mActivity = mParam as ActivityRechargeExchange;
            // If the parameter is missing or of another type, the page is left without setup.
            if (mActivity == null )
                return;

            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup,mActivity.GetType(),mActivity.Data.Version);
            
            Time.text = ActivityUtils.GetActivityTime(mActivity.Time.strDate, mActivity.Time.strTime, (int)mActivity.Time.uiDay);

            // The exchange item id is the part before the first '#' in the first gift's NewPrice.
            // The page therefore needs at least one gift, and that first gift decides which item's
            // count is shown.
            mExchangePropId = int.Parse(mActivity.Gift.Datas[0].Data.NewPrice.Split('#')[0]);
            mExchangeIcon.UISetProp(mExchangePropId);
            mRechargeBtn.OnClick = btn=>FunLink.StateLink("MallRecharge");

            UpdatePropCount();

            UpdateGift();

            UpdateAccumulate();

            mActivity.topProgress.OnRefresh += UpdateAccumulate;
            mActivity.downProgress.OnRefresh += UpdateAccumulate;
        }

        public void UpdatePropCount()
        {
            mExchangeCount.text = ItemManager.Instance.GetItemCount(mExchangePropId);
        }

        void UpdateGift()
        {
            for (int i = 0; i < mActivity.Gift.Datas.Count; i++)
            {
                var data = mActivity.Gift.Datas[i];
                // Existing elements are initialised again in place, and new ones are created only
                // for extra gifts. Elements beyond the gift count are left untouched.
                if (i < GiftElements.Count)
                {
                    var item = this.GiftElements[i];
                    item.InitData(data, mActivity.Gift.BuyGift);
                }
                else
                {
                    var item = CreateListitem<ElementRechargeExchange>(Node);
                    item.InitData(data, mActivity.Gift.BuyGift);
                    GiftElements.Add(item);
                }
            }
        }

        void UpdateAccumulate()
        {
            AccumulateTop.text = mActivity.topProgress.Progress;
            AccumulateDown.text = mActivity.downProgress.Progress;
        }

        protected override void OnClose()
        {
            // Setting OnRefresh to null removes every handler on these trackers, not only this
            // page's.
            mActivity.topProgress.OnRefresh = null;
            mActivity.downProgress.OnRefresh = null;
            base.OnClose();
        }
    }

}
