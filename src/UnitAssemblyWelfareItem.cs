/*
 * Displays one progress-gift reward: its threshold, its reward item, and its gained or claimable
 * state. Thresholds above 10000 are shown in units of ten thousand through a format text. Refresh
 * recomputes the backgrounds, the gained mark and the mask from the progress passed in. The item
 * becomes clickable only when the threshold is reached and the reward is not yet gained; a click
 * sends the threshold to the gain action.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System;
using UnityEngine;

namespace HotFix_Project.Activity
{
	public class UnitAssemblyWelfareItem : BaseElement
	{
        [UiBindAttribute("可领已领上部背景")]
        private GameObject mTopGainBg;

        [UiBindAttribute("可领下部背景")]
        private GameObject mDownGainBg;

		[UiBindAttribute("领取条件")]
		private UIText mConditionTxt;

        [UiBindAttribute("已领取")]
        private GameObject mGained;

        [UiBindAttribute("奖励")]
        private ItemPvEAutoFight mReward;

        [UiBindAttribute("领取遮罩")]
        private GameObject mGainMask;

        private ActivityProgressGiftCommonData mActivity;
        private uint progress;

		private Action<int, Action, Action> GainAction = null;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);

			mActivity = (ActivityProgressGiftCommonData)data;
			GainAction = action;

			mConditionTxt.text = mActivity.Data.Progress > 10000 ? string.Format(TEXT.Activity_Welfare_Condition1, 
				   mActivity.Data.Progress / 10000) : 
				   mActivity.Data.Progress.ToString();

			var reward = ActivityUtils.Split(mActivity.Data.Reward, '#');
			mReward.InitData(reward[0], reward[1]);

			// param must be a boxed uint, or the cast throws.
			progress = (uint)param;

			Refresh(param);
        }

		public override void Refresh(object param = null)
		{
			base.Refresh(param);

			progress = (uint)param;
			
			mTopGainBg.SetActive(mActivity.Gained || progress >= mActivity.Data.Progress);
			mDownGainBg.SetActive(progress >= mActivity.Data.Progress);

			mGained.SetActive(mActivity.Gained);

			// A gained reward clears the click handler, so later clicks on this item do nothing.
			if (mActivity.Gained)
				gameObject.UIOnClick(null);

			if (progress >= mActivity.Data.Progress && !mActivity.Gained)
			{
				mGainMask.SetActive(true);

				gameObject.UIOnClick((btn) => {
					if (Hf_ActivityManager.Instance.AssemblyWelfare != null)
						GainAction(mActivity.Data.Progress, null, null);
				});
			}
			else
				mGainMask.SetActive(false);
		}
	}
}
