/*
 * Shows one reward step of a foundation activity. It displays the reward icon, amount and required
 * progress, and whether the step can be claimed. `InitData` fills the step and wires two clickable
 * nodes: one sends the claim request, the other only shows a tip. It also starts a repeating timer
 * that refreshes the matching foundation activity every 0.1 seconds. A successful claim reply
 * hands the index to the item's `Refresh`. This row's `Refresh` is subscribed to the item's
 * `OnRefresh` and records the id as gained. `OnClose` stops the timer and clears the item's
 * handler.
 */
namespace HotFix_Project.Activity
{
    using UnityEngine;
    using System.Collections.Generic;
    using ProtoMsg;
    using HotFix_Project.Manager;

    [UiBind("Other/Listitem/Notice/ElementActivityCenterFoundationItem")]
    public class ElementActivityCenterFoundationItem : ListitemHandler
    {
        [UiBind("可以领取 节点")]
        private GameObject mCanGet;
        [UiBind("不可领取 节点")]
        private GameObject mCannotGet;
        [UiBind("Icon 蓝色")]
        private UIImage mIconB;
        [UiBind("数量 蓝色")]
        private UIText mNumB;
        [UiBind("Icon 黄色")]
        private UIImage mIconY;
        [UiBind("数量 黄色")]
        private UIText mNumY;
        [UiBind("进度 蓝色")]
        private UIText mProgressNumB;
        [UiBind("进度 黄色")]
        private UIText mProgressNumY;
        [UiBind("领奖 节点")]
        private GameObject mGainReward;
        [UiBind("蓝色领奖 节点")]
        private GameObject mBlueGainReward;
        [UiBind("蓝色 ICON BG")]
        private UIImage mBlueIconBG;

        private ActivityCenterFoundationReward mReward;
        private ActivityCenterFoundationRewardItem mItem;
        /// <summary>
        /// Ids of steps already claimed. The caller's list is held by reference, so ids added here
        /// also appear in the caller's list.
        /// </summary>
        private List<uint> mGainId;
        private int mProgress;

        public void InitData(ActivityCenterFoundationRewardItem item,List<uint> gainId,int progress)
        {
            mItem = item;
            mGainId = gainId;
            mProgress = progress;
            mItem.OnRefresh += Refresh;
            var propData = TableManager.GetPropDataInfo(mItem.data.Reward);
            mIconB.UISet(propData.SIcon, "Props");
            mIconY.UISet(propData.SIcon, "Props");
            mNumB.text = mItem.data.Amount;
            mNumY.text = mItem.data.Amount;
            mProgressNumB.text = mItem.data.Condition;
            mProgressNumY.text = mItem.data.Condition;
            mGainReward.UIOnClick((go) =>
            {
                GameNet.Main.Request(MsgModule.MsgModule_Activity, MsgModule_Activity.MsgId.un_msg_gained_foundation, new Msg_GainedFundation_CS()
                {
                    uiActivityId = (uint)mItem.data.TabID,
                    uiIndex = (uint)mItem.data.ID,
                }, OnGainedFoundationCallback);
            });

            // The tip is chosen from the `progress` argument captured at init, not from
            // `mProgress`.
            mBlueGainReward.UIOnClick((go) =>
            {
                if(progress < item.data.Condition)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Foundation_RewardCanotGain, false);
                }
                else
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Foundation_RewardGained, false);
                }
            });

            // First run after 0.1 seconds, then repeats every 0.1 seconds until `CancelInvoke` in
            // `OnClose`.
            Invoke(FoundationInvoke, 0.1f, 0.1f);

            Refresh();
        }

        /// <summary>
        /// An index of -1 only redraws. Any other index is first recorded as gained.
        /// </summary>
        private void Refresh(int index = -1)
        {
            if (index != -1)
                mGainId.Add((uint)index);

            // Example: with a condition of 100 and progress of 120, "can get" shows and "cannot
            // get" hides. With progress of 80 it is the reverse.
            mCanGet.SetActive(mProgress >= mItem.data.Condition);
            mCannotGet.SetActive(mItem.data.Condition > mProgress);

            // A claimed step overrides the progress result: it shows as not claimable, with a
            // greyed icon and background.
            foreach(var id in mGainId)
            {
                if(mItem.data.ID == id)
                {
                    mCanGet.SetActive(false);
                    mCannotGet.SetActive(true);
                    mIconB.gameObject.UISetGrey();
                    mBlueIconBG.gameObject.UISetGrey();
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes only the first foundation activity whose `TabID` matches this step.
        /// </summary>
        private void FoundationInvoke()
        {
            if (Hf_ActivityManager.Instance.ActivityCenterActivities != null)
            {
                var enumerator = Hf_ActivityManager.Instance.ActivityCenterActivities.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var activity = enumerator.Current.Value;
                    if(activity.Data.ActivityType == (int)ActivityCenterType.Foundation && activity.Data.TabID == mItem.data.TabID)
                    {
                        activity.Refresh();
                        break;
                    }
                }
                enumerator.Dispose();
            }
        }

        private void OnGainedFoundationCallback(ResultCode result, byte[] data)
        {
            if (result != ResultCode.RC_OK) return;
            var msg = GameNet.Deserialize<Msg_GainedFundation_SC>(data);
            // Replies for other activities are ignored.
            if (msg.uiActivityId == mItem.data.TabID)
            {
                mItem.Refresh((int)msg.uiIndex);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            CancelInvoke(FoundationInvoke);
            mItem.OnRefresh = null;
        }
    }
}
