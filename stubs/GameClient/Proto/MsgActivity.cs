// Stand-in for the game client: protocol classes (protobuf-net contracts) — activity-centre, sign-in, foundation, invite and rank messages.
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoMsg
{
    [ProtoContract] public class Msg_Activity_BuyFundation_CS : Extensible { [ProtoMember(1)] public uint uiActivityId; }
    [ProtoContract] public class Msg_Activity_BuyFundation_SC
    {
        [ProtoMember(1)] public long llBoughtTimestamp;
        [ProtoMember(2)] public uint uiActivityId;
    }
    [ProtoContract] public class Msg_Activity_DropItemInCenter_PUSH { [ProtoMember(1)] public Activity_DropItemInCenter oDropItem; }
    [ProtoContract] public class Msg_Activity_LoadDropItemInCenter_CS : Extensible { }
    [ProtoContract] public class Msg_Activity_LoadDropItemInCenter_SC
    {
        [ProtoMember(1)] public List<Activity_DropItemInCenter> vecDropItem = new List<Activity_DropItemInCenter>();
    }
    [ProtoContract] public class Msg_Activity_LoadStartTime_CS : Extensible { }
    [ProtoContract] public class Msg_Activity_LoadStartTime_SC
    {
        [ProtoMember(1)] public List<Activity_StartTime> vecActivity = new List<Activity_StartTime>();
    }
    [ProtoContract] public class Msg_Activity_Open_CS : Extensible { }
    [ProtoContract] public class Msg_GainActvityTask_CS : Extensible
    {
        [ProtoMember(1)] public uint uiDay;
        [ProtoMember(2)] public uint uiId;
        [ProtoMember(3)] public uint uiSeq;
        [ProtoMember(4)] public uint uiTable;
    }
    [ProtoContract] public class Msg_GainActvityTask_SC
    {
        [ProtoMember(1)] public uint uiDay;
        [ProtoMember(2)] public uint uiId;
        [ProtoMember(3)] public uint uiSeq;
        [ProtoMember(4)] public uint uiTable;
    }
    [ProtoContract] public class Msg_GainedFundation_CS : Extensible { [ProtoMember(1)] public uint uiActivityId; [ProtoMember(2)] public uint uiIndex; }
    [ProtoContract] public class Msg_GainedFundation_SC { [ProtoMember(1)] public uint uiActivityId; [ProtoMember(2)] public uint uiIndex; }
    [ProtoContract] public class Msg_GainedOpenSvrTargetReward_CS : Extensible { [ProtoMember(1)] public uint uiActivityId; }
    [ProtoContract] public class Msg_GainedOpenSvrTargetReward_SC
    {
        [ProtoMember(1)] public uint uiActivityId;
        [ProtoMember(2)] public uint uiGainedCount;
    }
    [ProtoContract] public class Msg_GainLoginedSign_CS : Extensible { [ProtoMember(1)] public uint uiDay; [ProtoMember(2)] public uint uiId; }
    [ProtoContract] public class Msg_GainLoginedSign_SC
    {
        [ProtoMember(1)] public Msg_GainLoginedSign_SC_oDay_Type oDay;
        [ProtoMember(2)] public uint uiId;
    }
    [ProtoContract] public class Msg_GainLoginedSign_SC_oDay_Type { [ProtoMember(1)] public uint uiDay; }
    [ProtoContract] public class Msg_GainMonthSignVip_SC
    {
        [ProtoMember(1)] public List<Msg_MonthSign> oSign = new List<Msg_MonthSign>();
        [ProtoMember(2)] public uint uiTable;
    }
    [ProtoContract] public class Msg_GainSignTaskAward_CS : Extensible
    {
        [ProtoMember(1)] public uint uiCount;
        [ProtoMember(2)] public uint uiId;
        [ProtoMember(3)] public uint uiSeq;
    }
    [ProtoContract] public class Msg_GetArenaRank_CS : Extensible { }
    [ProtoContract] public class Msg_GetArenaRank_SC
    {
        [ProtoMember(1)] public List<PlayerRankData> rank_data = new List<PlayerRankData>();
        [ProtoMember(2)] public PlayerRankData self_data;
    }
    [ProtoContract] public class Msg_GetFriendInviteAward_CS : Extensible { }
    [ProtoContract] public class Msg_GetFriendInviteAward_SC
    {
        [ProtoMember(1)] public List<Msg_GetFriendInviteAward_SC_award_Item> new_award = new List<Msg_GetFriendInviteAward_SC_award_Item>();
        [ProtoMember(2)] public List<Msg_GetFriendInviteAward_SC_award_Item> old_award = new List<Msg_GetFriendInviteAward_SC_award_Item>();
        [ProtoMember(3)] public string other_invite_code;
        [ProtoMember(4)] public string self_invite_code;
        [ProtoMember(5)] public uint used_count;
    }
    [ProtoContract] public class Msg_GetFriendInviteAward_SC_award_Item
    {
        [ProtoMember(1)] public uint condition;
        [ProtoMember(2)] public int gained_num;
        [ProtoMember(3)] public int num;
        [ProtoMember(4)] public uint value;
    }
    [ProtoContract] public class Msg_LoadLoginedSign_CS : Extensible { }
    [ProtoContract] public class Msg_LoadLoginedSign_SC
    {
        [ProtoMember(1)] public List<Msg_LoadLoginedSign_SC_vecSign_Item> vecSign = new List<Msg_LoadLoginedSign_SC_vecSign_Item>();
    }
    [ProtoContract] public class Msg_LoadLoginedSign_SC_vecDay_Item { [ProtoMember(1)] public uint uiDay; }
    [ProtoContract] public class Msg_LoadLoginedSign_SC_vecSign_Item
    {
        [ProtoMember(1)] public uint uiCurDay;
        [ProtoMember(2)] public uint uiId;
        [ProtoMember(3)] public List<Msg_LoadLoginedSign_SC_vecDay_Item> vecDay = new List<Msg_LoadLoginedSign_SC_vecDay_Item>();
    }
    [ProtoContract] public class Msg_LoadMonthSign_CS : Extensible { }
    [ProtoContract] public class Msg_LoadMonthSign_SC
    {
        [ProtoMember(1)] public uint uiTable;
        [ProtoMember(2)] public List<Msg_MonthSign> vecSign = new List<Msg_MonthSign>();
    }
    [ProtoContract] public class Msg_LoadOperatingActivityTask_CS : Extensible { }
    [ProtoContract] public class Msg_LoadOperatingActivityTask_SC
    {
        [ProtoMember(1)] public List<Msg_LoadOperatingActivityTask_SC_vecActvity_Item> vecActvity = new List<Msg_LoadOperatingActivityTask_SC_vecActvity_Item>();
    }
    [ProtoContract] public class Msg_LoadOperatingActivityTask_SC_vecActvity_Item
    {
        [ProtoMember(1)] public int id;
        [ProtoMember(2)] public uint uiGainedCount;
        [ProtoMember(3)] public uint uiRewardCount;
        [ProtoMember(4)] public List<Msg_LoadOperatingActivityTask_SC_vecTaskDay_Item> vecTaskDay = new List<Msg_LoadOperatingActivityTask_SC_vecTaskDay_Item>();
    }
    [ProtoContract] public class Msg_LoadOperatingActivityTask_SC_vecTask_Item
    {
        [ProtoMember(1)] public bool bComplete;
        [ProtoMember(2)] public bool bGain;
        [ProtoMember(3)] public uint uiCount;
        [ProtoMember(4)] public uint uiSeq;
    }
    [ProtoContract] public class Msg_LoadOperatingActivityTask_SC_vecTaskDay_Item
    {
        [ProtoMember(1)] public uint uiDay;
        [ProtoMember(2)] public List<Msg_LoadOperatingActivityTask_SC_vecTaskTable_Item> vecTaskTable = new List<Msg_LoadOperatingActivityTask_SC_vecTaskTable_Item>();
    }
    [ProtoContract] public class Msg_LoadOperatingActivityTask_SC_vecTaskTable_Item
    {
        [ProtoMember(1)] public uint uiTable;
        [ProtoMember(2)] public List<Msg_LoadOperatingActivityTask_SC_vecTask_Item> vecTask = new List<Msg_LoadOperatingActivityTask_SC_vecTask_Item>();
    }
    [ProtoContract] public class Msg_LoadSignTask_CS : Extensible { }
    [ProtoContract] public class Msg_LoadSignTask_SC
    {
        [ProtoMember(1)] public List<Activity_Fundation> vecFundation = new List<Activity_Fundation>();
        [ProtoMember(2)] public List<Msg_LoadSignTask_SC_vecTask_Item> vecTask = new List<Msg_LoadSignTask_SC_vecTask_Item>();
    }
    [ProtoContract] public class Msg_LoadSignTask_SC_vecTask_Item
    {
        [ProtoMember(1)] public bool bComplete;
        [ProtoMember(2)] public bool bGain;
        [ProtoMember(3)] public uint uiCount;
        [ProtoMember(4)] public uint uiId;
        [ProtoMember(5)] public uint uiSeq;
    }
    [ProtoContract] public class Msg_MonthSign : Extensible { [ProtoMember(1)] public bool bVip; [ProtoMember(2)] public string strDay; }
    [ProtoContract] public class Msg_ShareGlory_CS : Extensible
    {
        [ProtoMember(1)] public EShareType eShareType;
        [ProtoMember(2)] public EGloryType eType;
    }
    [ProtoContract] public class Msg_SupplementMonthSign_SC
    {
        [ProtoMember(1)] public List<Msg_MonthSign> oSign = new List<Msg_MonthSign>();
        [ProtoMember(2)] public uint uiTable;
    }
    [ProtoContract] public class Msg_TouchInterface_PUSH : Extensible
    {
        [ProtoMember(1)] public uint id1;
        [ProtoMember(2)] public uint id2;
        [ProtoMember(3)] public uint type;
        [ProtoMember(4)] public string version;
    }
    [ProtoContract] public class Msg_UpdateFundation_PUSH
    {
        [ProtoMember(1)] public bool bBought;
        [ProtoMember(2)] public uint uiId;
        [ProtoMember(3)] public uint uiTotalCount;
    }
    [ProtoContract] public class Msg_UpdateFundationCount_PUSH { [ProtoMember(1)] public uint uiActivityId; [ProtoMember(2)] public uint uiCount; }
    [ProtoContract] public class Msg_UpdateOperatingActivityTask_PUSH
    {
        [ProtoMember(1)] public bool bComplete;
        [ProtoMember(2)] public bool bGain;
        [ProtoMember(3)] public uint uiCount;
        [ProtoMember(4)] public uint uiDay;
        [ProtoMember(5)] public uint uiId;
        [ProtoMember(6)] public uint uiSeq;
        [ProtoMember(7)] public uint uiTable;
        [ProtoMember(8)] public uint uiTargetReward;
    }
    [ProtoContract] public class Msg_UpdateSignTask_PUSH { [ProtoMember(1)] public Msg_LoadSignTask_SC_vecTask_Item oTask; }
    [ProtoContract] public class Msg_UseInviteCodeReq : Extensible { [ProtoMember(1)] public string invite_code; }
}
