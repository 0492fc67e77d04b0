/*
 * Tracks a foundation purchase's progress, purchase state and gained reward ids, and counts
 * reached but ungained rewards; Refresh hands the activity and reward to OnRefresh.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;

namespace HotFix_Project.Activity
{
	public class ActivityCenterFoundationReward
	{
		public List<ActivityCenterFoundationRewardItem> RewardItems =
			new List<ActivityCenterFoundationRewardItem>();

		public List<uint> GainedId = new List<uint>();

		public int TotalCount; // 当前进度
		public bool Bought;
		public long BoughtTimestamp;
		public bool BigRewardGained;
		public Action<ActivityCenterActivity, ActivityCenterFoundationReward> OnRefresh;

		public void Refresh(ActivityCenterActivity activity, ActivityCenterFoundationReward reward)
		{
			if (OnRefresh != null)
			{
				OnRefresh(activity, reward);
			}
		}

		public int GetBonusCount()
		{
			// Example: a TotalCount of 5 against conditions 3, 5 and 8 reaches two items, and one
			// gained id leaves a count of 1.
			var reached = RewardItems.FindAll(r => { return TotalCount >= r.data.Condition; });

			if (reached.Count == 0)
				return 0;
			else
				return reached.Count - GainedId.Count;
		}
	}
}
