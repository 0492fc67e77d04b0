/*
 * Reuses the PageAegisPass page for this activity by pointing its purchase and three progress
 * tracks at ActivityChristmas2020's components. Going back returns to whichever sub-page can still
 * be shown.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Christmas2020/PageChristmas2020Pass")]
    public class PageChristmas2020Pass : PageAegisPass
    {
        /// <summary>
        /// The as-cast gives null for a different activity type, so these properties then throw
        /// NullReferenceException on access.
        /// </summary>
        protected override ActivityPurchaseCommon Purchase => (mActivity as ActivityChristmas2020).Purchase;
        protected override ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivityChristmas2020).PassProgress1;
        protected override ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivityChristmas2020).PassProgress2;
        protected override ActivityProgressGiftCommon PassProgress3 => (mActivity as ActivityChristmas2020).PassProgress3;

        protected override void GoBack()
        {
            // Tries Battle, BestKing, Copy and Sign in that order and stops at the first ShowPanel
            // that returns true. Home is shown only when all four return false.
            if (!ActivityUtils.ShowPanel<PageChristmas2020Battle>())
            if (!ActivityUtils.ShowPanel<PageChristmas2020BestKing>())
            if (!ActivityUtils.ShowPanel<PageChristmas2020Copy>())
            if (!ActivityUtils.ShowPanel<PageChristmas2020Sign>())
            ActivityUtils.ShowPanel<PageChristmas2020Home>();
        }
    }
}
