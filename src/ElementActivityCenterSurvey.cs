namespace HotFix_Project.Activity
{
    /// <summary>
    /// Survey task row (ApiName 28): an activity centre task row, claimed the same way, with a
    /// button that opens the survey link; the server completes the task once it is filled in.
    /// </summary>
    [UiBind("Other/Listitem/Notice/ElementActivityCenterSurvey")]
    public class ElementActivityCenterSurvey : ElementActivityCenter
    {
        [UiBind("填写问卷 按钮")]
        protected UIBtn mSurvey;

        protected override void OnStart()
        {
            base.OnStart();
            // KR and TW have their own links and every other language uses the hcn one, as in
            // DialogQuestionnaire.
            mSurvey.OnClick = (o) =>
            {
                var key = Constants.LANG_ENV == Constants.eLanguage.KR ? "SurveryUrl_kr"
                    : Constants.LANG_ENV == Constants.eLanguage.TW ? "SurveryUrl_tcn" : "SurveryUrl_hcn";
                SdkManager.OpenUrl(TableManager.GetGlobalValue(key).TextValue);
            };
        }
    }
}
