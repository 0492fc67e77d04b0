// Stand-in for the game server: answers the client's requests in process from its state (ServerState.cs), applies each
// action to that state, and sends the pushes that carry the changed components. It checks what a server would check
// from its state and the shared tables (open time, windows, counts, prices, limits) and refuses with a ResultCode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using ProtoBuf;
using ProtoMsg;
using Kind = ProtoMsg.MsgGameComponent.MsgId;
using Act = ProtoMsg.MsgModule_Activity.MsgId;
using Cost = System.Collections.Generic.List<(int Id, long Count)>;

public static partial class GameServer
{
    /// <summary>The live state of the run.</summary>
    public static State Current;

    /// <summary>Loads data/server_state.json, sets the clock, answers the client's network and fills its player managers.</summary>
    public static void ResetStandIn()
    {
        var options = new JsonSerializerOptions
        {
            IncludeFields = true, AllowTrailingCommas = true, ReadCommentHandling = JsonCommentHandling.Skip,
            UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
        };
        Current = JsonSerializer.Deserialize<State>(File.ReadAllText(ClientHost.DataPath("server_state.json")), options);
        ClientHost.Now = Date(Current.Now);
        GameNet.Main.Server = Answer;
        var p = Current.Player;
        var pm = PlayerManager.Instance;
        pm.AccId = p.AccId; pm.Uid = p.Uid; pm.RoleId = p.RoleId; pm.Name = p.Name; pm.Level = p.Level; pm.VipDays = p.VipDays; pm.SVipDays = p.SVipDays;
        pm.CreateTime = p.CreateTime == null ? 0 : Sec(Date(p.CreateTime));
        pm.Gundams.Clear(); pm.Gundams.UnionWith(p.Units);
        PilotManager.Instance.Pilots.Clear(); PilotManager.Instance.Pilots.UnionWith(p.Pilots);
        SupplyManager.Instance.SupplyBox.AddRange(p.SupplyBoxes.Cast<object>());
        HomeManager.Instance.CheckLevelReward = p.LevelReward;
        foreach (var item in p.Items) ItemManager.Instance.SetItemCount(item.Key, item.Value);
        RequestManager.CurrentAreaId = p.Area;
        if (Current.OpenServerTime != null) xPlayerPrefs.SetInt(RequestManager.OPENTIME, (int)Sec(Date(Current.OpenServerTime)));
    }

    /// <summary>The progress of one component group (made empty if the state has none).</summary>
    public static Part PartOf(int module, int activity, int group)
    {
        var p = Current.Parts.Find(x => x.Module == module && x.Activity == activity && x.Group == group);
        if (p == null) Current.Parts.Add(p = new Part { Module = module, Activity = activity, Group = group });
        return p;
    }

    /// <summary>The payment service's notice that the player paid for a recharge id: counts the purchase of every open
    /// activity's row with that RechargeID, grants its reward and pushes the purchase component.</summary>
    public static ResultCode Paid(int rechargeId)
    {
        var rows = Table<TableActivityPurchaseData.tData>().FindAll(r => r.RechargeID == rechargeId && Open(r.ModuleID, r.ActivityID) != null);
        if (rows.Count == 0) return ResultCode.NotInTime;
        foreach (var r in rows)
        {
            var p = PartOf(r.ModuleID, r.ActivityID, r.GroupID);
            p.Purchased.TryGetValue(rechargeId, out var n);
            if (r.Limit > 0 && n >= r.Limit || !InWindow(r.StartTime, r.EndTime)) return ResultCode.LimitReached;
            p.Purchased[rechargeId] = n + 1;
            var reward = Items(r.Reward);
            int extra = TableManager.GetRechargeData(rechargeId)?.AmountWithoutGift ?? 0;
            if (extra > 0) reward.Add(((int)AwardType.Ingot, extra));
            Grant(reward);
            Push(p, Kind.PurchaseLoad, new MsgGame_Update_Purchase_PUSH { oPurchase = Purchase(p) });
        }
        return ResultCode.Success;
    }

    // ---------------------------------------------------------------- dispatch

    class Refused : Exception { public readonly ResultCode Code; public Refused(ResultCode code) { Code = code; } }

    static void Check(bool ok, ResultCode code) { if (!ok) throw new Refused(code); }

    static (int, int) K(Enum module, Enum id) => (Convert.ToInt32(module), Convert.ToInt32(id));

    static readonly Dictionary<(int, int), Func<byte[], object>> Handlers = new Dictionary<(int, int), Func<byte[], object>>
    {
        [K(MsgModule.MsgModuleGame, Kind.HfActivityTimeCs)] = b => new MsgGame_Load_ActivityTime_SC { vecTime = Current.ActivityTimes },
        [K(MsgModule.MsgModuleGame, Kind.GameLoadActivity)] = b => LoadActivity(D<MsgGame_Load_Activity_CS>(b).uiModuleID),
        [K(MsgModule.MsgModuleGame, Kind.ComponentCall_CS)] = b => Call(D<MsgGame_Call_CS>(b)),
        // A state whose start-time list is null ("StartTimes": null) has none to give: the load fails.
        [K(MsgModule.MsgModuleActivity, Act.LoadStartTimeCs)] = b => { Check(Current.StartTimes != null, ResultCode.Failed); return new Msg_Activity_LoadStartTime_SC { vecActivity = Current.StartTimes }; },
        [K(MsgModule.MsgModuleActivity, Act.LoadNoviceSignCs)] = b => LoadNovice(),
        [K(MsgModule.MsgModuleActivity, Act.GainLoginedSign)] = GainNovice,
        [K(MsgModule.MsgModuleActivity, Act.LoadSignTaskCs)] = b => LoadSignTask(),
        [K(MsgModule.MsgModuleActivity, Act.un_msg_gain_sign_task_award)] = GainSignTask,
        [K(MsgModule.MsgModuleActivity, Act.LoadMonthSignCs)] = b => LoadMonthSign(),
        [K(MsgModule.MsgModuleActivity, Act.EGameActivitySC_Signed)] = MonthSign,
        [K(MsgModule.MsgModuleActivity, Act.EGameActivitySC_Repair)] = MonthRepair,
        [K(MsgModule.MsgModuleActivity, Act.EGameActivityCS_LoadOperatingActivityTask)] = b => LoadComposite(),
        [K(MsgModule.MsgModuleActivity, Act.un_msg_gain_activity_task)] = GainCompositeTask,
        [K(MsgModule.MsgModuleActivity, Act.GainedOpenSvrTargetReward)] = GainTargetReward,
        [K(MsgModule.MsgModuleActivity, Act.Msg_Activity_BuyFundation)] = BuyFoundation,
        [K(MsgModule.MsgModuleActivity, Act.Msg_GainedFundation)] = GainFoundation,
        [K(MsgModule.MsgModuleActivity, Act.EGameActivityCS_LoadDropItemInCenter)] = b => new Msg_Activity_LoadDropItemInCenter_SC { vecDropItem = Current.Centre.DropItems },
        [K(MsgModule.MsgModuleActivity, Act.Activity_Open_CS)] = b => null,
        [K(MsgModule.MsgModuleActivity, Act.EGameActivityCS_TouchInterface)] = Touch,
        [K(MsgModule.MsgModuleActivity, MsgModule_Develop.MsgId.EMsgId_Share_Info_CS)] = ShareGlory,
        [K(MsgModule.Friend, MsgModule_Friend.MsgId.Msg_GetFriendInviteAward)] = b => InviteAward(),
        [K(MsgModule.Friend, MsgModule_Friend.MsgId.Msg_UseInviteCode)] = UseInviteCode,
        [K(MsgModule.MODULE_RANK, MsgModule_Rank.MsgId.MSG_GETARENARANK_CS)] = b => ArenaRank(),
    };

    // Component calls (MsgGame_Call_CS.uiMsgID) → handler of (message bytes, component group) returning the reply's oData.
    static readonly Dictionary<int, Func<byte[], Part, object>> Calls = new Dictionary<int, Func<byte[], Part, object>>
    {
        [19] = GainProgress,
        [22] = GainMission,
        [32] = Sign,
        [(int)Kind.MsgId_Refresh_Market] = RefreshMarket,
        [(int)Kind.MsgId_Buy_Market] = BuyMarket,
        [(int)Kind.MsgId_Drag_Lottery] = DrawLottery,
        [(int)MsgDefine.MsgGame_Attack_Copy_CS] = AttackCopy,
        [(int)GameNetClient.Msg_Game_ActivityType.Msg_Game_ActivityType_StartDispatch] = StartDispatch,
        [(int)GameNetClient.Msg_Game_ActivityType.Msg_Game_ActivityType_CompleteDispatch] = CompleteDispatch,
        [(int)GameNetClient.Msg_Game_ActivityType.Msg_Game_ActivityType_GainDispatch] = GainDispatch,
        [48] = UseShareCode,
        [50] = (b, p) => { p.Shares++; return null; },
        [60] = GainSurvey,
    };

    static ServerReply Answer(int module, int id, byte[] body)
    {
        if (!Handlers.TryGetValue((module, id), out var handler))
            return new ServerReply { Code = ResultCode.InvalidRequest };
        try { return new ServerReply { Code = ResultCode.Success, Data = GameNet.ToBytes(handler(body)) }; }
        catch (Refused r) { return new ServerReply { Code = r.Code }; }
    }

    static object Call(MsgGame_Call_CS call)
    {
        Check(Calls.TryGetValue((int)call.uiMsgID, out var handler), ResultCode.InvalidRequest);
        Check(Open((int)call.uiModuleID, (int)call.uiActivityID) != null, ResultCode.NotInTime);
        return new MsgGame_Call_SC { oData = GameNet.ToBytes(handler(call.oData, PartOf((int)call.uiModuleID, (int)call.uiActivityID, (int)call.uiGroupID))) };
    }

    static T D<T>(byte[] data) => GameNet.Deserialize<T>(data);

    static void Push(Part p, Kind kind, object msg) =>
        GameNet.Main.DeliverPush((int)MsgModule.MsgModuleGame, (int)Kind.MsgGameComponentSC_Component_Update, GameNet.ToBytes(new MsgGame_Update_PUSH
        {
            uiModuleID = (uint)p.Module, uiActivityID = (uint)p.Activity, uiGroupID = (uint)p.Group, uiMsgID = (uint)kind, oData = GameNet.ToBytes(msg),
        }));

    static void PushActivity(Act id, object msg) => GameNet.Main.DeliverPush((int)MsgModule.MsgModuleActivity, (int)id, GameNet.ToBytes(msg));

    // ---------------------------------------------------------------- time, tables, items

    static DateTime Now => ClientHost.Now;
    static long Sec(DateTime time) => PlayerManager.ToServerSecond(time);

    static DateTime Date(string s) => DateTime.ParseExact(s.Trim(), Utils.DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
    static DateTime Date(string date, string time) => Date(date).Add(string.IsNullOrEmpty(time) ? TimeSpan.Zero : TimeSpan.Parse(time, CultureInfo.InvariantCulture));
    static DateTime Opened => Current.OpenServerTime == null ? DateTime.MinValue : Date(Current.OpenServerTime);
    static DateTime Created => Current.Player.CreateTime == null ? DateTime.MinValue : Date(Current.Player.CreateTime).Date;

    static DateTime Start(uint rule, string date, string time) =>
        rule == 1 ? Opened : rule == 2 ? Created : rule == 5 ? Created.AddDays(7) : Date(date, time);

    // An activity is open from its start (by its rule) for its days (0: for ever), on the servers its filter names.
    static bool Valid(uint rule, string date, string time, uint days, uint filter, string serverTime)
    {
        bool newServer = (Now.Date - Opened.Date).TotalDays < 7;
        if (filter == 1 && !newServer || filter == 2 && newServer) return false;
        if (filter == 4 && Opened < Date(serverTime) || filter == 5 && Opened >= Date(serverTime)) return false;
        var start = Start(rule, date, time);
        var now = rule == 4 ? Created : Now;
        return start <= now && (days == 0 || now < start.AddDays(days));
    }

    static bool Valid(MsgGame_ActivityTime t) => Valid(t.uiRuleType, t.strDate, t.strTime, t.uiDay, t.uiServerType, t.strServerTime);
    static bool Valid(Activity_StartTime t) => Valid(t.uiTimeRule, t.strDate, t.strTime, t.uiDuration, t.uiServerType, t.strSvrTime);

    static MsgGame_ActivityTime Open(int module, int activity) =>
        Current.ActivityTimes.Find(t => t.uiModuleID == module && t.uiActivityID == activity && Valid(t));

    /// <summary>An open centre (type 1), novice-login (2) or composite (3) activity.</summary>
    static Activity_StartTime OpenStart(uint type, uint id) => Current.StartTimes.Find(t => t.uiType == type && t.uiId == id && Valid(t));

    static uint DayOf(DateTime start) => (uint)Math.Max(0, (Now.Date - start.Date).Days) + 1;

    static bool InWindow(string start, string end) => string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end) || Now > Date(start) && Now < Date(end);

    static List<T> Table<T>() => TableLoader.Rows<T>(typeof(T).DeclaringType.Name);
    static List<T> Rows<T>(int m, int a, int g = -1) => Table<T>().FindAll(r => Int(r, "ModuleID") == m && Int(r, "ActivityID") == a && (g < 0 || Int(r, "GroupID") == g));
    static List<T> Rows<T>(Part p) => Rows<T>(p.Module, p.Activity, p.Group);
    static int Int(object row, string field) { var f = row.GetType().GetField(field); return f == null ? 0 : Convert.ToInt32(f.GetValue(row)); }
    static string Str(object row, string field) => row.GetType().GetField(field)?.GetValue(row) as string;

    /// <summary>Refuses when the group's main row (StartTime/EndTime) is out of its window.</summary>
    static void InMain<T>(Part p)
    {
        var main = Rows<T>(p).FirstOrDefault();
        Check(main == null || InWindow(Str(main, "StartTime"), Str(main, "EndTime")), ResultCode.NotInTime);
    }

    /// <summary>Items of "id#count|id#count", each count times n.</summary>
    static Cost Items(string text, long n = 1) => Utils.GetReward(text).Select(i => ((int)i.uiId, i.uiCount * n)).ToList();

    static Cost Pairs(long n, params int[] idCount)
    {
        var list = new Cost();
        for (int i = 0; i + 1 < idCount.Length; i += 2)
            if (idCount[i] != 0) list.Add((idCount[i], idCount[i + 1] * n));
        return list;
    }

    static long Count(int id) => Current.Player.Items.TryGetValue(id, out var c) ? c : 0;
    static uint UCount(int id) => (uint)Math.Clamp(Count(id), 0, uint.MaxValue);

    static void SetCount(int id, long count)
    {
        Current.Player.Items[id] = count;
        ItemManager.Instance.SetItemCount(id, count);
    }

    static void Take(Cost cost)
    {
        Check(cost.GroupBy(c => c.Id).All(g => Count(g.Key) >= g.Sum(c => c.Count)), ResultCode.NotEnoughItems);
        foreach (var c in cost) SetCount(c.Id, Count(c.Id) - c.Count);
    }

    // Adds the items; an item of type 5 (unit) or 7 (pilot) also makes the player own its RelationID.
    static List<MsgGame_Reward> Grant(Cost items)
    {
        var given = new List<MsgGame_Reward>();
        foreach (var (id, n) in items)
        {
            if (id == 0 || n <= 0) continue;
            SetCount(id, Count(id) + n);
            given.Add(new MsgGame_Reward { uiID = (uint)id, uiCount = (uint)n });
            var row = TableManager.GetItem((uint)id);
            if (row?.type == 5 && !Current.Player.Units.Contains(row.RelationID)) { Current.Player.Units.Add(row.RelationID); PlayerManager.Instance.Gundams.Add(row.RelationID); }
            if (row?.type == 7 && !Current.Player.Pilots.Contains(row.RelationID)) { Current.Player.Pilots.Add(row.RelationID); PilotManager.Instance.Pilots.Add(row.RelationID); }
        }
        return given;
    }

    // ---------------------------------------------------------------- component messages (load and push)

    static readonly Dictionary<int, Type> LoadTypes = new Dictionary<int, Type>
    {
        [1] = typeof(MsgGameActivity_LimitMarket), [2] = typeof(MsgGameActivity_DailyRecharge1), [3] = typeof(MsgGameActivity_ExchangeMarket),
        [4] = typeof(MsgGameActivity_DailyRecharge2), [5] = typeof(MsgGameActivity_DiscountMarket), [6] = typeof(MsgGameActivity_CommonCopy),
        [7] = typeof(MsgGameActivity_HaloCopy), [8] = typeof(MsgGameActivity_AegisGundam), [9] = typeof(MsgGameActivity_Kshatriya),
        [10] = typeof(MsgGameActivity_SEEDTheme), [11] = typeof(MsgGameActivity_FirstRecharge), [12] = typeof(MsgGameActivity_CommonBonus),
        [13] = typeof(MsgGameActivity_BattleAction), [14] = typeof(MsgGameActivity_LotteryCopy), [15] = typeof(MsgGameActivity_TeamTask),
        [16] = typeof(MsgGameActivity_FriendInvite), [17] = typeof(MsgGameActivity_Survey),
    };

    // Element type of a load list → the groups the tables give the activity for it, and the message of one group.
    static readonly Dictionary<Type, (Func<int, int, IEnumerable<int>> Groups, Func<Part, object> Build)> Kinds =
        new Dictionary<Type, (Func<int, int, IEnumerable<int>>, Func<Part, object>)>
        {
            [typeof(MsgGame_MissionMgr)] = (Groups<TableActivityMissionTask.tData>, Missions),
            [typeof(MsgGame_Progress)] = (Groups<TableActivityProgressGift.tData>, Progress),
            [typeof(MsgGame_Market)] = (Groups<TableActivityGoodsData.tData>, Market),
            [typeof(MsgGame_Purchase)] = (Groups<TableActivityPurchaseData.tData>, Purchase),
            [typeof(MsgGame_Sign)] = (Groups<TableActivitySignData.tData>, Sign),
            [typeof(MsgGame_Copy)] = (Groups<TableActivityChallengeData.tData>, Copy),
            [typeof(MsgGame_Lottery)] = (Groups<TableActivityLotteryData.tData>, Lottery),
            [typeof(MsgGame_Dispatch)] = (Groups<TableActivityCDRewardReward.tData>, Dispatch),
            [typeof(MsgGame_DropItem)] = (Groups<TableActivityDropItemMain.tData>, DropItem),
            [typeof(MsgGame_FriendShare)] = ((m, a) => new[] { 0 }, FriendShare),
            [typeof(MsgGame_Question)] = ((m, a) => new[] { 0 }, Question),
        };

    static IEnumerable<int> Groups<T>(int m, int a) => Rows<T>(m, a).Select(r => Int(r, "GroupID")).Distinct();

    // Lists the tasks the state has progress for, and those without a window or whose window holds now.
    static MsgGame_MissionMgr Missions(Part p)
    {
        var mgr = new MsgGame_MissionMgr { uiGroupID = (uint)p.Group };
        foreach (var r in Rows<TableActivityMissionTask.tData>(p))
        {
            var s = p.Missions.Find(x => x.Task == r.TaskID);
            if (s == null && !InWindow(r.StartTime, r.EndTime)) continue;
            uint count = s?.Count ?? 0;
            mgr.vecMission.Add(new MsgGame_Mission { uiTaskID = (uint)r.TaskID, uiCount = count, bCompleted = count >= r.Count, bGained = s?.Gained == true });
        }
        return mgr;
    }

    static MsgGame_Progress Progress(Part p) => new MsgGame_Progress { uiCount = p.Progress, uiGroupID = (uint)p.Group, vecGained = p.ProgressGained.ToList() };

    static List<GoodsState> Goods(Part p) =>
        p.Goods ??= Rows<TableActivityGoodsData.tData>(p).Select(r => new GoodsState { Id = (uint)r.GoodsID }).ToList();

    static MsgGame_Market Market(Part p) => new MsgGame_Market
    {
        uiCostRefresh = p.CostRefresh, uiFreeRefresh = p.FreeRefresh, uiGroupID = (uint)p.Group,
        vecGoods = Goods(p).Select(g => new MsgGame_Market_vecGoods_Item { uiID = g.Id, uiCount = g.Count }).ToList(),
    };

    static MsgGame_Purchase Purchase(Part p) => new MsgGame_Purchase
    {
        uiGroupID = (uint)p.Group,
        vecGoods = Rows<TableActivityPurchaseData.tData>(p).Select(r => new MsgGame_Purchase_vecGoods_Item
            { uiID = (uint)r.RechargeID, uiCount = p.Purchased.GetValueOrDefault(r.RechargeID) }).ToList(),
    };

    static uint CurDay(Part p)
    {
        var t = Open(p.Module, p.Activity);
        return p.CurDay > 0 ? p.CurDay : t == null ? 0 : DayOf(Start(t.uiRuleType, t.strDate, t.strTime));
    }

    static MsgGame_Sign Sign(Part p) => new MsgGame_Sign { uiCurDay = CurDay(p), uiGroupID = (uint)p.Group, vecSigned = p.Signed.ToList() };

    static LevelState LevelOf(Part p, uint level)
    {
        var l = p.Levels.Find(x => x.Level == level);
        if (l == null) p.Levels.Add(l = new LevelState { Level = level });
        return l;
    }

    static MsgGame_Copy Copy(Part p)
    {
        var main = Rows<TableActivityChallengeMain.tData>(p).FirstOrDefault();
        return new MsgGame_Copy
        {
            uiGroupID = (uint)p.Group, uiVigour = main == null ? 0 : UCount(main.PropID),
            vecLevel = Rows<TableActivityChallengeData.tData>(p).Select(r => LevelOf(p, (uint)r.Level)).Select(l => new MsgGame_Copy_Level
                { uiID = l.Level, bPassed = l.Passed, uiCount = l.Count, uiFreeCount = l.FreeCount, llStart = l.Start }).ToList(),
        };
    }

    static MsgGame_Lottery Lottery(Part p) => new MsgGame_Lottery
    {
        uiCount = p.Draws, uiFreeCount = p.FreeDraws, uiGroupID = (uint)p.Group,
        vecReward = p.Drawn.Select(d => new MsgGame_Reward { uiID = d.Key, uiCount = d.Value }).ToList(),
    };

    static MsgGame_Dispatch Dispatch(Part p) => new MsgGame_Dispatch { bCompleted = p.DispatchDone, llStrart = p.DispatchStart, uiGroupID = (uint)p.Group };
    static MsgGame_DropItem DropItem(Part p) => new MsgGame_DropItem { uiCount = p.Drop, uiGroupID = (uint)p.Group };
    static MsgGame_FriendShare FriendShare(Part p) => new MsgGame_FriendShare
        { strInviteRoleName = p.InviterName, strShareCode = p.ShareCode, uiInviteCount = p.InviteCount, uiInviteRoleArea = p.InviterArea };
    static MsgGame_Question Question(Part p) => new MsgGame_Question { bGained = p.SurveyGained, uiGroupID = (uint)p.Group };

    // One head per open activity of the module that has a main row, with its own message holding every component group.
    static MsgGame_Load_Activity_SC LoadActivity(uint module)
    {
        var sc = new MsgGame_Load_Activity_SC();
        Check(LoadTypes.TryGetValue((int)module, out var type), ResultCode.InvalidRequest);
        var mains = Table<TableActivityMainTableData.tData>();
        foreach (var t in Current.ActivityTimes)
        {
            int m = (int)module, a = (int)t.uiActivityID;
            if (t.uiModuleID != module || !Valid(t) || !mains.Exists(r => r.ModuleID == m && r.ActivityID == a) || sc.oHead.Exists(h => h.uiActivityID == a))
                continue;
            var msg = Activator.CreateInstance(type);
            foreach (var f in type.GetFields())
                if (f.GetValue(msg) is IList list && Kinds.TryGetValue(f.FieldType.GetGenericArguments()[0], out var kind))
                    foreach (var g in kind.Groups(m, a))
                        list.Add(kind.Build(PartOf(m, a, g)));
            sc.oHead.Add(new MsgGame_Load_Activity_SC_oHead_Item { uiModuleID = module, uiActivityID = (uint)a, oData = GameNet.ToBytes(msg) });
        }
        return sc;
    }

    // ---------------------------------------------------------------- component calls

    static object GainProgress(byte[] b, Part p)
    {
        uint threshold = D<MsgGame_Gain_Progress_CS>(b).uiProgress;
        InMain<TableActivityProgressMain.tData>(p);
        var row = Rows<TableActivityProgressGift.tData>(p).Find(r => r.Progress == threshold);
        Check(row != null, ResultCode.InvalidRequest);
        Check(!p.ProgressGained.Contains(threshold), ResultCode.AlreadyGained);
        Check(p.Progress >= threshold, ResultCode.InvalidRequest);
        p.ProgressGained.Add(threshold);
        Grant(Items(row.Reward));
        Push(p, Kind.ProgressLoad, new MsgGame_Update_Progress_PUSH { oProgress = Progress(p) });
        return new MsgGame_Gain_Progress_SC();
    }

    static object GainMission(byte[] b, Part p)
    {
        uint task = D<MsgGame_Gain_Mission_CS>(b).uiID;
        InMain<TableActivityMissionMain.tData>(p);
        var row = Rows<TableActivityMissionTask.tData>(p).Find(r => r.TaskID == task);
        Check(row != null, ResultCode.InvalidRequest);
        var s = p.Missions.Find(x => x.Task == row.TaskID) ?? new MissionState { Task = row.TaskID };
        Check(!s.Gained, ResultCode.AlreadyGained);
        Check(s.Count >= row.Count, ResultCode.InvalidRequest);
        s.Gained = true;
        if (!p.Missions.Contains(s)) p.Missions.Add(s);
        Grant(Items(row.Reward));
        Push(p, Kind.MisstionLoad, new MsgGame_Update_Mission_PUSH { oMissonMgr = Missions(p) });
        return new MsgGame_Gain_Mission_SC();
    }

    // Signs the current day (the request names no day) and grants that day's row.
    static object Sign(byte[] b, Part p)
    {
        InMain<TableActivitySignMain.tData>(p);
        uint day = CurDay(p);
        var row = Rows<TableActivitySignData.tData>(p).Find(r => r.LoginTime == day);
        Check(row != null, ResultCode.NotInTime);
        Check(!p.Signed.Contains(day), ResultCode.AlreadyGained);
        p.Signed.Add(day);
        Grant(Items(row.Reward));
        Push(p, Kind.SignLoad, new MsgGame_Update_Sign_PUSH { oSign = Sign(p) });
        return null;
    }

    // A free refresh while any is left, else a paid one (GoodsRefreshPrice by Times) up to RefreshLimit; the goods on
    // sale move on to the next ones of the table, as many as were on sale, with nothing bought.
    static object RefreshMarket(byte[] b, Part p)
    {
        InMain<TableActivityGoodsMain.tData>(p);
        var main = Rows<TableActivityGoodsMain.tData>(p).FirstOrDefault();
        if (main != null && p.FreeRefresh < main.FreeRefresh)
            p.FreeRefresh++;
        else
        {
            Check(main != null && p.CostRefresh < main.RefreshLimit, ResultCode.LimitReached);
            var prices = Rows<TableActivityGoodsRefreshPrice.tData>(p).OrderBy(r => r.Times).ToList();
            var price = prices.Find(r => r.Times == p.CostRefresh + 1) ?? prices.LastOrDefault();
            if (price != null) Take(Items(price.Cost));
            p.CostRefresh++;
        }
        var all = Rows<TableActivityGoodsData.tData>(p);
        var shown = Goods(p);
        int n = shown.Count > 0 ? Math.Min(shown.Count, all.Count) : all.Count;
        int from = shown.Count > 0 ? all.FindIndex(r => r.GoodsID == shown[^1].Id) + 1 : 0;
        p.Goods = Enumerable.Range(0, n).Select(i => new GoodsState { Id = (uint)all[(from + i) % all.Count].GoodsID }).ToList();
        Push(p, Kind.GiftBoxLoad, new MsgGame_Update_Market_PUSH { bClearGoods = true, oMarket = Market(p) });
        return null;
    }

    // Price: the GiftChangePrice row for the next purchase of these goods (or its last row), else NewPrice.
    static object BuyMarket(byte[] b, Part p)
    {
        uint id = D<MsgGame_Buy_Market_CS>(b).uiGoodsID;
        InMain<TableActivityGoodsMain.tData>(p);
        var row = Rows<TableActivityGoodsData.tData>(p).Find(r => r.GoodsID == id);
        var goods = Goods(p).Find(g => g.Id == id);
        Check(row != null && goods != null, ResultCode.InvalidRequest);
        Check(InWindow(row.StartTime, row.EndTime), ResultCode.NotInTime);
        Check(row.Limit == 0 || goods.Count < row.Limit, ResultCode.LimitReached);
        Check(row.LimitType == 1 ? Current.Player.Units.Contains(row.LimitValue) : row.LimitType != 2 || Current.Player.Pilots.Contains(row.LimitValue), ResultCode.InvalidRequest);
        var changes = Rows<TableActivityGiftChangePrice.tData>(p).FindAll(r => r.GoodsID == row.GoodsID);
        var change = changes.Find(r => r.PurchaseNum == goods.Count + 1) ?? changes.LastOrDefault();
        Take(Items(change != null ? change.Price : row.NewPrice));
        goods.Count++;
        var given = Grant(Items(row.Reward));
        Push(p, Kind.GiftBoxLoad, new MsgGame_Update_Market_PUSH { oMarket = Market(p) });
        // Energy goods: the activity's copies whose energy item was given are pushed with their new energy.
        foreach (var m in Rows<TableActivityChallengeMain.tData>(p.Module, p.Activity).Where(m => given.Exists(g => g.uiID == m.PropID)))
            Push(PartOf(p.Module, p.Activity, m.GroupID), Kind.ChallengeLoad, new MsgGame_Update_Copy_PUSH { oCopy = Copy(PartOf(p.Module, p.Activity, m.GroupID)) });
        return new MsgGame_Buy_Market_SC();
    }

    // One draw is free while free draws are left; otherwise each costs the main row's Cost. Draws take the group's
    // rows in Index order, round and round, and grant each row's reward from the state's Pool.
    static object DrawLottery(byte[] b, Part p)
    {
        uint n = Math.Max(1, D<MsgGame_Drag_Lottery_CS>(b).uiCount);
        InMain<TableActivityLotteryMain.tData>(p);
        var rows = Rows<TableActivityLotteryData.tData>(p).OrderBy(r => r.Index).ToList();
        Check(rows.Count > 0, ResultCode.InvalidRequest);
        if (n == 1 && p.FreeDraws > 0) p.FreeDraws--;
        else Take(Items(Rows<TableActivityLotteryMain.tData>(p).FirstOrDefault()?.Cost, n));
        var sc = new MsgGame_Drag_Lottery_SC();
        for (int i = 0; i < n; i++)
        {
            uint index = (uint)rows[(int)(p.Draws++ % rows.Count)].Index;
            p.Drawn[index] = p.Drawn.GetValueOrDefault(index) + 1;
            sc.vecReward.AddRange(Grant(Items(p.Pool.GetValueOrDefault(index))));
        }
        Push(p, Kind.TransferLoad, new MsgGame_Update_Lottery_PUSH { oLottery = Lottery(p) });
        return sc;
    }

    // A level opens once its PrevLevel is passed. A single run is free with a free count left or once the free
    // cooldown (main FreeTime from the level's Start) has passed; otherwise runs cost the level's ItemID, or its
    // Energy_Spend of the main row's PropID. A win passes the level, gives FristReward the first time and RewardShow each run.
    static object AttackCopy(byte[] b, Part p)
    {
        var cs = D<MsgGame_Attack_Copy_CS>(b);
        InMain<TableActivityChallengeMain.tData>(p);
        var row = Rows<TableActivityChallengeData.tData>(p).Find(r => r.Level == cs.uiID);
        Check(row != null && InWindow(row.StartTime, row.EndTime), ResultCode.NotInTime);
        Check(row.PrevLevel <= 0 || LevelOf(p, (uint)row.PrevLevel).Passed, ResultCode.InvalidRequest);
        var main = Rows<TableActivityChallengeMain.tData>(p).FirstOrDefault();
        var level = LevelOf(p, cs.uiID);
        uint n = Math.Max(1, cs.uiCount);
        long now = Sec(Now);
        if (n == 1 && level.FreeCount > 0) level.FreeCount--;
        else if (n == 1 && main != null && main.FreeTime > 0 && level.Start > 0 && now >= level.Start + main.FreeTime) level.Start = now;
        else Take(!string.IsNullOrEmpty(row.ItemID) ? Items(row.ItemID, n) : Pairs(n, main?.PropID ?? 0, row.Energy_Spend));
        var sc = new MsgGame_Attack_Copy_SC();
        if (cs.bWin)
        {
            if (!level.Passed) sc.vecFirstReward = Grant(Items(row.FristReward));
            for (uint i = 1; i <= n; i++)
                sc.vecCurReward.Add(new MsgGame_Copy_Reward { uiTimes = i, vecReward = Grant(Items(row.RewardShow)) });
            level.Passed = true;
        }
        level.Count += n;
        Push(p, Kind.ChallengeLoad, new MsgGame_Update_Copy_PUSH { oCopy = Copy(p) });
        return sc;
    }

    static TableActivityCDRewardReward.tData DispatchRow(Part p)
    {
        InMain<TableActivityCDRewardMain.tData>(p);
        var row = Rows<TableActivityCDRewardReward.tData>(p).FirstOrDefault();
        Check(row != null, ResultCode.InvalidRequest);
        return row;
    }

    static object StartDispatch(byte[] b, Part p)
    {
        DispatchRow(p);
        Check(p.DispatchStart == 0, ResultCode.LimitReached);
        p.DispatchStart = Sec(Now);
        p.DispatchDone = false;
        Push(p, Kind.DispatchLoad, new MsgGame_Update_Dispatch_PUSH { oDispatch = Dispatch(p) });
        return null;
    }

    // Completes the running dispatch and (uiCount - 1) more at once, for ingots: one per CD of the time left, and
    // ceil(Time / CD) for each further run, whose rewards are granted at once.
    static object CompleteDispatch(byte[] b, Part p)
    {
        var row = DispatchRow(p);
        uint runs = Math.Max(1, D<MsgGame_Complete_Dispatch_CS>(b).uiCount);
        Check(p.DispatchStart > 0 && !p.DispatchDone, ResultCode.InvalidRequest);
        long cd = Math.Max(1, Rows<TableActivityCDRewardMain.tData>(p).FirstOrDefault()?.CD ?? 1);
        long left = Math.Max(0, p.DispatchStart + row.Time - Sec(Now));
        long price = (left + cd - 1) / cd + (row.Time + cd - 1) / cd * (runs - 1);
        Take(new Cost { ((int)AwardType.Ingot, price) });
        p.DispatchDone = true;
        Grant(Items(row.Reward, runs - 1));
        Push(p, Kind.DispatchLoad, new MsgGame_Update_Dispatch_PUSH { oDispatch = Dispatch(p) });
        return null;
    }

    static object GainDispatch(byte[] b, Part p)
    {
        var row = DispatchRow(p);
        Check(p.DispatchStart > 0 && (p.DispatchDone || Sec(Now) >= p.DispatchStart + row.Time), ResultCode.InvalidRequest);
        p.DispatchStart = 0;
        p.DispatchDone = false;
        Grant(Items(row.Reward));
        Push(p, Kind.DispatchLoad, new MsgGame_Update_Dispatch_PUSH { oDispatch = Dispatch(p) });
        return null;
    }

    // Binds the inviter of a code the server knows, once, up to the activity's InputCodeLevel.
    static object UseShareCode(byte[] b, Part p)
    {
        string code = D<MsgGame_UseCode_FriendShare_CS>(b).strCode ?? "";
        var row = Rows<TableActivityFriendShare.tData>(p.Module, p.Activity).FirstOrDefault();
        Check(string.IsNullOrEmpty(p.InviterName), ResultCode.AlreadyGained);
        Check(row == null || Current.Player.Level <= row.InputCodeLevel, ResultCode.InvalidRequest);
        Current.InviteCodes.TryGetValue(code, out var inviter);
        Check(code != p.ShareCode && inviter != null, ResultCode.InvalidRequest);
        p.InviterName = inviter.Name;
        p.InviterArea = inviter.Area;
        Push(p, Kind.FriendShareLoad, new MsgGame_Update_FriendShare_PUSH { oFriendShare = FriendShare(p) });
        return null;
    }

    static object GainSurvey(byte[] b, Part p)
    {
        Check(!p.SurveyGained, ResultCode.AlreadyGained);
        p.SurveyGained = true;
        Grant(Items(Rows<TableActivityQuestionnaire.tData>(p).FirstOrDefault()?.Reward));
        Push(p, Kind.SurveyLoad, new MsgGame_Update_Question_PUSH { oData = Question(p) });
        return null;
    }

    // ---------------------------------------------------------------- novice login

    static uint NoviceDay(NoviceState s, Activity_StartTime t) => s.CurDay > 0 ? s.CurDay : DayOf(Start(t.uiTimeRule, t.strDate, t.strTime));

    static NoviceState NoviceOf(uint id)
    {
        var s = Current.NoviceLogins.Find(x => x.Id == id);
        if (s == null) Current.NoviceLogins.Add(s = new NoviceState { Id = id });
        return s;
    }

    static object LoadNovice()
    {
        var sc = new Msg_LoadLoginedSign_SC();
        foreach (var t in Current.StartTimes.Where(t => t.uiType == 2 && Valid(t)))
        {
            var s = NoviceOf(t.uiId);
            sc.vecSign.Add(new Msg_LoadLoginedSign_SC_vecSign_Item
            {
                uiId = s.Id, uiCurDay = NoviceDay(s, t),
                vecDay = s.Gained.Select(d => new Msg_LoadLoginedSign_SC_vecDay_Item { uiDay = d }).ToList(),
            });
        }
        return sc;
    }

    // Only today's day can be claimed, once; it grants the reward row (ID, Day).
    static object GainNovice(byte[] b)
    {
        var cs = D<Msg_GainLoginedSign_CS>(b);
        var t = OpenStart(2, cs.uiId);
        Check(t != null, ResultCode.NotInTime);
        var s = NoviceOf(cs.uiId);
        Check(NoviceDay(s, t) == cs.uiDay, ResultCode.NotInTime);
        Check(!s.Gained.Contains(cs.uiDay), ResultCode.AlreadyGained);
        var row = Table<TableNoviceLoginReward.tData>().Find(r => r.ID == cs.uiId && r.Day == cs.uiDay);
        Check(row != null, ResultCode.InvalidRequest);
        s.Gained.Add(cs.uiDay);
        Grant(Pairs(1, row.Reward1, row.Num1, row.Reward2, row.Num2, row.Reward3, row.Num3));
        return new Msg_GainLoginedSign_SC { uiId = cs.uiId, oDay = new Msg_GainLoginedSign_SC_oDay_Type { uiDay = cs.uiDay } };
    }

    // ---------------------------------------------------------------- activity centre

    static bool CentreOpen(uint tab) => OpenStart(1, tab) != null;

    static object LoadSignTask()
    {
        var sc = new Msg_LoadSignTask_SC();
        foreach (var t in Current.Centre.Tasks.Where(t => CentreOpen(t.Id)))
            sc.vecTask.Add(Task(t));
        foreach (var tab in Table<TableActivityCenterPublic.tData>().Select(r => (uint)r.TabID).Distinct().Where(CentreOpen))
        {
            var f = FoundationOf(tab);
            sc.vecFundation.Add(new Activity_Fundation { uiId = f.Id, bBought = f.Bought, llBoughtTimestamp = f.BoughtTime, uiTotalCount = f.TotalCount, vecGained = f.Gained.ToList() });
        }
        return sc;
    }

    static Msg_LoadSignTask_SC_vecTask_Item Task(CentreTaskState t) =>
        new Msg_LoadSignTask_SC_vecTask_Item { uiId = t.Id, uiSeq = t.Seq, uiCount = t.Count, bComplete = t.Completed, bGain = t.Gained };

    // An exchange task (ApiName 20) takes its needed items uiCount times, up to Condition2 exchanges in all; any other
    // task gives its reward once it is completed.
    static object GainSignTask(byte[] b)
    {
        var cs = D<Msg_GainSignTaskAward_CS>(b);
        Check(CentreOpen(cs.uiId), ResultCode.NotInTime);
        var row = Table<TableActivityCenterTaskReward.tData>().Find(r => r.TabID == cs.uiId && r.Order == cs.uiSeq);
        Check(row != null, ResultCode.InvalidRequest);
        var t = Current.Centre.Tasks.Find(x => x.Id == cs.uiId && x.Seq == cs.uiSeq);
        if (t == null) Current.Centre.Tasks.Add(t = new CentreTaskState { Id = cs.uiId, Seq = cs.uiSeq });
        Check(!t.Gained, ResultCode.AlreadyGained);
        long n = 1;
        if (row.ApiName == 20)
        {
            n = Math.Max(1, cs.uiCount);
            Check(row.Condition2 <= 0 || t.Count + n <= row.Condition2, ResultCode.LimitReached);
            Take(Pairs(n, row.Condition0, row.Condition1, row.Condition3, row.Condition4, row.Condition5, row.Condition6, row.Condition7, row.Condition8));
            t.Count += (uint)n;
            t.Gained = row.Condition2 > 0 && t.Count >= row.Condition2;
        }
        else
        {
            Check(t.Completed, ResultCode.InvalidRequest);
            t.Gained = true;
        }
        Grant(Pairs(n, row.Reward0, row.RewardNum0, row.Reward1, row.RewardNum1, row.Reward2, row.RewardNum2, row.Reward3, row.RewardNum3));
        PushActivity(Act.EGameActivitySC_SignTask, new Msg_UpdateSignTask_PUSH { oTask = Task(t) });
        return null;
    }

    static FoundationState FoundationOf(uint tab)
    {
        var f = Current.Centre.Foundations.Find(x => x.Id == tab);
        if (f == null) Current.Centre.Foundations.Add(f = new FoundationState { Id = tab });
        return f;
    }

    // Sent after the payment service answered paid: marks it bought and counts one more buyer.
    static object BuyFoundation(byte[] b)
    {
        uint tab = D<Msg_Activity_BuyFundation_CS>(b).uiActivityId;
        Check(CentreOpen(tab), ResultCode.NotInTime);
        var f = FoundationOf(tab);
        Check(!f.Bought, ResultCode.AlreadyGained);
        f.Bought = true;
        f.BoughtTime = Sec(Now);
        f.TotalCount++;
        PushActivity(Act.EGameActivityCS_UpdateFundation, new Msg_UpdateFundation_PUSH { uiId = tab, bBought = true, uiTotalCount = f.TotalCount });
        return new Msg_Activity_BuyFundation_SC { uiActivityId = tab, llBoughtTimestamp = f.BoughtTime };
    }

    // A tier (TableActivityCenterPublic ID) once the total reaches its Condition; gives Amount of its Reward item.
    static object GainFoundation(byte[] b)
    {
        var cs = D<Msg_GainedFundation_CS>(b);
        Check(CentreOpen(cs.uiActivityId), ResultCode.NotInTime);
        var row = Table<TableActivityCenterPublic.tData>().Find(r => r.TabID == cs.uiActivityId && r.ID == cs.uiIndex);
        Check(row != null, ResultCode.InvalidRequest);
        var f = FoundationOf(cs.uiActivityId);
        Check(!f.Gained.Contains(cs.uiIndex), ResultCode.AlreadyGained);
        Check(f.TotalCount >= row.Condition, ResultCode.InvalidRequest);
        f.Gained.Add(cs.uiIndex);
        Grant(Pairs(1, row.Reward, row.Amount));
        return new Msg_GainedFundation_SC { uiActivityId = cs.uiActivityId, uiIndex = cs.uiIndex };
    }

    // The open centre tab with month-sign rows (TableMonthSignIn) and its days.
    static List<TableMonthSignIn.tData> MonthDays() =>
        Table<TableMonthSignIn.tData>().FindAll(r => CentreOpen((uint)r.TabID));

    static object LoadMonthSign()
    {
        var days = MonthDays();
        var sc = new Msg_LoadMonthSign_SC { uiTable = (uint)(days.FirstOrDefault()?.TabID ?? 0) };
        sc.vecSign.AddRange(Current.Centre.MonthSigns.Where(s => days.Exists(d => d.TabID == sc.uiTable && d.YTD == s.Day))
            .Select(s => new Msg_MonthSign { strDay = s.Day, bVip = s.Vip }));
        return sc;
    }

    // Today's day only, once.
    static object MonthSign(byte[] b)
    {
        var cs = D<Msg_MonthSign>(b);
        var day = MonthDays().Find(d => d.YTD == cs.strDay);
        Check(day != null && Date(day.YTD) == Now.Date, ResultCode.NotInTime);
        Check(!Current.Centre.MonthSigns.Exists(s => s.Day == day.YTD), ResultCode.AlreadyGained);
        Current.Centre.MonthSigns.Add(new MonthSignState { Day = day.YTD, Vip = cs.bVip });
        PushActivity(Act.EGameActivitySC_Signed, new Msg_GainMonthSignVip_SC { uiTable = (uint)day.TabID, oSign = { new Msg_MonthSign { strDay = day.YTD, bVip = cs.bVip } } });
        return null;
    }

    // A missed past day, or every missed past day when the day is empty, for the sum of their ingot prices.
    static object MonthRepair(byte[] b)
    {
        var cs = D<Msg_MonthSign>(b);
        var days = MonthDays().FindAll(d => Date(d.YTD) < Now.Date && !Current.Centre.MonthSigns.Exists(s => s.Day == d.YTD)
            && (string.IsNullOrEmpty(cs.strDay) || d.YTD == cs.strDay));
        Check(days.Count > 0, ResultCode.InvalidRequest);
        var prices = Table<TableMonthSignInPrice.tData>();
        Take(new Cost { ((int)AwardType.Ingot, days.Sum(d => (long)(prices.Find(x => x.YTD == d.YTD)?.Price ?? 0))) });
        foreach (var tab in days.GroupBy(d => d.TabID))
        {
            var signs = tab.Select(d => new MonthSignState { Day = d.YTD, Vip = cs.bVip }).ToList();
            Current.Centre.MonthSigns.AddRange(signs);
            var push = new Msg_SupplementMonthSign_SC { uiTable = (uint)tab.Key };
            push.oSign.AddRange(signs.Select(s => new Msg_MonthSign { strDay = s.Day, bVip = s.Vip }));
            PushActivity(Act.EGameActivitySC_Repair, push);
        }
        return null;
    }

    // ---------------------------------------------------------------- composite (operating) activities

    static CompositeState CompositeOf(int id)
    {
        var c = Current.Composites.Find(x => x.Id == id);
        if (c == null) Current.Composites.Add(c = new CompositeState { Id = id });
        return c;
    }

    static object LoadComposite()
    {
        var sc = new Msg_LoadOperatingActivityTask_SC();
        foreach (var t in Current.StartTimes.Where(t => t.uiType == 3 && Valid(t)))
        {
            var c = CompositeOf((int)t.uiId);
            sc.vecActvity.Add(new Msg_LoadOperatingActivityTask_SC_vecActvity_Item
            {
                id = c.Id, uiGainedCount = c.GainedCount, uiRewardCount = c.RewardCount,
                vecTaskDay = c.Tasks.GroupBy(x => x.Day).Select(d => new Msg_LoadOperatingActivityTask_SC_vecTaskDay_Item
                {
                    uiDay = d.Key,
                    vecTaskTable = d.GroupBy(x => x.Table).Select(tb => new Msg_LoadOperatingActivityTask_SC_vecTaskTable_Item
                    {
                        uiTable = tb.Key,
                        vecTask = tb.Select(x => new Msg_LoadOperatingActivityTask_SC_vecTask_Item { uiSeq = x.Seq, uiCount = x.Count, bComplete = x.Completed, bGain = x.Gained }).ToList(),
                    }).ToList(),
                }).ToList(),
            });
        }
        return sc;
    }

    // A completed task's reward (row TabID = uiTable, Order = uiSeq), once; a sale (ApiName 4) is bought instead: its
    // discount row (ID = Condition0) takes PresentPrice ingots and gives ItemNum of ItemID. An EventType 1 task counts one more target.
    static object GainCompositeTask(byte[] b)
    {
        var cs = D<Msg_GainActvityTask_CS>(b);
        Check(OpenStart(3, cs.uiId) != null, ResultCode.NotInTime);
        var row = Table<TableCompositeActivityTaskReward.tData>().Find(r => r.TabID == cs.uiTable && r.Order == cs.uiSeq);
        Check(row != null, ResultCode.InvalidRequest);
        var c = CompositeOf((int)cs.uiId);
        var t = c.Tasks.Find(x => x.Day == cs.uiDay && x.Table == cs.uiTable && x.Seq == cs.uiSeq);
        if (t == null) c.Tasks.Add(t = new CompositeTaskState { Day = cs.uiDay, Table = cs.uiTable, Seq = cs.uiSeq });
        Check(!t.Gained, ResultCode.AlreadyGained);
        if (row.ApiName == 4)
        {
            var sale = Table<TableCompositeActivityDiscount.tData>().Find(r => r.ID == row.Condition0);
            Check(sale != null, ResultCode.InvalidRequest);
            Take(Pairs(1, (int)AwardType.Ingot, sale.PresentPrice));
            Grant(Pairs(1, sale.ItemID, sale.ItemNum));
        }
        else
        {
            Check(t.Completed, ResultCode.InvalidRequest);
            Grant(Pairs(1, row.Reward0, row.RewardNum0, row.Reward1, row.RewardNum1, row.Reward2, row.RewardNum2, row.Reward3, row.RewardNum3));
        }
        t.Gained = true;
        if (row.EventType == 1) c.RewardCount++;
        PushActivity(Act.EGameActivityPUSH_UpdateOperatingActivityTask, new Msg_UpdateOperatingActivityTask_PUSH
        {
            uiId = cs.uiId, uiDay = t.Day, uiTable = t.Table, uiSeq = t.Seq, uiCount = t.Count, bComplete = t.Completed, bGain = true, uiTargetReward = c.RewardCount,
        });
        return new Msg_GainActvityTask_SC { uiId = cs.uiId, uiDay = cs.uiDay, uiTable = cs.uiTable, uiSeq = cs.uiSeq };
    }

    // Every reached, ungained target at once; each gives the rule's ProgressReward items.
    static object GainTargetReward(byte[] b)
    {
        uint id = D<Msg_GainedOpenSvrTargetReward_CS>(b).uiActivityId;
        Check(OpenStart(3, id) != null, ResultCode.NotInTime);
        var c = CompositeOf((int)id);
        Check(c.RewardCount > c.GainedCount, ResultCode.InvalidRequest);
        var rule = Table<TableCompositeActivityRule.tData>().Find(r => r.ActivityID == id);
        Grant(Items(rule?.ProgressReward, c.RewardCount - c.GainedCount));
        c.GainedCount = c.RewardCount;
        return new Msg_GainedOpenSvrTargetReward_SC { uiActivityId = id, uiGainedCount = c.GainedCount };
    }

    // ---------------------------------------------------------------- friends, rank, records

    static object InviteAward() => new Msg_GetFriendInviteAward_SC
    {
        self_invite_code = Current.Invite.SelfCode, other_invite_code = Current.Invite.OtherCode, used_count = Current.Invite.UsedCount,
        new_award = Current.Invite.Awards.Where(a => !a.Old).Select(Award).ToList(), old_award = Current.Invite.Awards.Where(a => a.Old).Select(Award).ToList(),
    };

    static Msg_GetFriendInviteAward_SC_award_Item Award(InviteTier a) =>
        new Msg_GetFriendInviteAward_SC_award_Item { condition = a.Condition, value = a.Value, num = a.Num, gained_num = a.GainedNum };

    static object UseInviteCode(byte[] b)
    {
        string code = D<Msg_UseInviteCodeReq>(b).invite_code ?? "";
        Check(string.IsNullOrEmpty(Current.Invite.OtherCode), ResultCode.AlreadyGained);
        Check(code != Current.Invite.SelfCode && Current.InviteCodes.ContainsKey(code), ResultCode.InvalidRequest);
        Current.Invite.OtherCode = code;
        return null;
    }

    static object ArenaRank() => new Msg_GetArenaRank_SC
    {
        rank_data = Current.Arena.Top,
        self_data = new PlayerRankData { name = Current.Player.Name, level = Current.Player.Level, rank = Current.Arena.Rank, arena_score = Current.Arena.Score },
    };

    static object Touch(byte[] b)
    {
        var t = D<Msg_TouchInterface_PUSH>(b);
        Current.Touches.Add(string.Join(",", t.type, t.id1, t.id2, t.version));
        return null;
    }

    static object ShareGlory(byte[] b)
    {
        var s = D<Msg_ShareGlory_CS>(b);
        Current.Shares.Add(s.eType + "," + s.eShareType);
        return null;
    }
}
