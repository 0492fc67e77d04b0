/*
 * Seed activity page with two mission tabs, daily and accumulated, that share one list of battle
 * elements. The toggle picks the tab, and ChangeMission rebinds, adds or hides elements to match
 * the chosen list. A refresh from either mission refreshes the list, or rebuilds it on a new day,
 * and updates that tab's bonus badge. The pass badge follows the two pass trackers once the first
 * purchase is gained. OnClose removes the handlers and shows PageSeedHome.
 */
using BrimeTor.EUI;
using ProtoMsg;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Seed/PageSeedBattle")]
    public class PageSeedBattle : BaseActivityWidget
    {
        [UiBind("挂点")]
        protected GameObject Node;
        [UiBind("规则")]
        protected GameObject Rule;
        [UiBind("任务切换")]
        protected UIToggles missionToggle;
        [UiBind("滚动框")]
        protected ScrollRect mScrollRect;
        [UiBind("通行证")]
        protected UIBtn mPassBtn;
        [UiBind("每日任务提示")]
        protected GameObject mEveryDayTipNode;
        [UiBind("累计消费提示")]
        protected GameObject mAccumulationTipNode;
        [UiBind("通行证提示")]
        protected GameObject mPassTipNode;

        private List<UnitSeedBattleElement> elements = new List<UnitSeedBattleElement>();
        protected ActivitySeedHome mActivity;
        /// <summary>
        /// Day offset at the last daily rebuild. The starting value of -1 makes the first daily
        /// refresh on the daily tab rebuild the list.
        /// </summary>
        private int mCurDailyDay = -1;

        protected ActivityMissionCommon EveryDayMission => mActivity.EveryDayMission;
        protected ActivityMissionCommon AccumulationMission => mActivity.AccumulationMission;
        protected virtual ActivityPurchaseCommon Purchase => mActivity.Purchase;
        protected virtual ActivityProgressGiftCommon PassProgress1 => mActivity.PassProgress1;
        protected virtual ActivityProgressGiftCommon PassProgress2 => mActivity.PassProgress2;
        UnitBonusTips mPassTip;
        UnitBonusTips mEveryDayTip;
        UnitBonusTips mAccumulationTip;
        protected override void OnStart()
        {
            base.OnStart();
            // The parameter must be an ActivitySeedHome; a direct cast throws for any other type.
            this.mActivity = (ActivitySeedHome)this.mParam;
            this.InitRule(this.Rule, EveryDayMission.MainData.Des);
            // OnStart creates no elements itself. The list is filled by ChangeMission and by daily
            // rebuilds.
            this.missionToggle.OnToggled = this.ChangeMission;
            EveryDayMission.OnRefresh += this.RefreshEveryDay;
            AccumulationMission.OnRefresh += this.RefreshAccumulation;
            mPassBtn.OnClick = GoPass;
            this.UpdateEveryDayTips();
            this.UpdateAccumulationTips();
            this.UpdatePassTips();
            PassProgress1.OnRefresh += this.UpdatePassTips;
            PassProgress2.OnRefresh += this.UpdatePassTips;
        }

        void UpdatePassTips()
        {
            // The pass badge waits until the first purchase entry has been gained, is created
            // once, and then sums both trackers.
            if (Purchase.Datas[0].GainedCount == 0) return;
            if (mPassTip == null)
               mPassTip =this.CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount());
        }

        private void RefreshEveryDay()
        {
            this.RefreshItems("btn_top");
            this.UpdateEveryDayTips();
        }

        void UpdateEveryDayTips()
        {
            if (mEveryDayTip == null)
                mEveryDayTip = this.CreateListitem<UnitBonusTips>(mEveryDayTipNode);
            // The daily badge counts bonuses only over the shown entries, while the accumulation
            // badge uses the whole mission's count.
            mEveryDayTip.SetCount(this.mActivity.EveryDayMission.GetShowDatasBonusCount());
        }

        private void RefreshAccumulation()
        {
            this.RefreshItems("btn_down");
            this.UpdateAccumulationTips();
        }

        void UpdateAccumulationTips()
        {
            if (mAccumulationTip == null)
                mAccumulationTip = this.CreateListitem<UnitBonusTips>(mAccumulationTipNode);
            mAccumulationTip.SetCount(this.mActivity.AccumulationMission.GetBonusCount());
        }
    
        protected void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageSeedPass>(mActivity, true);
        }
        
        private void ChangeMission(UIBtn btn)
        {
            ActivityMissionCommon mission;
            List<ActivityMissionCommonData> curData = null;
            // The tab is identified by button name. btn_top is the daily tab and uses ShowDatas.
            // Any other name is the accumulation tab and uses the full Datas list.
            if ("btn_top".Equals(btn.name))
            {
                mission = this.EveryDayMission;
                curData = mission.ShowDatas;
            }
            else
            {
                mission = this.AccumulationMission;
                curData = mission.Datas;
            }
            // Example: with 5 entries and 3 elements, 3 elements are rebound and 2 are created.
            // With 2 entries and 3 elements, the third element is hidden.
            var maxLen = Mathf.Max(curData.Count, this.elements.Count);
            for (var i = 0; i < maxLen; i++)
            {
                if (i >= this.elements.Count)
                {
                    UnitSeedBattleElement item = this.GetBattleItem(curData[i], mission.Gained);
                    this.elements.Add(item);
                }
                else
                {
                    if (i < curData.Count)
                    {
                        this.elements[i].InitData(curData[i], mission.Gained);
                        this.elements[i].SetShow(true);
                    }
                    else
                        this.elements[i].SetShow(false);
                }
            }

            // After a switch, the list scrolls back to the top.
            mScrollRect.verticalNormalizedPosition = 1;
        }

        protected UnitSeedBattleElement GetBattleItem(ActivityMissionCommonData data, Action<int, Action, Action> request)
        {
            return this.CreateListitem<UnitSeedBattleElement>(this.Node, data, request);
        }
        
        private void RefreshItems(string type)
        {
            // Only a daily refresh while the daily tab is selected can rebuild the list. In every
            // other case the existing elements are just refreshed.
            if ("btn_top".Equals(type) && "btn_top".Equals(this.missionToggle.ToggledName))
            {
                // The offset is server day-of-month minus start day-of-month. For example, a start
                // on the 3rd and a server date of the 5th give 2.
                int curDay = ActivityUtils.GetServerTime().Day - ActivityUtils.ParseTime(EveryDayMission.MainData.StartTime).Day;
                if (curDay != this.mCurDailyDay)
                {
                    this.mCurDailyDay = curDay;
                    // When the offset changes, all elements are closed and recreated from
                    // ShowDatas so the list matches the current day's entries.
                    this.elements.ForEach(val => val.Close());
                    this.elements.Clear();
                    for (var i = 0; i < this.EveryDayMission.ShowDatas.Count; i++)
                    {
                        UnitSeedBattleElement item = this.GetBattleItem(this.EveryDayMission.ShowDatas[i], this.EveryDayMission.Gained);
                        this.elements.Add(item);
                    }
                }
            }
            this.elements.ForEach(item => item.Refresh());
        }

        protected override void OnClose()
        {
            EveryDayMission.OnRefresh -= this.RefreshEveryDay;
            AccumulationMission.OnRefresh -= this.RefreshAccumulation;
            PassProgress1.OnRefresh -= this.UpdatePassTips;
            PassProgress2.OnRefresh -= this.UpdatePassTips;
            // After removing the four handlers added in OnStart, closing always returns to
            // PageSeedHome.
            this.GoBack();
        }

        protected void GoBack()
        {
            ActivityUtils.ShowPanel<PageSeedHome>();
        }
    }
}
