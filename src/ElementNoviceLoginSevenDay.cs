/*
 * A list item for the seven-day novice login reward. After the base item setup, it checks that the
 * task's first reward exists in the prop table. Only then does it show the task's fragment image
 * and attach an item tip to the icon's parent node.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 新手登陆 七天乐 通用条目
    /// </summary> 
    [UiBind("Other/Listitem/Notice/ElementNoviceLoginSevenDay")]
    public class ElementNoviceLoginSevenDay : CommonNoviceLoginItem
    {
        // 道具1
        [UiBind("道具1")] private UIImage mIcon1;

        /// <summary>
        /// 初始化Item数据
        /// </summary>
        public override void InitData(NoviceLoginTask task)
        {
            base.InitData(task);

            var rewardProp = TableManager.GetPropDataInfo(task.Data.Reward1);
            // The prop row is used only as a guard. When it is missing, the error is logged and
            // the icon and tip are left unset.
            if (rewardProp == null)
            {
                DebugUtils.LogError("Not find PropData : " + task.Data.Reward1);
                return;
            }
            mIcon1.UISet(task.Data.FragmentImageUrl, "Gundam");
            ActivityUtils.ShowItemTips(mIcon1.transform.parent.gameObject, task.Data.Reward1, task.Data.Num1);
        }
    }
}
