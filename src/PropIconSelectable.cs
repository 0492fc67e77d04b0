/*
 * A prop icon variant for unit exchange. After the base icon, count, mark and rarity setup, it
 * also writes the row's Info text into its name label.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 单元兑换道具图标
    /// </summary>
    [UiBind("Other/Listitem/Notice/PropIconSelectable")]
    public class PropIconSelectable : PropIcon
    {
        /// <summary>物品名称</summary>
        [UiInit("Text/Lbl_Text")] [UiBind("名称")] protected UIText mName;

        public override void InitData(TablePropData.tData tData, int num)
        {
            base.InitData(tData, num);
            mName.text = tData.Info;
        }


    }
}
