/*
 * Shows one invite-friend mission as a row: its text with progress, its reward icons and a claim
 * button whose state follows the mission's server record. InitData can be called again on the same
 * row, reuses the row's extra reward icons, and ends by calling Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoMsg;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/InviteFriend/UnitInviteFriendRewardItem")]
    public class UnitInviteFriendRewardItem : BaseElement
    {
        [UiBind("任务描述 文本")]
        protected UIText mMissionDes;              //任务描述
        [UiBind("奖励容器 节点")]
        protected GameObject mRewardContainer;     //奖励容器
        [UiBind("奖励道具 节点")]
        protected ItemPvEAutoFight mRewardItem;    //奖励道具
        [UiBind("领取 按钮")]
        protected UIBtn mGainBtn;                  //领取按钮

        [UiBind("已领取")]
        protected GameObject Gained;                    //已领取icon

        /// <summary>
        /// Holds the claim callback from the list; the row calls it with the mission's TaskID and
        /// two null callbacks.
        /// </summary>
        Action<int, Action, Action> GainAct = null;
        ActivityMissionCommonData mMission;
        List<ItemPvEAutoFight> ItemInfos = new List<ItemPvEAutoFight>();

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);

            mMission = data as ActivityMissionCommonData;
            GainAct = action;
            // The server count falls back to 0 when the mission has no server record; with a count
            // of 2 out of 5, the suffix reads " (2/5)".
            mMissionDes.text = string.Format(TEXT.Get(mMission.Data.Content), mMission.Data.Count) + string.Format(" ({0}/{1})", mMission.MsgMission?.uiCount ?? 0, mMission.Data.Count);

            // Reward holds entries split by '|', each with numbers split by '#'. The first entry
            // fills the template icon, and later entries reuse pooled clones or create new ones.
            // Example: three entries use the template, ItemInfos[0] and ItemInfos[1].
            string[] rewards = mMission.Data.Reward.Split('|');    //先分割其他奖励
            // All pooled icons are hidden first, so a mission with fewer rewards than the previous
            // one leaves no leftover icons.
            ItemInfos.ForEach(item => item.SetShow(false));
            for (int i = 0; i < rewards.Length; ++i)
            {
                int[] reward = ActivityUtils.Split(rewards[i], '#');
                if (i == 0)
                    mRewardItem.InitData(reward[0], reward[1]);
                else
                {
                    if (i - 1 < ItemInfos.Count)
                    {
                        ItemInfos[i - 1].InitData(reward[0], reward[1]);
                        ItemInfos[i - 1].SetShow(true);
                    }
                    else
                    {
                        var item = CloneListitem<ItemPvEAutoFight>(mRewardItem, mRewardContainer);
                        item.InitData(reward[0], reward[1]);
                        ItemInfos.Add(item);
                    }
                }
            }

            Refresh();
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);

            // A missing server record or an incomplete mission shows a disabled button. A
            // completed and claimed mission hides the button and shows the claimed mark. A
            // completed but unclaimed mission enables the button.
            if (mMission.MsgMission == null || !mMission.MsgMission.bCompleted)
            {
                mGainBtn.gameObject.SetActive(true);
                mGainBtn.SetState(UIBtn.EState.Disable);
                Gained.SetActive(false);
            }
            else
            {
                if (mMission.MsgMission.bGained)
                {
                    mGainBtn.gameObject.SetActive(false);
                    Gained.SetActive(true);
                }
                else
                {
                    Gained.SetActive(false);
                    mGainBtn.gameObject.SetActive(true);
                    mGainBtn.SetState(UIBtn.EState.Enable);
                    mGainBtn.OnClick = btn => GainAct?.Invoke(mMission.Data.TaskID, null, null);
                }
            }
        }


    }

}
