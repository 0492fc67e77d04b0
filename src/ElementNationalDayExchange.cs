using System;
using UnityEngine;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    //第11届大乱斗  兑换商店商品
    [UiBind("Other/Activity/NationalDay2020/ElementNationalDayExchange")]
    public class ElementNationalDayExchange : BaseElementBuyGift
    {
        [UiBind("道具名称")] private UIText GiftName;
        [UiBind("已售罄")] private GameObject SoldOut;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            // The buy goes through the gift part's action once the holiday activity still exists.
            mBuy.OnClick = (btn) =>
            {
                if (Hf_ActivityManager.Instance.NationalDay2020 == null)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                    return;
                }
                action?.Invoke(mData.Data.GoodsID, null, null);
            };
            GiftName.text = ActivityUtils.GetPropName(mRewards[0])[0];
        }

        /// <summary>
        /// A limit of 0 means no cap here, as in ActivityGiftCommonData.SoldOut.
        /// </summary>
        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            mBuy.IsValid = !mData.SoldOut;
            SoldOut.SetActive(mData.SoldOut);
        }
    }
}
