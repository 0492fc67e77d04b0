// Stand-in for the game client: its utilities (time and reward parsing, formatting, logging), player prefs,
// build constants, request constants, asset blacklist and the localized strings (TEXT).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using ProtoMsg;

public static class Constants
{
    public enum eLanguage { HEN, ENG, TW, KO, Arabic, KR = KO }
    public static eLanguage LANG_ENV = eLanguage.ENG;
    public static bool ENABLE_SANDBOX;
    /// <summary>Heartbeat interval in milliseconds.</summary>
    public static int HEARTBEAT_INTERVALTIME = 10000;
    public static int KRTimeZone = 9;
    public static int ChineseTimeZone = 8;
}

public static class RequestManager
{
    /// <summary>xPlayerPrefs keys.</summary>
    public static string AREANO = "AREANO", OPENTIME = "OPENTIME";
    public static int CurrentAreaId = 1;
}

public static class AssetManager
{
    public static readonly HashSet<int> Blacklist = new HashSet<int>();
    public static bool IsInBlacklist(int id) => Blacklist.Contains(id);
}

/// <summary>Player prefs, kept for the run.</summary>
public static class xPlayerPrefs
{
    static readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
    public static bool HasKey(string key) => mValues.ContainsKey(key);
    public static int GetInt(string key) => mValues.TryGetValue(key, out var v) && v is int i ? i : 0;
    public static void SetInt(string key, int value) => mValues[key] = value;
    public static string GetString(string key) => mValues.TryGetValue(key, out var v) && v is string s ? s : "";
    public static void SetString(string key, string value) => mValues[key] = value;
    public static void Save() { }
    public static void Clear() => mValues.Clear();
}

/// <summary>Debug output: errors go to stderr, the rest nowhere.</summary>
public static class DebugUtils
{
    public static void Log(object msg) { }
    public static void LogWarning(object msg) { }
    public static void LogError(object msg) => Console.Error.WriteLine("[client error] " + msg);
}

public static class Utils
{
    internal static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss", "yyyyMMdd HH:mm:ss", "yyyy/MM/dd HH:mm:ss", "yyyy-MM-dd", "yyyyMMdd" };

    /// <summary>Seconds of a table date ("yyyy-MM-dd HH:mm:ss"), counted like PlayerManager.CurServerSecond; 0 when empty.</summary>
    public static long GetDateServerSecond(string date)
    {
        if (string.IsNullOrWhiteSpace(date)) return 0;
        date = date.Trim();
        var culture = CultureInfo.InvariantCulture;
        if (!DateTime.TryParseExact(date, DateFormats, culture, DateTimeStyles.None, out var time))
            time = DateTime.Parse(date, culture);
        return PlayerManager.ToServerSecond(time);
    }

    /// <summary>Items of a reward text "id#count|id#count".</summary>
    public static Item[] GetReward(string reward)
    {
        var items = new List<Item>();
        foreach (var part in (reward ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries))
        {
            var v = part.Split('#');
            items.Add(new Item { uiId = uint.Parse(v[0]), uiCount = v.Length > 1 ? uint.Parse(v[1]) : 1u });
        }
        return items.ToArray();
    }

    public static string GetCurrency(int price) => "$" + price;

    public static string GetAreaServer(uint area) => "S" + area;

    /// <summary>"hh:mm:ss" (hours may pass 24).</summary>
    public static string SecondWaitTime(uint seconds) => string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);

    /// <summary>"Nd hh:mm:ss" from one day on, else "hh:mm:ss".</summary>
    public static string SecondWaitDayTime(uint seconds) =>
        seconds >= 86400 ? (seconds / 86400) + "d " + SecondWaitTime(seconds % 86400) : SecondWaitTime(seconds);
}

/// <summary>Localized strings: the text of a key in data/text.json (a flat JSON object), or the key itself.</summary>
public static class TEXT
{
    static Dictionary<string, string> mTexts;

    public static string Get(string key)
    {
        if (key == null) return "";
        if (mTexts == null)
        {
            var path = ClientHost.DataPath("text.json");
            mTexts = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }
        return mTexts.TryGetValue(key, out var text) ? text : key;
    }

    public static void Reset() => mTexts = null;

    public static string Acitivty_Gift_SoldOut => Get(nameof(Acitivty_Gift_SoldOut));
    public static string Acticity_TimeSupply_FreeRefreshTimes => Get(nameof(Acticity_TimeSupply_FreeRefreshTimes));
    public static string Acticity_TimeSupply_Tips => Get(nameof(Acticity_TimeSupply_Tips));
    public static string ActivityManager_NotInActivityTime => Get(nameof(ActivityManager_NotInActivityTime));
    public static string ActivityManager_RechargeExchange_Over => Get(nameof(ActivityManager_RechargeExchange_Over));
    public static string ActivityNewYearBanner_04 => Get(nameof(ActivityNewYearBanner_04));
    public static string ActivityNewYearBanner_05 => Get(nameof(ActivityNewYearBanner_05));
    public static string ActivitySeedBanner_05 => Get(nameof(ActivitySeedBanner_05));
    public static string ActivitySeedBanner_06 => Get(nameof(ActivitySeedBanner_06));
    public static string ActivityTimeFormart => Get(nameof(ActivityTimeFormart));
    public static string Activity_COPY_LOCK_TIP => Get(nameof(Activity_COPY_LOCK_TIP));
    public static string Activity_Challenge_AutoFight => Get(nameof(Activity_Challenge_AutoFight));
    public static string Activity_Challenge_BtnAutoChallenge => Get(nameof(Activity_Challenge_BtnAutoChallenge));
    public static string Activity_Challenge_BtnChallenge => Get(nameof(Activity_Challenge_BtnChallenge));
    public static string Activity_Challenge_Confirm => Get(nameof(Activity_Challenge_Confirm));
    public static string Activity_Challenge_Cost => Get(nameof(Activity_Challenge_Cost));
    public static string Activity_Challenge_Cost1 => Get(nameof(Activity_Challenge_Cost1));
    public static string Activity_Challenge_CostVigure => Get(nameof(Activity_Challenge_CostVigure));
    public static string Activity_Challenge_FightDrop => Get(nameof(Activity_Challenge_FightDrop));
    public static string Activity_Challenge_FirstPass => Get(nameof(Activity_Challenge_FirstPass));
    public static string Activity_Challenge_Passed => Get(nameof(Activity_Challenge_Passed));
    public static string Activity_Challenge_Recharge => Get(nameof(Activity_Challenge_Recharge));
    public static string Activity_Challenge_RecommonBattle => Get(nameof(Activity_Challenge_RecommonBattle));
    public static string Activity_Challenge_Times => Get(nameof(Activity_Challenge_Times));
    public static string Activity_Challenge_Toggle_1 => Get(nameof(Activity_Challenge_Toggle_1));
    public static string Activity_Challenge_Toggle_2 => Get(nameof(Activity_Challenge_Toggle_2));
    public static string Activity_Challenge_TxtDifficuty1 => Get(nameof(Activity_Challenge_TxtDifficuty1));
    public static string Activity_Challenge_TxtDifficuty2 => Get(nameof(Activity_Challenge_TxtDifficuty2));
    public static string Activity_Challenge_TxtDifficuty3 => Get(nameof(Activity_Challenge_TxtDifficuty3));
    public static string Activity_Challenge_TxtDifficuty4 => Get(nameof(Activity_Challenge_TxtDifficuty4));
    public static string Activity_Challenge_UnPassed => Get(nameof(Activity_Challenge_UnPassed));
    public static string Activity_Challenge_Vigour_Unenough => Get(nameof(Activity_Challenge_Vigour_Unenough));
    public static string Activity_Date_Format => Get(nameof(Activity_Date_Format));
    public static string Activity_Descripition_Green => Get(nameof(Activity_Descripition_Green));
    public static string Activity_Foundation_GodBoxCloseUrl => Get(nameof(Activity_Foundation_GodBoxCloseUrl));
    public static string Activity_Foundation_GodBoxOpenUrl => Get(nameof(Activity_Foundation_GodBoxOpenUrl));
    public static string Activity_Foundation_RewardCanotGain => Get(nameof(Activity_Foundation_RewardCanotGain));
    public static string Activity_Foundation_RewardGained => Get(nameof(Activity_Foundation_RewardGained));
    public static string Activity_FriendInvit_Bind_Tip => Get(nameof(Activity_FriendInvit_Bind_Tip));
    public static string Activity_FriendInvit_Invited_Tip => Get(nameof(Activity_FriendInvit_Invited_Tip));
    public static string Activity_FriendInvit_Top_Score => Get(nameof(Activity_FriendInvit_Top_Score));
    public static string Activity_Friendinvitation_Share => Get(nameof(Activity_Friendinvitation_Share));
    public static string Activity_Friendinvitation_Time => Get(nameof(Activity_Friendinvitation_Time));
    public static string Activity_Gift_LimitType_1 => Get(nameof(Activity_Gift_LimitType_1));
    public static string Activity_Gift_LimitType_2 => Get(nameof(Activity_Gift_LimitType_2));
    public static string Activity_HalfAnniversarySale_LimitBuy => Get(nameof(Activity_HalfAnniversarySale_LimitBuy));
    public static string Activity_LimitBuy => Get(nameof(Activity_LimitBuy));
    public static string Activity_Limit_Unopen => Get(nameof(Activity_Limit_Unopen));
    public static string Activity_Limit_Unopen_EN => Get(nameof(Activity_Limit_Unopen_EN));
    public static string Activity_Lottery_Lottery_Tip => Get(nameof(Activity_Lottery_Lottery_Tip));
    public static string Activity_Lottery_Reward_Title => Get(nameof(Activity_Lottery_Reward_Title));
    public static string Activity_RemainTime_Finished => Get(nameof(Activity_RemainTime_Finished));
    public static string Activity_RemainTime_Hours => Get(nameof(Activity_RemainTime_Hours));
    public static string Activity_RemainTime_RemainDays => Get(nameof(Activity_RemainTime_RemainDays));
    public static string Activity_Seed_Lottery_Time => Get(nameof(Activity_Seed_Lottery_Time));
    public static string Activity_Sign_Day => Get(nameof(Activity_Sign_Day));
    public static string Activity_Summer_ActivityFinished => Get(nameof(Activity_Summer_ActivityFinished));
    public static string Activity_TicketAccelerate => Get(nameof(Activity_TicketAccelerate));
    public static string Activity_Time_MonthDay => Get(nameof(Activity_Time_MonthDay));
    public static string Activity_Tips_Buy => Get(nameof(Activity_Tips_Buy));
    public static string Activity_Tips_BuySimple => Get(nameof(Activity_Tips_BuySimple));
    public static string Activity_Tips_Detalis => Get(nameof(Activity_Tips_Detalis));
    public static string Activity_Tips_Exchange => Get(nameof(Activity_Tips_Exchange));
    public static string Activity_Tips_GetFailure => Get(nameof(Activity_Tips_GetFailure));
    public static string Activity_Tips_Refresh => Get(nameof(Activity_Tips_Refresh));
    public static string Activity_Tips_Repair => Get(nameof(Activity_Tips_Repair));
    public static string Activity_Tips_Sign => Get(nameof(Activity_Tips_Sign));
    public static string Activity_Welfare_Condition1 => Get(nameof(Activity_Welfare_Condition1));
    public static string Activty_GameTeam_LimitBuy => Get(nameof(Activty_GameTeam_LimitBuy));
    public static string Activty_Purchase_LimitBuy1 => Get(nameof(Activty_Purchase_LimitBuy1));
    public static string Activty_Purchase_LimitDayBuy => Get(nameof(Activty_Purchase_LimitDayBuy));
    public static string BATTLEPASS_DISCOUNT => Get(nameof(BATTLEPASS_DISCOUNT));
    public static string Cumulative_Recharge_Tittle_18 => Get(nameof(Cumulative_Recharge_Tittle_18));
    public static string FRIEND_INVITE_CODE_CANT_NULL => Get(nameof(FRIEND_INVITE_CODE_CANT_NULL));
    public static string FRIEND_INVITE_SUCCESS => Get(nameof(FRIEND_INVITE_SUCCESS));
    public static string MALL_LIMIT_BUY_DAY => Get(nameof(MALL_LIMIT_BUY_DAY));
    public static string MALL_WARES_BUY_PRICE_NOT_ENOUGH => Get(nameof(MALL_WARES_BUY_PRICE_NOT_ENOUGH));
    public static string RANK_NOT_ON => Get(nameof(RANK_NOT_ON));
    public static string UI_BUT_TIP_FREE => Get(nameof(UI_BUT_TIP_FREE));
    public static string UI_Endless_PreviewReward => Get(nameof(UI_Endless_PreviewReward));
    public static string UI_TIP_PROMPT => Get(nameof(UI_TIP_PROMPT));
}
