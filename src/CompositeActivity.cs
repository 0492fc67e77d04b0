/*
 * Models a multi-day composite activity as a tree: days hold pagings, pagings hold tasks, and each
 * level is keyed by an integer id. Prepare must run after time, Data and Days are filled. It fixes
 * the start and end dates, works out the current day and sets each paging's time phase. It also
 * stamps each task with its ids and indexes it in a flat dictionary that Find uses. Update and
 * IsExpired later recompute the current day from server time, and bonus counts roll up from tasks
 * through pagings and days to the activity.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;
using UnityEngine;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    public class CompositeActivity
    {
        public Activity_StartTime time = null;
        public TableCompositeActivityRule.tData Data = null;
        public Dictionary<int, CompositeActivityDay> Days = new Dictionary<int, CompositeActivityDay>();

        public Action OnRefresh;

        public DateTime StartTime;
        public DateTime EndTime;

        public int CurrDay = 0;

        public int GainedCount = 0;

        public int Count = 0;

        public int MaxCount = 0;

        /// <summary>
        /// Flat index of all tasks, keyed by activity id, day, tab id and order id packed into a
        /// Hash128; only Prepare fills it.
        /// </summary>
        protected Dictionary<Hash128, CompositeActivityTask> Dict = new Dictionary<Hash128, CompositeActivityTask>();

        public void Prepare()
        {
            // Clearing first lets Prepare run again without Dictionary.Add throwing on keys that
            // are already present; two tasks with the same four ids still throw.
            Dict.Clear();

            StartTime = ActivityUtils.GetStartTime(time);
            // The last day is inclusive: with 7 days, EndTime is StartTime plus 6 days.
            EndTime = StartTime.AddDays(Days.Count - 1);

            DateTime serverTime = ActivityUtils.GetServerTime();
            CurrDay = ActivityUtils.DayDiff(StartTime, serverTime);

            foreach (var iter1 in Days)
            {
                foreach (var iter2 in iter1.Value.Pagings)
                {
                    iter2.Value.Prepare(CurrDay);
                    foreach (var iter3 in iter2.Value.Tasks)
                    {
                        iter3.Value.Init(
                            Data.ActivityID,
                            iter1.Key,
                            iter2.Key,
                            iter3.Key
                            );
                        Dict.Add(new Hash128(
                            (uint)Data.ActivityID,
                            (uint)iter1.Key,
                            (uint)iter2.Key,
                            (uint)iter3.Key
                            ), iter3.Value);
                        int eventType = iter3.Value.Data.EventType;
                        switch (eventType)
                        {
                            case 1:
                                // Only event type 1 reaches this line, so each such task raises
                                // MaxCount by one.
                                MaxCount = MaxCount + eventType;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true once the server day differs from the CurrDay stored by the last Prepare or
        /// Update, meaning the paging phases are stale.
        /// </summary>
        public bool IsExpired()
        {
            DateTime serverTime = ActivityUtils.GetServerTime();
            int day = ActivityUtils.DayDiff(StartTime, serverTime);
            return CurrDay != day;
        }

        public void Update()
        {
            DateTime serverTime = ActivityUtils.GetServerTime();
            CurrDay = ActivityUtils.DayDiff(StartTime, serverTime);

            foreach (var iter1 in Days)
            {
                foreach (var iter2 in iter1.Value.Pagings)
                {
                    iter2.Value.Prepare(CurrDay);
                }
            }
        }

        /// <summary>
        /// Logs an error and returns null when no task matches, so callers must handle null.
        /// </summary>
        public CompositeActivityTask Find(uint day, uint tabId, uint orderId)
        {
            CompositeActivityTask task;
            if (!Dict.TryGetValue(new Hash128(
                (uint)Data.ActivityID, day, tabId, orderId), out task))
            {
                DebugUtils.LogError(string.Format("Not find CompositeActivity: {0} {1} {2} {3}",
                    (uint)Data.ActivityID, day, tabId, orderId));
                return null;
            }
            return task;
        }

        public int GetBonusCount()
        {
            int count = 0;
            foreach (var iter in Days)
            {
                count = count + iter.Value.GetBonusCount();
            }
            // One extra bonus is added while Count exceeds GainedCount. For example, 2 claimable
            // tasks with Count 3 and GainedCount 1 give 3.
            return Count - GainedCount > 0 ? count + 1 : count;
        }

        public void Refresh()
        {
            if (OnRefresh != null)
            {
                OnRefresh();
            }
        }
    }

    public class CompositeActivityDay
    {
        public int Day = 0;
        public Dictionary<int, CompositeActivityPaging> Pagings = new Dictionary<int, CompositeActivityPaging>();
        public int GetBonusCount()
        {
            int count = 0;
            foreach (var iter in Pagings)
            {
                count = count + iter.Value.GetBonusCount();
            }
            return count;
        }
    }

    public class CompositeActivityPaging
    {
        public TableCompositeActivityTimeData.tData Data = null;

        public Dictionary<int, CompositeActivityTask> Tasks = new Dictionary<int, CompositeActivityTask>();

        public TimePhase timePhase = TimePhase.Unopen;

        /// <summary>
        /// The phase comes from the current day together with the completion day and last day in
        /// this paging's table row.
        /// </summary>
        public void Prepare(int currDay)
        {
            timePhase = ActivityUtils.GetTimePhase(
                currDay,
                Data.CompletionData,
                Data.LastData
                );
        }

        public int GetBonusCount()
        {
            // Tasks in a paging that is not currently performable never count, even when they are
            // completed and unclaimed.
            if (timePhase != TimePhase.Performable)
            {
                return 0;
            }
            int count = 0;
            foreach (var iter in Tasks)
            {
                if (iter.Value.IsBonus())
                {
                    count = count + 1;
                }
            }
            return count;
        }
    }

    // 综合任务
    public class CompositeActivityTask
    {
        public TableCompositeActivityTaskReward.tData Data = null;

        public event Action OnRefresh;

        public bool IsCompleted = false;
        public bool IsGained = false;
        public int Count = 0;


        public int ActivityId;
        public int Day;
        public int TabId;
        public int OrderId;

        public void Init(int activityId, int day, int tabId, int orderId)
        {
            ActivityId = activityId;
            Day = day;
            TabId = tabId;
            OrderId = orderId;
        }

        public void Refresh()
        {
            if (OnRefresh != null)
            {
                OnRefresh();
            }
        }

        /// <summary>
        /// A task counts as a pending reward only when it is completed and not yet claimed.
        /// </summary>
        public bool IsBonus()
        {
            return IsCompleted && !IsGained;
        }
    }
}
