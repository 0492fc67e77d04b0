/*
 * Holds one challenge component and two gift components for a PvE activity, and routes server data
 * to them. InitData sets up each component with the module and activity IDs and a group number: 0
 * for the challenge, 1 for the gift and 2 for the exchange. Pushed gift updates are sent to a
 * component by group ID. A full load deserializes one message whose market vector feeds both gift
 * components.
 */
namespace HotFix_Project.Activity
{
    public class ActivityPvE : BaseActivity
    {
        /// <summary>
        /// These group IDs are used both when the components are set up and when pushes are routed,
        /// so a server groupId must equal one of them to reach a component.
        /// </summary>
        public enum ActivityPvEGiftType
        {
            Gift = 1,
            Exchange = 2
        }
        public ActivityChallengeCommon Challenge = new ActivityChallengeCommon();
        public ActivityGiftCommon Exchange = new ActivityGiftCommon();
        public ActivityGiftCommon Gift = new ActivityGiftCommon();
        
        public override void InitData()
        {
            base.InitData();
            // Group 0 matches UpdateChallenge, which always passes 0 to the challenge component.
            Challenge.Init(ModuleId, ActivityId, 0);
            Exchange.Init(ModuleId, ActivityId, (int)ActivityPvEGiftType.Exchange);
            Gift.Init(ModuleId, ActivityId, (int)ActivityPvEGiftType.Gift);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            // A groupId other than 1 or 2 is handled only by the base class.
            switch (groupId)
            {
                case (int)ActivityPvEGiftType.Exchange:
                    Exchange.SetDataFromServerPush(data, groupId);
                    break;
                case (int)ActivityPvEGiftType.Gift:
                    Gift.SetDataFromServerPush(data, groupId);
                    break;
            }
        }

        protected override void UpdateChallenge(byte[] data, int groupId = 0)
        {
            base.UpdateChallenge(data, groupId);
            Challenge.SetDataFromServerPush(data, 0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // OnLoad can receive data for another activity ID, so the payload is deserialized only
            // when the ID matches this activity.
            if (activityId == this.ActivityId)
            {
                var data = GameNet.Deserialize<ProtoMsg.MsgGameActivity_HaloCopy>(oData);
                Challenge.OnLoadData(data.vecCopy);
                // Both gift components get the same vecMarket list and differ only in the group
                // number given at init.
                Exchange.OnLoadData(data.vecMarket);
                Gift.OnLoadData(data.vecMarket);
            }
        }

        public override int GetBonusCount()
        {
            // Gift bonuses are not counted; only challenge and exchange bonuses are added.
            return Challenge.GetBonusCount() + Exchange.GetBonusCount();
        }
    }
}
