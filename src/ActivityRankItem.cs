/*
 * Loads the reward rows and the main row of a rank activity group from the rank tables, matching
 * on module, activity and group. It has no server handling of its own.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    public class ActivityRankItemCommonData : BaseActivityFunctionData
    {
        public TableActivityRankItemReward.tData Data;
    }

    public class ActivityRankItemCommon : BaseActivityFunction
    {
        public TableActivityRankItemMain.tData MainData;
        /// <summary>
        /// Entries carry only the table row; FType and GroupId keep their defaults.
        /// </summary>
        public List<ActivityRankItemCommonData> Datas = new List<ActivityRankItemCommonData>();

        public override void Init(int module, int activityId, int group = 0)
        {
            base.Init(module, activityId, group);
            InitRewardData();
            InitMainData();
        }

        private void InitRewardData()
        {
            var rankTables = Hf_ActivityManager.Instance.Tables.RankTables;
            TableActivityRankItemReward table = rankTables.mTableRankItemReward;
            // A missing table leaves Datas empty. Rows are appended without clearing Datas first.
            if (table != null)
            {
                foreach (var item in table.mData)
                {
                    var val = item.Value;
                    if (val.ActivityID == ActivityId && val.ModuleID == ModuleId && val.GroupID == GroupId)
                    {
                        Datas.Add(new ActivityRankItemCommonData()
                        { 
                            Data = val
                        });
                    }
                }
            }
        }

        private void InitMainData()
        {
            var rankTables = Hf_ActivityManager.Instance.Tables.RankTables;
            TableActivityRankItemMain table = rankTables.mTableRankItemMain;
            if (table != null)
            {
                foreach (var item in table.mData)
                {
                    var val = item.Value;
                    // The first matching row wins. MainData stays null if no row matches.
                    if (val.ActivityID == ActivityId && val.ModuleID == ModuleId && val.GroupID == GroupId)
                    {
                        MainData = val;
                        break;
                    }
                }
            }
        }
    }
}
