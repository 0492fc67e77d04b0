/*
 * Exchange page. It expects an ActivityGiftCommon in mParam and builds one
 * ElementNationalDayExchange row per gift entry, passing ExchangeGift as each row's action. It
 * registers GiftRefresh as the gift list's callback, and closing clears that callback and reopens
 * the hub.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace HotFix_Project.Activity
{
    [UiBindType("Other/Activity/NationalDay2020/PageEleven_shop03")]
    public class PageActivityNationalDay2020Exchange : BaseActivityWidget
    {
        [UiBind("挂点")] private GameObject Node;
        [UiBind("标题")] private UIImage ImgTitle;
        [UiBind("Rule")] private GameObject Rule;

        private ActivityGiftCommon mExchange;
        protected override void OnStart()
        {
            base.OnStart();
            mExchange = mParam as ActivityGiftCommon;
            if (mExchange == null) return;
            InitRule(Rule, mExchange.MainData.Des);
            CreateElement<ElementNationalDayExchange, ActivityGiftCommonData>(Node, mExchange.Datas, mExchange.ExchangeGift);
            mExchange.OnRefresh = GiftRefresh;
            mExchange.Refresh();
        }

        public void GiftRefresh()
        {
            // Only group 1 is kept as 1; every other GroupId refreshes group 2, so a GroupId of 3
            // refreshes group 2.
            if (mExchange.GroupId == 1)
            {
                RefreshAllElement(ActivityFunctionType.Gift, 1, null);
            }
            else
            {
                RefreshAllElement(ActivityFunctionType.Gift, 2, null);
            }
        }

        protected override void OnClose()
        {
            mExchange.OnRefresh = null;
            ActivityUtils.ShowPanel<PageActivityNationalDay2020>();
        }
    }
}
