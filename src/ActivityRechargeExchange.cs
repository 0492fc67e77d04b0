/*
 * Recharge-exchange activity that holds one exchange-market gift list and two progress-gift
 * trackers. InitData binds the gift list to group 0 and the trackers to groups 3 and 4. OnLoad
 * fills all three from one ExchangeMarket message. Gift pushes go to the gift list, and progress
 * pushes go to both trackers.
 */
using ProtoBuf;
using ProtoMsg;
using System.Linq;

namespace HotFix_Project.Activity
{
    public class ActivityRechargeExchange : BaseActivity
    {
        public ActivityGiftCommon Gift = new ActivityGiftCommon();
        public ActivityProgressGiftCommon topProgress = new ActivityProgressGiftCommon();
        public ActivityProgressGiftCommon downProgress = new ActivityProgressGiftCommon();

        public override void InitData()
        {
            base.InitData();
            this.EntryIcon = Data.EntryIcon;
            Gift.Init(this.ModuleId, this.ActivityId, 0);
            // The two trackers differ only in group id (3 and 4). Both receive the same progress
            // list and the same push data below.
            this.topProgress.Init(this.ModuleId, this.ActivityId, 3);
            this.downProgress.Init(this.ModuleId, this.ActivityId, 4);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            if (activityId != this.ActivityId)
            {
                return;
            }
            var vMsg = GameNet.Deserialize<MsgGameActivity_ExchangeMarket>(oData);
            this.Gift.OnLoadData(vMsg.vecMarket);

            // The shown gifts are sorted by Limit ascending, then by GoodsID. Entries with Limit
            // 0, which the shop element treats as unlimited, therefore come first.
            this.Gift.ShowDatas = this.Gift.ShowDatas.OrderBy(o => o.Data.Limit)
                                                     .ThenBy(o => o.Data.GoodsID).ToList();

            this.topProgress.OnLoadData(vMsg.vecProgress);
            this.downProgress.OnLoadData(vMsg.vecProgress);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            Gift.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);

            topProgress.SetDataFromServerPush(data, groupId);
            downProgress.SetDataFromServerPush(data, groupId);
        }

        public override int GetBonusCount()
        {
            // The activity's bonus count is the sum of both trackers' counts.
            return topProgress.GetBonusCount() + downProgress.GetBonusCount();
        }

    }
}
