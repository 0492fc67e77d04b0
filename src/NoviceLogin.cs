/*
 * Holds one novice sign-in activity's state and drives its page. NoviceLogin keeps the current day
 * and the day-keyed rewards and reports completion and a badge count. On Refresh it removes itself
 * from the manager's NoviceLogins once everything is claimed, then raises OnRefresh.
 * PageNoviceLogin takes a NoviceLogin as its parameter and builds one cell per day into the top or
 * bottom content. It offers a 7-day/15-day switch when there are more than seven rewards. A
 * confirmed claim marks the task, calls NoviceLogin.Refresh, and so reaches the page's OnRefresh
 * and then that day's cell.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;
using HotFix_Project.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    public class NoviceLogin
    {
        public Activity_StartTime time;
        //活动数据
        public TableNoviceLogin.tData Data;
        /// <summary>
        /// -1 means there is no current day; IsCompleted treats that as finished.
        /// </summary>
        public int CurDay = -1;
        public Dictionary<int, NoviceLoginTask> Rewards = new Dictionary<int, NoviceLoginTask>();

        public event Action OnRefresh;
        //是否领取完成
        public bool IsCompleted()
        {
            // With CurDay at -1 the activity counts as done whatever the rewards say. An empty
            // Rewards dictionary also counts as done, because the loop finds nothing unclaimed.
            if (-1 == CurDay) return true;
            foreach (var item in Rewards.Values)
            {
                if (!item.IsGain)
                {
                    return false;
                }
            }
            return true;
        }

        public void Refresh()
        {
            if (IsCompleted())
            {
                //活动完成后移除
                Hf_ActivityManager.Instance.NoviceLogins.Remove(Data.ID);
            }
            if (OnRefresh != null)
            {
                OnRefresh();
            }
        }

        //任务红点数量
        public int GetBonusCount()
        {
            foreach (var item in Rewards.Values)
            {
                // Only the current day's reward counts, so the result is 0 or 1. For example, with
                // CurDay 3 and day 3 unclaimed it returns 1; with day 3 claimed it returns 0 even
                // if days 1 and 2 are unclaimed.
                if (CurDay == item.Data.Day && !item.IsGain)
                {
                    return 1;
                }
            }
            return 0;
        }
    }

    public class NoviceLoginTask
    {
        public TableNoviceLoginReward.tData Data;
        public int ActivityId;
        /// <summary>
        /// Set to true by the page only after the server confirms the claim for this activity and
        /// day.
        /// </summary>
        public bool IsGain = false;
    }

    [UiBind("Other/PageNoviceLogin")]
    public class PageNoviceLogin : WidgetHandler
    {
        [UiBind("黑底 结点")]
        GameObject mBigBg = null;
        [UiBind("领取 按键")]
        UIBtn mGained = null;
        [UiBind("7天领奖标识")]
        UIBtn mSDay = null;
        [UiBind("15天领奖标识")]
        UIBtn mFDay = null;
        [UiBind("挂点上")]
        GameObject mContentTop = null;
        [UiBind("挂点下")]
        GameObject mContentBottom = null;
        [UiBind("滚动窗口")]
        ScrollRect mScrollView = null;
        [UiBind("机体Banner")]
        UIImage mGundamBanner = null;
        [UiBind("机师Banner")]
        UIImage mPilotBanner = null;
        [UiBind("描述文字Banner")]
        UIImage mDescBanner = null;

        NoviceLogin mNoviceLogin = null;
        /// <summary>
        /// Stays null when no reward's day equals CurDay; the claim click and OnRefresh then do
        /// nothing.
        /// </summary>
        NoviceLoginTask mCurTask = null;

        /// <summary>
        /// Cells keyed by reward day, so OnRefresh can find the current day's cell. Cleared
        /// whenever the tab switches.
        /// </summary>
        Dictionary<int, CommonNoviceLoginItem> mNoviceLoginItems = new Dictionary<int, CommonNoviceLoginItem>();
        UnitBonusTips mBonusCountTips;
        protected override void OnStart()
        {

            base.OnStart();
            Get(mBigBg).OnClick = (UIBtn go) => 
            {
                Close();
            };
            // The parameter must be a NoviceLogin; otherwise the cast gives null and the next line
            // throws.
            mNoviceLogin = mParam as NoviceLogin;
            mNoviceLogin.OnRefresh += OnRefresh;

            Hf_ActivityManager.Instance.SendTouch(ActivityType.NoviceLogin, mNoviceLogin.Data.ID, 0, mNoviceLogin.Data.EditionData);
            mFDay.OnClick = (UIBtn btn) => { OnFDayHandler(); };
            mSDay.OnClick = (UIBtn btn) => { OnSDayHandler(); };
            mGained.OnClick = (UIBtn go) => { OnButtonClick(); };
            //初始化数据
            Init();

            // Runs after Init so the cells and mCurTask exist. The event it raises sets the claim
            // button's initial state, and a fully claimed activity is removed from the manager
            // here.
            mNoviceLogin.Refresh();
        }

        //安卓手机返回键关闭当前界面
        protected  override  bool  OnApplicationBack()
        {
            // The back key reuses the backdrop's click handler, so both ways of closing follow the
            // same path.
            Get(mBigBg).OnClick?.Invoke(null);
            return true;
        }

        #region 数据初始化,数据判断
        void Init()
        {
            //找到当天的任务
            foreach (KeyValuePair<int, NoviceLoginTask> item in mNoviceLogin.Rewards)
            {
                NoviceLoginTask task = item.Value;
                // The first reward whose day matches wins; later matches are ignored.
                if (task.Data.Day == mNoviceLogin.CurDay)
                {
                    mCurTask = task;
                    break;
                }
            }

            SetActivityBanner(mNoviceLogin.Data.GundamBannerUrl, mNoviceLogin.Data.PortraitBannerUrl, mNoviceLogin.Data.DescBannerUrl);
            // More than seven rewards turns on the tab switch, and the page opens on the tab
            // holding the current day. For example, 15 rewards with CurDay 9 open the 15-day view.
            // Seven or fewer hides both markers and builds the 7-day view.
            if (mNoviceLogin.Rewards.Count > 7)
            {
                if (mNoviceLogin.CurDay > 7)
                {
                    OnFDayHandler();
                }
                else
                {
                    OnSDayHandler();
                }
            }
            else
            {
                mSDay.gameObject.SetActive(false);
                mFDay.gameObject.SetActive(false);
                SetNoviceLoginData(false);
            }
        }

        //处理点击7日签到切换
        void OnSDayHandler()
        {
            // Each marker shows the other tab: while the 7-day view is shown, only the 15-day
            // marker is visible.
            mSDay.gameObject.SetActive(false);
            mFDay.gameObject.SetActive(true);
            SetActivityBanner(mNoviceLogin.Data.GundamBannerUrl, mNoviceLogin.Data.PortraitBannerUrl, mNoviceLogin.Data.DescBannerUrl);
            // Old cells are closed and the map is cleared before rebuilding; otherwise the Add
            // calls below would hit existing day keys and throw.
            CloseChilds();
            mNoviceLoginItems.Clear();
            SetNoviceLoginData(false);
        }

        //处理点击15日切换
        void OnFDayHandler()
        {
            mSDay.gameObject.SetActive(true);
            mFDay.gameObject.SetActive(false);
            SetActivityBanner(mNoviceLogin.Data.BannerUrl2, mNoviceLogin.Data.PortraitBannerUrl2, mNoviceLogin.Data.DescBannerUrl2);

            CloseChilds();
            mNoviceLoginItems.Clear();
            SetNoviceLoginData(true);
        }

        //设置签到排序数据
        void SetNoviceLoginData(bool isFifteenData)
        {

            foreach (KeyValuePair<int, NoviceLoginTask> item in mNoviceLogin.Rewards)
            {
                int day = item.Key;
                NoviceLoginTask task = item.Value;

                if (!isFifteenData)
                {
                    // In the 7-day view the first key above 7 ends the whole build through return,
                    // so later entries are not looked at. The 15-day view instead skips keys up to
                    // 7 and keeps going.
                    if (day > 7)
                    {
                        return;
                    }
                }
                else
                {
                    if(day <= 7)
                    {
                        continue;
                    }
                }

                if (task.Data.PositionTop)
                {
                    CreateNoviceLoginItem(task, mContentTop);
                }
                else
                {
                    // A bottom-row reward on day 7 gets the dedicated seven-day element instead of
                    // a normal cell.
                    if (day == 7)
                    {
                        ElementNoviceLoginSevenDay element = CreateListitem<ElementNoviceLoginSevenDay>(mContentBottom);
                        element.InitData(task);
                        // Keyed by the task's Data.Day rather than the dictionary key, and Add
                        // throws if two built tasks share a Data.Day.
                        mNoviceLoginItems.Add(task.Data.Day, element);
                    }
                    else CreateNoviceLoginItem(task, mContentBottom);
                }
            }
        }

        /// <summary>
        /// 生成通用签到项
        /// 机师和机体特殊处理
        ///</summary>
        void CreateNoviceLoginItem(NoviceLoginTask task, GameObject content)
        {
            // Fragment rewards get the yellow cell, which shows mech or pilot art; all others get
            // the blue cell.
            if (task.Data.IsFragment)
            {
                ElementNoviceLoginNormalYellow element = CreateListitem<ElementNoviceLoginNormalYellow>(content);
                element.InitData(task);
                mNoviceLoginItems.Add(task.Data.Day, element);
            }
            else
            {
                ElementNoviceLoginNormalBlue element = CreateListitem<ElementNoviceLoginNormalBlue>(content);
                element.InitData(task);
                mNoviceLoginItems.Add(task.Data.Day, element);
            }
        }
        /// <summary>
        /// 活动banner设置
        /// </summary>
        void SetActivityBanner(string gundamUrl, string pilotUrl, string descUrl)
        {
            mGundamBanner.UISet(gundamUrl, UIConst.ClassType.Gundam);
            mPilotBanner.UISet(pilotUrl, UIConst.ClassType.Portrait);
            mDescBanner.UISet(descUrl, UIConst.ClassType.AD);
        }
        #endregion

        ///领取按钮点击处理
        void OnButtonClick()
        {
            if (mCurTask != null)
            {
                SendGainLoginedSign();
            }
        }

        ///领取按钮发送消息
        void SendGainLoginedSign()
        {
            // The claim request carries the current task's activity id and day, both cast to uint.
            Msg_GainLoginedSign_CS msg = new Msg_GainLoginedSign_CS() { uiId = (uint)mCurTask.ActivityId, uiDay = (uint)mCurTask.Data.Day };
            GameNet.Main.Request(MsgModule.activity, (byte)MsgModule_Activity.MsgId.GainLoginedSign, msg, OnGainLoginedSign, request: true);
        }

        //领取按钮回调
        void OnGainLoginedSign(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_GainLoginedSign_SC scMsg = GameNet.Deserialize<Msg_GainLoginedSign_SC>(data);
                // The reply is applied only when both its id and its day match the current task.
                // Otherwise the mismatch is logged and IsGain stays false.
                if (mCurTask.ActivityId == scMsg.uiId && mCurTask.Data.Day == scMsg.oDay.uiDay)
                {
                    mCurTask.IsGain = true;
                    mNoviceLogin.Refresh();
                }
                else
                {
                    DebugUtils.LogError("Msg_GainLoginedSign_SC");
                    return;
                }
                
            }
            else
            {
                // A failed result shows a prompt dialog and leaves the task unclaimed, so the
                // button stays usable.
                DialogMessageBox.ShowMessageBox(TEXT.UI_TIP_PROMPT, TEXT.Activity_Tips_GetFailure);
            }
        }

        #region 数据刷新
        void OnRefresh()
        {
            if (mCurTask != null)
            {
                // The claim button is enabled only while the task is unclaimed and its day is
                // still CurDay.
                mGained.IsValid = !mCurTask.IsGain && mCurTask.Data.Day == mNoviceLogin.CurDay;
                CommonNoviceLoginItem item;
                // Only the current day's cell is redrawn. It is absent when another tab is
                // showing, for example the 15-day tab with CurDay 5, and then nothing is redrawn.
                if (mNoviceLoginItems.TryGetValue( mNoviceLogin.CurDay ,out item))
                {
                    if (item.OnRefresh!=null)
                    {
                        item.OnRefresh();
                    }
                }
            }
        }
        #endregion

        protected override void OnClose()
        {
            if (mNoviceLogin != null)
            {
                // Unsubscribing stops a later NoviceLogin.Refresh from calling into this closed
                // page.
                mNoviceLogin.OnRefresh -= OnRefresh;
            }
            if (Hf_ActivityManager.Instance != null)
            {
                // After unsubscribing, the manager is moved to its next advertisement and the head
                // panel's novice-login state is refreshed, each only if its instance exists.
                Hf_ActivityManager.Instance.NextAdvertisement();
            }
            if (GameUi.Instance != null)
            {
                PageHead panel = GameUi.Instance.GetPanel<PageHead>();
                if (panel != null) panel.RefreshNoviceLogin();
            }
        }
    }
}
