/*
 * Quest row that reuses the invite-friend reward item as is, adding nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using ProtoTable;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/GameTeam/UnitGameTeamQuestItem")]
    public class UnitGameTeamQuestItem : UnitInviteFriendRewardItem
    {
    }
}
