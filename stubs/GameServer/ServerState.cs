// Stand-in for the game server: the state it keeps (loaded from data/server_state.json, kept in memory for the run).
using System.Collections.Generic;
using ProtoMsg;

public static partial class GameServer
{
    /// <summary>The whole server state. Every list may be missing from the JSON.</summary>
    public class State
    {
        /// <summary>The clock at start, "yyyy-MM-dd HH:mm:ss".</summary>
        public string Now;
        /// <summary>When the server opened (start rule 1, new/old-server filters).</summary>
        public string OpenServerTime;
        public PlayerState Player = new PlayerState();
        /// <summary>Module activities and their times (the new start-time load).</summary>
        public List<MsgGame_ActivityTime> ActivityTimes = new List<MsgGame_ActivityTime>();
        /// <summary>Centre (uiType 1), novice-login (2) and composite (3) activities (the old start-time load).</summary>
        public List<Activity_StartTime> StartTimes = new List<Activity_StartTime>();
        /// <summary>Each component's progress, keyed by (Module, Activity, Group).</summary>
        public List<Part> Parts = new List<Part>();
        public CentreState Centre = new CentreState();
        public List<NoviceState> NoviceLogins = new List<NoviceState>();
        public List<CompositeState> Composites = new List<CompositeState>();
        /// <summary>The player's own and used codes of the centre's friend invitation.</summary>
        public InviteState Invite = new InviteState();
        /// <summary>Codes of other players the server knows: code → inviter.</summary>
        public Dictionary<string, Inviter> InviteCodes = new Dictionary<string, Inviter>();
        public ArenaState Arena = new ArenaState();
        /// <summary>Recorded at run time: touches ("type,id1,id2,version"), shares.</summary>
        public List<string> Touches = new List<string>();
        public List<string> Shares = new List<string>();
    }

    public class PlayerState
    {
        public long AccId, Uid, RoleId;
        public string Name = "";
        public int Level = 1, Area = 1, VipDays, SVipDays;
        /// <summary>Unopened supply boxes (their ids), and whether a level-up reward waits.</summary>
        public List<int> SupplyBoxes = new List<int>();
        public bool LevelReward;
        /// <summary>Role creation time (start rules 2 and 5).</summary>
        public string CreateTime;
        /// <summary>Item id → count (currencies are items: 2 is the ingot).</summary>
        public Dictionary<int, long> Items = new Dictionary<int, long>();
        public List<int> Units = new List<int>();
        public List<int> Pilots = new List<int>();
    }

    /// <summary>One component group of one activity; each kind of component reads its own fields.</summary>
    public class Part
    {
        public int Module, Activity, Group;
        // Missions: count towards the task row's Count, and whether its reward is gained.
        public List<MissionState> Missions = new List<MissionState>();
        // Progress gift: the value and the thresholds gained.
        public uint Progress;
        public List<uint> ProgressGained = new List<uint>();
        // Market: the goods on sale and their bought counts (missing: every goods row of the group), refreshes used.
        public List<GoodsState> Goods;
        public uint FreeRefresh, CostRefresh;
        // Direct purchases: RechargeID → bought count.
        public Dictionary<int, uint> Purchased = new Dictionary<int, uint>();
        // Sign: current day (0: days since the activity's start + 1) and signed days (LoginTime).
        public uint CurDay;
        public List<uint> Signed = new List<uint>();
        // Copy levels (energy is the item count of the challenge main row's PropID).
        public List<LevelState> Levels = new List<LevelState>();
        // Lottery: draws, free draws left, times each row (Index) was drawn, and each row's reward "id#n".
        public uint Draws, FreeDraws;
        public Dictionary<uint, uint> Drawn = new Dictionary<uint, uint>();
        public Dictionary<uint, string> Pool = new Dictionary<uint, string>();
        // Dispatch: start (server seconds, 0 = idle) and whether it was completed early.
        public long DispatchStart;
        public bool DispatchDone;
        // Drop-item progress.
        public uint Drop;
        // Friend share: own code, bound inviter, invited count, shares done.
        public string ShareCode = "", InviterName = "";
        public uint InviterArea, InviteCount, Shares;
        // Survey.
        public bool SurveyGained;
    }

    public class MissionState { public int Task; public uint Count; public bool Gained; }
    public class GoodsState { public uint Id, Count; }
    public class LevelState { public uint Level, Count, FreeCount; public bool Passed; public long Start; }

    public class CentreState
    {
        /// <summary>Signed month-sign days (YTD as in TableMonthSignIn).</summary>
        public List<MonthSignState> MonthSigns = new List<MonthSignState>();
        public List<CentreTaskState> Tasks = new List<CentreTaskState>();
        public List<FoundationState> Foundations = new List<FoundationState>();
        public List<Activity_DropItemInCenter> DropItems = new List<Activity_DropItemInCenter>();
    }

    public class MonthSignState { public string Day; public bool Vip; }
    /// <summary>A centre task (TabID, Order): its count, completion and gained flag.</summary>
    public class CentreTaskState { public uint Id, Seq, Count; public bool Completed, Gained; }
    /// <summary>A centre foundation (TabID): bought, when, the all-people total and the gained tier ids.</summary>
    public class FoundationState { public uint Id, TotalCount; public bool Bought; public long BoughtTime; public List<uint> Gained = new List<uint>(); }
    /// <summary>A novice-login activity: current day (0: days since its start + 1) and the gained days.</summary>
    public class NoviceState { public uint Id, CurDay; public List<uint> Gained = new List<uint>(); }
    /// <summary>A composite activity: reached (RewardCount) and gained target rewards, and its tasks.</summary>
    public class CompositeState { public int Id; public uint GainedCount, RewardCount; public List<CompositeTaskState> Tasks = new List<CompositeTaskState>(); }
    public class CompositeTaskState { public uint Day, Table, Seq, Count; public bool Completed, Gained; }
    /// <summary>The centre's friend invitation: codes, how often the own code was used, and the reward tiers reached (Old: inviter's tiers).</summary>
    public class InviteState { public string SelfCode = "", OtherCode = ""; public uint UsedCount; public List<InviteTier> Awards = new List<InviteTier>(); }
    public class InviteTier { public bool Old; public uint Condition, Value; public int Num, GainedNum; }
    public class Inviter { public string Name = ""; public uint Area; }
    public class ArenaState { public uint Rank, Score; public List<PlayerRankData> Top = new List<PlayerRankData>(); }
}
