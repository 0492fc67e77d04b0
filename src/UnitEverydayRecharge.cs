/*
 * Draws one daily-recharge mission row: the target text, the recharged amount against the target,
 * up to as many reward items as there are slots, and a day image. Refresh picks which of the
 * recharge button, claim button, expired marker and gained marker is shown. The choice compares
 * server time with the mission's start/end window and checks whether a server mission record
 * exists and is completed or gained. InitData stores the mission and claim callback before calling
 * Refresh, and the owning page calls Refresh again whenever missions update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/EverydayRecharge/UnitEverydayRecharge")]
    public class UnitEverydayRecharge : BaseElement
    {
        private ActivityMissionCommonData mMission = null;
        /// <summary>
        /// Claim callback from the page; it is called with the TaskID and UpdateState as the second
        /// argument.
        /// </summary>
        private Action<int, Action, Action> GainAct = null;

        [UiBind("累计提示")]
        private UIText AccumulateTip;

        [UiBind("累计充值")]
        private UIText AccumulateRecharge;

        [UiBind("充值")]
        private UIBtn RechargeBtn;

        [UiBind("领取")]
        private UIBtn GainBtn;

        [UiBind("过期")]
        private GameObject OutDate;

        [UiBind("已领取")]
        private GameObject Gained;

        [UiBind("道具")]
        private ItemPvEAutoFight[] ItemInfos;

        [UiBind("日期")]
        private UIImage DayImg;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            // The data must be an ActivityMissionCommonData, otherwise this cast throws
            // InvalidCastException.
            mMission = (ActivityMissionCommonData)data;
            GainAct = action;

            // Refresh reads mMission, so it must come after the assignment above.
            Refresh();
            AccumulateTip.text = string.Format(TEXT.Get(mMission.Data.Content),mMission.Data.Count);
            string[] rewardStr = mMission.Data.Reward.Split('|');

            // Rewards are limited to the fixed slots: entries beyond the slot count are dropped,
            // and slots beyond the entry count are hidden. Example: 3 slots and 2 entries fills
            // two slots and hides the third.
            for (int i = 0; i < ItemInfos.Length; i++)
            {
                if (i < rewardStr.Length)
                {
                    int[] reward = ActivityUtils.Split(rewardStr[i], '#');
                    ItemInfos[i].InitData(reward[0], reward[1]);
                }
                else
                    ItemInfos[i].gameObject.SetActive(false);
            }
            DayImg.UISet($"AD\\Update\\PageEverdayRecharge\\PageEverdayRecharge_number0{mMission.Data.TaskID}");
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            // Both window ends are converted to server seconds so they can be compared with
            // CurServerSecond.
            long startTime = Utils.GetDateServerSecond(mMission.Data.StartTime);
            long endTime = Utils.GetDateServerSecond(mMission.Data.EndTime);
            long curTime = PlayerManager.Instance.CurServerSecond;

            // With no server record, an ended day shows expired, and a time inside [start, end)
            // gives an active Recharge that links to MallRecharge. Every other time, including
            // curTime exactly equal to endTime, falls to the disabled branch.
            if (mMission.MsgMission == null)
            {
                if (curTime > endTime)
                {
                    RechargeBtn.gameObject.SetActive(false);
                    GainBtn.gameObject.SetActive(false);
                    OutDate.SetActive(true);
                }
                else if (curTime < endTime && curTime >= startTime)
                {
                    RechargeBtn.gameObject.SetActive(true);
                    RechargeBtn.SetState(UIBtn.EState.Normal);
                    RechargeBtn.OnClick = btn =>
                    {
                        FunLink.StateLink("MallRecharge");
                    };
                    GainBtn.gameObject.SetActive(false);
                    OutDate.SetActive(false);
                }
                else
                {
                    RechargeBtn.gameObject.SetActive(true);
                    // The day has not started yet, so Recharge is shown but disabled until a
                    // refresh inside the day's window enables it again.
                    RechargeBtn.SetState(UIBtn.EState.Disabled);
                    GainBtn.gameObject.SetActive(false);
                    OutDate.SetActive(false);
                }
                Gained.SetActive(false);
            }
            else
            {
                // After the day ends, a completed but unclaimed mission can still be claimed. A
                // claimed one shows the gained marker, and an uncompleted one shows expired.
                if (curTime > endTime)
                {
                    RechargeBtn.gameObject.SetActive(false);
                    if (mMission.MsgMission.bCompleted)
                    {
                        OutDate.SetActive(false);
                        if (mMission.MsgMission.bGained == false)
                        {
                            GainBtn.gameObject.SetActive(true);
                            // UpdateState disables the claim button after the claim, but the
                            // button stays visible until the next Refresh hides it.
                            GainBtn.OnClick = btn =>
                            {
                                GainAct(mMission.Data.TaskID, UpdateState, null);
                            };
                            Gained.SetActive(false);
                        }
                        else
                        {
                            GainBtn.gameObject.SetActive(false);
                            Gained.SetActive(true);
                        }
                    } 
                    else
                    {
                        GainBtn.gameObject.SetActive(false);
                        OutDate.SetActive(true);
                        Gained.SetActive(false);
                    }
                }
                else if ( curTime < endTime && curTime >= startTime)
                {
                    OutDate.SetActive(false);
                    if (mMission.MsgMission.bCompleted)
                    {
                        RechargeBtn.gameObject.SetActive(false);
                        if (mMission.MsgMission.bGained == false)
                        {
                            GainBtn.gameObject.SetActive(true);
                            GainBtn.OnClick = btn =>
                            {
                                GainAct(mMission.Data.TaskID, UpdateState, null);
                            };
                            Gained.SetActive(false);
                        }
                        else
                        {
                            GainBtn.gameObject.SetActive(false);
                            Gained.SetActive(true);
                        }
                    }
                    else
                    {
                        // Not completed inside the window, so Recharge is enabled again along with
                        // its mall link.
                        GainBtn.gameObject.SetActive(false);
                        Gained.SetActive(false);
                        RechargeBtn.gameObject.SetActive(true);
                        RechargeBtn.SetState(UIBtn.EState.Normal);
                        RechargeBtn.OnClick = btn =>
                        {
                            FunLink.StateLink("MallRecharge");
                        };
                    }
                }
                else
                {
                    // Outside both branches, Recharge is shown with its state and click handler
                    // left as they were last set.
                    RechargeBtn.gameObject.SetActive(true);
                    GainBtn.gameObject.SetActive(false);
                    OutDate.SetActive(false);
                    Gained.SetActive(false);
                }
            }
            // A missing record counts as 0. Example: uiCount 30 against Count 60 shows "30/60".
            AccumulateRecharge.text = $"{ (mMission.MsgMission == null? 0 : mMission.MsgMission.uiCount) }/{mMission.Data.Count}";
        }

        /// <summary>
        /// Passed through GainAct as the claim's completion callback.
        /// </summary>
        private void UpdateState()
        {
            GainBtn.SetState(UIBtn.EState.Disabled);
        }
    }
}
