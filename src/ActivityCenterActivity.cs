/*
 * Aggregates the claimable-reward state of one activity-center tab from its own tasks, monthly
 * sign-ins and foundation rewards, plus the friend-invitation and manager-held activities.
 * GetBonusCount sums pending rewards for a badge count, and IsAllGained reports whether nothing is
 * left to claim. Both read the same three dictionaries, and each one may be null, in which case it
 * is skipped.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity {
    public class ActivityCenterActivity : BaseActivity {
        public Activity_StartTime Time;
        public TableActivityCenterTask.tData Data;
        public Dictionary<int, ActivityCenterTask> Tasks;
        public Dictionary<string, ActivityCenterMonthSignIn> MonthSignIns;
        public Dictionary<int, ActivityCenterFoundationReward> FoundationRewards;

        /// <summary>
        /// The invitation count is added for every activity type, whatever this tab is;
        /// PagingActivityData subtracts it again for tabs other than the friend-invite one.
        /// </summary>
        public override int GetBonusCount() {
            int bonus = 0;
            if (Tasks != null) {
                foreach (var i in Tasks) {
                    if (i.Value.HasBonus()) {
                        ++bonus;
                    }
                }
            }

            if (MonthSignIns != null) {
                foreach (var i in MonthSignIns) {
                    if (i.Value.HasBonus()) {
                        ++bonus;
                    }
                }
            }

            // Foundation entries add their own counts rather than 1 each, so one entry with three
            // claimable rewards adds 3.
            if (FoundationRewards != null) {
                foreach (var i in FoundationRewards) {
                    var config = i.Value;
                    bonus += config.GetBonusCount();
                }
            }

            if (FriendManager.Instance.Invitation != null) {
                bonus += FriendManager.Instance.Invitation.GetBonusCount();
            }

            if (Data.ActivityType == (int)ProtoMsg.ActivityMainType.ActivityAssemblyWelfare) {
                if (Hf_ActivityManager.Instance.AssemblyWelfare != null) {
                    bonus += Hf_ActivityManager.Instance.AssemblyWelfare.GetBonusCount();
                }
            }

            if (Data.ActivityType == (int)ProtoMsg.ActivityMainType.ActivityChallengeCopy) {
                if (Hf_ActivityManager.Instance.ChallengeCopy != null) {
                    bonus += Hf_ActivityManager.Instance.ChallengeCopy.GetBonusCount();
                }
            }

            return bonus;
        }

        /// <summary>
        /// A nonzero Disappear returns false at once. Otherwise any ungained task or sign-in, or
        /// any foundation entry whose GainedId count is below its RewardItems count, gives false;
        /// null or empty collections count as fully gained.
        /// </summary>
        public bool IsAllGained() {
            if (Data.Disappear != 0) {
                return false;
            }

            if (Tasks != null) {
                foreach (var i in Tasks) {
                    if (!i.Value.IsGained) {
                        return false;
                    }
                }
            }

            if (MonthSignIns != null) {
                foreach (var i in MonthSignIns) {
                    if (!i.Value.IsGained) {
                        return false;
                    }
                }
            }

            if (FoundationRewards != null) {
                foreach (var i in FoundationRewards) {
                    var config = i.Value;
                    if (config.GainedId.Count < config.RewardItems.Count) {
                        return false;
                    }
                }
            }

            // Manager-held activities block the result only when they match this tab and still
            // report a positive bonus count.
            if (Hf_ActivityManager.Instance.AssemblyWelfare != null && Data.TabID == Hf_ActivityManager.Instance.AssemblyWelfare.Data.ModuleID) {
                if (Hf_ActivityManager.Instance.AssemblyWelfare.GetBonusCount() > 0)
                    return false;
            }
            if (Hf_ActivityManager.Instance.ChallengeCopy != null && Data.ActivityType == Hf_ActivityManager.Instance.ChallengeCopy.Data.ModuleID) {
                if (Hf_ActivityManager.Instance.ChallengeCopy.GetBonusCount() > 0)
                    return false;
            }

            return true;
        }
    }
}
