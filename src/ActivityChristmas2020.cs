/*
 * Gathers the sign-in, daily and accumulated missions, purchase, three pass progress tracks,
 * challenge, gift and rank components of one activity. InitData sets each one up with the
 * activity's module and activity ids plus a group number. OnLoad fills them from a single
 * deserialized load message, and later server pushes go to the matching component. When one
 * component type has several instances, the pushed groupId is compared against each instance's
 * GroupId to pick the target. GetBonusCount adds up their pending rewards for the entry badge.
 */
using ProtoMsg;

namespace HotFix_Project.Activity
{
    public class ActivityChristmas2020 : BaseActivity
    {
        public ActivityMissionCommon EveryDayMission = new ActivityMissionCommon();
        public ActivityMissionCommon AccumulationMission = new ActivityMissionCommon();
        public ActivitySignCommon Sign = new ActivitySignCommon();
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();
        public ActivityProgressGiftCommon PassProgress1 = new ActivityProgressGiftCommon();
        public ActivityProgressGiftCommon PassProgress2 = new ActivityProgressGiftCommon();
        public ActivityProgressGiftCommon PassProgress3 = new ActivityProgressGiftCommon();
        public ActivityChallengeCommon Challenge = new ActivityChallengeCommon();
        public ActivityGiftCommon Gift = new ActivityGiftCommon();
        public ActivityRankItemCommon Rank = new ActivityRankItemCommon();

        public override void InitData()
        {
            base.InitData();

            EntryIcon = Data.EntryIcon;
            // Sign, Purchase, Challenge, Gift and Rank get 0 as the third argument. The pass
            // tracks get 1, 2 and 3 and the two mission lists get 1 and 2, so instances of the
            // same component type carry distinct values.
            Sign.Init(ModuleId, ActivityId, 0);
            Purchase.Init(ModuleId, ActivityId, 0);
            PassProgress1.Init(ModuleId, ActivityId, 1);
            PassProgress2.Init(ModuleId, ActivityId, 2);
            PassProgress3.Init(ModuleId, ActivityId, 3);
            EveryDayMission.Init(ModuleId, ActivityId, 1);
            AccumulationMission.Init(ModuleId, ActivityId, 2);
            Challenge.Init(ModuleId, ActivityId, 0);
            Gift.Init(ModuleId, ActivityId, 0);
            Rank.Init(ModuleId, ActivityId, 0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // The base class sees every load, but the payload is only deserialized as this
            // activity's message when the id matches ActivityId.
            if (activityId == ActivityId)
            {
                MsgGameActivity_AegisGundam rsp = GameNet.Deserialize<MsgGameActivity_AegisGundam>(oData);

                Sign.OnLoadData(rsp.vecSign);
                // Both mission components are handed the same full vecMission list, just as all
                // three pass tracks get the same vecProgress list. Rank is initialised but
                // receives nothing here.
                EveryDayMission.OnLoadData(rsp.vecMission);
                AccumulationMission.OnLoadData(rsp.vecMission);
                Purchase.OnLoadData(rsp.vecPurchase);
                PassProgress1.OnLoadData(rsp.vecProgress);
                PassProgress2.OnLoadData(rsp.vecProgress);
                PassProgress3.OnLoadData(rsp.vecProgress);
                Challenge.OnLoadData(rsp.vecCopy);
                Gift.OnLoadData(rsp.vecMarket);
            }
        }

        protected override void UpdateMission(byte[] data, int groupId = 0)
        {
            base.UpdateMission(data, groupId);
            // Any mission push whose group is not EveryDayMission's goes to AccumulationMission.
            // For example, group 2 or an unexpected group 7 both land there.
            if (groupId == EveryDayMission.GroupId) EveryDayMission.SetDataFromServerPush(data, groupId);
            else AccumulationMission.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateSign(byte[] data, int groupId = 0)
        {
            base.UpdateSign(data, groupId);
            // Sign is always given group 0, whatever groupId was pushed.
            Sign.SetDataFromServerPush(data, 0);
        }

        protected override void UpdatePruchase(byte[] data, int groupId = 0)
        {
            base.UpdatePruchase(data, groupId);
            Purchase.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);
            // Unlike missions, a progress push that matches none of the three tracks' GroupId is
            // dropped.
            if (groupId == PassProgress1.GroupId) PassProgress1.SetDataFromServerPush(data, groupId);
            else if (groupId == PassProgress2.GroupId) PassProgress2.SetDataFromServerPush(data, groupId);
            else if (groupId == PassProgress3.GroupId) PassProgress3.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateChallenge(byte[] data, int groupId = 0)
        {
            base.UpdateChallenge(data, groupId);
            Challenge.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            Gift.SetDataFromServerPush(data, groupId);
        }

        public override int GetBonusCount()
        {
            // Pass rewards only count once the first purchase entry has a nonzero GainedCount, so
            // Purchase.Datas must hold at least one entry. Example: sign 1, daily 2, accumulated
            // 0, passes 3+0+1 gives 3 before the purchase and 7 after.
            return Sign.GetBonusCount()
                + EveryDayMission.GetShowDatasBonusCount() + AccumulationMission.GetBonusCount()
                + (Purchase.Datas[0].GainedCount == 0 ? 0 : (PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount() + PassProgress3.GetBonusCount()));
        }
    }
}
