/*
 * Runs an activity made only of a challenge copy and a gift market. InitData sets both up with
 * group 0, OnLoad fills them from this activity's deserialized copy message, and challenge and
 * gift pushes are forwarded to them unchanged.
 */
using ProtoMsg;

namespace HotFix_Project.Activity
{
    public class ActivityCommonPVECopy : BaseActivity
    {
        public ActivityChallengeCommon Challenge = new ActivityChallengeCommon();
        public ActivityGiftCommon Gift = new ActivityGiftCommon();

        public override void InitData()
        {
            base.InitData();

            Challenge.Init(ModuleId, ActivityId, 0);
            Gift.Init(ModuleId, ActivityId, 0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // Loads for other activity ids reach only the base class.
            if (activityId == ActivityId)
            {
                MsgGameActivity_CommonCopy rsp = GameNet.Deserialize<MsgGameActivity_CommonCopy>(oData);

                Challenge.OnLoadData(rsp.vecCopy);
                Gift.OnLoadData(rsp.vecMarket);
            }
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
    }
}
