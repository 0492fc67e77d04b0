/*
 * Groups the mission, progress-gift and purchase parts of the recharge page under one module and
 * activity id, and gives each part its own type selector.
 */
namespace HotFix_Project.Activity
{
    //第11届大乱斗  充值有礼
    public class ActivityNationalDay2020Recharge:BaseActivity
    {
        public ActivityMissionCommon Mission = new ActivityMissionCommon();
        public ActivityProgressGiftCommon Progress = new ActivityProgressGiftCommon();
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();
        public override void InitData(int module, int activityId)
        {
            base.InitData(module, activityId);
            Mission.Init(module, activityId, (int)ActivityNationalDay2020.NationalDay2020TaskType.Recharge);
            Progress.Init(module, activityId, (int)ActivityNationalDay2020.ProgressType.Recharge);
            Purchase.Init(module, activityId, 3);
        }
        public override int GetBonusCount()
        {
            // The badge count adds up only the mission and purchase parts, and InTime below also
            // follows only the mission part.
            return Mission.GetBonusCount() + Purchase.GetBonusCount();
        }

        internal bool InTime()
        {
            return Mission.InTime();
        }
    }
}
