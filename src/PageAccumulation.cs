/*
 * Main page of an accumulation activity: it takes the activity from its open parameter and shows
 * the time, the rule, a direct purchase with its rewards, one day's missions at a time and a
 * progress bar toward the purchase. The mission, progress and purchase parts come from the
 * activity cast to ActivityAccumulation, unless a subclass overrides them. The page subscribes to
 * their refresh events on start and removes the handlers on close. Progress updates also recheck
 * the purchase button. Day browsing moves a viewing time in 86400-second steps between the
 * activity start and end.
 */
using ProtoMsg;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Accumulation/PageAccumulation")]
    public class PageAccumulation : BaseActivityWidget
    {
        [UiBind("挂点")] protected GameObject Node;
        [UiBind("滚动栏")] protected ScrollRect mScroll;
        [UiBind("规则")] protected GameObject Rule;
        [UiBind("进度条")] protected UIImage ProgressBar;
        [UiBind("进度条件文本")] protected UIText ProgressTxt;
        [UiBind("提示")] protected UIText TipTxt;
        [UiBind("直购容器")] protected GameObject BuyContainer;
        [UiBind("购买")] protected UIBtn RechargeBtn;
        [UiBind("货币icon")] protected UIImage RechargeIcon;
        [UiBind("货币数量")] protected UIText RechargeTxt;
        [UiBind("时间文本")] protected UIText mTime;
        [UiBind("奖励日期文本")] protected UIText mDayTxt;
        [UiBind("昨天按钮")] protected UIBtn mPreDayBtn;
        [UiBind("明天按钮")] protected UIBtn mNextDayBtn;

        protected BaseActivity mActivity;
        /// <summary>
        /// These virtual properties let a subclass point the page at other data. They assume
        /// mActivity is set and, for the three parts, that it is an ActivityAccumulation.
        /// </summary>
        protected virtual string RuleStr => TEXT.Get(mActivity.Data.Rule);
        protected virtual long StartTime => Utils.GetDateServerSecond(mActivity.Data.Date + " " + mActivity.Data.Time);
        /// <summary>
        /// Reads the mStartTime field, not StartTime, so mStartTime must be assigned first. A 7-day
        /// activity ends 604800 seconds after its start.
        /// </summary>
        protected virtual long EndTime => mStartTime + mActivity.Data.Day * 86400;
        protected virtual ActivityMissionCommon Mission => (mActivity as ActivityAccumulation).Mission;
        protected virtual ActivityProgressGiftCommon Progress => (mActivity as ActivityAccumulation).Progress;
        protected virtual ActivityPurchaseCommon Purchase => (mActivity as ActivityAccumulation).Purchase;
        
        private long mStartTime = 0L;
        private long mEndTime = 0L;
        /// <summary>
        /// Server second of the day being viewed. It starts at the current server time and moves by
        /// whole days.
        /// </summary>
        private long mCurTime = 0L;//当前查看任务时间

        
        /// <summary>
        /// Elements are reused between days and only hidden when not needed, so this list never
        /// shrinks.
        /// </summary>
        private List<UnitAccumulationItem> MissionElements = new List<UnitAccumulationItem>();

        protected override void OnStart()
        {
            base.OnStart();
            // Sends the activity-open request and makes OnClose advance the advertisement.
            mIsMainPage = true;
            mActivity = mParam as BaseActivity;
            
            
            // With no activity, nothing else is set up and no refresh handlers are added.
            if (mActivity == null) return;
            
            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time);
            //活动规则
            Rule.UIOnClick(btn => ShowActivityRule(RuleStr));
            //直购
            RechargeBtn.OnClick = btn => Purchase.Buy(Purchase.Datas[0].Data.RechargeID);
            RechargeIcon.UISetCurrency();

            // Only the first purchase entry is used, so Purchase.Datas must be non-empty. Its
            // recharge table row supplies the price.
            var recTable = TableManager.GetRechargeData(Purchase.Datas[0].Data.RechargeID);
            RechargeTxt.text = Utils.GetCurrency(recTable.Price);
            
            //直购内容
            var rewardsStr = Purchase.Datas[0].Data.Reward.Split('|');
            // The extra amount from the recharge table is added once, to the reward with prop id
            // 2. For example, Reward 2#100|5#3 with 60 extra shows 160 and 3.
            var amountWithoutGift = TableManager.GetRechargeData(Purchase.Datas[0].Data.RechargeID).AmountWithoutGift;
            for (int i = 0; i < rewardsStr.Length; i++)
            {
                var item = CreateListitem<ItemPvEAutoFight>(BuyContainer);
                var reward = ActivityUtils.Split(rewardsStr[i], '#');
                if (reward[0] == 2)
                {
                    item.InitData(reward[0], reward[1] + amountWithoutGift);
                    amountWithoutGift = 0;
                }
                else
                    item.InitData(reward[0], reward[1]);
            }

            // If no reward had id 2, the extra amount gets its own tile with id 2.
            if (amountWithoutGift > 0)
                CreateListitem<ItemPvEAutoFight>(BuyContainer).InitData(2, amountWithoutGift);

            //任务
            mCurTime = PlayerManager.Instance.CurServerSecond; 
            // mStartTime is set before EndTime is read, because EndTime adds to it.
            mStartTime = StartTime;
            mEndTime = EndTime;
            ShowMission(PlayerManager.Instance.CurServerSecond);

            // The earlier-day button is valid only if one day back is still after the start. The
            // later-day button is valid only if one day forward is still before the end.
            mPreDayBtn.IsValid = mCurTime - 86400 > mStartTime;
            mNextDayBtn.IsValid = mCurTime + 86400  < mEndTime;
            mPreDayBtn.OnClick = btn => ChangeMission(true);
            mNextDayBtn.OnClick = btn => ChangeMission(false);
           
            
            // The subtraction is divided as longs before the float cast, so the ceiling sees a
            // whole number. For example, 1.5 days after the start gives 1, shown as DAY2.
            int day = Mathf.CeilToInt((float) ((mCurTime - mStartTime) / 86400)) + 1;
            mDayTxt.text = $"DAY{day}";

            //进度
            UpdateProgress();
            
            //刷新
            Mission.OnRefresh += UpdateMission;
            // Each handler added here is removed in OnClose. Progress changes also rerun
            // UpdatePurchase.
            Progress.OnRefresh += UpdateProgress;
            Purchase.OnRefresh += UpdatePurchase;
           
            // The first progress entry's description is filled with its target value.
            TipTxt.text = string.Format(TEXT.Get(Progress.Datas[0].Data.Description), Progress.Datas[0].Data.Progress);
            
            //活动大厅入口为小红点形式，将小红点标记为已读
            UpdatePopup();
        }
        
        //活动大厅中的入口形式为小红点，目前PageAccumulation作为主界面，将小红点标记为已读
        protected virtual void UpdatePopup()
        {
            // Passes the activity's Popup value, concrete type and version, so the read mark
            // belongs to this activity version.
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);
        }
        
        /// <summary>
        /// true steps one day back and re-enables the next-day button, and false steps one day
        /// forward. For example, with start S and viewing S+2 days, going back gives S+1 days. The
        /// earlier-day button stays on because S is not before S, and one more step to S turns it
        /// off.
        /// </summary>
        private void ChangeMission(bool isPreMission)
        {
            if (isPreMission)
            {
                mCurTime -= 86400;
                mNextDayBtn.IsValid = true;
                if (mCurTime - 86400 < mStartTime)
                    mPreDayBtn.IsValid = false;
            }
            else
            {
                mCurTime += 86400;
                mPreDayBtn.IsValid = true;
                if (mCurTime + 86400 > mEndTime)
                    mNextDayBtn.IsValid = false;
            }
            int day = Mathf.CeilToInt((float) ((mCurTime - mStartTime) / 86400)) + 1;
            mDayTxt.text = $"DAY{day}";
               
            ShowMission(mCurTime);
        }

        private void ShowMission(long curTime)
        {
            var missions = Mission.Datas.Where(item => 
            {
                // Mission windows include both ends, so a time equal to StartTime or EndTime still
                // shows the mission.
                long startTimeInt = Utils.GetDateServerSecond(item.Data.StartTime);
                long endTimeInt = Utils.GetDateServerSecond(item.Data.EndTime);
                
                if (curTime < startTimeInt) return false;
                else if (curTime > endTimeInt) return false;
                return true;
            }).OrderBy(item => item.Data.ID).ToList();
   
            // Walks the larger of the two counts: existing tiles are re-initialised and shown,
            // extra missions get new tiles, and tiles past the mission count are hidden. For
            // example, 3 tiles and 5 missions reuse 3 and add 2. A later day with 2 missions
            // re-initialises 2 of those 5 tiles and hides 3.
            for (int index = 0, maxindex = Mathf.Max(MissionElements.Count, missions.Count); index < maxindex; index++)
            {
                if (index < missions.Count)
                {
                    if(index < MissionElements.Count)
                    {
                        MissionElements[index].InitData(missions[index], Mission.Gained);
                        if (!MissionElements[index].IsShow)
                            MissionElements[index].SetShow(true);
                    }
                    else
                    {
                        var missionItem = GetMissionItem();
                        missionItem.InitData(missions[index], Mission.Gained);
                        MissionElements.Add(missionItem);
                    }
                }
                else
                    MissionElements[index].SetShow(false);
            }
            
            // A value of 1 scrolls the list back to the top after each day change.
            mScroll.verticalNormalizedPosition = 1;
        }

        /// <summary> 创建任务子节点 </summary>
        protected virtual UnitAccumulationItem GetMissionItem()
        {
            return CreateListitem<UnitAccumulationItem>(Node);
        }

        /// <summary> 更新任务列表 </summary>
        public void UpdateMission()
        {
            // Only redraws existing tiles, hidden ones included. It does not filter missions by
            // day again.
            MissionElements.ForEach(item=>item.Refresh());
        }

        /// <summary>更新进度</summary>
        private void UpdateProgress()
        {
            // Progress 30 against a target of 100 shows 30/100 and fills 0.3 of the bar. The float
            // cast stops the division from truncating to 0.
            ProgressTxt.text = $"{Progress.Progress}/{Progress.Datas[0].Data.Progress}";
            ProgressBar.fillAmount = (float) Progress.Progress / Progress.Datas[0].Data.Progress;
            UpdatePurchase();
        }

        private void UpdatePurchase()
        {
            // Buying is allowed only when the pack is not sold out and progress has reached the
            // target.
            RechargeBtn.IsValid = !(Purchase.Datas[0].SoldOut) && !(Progress.Progress < Progress.Datas[0].Data.Progress);
            if (Purchase.Datas[0].SoldOut)
            {
                // Once the pack is sold out, the sold-out label replaces the price text.
                RechargeTxt.text = TEXT.Acitivty_Gift_SoldOut;
            }
        }
        
        protected override void OnClose()
        {
            // Without an activity OnStart added no handler, so there is none to remove.
            if (mActivity != null)
            {
                Mission.OnRefresh -= UpdateMission;
                Progress.OnRefresh -= UpdateProgress;
                Purchase.OnRefresh -= UpdatePurchase;
            }
            // base.OnClose still reads mIsMainPage and empties the element lists after the
            // handlers are removed.
            base.OnClose();
        }
    }
}
