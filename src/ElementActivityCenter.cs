/*
 * Shows one activity-center task row: its description, its rewards and a claim button that asks
 * the server for the task award. `InitData` stores the time phase and task and subscribes to the
 * task's refresh event. It builds the UI through `ElementCommonActivity.InitUi` from the task data
 * and the localized API text, then draws the current state. Later task refreshes redraw through
 * `OnRefresh`. `OnClose` clears the task's refresh handler.
 */
namespace HotFix_Project.Activity
{
    using System;
    using HotFix_Project.Manager;
    using libx;
    using LuaInterface;
    using ProtoMsg;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [UiBind("Other/Listitem/Notice/ElementActivityCenter")]
    public class ElementActivityCenter : ElementCommonActivity
    {
        [UiBind("激活 按钮")]
        protected UIBtn mActivate;
        [UiBind("白线 图片")]
        protected GameObject mLine;

        private ActivityCenterTask mActivityTask;

        protected override void OnStart()
        {
            base.OnStart();
            // Makes every size fitter under the row size its width to its preferred size, so texts
            // and layouts grow with their content.
            var fitters = gameObject.GetComponentsInChildren<ContentSizeFitter>();
            for (var i = 0; i < fitters.Length; ++i)
            {
                fitters[i].horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            if (mActivityTask != null)
            {
                mActivityTask.OnRefresh = null;
            }
        }

        /// <summary>
        /// Sends no count, unlike the exchange dialog, and registers no reply handler. The row
        /// updates only when the task raises `OnRefresh`.
        /// </summary>
        protected override void OnButtonClick()
        {
            var info = new Msg_GainSignTaskAward_CS()
            {
                uiId = (uint)mActivityTask.Data.TabID,
                uiSeq = (uint)mActivityTask.Data.Order
            };
            GameNet.Main.Request(MsgModule.MsgModule_Activity, MsgModule_Activity.MsgId.un_msg_gain_sign_task_award, info);
        }

        public void InitData(ActivityCenterTask task, TimePhase phase)
        {
            // Stored before `InitUi`, because `RefreshUi` uses it to decide whether the button is
            // enabled.
            mTimePhase = phase;
            mActivityTask = task;
            mActivityTask.OnRefresh += OnRefresh;
            mActivate.gameObject.SetActive(false);
            var apiInfo = Hf_ActivityManager.Instance.GetActivityCenterApiText(task.Data.ApiName);
            // Without API text the row stays unbuilt, but it remains subscribed to the task's
            // refresh.
            if (apiInfo == null)
            {
                DebugUtils.LogError("Not find ActivityCenterApiText : " + task.Data.ApiName);
                return;
            }
            InitUi(task.Data.ApiName,
                        task.Data.Condition0, 
                        task.Data.Condition1, 
                        task.Data.Condition2, 
                        task.Data.Condition3, 
                        task.Data.Condition4, 
                        TEXT.Get(task.Data.ActivityText),
                        task.Data.ActivityTextType,
                        string.IsNullOrEmpty(apiInfo.Condition0) ? apiInfo.Condition0 : TEXT.Get(apiInfo.Condition0),
                        string.IsNullOrEmpty(apiInfo.Condition1) ? apiInfo.Condition1 : TEXT.Get(apiInfo.Condition1),
                        string.IsNullOrEmpty(apiInfo.Condition2) ? apiInfo.Condition2 : TEXT.Get(apiInfo.Condition2),
                        string.IsNullOrEmpty(apiInfo.Condition3) ? apiInfo.Condition3 : TEXT.Get(apiInfo.Condition3),
                        string.IsNullOrEmpty(apiInfo.Condition4) ? apiInfo.Condition4 : TEXT.Get(apiInfo.Condition4),
                        task.Data.Reward0,
                        task.Data.Reward1,
                        task.Data.Reward2,
                        task.Data.Reward3,
                        task.Data.RewardNum0,
                        task.Data.RewardNum1,
                        task.Data.RewardNum2,
                        task.Data.RewardNum3
                        );
            OnRefresh();
        }

        private void OnRefresh()
        {
            // The claim button is shown only when the task's `isOBT` equals `OBTProject.Yes`.
            RefreshUi(mActivityTask.Count, mActivityTask.IsCompleted, mActivityTask.IsGained, mActivityTask.Data.isOBT == (int)OBTProject.OBTProject.Yes);
        }
    }
}
