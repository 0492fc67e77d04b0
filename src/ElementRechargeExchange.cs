/*
 * One goods entry in the recharge-exchange shop. InitData reads the purchase limit and the gained
 * count, picks the limited or normal background, names the item from its first reward, and shows
 * the old price only when it differs from the current one. The buy button passes the GoodsID to
 * the supplied callback, with UpdateItemInfo as the third argument. UpdateItemInfo then raises the
 * local gained count and refreshes the entry.
 */
using ProtoTable;
using System;
using UnityEngine;
using UnityEngine.UI;
using static ProtoTable.UnitTable;
using EItemType = ProtoTable.ItemTable.eType;
using EGoodType = ProtoTable.ItemTable.eGoodType;
using EProId = ProtoTable.ItemTable.eSubType;
namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/RechargeExchange/ElementRechargeExchange")]
    public class ElementRechargeExchange : BaseElementBuyGift
    {
        [UiBind("限量背景")]
        private GameObject mLimitBg;
        [UiBind("普通背景")]
        private GameObject mCommonBg;

        [UiBind("名字 文本")]
        private UIText mName;
        [UiBind("原价 文本")]
        private UIText mOldPrice;

        int mGainedAmount = 0;
        int mLimitAmount = 0;
        int mBuyCount = 0;


        public override void InitData(BaseActivityFunctionData data, Action<int,Action,Action> action, object param = null)
        {
            // The base class gets a null action. The callback is used only inside the click
            // handler below.
            base.InitData(data, null, param);

            this.mLimitAmount = this.mData.Data.Limit;
            this.mGainedAmount = (int)mData.GainedCount;

            this.mLimitBg.SetActive(mLimitAmount > 0);
            this.mCommonBg.SetActive(mLimitAmount == 0);

            // The first reward's count is the amount that each purchase adds in UpdateItemInfo.
            mBuyCount = mCounts[0];

            this.mName.text = ActivityUtils.GetPropName(mRewards[0])[0];

            if (!string.IsNullOrEmpty(mData.Data.OldPrice))
            {
                var oldPrice = ActivityUtils.Split(this.mData.Data.OldPrice, '#');
                // The second '#' part of the old price is compared with the number in the
                // displayed price text. When they are equal, the old-price label is hidden rather
                // than showing the same price twice.
                if (oldPrice[1] == int.Parse(this.mPrice.text.ToString()))
                    this.mOldPrice.gameObject.SetActive(false);
                else
                    this.mOldPrice.text = oldPrice[1];
            }
            else
                this.mOldPrice.gameObject.SetActive(false);

            this.mBuy.OnClick = btn => {

                if (Manager.Hf_ActivityManager.Instance.RechargeExchange == null)
                {
                    PageFlashTip.ShowFlashTip(TEXT.ActivityManager_NotInActivityTime, false);
                    return;
                }

                // A limit of 0 means unlimited. Otherwise buying stops once the gained count
                // reaches the limit.
                if (this.mLimitAmount > 0 && !(this.mGainedAmount < this.mLimitAmount))
                {
                    PageFlashTip.ShowFlashTip(TEXT.ActivityManager_RechargeExchange_Over, false);
                    return;
                }

                action(this.mData.Data.GoodsID, null, UpdateItemInfo);

            };
            if (mLimitAmount > 0)
                this.Refresh();
        }

        void UpdateItemInfo()
        {
            // Example: limit 5, gained 4, per-buy count 2. Gained becomes 6, is clamped to 5 and
            // written back to the data, and then Refresh runs. Unlimited entries keep no count.
            if (mLimitAmount == 0) return;

            if(mGainedAmount < mLimitAmount)
                mGainedAmount += mBuyCount;

            if (mGainedAmount > mLimitAmount)
                mGainedAmount = mLimitAmount;

            this.mData.GainedCount = (uint)mGainedAmount;
            this.Refresh();
        }
    }

}
