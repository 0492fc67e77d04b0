/*
 * Keeps one questionnaire row for the group and whether its reward has been claimed. The claimed
 * flag is set from bulk loads and pushes.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    public class ActivitySurveyItemCommonData : BaseActivityFunctionData
    {
        public TableActivitySurvey.tData Data;
        public bool Gained;
    }

    public class ActivitySurveyItemCommon : BaseActivityFunction
    {
        public ActivitySurveyItemCommonData MainData;

        public override void Init(int module, int activityId, int group = 0)
        {
            base.Init(module, activityId, group);
            InitMainData();
        }

        private void InitMainData()
        {
            // Built once in Init from the manager's row for these ids.
            MainData = new ActivitySurveyItemCommonData { Data = Hf_ActivityManager.Instance.GetQuestionnaire(ModuleId, ActivityId, GroupId), GroupId = GroupId };
        }

        /// <summary>
        /// Unlike a push, this does not call Refresh. If several messages are for this group, the
        /// last one wins.
        /// </summary>
        internal void OnLoadData(List<MsgGame_Question> vecSign)
        {
            vecSign.ForEach(val =>
            {
                if (val.uiGroupID == GroupId)
                {
                    MainData.Gained = val.bGained;
                }
            });
        }

        public override void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
            var sc = GameNet.Deserialize<MsgGame_Update_Question_PUSH>(data);
            if (sc == null) return;

            // The group is read from the message rather than from groupId.
            if (sc.oData.uiGroupID == GroupId)
            {
                MainData.Gained = sc.oData.bGained;
                Refresh();
            }
        }
    }
}
