/*
 * Daily sign-in page for the event. It builds one sign element per sign entry with the data part's
 * Sign method as their action, and sets the rule text and banner. Whenever the data part
 * refreshes, it re-marks all elements from the current day.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    //第11届大乱斗  签到
    [UiBind("Other/Activity/NationalDay2020/PageEleven_Sign")]
    public class PageActivityNationalDay2020Sign:BaseActivityWidget
    {
        [UiBind("标题图片")]
        private UIImage ImgTitle;
        [UiBind("Rule")]
        private GameObject Rule;

        [UiBind("签到挂点")]
        private GameObject Content;

        ActivitySignCommon mSign;

        protected override void OnStart()
        {
            base.OnStart();
            mSign = mParam as ActivitySignCommon;
            if (mSign == null)
                return;
            InitRule(Rule, mSign.MainData.Des);
            CreateElement<ElementNationalDaySign, ActivitySignCommonData>(Content, mSign.Datas, mSign.Sign);
            UIExtension.UISet(ImgTitle, mSign.MainData.Banner);
            mSign.OnRefresh = Refresh;
            mSign.Refresh();
        }

        protected override void Refresh()
        {
            base.Refresh();

            RefreshAllElement(mSign.CurDay, ActivityFunctionType.Sign);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Clearing the callback stops the shared sign data from calling into the closed page
            // before the main panel returns.
            mSign.OnRefresh = null;

            ActivityUtils.ShowPanel<PageActivityNationalDay2020>();
        }
    }
}
