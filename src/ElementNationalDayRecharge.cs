/*
 * Draws one day's tile of a day-based progress gift. It labels the tile with its target day and
 * lists the reward props. On refresh it compares that day with the current progress passed as
 * param and picks one of four states: not started, in progress, claimable or claimed. A claim
 * calls back the action from InitData with the tile's day.
 */
using System;
using UnityEngine;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    //第11届大乱斗    不同类型的充值有礼  进度表
    [UiBind("Other/Activity/NationalDay2020/ElementNationalDayAccumulation")]
    public class ElementNationalDayRecharge: BaseElement
    {
        [UiBind("日期")]
        private UIText AccumulateTip;
        [UiBind("道具容器")]
        private GameObject ItemContainer;
        [UiBind("未开始")]
        private GameObject NotStart;
        [UiBind("已领取")]
        private GameObject Gained;
        [UiBind("进行中")]
        private GameObject OnTask;
        [UiBind("领取")]
        private UIBtn GainBtn;


        ActivityProgressGiftCommonData mProgress = null;

        Action<int, Action, Action> GainAct = null;

        public override void InitData(BaseActivityFunctionData data, System.Action<int, System.Action, System.Action> action, object param = null)
        {
            base.InitData(data, action, param);
            mProgress = (ActivityProgressGiftCommonData)data;
            AccumulateTip.text = "Day" + mProgress.Data.Progress;
            GainAct = action;
            // param must be a boxed uint. Both here and in Refresh it is unboxed with (uint),
            // which throws for any other type.
            Refresh((uint)param);
            // Rewards are "id#count" pairs joined by '|', and each pair becomes its own prop item.
            var rewards = mProgress.Data.Reward.Split('|');
            for (int i = 0; i < rewards.Length; i++)
            {
                int[] reward = ActivityUtils.Split(rewards[i], '#');
                UnitNationalDayPropItem item = CreateListitem<UnitNationalDayPropItem>(ItemContainer);
                item.InitData(reward[0], reward[1]);
            }
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            var progress = (uint)param;
            if (mProgress.Data.Progress > progress)
            {
                // A tile not yet reached shows as in progress only when it is the next day: at
                // progress 2, day 3 is in progress and day 5 is not started.
                bool isNext = mProgress.Data.Progress == progress + 1;
                NotStart.SetActive(!isNext);
                OnTask.SetActive(isNext);
                GainBtn.gameObject.SetActive(false);
                Gained.SetActive(false);
            }
            else
            {
                NotStart.SetActive(false);
                OnTask.SetActive(false);
                if (mProgress.Gained)
                {
                    GainBtn.gameObject.SetActive(false);
                    Gained.SetActive(true);
                    // Claimed tiles strictly behind the progress are greyed, so at progress 3 a
                    // claimed day 1 turns grey while a claimed day 3 does not.
                    if (mProgress.Data.Progress < progress)
                        UIExtension.UISetGrey(gameObject);
                }
                else
                {
                    GainBtn.gameObject.SetActive(true);
                    GainBtn.OnClick = (btn) => {
                        if (Hf_ActivityManager.Instance.NationalDay2020 == null)
                        {
                            PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                            return;
                        }
                        GainAct(mProgress.Data.Progress, null, null);
                    };
                    Gained.SetActive(false);
                }
            }
        }
    }
}
