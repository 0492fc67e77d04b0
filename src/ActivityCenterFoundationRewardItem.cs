/*
 * Wraps one reward table row and forwards Refresh calls, with an index of -1 by default, to
 * OnRefresh.
 */
using System;

namespace HotFix_Project.Activity
{
    public class ActivityCenterFoundationRewardItem
    {
        public TableActivityCenterPublic.tData data;
        public Action<int> OnRefresh;

        public void Refresh(int index = -1)
        {
            if (OnRefresh != null)
            {
                OnRefresh(index);
            }
        }
    }
}
