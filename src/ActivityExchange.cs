/*
 * Wires the battle exchange activity's two parts, goods and drop progress, into the base activity.
 * InitData sets them up, OnLoad fills them from the activity's load data, and the gift and drop
 * pushes go to them after the base handling.
 */
using ProtoMsg;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 战斗行动 / 荣耀之战 兑换活动: goods bought with the currency the battles drop, and the drop
    /// progress towards the daily limit. Both parts use group 0.
    /// </summary>
    public class ActivityExchange : BaseActivity
    {
        public ActivityGiftCommon Gift = new ActivityGiftCommon();
        public ActivityDropItemCommon DropItem = new ActivityDropItemCommon();

        public override void InitData()
        {
            base.InitData();
            Gift.Init(ModuleId, ActivityId, 0);
            DropItem.Init(ModuleId, ActivityId, 0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // Load data for any other activity id reaches only the base handling, so the parts
            // never parse a foreign message.
            if (activityId == ActivityId)
            {
                var exchange = GameNet.Deserialize<MsgGameActivity_BattleAction>(oData);
                Gift.OnLoadData(exchange.vecMarket);
                DropItem.OnLoadData(exchange.vecDropItem);
            }
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            // The push's own groupId is passed on.
            Gift.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateDropItems(byte[] data, int groupId = 0)
        {
            base.UpdateDropItems(data, groupId);
            DropItem.SetDataFromServerPush(data, groupId);
        }
    }
}
