/*
 * Single prop icon with a count label, used in the event's reward lists. Both InitData overloads
 * use the gundam frame for unit, tactic card, gundam and partner props and the normal icon for all
 * others, and attach the item tip to whichever is visible. They also set the fragment, preview and
 * corner marks from the prop table. The two overloads differ only in how the count arrives.
 */
using System;
using UnityEngine;
using ProtoMsg;

namespace HotFix_Project.Activity
{
    //第11届大乱斗
    [UiBind("Other/Activity/NationalDay2020/UnitNationalDayPropItem")]
    public class UnitNationalDayPropItem:ListitemHandler
    {
        [UiBind("道具图标")]
        protected UIImage Icon;
        [UiBind("道具数量")]
        protected UIText Count;
        [UiBind("碎片Icon")]
        protected GameObject UnitIcon;
        [UiBind("敢达Icon")]
        protected UIImage GundamIcon;
        [UiBind("预览标志")]
        protected GameObject PreviewMark;
        [UiBind("角标")]
        protected UIImage ImgCornerMark;

        public void InitData(int propId, int count)
        {
            TablePropData.tData data = TableManager.GetPropDataInfo(propId);
            bool isUnit = data.type == (int)UIConst.EItemType.Unit || data.type == (int)UIConst.EItemType.TacticCard ||
                data.type == (int)UIConst.EItemType.Gundam || data.type == (int)UIConst.EItemType.Partner;
            GundamIcon.gameObject.SetActive(isUnit);
            Icon.gameObject.SetActive(!isUnit);
            if (isUnit)
            {
                UIExtension.UISetProp(GundamIcon, propId);
                ActivityUtils.ShowItemTips(GundamIcon.gameObject, propId, count);
            }
            else
            {
                UIExtension.UISetProp(Icon, propId);
                ActivityUtils.ShowItemTips(Icon.gameObject, propId, count);
            }
            ItemCount = count;
            // The fragment marker is narrower than the frame choice: only unit and tactic card
            // props show it.
            UnitIcon.SetActive(data.type == (int)UIConst.EItemType.Unit || data.type == (int)UIConst.EItemType.TacticCard);
            PreviewMark.SetActive(data.SpecialTips == 1);
            // The corner image loads from the Props set only when CornerIcon is non-empty;
            // otherwise it is hidden.
            ImgCornerMark.gameObject.SetActive(!string.IsNullOrEmpty(data.CornerIcon));
            if (!string.IsNullOrEmpty(data.CornerIcon))
                UIExtension.UISet(ImgCornerMark, data.CornerIcon, "Props");
        }

        public void InitData(int propId, string count)
        {
            int num = 0;
            // A count text that contains '-' is not parsed, so the tip gets 0 while the label
            // still shows the text as given. Any other text must parse as an integer.
            if (count.IndexOf('-') == -1)
                num = int.Parse(count);
            TablePropData.tData data = TableManager.GetPropDataInfo(propId);
            bool isUnit = data.type == (int)UIConst.EItemType.Unit || data.type == (int)UIConst.EItemType.TacticCard ||
                data.type == (int)UIConst.EItemType.Gundam || data.type == (int)UIConst.EItemType.Partner;
            GundamIcon.gameObject.SetActive(isUnit);
            Icon.gameObject.SetActive(!isUnit);
            if (isUnit)
            {
                UIExtension.UISetProp(GundamIcon, propId);
                ActivityUtils.ShowItemTips(GundamIcon.gameObject, propId, num);
            }
            else
            {
                UIExtension.UISetProp(Icon, propId);
                ActivityUtils.ShowItemTips(Icon.gameObject, propId, num);
            }
            ItemCount = count;
            UnitIcon.SetActive(data.type == (int)UIConst.EItemType.Unit || data.type == (int)UIConst.EItemType.TacticCard);
            PreviewMark.SetActive(data.SpecialTips == 1);
            ImgCornerMark.gameObject.SetActive(!string.IsNullOrEmpty(data.CornerIcon));
            if (!string.IsNullOrEmpty(data.CornerIcon))
                UIExtension.UISet(ImgCornerMark, data.CornerIcon, "Props");
        }

        /// <summary>
        /// This property is write-only. Both overloads set the label through it, passing either the
        /// int or the original text.
        /// </summary>
        public object ItemCount
        {
            set
            {
                Count.text = value;
            }
        }
    }
}
