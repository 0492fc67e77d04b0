/*
 * Pairs one mission task row with the server's mission state; Gained and Complete both read false
 * until MsgMission is set. InTime checks the task's own start and end through
 * ActivityUtils.InBetween and treats a missing time string as always open.
 */
using HotFix_Project.Manager;
using ProtoMsg;

namespace HotFix_Project.Activity
{
    public class ActivityMissionCommonData : BaseActivityFunctionData
    {
        public TableActivityConfigs.TableActivityMissionTask.tData Data;
        public MsgGame_Mission MsgMission;
        public bool Gained => MsgMission != null && MsgMission.bGained;
        /// <summary>
        /// Virtual, so subclasses can override the completion rule.
        /// </summary>
        public virtual bool Complete
        {
            get
            {
                return MsgMission != null && MsgMission.bCompleted;
            }
        }
        public bool InTime
        {
            get
            {
                if (!string.IsNullOrEmpty(Data.StartTime) && !string.IsNullOrEmpty(Data.EndTime))
                {
                    var startTime = ActivityUtils.ParseTime(Data.StartTime);
                    var endTime = ActivityUtils.ParseTime(Data.EndTime);
                    return ActivityUtils.InBetween(startTime, endTime, ActivityUtils.GetServerTime());
                }
                else
                    return true;
            }
        }
    }
}
