/*
 * Direct-purchase gift tile: InitData parses the reward and price strings into lists and UI, and
 * the buy button hands the goods id to the request callback. Refresh reads the sale state from the
 * gift data to enable buying and to show purchases against the limit.
 */
using ProtoMsg;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary> 通用直购礼包显示界面 </summary>
    public abstract class BaseElementBuyGift : BaseElement
    {
        [UiBind("购买 按钮")] protected UIBtn mBuy;

        [UiBind("价格 文本")] protected UIText mPrice;

        [UiBind("限购 文本")] protected UIText mLimitText;

        [UiBind("消耗道具图标")] protected UIImage Currency;
        
        [UiBind("奖励图标")] protected UIImage RewardIcon;
        
        [UiBind("奖励数量文本")] protected UIText RewardCount;

        protected ActivityGiftCommonData mData;
        protected List<int> mRewards = new List<int>();
        protected List<int> mCounts = new List<int>();
        protected List<Item> RewardLists = new List<Item>();
        protected int CostCurrency = 0;
        protected int CostCount = 0;
        
        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            mData = mFunctionData as ActivityGiftCommonData;

            mBuy.OnClick = btn =>
            {
                // mData is read at click time, so a later InitData with new data changes which
                // goods id is sent. Both completion callbacks are null.
                action?.Invoke(mData.Data.GoodsID, null, null);
            };

            // Reward is "id#count" pairs joined by '|'; a reused tile drops the previous goods'
            // rewards first.
            mRewards.Clear();
            mCounts.Clear();
            RewardLists.Clear();
            var rewardSplits = mData.Data.Reward.Split('|');
            for (var k = 0; k < rewardSplits.Length; k++)
            {
                var split = ActivityUtils.Split(rewardSplits[k], '#');
                mRewards.Add(split[0]);
                mCounts.Add(split[1]);
                RewardLists.Add(new Item()
                {
                    uiId = (uint) split[0],
                    uiCount = (uint) split[1]
                });
            }

            // NewPrice is the currency id followed by the amount: for example, 5#300 gives
            // CostCurrency 5 and CostCount 300.
            var newPrice = ActivityUtils.Split(mData.Data.NewPrice, '#');
            CostCurrency = newPrice[0];
            Currency.UISetProp(newPrice[0]);
            mPrice.text = newPrice[1];
            CostCount = newPrice[1];
            
            // Only the first reward fills the icon slot, so Reward must yield at least one pair.
            RewardIcon.UISetProp(mRewards[0]);
            // The tip opens only for a positive id.
            RewardIcon.gameObject.UIOnClick(btn =>{ if (mRewards[0] > 0) PageExpressTip.ShowExpressTip(mRewards[0]);});
            RewardCount.text = mCounts[0].ToString();
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // Buying is disabled once the gained count reaches a Limit other than 0 (no limit).
            mBuy.IsValid = !mData.SoldOut;
            // Shows purchased count against the limit: for example, 2 of 5 reads 2/5.
            mLimitText.text = $"{mData.GainedCount}/{mData.Data.Limit}";
        }
    }
}
