/*
 * Yellow sign-in cell for fragment rewards in slot one. After the base fills the shared parts, the
 * prop's item type picks which image to show: the mech image or the pilot image. The picture comes
 * from the task's FragmentImageUrl rather than from the prop table, and the other image is hidden
 * with its sprite cleared.
 */
using System;
using ProtoBuf;
using ProtoMsg;
using UnityEngine;
using Object = UnityEngine.Object;


namespace HotFix_Project.Activity
{
    [UiBind("Other/Listitem/Notice/ElementNoviceLoginNormalYellow")]
    public class ElementNoviceLoginNormalYellow : CommonNoviceLoginItem
    {
        [UiBind("道具1机体")]
        UIImage mGundam = null;
        [UiBind("道具1机师")]
        UIImage mPortrait = null;

        public override void InitData(NoviceLoginTask task)
        {
            base.InitData(task);

            TablePropData.tData propData = TableManager.GetPropDataInfo(task.Data.Reward1);
            if (propData == null)
            {
                DebugUtils.LogError("Not find PropData : " + task.Data.Reward1);
                return;
            }
            // Converts the table's numeric type into the enum. A type matching neither case leaves
            // both images as they were, with no tips attached to slot one.
            UIConst.EItemType eItemtype = (UIConst.EItemType)Enum.ToObject(typeof(UIConst.EItemType), propData.type);
            switch (eItemtype)
            {
                case UIConst.EItemType.T_GundamFragment:
                    mGundam.gameObject.SetActive(true);
                    mPortrait.gameObject.SetActive(false);
                    mGundam.UISet(task.Data.FragmentImageUrl, UIConst.ClassType.Gundam);
                    mPortrait.sprite = null;
                    mItemNum1.text = task.Data.Num1;
                    // Tips go on the image's parent object rather than on the image, so the same
                    // slot object carries the tips in both branches.
                    ActivityUtils.ShowItemTips(mGundam.transform.parent.gameObject, task.Data.Reward1, task.Data.Num1);
                    break;
                case UIConst.EItemType.T_PortraitFragment:
                    mGundam.gameObject.SetActive(false);
                    mPortrait.gameObject.SetActive(true);
                    mPortrait.UISet(task.Data.FragmentImageUrl, UIConst.ClassType.Portrait);
                    mGundam.sprite = null;
                    mItemNum1.text = task.Data.Num1;
                    ActivityUtils.ShowItemTips(mPortrait.transform.parent.gameObject, task.Data.Reward1, task.Data.Num1);
                    break;
            }
        }
    }
}
