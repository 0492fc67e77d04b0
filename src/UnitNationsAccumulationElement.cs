/*
 * Draws one mission row of the recharge page. InitData stores the mission and the claim action,
 * writes the condition and description, fills the reward slots once, then refreshes. Refresh sets
 * the claim button, the claimed marker and the progress from the mission's server state in
 * MsgMission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Activity
{
    //第11届大乱斗   充值有礼  任务element  活动期间每天目标相同的数据结构
    [UiBind("Other/Activity/NationalDay2020/UnitNationsAccumulationElement")]
    public class UnitNationsAccumulationElement:BaseElement
    {
        [UiBind("道具")]
        protected ItemPvEAutoFight[] ItemInfos;
        [UiBind("道具容器")]
        protected GameObject mItemContainer;
        [UiBind("任务进度")]
        protected UIText mMissionProgress;
        [UiBind("任务条件")]
        protected UIText mMissionCondition;
        [UiBind("任务进度条")]
        protected UIImage mMissionProgressBar;
        [UiBind("领取")]
        protected UIBtn GainBtn;
        [UiBind("已领取")]
        protected GameObject Gained;
        [UiBind("任务描述")]
        protected UIText Des;

        protected ActivityMissionCommonData mMission;
        private Action<int, Action, Action> GainAct = null;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            mMission = (ActivityMissionCommonData)data;
            GainAct = action;
            mMissionCondition.text = mMission.Data.Count;
            Des.text = string.Format(TEXT.Get(mMission.Data.Content), mMission.Data.Count);
            CreateReward();
            Refresh();
        }

        protected virtual void CreateReward()//无限制条件  奖励数量不固定
        {
            var rewards = mMission.Data.Reward.Split('|');
            // The slot count is the larger of the reward count and the prefab's slot count. With 2
            // slots and 3 rewards, a third slot is cloned from the first; with 4 slots and 2
            // rewards, the last two are hidden.
            var count = Mathf.Max(rewards.Length, ItemInfos.Length);
            var items = new List<ItemPvEAutoFight>();
            items.AddRange(ItemInfos);
            for (int i = 0; i < count; i++)
            {
                if (i >= items.Count)
                {
                    // New slots are cloned from slot 0, so the prefab must bind at least one slot.
                    var item = CloneListitem(items[0], mItemContainer);
                    var reward = ActivityUtils.Split(rewards[i], '#');
                    item.InitData(reward[0], reward[1]);
                    items.Add(item);
                    continue;
                }

                if (i < rewards.Length)
                {
                    int[] reward = ActivityUtils.Split(rewards[i], '#');
                    items[i].InitData(reward[0], reward[1]);
                    items[i].SetShow(true);
                }
                else
                    items[i].SetShow(false);
            }
            // The grown array is stored back, so cloned slots stay part of ItemInfos.
            ItemInfos = items.ToArray();
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // A missing server record counts as not completed: the button stays visible but
            // inactive.
            if (mMission.MsgMission == null || !mMission.MsgMission.bCompleted)
            {
                GainBtn.gameObject.SetActive(true);
                GainBtn.SetState(UIBtn.EState.NotActive);
                Gained.SetActive(false);
            }
            else
            {
                if (mMission.MsgMission.bGained)
                {
                    GainBtn.gameObject.SetActive(false);
                    Gained.SetActive(true);
                }
                else
                {
                    Gained.SetActive(false);
                    GainBtn.gameObject.SetActive(true);
                    GainBtn.SetState(UIBtn.EState.Enabled);
                    GainBtn.OnClick = (btn) => {
                        // The handler stays attached after this refresh, so the gained flag is
                        // checked again on each click.
                        if (!mMission.MsgMission.bGained)
                        {
                            GainAct(mMission.Data.TaskID, null, null);
                        }
                    };
                }
            }
            // A missing record counts as 0. With 3 of 5 done, the text reads "3/5" and the bar
            // fills to 0.6.
            mMissionProgress.text = $"{(mMission.MsgMission == null?0:mMission.MsgMission.uiCount)}/{ mMission.Data.Count}";
             mMissionProgressBar.fillAmount = ((mMission.MsgMission == null ? 0 : mMission.MsgMission.uiCount)/ (float)mMission.Data.Count);
        }
    }
}
