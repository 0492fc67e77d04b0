/*
 * Shows a multi-day composite activity: day toggles, up to three task tabs per day, a scrolling
 * list of task cells for the chosen tab, and a progress-reward bar with a claim button. OnStart
 * parses the progress rewards, subscribes Refresh to the activity and creates badge counters for
 * days and tabs. It then toggles the current day, whose handler lays out the tabs and opens the
 * first enabled one through OnToggledPaging. Refresh recomputes badges and the bar from shared
 * state: mActivity, the selected day in mCompositeActivityDay and the two badge arrays. Refresh
 * reads the selected day's pagings, so a day must be toggled before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ProtoMsg;
using HotFix_Project.Manager;
using UnityEngine;
using UnityEngine.UI;


namespace HotFix_Project.Activity
{
    [UiBind("Other/PageCompositeActivity")]
    public class PageCompositeActivity : WidgetHandler
    {

        [UiBind("黑底 节点")]
        GameObject mBigBg = null;

        [UiBind("广告 Banner")]
        UIImage mBanner = null;

        [UiBind("广告 机师")]
        UIImage mPortraitAd = null;

        [UiBind("广告 机体")]
        UIImage mGundamAd = null;

        [UiBind("日期 文本")]
        UIText mDate = null;

        [UiBind("日期  分组")]
        UIToggles mDaysToggles = null;

        [UiBind("任务页签 管理")]
        UIToggles mToggles = null;

        [UiBind("任务组合(1) 页签")]
        UIBtn mGroup1 = null;
        [UiBind("任务组合(1) 中文")]
        UIText mCN1 = null;
        [UiBind("任务组合(1) 英文")]
        UIText mEN1 = null;
        [UiBind("任务组合(1) Icon")]
        UIImage mIcon1 = null;

        [UiBind("任务组合(2) 页签")]
        UIBtn mGroup2 = null;
        [UiBind("任务组合(2) 中文")]
        UIText mCN2 = null;
        [UiBind("任务组合(2) 英文")]
        UIText mEN2 = null;
        [UiBind("任务组合(2) Icon")]
        UIImage mIcon2 = null;

        [UiBind("任务组合(3) 页签")]
        UIBtn mGroup3 = null;
        [UiBind("任务组合(3) 中文")]
        UIText mCN3 = null;
        [UiBind("任务组合(3) 英文")]
        UIText mEN3 = null;
        [UiBind("任务组合(3) Icon")]
        UIImage mIcon3 = null;

        [UiBind("活动 视窗")]
        ScrollRect mScrollRect = null;

        //运营活动
        [UiBind("奖励 数量")]
        UIText mRewardNum = null;
        [UiBind("完成 进度")]
        UIText mRewardProgress = null;
        [UiBind("完成 进度img")]
        UIImage mRewardProgressimg = null;
        [UiBind("领取 按钮")]
        UIBtn mGained = null;
        
        [UiBind("新服功能 节点")]
        GameObject mNewServerContent = null;


        CompositeActivity mActivity = null;
        /// <summary>
        /// Set only by OnToggledDay; Refresh dereferences it, so it must be set before any Refresh
        /// call.
        /// </summary>
        CompositeActivityDay mCompositeActivityDay = null;
        /// <summary>
        /// Cells of the open tab; closed and cleared on every day or tab switch.
        /// </summary>
        List<ListitemHandler> mElements = new List<ListitemHandler>();
        /// <summary>
        /// Day badges are indexed by Day - 1, and tab badges by slot index 0 to 2.
        /// </summary>
        UnitBonusTips[] mDayBonusTips = null;
        UnitBonusTips[] mGroupBonusTips = null;


        protected  override  void OnStart()
        {
            base.OnStart();

            Get(mBigBg).OnClick = (UIBtn go) => { Close(); };
            
            mActivity = mParam as CompositeActivity;
            // ProgressReward is split on '|' into entries, and each entry is split on '#'. Its
            // first int goes to ProgressRewards and its second to ProgressCounts, so both lists
            // stay index-aligned.
            string[] szProgressReward = mActivity.Data.ProgressReward.Split('|');
            for (int i = 0; i < szProgressReward.Length; ++i)
            {
                int[] temp = ActivityUtils.Split(szProgressReward[i], '#');
                ProgressRewards.Add(temp[0]);
                ProgressCounts.Add(temp[1]);
            }
            mActivity.OnRefresh += Refresh;
            // An expired activity is updated before anything below reads its days or counts.
            if (mActivity.IsExpired()) mActivity.Update();

            // Day 0 in MakeId marks a touch for the activity as a whole; day-level touches use the
            // day number.
            Hf_ActivityManager.Instance.SendTouch(ActivityType.CompositeActivity, MakeId(mActivity.Data.ActivityID, 0), 0,mActivity.Data.EditionData);


            if (!string.IsNullOrEmpty(mActivity.Data.Banner)) mBanner.UISet(mActivity.Data.Banner, UIConst.ClassType.AD);

            // The progress-reward section is shown only when ProgressReward is non-empty.
            mNewServerContent.SetActive(!String.IsNullOrEmpty(mActivity.Data.ProgressReward));


            UIBtn[] groups = new UIBtn[] { 
                mGroup1,
                mGroup2,
                mGroup3,
            };
            mDayBonusTips = new UnitBonusTips[mActivity.Days.Count];
            mGroupBonusTips = new UnitBonusTips[groups.Length];


            UIBtn[] days = mDaysToggles.GetComponentsInChildren<UIBtn>();
            foreach (var d in mActivity.Days)
            {
                CompositeActivityDay day = d.Value;
                // Day d maps to child button d - 1, which is renamed to the day number so the
                // toggle handler can find the day by name. For example, Day 3 uses days[2], which
                // is named "3". Every Day must be at most the number of buttons.
                days[day.Day - 1].name = day.Day.ToString();

                mDayBonusTips[day.Day - 1] = CreateListitem<UnitBonusCountTips>(days[day.Day - 1].gameObject);
                mDayBonusTips[day.Day - 1].SetCount(day.GetBonusCount());
            }
            mDaysToggles.OnToggled = (UIBtn btn) =>
            {
                // The clicked button is matched back to a day by comparing each day's number, as
                // text, with the button's name.
                CompositeActivityDay day = mActivity.Days.Values.ToList().Find(d => d.Day.ToString().Equals(btn.name));
                if (day != null) OnToggledDay(day);
            };

            for (var i = 0; i < groups.Length; ++i)
            {
                mGroupBonusTips[i] = CreateListitem<UnitBonusCountTips>(groups[i].gameObject);
            }

            mDaysToggles.Rebuild();
            int index = mActivity.CurrDay;
            // CurrDay is used as a zero-based button index and clamped to the last button. With 7
            // buttons and CurrDay 9, the button at index 6 is toggled.
            if (index >= days.Length) index = days.Length - 1;
            mDaysToggles.Toggle(days[index]);


            mDate.text = string.Format("{0}~{1}", mActivity.StartTime.ToString(TEXT.Activity_Date_Format), mActivity.EndTime.ToString(TEXT.Activity_Date_Format));
            if (Constants.LANG_ENV == Constants.eLanguage.Arabic)
            {
                // For Arabic the date text is rebuilt with the localized month/day/hour/minute
                // format, and the shown end is EndTime plus one day.
                var start = string.Format(TEXT.ActivityTimeFormart,  mActivity.StartTime.Month, mActivity.StartTime.Day, mActivity.StartTime.Hour, mActivity.StartTime.Minute);
                var end = mActivity.EndTime.AddDays(1);
                var showEnd = string.Format(TEXT.ActivityTimeFormart, end.Month, end.Day, end.Hour, end.Minute);
                mDate.text = string.Format("{0}~{1}", start, showEnd);
            }

            mGained.OnClick = (UIBtn btn) => {
                Msg_GainedOpenSvrTargetReward_CS msg = new Msg_GainedOpenSvrTargetReward_CS()
                {
                    uiActivityId = (uint)mActivity.Data.ActivityID,
                };
                GameNet.Main.Request(MsgModule.activity, (byte)MsgModule_Activity.MsgId.GainedOpenSvrTargetReward, msg, delegate (ResultCode result, byte[] data)
                {
                    if (result == ResultCode.Success)
                    {
                        Msg_GainedOpenSvrTargetReward_SC SCMsg = GameNet.Deserialize<Msg_GainedOpenSvrTargetReward_SC>(data);
                        // The gained count is taken from the reply only when its activity id
                        // matches. Refresh runs on any success.
                        if (mActivity.Data.ActivityID == SCMsg.uiActivityId) mActivity.GainedCount = (int)SCMsg.uiGainedCount;
                        Refresh();
                    }
                }, request: true);
            };

            // A first progress reward of 0 hides both ad images. Otherwise the item's type picks
            // the art: for a mech fragment, the fragment id is mapped to a mech id and its prefab
            // icon is used; for a pilot fragment, the pilot's card portrait is used. Any other
            // type leaves both images as they were.
            if (ProgressRewards[0]==0)
            {
                mGundamAd.gameObject.SetActive(false);
                mPortraitAd.gameObject.SetActive(false);
            }
            else
            {
                var prop = TableManager.GetItem((uint)ProgressRewards[0]);
                if (prop.type == (int)UIConst.EItemType.T_GundamFragment)
                {
                    uint gundamId = ItemManager.Instance.FragmentId2GundamId((uint)prop.ID);
                    TableGundamPrefab.tData tGundamData = TableManager.GetGundamPrefab((int)gundamId, 0);
                    mGundamAd.UISet(tGundamData.UiIcon, UIConst.ClassType.Gundam);
                    mGundamAd.gameObject.SetActive(true);
                    mPortraitAd.gameObject.SetActive(false);
                }
                else if (prop.type == (int)UIConst.EItemType.T_PortraitFragment)
                {
                    TableDriver.tData tDriverData = TableManager.GetDriverByFragmentId(prop.ID);
                    mPortraitAd.UISet(tDriverData.CardPortrait, "");
                    mGundamAd.gameObject.SetActive(false);
                    mPortraitAd.gameObject.SetActive(true);
                }
            }
            // Runs after the day toggle above, which sets mCompositeActivityDay.
            Refresh();
        }
        protected override  bool  OnApplicationBack()
        {
            Get(mBigBg).OnClick?.Invoke(null);
            return true;
        }
        void Refresh()
        {
            for (int i = 0; i < mDayBonusTips.Length; i++)
            {
                CompositeActivityDay day;
                // Badges are looked up by day number i + 1; a missing day keeps its previous
                // count.
                if (mActivity.Days.TryGetValue(i + 1, out day))
                {
                    mDayBonusTips[i].SetCount(day.GetBonusCount());
                }
            }
            var enumerator = mCompositeActivityDay.Pagings.GetEnumerator();
            // index is incremented before use, so it walks 0 up to count - 1, with the slot array
            // sized as in OnStart; it stops as soon as the day's pagings run out.
            for (int index = -1, count = mGroupBonusTips.Length; ++index < count && enumerator.MoveNext(); )
            {
                CompositeActivityPaging paging = enumerator.Current.Value;
                // On day 0, hidden tabs keep their old badge but still use up a slot index, so
                // slots line up with the layout from OnToggledDay.
                if (mActivity.CurrDay == 0 && !paging.Data.VisibleData) continue;
                mGroupBonusTips[index].SetCount(paging.GetBonusCount());
            }

            // A count of claimable rewards: finished minus already
            // claimed, e.g. 5 done and 3 claimed gives 2 and enables the button.
            var claimableCount = mActivity.Count - mActivity.GainedCount;
            var finishedCount = mActivity.Count;
            mGained.IsValid = claimableCount>0;
            mRewardNum.text = claimableCount;

            mRewardProgress.text = string.Format("<color=yellow>{0}</color>/{1}", finishedCount, mActivity.MaxCount);
            // The bar's fill is a float ratio, for example 5 of 20 gives 0.25. A MaxCount of 0
            // gives Infinity or NaN rather than an exception.
            mRewardProgressimg.fillAmount = (float)finishedCount/mActivity.MaxCount;
        }

        protected  override  void OnClose()
        {
            base.OnClose();
            PageHead panel = GameUi.Instance.GetPanel<PageHead>();
            if (panel != null)
            {
                panel.RefreshOpenServerReward();
            }
            // Assigning null removes every handler on the activity's OnRefresh, not only this
            // page's Refresh.
            mActivity.OnRefresh = null;
        }

        int MakeId(int activityId, int day)
        {
            // Packs activity and day into one id, for example activity 12 and day 3 give 123. Ids
            // stay distinct only for days 0 to 9; (12, 10) and (13, 0) both give 130.
            return activityId * 10 + day;
        }

        void OnToggledDay(CompositeActivityDay day)
        {
            // Cells from the previous day are closed before the new day's tabs are laid out.
            foreach (ListitemHandler e in mElements)
            {
                e.Close();
            }
            mElements.Clear();
            mCompositeActivityDay = day;
            Hf_ActivityManager.Instance.SendTouch(ActivityType.CompositeActivity, MakeId(mActivity.Data.ActivityID, day.Day), 0, mActivity.Data.EditionData);

            var enumerator = day.Pagings.GetEnumerator();
            UIBtn[] groups = new UIBtn[] { 
                mGroup1, 
                mGroup2,
                mGroup3,
            };
            UIText[] groupCNs = new UIText[] {
                mCN1,
                mCN2,
                mCN3,
             };
            UIText[] groupENs = new UIText[] {  
                mEN1,
                mEN2,
                mEN3,
            };
            UIImage[] groupIcons = new UIImage[] {
                mIcon1,
                mIcon2,
                mIcon3,
            };
            int index = -1, count = mGroupBonusTips.Length;
            UIBtn firstValidToggle = null;
            // Fills at most three slots from the day's pagings in enumeration order. Each slot is
            // named by its index, so the toggle handler can map it back. Because index is
            // incremented before MoveNext, index ends at the first unused slot.
            for (; ++index < count && enumerator.MoveNext();)
            {
                var paging = enumerator.Current.Value;
                UIBtn group = groups[index];
                group.gameObject.SetActive(true);
                group.name = index.ToString();
                groupIcons[index].UISet(paging.Data.Icon, UIConst.ClassType.AD);
                // On day 0, tabs without VisibleData show the unopened text and are disabled,
                // keeping whatever click handler they already had. The first enabled tab becomes
                // the default selection.
                if (mActivity.CurrDay == 0 && !paging.Data.VisibleData)
                {
                    groupCNs[index].text = TEXT.Activity_Limit_Unopen;
                    groupENs[index].text = TEXT.Activity_Limit_Unopen_EN;
                    group.IsValid = false;
                    continue;
                }
                else
                {
                    if (null == firstValidToggle)
                    {
                        firstValidToggle = group;
                    }
                    group.IsValid = true;
                    groupCNs[index].text = TEXT.Get(paging.Data.TabNameCN);
                    groupENs[index].text = paging.Data.TabNameEN;
                    mGroupBonusTips[index].SetCount(paging.GetBonusCount());
                    group.OnClick = (UIBtn go) => OnToggledPaging(paging);
                }
            }
            // Hides the leftover slots; with two pagings, index is 2 here and only slot 2 is
            // hidden.
            for (; index < count; index++)
            {
                groups[index].gameObject.SetActive(false);
            }
            mToggles.OnToggled = (UIBtn btn) =>
            {
                // The slot name is parsed back into an index into the day's paging list, matching
                // the naming above.
                CompositeActivityPaging paging = day.Pagings.Values.ToList()[int.Parse(btn.name)];
                if (paging != null)
                {
                    OnToggledPaging(paging);
                }
            };
            mToggles.Rebuild();
            mToggles.Toggle(firstValidToggle);
        }
        void OnToggledPaging(CompositeActivityPaging paging)
        {
            Hf_ActivityManager.Instance.SendTouch(ActivityType.CompositeActivity, MakeId(mActivity.Data.ActivityID, paging.Data.Data), paging.Data.ID, mActivity.Data.EditionData);
            foreach (ListitemHandler e in mElements)
            {
                e.Close();
            }
            mElements.Clear();


            // The list is reset to the top for each newly chosen tab.
            mScrollRect.verticalNormalizedPosition = 1;


            List<KeyValuePair<int, CompositeActivityTask>> tasks = new List<KeyValuePair<int, CompositeActivityTask>>(paging.Tasks);
            // Unclaimed tasks come before claimed ones. Within each group, completed tasks come
            // before incomplete ones, then lower OrderId comes first. For example, claimed A,
            // completed B and incomplete C sort as B, C, A.
            tasks.Sort((KeyValuePair<int, CompositeActivityTask> lhs, KeyValuePair<int, CompositeActivityTask> rhs) =>
            {
                if (lhs.Value.IsGained != rhs.Value.IsGained)
                {
                    return lhs.Value.IsGained ? 1 : -1;
                }
                else if (lhs.Value.IsCompleted != rhs.Value.IsCompleted)
                {
                    return lhs.Value.IsCompleted ? -1 : 1;
                }
                return lhs.Value.OrderId - rhs.Value.OrderId;
            });
            
            for (int i = 0; i < tasks.Count; ++i)
            {
                CompositeActivityTask task = tasks[i].Value;

                // Tasks whose ApiName equals the sale activity type get the sale cell, which takes
                // only the task and time phase. All others get the composite cell, which also
                // receives the activity.
                if ((int)ActivityType.SaleActivity == task.Data.ApiName)
                {
                   var element = CreateListitem<ElementCompositeSaleActivity>(mScrollRect.content.gameObject);
                   element.InitData(task, paging.timePhase);
                   mElements.Add(element);
                   continue;
                }
                else
                {
                    ElementCompositeActivity element = CreateListitem<ElementCompositeActivity>(mScrollRect.content.gameObject);
                    element.InitData(mActivity, task, paging.timePhase);
                    mElements.Add(element);
                }
               
            }
        }
        /// <summary>
        /// Filled once in OnStart from ProgressReward. Entry 0 of ProgressRewards chooses the ad
        /// art.
        /// </summary>
        List<int> ProgressRewards = new List<int>();
        List<int> ProgressCounts = new List<int>();
    }
}
