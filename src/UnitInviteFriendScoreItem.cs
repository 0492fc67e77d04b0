/*
 * Shows one score-reward tier: its threshold, its reward icons and a claim button that becomes
 * valid once the given progress reaches the threshold. InitData stores the claim callback and
 * passes its param straight to Refresh.
 */
using UnityEngine;
using System;
using ProtoMsg;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/InviteFriend/UnitInviteFriendScoreItem")]
    public class UnitInviteFriendScoreItem : BaseElement
    {
        [UiBind("积分 文本")]
        UIText mScoreTxt;
        [UiBind("奖励容器 节点")]
        GameObject mRewardContainer;
        [UiBind("奖励道具 节点")]
        ItemPvEAutoFight mRewardItem;
        [UiBind("已领取 节点")]
        protected GameObject mGained;              //已领取 
        [UiBind("领取 按钮")]
        protected UIBtn mGainBtn;                  //领取按钮

        Action<int, Action, Action> mGainAct = null;

        public override void InitData(BaseActivityFunctionData data, Action<int,Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);

            mScoreTxt.text = ((mFunctionData as ActivityProgressGiftCommonData).Data.Progress).ToString();
            mGainAct = action;

            // The first '|' entry fills the template icon, and each later entry gets a freshly
            // cloned icon.
            string[] rewards = (mFunctionData as ActivityProgressGiftCommonData).Data.Reward.Split('|');    //先分割其他奖励
            for (int i = 0; i < rewards.Length; ++i)
            {
                int[] reward = ActivityUtils.Split(rewards[i], '#');
                if (i == 0)
                    mRewardItem.InitData(reward[0], reward[1]);
                else
                {
                    var item = CloneListitem<ItemPvEAutoFight>(mRewardItem, mRewardContainer);
                    item.InitData(reward[0], reward[1]);
                }
            }

            Refresh(param);
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);

            // param must be a boxed uint holding the current progress; null or any other boxed
            // type throws on this unboxing.
            uint progress = (uint)param;
            if ((mFunctionData as ActivityProgressGiftCommonData).Gained)
            {
                mGained.SetActive(true);
                mGainBtn.gameObject.SetActive(false);
            }
            else
            {
                mGained.SetActive(false);
                // Example: progress 120 against a threshold of 100 makes the button valid, and a
                // click passes the threshold 100 to the callback; progress 80 leaves the button
                // invalid.
                if (progress >= (mFunctionData as ActivityProgressGiftCommonData).Data.Progress)
                {
                    mGainBtn.IsValid = true;
                    mGainBtn.OnClick = btn => mGainAct?.Invoke((mFunctionData as ActivityProgressGiftCommonData).Data.Progress, null, null);
                }
                else
                    mGainBtn.IsValid = false;
            }
        }

    }
}
