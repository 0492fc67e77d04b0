/*
 * Wraps a progress-gift activity around one shared progress component. InitData sets the entry
 * icon, then initialises and sorts the progress entries. OnLoad fills them from the deserialized
 * progress list only when the loaded id matches this activity. Server pushes and the bonus count
 * go straight to the component.
 */
using System;

namespace HotFix_Project.Activity
{
	public class ActivityCenterAssemblyWelfare : BaseActivity
    {
        public ActivityProgressGiftCommon Progress = new ActivityProgressGiftCommon();

		public override void InitData()
		{
			base.InitData();

			EntryIcon = Data.EntryIcon;

			Progress.Init(ModuleId, ActivityId);
			Progress.SortProgress();
		}

		internal override void OnLoad(byte[] oData, int activityId)
		{
			base.OnLoad(oData, activityId);

			if (activityId == ActivityId)
			{
				var msg = GameNet.Deserialize<ProtoMsg.MsgGameActivity_CommonBonus>(oData);

				Progress.OnLoadData(msg.vecProgress);
			}
		}

		protected override void UpdateProgress(byte[] data, int groupId = 0)
		{
			base.UpdateProgress(data, groupId);
			Progress.SetDataFromServerPush(data, groupId);
		}

		public override int GetBonusCount()
		{
			return Progress.GetBonusCount();
		}
    }
}
