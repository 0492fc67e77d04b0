/*
 * Cumulative-spend page. It expects an ActivityMissionCommon in mParam and builds one
 * ElementNationalDayCost row per mission entry, passing Gained as the claim action. On each
 * mission refresh it re-renders every row for the group of the first entry. Closing unhooks the
 * callback and reopens the hub.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace HotFix_Project.Activity
{
    [UiBindType("Other/Activity/NationalDay2020/PageEleven_shop")]
    public class PageActivityNationalDay2020Cost : BaseActivityWidget
    {
        [UiBind("挂点")] private GameObject Node;
        [UiBind("标题")] private UIImage ImgTitle;
        [UiBind("Rule")] private GameObject Rule;

        private ActivityMissionCommon mMission;
        protected override void OnStart()
        {
            base.OnStart();
            mMission = mParam as ActivityMissionCommon;
            if (mMission == null) return;
            InitRule(Rule, mMission.MainData.Des);
            ImgTitle.UISet(mMission.MainData.Banner);
            CreateElement<ElementNationalDayCost, ActivityMissionCommonData>(Node, mMission.Datas,mMission.Gained);
            mMission.OnRefresh = MissionRefresh;
            mMission.Refresh();
        }

        /// <summary>
        /// With no entries nothing is refreshed; otherwise the group id is taken from the first
        /// entry alone.
        /// </summary>
        public void MissionRefresh()
        {
            if (mMission.Datas.Count > 0)
            {
                var d = mMission.Datas[0];
                RefreshAllElement(ActivityFunctionType.Mission, d.Data.GroupID, null);
            }
        }

        protected override void OnClose()
        {
            mMission.OnRefresh = null;
            ActivityUtils.ShowPanel<PageActivityNationalDay2020>();
        }
    }
}
