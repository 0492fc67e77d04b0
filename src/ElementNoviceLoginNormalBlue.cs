/*
 * Blue sign-in cell for ordinary item rewards: after the base fills the shared parts, it sets slot
 * one's icon and tap tips from Reward1.
 */
using System;
using ProtoBuf;
using ProtoMsg;
using UnityEngine;
using Object = UnityEngine.Object;



namespace HotFix_Project.Activity
{
    [UiBind("Other/Listitem/Notice/ElementNoviceLoginNormalBlue")]
    public class ElementNoviceLoginNormalBlue : CommonNoviceLoginItem
    {
        [UiBind("道具1")]
        UIImage mIcon1 = null;

        public override void InitData(NoviceLoginTask task)
        {
            base.InitData(task);
            TablePropData.tData propData = TableManager.GetPropDataInfo(task.Data.Reward1);
            // A missing prop row only leaves slot one unset; the base call has already filled
            // everything else.
            if (null == propData)
            {
                DebugUtils.LogError("Not find PropData : " + task.Data.Reward1);
                return;
            }
            mIcon1.UISet(propData.SIcon, UIConst.ClassType.Props);
            ActivityUtils.ShowItemTips(mIcon1.gameObject, task.Data.Reward1, task.Data.Num1);
        }
    }
}
