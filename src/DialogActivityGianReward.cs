/*
 * Reward dialog that shows the rewards from ActivityGainRewardData in batches of up to six, taking
 * each batch off the front of the shared list. Each close click moves to the next batch. The
 * dialog closes only when no items are left.
 */
using System.Collections.Generic;
using ProtoMsg;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/DialogActivityGianReward")]
    public class DialogActivityGianReward : BaseActivityWidget
    {
        [UiBind("标题 背景")] public UIImage mTitleBg;
        [UiBind("奖励 挂点")] GameObject mContent;

        private const int OnceShowRewardNum = 6;
        
        private ActivityGainRewardData mData;
        private List<Item> mList = new List<Item>();
      
        /// <summary>
        /// Replaces the base OnStart without calling it, so the close node has only this handler.
        /// </summary>
        protected override void OnStart()
        {
            mClose.UIOnClick(btn =>
            {
                if (!ShowNextReward())
                {
                    Close();
                }
            });
            mData = mParam as ActivityGainRewardData;
            
            mBg.UISet(mData.BgUrl,"AD");
            mTitleBg.UISet(mData.TitleBgUrl,"AD");
            
            ShowNextReward();
        }

        private bool ShowNextReward()
        {
            if (Items.Count > 0)
            {
                Items.RemoveAll(i =>
                {
                    i.Close();
                    return true;
                });
            }
            
            mList.Clear();
            // For example, 14 items give batches of 6, 6 and 2. The fourth click finds none,
            // returns false and closes the dialog.
            var count = mData.Items.Count > OnceShowRewardNum ? OnceShowRewardNum : mData.Items.Count;
            for (var i = 0; i < count; ++i)
            {
                mList.Add(mData.Items[0]);
                mData.Items.RemoveAt(0);
            }
            return mList.Count > 0;
        }
    }
}
