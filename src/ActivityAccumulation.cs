/*
 * Holds one accumulation-style activity's three parts (missions, progress gifts and a purchase)
 * and routes server data into them. InitData sets each part up with this activity's module and id.
 * OnLoad fills all three from one deserialized message, and each push handler forwards its data
 * after the base class has seen it. The bonus count for the activity comes from missions and
 * progress only.
 */
using ProtoMsg;

namespace HotFix_Project.Activity
{
    /// <summary> 通用的积累型活动 </summary>
    public class ActivityAccumulation : BaseActivity
    {
        public ActivityMissionCommon Mission = new ActivityMissionCommon();
        public ActivityProgressGiftCommon Progress = new ActivityProgressGiftCommon();
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();

        public override void InitData()
        {
            base.InitData();
            EntryIcon = Data.EntryIcon;

            // The third argument is 1 for missions and 0 for the other two parts. InitData must
            // run before OnLoad so each part already holds its ids.
            Mission.Init(ModuleId, ActivityId, 1);
            Progress.Init(ModuleId, ActivityId, 0);
            Purchase.Init(ModuleId, ActivityId, 0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // OnLoad can receive data for another activity id, and only a matching id is
            // deserialized here.
            if (activityId == ActivityId)
            {
                var accumulation = GameNet.Deserialize<MsgGameActivity_DailyRecharge2>(oData);
                Mission.OnLoadData(accumulation.vecMission);
                Progress.OnLoadData(accumulation.vecProgress);
                Purchase.OnLoadData(accumulation.vecPurchase);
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

        protected override void UpdatePruchase(byte[] data, int groupId = 0)
        {
            base.UpdatePruchase(data, groupId);
            Purchase.SetDataFromServerPush(data, groupId);
        }

        public override int GetBonusCount()
        {
            // Purchase adds nothing to the count: for example, 2 claimable missions plus 1
            // progress reward gives 3.
            return Mission.GetBonusCount() + Progress.GetBonusCount();
        }
    }
}
