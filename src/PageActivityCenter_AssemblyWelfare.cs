/*
 * Shows the assembly-welfare progress page: the activity time, a rule button, the banner, a row of
 * reward items, and a fill bar, with the current progress also drawn one digit per text slot.
 * InitAssemblyWelfare reads the activity from the manager and sets up every reward item with its
 * data, the gain callback and the progress. It then registers an OnRefresh handler that refreshes
 * those items and the bar. OnClose removes that handler again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
	public class PageActivityCenter_AssemblyWelfare : ListitemHandler
    {
        [UiBindAttribute("时间")]
        private UIText mTime;
        [UiBindAttribute("规则")]
        private UIBtn mRuleBtn;
        [UiBindAttribute("集结人数")]
        private UIText[] mPlayNumTxt;
        [UiBindAttribute("banner图")]
        private UIImage mBannerImg;
        [UiBindAttribute("活动奖励")]
        private UnitAssemblyWelfareItem[] mWelfares;
        [UiBindAttribute("奖励进度")]
        private UIImage mRewardImg;
        [UiBindAttribute("进度节点")]
        private RectTransform[] mProgressNodes;

        private ActivityCenterAssemblyWelfare mActivity = null;
        private RectTransform mRewardRTF;

	    public void InitAssemblyWelfare()
	    {
		    mActivity = Hf_ActivityManager.Instance.AssemblyWelfare;

			if (mActivity == null)
				return;

			mTime.text = ActivityUtils.GetActivityTime(mActivity.Time);
			mRuleBtn.OnClick = ShowActivityRule;

			mBannerImg.UISet(mActivity.Progress.MainData.Banner);

			mRewardRTF = mRewardImg.GetComponent<RectTransform>();

			for (int i = 0; i < mWelfares.Length; i++)
				mWelfares[i].InitData(mActivity.Progress.Datas[i], mActivity.Progress.GainReward, mActivity.Progress.Progress);

			Refresh();

			Hf_ActivityManager.Instance.AssemblyWelfare.OnRefresh = () => {

				for (int i = 0; i < mWelfares.Length; i++)
				{
					mWelfares[i].Refresh(mActivity.Progress.Progress);
				}
				Refresh();
			};
	    }

		private void ShowActivityRule(UIBtn btn)
		{
			GameUi.Instance.CreatePanel<PageCommonTip>(new PageCommonTip.TipData { Title = TEXT.Activity_Tips_Detalis, Content = TEXT.Get(mActivity.Data.Rule) });
		}

		private void Refresh()
		{
			// Progress is zero-padded on the left and, if too long, cut to its last digits: with
			// five slots, 123 shows as 00123 and 1234567 as 34567.
			var digits = mActivity.Progress.Progress.ToString();

			if (digits.Length > mPlayNumTxt.Length)
				digits = digits.Substring(digits.Length - mPlayNumTxt.Length);

			int padding = mPlayNumTxt.Length - digits.Length;

			var chars = digits.ToCharArray();

			for (int i = 0; i < mPlayNumTxt.Length; i++)
			{
				if (i < padding)
					mPlayNumTxt[i].text = "0";
				else
					mPlayNumTxt[i].text = chars[i - padding];
			}

			if (mActivity.Progress.Progress == 0)
				mRewardImg.fillAmount = 0;
			else if (mActivity.Progress.Progress >= mActivity.Progress.Datas[mActivity.Progress.Datas.Count - 1].Data.Progress)
			{
				// Once progress passes the last threshold, the bar is full only after that reward
				// is gained; until then it stops at the last node's x.
				if (mActivity.Progress.Datas[mActivity.Progress.Datas.Count - 1].Gained)
					mRewardImg.fillAmount = 1;
				else
					mRewardImg.fillAmount = mProgressNodes[mProgressNodes.Length - 1].anchoredPosition.x / mRewardRTF.sizeDelta.x;
			}
			else
			{
				for (int i = 0; i < mActivity.Progress.Datas.Count; i++)
				{
					if (mActivity.Progress.Progress < mActivity.Progress.Datas[i].Data.Progress)
					{
						// Within segment i the fill is interpolated between node i-1 (or 0) and
						// node i. For example, nodes at x 0 and 200 with thresholds 0 and 100 and
						// progress 25 give fillX 50, which is then divided by the bar width.
						var start = i == 0 ? 0 : mProgressNodes[i - 1].anchoredPosition.x;

						int startProgress = i == 0 ? 0 : mActivity.Progress.Datas[i - 1].Data.Progress;

						var fillX = (mProgressNodes[i].anchoredPosition.x - start) * ((mActivity.Progress.Progress - startProgress) / (float)(mActivity.Progress.Datas[i].Data.Progress - startProgress)) + start;

						mRewardImg.fillAmount = fillX / mRewardRTF.sizeDelta.x;
                        break;
					}
				}
			}
		}

		protected override void OnClose()
		{
			if (Hf_ActivityManager.Instance.AssemblyWelfare != null)
				Hf_ActivityManager.Instance.AssemblyWelfare.OnRefresh = null;
		}
    }
}
