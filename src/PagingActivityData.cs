/*
 * Backs one paging tab of the activity UI, built from either an activity-center activity or a
 * notice config through the matching InitUi overload. It keeps the tab's badge widget and
 * per-sub-tab badge widgets, and pushes recomputed counts into them when asked. Close drops the
 * data and the main badge.
 */
using System.Collections.Generic;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
public class PagingActivityData
{
    private Dictionary<string, UnitBonusCountTips> SubBonusTips;

    public string Name { get; private set; }

    public HotFix_Project.Activity.ActivityCenterActivity ActivityCenterActivity { get; private set; }
    public ActivityNoticeConfig ActivityNoticeConfig { get; private set; }
    public UnitBonusCountTips BonusTips { get; private set; }

    public void InitUi(HotFix_Project.Activity.ActivityCenterActivity activity)
    {
        ActivityCenterActivity = activity;
        Name = TEXT.Get(ActivityCenterActivity.Data.TabName);
    }

    public void UpdateBonusTips()
    {
        // Without a registered widget the recount is skipped.
        if(BonusTips != null)
            BonusTips.SetCount(GetBonusTips());
    }
    public void UpdateSubBonusTips(string sub)
    {
        // Unknown sub keys are ignored.
        if (SubBonusTips != null && SubBonusTips.ContainsKey(sub)) SubBonusTips[sub].SetCount(GetSubBonusTips(sub));
    }
    public UnitBonusCountTips FindSubBonusTips(string sub)
    {
        if (SubBonusTips != null && SubBonusTips.ContainsKey(sub)) return SubBonusTips[sub];
        else return null;
    }

    public void InitBonusTips(UnitBonusCountTips bonusTips)
    {
        BonusTips = bonusTips;
    }
    /// <summary>
    /// A repeated sub key keeps the first registered widget; later ones are ignored.
    /// </summary>
    public void InitSubBonusTips(string sub, UnitBonusCountTips bonusTips)
    {
        if (SubBonusTips == null) SubBonusTips = new Dictionary<string, UnitBonusCountTips>();
        if (!SubBonusTips.ContainsKey(sub)) SubBonusTips.Add(sub, bonusTips);

    }

    public void InitUi(ActivityNoticeConfig activity)
    {
        ActivityNoticeConfig = activity;
        Name = ActivityNoticeConfig.TabName;
    }

    /// <summary>
    /// Notice-config tabs return 0. For center activities the invitation count is removed from the
    /// activity total, so a total of 5 that includes 2 invitations shows 3, while the friend-invite
    /// tab shows just the 2. Assembly-welfare and challenge-copy tabs show their manager's count
    /// instead, when that manager object exists.
    /// </summary>
    public int GetBonusTips()
    {
        if (ActivityCenterActivity == null) return 0;
        int invitationBonus = FriendManager.Instance.Invitation != null ? FriendManager.Instance.Invitation.GetBonusCount() : 0;
        int count = ActivityCenterActivity.GetBonusCount() - invitationBonus;
        if (ActivityCenterActivity.Data.ActivityType == (int)ProtoMsg.ActivityMainType.FriendInvite) count = invitationBonus;
        
        if (ActivityCenterActivity.Data.ActivityType == (int)ProtoMsg.ActivityMainType.ActivityAssemblyWelfare)
        {
            if (Hf_ActivityManager.Instance.AssemblyWelfare != null)
            {
                count = Hf_ActivityManager.Instance.AssemblyWelfare.GetBonusCount();
            }
        }
        if (ActivityCenterActivity.Data.ActivityType == (int)ProtoMsg.ActivityMainType.ActivityChallengeCopy)
        {
            if (Hf_ActivityManager.Instance.ChallengeCopy != null)
            {
                count = Hf_ActivityManager.Instance.ChallengeCopy.GetBonusCount();
            }
        }
        return count;
    }

    /// <summary>
    /// Needs InitUi with an activity first, since it reads ActivityCenterActivity.Data; only
    /// challenge-copy tabs report sub-counts, and all others give 0.
    /// </summary>
    public int GetSubBonusTips(string sub)
    {
        int count = 0;
        if (ActivityCenterActivity.Data.ActivityType == (int)ProtoMsg.ActivityMainType.ActivityChallengeCopy)
        {
            if (Hf_ActivityManager.Instance.ChallengeCopy != null)
            {
                count = Hf_ActivityManager.Instance.ChallengeCopy.GetSubBonusCount(sub);
            }
        }
        return count;
    }

    public void Close()
    {
        ActivityCenterActivity = null;
        ActivityNoticeConfig = null;
        // SubBonusTips is kept, so sub-tab badges stay registered after Close.
        BonusTips = null;
    }
}
}
