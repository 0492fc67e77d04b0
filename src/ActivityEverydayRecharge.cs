/*
 * Runs a daily-recharge activity as two parts: a mission list and a progress gift track, both tied
 * to this activity's module and activity ids. InitData sets up both parts. OnLoad then fills them
 * from one DailyRecharge1 message. Later server pushes for missions or progress go to the matching
 * part, and the bonus count adds the two parts together.
 */
namespace HotFix_Project.Activity
{
    public class ActivityEverydayRecharge : BaseActivity
    {
        public ActivityMissionCommon Mission = new ActivityMissionCommon();
        public ActivityProgressGiftCommon Progress = new ActivityProgressGiftCommon();

        public override void InitData()
        {
            base.InitData();
            EntryIcon = Data.EntryIcon;
            Progress.Init(ModuleId, ActivityId, 0);
            Mission.Init(ModuleId, ActivityId, 0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // Loads for another activity id get only the base handling, because the payload is
            // parsed as DailyRecharge1 only when it belongs to this activity.
            if (activityId == ActivityId)
            {
                var data = GameNet.Deserialize<ProtoMsg.MsgGameActivity_DailyRecharge1>(oData);
                Mission.OnLoadData(data.vecMission);
                Progress.OnLoadData(data.vecProgress);
            }
        }

        protected override void UpdateMission(byte[] data, int groupId = 0)
        {
            base.UpdateMission(data, groupId);
            Mission.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);
            Progress.SetDataFromServerPush(data, groupId);
        }

        public override int GetBonusCount()
        {
            return Mission.GetBonusCount() + Progress.GetBonusCount();
        }

        internal void OnLoad(ProtoMsg.MsgGameActivity_DiscountMarket data)
        {

        }
    }
}
