// Stand-in for the game client: protocol classes (protobuf-net contracts) — game-component messages (load, call, update pushes, per-activity component sets).
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoMsg
{
    [ProtoContract] public class MsgGame_ActivityTime
    {
        [ProtoMember(1)] public int nClock;
        [ProtoMember(2)] public string strDate;
        [ProtoMember(3)] public string strServerTime;
        [ProtoMember(4)] public string strTime;
        [ProtoMember(5)] public uint uiActivityID;
        [ProtoMember(6)] public uint uiDay;
        [ProtoMember(7)] public uint uiModuleID;
        [ProtoMember(8)] public uint uiRuleType;
        [ProtoMember(9)] public uint uiServerType;
    }
    [ProtoContract] public class MsgGame_Attack_Copy_CS
    {
        [ProtoMember(1)] public bool bWin;
        [ProtoMember(2)] public uint uiCount;
        [ProtoMember(3)] public uint uiID;
    }
    [ProtoContract] public class MsgGame_Attack_Copy_SC
    {
        [ProtoMember(1)] public List<MsgGame_Copy_Reward> vecCurReward = new List<MsgGame_Copy_Reward>();
        [ProtoMember(2)] public List<MsgGame_Reward> vecFirstReward = new List<MsgGame_Reward>();
    }
    [ProtoContract] public class MsgGame_Buy_Market_CS { [ProtoMember(1)] public uint uiGoodsID; }
    [ProtoContract] public class MsgGame_Buy_Market_SC { }
    [ProtoContract] public class MsgGame_Call_CS : Extensible
    {
        [ProtoMember(1)] public byte[] oData;
        [ProtoMember(2)] public uint uiActivityID;
        [ProtoMember(3)] public uint uiGroupID;
        [ProtoMember(4)] public uint uiModuleID;
        [ProtoMember(5)] public uint uiMsgID;
    }
    [ProtoContract] public class MsgGame_Call_SC { [ProtoMember(1)] public byte[] oData; }
    [ProtoContract] public class MsgGame_Complete_Dispatch_CS { [ProtoMember(1)] public uint uiCount; }
    [ProtoContract] public class MsgGame_Copy
    {
        [ProtoMember(1)] public uint uiGroupID;
        [ProtoMember(2)] public uint uiVigour;
        [ProtoMember(3)] public List<MsgGame_Copy_Level> vecLevel = new List<MsgGame_Copy_Level>();
    }
    [ProtoContract] public class MsgGame_Copy_Level
    {
        [ProtoMember(1)] public bool bPassed;
        [ProtoMember(2)] public long llStart;
        [ProtoMember(3)] public uint uiCount;
        [ProtoMember(4)] public uint uiFreeCount;
        [ProtoMember(5)] public uint uiID;
    }
    [ProtoContract] public class MsgGame_Copy_Reward
    {
        [ProtoMember(1)] public uint uiTimes;
        [ProtoMember(2)] public List<MsgGame_Reward> vecReward = new List<MsgGame_Reward>();
    }
    [ProtoContract] public class MsgGame_Dispatch
    {
        [ProtoMember(1)] public bool bCompleted;
        [ProtoMember(2)] public long llStrart;
        [ProtoMember(3)] public uint uiGroupID;
    }
    [ProtoContract] public class MsgGame_Drag_Lottery_CS { [ProtoMember(1)] public uint uiCount; }
    [ProtoContract] public class MsgGame_Drag_Lottery_SC { [ProtoMember(1)] public List<MsgGame_Reward> vecReward = new List<MsgGame_Reward>(); }
    [ProtoContract] public class MsgGame_DropItem { [ProtoMember(1)] public uint uiCount; [ProtoMember(2)] public uint uiGroupID; }
    [ProtoContract] public class MsgGame_FriendShare
    {
        [ProtoMember(1)] public string strInviteRoleName;
        [ProtoMember(2)] public string strShareCode;
        [ProtoMember(3)] public uint uiInviteCount;
        [ProtoMember(4)] public uint uiInviteRoleArea;
    }
    [ProtoContract] public class MsgGame_Gain_Dispatch_CS { }
    [ProtoContract] public class MsgGame_Gain_Mission_CS { [ProtoMember(1)] public uint uiID; }
    [ProtoContract] public class MsgGame_Gain_Mission_SC { }
    [ProtoContract] public class MsgGame_Gain_Progress_CS { [ProtoMember(1)] public uint uiProgress; }
    [ProtoContract] public class MsgGame_Gain_Progress_SC { }
    [ProtoContract] public class MsgGame_Gain_Question_CS { }
    [ProtoContract] public class MsgGame_Load_Activity_CS : Extensible { [ProtoMember(1)] public uint uiModuleID; }
    [ProtoContract] public class MsgGame_Load_Activity_SC
    {
        [ProtoMember(1)] public List<MsgGame_Load_Activity_SC_oHead_Item> oHead = new List<MsgGame_Load_Activity_SC_oHead_Item>();
    }
    [ProtoContract] public class MsgGame_Load_Activity_SC_oHead_Item
    {
        [ProtoMember(1)] public byte[] oData;
        [ProtoMember(2)] public uint uiActivityID;
        [ProtoMember(3)] public uint uiModuleID;
    }
    [ProtoContract] public class MsgGame_Load_ActivityTime_CS : Extensible { }
    [ProtoContract] public class MsgGame_Load_ActivityTime_SC
    {
        [ProtoMember(1)] public List<MsgGame_ActivityTime> vecTime = new List<MsgGame_ActivityTime>();
    }
    [ProtoContract] public class MsgGame_Lottery
    {
        [ProtoMember(1)] public uint uiCount;
        [ProtoMember(2)] public uint uiFreeCount;
        [ProtoMember(3)] public uint uiGroupID;
        [ProtoMember(4)] public List<MsgGame_Reward> vecReward = new List<MsgGame_Reward>();
    }
    [ProtoContract] public class MsgGame_Market
    {
        [ProtoMember(1)] public uint uiCostRefresh;
        [ProtoMember(2)] public uint uiFreeRefresh;
        [ProtoMember(3)] public uint uiGroupID;
        [ProtoMember(4)] public List<MsgGame_Market_vecGoods_Item> vecGoods = new List<MsgGame_Market_vecGoods_Item>();
    }
    [ProtoContract] public class MsgGame_Market_vecGoods_Item { [ProtoMember(1)] public uint uiCount; [ProtoMember(2)] public uint uiID; }
    [ProtoContract] public class MsgGame_Mission
    {
        [ProtoMember(1)] public bool bCompleted;
        [ProtoMember(2)] public bool bGained;
        [ProtoMember(3)] public uint uiCount;
        [ProtoMember(4)] public uint uiTaskID;
    }
    [ProtoContract] public class MsgGame_MissionMgr
    {
        [ProtoMember(1)] public uint uiGroupID;
        [ProtoMember(2)] public List<MsgGame_Mission> vecMission = new List<MsgGame_Mission>();
    }
    [ProtoContract] public class MsgGame_Progress
    {
        [ProtoMember(1)] public uint uiCount;
        [ProtoMember(2)] public uint uiGroupID;
        [ProtoMember(3)] public List<uint> vecGained = new List<uint>();
    }
    [ProtoContract] public class MsgGame_Purchase
    {
        [ProtoMember(1)] public uint uiGroupID;
        [ProtoMember(2)] public List<MsgGame_Purchase_vecGoods_Item> vecGoods = new List<MsgGame_Purchase_vecGoods_Item>();
    }
    [ProtoContract] public class MsgGame_Purchase_vecGoods_Item { [ProtoMember(1)] public uint uiCount; [ProtoMember(2)] public uint uiID; }
    [ProtoContract] public class MsgGame_Question { [ProtoMember(1)] public bool bGained; [ProtoMember(2)] public uint uiGroupID; }
    [ProtoContract] public class MsgGame_Refresh_Market_CS { }
    [ProtoContract] public class MsgGame_Reward { [ProtoMember(1)] public uint uiCount; [ProtoMember(2)] public uint uiID; }
    [ProtoContract] public class MsgGame_Share_FriendShare_CS { }
    [ProtoContract] public class MsgGame_Sign
    {
        [ProtoMember(1)] public uint uiCurDay;
        [ProtoMember(2)] public uint uiGroupID;
        [ProtoMember(3)] public List<uint> vecSigned = new List<uint>();
    }
    [ProtoContract] public class MsgGame_Sign_CS { }
    [ProtoContract] public class MsgGame_Start_Dispatch_CS { }
    [ProtoContract] public class MsgGame_Update_Copy_PUSH { [ProtoMember(1)] public MsgGame_Copy oCopy; }
    [ProtoContract] public class MsgGame_Update_Dispatch_PUSH { [ProtoMember(1)] public MsgGame_Dispatch oDispatch; }
    [ProtoContract] public class MsgGame_Update_DropItem_PUSH { [ProtoMember(1)] public MsgGame_DropItem oDrop; }
    [ProtoContract] public class MsgGame_Update_FriendShare_PUSH { [ProtoMember(1)] public MsgGame_FriendShare oFriendShare; }
    [ProtoContract] public class MsgGame_Update_Lottery_PUSH
    {
        [ProtoMember(1)] public bool bClearReward;
        [ProtoMember(2)] public MsgGame_Lottery oLottery;
    }
    [ProtoContract] public class MsgGame_Update_Market_PUSH { [ProtoMember(1)] public bool bClearGoods; [ProtoMember(2)] public MsgGame_Market oMarket; }
    [ProtoContract] public class MsgGame_Update_Mission_PUSH { [ProtoMember(1)] public MsgGame_MissionMgr oMissonMgr; }
    [ProtoContract] public class MsgGame_Update_Progress_PUSH { [ProtoMember(1)] public MsgGame_Progress oProgress; }
    [ProtoContract] public class MsgGame_Update_Purchase_PUSH { [ProtoMember(1)] public MsgGame_Purchase oPurchase; }
    [ProtoContract] public class MsgGame_Update_PUSH
    {
        [ProtoMember(1)] public byte[] oData;
        [ProtoMember(2)] public uint uiActivityID;
        [ProtoMember(3)] public uint uiGroupID;
        [ProtoMember(4)] public uint uiModuleID;
        [ProtoMember(5)] public uint uiMsgID;
    }
    [ProtoContract] public class MsgGame_Update_Question_PUSH { [ProtoMember(1)] public MsgGame_Question oData; }
    [ProtoContract] public class MsgGame_Update_Sign_PUSH { [ProtoMember(1)] public MsgGame_Sign oSign; }
    [ProtoContract] public class MsgGame_UseCode_FriendShare_CS { [ProtoMember(1)] public string strCode; }
    [ProtoContract] public class MsgGameActivity_AegisGundam
    {
        [ProtoMember(1)] public List<MsgGame_Copy> vecCopy = new List<MsgGame_Copy>();
        [ProtoMember(2)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(3)] public List<MsgGame_MissionMgr> vecMission = new List<MsgGame_MissionMgr>();
        [ProtoMember(4)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
        [ProtoMember(5)] public List<MsgGame_Purchase> vecPurchase = new List<MsgGame_Purchase>();
        [ProtoMember(6)] public List<MsgGame_Sign> vecSign = new List<MsgGame_Sign>();
    }
    // Component set of the battle-action exchange (ActivityExchange): its market and its drop progress.
    [ProtoContract] public class MsgGameActivity_BattleAction
    {
        [ProtoMember(1)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(2)] public List<MsgGame_DropItem> vecDropItem = new List<MsgGame_DropItem>();
    }
    [ProtoContract] public class MsgGameActivity_CommonBonus
    {
        [ProtoMember(1)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
    }
    [ProtoContract] public class MsgGameActivity_CommonCopy
    {
        [ProtoMember(1)] public List<MsgGame_Copy> vecCopy = new List<MsgGame_Copy>();
        [ProtoMember(2)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
    }
    [ProtoContract] public class MsgGameActivity_DailyRecharge1
    {
        [ProtoMember(1)] public List<MsgGame_MissionMgr> vecMission = new List<MsgGame_MissionMgr>();
        [ProtoMember(2)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
    }
    [ProtoContract] public class MsgGameActivity_DailyRecharge2
    {
        [ProtoMember(1)] public List<MsgGame_MissionMgr> vecMission = new List<MsgGame_MissionMgr>();
        [ProtoMember(2)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
        [ProtoMember(3)] public List<MsgGame_Purchase> vecPurchase = new List<MsgGame_Purchase>();
    }
    [ProtoContract] public class MsgGameActivity_DiscountMarket
    {
        [ProtoMember(1)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(2)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
    }
    [ProtoContract] public class MsgGameActivity_ExchangeMarket
    {
        [ProtoMember(1)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(2)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
    }
    [ProtoContract] public class MsgGameActivity_FirstRecharge
    {
        [ProtoMember(1)] public List<MsgGame_Purchase> vecPurchase = new List<MsgGame_Purchase>();
    }
    [ProtoContract] public class MsgGameActivity_FriendInvite
    {
        [ProtoMember(1)] public List<MsgGame_FriendShare> vecFriendShare = new List<MsgGame_FriendShare>();
        [ProtoMember(2)] public List<MsgGame_MissionMgr> vecMission = new List<MsgGame_MissionMgr>();
        [ProtoMember(3)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
    }
    [ProtoContract] public class MsgGameActivity_HaloCopy
    {
        [ProtoMember(1)] public List<MsgGame_Copy> vecCopy = new List<MsgGame_Copy>();
        [ProtoMember(2)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
    }
    [ProtoContract] public class MsgGameActivity_Kshatriya
    {
        [ProtoMember(1)] public List<MsgGame_Dispatch> vecDispatch = new List<MsgGame_Dispatch>();
        [ProtoMember(2)] public List<MsgGame_Lottery> vecLottery = new List<MsgGame_Lottery>();
        [ProtoMember(3)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(4)] public List<MsgGame_MissionMgr> vecMission = new List<MsgGame_MissionMgr>();
        [ProtoMember(5)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
        [ProtoMember(6)] public List<MsgGame_Purchase> vecPurchase = new List<MsgGame_Purchase>();
        [ProtoMember(7)] public List<MsgGame_Sign> vecSign = new List<MsgGame_Sign>();
    }
    [ProtoContract] public class MsgGameActivity_LimitMarket
    {
        [ProtoMember(1)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(2)] public List<MsgGame_Purchase> vecPurchase = new List<MsgGame_Purchase>();
    }
    [ProtoContract] public class MsgGameActivity_LotteryCopy { [ProtoMember(1)] public List<MsgGame_Copy> vecCopy = new List<MsgGame_Copy>(); }
    [ProtoContract] public class MsgGameActivity_SEEDTheme
    {
        [ProtoMember(1)] public List<MsgGame_Copy> vecCopy = new List<MsgGame_Copy>();
        [ProtoMember(2)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(3)] public List<MsgGame_MissionMgr> vecMission = new List<MsgGame_MissionMgr>();
        [ProtoMember(4)] public List<MsgGame_Progress> vecProgress = new List<MsgGame_Progress>();
        [ProtoMember(5)] public List<MsgGame_Purchase> vecPurchase = new List<MsgGame_Purchase>();
        [ProtoMember(6)] public List<MsgGame_Sign> vecSign = new List<MsgGame_Sign>();
        [ProtoMember(7)] public List<MsgGame_Lottery> vecLottery = new List<MsgGame_Lottery>();
        [ProtoMember(8)] public List<MsgGame_Dispatch> vecDispatch = new List<MsgGame_Dispatch>();
    }
    [ProtoContract] public class MsgGameActivity_Survey { [ProtoMember(1)] public List<MsgGame_Question> vecQuestion = new List<MsgGame_Question>(); }
    [ProtoContract] public class MsgGameActivity_TeamTask
    {
        [ProtoMember(1)] public List<MsgGame_Market> vecMarket = new List<MsgGame_Market>();
        [ProtoMember(2)] public List<MsgGame_MissionMgr> vecMission = new List<MsgGame_MissionMgr>();
    }
}
