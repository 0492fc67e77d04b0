/*
 * Shows one task of a composite, day-based activity and claims its reward. `InitData` stores the
 * phase, activity and task, subscribes to the task's refresh and builds the row from the composite
 * API text. The claim button sends the activity id, day, table and sequence. A successful reply
 * that matches all four marks the task gained and refreshes both task and activity. `OnClose`
 * unsubscribes with `-=`.
 */
namespace HotFix_Project.Activity
{
    using System;
    using UnityEngine;
    using LuaInterface;
    using HotFix_Project.Manager;
    using ProtoMsg;

    [UiBind("Other/Listitem/Notice/ElementCompositeActivity")]
    public class ElementCompositeActivity : ElementCommonActivity
    {
        protected CompositeActivityTask mActivityTask;
        protected CompositeActivity mActivity;
        protected override void OnClose()
        {
            base.OnClose();
            if (mActivityTask != null)
            {
                mActivityTask.OnRefresh -= OnRefresh;
            }
        }

        public void InitData(CompositeActivity activity,CompositeActivityTask task, TimePhase phase)
        {
            mTimePhase = phase;
            mActivity = activity;
            mActivityTask = task;
            mActivityTask.OnRefresh += OnRefresh;
            // Looks up the composite text table, not the activity-center one, keyed by the task's
            // `ApiName`.
            var apiInfo = Hf_ActivityManager.Instance.GetCompositeActivityApiText(task.Data.ApiName);
            if (apiInfo == null)
            {
                DebugUtils.LogError("Not find CompositeActivityApiText : " + task.Data.ApiName);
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
            // Passes `isObt` as true, so the claim button shows whenever the task is not yet
            // gained.
            RefreshUi(mActivityTask.Count, mActivityTask.IsCompleted, mActivityTask.IsGained, true);
        }

        protected override void OnButtonClick()
        {
            var info = new Msg_GainActvityTask_CS
            {
                uiId =(uint) mActivityTask.ActivityId,
                uiDay = (uint)mActivityTask.Day,
                uiTable = (uint)mActivityTask.TabId,
                uiSeq = (uint)mActivityTask.OrderId
            };
            GameNet.Main.Request(MsgModule.MsgModule_Activity, MsgModule_Activity.MsgId.un_msg_gain_activity_task, info, OnGainActivityTask);
        }

        private void OnGainActivityTask(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.RC_OK)
            {
                var msg = GameNet.Deserialize<Msg_GainActvityTask_SC>(data);
                // All four keys must match this row's task. A reply for a different task is only
                // logged, and nothing changes.
                if (mActivityTask != null && mActivityTask.ActivityId == msg.uiId &&
                    mActivityTask.Day == msg.uiDay && mActivityTask.TabId == msg.uiTable &&
                    mActivityTask.OrderId == msg.uiSeq)
                {
                    // Sets the gained flag locally before refreshing, so the redraw through
                    // `OnRefresh` hides the button and shows the marker.
                    mActivityTask.IsGained = true;
                    mActivityTask.Refresh();
                    mActivity.Refresh();
                }
                else
                {
                    DebugUtils.Log("Error");
                }
            }
            else
            {
                DebugUtils.Log(resultcode);
            }
        }
    }
}
