/*
 * Questionnaire dialog. On start it reads the survey's reward string, shows the reward item's
 * icon, tip and count, and passes the activity's popup type, class and version to
 * ActivityUtils.UpdatePopup. The button opens a survey URL chosen by the language setting. While
 * the survey reward is not yet gained, the button also sends a gain request for the survey's
 * module, activity and group.
 */
using ProtoMsg;
using System;
using EnumGoodType = ProtoTable.ItemTable.eGoodType;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Questionnaire/DialogQuestionnaire")]
    public class DialogQuestionnaire : BaseActivityWidget
    {
        ActivityQuestionnaire mActivity = null;

        [UiBind("礼物icon 图标")]
        private UIImage mItemImg;
        [UiBind("礼物数量 文本")]
        private UIText mItemTxt;

        [UiBind("填写问卷 按钮")]
        private UIBtn mQuestionnaireBtn;

        protected override void OnStart()
        {
            base.OnStart();

            mIsMainPage = true;

            this.mActivity = (ActivityQuestionnaire)mParam;
            this.mQuestionnaireBtn.OnClick = QuestionnaireHandle;

            // The reward is split on '#'. Element 0 is used as the item and element 1 as the
            // count, so the string must have at least two parts.
            var reward = ActivityUtils.Split(this.mActivity.Survey.MainData.Data.Reward, '#');
            mItemImg.UISetProp(reward[0]);
            ActivityUtils.ShowItemTips(mItemImg.gameObject, reward[0], reward[1]);
            this.mItemTxt.text = reward[1];

            ActivityUtils.UpdatePopup((PopupType)this.mActivity.Data.Popup, this.mActivity.GetType(), this.mActivity.Data.Version);
        }

        private void QuestionnaireHandle(UIBtn btn)
        {
            string url = "";
            // ENG, HEN and any unlisted language all read the same hcn key. Only KR and TW read
            // their own keys.
            switch (Constants.LANG_ENV)
            {
                case Constants.eLanguage.ENG:
                    url = TableManager.GetGlobalValue("SurveryUrl_hcn").TextValue;
                    break;
                case Constants.eLanguage.HEN:
                    url = TableManager.GetGlobalValue("SurveryUrl_hcn").TextValue;
                    break;
                case Constants.eLanguage.KR:
                    url = TableManager.GetGlobalValue("SurveryUrl_kr").TextValue;
                    break;
                case Constants.eLanguage.TW:
                    url = TableManager.GetGlobalValue("SurveryUrl_tcn").TextValue;
                    break;
                default:
                    url = TableManager.GetGlobalValue("SurveryUrl_hcn").TextValue;
                    break;
            }


            SdkManager.OpenUrl(url);
            
            // The URL opens on every click. The gain request is sent only while MainData.Gained is
            // false.
            if (!mActivity.Survey.MainData.Gained)
            {
                MsgGame_Gain_Question_CS vMsg = new MsgGame_Gain_Question_CS();
                ActivityUtils.Request(vMsg, 60, mActivity.Survey.ModuleId, mActivity.Survey.ActivityId, mActivity.Survey.GroupId);
            }
        }
    }
}
