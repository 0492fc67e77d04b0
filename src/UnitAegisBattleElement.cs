/*
 * One mission row on the Aegis battle page. InitData sets the description and splits the reward
 * string into up to ItemInfos.Length reward icons, hiding any slots left over. Refresh picks one
 * of three states: not complete, complete and unclaimed, or claimed. It also writes the progress
 * as current out of target.
 */
using ProtoMsg;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Aegis/UnitAegisBattleElement")]
    public class UnitAegisBattleElement : BaseElement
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
        protected UnityEngine.GameObject Gained;

        System.Action<int, System.Action, System.Action> GainAct = null;

        ActivityMissionCommonData mMission;

        public override void InitData(BaseActivityFunctionData data, System.Action<int, System.Action, System.Action> action, object param = null)
        {
            base.InitData(data, action, param);
            mMission = (ActivityMissionCommonData)data;
            GainAct = action;
            mMissionDes.text = string.Format(TEXT.Get(mMission.Data.Content), mMission.Data.Count);
            // Rewards are separated by '|' and each one is split on '#' into id and count, so
            // "a#3|b#5" fills two slots and hides the rest.
            var rewards = mMission.Data.Reward.Split('|');
            for (int i = 0; i < ItemInfos.Length; i++)
            {
                if (i < rewards.Length)
                {
                    var reward = ActivityUtils.Split(rewards[i], '#');
                    ItemInfos[i].InitData(reward[0], reward[1]);
                    ItemInfos[i].SetShow(true);
                }
                else
                    ItemInfos[i].SetShow(false);
            }
            Refresh();
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // A mission with no server message, or one not yet complete, shows a disabled claim
            // button.
            if (mMission.MsgMission == null || !mMission.MsgMission.bCompleted)
            {
                GainBtn.gameObject.SetActive(true);
                GainBtn.SetState(UIBtn.EState.Disable);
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
                    GainBtn.SetState(UIBtn.EState.Normal);
                    // The claim action gets the TaskID with no success or failure callbacks, and
                    // the row is redrawn when the mission's refresh event comes.
                    GainBtn.OnClick = btn => GainAct(mMission.Data.TaskID, null,null);
                }
            }
            // With no server message the count shows as 0, so a target of 10 gives "0/10", and 3
            // done gives "3/10".
            mMissionProgress.text = $"{(mMission.MsgMission == null ? 0 : mMission.MsgMission.uiCount)}/{mMission.Data.Count}";
        }

    }
}
