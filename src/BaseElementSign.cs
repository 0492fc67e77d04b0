/*
 * Daily sign-in tile: InitData parses its rewards and labels the day. When a callback is given,
 * the sign button requests that day. Refresh with the current day shows the button only on the
 * matching tile while it is unsigned, and shows the signed mark once signed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Activity
{
    public abstract class BaseElementSign : BaseElement
    {
        [UiBind("签到按钮")] protected GameObject BtnSign;
        [UiBind("签到天数文本")] protected UIText TxtDay;
        [UiBind("已签到")] protected GameObject Signed;
        
        protected ActivitySignCommonData mData;
        protected List<int> mRewards = new List<int>();
        protected List<int> mCounts = new List<int>();

        public override void InitData(BaseActivityFunctionData data,
            Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);

            mData = mFunctionData as ActivitySignCommonData;
            
            // Without a callback the button gets no click handler, so the tile is display only.
            if (action != null)
            {
                BtnSign.UIOnClick(btn =>
                {
                    if (!mData.Signed)
                    {
                        action.Invoke(mData.Data.LoginTime, null, null);
                    }
                });
            }
            mRewards.Clear();
            mCounts.Clear();
            string[] rewardSplits = mData.Data.Reward.Split('|');
            for (var k = 0; k < rewardSplits.Length; k++)
            {
                var split = ActivityUtils.Split(rewardSplits[k], '#');
                mRewards.Add(split[0]);
                mCounts.Add(split[1]);
            }
            
            TxtDay.text = string.Format(TEXT.Activity_Sign_Day, mData.Data.LoginTime);
        }

        public override void Refresh(int curDay, object param = null)
        {
            base.Refresh(curDay, param);
            // For example, LoginTime 3 with curDay 3 and not signed shows the button. On day 4 the
            // same tile hides it, even if it was never signed.
            BtnSign.SetActive(mData.Data.LoginTime == curDay && !mData.Signed);
            Signed.SetActive(mData.Signed);
        }
    }
}
