/*
 * Tracks one mission group. It collects the task rows of the mission table for the current module,
 * activity and group, then attaches server mission state to them from a bulk load or a push. Both
 * OnLoadData and SetDataFromServerPush look tasks up in Datas by task id and skip ids not found
 * there, so Init must run first. After each update, SetCurMission picks the task whose own time
 * window holds the server time, and Refresh is called. Gained asks the server to claim a task, but
 * only inside the main window.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HotFix_Project.Activity
{
    public class ActivityMissionCommon : BaseActivityFunction
    {
        /// <summary>
        /// Main-table row of the group. It stays null when no row matches, in which case InTime
        /// returns true and GetDiffDay returns 0.
        /// </summary>
        public TableActivityMissionMain.tData MainData;

        public List<ActivityMissionCommonData> Datas = new List<ActivityMissionCommonData>();
        /// <summary>
        /// The tasks named by the last loaded server message for this group, in the server's order.
        /// Only OnLoadData rebuilds it; pushes leave it as is.
        /// </summary>
        public List<ActivityMissionCommonData> ShowDatas = new List<ActivityMissionCommonData>();
        /// <summary>
        /// Never reset to null, so it keeps its old value when no task window holds the current
        /// time.
        /// </summary>
        public ActivityMissionCommonData CurMission = null;

        public override void Init(int module, int activityId, int group = 0)
        {
            base.Init(module, activityId, group);
            InitData();
            InitMainData();
        }

        /// <summary>
        /// Picks the first group in table order whose main row is live, meaning start &lt; now
        /// &lt;= end in server seconds. If none qualifies, base.Init is not called here and
        /// InitData filters with the ids the base already holds.
        /// </summary>
        public void Init(int module, int activityId, List<int> groups)
        {
            var missionTables = Hf_ActivityManager.Instance.Tables.MissionTables;
            TableActivityMissionMain table = missionTables.mTableMissionMain;
            var now = PlayerManager.Instance.CurServerSecond;
            if (table != null)
            {
                foreach (var item in table.mData)
                {
                    var val = item.Value;
                    if (val.ActivityID == activityId && val.ModuleID == module
                        && groups.IndexOf(val.GroupID) > -1)
                    {
                        var startSeconds = Utils.GetDateServerSecond(val.StartTime);
                        var endSeconds = Utils.GetDateServerSecond(val.EndTime);
                        if (now <= startSeconds || now > endSeconds)
                            continue;
                        MainData = val;
                        base.Init(module, activityId, val.GroupID);
                        break;
                    }
                }
            }
            InitData();
        }

        private void InitData()
        {
            var missionTables = Hf_ActivityManager.Instance.Tables.MissionTables;
            TableActivityMissionTask table = missionTables.mTableMissionTask;

            Datas.Clear();
            foreach (var item in table.mData)
            {
                var val = item.Value;
                if (val.ModuleID == ModuleId && val.ActivityID == ActivityId
                    && GroupId == val.GroupID)
                {
                    var data = new ActivityMissionCommonData();
                    data.Data = val;
                    data.FType = ActivityFunctionType.Mission;
                    data.GroupId = val.GroupID;
                    Datas.Add(data);
                }
            }
            SetCurMission();
        }

        /// <summary>
        /// Checks every task and keeps the last one with start &lt;= now &lt; end, so with
        /// overlapping windows the later task in Datas wins. Tasks missing either time are skipped.
        /// </summary>
        private void SetCurMission()
        {
            var now = PlayerManager.Instance.CurServerSecond;
            Datas.ForEach(item =>{
                if (!string.IsNullOrEmpty(item.Data.StartTime)
                    && !string.IsNullOrEmpty(item.Data.EndTime))
                {
                    var start = Utils.GetDateServerSecond(item.Data.StartTime);
                    var end = Utils.GetDateServerSecond(item.Data.EndTime);
                    if (now >= start && now < end)
                        CurMission = item;
                }
            });
        }

        private void InitMainData()
        {
            var missionTables = Hf_ActivityManager.Instance.Tables.MissionTables;
            TableActivityMissionMain table = missionTables.mTableMissionMain;
            if (table != null)
            {
                foreach (var item in table.mData)
                {
                    var val = item.Value;
                    if (val.ActivityID == ActivityId && val.ModuleID == ModuleId && val.GroupID == GroupId)
                    {
                        MainData = val;
                        break;
                    }
                }
            }
        }

        public void OnLoadData(List<MsgGame_MissionMgr> msgs)
        {
            // Only messages for this group count. If several match, ShowDatas ends up holding the
            // tasks of the last one.
            msgs.ForEach(msg =>
            {
                if (msg.uiGroupID == GroupId)
                {
                    ShowDatas.Clear();
                    msg.vecMission.ForEach(mission =>
                    {
                        var data = Datas.Find(v => v.Data.TaskID == (int)mission.uiTaskID);
                        if (data != null)
                        {
                            data.MsgMission = mission;
                            ShowDatas.Add(data);
                        }
                    });
                    SetCurMission();
                    Refresh();
                }
            });
        }

        /// <summary>
        /// Gives the 1-based day of startTime within the activity. A main start of day 1 at 00:00
        /// and a startTime of day 3 at 00:00 are 2 whole days apart, so the result is 3.
        /// TimeSpan.Days drops partial days, so a later time on the main start's day gives 1.
        /// </summary>
        internal int GetDiffDay(string startTime)
        {
            if (MainData == null)
                return 0;
            var thisTime = ActivityUtils.ParseTime(startTime);
            var mainTime = ActivityUtils.ParseTime(MainData.StartTime);
            return (thisTime - mainTime).Days + 1;
        }

        /// <summary>
        /// Updates MsgMission only for tasks already in Datas and leaves ShowDatas unchanged.
        /// Nothing refreshes if the push has no manager or is for another group.
        /// </summary>
        public override void SetDataFromServerPush(byte[] data, int groupId)
        {
            var sc = GameNet.Deserialize<MsgGame_Update_Mission_PUSH>(data);
            if (sc == null) return;

            if (groupId == GroupId)
            {
                if (sc.oMissonMgr == null)
                    return;
                sc.oMissonMgr.vecMission.ForEach(val =>
                {
                    var curData = Datas.Find(g => g.Data.TaskID == (long)val.uiTaskID);
                    if (curData != null)
                        curData.MsgMission = val;
                });
                SetCurMission();
                Refresh();
            }
        }

        public void Gained(int taskId, Action otherRefresh = null, Action callback = null)
        {
            // Outside the main window the player sees only a flash tip, and no request is sent.
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);

                return;
            }

            MsgGame_Gain_Mission_CS cs = new MsgGame_Gain_Mission_CS();
            cs.uiID = (uint)taskId;

            ActivityUtils.Request(cs, 22, ModuleId, ActivityId, GroupId, null, OnGained);
        }

        private void OnGained(byte[] bytes)
        {
            var sc = GameNet.Deserialize<MsgGame_Gain_Mission_SC>(bytes);
        }

        public override int GetBonusCount()
        {
            // Counts completed but unclaimed tasks across all of Datas. GetShowDatasBonusCount
            // counts only the tasks the server listed.
            return Datas.Count(item => item.Complete && !item.Gained);
        }

        public int GetShowDatasBonusCount()
        {
            return ShowDatas.Count(item => item.Complete && !item.Gained);
        }

        /// <summary>
        /// The bounds are strict, so the exact start and end instants count as out of time. A
        /// missing main row or missing times means always open.
        /// </summary>
        public bool InTime()
        {
            if (MainData == null)
                return true;
            if (!string.IsNullOrEmpty(MainData.StartTime)
                && !string.IsNullOrEmpty(MainData.EndTime))
            {
                var start = ActivityUtils.ParseTime(MainData.StartTime);
                var end = ActivityUtils.ParseTime(MainData.EndTime);
                var now = ActivityUtils.GetServerTime();
                return now > start && now < end;
            }
            return true;
        }

        public void Reset()
        {
            // Drops server state from every task. ShowDatas and CurMission keep their entries.
            Datas.ForEach(val => val.MsgMission = null);
        }

        public void Sort()
        {
            // Claimed tasks come first, then completed ones, then ascending table ID. For example,
            // a claimed task sorts before an unclaimed complete task with ID 5, which sorts before
            // an incomplete task with ID 2.
            Datas.Sort((l, r) =>
            {
                if (l.Gained != r.Gained)
                {
                    return l.Gained ? -1 : 1;
                }
                if (l.Complete != r.Complete)
                {
                    return l.Complete ? -1 : 1;
                }

                return l.Data.ID - r.Data.ID;
            });
        }
    }
}
