/*
 * Holds the battle section's four mission lists: two daily lists and two activity lists. InitData
 * binds each list to the same module and activity id, with a different task type for each. The
 * section's bonus count is the sum of all four lists' counts, so pending rewards in any one list
 * count toward it.
 */
using MessageMsg;

namespace HotFix_Project.Activity
{
    public class ActivityNationalDay2020Battle : BaseActivity
    {
        public ActivityMissionCommon DailyTask = new ActivityMissionCommon();
        public ActivityMissionCommon ActivityTask = new ActivityMissionCommon();

        public ActivityMissionCommon DailyTask2 = new ActivityMissionCommon();
        public ActivityMissionCommon ActivityTask2 = new ActivityMissionCommon();

        public override void InitData(int module, int activityId)
        {
            base.InitData(module, activityId);
            DailyTask.Init(ModuleId, ActivityId, (int)ActivityNationalDay2020.NationalDay2020TaskType.DailyTask);
            ActivityTask.Init(ModuleId, ActivityId, (int)ActivityNationalDay2020.NationalDay2020TaskType.ActivityTask);

            DailyTask2.Init(ModuleId, ActivityId, (int)ActivityNationalDay2020.NationalDay2020TaskType.DailyTask2);
            ActivityTask2.Init(ModuleId, ActivityId, (int)ActivityNationalDay2020.NationalDay2020TaskType.ActivityTask2);
        }

        public override int GetBonusCount()
        {
            // Lists outside their time window still add their count, so the sum is not limited to
            // the lists that are currently running.
            return DailyTask.GetBonusCount() + ActivityTask.GetBonusCount() + DailyTask2.GetBonusCount() + ActivityTask2.GetBonusCount();
        }
    }
}
