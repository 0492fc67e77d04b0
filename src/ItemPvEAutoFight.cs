/*
 * Shows one reward icon with its count. Prop types 5, 6, 7 and 8 go in GundamIcon and all other
 * types in Icon, and the item tip is attached to whichever icon is visible. The badge, preview
 * mark and corner image follow the prop's table data. The two InitData overloads differ only in
 * how the count is given.
 */
namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/ActivityPvE/ItemPvEAutoFight")]
    public class ItemPvEAutoFight : ListitemHandler
    {
        [UiBind("道具图标")]
        protected UIImage Icon;

        [UiBind("道具数量")]
        protected UIText Count;

        [UiBind("碎片Icon")]
        protected UnityEngine.GameObject UnitIcon;

        [UiBind("敢达Icon")]
        protected UIImage GundamIcon;

        [UiBind("预览标志")]
        protected UnityEngine.GameObject PreviewMark;

        [UiBind("角标")]
        protected UIImage ImgCornerMark;

        public void InitData(int propId, int count)
        {
            var data=TableManager.GetPropDataInfo(propId);
            bool useGundamIcon = data.type == 6 || data.type == 8 || data.type == 5 || data.type == 7;
            GundamIcon.gameObject.SetActive(useGundamIcon);
            Icon.gameObject.SetActive(!useGundamIcon);
            if (useGundamIcon)
            {
                GundamIcon.UISetProp(propId);
                ActivityUtils.ShowItemTips(GundamIcon.gameObject, propId, count);
            }
            else
            {
                Icon.UISetProp(propId);
                ActivityUtils.ShowItemTips(Icon.gameObject, propId, count);
            }
            ItemCount = count;
            UnitIcon.SetActive(data.type == 6 || data.type == 8);
            PreviewMark.SetActive(data.SpecialTips == 1);
            ImgCornerMark.gameObject.SetActive(!string.IsNullOrEmpty(data.CornerIcon));
            if (!string.IsNullOrEmpty(data.CornerIcon))
                ImgCornerMark.UISet(data.CornerIcon, "Props");
        }

        /// <summary>
        /// A count string with a '-' in it, such as "3-5", shows as written but gives the tip a
        /// count of 0. A plain number such as "12" is parsed and gives the tip 12, and any other
        /// text makes int.Parse throw.
        /// </summary>
        public void InitData(int propId, string count)
        {
            int realCount = 0;
            if (count.IndexOf('-') == -1)
                realCount = int.Parse(count);
            var data = TableManager.GetPropDataInfo(propId);
            bool useGundamIcon = data.type == 6 || data.type == 8 || data.type == 5 || data.type == 7;
            GundamIcon.gameObject.SetActive(useGundamIcon);
            Icon.gameObject.SetActive(!useGundamIcon);
            if (useGundamIcon)
            {
                GundamIcon.UISetProp(propId);
                ActivityUtils.ShowItemTips(GundamIcon.gameObject, propId, realCount);
            }
            else
            {
                Icon.UISetProp(propId);
                ActivityUtils.ShowItemTips(Icon.gameObject, propId, realCount);
            }
            // The label shows the raw string, not the parsed value.
            ItemCount = count;
            UnitIcon.SetActive(data.type == 6 || data.type == 8);
            PreviewMark.SetActive(data.SpecialTips == 1);
            ImgCornerMark.gameObject.SetActive(!string.IsNullOrEmpty(data.CornerIcon));
            if (!string.IsNullOrEmpty(data.CornerIcon))
                ImgCornerMark.UISet(data.CornerIcon, "Props");
        }

        /// <summary>
        /// Has only a setter, and both overloads send their count to the Count label through it.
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
