/*
 * Challenge entry tile that shows the recommended power from its data. Refresh disables the
 * challenge button once the stage is marked passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Activity
{
    public abstract class BaseElementChallenge : BaseElement
    {
        /// <summary>
        /// Values run from 1 to 4, so a default 0 matches no member.
        /// </summary>
        protected enum Difficulty
        {
            Easy = 1,
            Common = 2,
            Moderate = 3,
            Extremely = 4
        }

        [UiBind("推荐战力")] protected UIText Battle;
        [UiBind("挑战按钮")] protected UIBtn BtnChallenge;

        protected ActivityChallengeCommonData mData;
        protected List<int> mRewards = new List<int>();
        protected List<int> mCounts = new List<int>();

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);
            mData = mFunctionData as ActivityChallengeCommonData;

            Battle.text = mData.Data.Battle;
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            BtnChallenge.IsValid = !mData.Passed;
        }
    }
}
