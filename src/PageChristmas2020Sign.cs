/*
 * Sign-in sub-page that builds one UnitChristmas2020Element per sign entry, handing each the sign
 * component so it can sign its own day. All elements are refreshed with the current day whenever
 * Sign raises OnRefresh, and a pass badge follows the three pass tracks. Purchase and the tracks
 * are read through virtual properties, so a subclass can change their source while keeping the
 * badge logic. OnClose unsubscribes and shows the home page again.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{

    [UiBind("Other/Activity/Christmas2020/PageChristmas2020Sign")]
    public class PageChristmas2020Sign : BaseActivityWidget
    {
        [UiBind("规则")]
        protected GameObject Rule;

        [UiBind("签到挂点")]
        protected GameObject SignNode;

        [UiBind("通行证")]
        protected UIBtn mPassBtn;

        [UiBind("通行证提示")]
        protected GameObject mPassTipNode;

        private UnitBonusTips mPassTip;

        protected ActivityChristmas2020 mActivity;

        protected override void OnStart()
        {
            base.OnStart();

            mActivity = mParam as ActivityChristmas2020;
            // With any other parameter the page stays unpopulated and no handlers are attached.
            if (mActivity == null) return;

            InitRule(Rule, mActivity.Sign.MainData.Des);
            CreateSignElement();

            mActivity.Sign.OnRefresh += SignRefresh;
            mActivity.Sign.Refresh();
            mPassBtn.OnClick = GoPass;
            UpdatePassTips();
            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
            PassProgress3.OnRefresh += UpdatePassTips;
        }

        private void CreateSignElement()
        {
            // The sign component is passed as param because each element's click handler calls
            // Sign on it.
            CreateElement<UnitChristmas2020Element, ActivitySignCommonData>(SignNode, mActivity.Sign.Datas, param: mActivity.Sign);
        }

        private void UpdatePassTips()
        {
            // The pass badge is not created until the first purchase entry is gained, the same
            // rule the home page uses.
            if (Purchase.Datas[0].GainedCount == 0U) return;
            mPassTip ??= this.CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount() + PassProgress3.GetBonusCount());
        }

        protected virtual ActivityPurchaseCommon Purchase => mActivity.Purchase;
        protected virtual ActivityProgressGiftCommon PassProgress1 => mActivity.PassProgress1;
        protected virtual ActivityProgressGiftCommon PassProgress2 => mActivity.PassProgress2;
        protected virtual ActivityProgressGiftCommon PassProgress3 => mActivity.PassProgress3;

        protected virtual void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageChristmas2020Pass>(mActivity);
        }

        private void SignRefresh()
        {
            // CurDay is compared with each element's LoginTime to choose its today, past or future
            // look.
            RefreshAllElement(mActivity.Sign.CurDay, ActivityFunctionType.Sign);
        }

        protected override void OnClose()
        {
            base.OnClose();
            mActivity.Sign.OnRefresh -= SignRefresh;
            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            PassProgress3.OnRefresh -= UpdatePassTips;

            // Closing this sub-page brings the home page back.
            ActivityUtils.ShowPanel<PageChristmas2020Home>();
        }
    }
}
