/*
 * Task page of the battle section, with a daily tab and an activity tab. Both daily lists share
 * DailyTaskRefresh as their callback, and both activity lists share ActivityTaskRefresh. Each
 * builder rebuilds its rows only when the group (or, for daily tasks, the day offset) changes,
 * then refreshes every row. Refresh asks each in-time list to refresh. OnClose unhooks all five
 * callbacks and reopens the hub page.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    [UiBindType("Other/Activity/NationalDay2020/PageEleven_task")]
    public class PageActivityNationalDay2020Battle : BaseActivityWidget
    {
        [UiBind("标题")] private UIImage ImgTitle;
        [UiBind("Rule")] private GameObject Rule;

        [UiBind("每日任务节点")] private GameObject DailyNode;
        [UiBind("活动任务节点")] private GameObject ActivityNode;
        [UiBind("每日任务挂点")] private GameObject DailyContent;
        [UiBind("活动任务挂点")] private GameObject ActivityContent;

        [UiBind("每日任务 小红点")] private GameObject DailyBonus;
        [UiBind("活动任务 小红点")] private GameObject ActivityBonus;

        [UiBind("Toggle")]private UIToggles mToggles;
        private ActivityNationalDay2020Battle mActivity;
        /// <summary>
        /// Starts at 0, so the first in-time refresh with a different GroupID builds the activity
        /// rows.
        /// </summary>
        private int CurActivityGroup = 0;
        private List<ElementNationalDayTask> ActivityElementList = new List<ElementNationalDayTask>();
        private int CurDailyGroup = 0;
        /// <summary>
        /// Starts at -1, so the first daily refresh rebuilds whenever the computed day offset is
        /// not -1.
        /// </summary>
        private int CurDailyDay = -1;
        private List<ElementNationalDayTask> DailyElementList = new List<ElementNationalDayTask>();

        protected override void OnStart()
        {
            base.OnStart();
            mActivity = mParam as ActivityNationalDay2020Battle;
            if (mActivity == null) return;
            // The handler is subscribed before the tab is toggled to "daily" below, so that toggle
            // can reach OnToggled.
            mToggles.OnToggled += OnToggled;
            // Title and rules come from DailyTask if it is running, otherwise from DailyTask2; if
            // neither is running, they stay as in the prefab.
            if (mActivity.DailyTask.InTime())
            {
                InitRule(Rule, mActivity.DailyTask.MainData.Des);
                ImgTitle.UISet(mActivity.DailyTask.MainData.Banner);
            }
            else if(mActivity.DailyTask2.InTime())
            {
                InitRule(Rule, mActivity.DailyTask2.MainData.Des);
                ImgTitle.UISet(mActivity.DailyTask2.MainData.Banner);
            }
            mToggles.Toggle("daily");

            mActivity.DailyTask.OnRefresh = DailyTaskRefresh;
            mActivity.DailyTask2.OnRefresh = DailyTaskRefresh;

            mActivity.ActivityTask.OnRefresh = ActivityTaskRefresh;
            mActivity.ActivityTask2.OnRefresh = ActivityTaskRefresh;

            mActivity.OnRefresh = Refresh;
            mActivity.Refresh();
        }

        /// <summary>
        /// Tabs are matched by button name; any name other than "daily" or "activity" changes
        /// nothing.
        /// </summary>
        private void OnToggled(UIBtn btn)
        {
            switch (btn.name)
            {
                case "daily":
                    DailyNode.SetActive(true);
                    ActivityNode.SetActive(false);
                    break;
                case "activity":
                    DailyNode.SetActive(false);
                    ActivityNode.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// When both activity lists are in time with different groups, the shared group field flips
        /// on each call, so the rows are rebuilt twice and end with ActivityTask2's entries.
        /// </summary>
        private void ActivityTaskRefresh()
        {
            if (mActivity.ActivityTask.InTime())
            {
                if (CurActivityGroup != mActivity.ActivityTask.MainData.GroupID)
                {
                    CurActivityGroup = mActivity.ActivityTask.MainData.GroupID;
                    // Old rows are closed and dropped from the list before the new rows are added.
                    ActivityElementList.ForEach(val => val.Close());
                    ActivityElementList.Clear();
                    for (var i = 0; i < mActivity.ActivityTask.Datas.Count; i++)
                    {
                        var item = CreateListitem<ElementNationalDayTask>(ActivityContent);
                        // Each row receives its mission entry and the list's Gained callback as
                        // its claim action.
                        item.InitData(mActivity.ActivityTask.Datas[i],mActivity.ActivityTask.Gained);
                        ActivityElementList.Add(item);
                    }
                }

                ActivityBonus.SetActive(mActivity.ActivityTask.GetBonusCount() > 0);
            }

            if (mActivity.ActivityTask2.InTime())
            {
                if (CurActivityGroup != mActivity.ActivityTask2.MainData.GroupID)
                {
                    CurActivityGroup = mActivity.ActivityTask2.MainData.GroupID;
                    ActivityElementList.ForEach(val => val.Close());
                    ActivityElementList.Clear();
                    for (var i = 0; i < mActivity.ActivityTask2.Datas.Count; i++)
                    {
                        var item = CreateListitem<ElementNationalDayTask>(ActivityContent);
                        item.InitData(mActivity.ActivityTask2.Datas[i], mActivity.ActivityTask2.Gained);
                        ActivityElementList.Add(item);
                    }
                }

                ActivityBonus.SetActive(mActivity.ActivityTask2.GetBonusCount() > 0);
            }
            // All rows refresh on every call, whether or not they were rebuilt.
            ActivityElementList.ForEach(val => val.Refresh());
            
        }
        private void DailyTaskRefresh()
        {
            if (mActivity.DailyTask.InTime())
            {
                // Only the day-of-month fields are subtracted: a start on day 28 and a server day
                // of 30 give 2. Any change in this value or in GroupID rebuilds the rows.
                var day = ActivityUtils.GetServerTime().Day - ActivityUtils.ParseTime(mActivity.DailyTask.MainData.StartTime).Day;
                if (CurDailyDay != day || (CurDailyGroup != mActivity.DailyTask.MainData.GroupID))
                {
                    CurDailyDay = day;
                    CurDailyGroup = mActivity.DailyTask.MainData.GroupID;
                    DailyElementList.ForEach(val => val.Close());
                    DailyElementList.Clear();
                    // Daily rows come from ShowDatas, while activity rows come from Datas.
                    for (var i = 0; i < mActivity.DailyTask.ShowDatas.Count; i++)
                    {
                        var item = CreateListitem<ElementNationalDayTask>(DailyContent);
                        item.InitData(mActivity.DailyTask.ShowDatas[i], mActivity.DailyTask.Gained);
                        DailyElementList.Add(item);
                    }
                }

                DailyBonus.SetActive(mActivity.DailyTask.GetBonusCount() > 0);
            }

            if (mActivity.DailyTask2.InTime())
            {
                var day = ActivityUtils.GetServerTime().Day - ActivityUtils.ParseTime(mActivity.DailyTask2.MainData.StartTime).Day;
                if (CurDailyDay != day || (CurDailyGroup != mActivity.DailyTask2.MainData.GroupID))
                {
                    CurDailyDay = day;
                    CurDailyGroup = mActivity.DailyTask2.MainData.GroupID;
                    DailyElementList.ForEach(val => val.Close());
                    DailyElementList.Clear();
                    for (var i = 0; i < mActivity.DailyTask2.ShowDatas.Count; i++)
                    {
                        var item = CreateListitem<ElementNationalDayTask>(DailyContent);
                        item.InitData(mActivity.DailyTask2.ShowDatas[i], mActivity.DailyTask2.Gained);
                        DailyElementList.Add(item);
                    }
                }

                DailyBonus.SetActive(mActivity.DailyTask2.GetBonusCount() > 0);
            }

            DailyElementList.ForEach(val => val.Refresh());
        }

        /// <summary>
        /// Only lists inside their time window are asked to refresh; the others are skipped.
        /// </summary>
        protected override void Refresh()
        {
            base.Refresh();
            if (mActivity.DailyTask.InTime())
            {
                mActivity.DailyTask.Refresh();
            }
            if (mActivity.DailyTask2.InTime())
            {
                mActivity.DailyTask2.Refresh();
            }
            if (mActivity.ActivityTask.InTime())
            {
                mActivity.ActivityTask.Refresh();
            }
            if (mActivity.ActivityTask2.InTime())
            {
                mActivity.ActivityTask2.Refresh();
            }
        }

        /// <summary>
        /// All five callbacks are cleared so the lists no longer call into this closed page, and
        /// then the hub is shown again.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            mActivity.DailyTask.OnRefresh = null;
            mActivity.ActivityTask.OnRefresh = null;
            mActivity.DailyTask2.OnRefresh = null;
            mActivity.ActivityTask2.OnRefresh = null;
            mActivity.OnRefresh = null;
            ActivityUtils.ShowPanel<PageActivityNationalDay2020>();
        }
    }
}
