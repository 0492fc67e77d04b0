/*
 * Open parameter for DialogActivityGianReward, which removes entries from Items as it shows them.
 */
using System.Collections.Generic;
using ProtoMsg;

namespace HotFix_Project.Activity
{
    public class ActivityGainRewardData
    {
        public List<Item> Items; 
        /// <summary> 标题背景 </summary>
        public string TitleBgUrl = string.Empty;
        /// <summary> 背景 </summary>
        public string BgUrl = string.Empty;
    }
}
