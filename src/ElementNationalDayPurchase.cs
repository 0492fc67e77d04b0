/*
 * Shows one discounted pack in the recharge event. InitData fills the discount badge, the old
 * price and up to four reward slots from the element's data, and Refresh enables buying by the
 * purchase limit. A buy click first checks that the event still exists, then passes the pack's
 * recharge id to the purchase helper that came in as param. Slots are addressed by index across
 * five parallel arrays.
 */
using UnityEngine;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    //第11届大乱斗  购买商品
    [UiBind("Other/Activity/NationalDay2020/ElementNationalDayPurchase")]
    public class ElementNationalDayPurchase:BaseElementPurchase
    {
        [UiBind("折扣文本")]        private UIText TxtDiscount;
        [UiBind("奖励图标1")]        private UIImage RewardIcon1;
        [UiBind("奖励图标2")]        private UIImage RewardIcon2;
        [UiBind("奖励图标3")]        private UIImage RewardIcon3;
        [UiBind("奖励图标4")]        private UIImage RewardIcon4;
        [UiBind("敢达图标1")]        private UIImage GundamIcon1;
        [UiBind("敢达图标2")]        private UIImage GundamIcon2;
        [UiBind("敢达图标3")]        private UIImage GundamIcon3;
        [UiBind("敢达图标4")]        private UIImage GundamIcon4;
        [UiBind("眼睛1")]        private GameObject eye1;
        [UiBind("眼睛2")]        private GameObject eye2;
        [UiBind("眼睛3")]        private GameObject eye3;
        [UiBind("眼睛4")]        private GameObject eye4;
        [UiBind("角标1")]        private UIImage ImgCornerMark1;
        [UiBind("角标2")]        private UIImage ImgCornerMark2;
        [UiBind("角标3")]        private UIImage ImgCornerMark3;
        [UiBind("角标4")]        private UIImage ImgCornerMark4;
        [UiBind("碎片1")]        private GameObject UnitIcon1;
        [UiBind("碎片2")]        private GameObject UnitIcon2;
        [UiBind("碎片3")]        private GameObject UnitIcon3;
        [UiBind("碎片4")]        private GameObject UnitIcon4;
        [UiBind("原始价格")]        private UIText OldPrice;

        UIImage[] RewardImgs;
        GameObject[] PreviewMarks;
        UIImage[] ImgCornerMarks;
        GameObject[] UnitIcons;
        UIImage[] GundamIcons;

        ActivityPurchaseCommon Purchase;
        public override void InitData(BaseActivityFunctionData data, System.Action<int, System.Action, System.Action> action = null, object param = null)
        {
            base.InitData(data, action, param);
            // param must be the ActivityPurchaseCommon; any other value leaves Purchase null, and
            // the null-conditional call below then makes the click do nothing.
            Purchase = param as ActivityPurchaseCommon;
            mBuy.OnClick = (btn) =>
            {
                if (Hf_ActivityManager.Instance.NationalDay2020 == null)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                    return;
                }
                Purchase?.Buy(mData.Data.RechargeID);
            };

            // The five arrays are built in the same slot order, so index i reaches the icon, eye,
            // corner mark and fragment marker of one slot.
            UnitIcons = new GameObject[] { UnitIcon1, UnitIcon2, UnitIcon3, UnitIcon4 };
            RewardImgs = new UIImage[] { RewardIcon1, RewardIcon2, RewardIcon3, RewardIcon4 };
            PreviewMarks = new GameObject[] { eye1, eye2, eye3, eye4 };
            GundamIcons = new UIImage[] { GundamIcon1, GundamIcon2, GundamIcon3, GundamIcon4 };
            ImgCornerMarks = new UIImage[] { ImgCornerMark1, ImgCornerMark2, ImgCornerMark3, ImgCornerMark4 };


            // Prices are strings parsed at each use. The shown percentage is new over old, rounded
            // up: "50" over "100" gives 50, and a ratio such as 33.3 becomes 34.
            TxtDiscount.text = string.Format(TEXT.BATTLEPASS_DISCOUNT, Mathf.CeilToInt(float.Parse(mData.Data.NewPrice) / float.Parse(mData.Data.OldPrice) * 100));
            // The prices are compared as text, so the old price, its red marker and the discount
            // badge appear only when the two strings differ.
            OldPrice.gameObject.SetActive(mData.Data.NewPrice != mData.Data.OldPrice);
            OldPrice.transform.parent.Find("red").gameObject.SetActive(mData.Data.NewPrice != mData.Data.OldPrice);
            TxtDiscount.transform.parent.gameObject.SetActive(mData.Data.NewPrice != mData.Data.OldPrice);
            // Here the old price must parse as a whole number, while the ratio above also accepts
            // decimals.
            OldPrice.text = Utils.GetCurrency(int.Parse(mData.Data.OldPrice));

            for (int i = 0; i < RewardImgs.Length; i++)
            {
                // Only four slots exist. A slot past the end of mRewards is hidden through its
                // parent, and rewards after the fourth are not drawn.
                if (i >= mRewards.Count)
                {
                    RewardImgs[i].transform.parent.gameObject.SetActive(false);
                    continue;
                }
                int index = i;
                var propData = TableManager.GetPropDataInfo(mRewards[index]);
                UIConst.EItemType type = (UIConst.EItemType)System.Enum.ToObject(typeof(UIConst.EItemType), propData.type);
                // Gundam, unit, partner and tactic card rewards use the gundam frame and every
                // other item uses the normal icon; the frame not in use is hidden.
                if (type == UIConst.EItemType.Gundam || type == UIConst.EItemType.Unit || type == UIConst.EItemType.Partner || type == UIConst.EItemType.TacticCard)
                {
                    GundamIcons[i].gameObject.SetActive(true);
                    RewardImgs[i].gameObject.SetActive(false);
                    // The count label is reached through the child path Img_/Lbl_. If the prefab
                    // lacks that path, Find returns null and this line throws.
                    GundamIcons[i].transform.Find("Img_").Find("Lbl_").GetComponent<UIText>().text = mCounts[i];
                    ActivityUtils.RewardUiSet(GundamIcons[i], mRewards[i], mCounts[i]);
                }
                else
                {
                    GundamIcons[i].gameObject.SetActive(false);
                    RewardImgs[i].gameObject.SetActive(true);
                    RewardImgs[i].transform.Find("Img_").Find("Lbl_").GetComponent<UIText>().text = mCounts[i];
                    ActivityUtils.RewardUiSet(RewardImgs[i], mRewards[i], mCounts[i]);
                }
                // The eye shows for props whose SpecialTips is 1, and the corner image loads from
                // the Props set only when CornerIcon is non-empty.
                PreviewMarks[i].SetActive(propData.SpecialTips == 1);
                UnitIcons[i].SetActive(ActivityUtils.ShowUnitIcon(mRewards[i]));

                ImgCornerMarks[i].gameObject.SetActive(!string.IsNullOrEmpty(propData.CornerIcon));
                if (!string.IsNullOrEmpty(propData.CornerIcon))
                    UIExtension.UISet(ImgCornerMarks[i], propData.CornerIcon, "Props");
            }
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // Buying stays enabled while the bought count is under the limit: with limit 3, 2
            // bought is valid and 3 bought is not.
            mBuy.IsValid = mData.GainedCount < mData.Data.Limit;
            if (mData.Data.Reset)
                mLimitText.text = string.Format(TEXT.Activty_Purchase_LimitDayBuy, mData.GainedCount, mData.Data.Limit);
            else
                mLimitText.text = string.Format(TEXT.Activty_Purchase_LimitBuy1, mData.GainedCount, mData.Data.Limit);
        }
    }
}
