/*
 * Task tile that parses its rewards, shows a description and enables a claim button only for a
 * task that is completed but not yet claimed. The server mission state in MsgMission may be null,
 * and Refresh treats that as not claimable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Activity
{
    public abstract class BaseElementTask : BaseElement
    {
        [UiBind("任务描述")] protected UIText Desc;
        [UiBind("领取按钮")] protected UIBtn BtnGain;
        [UiBind("已领取节点")] protected GameObject Gained;
        protected ActivityMissionCommonData mData;
        protected List<int> mRewards = new List<int>();
        protected List<int> mCounts = new List<int>();

        public override void InitData(BaseActivityFunctionData data,
            Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);

            mData = mFunctionData as ActivityMissionCommonData;
            mRewards.Clear();
            mCounts.Clear();
            string[] rewardSplits = mData.Data.Reward.Split('|');
            for (var k = 0; k < rewardSplits.Length; k++)
            {
                var split = ActivityUtils.Split(rewardSplits[k], '#');
                mRewards.Add(split[0]);
                mCounts.Add(split[1]);
            }

            if (action != null)
            {
                // The click re-checks the same state as Refresh, so a stale enabled button sends
                // nothing once the reward is claimed.
                BtnGain.OnClick = btn =>
                {
                    if (mData.MsgMission != null &&
                        mData.MsgMission.bCompleted &&
                        !mData.MsgMission.bGained)
                    {
                        action.Invoke(mData.Data.TaskID, null, null);
                    }
                };
            }

            var textContent = TEXT.Get(mData.Data.Content);
            // For example, a text containing {0} with Count 5 shows 5 in that place. Text without
            // the placeholder is used as is.
            if (textContent.Contains("{0}"))
            {
                Desc.text = string.Format(textContent, mData.Data.Count);
                return;
            }
            Desc.text = textContent;
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // With no mission state from the server, the button stays disabled.
            if (mData.MsgMission == null)
            {
                BtnGain.IsValid = false;
                return;
            }
            BtnGain.IsValid = mData.MsgMission.bCompleted && !mData.MsgMission.bGained;
        }
    }
}
