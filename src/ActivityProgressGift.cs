/*
 * Tracks a progress-gift group. The group has one server counter, Progress, and a list of gift
 * rows; each gift unlocks when the counter reaches its threshold and is claimed at most once. Gift
 * rows for the chosen module, activity and group come from the gift table, sorted by ascending
 * threshold. Server loads and pushes set the counter and mark as claimed the gifts whose threshold
 * appears in the gained list. GetBonusCount combines the two into a count of claimable gifts, and
 * GainReward asks the server to claim the gift at a given threshold after checking the main
 * window.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HotFix_Project.Activity
{
    public class ActivityProgressGiftCommonData : BaseActivityFunctionData
    {
        public TableActivityProgressGift.tData Data;
        public bool Gained;
    }

    public class ActivityProgressGiftCommon : BaseActivityFunction
    {
        public TableActivityProgressMain.tData MainData;
        /// <summary>
        /// Server-reported count, compared against each gift's Data.Progress threshold.
        /// </summary>
        public uint Progress;
        public List<ActivityProgressGiftCommonData> Datas = new List<ActivityProgressGiftCommonData>();

        public override void Init(int module, int activityId, int group = 0)
        {
            base.Init(module, activityId, group);
            InitProgressData();
            InitMainData();
        }

        /// <summary>
        /// Same selection as Init(module, activityId, group), but the group is chosen from the
        /// list. It takes the first main row in table order with start &lt; now &lt;= end and sets
        /// MainData there. If none qualifies, base.Init is skipped and the existing ids are used.
        /// </summary>
        public void Init(int module, int activityId, List<int> groups)
        {
            var progTable = Hf_ActivityManager.Instance.Tables.ProgressTables;
            TableActivityProgressMain table = progTable.mTableProgressMain;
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
            InitProgressData();
        }

        public void InitProgressData()
        {
            var progTable = Hf_ActivityManager.Instance.Tables.ProgressTables;
            TableActivityProgressGift table = progTable.mTableProgressGift;

            Datas.Clear();
            foreach (var item in table.mData)
            {
                var val = item.Value;
                if (val.ModuleID == ModuleId && val.ActivityID == ActivityId
                    && val.GroupID == GroupId)
                {
                    var data = new ActivityProgressGiftCommonData();
                    data.Data = val;
                    data.FType = ActivityFunctionType.ProgressGift;
                    data.GroupId = val.GroupID;
                    Datas.Add(data);
                }
            }

            // Keeps Datas in ascending threshold order straight after loading.
            Sort();
        }

        private void InitMainData()
        {
            var progTable = Hf_ActivityManager.Instance.Tables.ProgressTables;
            TableActivityProgressMain table = progTable.mTableProgressMain;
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

        /// <summary>
        /// Clears the counter and every claim flag but keeps the gift rows.
        /// </summary>
        public void Reset()
        {
            Progress = 0;
            Datas.ForEach(val => { val.Gained = false; });
        }

        public override int GetBonusCount()
        {
            // Example: Progress 5 with thresholds 3, 5 and 8, where the gift at 3 is already
            // claimed, gives 1 (the gift at 5).
            return Datas.Count(gift => !gift.Gained && Progress >= gift.Data.Progress);
        }

        /// <summary>
        /// The counter is replaced, but claim flags are only set here, never cleared. Refresh runs
        /// for any push that deserializes, even one for another group.
        /// </summary>
        public override void SetDataFromServerPush(byte[] data, int groupId)
        {
            var sc = GameNet.Deserialize<MsgGame_Update_Progress_PUSH>(data);
            if (sc != null)
            {
                if (groupId == GroupId)
                {
                    Progress = sc.oProgress.uiCount;
                    sc.oProgress.vecGained.ForEach(val =>
                    {
                        // Gained entries are thresholds, not ids, so when two gifts share a
                        // threshold only the first one in Datas is marked.
                        var curGift = Datas.Find(p => p.Data.Progress == val);
                        if (curGift != null)
                        {
                            curGift.Gained = true;
                        }
                    });
                }

                Refresh();
            }
        }

        public void OnLoadData(MsgGame_Progress progress)
        {
            if (progress.uiGroupID == GroupId)
            {
                // Flags are cleared before marking, so a load replaces the claim state instead of
                // merging into it.
                Datas.ForEach(d => d.Gained = false);
                Progress = progress.uiCount;
                foreach (var gained in progress.vecGained)
                {
                    var data = Datas.Find(d => d.Data.Progress == gained && GroupId == d.Data.GroupID);
                    if (data != null)
                    {
                        data.Gained = true;
                    }
                }
            }
        }

        /// <summary>
        /// Refresh runs once after all messages, not once per matching group.
        /// </summary>
        public void OnLoadData(List<MsgGame_Progress> progressList)
        {
            progressList.ForEach(progress =>
            {
                OnLoadData(progress);
            });

            Refresh();
        }

        public void Sort()
        {
            Datas.Sort((lhs, rhs) =>
            {
                return lhs.Data.Progress - rhs.Data.Progress;
            });
        }

        /// <summary>
        /// Orders Datas by descending threshold, in place. Each pass swaps any later, larger
        /// threshold into slot i, which takes quadratic time.
        /// </summary>
        public void ProgressSort()
        {
            for (int i = 0; i < Datas.Count - 1; i++)
                for (int j = i + 1; j < Datas.Count; j++)
                {
                    if (Datas[i].Data.Progress < Datas[j].Data.Progress)
                    {
                        ActivityProgressGiftCommonData ds = Datas[i];
                        Datas[i] = Datas[j];
                        Datas[j] = ds;
                    }
                }
        }

        public void SortProgress()
        {
            // LINQ orderby gives ascending thresholds in a new list that is assigned to Datas.
            // Code holding the old list reference still sees the previous order.
            Datas = (from item in Datas
                     orderby item.Data.Progress ascending
                     select item).ToList();
        }

        /// <summary>
        /// progress is the threshold of the gift to claim. onReceived is passed to the request as
        /// its completion callback.
        /// </summary>
        public void GainReward(int progress, Action onReceived = null, Action otherRefresh = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);

                return;
            }

            MsgGame_Gain_Progress_CS cs = new MsgGame_Gain_Progress_CS();
            cs.uiProgress = (uint)progress;

            ActivityUtils.Request(cs, 19, ModuleId, ActivityId, GroupId, onReceived, OnGained);
        }

        public void OnGained(byte[] bytes)
        {
            var sc = GameNet.Deserialize<MsgGame_Gain_Progress_SC>(bytes);
        }

        /// <summary>
        /// The bounds are strict. A missing main row or missing times means always open.
        /// </summary>
        internal bool InTime()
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
    }
}
