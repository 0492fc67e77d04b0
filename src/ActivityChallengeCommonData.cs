/*
 * Holds one challenge level's table row and its player state, such as the pass flags, the
 * challenge count and the free-count data. InTime checks the row's time window against server
 * time.
 */
using System;
using ProtoMsg;
using TableTool;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    #region 挑战

    public class ActivityChallengeCommonData : BaseActivityFunctionData
    {
        public TableActivityChallengeData.tData Data;
        public bool IsFirstPass;
        public bool Passed = false;
        public int ChangedCount;
        public long CopyFreeStartTime;
        public uint FreeCount;

        public bool InTime
        {
            get
            {
                if (string.IsNullOrEmpty(Data.StartTime) == false &&
                    string.IsNullOrEmpty(Data.EndTime) == false)
                {
                    DateTime start = ActivityUtils.ParseTime(Data.StartTime);
                    DateTime end = ActivityUtils.ParseTime(Data.EndTime);
                    return ActivityUtils.InBetween(start, end, ActivityUtils.GetServerTime());
                }

                // With either time string empty, the level is treated as always open.
                return true;
            }
        }
    }

    #endregion
}
