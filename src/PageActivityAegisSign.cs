/*
 * Sign-in page for the Aegis activity. OnStart needs the activity as its parameter and stops early
 * without one. It then shows the rule, makes one ElementAegisSign per sign entry with the sign
 * component as the element parameter, and redraws every element with the current day whenever the
 * sign data refreshes. Closing detaches that handler, only if an activity was set, and shows
 * PageAegisHome again.
 */
namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Aegis/PageAegis_day")]
    public class PageActivityAegisSign:BaseActivityWidget
    {
        [UiBind("规则")]
        protected UnityEngine.GameObject Rule;

        [UiBind("签到挂点")]
        protected UnityEngine.GameObject SignNode;

        protected BaseActivity mActivity;
        protected override void OnStart()
        {
            base.OnStart();
            mActivity = mParam as BaseActivity;
            if (mActivity == null) return;
            InitRule(Rule, Sign.MainData.Des);
            CreateSignElement();
            Sign.OnRefresh += SignRefresh;
            Sign.Refresh();
        }

        protected virtual ActivitySignCommon Sign { get => (mActivity as ActivityAegisHome).Sign; }

        protected virtual void CreateSignElement()=> CreateElement<ElementAegisSign, ActivitySignCommonData>(SignNode, Sign.Datas, null, Sign);

        /// <summary>
        /// Hides this page and opens PageAegisPass for the same activity.
        /// </summary>
        protected virtual void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageAegisPass>(mActivity, true);
        }

        void SignRefresh() => RefreshAllElement(Sign.CurDay, ActivityFunctionType.Sign);

        protected override void OnClose()
        {
            base.OnClose();
            if (mActivity != null) Sign.OnRefresh -= SignRefresh;
            GoBack();
        }

        protected virtual void GoBack()
        {
            ActivityUtils.ShowPanel<PageAegisHome>();
        }
    }
}
