/*
 * Renders one exchange gift row: reward icon, name and count, price, an optional purchase-limit
 * label and the exchange button. InitData parses the gift's '#'-separated Reward and NewPrice
 * strings and stores the buy callback. Refresh later redraws only the limit label and the button
 * state from the same gift.
 */
using UnityEngine;
using UnityEngine.UI;
using ProtoTable;
using System;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/GameTeam/UnitGameTeamExchangeItem")]
    public class UnitGameTeamExchangeItem : BaseElement
    {
        [UiBind("道具Icon 图标")]
        private UIImage mIconImg;
        [UiBind("限购 节点")]
        private GameObject mLimitNode;
        [UiBind("限购提示 文本")]
        private UIText mLimitTipTxt;
        [UiBind("数量 文本")]
        private UIText mCountTxt;
        [UiBind("礼包名字 文本")]
        private UIText mItemNameTxt;
        [UiBind("道具价格类型 图标")]
        private UIImage mPriceImg;
        [UiBind("道具价格数量 文本")]
        private UIText mPriceTxt;
        [UiBind("兑换 按钮")]
        private UIBtn mExchangeBtn;

        /// <summary>
        /// Holds the buy callback given to InitData; a click calls it with the gift's GoodsID and
        /// two null callbacks.
        /// </summary>
        private Action<int, Action, Action> mBuyAct = null;
        private ActivityGiftCommonData gift;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);
            gift = (ActivityGiftCommonData)data;
            // Reward has the form itemId#count; for example "2001#5" shows item 2001 with a count
            // of 5.
            string[] strs = gift.Data.Reward.Split('#');
            mIconImg.UISetProp(int.Parse(strs[0]));
            ActivityUtils.ShowItemTips(mIconImg.gameObject, int.Parse(strs[0]), int.Parse(strs[1]));
            mItemNameTxt.text = TEXT.Get("PROP_NAME_" + strs[0]);
            mCountTxt.text = strs[1];
            // A Limit of 0 means no purchase limit and hides the limit label.
            if (gift.Data.Limit == 0) mLimitNode.SetActive(false);
            else
            {
                mLimitNode.SetActive(true);
                // When Reset is set the daily-limit text is used, otherwise the total-limit text;
                // both show the bought count against the limit, for example 1/3.
                if (!gift.Data.Reset) mLimitTipTxt.text = string.Format(TEXT.Activty_GameTeam_LimitBuy, gift.GainedCount, gift.Data.Limit);
                else mLimitTipTxt.text = string.Format(TEXT.Activty_Purchase_LimitDayBuy, gift.GainedCount, gift.Data.Limit);
            }
            strs = gift.Data.NewPrice.Split('#');
            mPriceImg.UISetProp(int.Parse(strs[0]));
            mPriceTxt.text = strs[1];

            mBuyAct = action;
            // A sold-out gift gets a disabled button and no click handler.
            if (gift.SoldOut) mExchangeBtn.IsValid = false;
            else mExchangeBtn.OnClick = ExchangeHandle;
        }

        private void ExchangeHandle(UIBtn btn)
        {
            // Checked again at click time, because the gift may sell out after InitData.
            if (!gift.SoldOut)
                mBuyAct(gift.Data.GoodsID, null, null);
        }

        public void Refresh()
        {
            // Must run after InitData; it updates the label only for limited gifts and can disable
            // the button but never enables it again.
            if (gift.Data.Limit > 0)
            {
                if (!gift.Data.Reset) mLimitTipTxt.text = string.Format(TEXT.Activty_GameTeam_LimitBuy, gift.GainedCount, gift.Data.Limit);
                else mLimitTipTxt.text = string.Format(TEXT.Activty_Purchase_LimitDayBuy, gift.GainedCount, gift.Data.Limit);
            }
            if (gift.SoldOut) mExchangeBtn.IsValid = false;
        }
    }
}
