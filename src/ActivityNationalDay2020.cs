/*
 * Holds the client-side state of a multi-part holiday activity by delegating each feature to a
 * sub-model: sign-in, two exchange shops, recharge, a spending ranking, two purchase shops, battle
 * tasks and a lottery. InitData gives every sub-model the module and activity ids. The plain
 * sub-models also get a group id taken from the enums below. OnLoad then fills all of them from
 * one deserialized snapshot. Later server pushes arrive through the Update* overrides, which pick
 * the target sub-model by the push's group id and ignore ids they do not list. GetBonusCount adds
 * up the claimable counts of all sub-models.
 */
using System;
using ProtoMsg;
using ProtoTable;

namespace HotFix_Project.Activity
{
    // 国庆活动
    public class ActivityNationalDay2020 : BaseActivity
    {
        public ActivitySignCommon Sign = new ActivitySignCommon();          //签到
        public ActivityGiftCommon Exchange = new ActivityGiftCommon();      //兑换商店
        public ActivityGiftCommon Exchange2 = new ActivityGiftCommon();     //兑换商店2
        /// <summary>
        /// Groups three inner sub-models, Mission, Progress and Purchase, which OnLoad and the push
        /// handlers fill separately.
        /// </summary>
        public ActivityNationalDay2020Recharge Recharge = new ActivityNationalDay2020Recharge();     //充值累充
        public ActivityMissionCommon Cost = new ActivityMissionCommon();    //消费TOP
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();  //国庆好礼
        public ActivityPurchaseCommon Purchase2 = new ActivityPurchaseCommon();  //十周年好礼
        public ActivityNationalDay2020Battle Battle = new ActivityNationalDay2020Battle(); //平乱任务        
        /// <summary>
        /// Groups four inner sub-models, Lottery, Progress, Gift and CDReward, which OnLoad fills
        /// from four different vectors.
        /// </summary>
        public ActivityNationalDay2020Lottery Lottery = new ActivityNationalDay2020Lottery(); // 盛世好礼

        // 礼包类别
        public enum NationalDay2020GiftType
        {
            /// <summary>
            /// Later members count up from 1, so Exchange2 is 2 and Lottery is 3; UpdateGifts
            /// switches on these values.
            /// </summary>
            Exchange = 1,           // 兑换商店
            Exchange2,              // 兑换商店2
            Lottery,                // 盛世好礼
        }

        // 任务类别
        public enum NationalDay2020TaskType
        {
            /// <summary>
            /// These are mission group ids, used by InitData for Cost and by UpdateMission for
            /// routing; values 1 to 4 go to Battle's four task lists.
            /// </summary>
            DailyTask=1,          //每日平乱
            ActivityTask=2,       //活动平乱
            DailyTask2=3,         //每日平乱-2
            ActivityTask2=4,      //活动平乱-2
            Recharge=5,           //充值累充
            Cost=6,               //消费TOP   
        }

        //购买内购商店类型
        public enum NationalDayPurchaseType
        {
            /// <summary>
            /// Group 3 shares its name with the lottery, but UpdatePruchase sends it to
            /// Recharge.Purchase.
            /// </summary>
            Purchase=1,          //国庆好礼
            Purchase2=2,         //十周年好礼
            Lottery = 3,         //盛世好礼
        }

        //进度类型
        public enum ProgressType
        {
            /// <summary>
            /// UpdateProgress uses these values to choose between Recharge.Progress and
            /// Lottery.Progress, which OnLoad fills from the same vecProgress.
            /// </summary>
            Recharge=1,          //充值累充
            Lottery=2,           //盛世好礼累充
        }

        public override void InitData()
        {
            base.InitData();
            // Sign is given group 0, while Recharge, Lottery and Battle receive only the module
            // and activity ids.
            Sign.Init(ModuleId, ActivityId, 0);
            Exchange.Init(ModuleId, ActivityId, (int)NationalDay2020GiftType.Exchange);
            Exchange2.Init(ModuleId, ActivityId, (int)NationalDay2020GiftType.Exchange2);
            Recharge.InitData(ModuleId, ActivityId);
            Cost.Init(ModuleId, ActivityId, (int)NationalDay2020TaskType.Cost);
            Purchase.Init(ModuleId, ActivityId, (int)NationalDayPurchaseType.Purchase);
            Purchase2.Init(ModuleId, ActivityId, (int)NationalDayPurchaseType.Purchase2);
            Lottery.InitData(ModuleId, ActivityId);
            Battle.InitData(ModuleId, ActivityId);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);

            // One snapshot fills every sub-model, and several sub-models share a vector:
            // vecMission goes to six, vecMarket and vecPurchase go to three each, and vecProgress
            // goes to two.
            MsgGameActivity_Kshatriya msg = GameNet.Deserialize<MsgGameActivity_Kshatriya>(oData);
            Sign.OnLoadData(msg.vecSign);
            Exchange.OnLoadData(msg.vecMarket);
            Exchange2.OnLoadData(msg.vecMarket);
            Recharge.Mission.OnLoadData(msg.vecMission);
            Recharge.Progress.OnLoadData(msg.vecProgress);
            Cost.OnLoadData(msg.vecMission);
            Purchase.OnLoadData(msg.vecPurchase);
            Purchase2.OnLoadData(msg.vecPurchase);
            Battle.DailyTask.OnLoadData(msg.vecMission);
            Battle.ActivityTask.OnLoadData(msg.vecMission);
            Battle.DailyTask2.OnLoadData(msg.vecMission);
            Battle.ActivityTask2.OnLoadData(msg.vecMission);
            Lottery.Lottery.OnLoadData(msg.vecLottery);
            Lottery.Progress.OnLoadData(msg.vecProgress);
            Lottery.Gift.OnLoadData(msg.vecMarket);
            Recharge.Purchase.OnLoadData(msg.vecPurchase);
            // vecDispatch feeds only the lottery's CDReward; UpdateDispatch handles its later
            // pushes.
            Lottery.CDReward.OnLoadData(msg.vecDispatch);
        }

        protected override void UpdateDispatch(byte[] data, int groupId = 0)
        {
            base.UpdateDispatch(data, groupId);
            // The push is passed on with group 0 whatever groupId arrived, since CDReward is the
            // only dispatch target here.
            Lottery.CDReward.SetDataFromServerPush(data, 0);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);
            // Example: a push with groupId 2 updates Lottery.Progress. Any id other than 1 or 2
            // matches no case, so only the base handler sees it.
            switch ((ProgressType)groupId)
            {
                case ProgressType.Recharge:
                    Recharge.Progress.SetDataFromServerPush(data, groupId);
                    break;
                case ProgressType.Lottery:
                    Lottery.Progress.SetDataFromServerPush(data, groupId);
                    break;
            }
        }

        protected override void UpdateSign(byte[] data, int groupId = 0)
        {
            base.UpdateSign(data, groupId);
            // As with dispatch and lottery pushes, the incoming groupId is ignored and 0 is passed
            // on.
            Sign.SetDataFromServerPush(data, 0);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            // Group 3 goes to Lottery.Gift, which OnLoad also fills from vecMarket alongside the
            // two shops.
            switch ((NationalDay2020GiftType)groupId)
            {
                case NationalDay2020GiftType.Exchange:
                    Exchange.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDay2020GiftType.Exchange2:
                    Exchange2.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDay2020GiftType.Lottery:
                    Lottery.Gift.SetDataFromServerPush(data, groupId);
                    break;
            }
        }

        protected override void UpdateMission(byte[] data, int groupId = 0)
        {
            base.UpdateMission(data, groupId);
            // Example: groupId 3 is DailyTask2 and reaches Battle.DailyTask2, while 5 and 6 go to
            // Recharge.Mission and Cost. Ids outside 1 to 6 update nothing here.
            switch ((NationalDay2020TaskType)groupId)
            {
                case NationalDay2020TaskType.DailyTask:
                    Battle.DailyTask.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDay2020TaskType.ActivityTask:
                    Battle.ActivityTask.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDay2020TaskType.Recharge:
                    Recharge.Mission.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDay2020TaskType.Cost:
                    Cost.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDay2020TaskType.DailyTask2:
                    Battle.DailyTask2.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDay2020TaskType.ActivityTask2:
                    Battle.ActivityTask2.SetDataFromServerPush(data, groupId);
                    break;
                
            }
        }

        protected override void UpdatePruchase(byte[] data, int groupId = 0)
        {
            base.UpdatePruchase(data, groupId);
            // groupId 3 updates Recharge.Purchase, the same sub-model OnLoad fills from
            // vecPurchase.
            switch ((NationalDayPurchaseType)groupId)
            {
                case NationalDayPurchaseType.Purchase:
                    Purchase.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDayPurchaseType.Purchase2:
                    Purchase2.SetDataFromServerPush(data, groupId);
                    break;
                case NationalDayPurchaseType.Lottery:
                    Recharge.Purchase.SetDataFromServerPush(data, groupId);
                    break;
            }
        }

        protected override void UpdateLottery(byte[] data, int groupId = 0)
        {
            base.UpdateLottery(data, groupId);
            // Lottery.Lottery receives group 0 regardless of the push's groupId.
            Lottery.Lottery.SetDataFromServerPush(data, 0);
        }

        /// <summary>
        /// The claimable counts of each sub-model, Exchange2 and Purchase2 included, are summed here.
        /// </summary>
        public override int GetBonusCount()
        {
            return Sign.GetBonusCount()
                + Exchange.GetBonusCount()
                + Exchange2.GetBonusCount()
                + Recharge.GetBonusCount()
                + Cost.GetBonusCount()
                + Purchase.GetBonusCount()
                + Purchase2.GetBonusCount()
                + Battle.GetBonusCount()
                + Lottery.GetBonusCount();
        }

    }

}
