namespace HotFix_Project.Activity
{
    //第11届大乱斗  盛世好礼
    public class ActivityNationalDay2020Lottery : BaseActivity
    {
        public ActivityLotteryCommon Lottery = new ActivityLotteryCommon();
        public ActivityProgressGiftCommon Progress = new ActivityProgressGiftCommon();
        public ActivityGiftCommon Gift = new ActivityGiftCommon();
        public ActivityCDRewardCommon CDReward = new ActivityCDRewardCommon();

        /// <summary>
        /// Progress and gift use the Lottery groups of ActivityNationalDay2020 (2 and 3). The draw
        /// and the dispatch use group 0, the group their pushes are routed with.
        /// </summary>
        public override void InitData(int module, int activityId)
        {
            base.InitData(module, activityId);
            Lottery.Init(module, activityId, 0);
            Progress.Init(module, activityId, (int)ActivityNationalDay2020.ProgressType.Lottery);
            Gift.Init(module, activityId, (int)ActivityNationalDay2020.NationalDay2020GiftType.Lottery);
            CDReward.Init(module, activityId, 0);
        }

        /// <summary>
        /// Claimable progress tiers plus a finished dispatch; the CD reward needs its table row.
        /// </summary>
        public override int GetBonusCount()
        {
            return Progress.GetBonusCount() + CDReward.GetBonusCount();
        }
    }
}
