/*
 * Recharge-pack tile: InitData copies already-parsed rewards into id and count lists, shows the
 * price in local currency and sends the pack's recharge id on click. Refresh disables buying when
 * the pack is sold out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 直购礼包
    /// </summary>
    public abstract class BaseElementPurchase : BaseElement
    {
        [UiBind("购买 按钮")] protected UIBtn mBuy;

        [UiBind("价格 文本")] protected UIText mPrice;

        [UiBind("限购 文本")] protected UIText mLimitText;

        [UiBind("消耗道具图标")] protected UIImage Currency;

        protected ActivityPurchaseCommonData mData;
        protected List<int> mRewards = new List<int>();
        protected List<int> mCounts = new List<int>();

        public override void InitData(BaseActivityFunctionData data,
            Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);

            mData = mFunctionData as ActivityPurchaseCommonData;

            mBuy.OnClick = btn =>
            {
                // Passes RechargeID rather than a goods id, with both callbacks null.
                action?.Invoke(mData.Data.RechargeID, null, null);
            };

            // Rewards come from already-parsed items, not from a string; a reused element drops the
            // previous pack's rewards first.
            mRewards.Clear();
            mCounts.Clear();
            for (var i = 0; i < mData.Rewards.Count; i++)
            {
                mRewards.Add((int) mData.Rewards[i].uiId);
                mCounts.Add((int) mData.Rewards[i].uiCount);
            }

            Currency.UISetCurrency();
            // NewPrice must be a plain integer here, because int.Parse throws on a value like
            // 5#300.
            mPrice.text = Utils.GetCurrency(int.Parse(mData.Data.NewPrice));
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            mBuy.IsValid = !mData.SoldOut;
        }
    }
}
