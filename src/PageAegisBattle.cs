/*
 * Mission page for the Aegis activity, with tab btn1 for daily missions and btn2 for cumulative
 * ones. Both tabs share one list of mission rows. Switching tabs reuses the rows in place, and
 * refresh events from either mission set redraw the rows and that tab's bonus badge. A pass badge
 * adds up the bonuses of the three pass progress tracks, but appears only once the first purchase
 * entry has been gained.
 */
using ProtoMsg;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Aegis/PageAegisBattle")]
    public class PageAegisBattle : BaseActivityWidget
    {
        [UiBind("挂点")]
        protected UnityEngine.GameObject Node;

        [UiBind("规则")]
        protected UnityEngine.GameObject Rule;


        [UiBind("任务切换")]
        protected UIToggles missionToggle;

        [UiBind("滚动框")]
        protected UnityEngine.UI.ScrollRect mScrollRect;

        [UiBind("通行证")]
        protected UIBtn mPassBtn;

        [UiBind("通行证提示")]
        protected UnityEngine.GameObject mPassTipNode;

        [UiBind("每日任务提示")]
        protected UnityEngine.GameObject mEveryDayTipNode;

        [UiBind("累计消费提示")]
        protected UnityEngine.GameObject mAccumulationTipNode;

        private UnitBonusTips mPassTip;
        private UnitBonusTips mEveryDayTip;
        private UnitBonusTips mAccumulationTip;
        protected BaseActivity mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            // A direct cast, so a parameter that is not a BaseActivity throws InvalidCastException
            // here.
            mActivity = (BaseActivity)mParam;
            InitRule(Rule, EveryDayMission.MainData.Des);
            missionToggle.OnToggled = ChangeMission;
            EveryDayMission.OnRefresh += RefreshEveryDay;
            AccumulationMission.OnRefresh += RefreshAccumulation;
            mPassBtn.OnClick = GoPass;
            // Badges are filled once now, and later updates come from the subscribed events.
            UpdatePassTips();
            UpdateEveryDayTips();
            UpdateAccumulationTips();
            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
            PassProgress3.OnRefresh += UpdatePassTips;
        }

        
        void RefreshEveryDay()
        {
            RefreshItems("btn1");
            UpdateEveryDayTips();
        }

        private void UpdateEveryDayTips()
        {
            // The badge is created on first use and reused after, so repeated refreshes only
            // change its count.
            if (mEveryDayTip == null) mEveryDayTip = CreateListitem<UnitBonusTips>(mEveryDayTipNode);
            mEveryDayTip.SetCount(EveryDayMission.GetShowDatasBonusCount());
        }

        void RefreshAccumulation()
        {
            RefreshItems("btn2");
            UpdateAccumulationTips();
        }

        private void UpdateAccumulationTips()
        {
            if (mAccumulationTip == null) mAccumulationTip = CreateListitem<UnitBonusTips>(mAccumulationTipNode);
            mAccumulationTip.SetCount(AccumulationMission.GetBonusCount());
        }

        protected virtual void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageAegisPass>(mActivity, true);
        }

        protected virtual ActivityMissionCommon EveryDayMission { get => (mActivity as ActivityAegisHome).EveryDayMission; }

        protected virtual ActivityMissionCommon AccumulationMission { get => (mActivity as ActivityAegisHome).AccumulationMission; }

        protected virtual ActivityPurchaseCommon Purchase { get => (mActivity as ActivityAegisHome).Purchase; }

        protected virtual ActivityProgressGiftCommon PassProgress1 { get => (mActivity as ActivityAegisHome).PassProgress1; }

        protected virtual ActivityProgressGiftCommon PassProgress2 { get => (mActivity as ActivityAegisHome).PassProgress2; }

        protected virtual ActivityProgressGiftCommon PassProgress3 { get => (mActivity as ActivityAegisHome).PassProgress3; }

        private void UpdatePassTips()
        {
            // The pass badge stays hidden until the first purchase entry has been gained. After
            // that it shows the sum of the three tracks, so 1, 0 and 2 pending bonuses give 3.
            if (Purchase.Datas[0].GainedCount==0) return;
            if (mPassTip == null) mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(PassProgress1.GetBonusCount()+ PassProgress2.GetBonusCount()+ PassProgress3.GetBonusCount());
        }

        private List<UnitAegisBattleElement> elements = new List<UnitAegisBattleElement>();

        /// <summary>
        /// Starts at -1 so the first daily refresh on the daily tab always rebuilds the rows.
        /// </summary>
        int CurDailyDay = -1;

        void ChangeMission(UIBtn btn)
        {
            ActivityMissionCommon mission;
            List<ActivityMissionCommonData> missionDatas=null;
            // The daily tab lists ShowDatas and the cumulative tab lists Datas, and each tab's
            // Gained is passed as the claim action.
            if("btn1".Equals(btn.name))
            {
                mission = EveryDayMission;
                missionDatas = mission.ShowDatas;
            }
            else
            {
                mission = AccumulationMission;
                missionDatas = mission.Datas;
            }
            // Loops over the larger of the two counts. With 5 rows and 3 entries, rows 0-2 are
            // filled again and rows 3-4 hidden; with 5 rows and 7 entries, all 5 are filled and 2
            // are created.
            int count = UnityEngine.Mathf.Max(missionDatas.Count, elements.Count);
            for (int i = 0; i < count; i++)
            {
                if (i >= elements.Count)
                {
                    var battleElement = GetBattleItem(missionDatas[i], mission.Gained);
                    elements.Add(battleElement);
                    continue;
                }
                if (i < missionDatas.Count)
                {
                    elements[i].InitData(missionDatas[i], mission.Gained);
                    elements[i].SetShow(true);
                }
                else
                    elements[i].SetShow(false);
            }
            // Scrolls back to the top after each tab switch.
            mScrollRect.verticalNormalizedPosition = 1;
        }

        protected virtual UnitAegisBattleElement GetBattleItem(ActivityMissionCommonData data, System.Action<int, System.Action, System.Action> request,object param=null)
            => CreateListitem<UnitAegisBattleElement>(Node, data, request, param);

        void RefreshItems(string type)
        {
            if ("btn1".Equals(type) && "btn1".Equals(missionToggle.ToggledName))
            {
                // Compares day-of-month numbers, so server day 12 with a start day of 10 gives 2.
                int day = ActivityUtils.GetServerTime().Day - ActivityUtils.ParseTime(EveryDayMission.MainData.StartTime).Day;
                if (day != CurDailyDay)
                {
                    CurDailyDay = day;
                    // On a new day every row is closed and rebuilt from the daily ShowDatas while
                    // the daily tab is active; the cumulative tab keeps its rows.
                    elements.ForEach(val => val.Close());
                    elements.Clear();
                    for (int i = 0; i < EveryDayMission.ShowDatas.Count; i++)
                    {
                        var battleElement = GetBattleItem(EveryDayMission.ShowDatas[i], EveryDayMission.Gained);
                        elements.Add(battleElement);
                    }
                }
            }
            // Every row is redrawn, whichever tab raised the event.
            elements.ForEach(item => item.Refresh());
        }

        /// <summary>
        /// Removes all five handlers added in OnStart before returning to PageAegisHome.
        /// </summary>
        protected override void OnClose()
        {
            EveryDayMission.OnRefresh -= RefreshEveryDay;
            AccumulationMission.OnRefresh -= RefreshAccumulation;
            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            PassProgress3.OnRefresh -= UpdatePassTips;
            GoBack();
        }

        protected virtual void GoBack()
        {
            ActivityUtils.ShowPanel<PageAegisHome>();
        }
    }
}
