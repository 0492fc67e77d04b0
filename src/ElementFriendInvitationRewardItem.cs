/*
 * Shows one friend-invitation reward tier: condition and reward text from its table row, progress
 * as gained over allowed, and a gained marker. InitData keeps the goods and draws them; RefreshUI
 * can be called again to redraw.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// One friend-invitation reward tier: its condition, its value and how often it was gained.
    /// </summary>
    [UiBind("Other/Listitem/Notice/ElementFriendInvitationRewardItem")]
    public class ElementFriendInvitationRewardItem : ListitemHandler
    {
        [UiBind("条件 文本")]
        UIText mCondition;
        [UiBind("奖励 文本")]
        UIText mReward;
        [UiBind("进度 文本")]
        UIText mProgress;
        [UiBind("已领取 节点")]
        GameObject mGained;

        FriendInvitationGoods mGoods;

        public void InitData(FriendInvitationGoods goods)
        {
            mGoods = goods;
            RefreshUI();
        }

        public void RefreshUI()
        {
            mCondition.text = mGoods.Data.Condition;
            mReward.text = mGoods.Data.Price;
            mProgress.text = string.Format("{0}/{1}", mGoods.gainedNum, mGoods.num);
            // Shown only for a tier with a positive count that is reached: 3/3 shows it, 2/3 and
            // 0/0 do not.
            mGained.SetActive(mGoods.num > 0 && mGoods.gainedNum >= mGoods.num);
        }
    }
}
