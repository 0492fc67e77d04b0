/*
 * Runs a limited-time gift-bag activity made of a gift part and a purchase part, both set up with
 * this activity's module and activity ids. The first server payload for this activity is decoded
 * once and split between the two parts. Later server pushes go to whichever part they concern. The
 * badge count adds both parts.
 */
namespace HotFix_Project.Activity
{
    public class ActivityTimeGiftBag : BaseActivity
    {
        public enum ActivityType
        {
            Activity1 = 1,
            Activity2 = 2,
        }
        public ActivityGiftCommon Gift = new ActivityGiftCommon();
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();
        public override void InitData()
        {
            base.InitData();
            EntryIcon = Data.EntryIcon;
            Gift.Init(ModuleId, ActivityId);
            Purchase.Init(ModuleId, ActivityId);
        }
        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // The base class handles every payload first; after that, payloads for any other
            // activity id are ignored here.
            if (activityId != ActivityId) return;
            var msg = GameNet.Deserialize<ProtoMsg.MsgGameActivity_LimitMarket>(oData);
            Gift.OnLoadData(msg.vecMarket);
            Purchase.OnLoadData(msg.vecPurchase);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            Gift.SetDataFromServerPush(data, groupId);
        }
        protected override void UpdatePruchase(byte[] data, int groupId = 0)
        {
            base.UpdatePruchase(data, groupId);
            Purchase.SetDataFromServerPush(data, groupId);
        }

        public override int GetBonusCount()
        {
            return Gift.GetBonusCount() + Purchase.GetBonusCount();
        }
    }
}
