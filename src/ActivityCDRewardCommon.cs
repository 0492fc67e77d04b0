/*
 * Runs a timed dispatch activity. On Init it picks the one reward row and the one main row whose
 * module, activity and group ids match this instance. It then keeps the dispatch start time and
 * the completed flag in Datas[0], filled from server load data and from push updates. Start,
 * complete and gain requests are sent only while InTime accepts the server time; otherwise a
 * finished-activity tip is shown. GetBonusCount turns the stored state into a red-dot count of 0
 * or 1, and each push calls Refresh to notify listeners.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;
using TableTool;
using HotFix_Project.Manager;
using UnityEngine;

namespace HotFix_Project.Activity
{
    #region CD时间限制

    /// <summary>
    /// Per-group dispatch state: the matched reward row, the start time (only a value above 0
    /// counts as started) and the completed flag.
    /// </summary>
    public class ActivityCDRewardCommonData : BaseActivityFunctionData
    {
        public TableActivityCDRewardReward.tData Data;

        public long StartTime;
        public bool IsComplete;
    }

    public class ActivityCDRewardCommon : BaseActivityFunction
    {
        /// <summary>
        /// Holds at most one entry, because InitRewardData stops at the first matching row; later
        /// members read Datas[0] without a check, so they need that row to exist.
        /// </summary>
        public List<ActivityCDRewardCommonData> Datas = new List<ActivityCDRewardCommonData>();
        public TableActivityCDRewardMain.tData MainData;

        public override void Init(int module, int activityId, int group = 0)
        {
            // Base Init must run first, since both table lookups filter on the ids it stores.
            base.Init(module, activityId, group);
            InitRewardData();
            InitMainData();
        }

        private void InitRewardData()
        {
            TableActivityCDRewardReward tableData = Hf_ActivityManager.Instance.Tables.CDRewardTables
                .mTableCDRewardReward;
            if (tableData != null)
            {
                foreach (var data in tableData.mData)
                {
                    TableActivityCDRewardReward.tData reward = data.Value;
                    if (reward.ActivityID == ActivityId && reward.ModuleID == ModuleId &&
                        reward.GroupID == GroupId)
                    {
                        Datas.Add(new ActivityCDRewardCommonData
                        {
                            Data = reward,
                        });
                        break;
                    }
                }
            }
        }

        private void InitMainData()
        {
            TableActivityCDRewardMain tableData = Hf_ActivityManager.Instance.Tables.CDRewardTables
                .mTableCDRewardMain;
            if (tableData != null)
            {
                foreach (var data in tableData.mData)
                {
                    TableActivityCDRewardMain.tData main = data.Value;
                    if (main.ActivityID == ActivityId && main.ModuleID == ModuleId &&
                        main.GroupID == GroupId)
                    {
                        // MainData stays null when no row matches, and InTime then treats the
                        // activity as always open.
                        MainData = main;
                        break;
                    }
                }
            }
        }

        public void OnLoadData(List<MsgGame_Dispatch> msgs)
        {
            // Every message with this group overwrites Datas[0], so the last matching message
            // wins.
            msgs.ForEach(msg =>
            {
                if (msg.uiGroupID == GroupId)
                {
                    Datas[0].StartTime = msg.llStrart;
                    Datas[0].IsComplete = msg.bCompleted;
                }
            });
        }

        public override void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
            var msg = GameNet.Deserialize<MsgGame_Update_Dispatch_PUSH>(data);

            // A message that fails to deserialize returns before Refresh is called.
            if (msg == null) return;

            // A push for another group leaves the stored state as it is but still reaches Refresh
            // below.
            if (groupId == GroupId)
            {
                Datas[0].StartTime = msg.oDispatch.llStrart;
                Datas[0].IsComplete = msg.oDispatch.bCompleted;
            }

            Refresh();
        }

        public void StartDispatch()
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
                return;
            }

            ActivityUtils.Request(new MsgGame_Start_Dispatch_CS(),
                (int)GameNetClient.Msg_Game_ActivityType.Msg_Game_ActivityType_StartDispatch,
                ModuleId, ActivityId, GroupId);
        }

        public void CompleteDispatch(uint time)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
                return;
            }

            ActivityUtils.Request(
                new MsgGame_Complete_Dispatch_CS
                {
                    uiCount = time
                },
                (int)GameNetClient.Msg_Game_ActivityType.Msg_Game_ActivityType_CompleteDispatch,
                ModuleId, ActivityId, GroupId);
        }

        public void GainReward(Action action = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
                return;
            }

            // The optional callback is forwarded together with the gain request.
            ActivityUtils.Request(new MsgGame_Gain_Dispatch_CS(),
                (int)GameNetClient.Msg_Game_ActivityType.Msg_Game_ActivityType_GainDispatch,
                ModuleId, ActivityId, GroupId, action);
        }

        internal bool InTime()
        {
            // With no main row, or with either time string empty, the activity counts as open.
            if (MainData == null) return true;

            if (string.IsNullOrEmpty(MainData.StartTime) == false &&
                string.IsNullOrEmpty(MainData.EndTime) == false)
            {
                DateTime start = ActivityUtils.ParseTime(MainData.StartTime);
                DateTime end = ActivityUtils.ParseTime(MainData.EndTime);
                DateTime serverTime = ActivityUtils.GetServerTime();
                // Both bounds are exclusive, so a server time exactly equal to start or end reads
                // as out of time.
                return serverTime > start && serverTime < end;
            }

            return true;
        }

        public override int GetBonusCount()
        {
            // A start time of 0 means no dispatch is running, so the count is 0.
            if (Datas[0].StartTime > 0)
            {
                // A completed dispatch always reports one pending reward.
                if (Datas[0].IsComplete)
                    return 1;

                //结束时间
                long endTime = Datas[0].StartTime + Datas[0].Data.Time;
                //当前时间
                long serverTime = PlayerManager.Instance.CurServerSecond;
                // Example: a start of 1000 and a Data.Time of 600 give an end of 1600, so a server
                // second of 1600 or later returns 1 and 1599 returns 0.
                if (endTime <= serverTime)
                    return 1;
            }

            return 0;
        }
    }

    #endregion
}
