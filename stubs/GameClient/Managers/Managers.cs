// Stand-in for the game client: its managers of the player's state (player, items, pilots, friends, home, team,
// loading, supply) and the game-state machine. The server stand-in and the host fill them through their public members.
using System;
using System.Collections.Generic;
using ProtoMsg;

public enum eGameState { MainCity, Activity, ActCopyTeaming, PageSupply }
public enum AwardType { Ingot = 2 }
public enum ItemSort { GUNDAM = 5, PILOT = 7 }

namespace OBTProject
{
    public enum OBTProject { No, Yes }
}

public static class ClientManagers
{
    /// <summary>Forgets the player's state, prefs, strings and SDK records, for a fresh start in the same process.</summary>
    public static void ResetStandIn()
    {
        PlayerManager.Instance = new PlayerManager();
        ItemManager.Instance = new ItemManager();
        PilotManager.Instance = new PilotManager();
        FriendManager.Instance = new FriendManager();
        HomeManager.Instance = new HomeManager();
        TeamManager.Instance = new TeamManager();
        LoadingManager.Instance = new LoadingManager();
        SupplyManager.Instance = new SupplyManager();
        GameCore.Instance = new GameCore();
        xPlayerPrefs.Clear();
        TEXT.Reset();
        Constants.LANG_ENV = Constants.eLanguage.ENG;
        Constants.ENABLE_SANDBOX = false;
        RequestManager.CurrentAreaId = 1;
        AssetManager.Blacklist.Clear();
        SdkManager.Reset();
        ShareUtil.EnabelShare = true;
    }
}

public class PlayerManager
{
    public static PlayerManager Instance = new PlayerManager();

    public long AccId, Uid, RoleId;
    /// <summary>Role creation time, in seconds counted like CurServerSecond.</summary>
    public long CreateTime;
    public int Level = 1;
    /// <summary>Days left of the player's VIP and SVIP.</summary>
    public int VipDays, SVipDays;
    public string Name = "";
    /// <summary>Hours east of UTC of the server zone; the client reads seconds from 1970-01-01 at this hour.</summary>
    public int TimeZone = Constants.ChineseTimeZone;
    public Msg_GetArenaRank_SC mRankArenaData = new Msg_GetArenaRank_SC();
    /// <summary>Ids of the units (gundams) the player owns.</summary>
    public readonly HashSet<int> Gundams = new HashSet<int>();

    /// <summary>The server's wall-clock time: the one clock, read as local time of the server zone.</summary>
    public DateTime ServerTime => ClientHost.Now;
    public long CurSerTicks => ClientHost.Now.Ticks;
    /// <summary>Seconds of the clock since the epoch as ActivityUtils.FromTimestamp reads it (1970-01-01 at the zone's hour).</summary>
    public long CurServerSecond => ToServerSecond(ClientHost.Now);

    public bool ExistGundam(int id) => Gundams.Contains(id);

    public static long ToServerSecond(DateTime time)
    {
        int zone = Constants.LANG_ENV == Constants.eLanguage.KO ? Constants.KRTimeZone : Instance.TimeZone;
        return (long)(time - new DateTime(1970, 1, 1, zone, 0, 0)).TotalSeconds;
    }
}

public class PilotManager
{
    public static PilotManager Instance = new PilotManager();
    /// <summary>Ids of the pilots the player owns.</summary>
    public readonly HashSet<int> Pilots = new HashSet<int>();
    public bool ExistPilot(int id) => Pilots.Contains(id);
}

public class ItemManager
{
    public static ItemManager Instance = new ItemManager();

    readonly Dictionary<int, long> mCounts = new Dictionary<int, long>();
    /// <summary>Open times from the server-start reply (SetShopOpenTime).</summary>
    public List<Activity_StartTime> ShopOpenTimes;

    /// <summary>Sets a count; a change makes the open hot-update panels that show spend items read them again (UpdateSpendItem).</summary>
    public void SetItemCount(int id, long count)
    {
        mCounts.TryGetValue(id, out var old);
        mCounts[id] = count;
        if (old != count)
            foreach (var p in GameUi.Instance.Panels.ToArray()) p.GetType().GetMethod("UpdateSpendItem", Type.EmptyTypes)?.Invoke(p, null);
    }

    public uint GetItemCount(int id) => mCounts.TryGetValue(id, out var c) ? (uint)Math.Clamp(c, 0, uint.MaxValue) : 0u;

    /// <summary>The first item the player has less of than its count, or null.</summary>
    Item Short(List<Item> items) => items?.Find(i => GetItemCount((int)i.uiId) < i.uiCount);

    static void TipShort(Item item) => PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get("PROP_NAME_" + item.uiId)));

    /// <summary>True when the player has the item's count; otherwise shows the not-enough tip. The callback is the
    /// client's follow-up after topping up, which the stand-in never offers, so it is not called.</summary>
    public bool CheckSpend(Item item, Action callback)
    {
        if (Short(new List<Item> { item }) == null) return true;
        TipShort(item);
        return false;
    }

    public void UseItemSpendTip(List<Item> items, string message, Action ok, Action cancel = null, Item prop = null)
    {
        UseItemSpendTip(items, message, prop == null ? null : new List<Item> { prop }, ok, cancel);
    }

    /// <summary>Opens the spend dialog; on confirm runs ok if the player has every cost item, else shows the
    /// not-enough tip; on cancel runs cancel.</summary>
    public void UseItemSpendTip(List<Item> items, string message, List<Item> props, Action ok, Action cancel)
    {
        GameUi.Instance.CreatePanel<DialogItemSpendTip>(new DialogItemSpendTip.TipData
        {
            Message = message,
            Cost = DialogItemSpendTip.Describe(items),
            Props = DialogItemSpendTip.Describe(props),
            Ok = () =>
            {
                var shortItem = Short(items);
                if (shortItem == null) ok?.Invoke();
                else TipShort(shortItem);
            },
            Cancel = cancel
        }, true);
    }

    /// <summary>The unit an item stands for: the item table's RelationID.</summary>
    public uint PropId2GundamId(uint propId)
    {
        var item = TableManager.GetItem(propId);
        return item == null ? 0u : (uint)item.RelationID;
    }

    public uint FragmentId2GundamId(uint fragmentId) => PropId2GundamId(fragmentId);

    public void SetShopOpenTime(byte[] data) => ShopOpenTimes = StartTimes(data);

    internal static List<Activity_StartTime> StartTimes(byte[] data) => GameNet.Deserialize<Msg_Activity_LoadStartTime_SC>(data)?.vecActivity;
}

public class FriendManager
{
    public static FriendManager Instance = new FriendManager();
    public FriendInvitation Invitation = new FriendInvitation();
    public void UpdateFriendApplyTip() { }
}

public class HomeManager
{
    public static HomeManager Instance = new HomeManager();
    public bool CheckLevelReward;
    public List<Activity_StartTime> HomeTimes;
    public void SetHomeTime(ResultCode code, byte[] data) { if (code == ResultCode.Success) HomeTimes = ItemManager.StartTimes(data); }
}

public class TeamManager
{
    public static TeamManager Instance = new TeamManager();
    public List<Activity_StartTime> BossTimes;
    public void SetBossTime(ResultCode code, byte[] data) { if (code == ResultCode.Success) BossTimes = ItemManager.StartTimes(data); }
}

public class LoadingManager
{
    public static LoadingManager Instance = new LoadingManager();
    public List<Activity_StartTime> LoadingTimes;
    public void SetLoadingTime(ResultCode code, byte[] data) { if (code == ResultCode.Success) LoadingTimes = ItemManager.StartTimes(data); }
}

public class SupplyManager
{
    public static SupplyManager Instance = new SupplyManager();
    /// <summary>Unopened supply boxes of the player.</summary>
    public List<object> SupplyBox = new List<object>();
}

public class GameCore
{
    public static GameCore Instance = new GameCore();

    public eGameState CurrentState = eGameState.MainCity;
    /// <summary>The parameter of the last PushState/SetState.</summary>
    public object StateParam;
    public bool Logout;

    public bool IsLogout() => Logout;

    public void PopALLState(bool b)
    {
        CurrentState = eGameState.MainCity;
    }

    /// <summary>The state becomes the current one; the activity state opens the activity centre with the given centre
    /// activity, and its close goes back to the main city.</summary>
    public void PushState(eGameState state, object param)
    {
        StateParam = param;
        CurrentState = state;
        if (state == eGameState.Activity)
            GameUi.Instance.CreatePanel("HotFix_Project.Activity.PageActivityCenter", param).Closed += () =>
            {
                if (CurrentState == eGameState.Activity) CurrentState = eGameState.MainCity;
            };
    }

    public void SetState(eGameState state, int moduleId, int activityId, int groupId, int grade, int level, int team)
    {
        CurrentState = state;
        StateParam = new[] { moduleId, activityId, groupId, grade, level, team };
    }
}
