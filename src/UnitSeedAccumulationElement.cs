/*
 * One mission row on the seed accumulation page. InitData keeps the mission data and the claim
 * callback, writes the target count and description, lays out the reward items, and then calls
 * Refresh. Refresh chooses the disabled, claimable or claimed button state from the mission's
 * server record, and draws progress as text and a fill bar.
 */
using ProtoMsg;
using System;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Seed/UnitSeedAccumulationElement")]
    public class UnitSeedAccumulationElement : BaseElement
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

        private Action<int, Action, Action> GainAct = null;
        protected ActivityMissionCommonData mMission;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);

            this.mMission = (ActivityMissionCommonData)data;
            this.GainAct = action;

            this.mMissionCondition.text = this.mMission.Data.Count.ToString();
            // The content text is used as a format string, with the target count filling its
            // placeholder.
            Des.text = string.Format(TEXT.Get(mMission.Data.Content), mMission.Data.Count);

            CreateReward();

            this.Refresh();
        }

        protected virtual void CreateReward()
        {
            // Rewards are '|'-separated entries. Each entry is split on '#' into an item and a
            // count.
            string[] rewards = mMission.Data.Reward.Split('|');
            // Existing slots are reused. Example: with three rewards and two slots, a third slot
            // is cloned from the first into the container. With one reward and two slots, the
            // second slot is hidden. Cloning needs at least one slot in ItemInfos.
            int maxlen = Mathf.Max(rewards.Length, ItemInfos.Length);
            var tmpList = new System.Collections.Generic.List<ItemPvEAutoFight>();
            tmpList.AddRange(ItemInfos);
            for (var i = 0;i < maxlen; i++)
            {
                if (i >= tmpList.Count)
                {
                    var clone = CloneListitem<ItemPvEAutoFight>(tmpList[0], mItemContainer);
                    var item = ActivityUtils.Split(rewards[i], '#');
                    clone.InitData(item[0], item[1]);
                    tmpList.Add(clone);
                }
                else
                {
                    if (i < rewards.Length)
                    {
                        var item = ActivityUtils.Split(rewards[i], '#');
                        tmpList[i].InitData(item[0], item[1]);
                        tmpList[i].SetShow(true);
                    }
                    else
                        tmpList[i].SetShow(false);
                }
            }
            // The array is replaced so that clones made here are reused and hidden by later calls.
            ItemInfos = tmpList.ToArray();

        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);

            // A missing or incomplete server record shows the claim button but disables it.
            if (this.mMission.MsgMission == null || !this.mMission.MsgMission.bCompleted)
            {
                this.GainBtn.gameObject.SetActive(true);
                this.GainBtn.SetState(UIBtn.EState.Disable);
                this.Gained.SetActive(false);
            }
            else
            {
                if (this.mMission.MsgMission.bGained)
                {
                    this.GainBtn.gameObject.SetActive(false);
                    this.Gained.SetActive(true);
                }
                else
                {
                    this.Gained.SetActive(false);
                    this.GainBtn.gameObject.SetActive(true);
                    this.GainBtn.SetState(UIBtn.EState.Normal);
                    // The handler is assigned only in the claimable branch. In the other states
                    // the button is either disabled or hidden.
                    this.GainBtn.OnClick = btn =>
                    {
                        // bGained is checked again at click time, against the current record, so a
                        // claim is not sent once the reward has been gained.
                        if (!this.mMission.MsgMission.bGained)
                        {
                            GainAct(this.mMission.Data.TaskID, null, null);
                        }
                    };
                }
            }
            // A missing record counts as 0 progress. For example, 3 of 10 shows '3/10' with a fill
            // of 0.3.
            mMissionProgress.text = $"{(this.mMission.MsgMission == null ? 0 : this.mMission.MsgMission.uiCount)}/{this.mMission.Data.Count}";
            mMissionProgressBar.fillAmount = (float)(this.mMission.MsgMission == null ? 0 : this.mMission.MsgMission.uiCount) / this.mMission.Data.Count;

        }
    }
}
