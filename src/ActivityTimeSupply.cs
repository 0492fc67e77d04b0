/*
 * Activity model that pairs a discount-market gift list with a progress-reward track under one
 * module and activity id. InitData binds both helpers to those ids, OnLoad hands each helper its
 * part of the deserialized market message, server pushes are routed to the matching helper, and
 * the red-dot count is the sum of both.
 */
using ProtoMsg;

namespace HotFix_Project.Activity
{
    public class ActivityTimeSupply : BaseActivity
    {
        public ActivityGiftCommon Gift = new ActivityGiftCommon();
        public ActivityProgressGiftCommon Progress = new ActivityProgressGiftCommon();

        public override void InitData()
        {
            base.InitData();
            EntryIcon = Data.EntryIcon;
            Gift.Init(ModuleId, ActivityId);
            Progress.Init(ModuleId, ActivityId);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // OnLoad can be called with payloads for other activity ids; only a matching id is
            // parsed as a discount-market message.
            if (activityId == ActivityId)
            {
                var data = GameNet.Deserialize<MsgGameActivity_DiscountMarket>(oData);
                Gift.OnLoadData(data.vecMarket);
                Progress.OnLoadData(data.vecProgress);
            }
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            Gift.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);
            Progress.SetDataFromServerPush(data, groupId);
        }

        public override int GetBonusCount()
        {
            // Example: 2 gift bonuses and 1 progress bonus give a count of 3.
            return Gift.GetBonusCount() + Progress.GetBonusCount();
        }
    }
}
