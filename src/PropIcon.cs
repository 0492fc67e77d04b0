/*
 * An item icon cell that shows one prop table row. It displays the icon image, a count supplied by
 * the caller, a corner mark chosen by item type and a rarity badge. The row is stored at InitData.
 * The click handler added at start reads the row's ID only when clicked, so the tip always opens
 * for the latest row. Subclasses override InitData, call the base and then fill extra fields.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 道具图标
    /// </summary>
    [UiBind("Other/Listitem/Notice/PropIcon")]
    public class PropIcon : ListitemHandler
    {
        /// <summary> 物品角标 </summary>
        [UiInit("Icon/Img_unit")] [UiBind("物品角标 节点")] private GameObject mUnitMark;

        /// <summary> 设计角标 </summary>
        [UiInit("Icon/Img_design")] [UiBind("设计角标 节点")] private GameObject mDesignMark;

        /// <summary> 物品 图片 </summary>
        [UiInit("Icon/Img_Mask/Img_")] [UiBind("物品 图片")] protected UIImage mIcon;

        /// <summary> 数量 文本 </summary>
        [UiInit("Icon/Img_Num_Bg/Lbl_Num")] [UiBind("数量 文本")] protected UIText mNum;

        /// <summary> 品质图标 A </summary>
        [UiInit("Icon/Img_A")] [UiBind("品质A 节点")] private GameObject mQuality_A;

        /// <summary> 品质图标 B </summary>
        [UiInit("Icon/Img_B")] [UiBind("品质B 节点")] private GameObject mQuality_B;

        /// <summary> 品质图标 S </summary>
        [UiInit("Icon/Img_S")] [UiBind("品质S 节点")] private GameObject mQuality_S;

        /// <summary> 品质图标 SS </summary>
        [UiInit("Icon/Img_SS")] [UiBind("品质SS 节点")] private GameObject mQuality_SS;

        /// <summary>
        /// The row from the most recent InitData call. It is null until InitData runs, and the
        /// click handler reads it.
        /// </summary>
        protected TablePropData.tData mData;

        /// <summary>
        /// 初始化数据显示（参数为限制数量显示，用于单元兑换等）
        /// </summary>
        public virtual void InitData(TablePropData.tData tData, int num)
        {
            mData = tData;
            // The shown number is the caller's value, such as an exchange limit, not a count
            // looked up from the row.
            mNum.text = num;
            mIcon.UISet(tData.Icon, "Props");
            mIcon.gameObject.SetActive(true);

            // The table's numeric type is converted to the enum without validation. A number with
            // no named member still converts and falls into the default branch.
            UIConst.EItemType eItemType = (UIConst.EItemType)Enum.ToObject(typeof(UIConst.EItemType), mData.type);
            switch (eItemType)
            {
                // Fragments get the design mark and whole units get the unit mark. No type shows
                // both marks.
                case UIConst.EItemType.UnitFragment:
                    mDesignMark.SetActive(true);
                    mUnitMark.SetActive(false);
                    break;
                case UIConst.EItemType.Unit:
                    mDesignMark.SetActive(false);
                    mUnitMark.SetActive(true);
                    break;
                default:
                    mDesignMark.SetActive(false);
                    mUnitMark.SetActive(false);
                    break;
            }

            // When the row disables rarity display, all four badges are hidden whatever the rarity
            // value is.
            if (!mData.RarityDis)
            {
                mQuality_A.SetActive(false);
                mQuality_B.SetActive(false);
                mQuality_S.SetActive(false);
                mQuality_SS.SetActive(false);
            }
            else
            {
                switch (mData.Rarity)
                {
                    case "A":
                        mQuality_A.SetActive(true);
                        mQuality_B.SetActive(false);
                        mQuality_S.SetActive(false);
                        mQuality_SS.SetActive(false);
                        break;
                    case "B":
                        mQuality_A.SetActive(false);
                        mQuality_B.SetActive(true);
                        mQuality_S.SetActive(false);
                        mQuality_SS.SetActive(false);
                        break;
                    case "S":
                        mQuality_A.SetActive(false);
                        mQuality_B.SetActive(false);
                        mQuality_S.SetActive(true);
                        mQuality_SS.SetActive(false);
                        break;
                    case "SS":
                        mQuality_A.SetActive(false);
                        mQuality_B.SetActive(false);
                        mQuality_S.SetActive(false);
                        mQuality_SS.SetActive(true);
                        break;
                    // An unrecognised rarity string changes no badge, so a reused cell keeps
                    // whatever badges were already active.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Each time OnStart runs, it adds a new UIMono component to the cell's object and sets
        /// that component's click callback.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            // 查看点击道具物品
            gameObject.AddComponent<UIMono>().OnClick = (PointerEventData go) =>
            {
                // This opens the item tip for the stored row's ID.
                PageExpressTip.ShowExpressTip(mData.ID);
            };
        }
    }
}
