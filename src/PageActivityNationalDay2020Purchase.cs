using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// Direct-purchase pack panel. It takes an ActivityPurchaseCommon parameter, which makes it
    /// usable for both purchase phases.
    /// </summary>
    [UiBind("Other/Activity/NationalDay2020/PageEleven_shop02")]
    public class PageActivityNationalDay2020Purchase : BaseActivityWidget
    {
        [UiBind("挂点")] private GameObject Node;
        [UiBind("Rule")] private GameObject Rule;

        private ActivityPurchaseCommon mPurchase;
        protected override void OnStart()
        {
            base.OnStart();
            mPurchase = mParam as ActivityPurchaseCommon;
            if (mPurchase == null) return;
            InitRule(Rule, mPurchase.MainData.Des);
            // Each pack buys through the purchase part handed over as the element parameter.
            CreateElement<ElementNationalDayPurchase, ActivityPurchaseCommonData>(Node, mPurchase.Datas, null, mPurchase);
            mPurchase.OnRefresh = PurchaseRefresh;
            mPurchase.Refresh();
        }

        public void PurchaseRefresh()
        {
            RefreshAllElement(ActivityFunctionType.Purchase, mPurchase.GroupId, null);
        }

        protected override void OnClose()
        {
            base.OnClose();
            mPurchase.OnRefresh = null;
            ActivityUtils.ShowPanel<PageActivityNationalDay2020>();
        }
    }
}
