/*
 * Questionnaire activity that ties one survey component to the activity's lifecycle. InitData
 * binds it to this module and activity with group 0, OnLoad decodes the survey message and hands
 * its question list to it, and survey pushes from the server are passed on to it.
 */
using ProtoBuf;
using ProtoMsg;

namespace HotFix_Project.Activity
{
    public class ActivityQuestionnaire : BaseActivity
    {
        public ActivitySurveyItemCommon Survey = new ActivitySurveyItemCommon();

        public override void InitData()
        {
            base.InitData();

            Survey.Init(this.ModuleId,this.ActivityId,0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);

            // OnLoad runs for any activity id, so only a matching id is decoded here.
            if (activityId != this.ActivityId)
            {
                return;
            }

            var vMsg = GameNet.Deserialize<MsgGameActivity_Survey>(oData);

            Survey.OnLoadData(vMsg.vecQuestion);
        }

        protected override void UpdateSurvey(byte[] data, int groupId = 0)
        {
            base.UpdateSurvey(data, groupId);
            Survey.SetDataFromServerPush(data, groupId);
        }
    }
}
