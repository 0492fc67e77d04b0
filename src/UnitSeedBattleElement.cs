/*
 * One mission row on the seed battle page. It works like the accumulation row but has a fixed set
 * of reward slots and no progress bar. InitData stores the mission and claim callback, writes the
 * description, fills the slots and refreshes. Refresh sets the claim button from the mission's
 * server record.
 */
using ProtoMsg;
using System;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Seed/UnitSeedBattleElement")]
    public class UnitSeedBattleElement : BaseElement
    {
        [UiBind("道具")]
        protected ItemPvEAutoFight[] ItemInfos;
        [UiBind("任务进度")]
        protected UIText mMissionProgress;
        [UiBind("任务说明")]
        protected UIText mMissionDes;
        [UiBind("领取")]
        protected UIBtn GainBtn;
        [UiBind("已领取")]
        protected GameObject Gained;

        private Action<int, Action,Action> GainAct = null;
        private ActivityMissionCommonData mMission;
        
        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);

            this.mMission = (ActivityMissionCommonData)data;
            this.GainAct = action;

            this.mMissionDes.text = string.Format(TEXT.Get(this.mMission.Data.Content),  mMission.Data.Count);
            string[] rewards = this.mMission.Data.Reward.Split('|');

            // Slots are never added. Rewards beyond the slot count are not shown, and slots
            // without a reward are hidden.
            for (var i = 0; i < ItemInfos.Length; i++)
            {
                if (i < rewards.Length)
                {
                    var item = ActivityUtils.Split(rewards[i], '#');
                    ItemInfos[i].InitData(item[0], item[1]);
                    ItemInfos[i].SetShow(true);
                }
                else
                    ItemInfos[i].SetShow(false);
            }
            this.Refresh();
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);

            // A missing or incomplete server record gives a visible but disabled claim button.
            if (mMission.MsgMission == null || !this.mMission.MsgMission.bCompleted)
            {
                this.GainBtn.gameObject.SetActive(true);
                this.GainBtn.SetState(UIBtn.EState.Disable);
                this.Gained.SetActive(false);

            }
            else
            {
                if (mMission.MsgMission.bGained)
                {
                    this.GainBtn.gameObject.SetActive(false);
                    this.Gained.SetActive(true);
                }
                else
                {
                    this.Gained.SetActive(false);
                    this.GainBtn.gameObject.SetActive(true);
                    this.GainBtn.SetState(UIBtn.EState.Normal);
                    // The click sends the claim for this TaskID without checking bGained again.
                    this.GainBtn.OnClick = btn =>
                    {
                        GainAct(this.mMission.Data.TaskID, null, null);
                    };
                }
            }
            // A missing server record shows as 0 progress against the target count.
            mMissionProgress.text = $"{(this.mMission.MsgMission == null ? 0 : this.mMission.MsgMission.uiCount)}/{this.mMission.Data.Count}";

        }
    }
}
