/*
 * One row of the exchange shop. InitData shows the first reward's name, count and icon, using the
 * large unit image for prop types 6 and 8 and the normal reward icon otherwise. Refresh sets the
 * buy button, the sold-out marker and the limit text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/ActivityPvE/ElementPvEExchange")]
    public class ElementPvEExchange : BaseElementBuyGift
    {
        [UiBind("道具名称")] UIText GiftName;
        [UiBind("碎片Icon")] GameObject UnitIcon;
        [UiBind("已售罄节点")] GameObject SoldOut;
        [UiBind("机体图")] UIImage GundamImg;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            // The localized name may contain a literal "\n" escape; it is turned into '|' and
            // split, and only the first line is kept, e.g. "A\nB" shows "A".
            string[] arr = TEXT.Get("PROP_NAME_" + mRewards[0]).Replace("\\n", "|").Split('|');
            GiftName.text = arr[0];
            ActivityUtils.ShowItemTips(RewardIcon.gameObject, mRewards[0], 0);
            RewardCount.text = "x" + mCounts[0];
            TablePropData.tData info = TableManager.GetPropDataInfo(mRewards[0]);
            // A missing table entry or any type other than 6 or 8 takes the else branch.
            if (info != null && (info.type == 6 || info.type == 8))
            {
                UnitIcon.SetActive(true);
                GundamImg.UISetProp(mRewards[0]);
                GundamImg.gameObject.UIOnClick(_ => 
                {
                    // mRewards[0] is read again at click time, and the tip is shown only for a
                    // positive ID.
                    if (this.mRewards[0] > 0)
                        PageExpressTip.ShowExpressTip(this.mRewards[0]);
                });
                GundamImg.gameObject.SetActive(true);
                RewardIcon.gameObject.SetActive(false);
            }
            else
            {
                UnitIcon.SetActive(false);
                RewardIcon.UISetProp(mRewards[0]);
                GundamImg.gameObject.SetActive(false);
                RewardIcon.gameObject.SetActive(true);
            }
        }

        public override void Refresh(object param = null)
        {
            uint hasItemCount = ItemManager.Instance.GetItemCount(CostCurrency);
            // Buy is on only when the player holds enough currency, the item is not sold out and
            // its requirement is met. The uint count and the int CostCount compare as long.
            mBuy.IsValid = hasItemCount >= CostCount && !mData.SoldOut && mData.MeetRequirement;
            SoldOut.SetActive(mData.SoldOut);
            // Both branches show gained over limit, e.g. 2 of 5 as "2/5"; Reset items wrap it in
            // the half-anniversary format, and others prefix Activity_LimitBuy.
            if (mData.Data.Reset)
            {
                mLimitText.text = string.Format(TEXT.Activity_HalfAnniversarySale_LimitBuy, string.Format("{0}/{1}", mData.GainedCount, mData.Data.Limit));
            }
            else
            {
                mLimitText.text = TEXT.Activity_LimitBuy +  string.Format("{0}/{1}", mData.GainedCount, mData.Data.Limit);
            }
        }
    }
}
