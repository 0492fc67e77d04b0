/*
 * List item that renders one prop reward as an icon, a count, a name split over two lines and an
 * optional background.
 */
namespace HotFix_Project.Activity
{
    [UiBind("Other/Listitem/Notice/ActivityUnitMallItem")]
    public class ActivityUnitMallItem : ListitemHandler
    {
        [UiBind("数量 节点")]
        UnityEngine.GameObject mNumRoot;
        [UiBind("数量 文本")]
        UIText mNumText;
        [UiBind("机体机师 图标")]
        UIImage mGundamIcon;
        [UiBind("道具 图标")]
        UIImage mItemIcon;
        [UiBind("名称上 文本")]
        UIText mItemNameUp;
        [UiBind("名称下 文本")]
        UIText mItemNameDown;
        [UiBind("碎片 节点")]
        UnityEngine.GameObject mItemFragment;
        [UiBind("道具 背景")]
        UnityEngine.GameObject mItemBk;

        public void InitData(int propId, int propNum, bool showBk = true)
        {
            TablePropData.tData propData = TableManager.GetPropDataInfo(propId);
            // Enum.ToObject converts the table's numeric type without checking that it is a
            // defined member.
            UIConst.EItemType itemType = (UIConst.EItemType)System.Enum.ToObject(typeof(UIConst.EItemType), propData.type);
            // Card and role debris use the other icon slot plus the fragment marker; every other
            // type uses the plain item icon, so the two icons are always toggled as opposites.
            if (itemType == UIConst.EItemType.CARD_DEBRIS || itemType == UIConst.EItemType.ROLE_DEBRIS)
            {
                mItemFragment.SetActive(true);
                mItemIcon.gameObject.SetActive(false);
                mGundamIcon.gameObject.SetActive(true);
                mGundamIcon.UISet(propData.Icon, "Props");
            }
            else
            {
                mItemFragment.SetActive(false);
                mItemIcon.gameObject.SetActive(true);
                mItemIcon.UISet(propData.Icon, "Props");
                mGundamIcon.gameObject.SetActive(false);
            }
            // Tips go on the shared parent of both icons, so they work whichever icon is visible.
            ActivityUtils.ShowItemTips(mGundamIcon.transform.parent.gameObject, propData.ID, propNum);

            // A count of zero or less hides the count node, though the text is still written.
            mNumRoot.SetActive(propNum > 0);
            mNumText.text = propNum.ToString();

            string[] nameText = ActivityUtils.GetPropName(propData.ID);
            mItemNameUp.text = nameText[0];
            // The lower line stays blank unless the name has a second non-empty part; the upper
            // line expects at least one part.
            mItemNameDown.text = nameText.Length > 1 && !string.IsNullOrEmpty(nameText[1])? nameText[1] : string.Empty;

            mItemBk.SetActive(showBk);
        }
    }
}
