/*
 * Drives a challenge-copy activity whose challenges live in one shared challenge component.
 * InitData builds the challenge list for the current module and activity id. OnLoad fills that
 * list from a deserialized copy message when the id matches, and server pushes are forwarded to
 * it. HasNextMainData can move the whole activity onto a following stage. GetBonusCount adds up,
 * over every challenge list, the runs the player could start right now.
 */
using ProtoMsg;
using System;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
	public class ActivityCenterChallengeCopy : BaseActivity
    {
        public ActivityChallengeCommon Challenge = new ActivityChallengeCommon();

		public override void InitData()
		{
			base.InitData();

			Challenge.InitChallenges(ModuleId, ActivityId);
		}

		internal override void OnLoad(byte[] oData, int activityId)
		{
			base.OnLoad(oData, activityId);

			if (activityId == ActivityId)
			{
				var msg = GameNet.Deserialize<MsgGameActivity_LotteryCopy>(oData);

				Challenge.OnLoadDatas(msg.vecCopy);
			}
		}

		public bool HasNextMainData()
		{
			var nextChallenge = Challenge.GetNextMainData();

			if (nextChallenge != null)
			{
				// Switches this activity to the next stage's activity id, its challenges and its
				// time, as a side effect of the check; it is kept only when that stage has a valid
				// time entry.
				ActivityId = nextChallenge.ActivityID;
				Challenge.InitChallenges(ModuleId, ActivityId);
				var time = Hf_ActivityManager.Instance.GetCommonTimeList()?.Find(t => t.uiModuleID == ModuleId && t.uiActivityID == ActivityId && ActivityUtils.IsValidActivity(t));
				if (time != null)
				{
					Time = time;
					return true;
				}
			}

			return false;
		}

		protected override void UpdateChallenge(byte[] data, int groupId = 0)
		{
			base.UpdateChallenge(data, groupId);
			Challenge.SetDataFromServerPush(data, groupId);
		}

		public override int GetBonusCount()
		{
			int count = 0;

			long nowTime = PlayerManager.Instance.CurServerSecond;

			foreach (var datas in Challenge.DatasDic.Values)
			{
				int copyCount = 0;

				datas.ForEach(item =>
				{
					// ItemID has the form "id#cost", and the runs affordable from stock use
					// integer division: 25 items held at a cost of 10 give 2.
					var items = item.Data.ItemID.Split('#');
					if (!string.IsNullOrEmpty(item.Data.ItemID))
						copyCount += (int)ItemManager.Instance.GetItemCount(int.Parse(items[0])) / int.Parse(items[1]);

					// A non-zero free count adds those free runs. Otherwise one free run is
					// counted once the group's cooldown, start time plus FreeTime, has passed.
					if (item.FreeCount != 0)
						copyCount += (int)item.FreeCount;
					else
					{
						var mainData = Challenge.MainDataList.Find(main => main.GroupID == item.GroupId);

						if (mainData != null && item.CopyFreeStartTime > 0 && nowTime >= item.CopyFreeStartTime + mainData.FreeTime)
						{
							copyCount++;
						}
					}
				});

				count += copyCount;
			}

			return count;
		}

		public int GetSubBonusCount(string copy)
		{
			return Challenge.GetCopyBonusCount(copy);
		}
	}
}
