/*
 * Aegis version of the common PvE copy page. It takes challenge, gift and rule data from
 * ActivityAegisHome, opens DialogAegisCopyChallengeConfirm for auto-fight and adds a pass button
 * with a bonus badge. The badge uses the three pass progress tracks, and the third track may be
 * null. Closing removes the badge handlers and returns to PageAegisHome.
 */
namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Aegis/PageAegisCopy")]
    public class PageAegisCopy : PageCommonPVECopy
    {
        [UiBind("通行证")]
        protected UIBtn mPassBtn;

        [UiBind("通行证提示")]
        protected UnityEngine.GameObject mPassTipNode;

        private UnitBonusTips mPassTip;

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = false;
            mPassBtn.OnClick = GoPass;
            UpdatePassTips();
            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
            // The third track may be missing, so it is subscribed and later unsubscribed only when
            // present.
            if (PassProgress3!=null)PassProgress3.OnRefresh += UpdatePassTips;
        }

        protected virtual void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageAegisPass>(mActivity, true);
        }

        protected override ActivityChallengeCommon Challenge { get => (mActivity as ActivityAegisHome).Challenge; }

        protected override ActivityGiftCommon Gift { get => (mActivity as ActivityAegisHome).Gift; }

        protected virtual ActivityPurchaseCommon Purchase { get => (mActivity as ActivityAegisHome).Purchase; }

        protected virtual ActivityProgressGiftCommon PassProgress1 { get => (mActivity as ActivityAegisHome).PassProgress1; }

        protected virtual ActivityProgressGiftCommon PassProgress2 { get => (mActivity as ActivityAegisHome).PassProgress2; }

        protected virtual ActivityProgressGiftCommon PassProgress3 { get => (mActivity as ActivityAegisHome).PassProgress3; }

        private void UpdatePassTips()
        {
            // Until the first purchase entry is gained, the badge is neither created nor updated.
            // After that a missing third track counts as 0, so 2 and 1 give 3.
            if (Purchase.Datas[0].GainedCount == 0) return;
            if (mPassTip == null) mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount() + (PassProgress3==null?0:PassProgress3.GetBonusCount()));
        }

        protected override void SetRule()
        {
            InitRule(Rule, Challenge.Rule);
        }

        protected override System.Type GetAutoFightType()
        {
            return typeof(DialogAegisCopyChallengeConfirm);
        }

        protected virtual void GoBack()
        {
            // Reopens the existing home page, or creates it for this activity when ShowPanel
            // returns false.
            if(!ActivityUtils.ShowPanel<PageAegisHome>()) GameUi.Instance.CreatePanel<PageAegisHome>(mActivity, true);
        }

        protected override void OnClose()
        {
            base.OnClose();
            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            if (PassProgress3!=null) PassProgress3.OnRefresh -= UpdatePassTips;
            GoBack();
        }
    }
}
