/*
 * Holds one activity-center task's progress flags; a reward is pending only when the task is
 * completed but not yet gained, and Refresh notifies any subscribed listener.
 */
using System;

namespace HotFix_Project.Activity {
    public class ActivityCenterTask {
        public TableActivityCenterTaskReward.tData Data;
        public int Count;
        public bool IsCompleted;
        public bool IsGained;

        public Action OnRefresh;

        public void Refresh() {
            if (OnRefresh != null) {
                OnRefresh();
            }
        }

        public bool HasBonus() {
            return (IsCompleted && !IsGained);
        }
    }
}
