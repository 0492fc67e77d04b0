/*
 * Static helpers for timed in-game activities. They turn table strings and epoch seconds into
 * local DateTimes, decide whether an activity is open for this server and role, and format date
 * ranges and countdowns. They also remember popup frequency in xPlayerPrefs, route currency spends
 * through confirmation tips, and send generic activity requests. Start instants come from
 * GetStartTime, which chooses among server opening, role creation and table time. Open/closed
 * checks mostly compare that start against GetServerTime, while countdowns use the
 * heartbeat-capped GetRealTime. Under the KO language, conversions use the fixed KR zone offset
 * instead of the player's zone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using HotFix_Project.Manager;
using ProtoBuf;
using ProtoMsg;
using UnityEngine;
using UnityEngine.UI;
using PageActiveQuestReward = ActiveQuestReward.PageActiveQuestReward;
using System.Linq;
using System.Reflection;
using HotFix_Project.Activity;
using ProtoMsg.Message;
using UnityEngine.Serialization;

namespace HotFix_Project
{
    public static class ActivityUtils
    {
        /// <summary>
        /// Server opening moment as epoch seconds, read as an int from xPlayerPrefs under
        /// RequestManager.OPENTIME; GetOpenServerTime turns it into a local DateTime.
        /// </summary>
        public static long ServerOpenTime
        {
            get { return xPlayerPrefs.GetInt(RequestManager.OPENTIME); }
            
        }

        /// <summary>
        /// Prop type codes that GetRewardPackage knows how to expand; AllRewardPackage is the only
        /// one handled.
        /// </summary>
        private enum TableType
        {
            AllRewardPackage = 110
        }

        /// <summary>
        /// Expands a package prop into parallel reward id and count arrays. The prop's type picks
        /// the table, and for AllRewardPackage the Content and Count strings are split on '|' by
        /// Split, so "101|102" with "5|1" gives ids [101,102] and counts [5,1]. The two arrays come
        /// from separate strings and their lengths are not compared.
        /// </summary>
        public static void GetRewardPackage(int id,out int[] rewards,out int[] counts)
        {
            var prop = TableManager.GetPropDataInfo(id);
            int[] rewardIds = null;
            int[] rewardCounts = null;
            switch ((TableType)prop.type)
            {
                case TableType.AllRewardPackage:
                    var package = TableManager.GetAllRewardPackage(id);
                    rewardIds = Split(package.Content, '|');
                    rewardCounts = Split(package.Count, '|');
                    break;
                    
                default:
                    // Every other prop type throws here, so a new package table needs its own case
                    // in this switch.
                    throw new Exception($"代码中还未添加Type= {prop.type} 对用的表格");
            }

            rewards = rewardIds;
            counts = rewardCounts;
        }

        /// <summary>
        /// Accepts either yyyy-MM-dd or yyyyMMdd, chosen by whether a '-' appears; an empty string
        /// takes the compact branch and parses to DateTime.MinValue's date. A parse failure is
        /// rethrown as a plain Exception whose message is the input, so callers see the bad value
        /// but not the original FormatException.
        /// </summary>
        public static DateTime ParseYyyymmdd(string ymd)
        {
            try
            {
                var culture = CultureInfo.InvariantCulture;
                if (ymd.Contains("-"))
                {
                    return DateTime.ParseExact(string.IsNullOrEmpty(ymd) ? "0001-01-01" : ymd,
                        "yyyy-MM-dd",
                        culture);
                }
                return DateTime.ParseExact(string.IsNullOrEmpty(ymd) ? "00010101" : ymd,
                    "yyyyMMdd",
                    culture);
            }
            catch (Exception)
            {
                throw new Exception(ymd);
            }
        }
        
        /// <summary>
        /// Parses a 24-hour HH:mm:ss string, with empty input giving midnight. The format has no
        /// date part, so ParseExact fills in the current date; callers such as GetTableTime read
        /// only Hour, Minute and Second from the result.
        /// </summary>
        public static DateTime ParseHhmmss(string hhmmss)
        {
            try
            {
                var culture = CultureInfo.InvariantCulture;
                return DateTime.ParseExact(string.IsNullOrEmpty(hhmmss) ? "00:00:00" : hhmmss,
                    "HH:mm:ss",
                    culture);
            }
            catch (Exception e)
            {
                throw new Exception(hhmmss);
            }
        }
        
        /// <summary>
        /// Parses the full "yyyy-MM-dd HH:mm:ss" form used for server-time filters, GetCurDay and
        /// sale begin times; empty input maps to DateTime.MinValue, and failures surface as an
        /// Exception carrying only the input text.
        /// </summary>
        public static DateTime ParseTime(string time)
        {
            try
            {
                var culture = CultureInfo.InvariantCulture;
                return DateTime.ParseExact(string.IsNullOrEmpty(time) ? "0001-01-01 00:00:00" : time,
                    "yyyy-MM-dd HH:mm:ss",
                    culture);
            }
            catch (Exception e)
            {
                throw new Exception(time);
            }
        }

        /// <summary>
        /// Last server time held by PlayerManager. Most open/closed checks below read this value,
        /// while countdowns use GetRealTime instead.
        /// </summary>
        public static DateTime GetServerTime()
        {
            return PlayerManager.Instance.ServerTime;
        }

        /// <summary>
        /// Half-open window: the start instant counts as inside and the end instant as outside, so
        /// a 10:00–12:00 window includes 10:00 but not 12:00.
        /// </summary>
        public static bool InBetween(DateTime startTime, DateTime endTime, DateTime nowTime)
        {
            return nowTime >= startTime && nowTime < endTime;
        }

        /// <summary>
        /// Moves a time of day onto one fixed date so two DateTimes can be compared by clock time
        /// alone; milliseconds are dropped, so 08:30:15.900 becomes 08:30:15.
        /// </summary>
        public static DateTime IgnoreYMD(DateTime time)
        {
            return new DateTime(1970, 1, 1, time.Hour, time.Minute, time.Second);
        }

        /// <summary>
        /// Converts epoch seconds to wall-clock time by starting from the epoch day at the zone's
        /// hour offset and adding the seconds, so with an offset of 8 a timestamp of 3600 becomes
        /// 09:00 on that day. The offset is passed as the hour argument, which the DateTime
        /// constructor accepts only in 0–23.
        /// </summary>
        public static DateTime FromTimestamp(long timestamp)
        {
            if (Constants.LANG_ENV == Constants.eLanguage.KO)
            {
                return new DateTime(1970, 1, 1, Constants.KRTimeZone, 0, 0).AddSeconds(timestamp);
            }else            
                return new DateTime(1970, 1, 1,PlayerManager.Instance.TimeZone,0,0).AddSeconds(timestamp);
        }

        /// <summary>
        /// Same conversion as FromTimestamp applied to ServerOpenTime, using the KR offset under KO
        /// and the player's zone otherwise.
        /// </summary>
        private static DateTime GetOpenServerTime()
        {
            if (Constants.LANG_ENV == Constants.eLanguage.KO)
            {
                return new DateTime(1970, 1, 1, Constants.KRTimeZone, 0, 0).AddSeconds(ServerOpenTime);
            }

            return new DateTime(1970, 1, 1, PlayerManager.Instance.TimeZone, 0, 0).AddSeconds(ServerOpenTime);
        }

        /// <param name="day">增加天数</param>
        private static DateTime GetRoleCreateTime(int day=0)
        {
            DateTime time;
            // Converts the role's CreateTime with the player's zone (there is no KO override
            // here), then truncates to midnight before adding day. A role created at 15:40 with
            // day 7 yields midnight seven days after the creation date; GetStartTime passes 0 for
            // RoleCreateTime and 7 for RoleCreateTimeEx.
            time=new DateTime(1970, 1, 1,PlayerManager.Instance.TimeZone,0,0).AddSeconds(PlayerManager.Instance.CreateTime);
            return new DateTime(time.Year,time.Month,time.Day,0,0,0).AddDays(day);
        }

        /// <summary>
        /// Joins a table date string and a table time string into one DateTime; the date part of
        /// ParseHhmmss's result is discarded.
        /// </summary>
        private static DateTime GetTableTime(string date, string time)
        {
            var dateRes = ParseYyyymmdd(date);
            var timeRes = ParseHhmmss(time);
            return new DateTime(dateRes.Year, dateRes.Month, dateRes.Day, timeRes.Hour, timeRes.Minute, timeRes.Second);
        }

        /// <summary>
        /// Forwards the message's date, time and day count to the string overload below.
        /// </summary>
        public static string GetActivityTime(MsgGame_ActivityTime time)
        {
            return GetActivityTime(time.strDate, time.strTime, (int) time.uiDay);
        }

        /// <summary>
        /// 获得活动时间 几月几号-几月几号
        /// </summary>
        public static string GetActivityTime(string date, string time, int duration)
        {
            // Builds a "start~end" label. The start is the table date and time, the end is start
            // plus duration days, and each is formatted with TEXT.ActivityTimeFormart as month,
            // day, hour, minute.
            var dateRes = ParseYyyymmdd(date);
            var timeRes = ParseHhmmss(time);
            var tempTime = new DateTime(dateRes.Year, dateRes.Month, dateRes.Day, timeRes.Hour,
                timeRes.Minute, timeRes.Second);
            // Under KO the table time is read as Chinese-zone wall time. Subtracting an epoch
            // placed at ChineseTimeZone gives epoch seconds, and those seconds are re-applied from
            // an epoch at KRTimeZone; with offsets 8 and 9, a table start of 12:00 is shown as
            // 13:00.
            if (Constants.LANG_ENV == Constants.eLanguage.KO)
            {
                DateTime chinaTimeStamp = new DateTime(1970, 1, 1, Constants.ChineseTimeZone, 0, 0);
                //4月13日 12:00 ~ 4月19日 11:59美服时间展示
                int timeStamp = (int) (tempTime - chinaTimeStamp).TotalSeconds;
                DateTime kr = new DateTime(1970, 1, 1, Constants.KRTimeZone, 0, 0).AddSeconds(timeStamp);
                DateTime krAdd = kr.AddDays(duration);
                var a = string.Format(TEXT.ActivityTimeFormart, kr.Month, kr.Day, kr.Hour,kr.Minute);
                string b = string.Format(TEXT.ActivityTimeFormart, krAdd.Month, krAdd.Day, krAdd.Hour,krAdd.Minute);
                return string.Format("{0}~{1}", a, b);
            }
            else
            {
                // Outside KO the table time is shown as written, with no zone conversion.
                var tempTimeAdd = tempTime.AddDays(duration);

                var a = string.Format(TEXT.ActivityTimeFormart, tempTime.Month, tempTime.Day, tempTime.Hour,tempTime.Minute);
                string b = string.Format(TEXT.ActivityTimeFormart, tempTimeAdd.Month, tempTimeAdd.Day, tempTimeAdd.Hour,tempTimeAdd.Minute);
                return string.Format("{0}~{1}", a, b);
            }
        }

        /// <summary>
        /// Chooses the start by rule: server opening instant, role creation midnight (plus 7 days
        /// for RoleCreateTimeEx), or table date and time for TableTime and Special. Unknown rule
        /// values throw ArgumentException. For Special the start is still the table time;
        /// IsValidActivity and GetNowTime pair it with the role creation day instead of the server
        /// clock.
        /// </summary>
        public static DateTime GetStartTime(Activity_StartTime startTime)
        {
            switch ((TimeRule) startTime.uiTimeRule)
            {
                case TimeRule.OpenServerTime:
                    return GetOpenServerTime();
                case TimeRule.RoleCreateTime:
                    return GetRoleCreateTime(0);
                case TimeRule.TableTime:
                case TimeRule.Special:
                    return GetTableTime(startTime.strDate, startTime.strTime);
                case TimeRule.RoleCreateTimeEx:
                    return GetRoleCreateTime(7);
                default:
                    throw new ArgumentException(string.Format("Not this timeRule : {0}", startTime.uiTimeRule));
            }
        }

        /// <summary>
        /// Same rule mapping as the Activity_StartTime overload, reading uiRuleType from the
        /// network message; the two switches must be changed together.
        /// </summary>
        public static DateTime GetStartTime(MsgGame_ActivityTime startTime)
        {
            switch ((TimeRule) startTime.uiRuleType)
            {
                case TimeRule.OpenServerTime:
                    return GetOpenServerTime();
                case TimeRule.RoleCreateTime:
                    return GetRoleCreateTime(0);
                case TimeRule.TableTime:
                case TimeRule.Special:
                    return GetTableTime(startTime.strDate, startTime.strTime);
                case TimeRule.RoleCreateTimeEx:
                    return GetRoleCreateTime(7);
                default:
                    throw new ArgumentException(string.Format("Not this timeRule : {0}", startTime.uiRuleType));
            }
        }


        /// <summary>
        /// Opens a share page for each new unit among the rewards. An item of table type 5
        /// qualifies when its RelationID is a gundam the player lacks; type 7 qualifies when its
        /// RelationID is a pilot that PilotManager lacks. Other types are ignored, and one panel is
        /// created per qualifying reward, so two new units open two pages. Ownership is checked at
        /// call time, so the result depends on whether the inventory already holds the rewards.
        /// </summary>
        public static void CheckRewards(List<MsgGame_Reward> vecReward)
        {
            vecReward.ForEach(item =>
            {
                var data = TableManager.GetItem(item.uiID);
                if (data.type == 5)
                {
                    if (!PlayerManager.Instance.ExistGundam(data.RelationID))
                    {
                        // 新的gundam
                        PageShareMS page = GameUi.Instance.CreatePanel<PageShareMS>(null);
                        page.SetGundam(data.RelationID);
                        page.CanShare = ShareUtil.EnabelShare;
                    }
                }
                else if (data.type == 7)
                {
                    if (!PilotManager.Instance.ExistPilot(data.RelationID))
                    {
                        var page = GameUi.Instance.CreatePanel<PageSharePilot>(item.uiID);
                        page.SetPilot(data.RelationID);
                        page.CanShare = ShareUtil.EnabelShare;
                    }
                }
            });
        }

        /// <summary>
        /// Opens the reward page only for a non-empty list; isGained is passed to the panel and
        /// also picks the preview title over the lottery reward title.
        /// </summary>
        internal static void ShowRewards(List<Item> items,bool isGained=false)
        {
            if (items.Count > 0)
            {
                var page  =GameUi.Instance.CreatePanel<PageActiveQuestReward_02>(isGained);
                page.Items = items.ToArray();
                page.Status = AwardState.eStatus_Get;
                page.Title=isGained?TEXT.UI_Endless_PreviewReward: TEXT.Activity_Lottery_Reward_Title;
            }
        }


	    /// <summary>
	    /// Cache-item variant: it always creates the panel with true and uses the lottery reward
	    /// title.
	    /// </summary>
	    internal static void ShowRewards(List<UnitShowItem_02.CacheItemData> items)
	    {
		    if (items.Count > 0)
		    {
          
			    var page  =GameUi.Instance.CreatePanel<PageActiveQuestReward_02>(true);
                page.SetCacheItems(items);
                page.Status = AwardState.eStatus_Get;
                page.Title=TEXT.Activity_Lottery_Reward_Title;
		    }
	    }

        /// <summary>
        /// Clock used for remaining-time math. For Special rules it is the role's creation
        /// midnight, which never moves; otherwise it is the heartbeat-capped GetRealTime.
        /// </summary>
        public static DateTime GetNowTime(Activity_StartTime startTime)
        {
            if ((uint)TimeRule.Special == startTime.uiTimeRule)
            {
                return GetRoleCreateTime();
            }
            else
                
                return GetRealTime();
        }

        public static DateTime GetRealTime()
        {
            // Prefers the locally advanced CurSerTicks, but never lets it run more than two
            // heartbeat intervals ahead of the last ServerTime. With an interval of 5000 ms,
            // ServerTime 12:00:00 and CurSerTicks 12:00:15, the 15000 ms gap exceeds 10000, so
            // 12:00:10 is returned. A local clock behind ServerTime is returned unchanged.
            var curSerTime = new DateTime(PlayerManager.Instance.CurSerTicks);
            var serverTime = GetServerTime();
            // 以心跳时间同步游戏服务器时间
            // PlayerManager.ServerTime 接收到游戏服时间; PlayerManager.CurSerTicks 客户端与服务器同步后获取本地的时间
            // PlayerManager.CurSerTicks二次赋值为2 * Constants.HEARTBEAT_INTERVALTIME+PlayerManager.ServerTime
            if ((curSerTime - serverTime).TotalMilliseconds > 2 * Constants.HEARTBEAT_INTERVALTIME)
            {
                return serverTime.AddMilliseconds(2 * Constants.HEARTBEAT_INTERVALTIME);
            }
            return curSerTime;
        }

        // 判断该活动是否开启
        public static bool IsValidActivity(Activity_StartTime starTime)
        {
            // Activities whose screen id AssetManager blacklists are closed before any time check.
            if (AssetManager.IsInBlacklist((int)starTime.uiScreen))
            {
                return false;
            }

            // 判断开服时间和服务器类型
            var openServerTime = GetOpenServerTime();
            var serverTime = GetServerTime();
            // A new server has fewer than 7 calendar days between its opening date and the current
            // server date, per DayDiff. A server opened at 23:00 still counts as new at any hour
            // six calendar days later.
            var isNewServer = DayDiff(openServerTime, serverTime) < 7;
            switch ((ActivityFilter) starTime.uiServerType)
            {
                    // uiServerType为0时表明为普通类型(该类型并不检查开服时间)
                    // uiServerType为1时表明为新服类型
                case ActivityFilter.NewServer:
                    if (!isNewServer) return false;
                    break;
                    // uiServerType为2时表明为老服类型
                case ActivityFilter.OldServer:
                    if (isNewServer) return false;
                    break;
                case ActivityFilter.All:
                    break;
                // GreaterEqual keeps servers opened at or after strSvrTime, and Less keeps servers
                // opened strictly before it. Values that match no case fall through with no
                // restriction.
                case ActivityFilter.GreaterEqual:
                    var time = ParseTime(starTime.strSvrTime);
                    if (openServerTime < time) return false;
                    break;
                case ActivityFilter.Less:
                    var time2 = ParseTime(starTime.strSvrTime);
                    if (openServerTime >= time2) return false;
                    break;
                    // 都未满足
                default:
                    break;
            }
            // After the server filter, the window comes from GetStartTime. For Special rules the
            // role's creation midnight is tested against the window instead of the server clock,
            // so the activity applies to roles created inside it, whatever today's date is.
            var startTime = GetStartTime(starTime);
            
            var nowTime = (uint)TimeRule.Special==starTime.uiTimeRule?GetRoleCreateTime():serverTime;
            // A uiDuration of 0 means no end: the activity stays open once the start is reached.
            // Otherwise the window is [start, start + uiDuration days), so a start at 10:00 with 3
            // days stays open until just before 10:00 three days later.
            if (starTime.uiDuration == 0)
            {
                // 0天，使用时间
                return startTime <= nowTime;
            }
            
            var endTime = startTime.AddDays(starTime.uiDuration);
            return startTime <= nowTime && nowTime < endTime;
        }

        /// <summary>
        /// Message-based twin of the method above. It has no blacklist check and reads uiRuleType,
        /// strServerTime and uiDay in place of uiTimeRule, strSvrTime and uiDuration.
        /// </summary>
        public static bool IsValidActivity(MsgGame_ActivityTime starTime)
        {
            // 判断开服时间和服务器类型
            var openServerTime = GetOpenServerTime();
            var serverTime = GetServerTime();
            var isNewServer = DayDiff(openServerTime, serverTime) < 7;
            switch ((ActivityFilter) starTime.uiServerType)
            {
                // uiServerType为0时表明为普通类型(该类型并不检查开服时间)
                // uiServerType为1时表明为新服类型
                case ActivityFilter.NewServer:
                    if (!isNewServer) return false;
                    break;
                // uiServerType为2时表明为老服类型
                case ActivityFilter.OldServer:
                    if (isNewServer) return false;
                    break;
                case ActivityFilter.All:
                    break;
                case ActivityFilter.GreaterEqual:
                    var time = ParseTime(starTime.strServerTime);
                    if (openServerTime < time) return false;
                    break;
                case ActivityFilter.Less:
                    var time2 = ParseTime(starTime.strServerTime);
                    if (openServerTime >= time2) return false;
                    break;
                // 都未满足
                default:
                    break;
            }
            var startTime = GetStartTime(starTime);
            
            var nowTime = (uint)TimeRule.Special==starTime.uiRuleType?GetRoleCreateTime():serverTime;
            if (starTime.uiDay == 0)
            {
                // 0天，使用时间
                return startTime <= nowTime;
            }
            
            var endTime = startTime.AddDays(starTime.uiDay);
            return startTime <= nowTime && nowTime < endTime;
        }

        /// <summary>
        /// The pref key joins the type's full name, the id and the RoleId with '|', so popup state
        /// is kept apart per activity class, per id and per role on the same device.
        /// </summary>
        private static string GetActivityKey(Type type, int id)
        {
            return string.Format("{0}|{1}|{2}", type.FullName, id, PlayerManager.Instance.RoleId);
        }

        /**
         * type 枚举类型
         */
        public static bool IsPopup(PopupType popupType, Type type, int id)
        {
            // Only reads the stored key, so callers pair it with UpdatePopup after showing.
            // ONE_DAY shows when no record exists or the stored date differs from today's server
            // date: a popup recorded at 23:50 shows again at 00:05. ONE_LIFE shows until any value
            // is stored, EACH_TIME defers to IsLoginState, and an undefined enum value throws.
            string activityKey = GetActivityKey(type, id);
            switch (popupType)
            {
                case PopupType.NOT:
                    return false;
                case PopupType.ONE_DAY:
                    if (xPlayerPrefs.HasKey(activityKey))
                    {
                        string current = GetServerTime().ToString("yyyy-MM-dd");
                        string old = xPlayerPrefs.GetString(activityKey);
                        // Ordinal comparison of two yyyy-MM-dd strings, so any difference, earlier
                        // or later, counts as a new day.
                        return string.CompareOrdinal(current, old) != 0;
                    }

                    return true;
                case PopupType.ONE_LIFE:
                    return !xPlayerPrefs.HasKey(activityKey);
                case PopupType.EACH_TIME:
                    // levelup 檢查邏輯
                    return IsLoginState;
                default:
                    throw new ArgumentOutOfRangeException("popupType", popupType, null);
            }
        }

        /// <summary>
        /// Records that the popup was shown. ONE_DAY stores today's server date as yyyy-MM-dd, and
        /// ONE_LIFE stores a marker whose presence alone matters. NOT and EACH_TIME write nothing,
        /// and an undefined value throws as in IsPopup.
        /// </summary>
        public static void UpdatePopup(PopupType popupType, Type type, int id)
        {
            string activityKey = GetActivityKey(type, id);
            switch (popupType)
            {
                case PopupType.NOT:
                    break;
                case PopupType.ONE_DAY:
                    string current = GetServerTime().ToString("yyyy-MM-dd");
                    xPlayerPrefs.SetString(activityKey, current);
                    break;
                case PopupType.ONE_LIFE:
                    xPlayerPrefs.SetString(activityKey, "TRUE");
                    break;
                case PopupType.EACH_TIME:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("popupType", popupType, null);
            }
        }

        /// <summary>
        /// Counts calendar-day boundaries by dropping the time of day first, so 23:59 on one day to
        /// 00:01 on the next gives 1, and two times on the same date give 0. The result is negative
        /// when to falls on an earlier date.
        /// </summary>
        public static int DayDiff(DateTime from, DateTime to)
        {
            var ticksFrom = new TimeSpan(new DateTime(from.Year, from.Month, from.Day).Ticks);

            var ticksTo = new TimeSpan(new DateTime(to.Year, to.Month, to.Day).Ticks);
            return (ticksTo - ticksFrom).Days;
        }

        // 获取过剩时间
        public static TimeSpan GetRemainTimeByHours(DateTime startTime, int hours)
        {
            // Remaining time from a start instant and an hour budget, measured on GetRealTime.
            // hours is split into days and hours, so 50 becomes 2 days 2 hours. Once elapsed time
            // reaches the budget the result is clamped to zero instead of going negative.
            var nowTime = GetRealTime();
            var userStayTime = nowTime - startTime;
            var totalTimeSpan = new TimeSpan(hours / 24, hours % 24, 0, 0, 0);
            if (totalTimeSpan > userStayTime)
            {
                return totalTimeSpan - userStayTime;
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// The budget here is uiLastDay whole days, and elapsed time runs from GetStartTime to
        /// GetNowTime. For Special rules both ends are fixed, so the remainder does not count down.
        /// </summary>
        public static TimeSpan GetRemainTimeByHours(Activity_StartTime time)
        {
            var nowTime = GetNowTime(time);
            var startTime = GetStartTime(time);
            var userStayTime = nowTime - startTime;
            var totalTimeSpan = new TimeSpan((int) time.uiLastDay, 0, 0, 0, 0);
            if (totalTimeSpan > userStayTime)
            {
                return totalTimeSpan - userStayTime;
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// Truncates to whole seconds first, so anything under one second, including zero, reads as
        /// finished. A span of a day or more shows only the day count, as text or as a bare number
        /// when showDayText is false. Shorter spans pass hours, minutes and seconds to the format,
        /// so 1:02:03 gives 1, 2, 3.
        /// </summary>
        public static string GetRemainTimeText(TimeSpan timeSpan,bool showDayText=true)
        {
            var totalSeconds = (int)timeSpan.TotalSeconds;
            if (totalSeconds == 0)
            {
                return TEXT.Activity_RemainTime_Finished;
            }

            if (timeSpan.Days > 0)
            {
                return showDayText? string.Format(TEXT.Activity_RemainTime_RemainDays, timeSpan.Days) :
                    timeSpan.Days.ToString();
            }

            return string.Format(TEXT.Activity_RemainTime_Hours, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        /**
         * text 待刷新的 ui 文本
         * lastRefreshTime 记录上次刷新的剩余秒数，变化时才刷新
         */
        public static void RefreshActivityTime(Activity_StartTime time, UIText text, ref int lastRefreshTime,
            bool showDayText = true)
        {
            // The caller owns lastRefreshTime and keeps it between calls. The label is rewritten
            // only when the whole-second remainder changes, and the new value is stored back
            // through the ref. If the caller starts it equal to the current remainder, the first
            // call writes nothing.
            var remainTimeByHours = GetRemainTimeByHours(time);
            var totalSeconds = (int) (remainTimeByHours.TotalSeconds);
            if(!(lastRefreshTime == totalSeconds))
            {
                lastRefreshTime = totalSeconds;
                text.text = GetRemainTimeText(remainTimeByHours,showDayText);
            }
        }

        /// <summary>
        /// currDay is treated as zero-based by adding 1. With completionDate 3 and lastDate 2,
        /// currDay 1 is Unopen, currDay 2 through 4 are Performable, and currDay 5 is Expired
        /// because 6 &gt; 5. The Expired test runs first, so it wins when both tests would hold.
        /// </summary>
        public static TimePhase GetTimePhase(int currDay, int completionDate, int lastDate)
        {
            if (currDay + 1 > completionDate + lastDate)
            {
                return TimePhase.Expired;
            }

            if (currDay + 1 >= completionDate)
            {
                return TimePhase.Performable;
            }

            return TimePhase.Unopen;
        }

        /// <summary>
        /// 获取从 1 开始计数的天数
        /// </summary>
        public static int GetCurDay(Activity_StartTime time)
        {
            // Counts whole 24-hour periods since the start plus one, not calendar days: a start at
            // 20:00 and a server time of 10:00 the next day is 14 hours, so day 1. TimeSpan.Days
            // truncates toward zero, so a server time up to 24 hours before the start also yields
            // 1.
            var now = GetServerTime();
            var startTime = GetStartTime(time);
            return (now - startTime).Days + 1;
        }

        /// <summary>
        /// Same count, with the start taken from a "yyyy-MM-dd HH:mm:ss" string parsed by
        /// ParseTime.
        /// </summary>
        public static int GetCurDay(string time) {

            var now = GetServerTime();
            var startTime = ParseTime(time);
            return (now - startTime).Days + 1;

        }

        /// <summary>
        /// 传入int字段到文本替换
        /// 编辑器内整数参数：-1表示不展示，0表示“玩家人数”，>=1表示相应index编号，不输入则表示采用原始。
        /// 如购买3号卡，表格中填写index 1 = 购买{0}，string02表格中填写index 3 = 购买月卡
        /// </summary>
        public static void GetMaxNumAndDescription(int apiName,
                                                   int condition0,
                                                    int condition1, 
                                                   int condition2,
                                                    int condition3,
                                                    int condition4,
                                                    int condition5,
                                                    int condition6,
                                                    int condition7,
                                                    int condition8,
                                                    string apiText, 
                                                    string textCondition0,
                                                    string textCondition1,
                                                    string textCondition2,
                                                    string textCondition3,
                                                    string textCondition4,
                                                    string textCondition5,
                                                    string textCondition6,
                                                    string textCondition7,
                                                    string textCondition8,
                                                    int reward0,
                                                    int reward1,
                                                    int reward2,
                                                    int reward3,
                                                    int rewardNum0,
                                                    int rewardNum1,
                                                    int rewardNum2,
                                                    int rewardNum3,
                                                    out int maxNum, 
                                                    out string description)
        {
            // Each textCondition is a comma list. A condition value n of 1 or more selects entry
            // n-1 as that slot's text, so textCondition1 "A,B,C" with condition1 3 shows "C". A
            // value below 1, or a missing list, falls back to a default. A value larger than the
            // list length throws IndexOutOfRangeException.
            string[] aray0 = string.IsNullOrEmpty(textCondition0) ? null : textCondition0.Split(',');
            string[] aray1 = string.IsNullOrEmpty(textCondition1) ? null : textCondition1.Split(',');
            string[] aray2 = string.IsNullOrEmpty(textCondition2) ? null : textCondition2.Split(',');
            string[] aray3 = string.IsNullOrEmpty(textCondition3) ? null : textCondition3.Split(',');
            string[] aray4 = string.IsNullOrEmpty(textCondition4) ? null : textCondition4.Split(',');
            string[] aray5 = string.IsNullOrEmpty(textCondition5) ? null : textCondition5.Split(',');
            string[] aray6 = string.IsNullOrEmpty(textCondition6) ? null : textCondition6.Split(',');
            string[] aray7 = string.IsNullOrEmpty(textCondition7) ? null : textCondition7.Split(',');
            string[] aray8 = string.IsNullOrEmpty(textCondition8) ? null : textCondition8.Split(',');

            // 文本填入判断，不填写显示原始参数
            string temp0 = string.Empty; //condition0显示内容
            string temp1 = string.Empty; //condition1显示内容
            string temp2 = string.Empty; //condition2显示内容
            string temp3 = string.Empty; //condition3显示内容
            string temp4 = string.Empty; //condition4显示内容
            string temp5 = string.Empty; //condition5显示内容
            string temp6 = string.Empty; //condition6显示内容
            string temp7 = string.Empty; //condition7显示内容
            string temp8 = string.Empty; //condition8显示内容

            // 默认参数
            maxNum = -1;
            description = string.Empty;
            
            // For Api_4, condition0 is a discount id, and the defaults come from that discount
            // record, with slots 4 to 8 all defaulting to its PresentPrice. A missing record logs
            // and returns early, leaving maxNum -1 and an empty description.
            if ((int)ActivityApi.Api_4 == apiName)  // 该Api 为折扣道具
            {
                var discount = Hf_ActivityManager.Instance.GetCompositeActivityDiscount(condition0);
                if (null == discount)
                {
                    DebugUtils.LogError("Not find CompositeActivityDiscount : " + apiName);
                    return;
                }

                //替换文本
                temp0 = null != aray0 && condition0 >= 1 ? aray0[condition0 - 1] : discount.ID.ToString();
                temp1 = null != aray1 && condition1 >= 1 ? aray1[condition1 - 1] : discount.ItemID.ToString();
                temp2 = null != aray2 && condition2 >= 1 ? aray2[condition2 - 1] : discount.ItemNum.ToString();
                temp3 = null != aray3 && condition3 >= 1 ? aray3[condition3 - 1] : discount.Price.ToString();
                temp4 = null != aray4 && condition4 >= 1 ? aray4[condition4 - 1] : discount.PresentPrice.ToString();
                temp5 = null != aray5 && condition5 >= 1 ? aray5[condition5 - 1] : discount.PresentPrice.ToString();
                temp6 = null != aray6 && condition6 >= 1 ? aray6[condition6 - 1] : discount.PresentPrice.ToString();
                temp7 = null != aray7 && condition7 >= 1 ? aray7[condition7 - 1] : discount.PresentPrice.ToString();
                temp8 = null != aray8 && condition8 >= 1 ? aray8[condition8 - 1] : discount.PresentPrice.ToString();
            }
            else
            {   
                //替换文本
                temp0 = null != aray0 && condition0 >= 1 ? aray0[condition0 - 1] : condition0.ToString();
                temp1 = null != aray1 && condition1 >= 1 ? aray1[condition1 - 1] : condition1.ToString();
                temp2 = null != aray2 && condition2 >= 1 ? aray2[condition2 - 1] : condition2.ToString();
                temp3 = null != aray3 && condition3 >= 1 ? aray3[condition3 - 1] : condition3.ToString();
                temp4 = null != aray4 && condition4 >= 1 ? aray4[condition4 - 1] : condition4.ToString();
                temp5 = null != aray5 && condition5 >= 1 ? aray5[condition5 - 1] : condition5.ToString();
                temp6 = null != aray6 && condition6 >= 1 ? aray6[condition6 - 1] : condition6.ToString();
                temp7 = null != aray7 && condition7 >= 1 ? aray7[condition7 - 1] : condition7.ToString();
                temp8 = null != aray8 && condition8 >= 1 ? aray8[condition8 - 1] : condition8.ToString();
            }
            
            // maxNum takes whichever condition holds the API's target count: condition0,
            // condition1 or condition2, depending on the case. Cases with no assignment, and any
            // unlisted value, keep -1.
            switch ((ActivityApi) apiName)
            {
                case ActivityApi.None:
                    break; 
                case ActivityApi.Api_1:
                    maxNum = condition2;
                    break;
                case ActivityApi.Api_2:
                    maxNum = condition0;
                    break;
                case ActivityApi.Api_3:
                    maxNum = condition0;
                    break;
                case ActivityApi.Api_4:
                    break;
                case ActivityApi.Api_5:
                    maxNum = condition2;
                    break;
                case ActivityApi.Api_6:
                    maxNum = condition0;
                    break;
                case ActivityApi.Api_7:
                    break;
                case ActivityApi.Api_8:
                    break;
                case ActivityApi.Api_9:
                    break;
                case ActivityApi.Api_10:
                    break;
                case ActivityApi.Api_11:
                    break;
                case ActivityApi.Api_12:
                    maxNum = condition1;
                    break;
                case ActivityApi.Api_13:
                    maxNum = condition1;
                    break;
                case ActivityApi.Api_14:
                    break;
                case ActivityApi.Api_15:
                    maxNum = condition1;
                    break;
                case ActivityApi.Api_16:
                    maxNum = condition2;
                    break;
                case ActivityApi.Api_17:
                    // 特殊处理
                    maxNum = condition1;
                    break;
                case ActivityApi.Api_18:
                    maxNum = condition1;
                    break;
                case ActivityApi.Api_19:
                    maxNum = condition1;
                    break;
                case ActivityApi.Api_20:
                    maxNum = condition2;
                    break;
                case ActivityApi.Api_21:
                   break;
                case ActivityApi.Api_22:
                    maxNum = condition0;
                    break;
                case ActivityApi.APi_23:
                    break;
                case ActivityApi.APi_24:
                    maxNum = condition1;
                    break;
                case ActivityApi.APi_25://消耗N元宝兑换
                    maxNum = condition1;
                    break;
                case ActivityApi.APi_26://通行证任务id的进度达到n
                    maxNum = condition0;
                    break;
                case ActivityApi.APi_27://积分达到数量N
                    maxNum = condition1;
                    break;
            }

            // Placeholders are replaced in order from {0} to {8}, so text inserted for an earlier
            // slot that contains a later placeholder is replaced again by the later step.
            description = apiText.Replace("{0}", temp0)
                                .Replace("{1}", temp1)
                                .Replace("{2}", temp2)
                                .Replace("{3}", temp3)
                                .Replace("{4}", temp4)
                                .Replace("{5}", temp5)
                                .Replace("{6}", temp6)
                                .Replace("{7}", temp7)
                                .Replace("{8}", temp8);
        }


        public static void ShowItemTips(GameObject target, int propId, int propCount)
        {
            // Assigns the click handler rather than adding one, so repeated calls on the same
            // object leave a single handler; the tip looks up the prop by id only.
            UIBtn btn = UIBtn.Get(target);
            btn.OnClick = (go) => PageExpressTip.ShowExpressTip(propId);
        }

        /// <summary>
        /// 切割字符串
        /// </summary>
        /// <param name="text"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static int[] Split(string text, char separator = '|')
        {
            // Parses separator-delimited integers: "10|20|30" gives [10,20,30], and text with no
            // separator gives a one-element array. Any piece that is not an integer, including the
            // empty piece left by a trailing separator, throws ArgumentException with the whole
            // text as its message.
            int[] result;
            if (text.Contains(separator.ToString()))
            {
                var split = text.Split(separator);
                result = new int[split.Length];
                for (var i = 0; i < split.Length; i++)
                {
                    if (!int.TryParse(split[i], out result[i]))
                    {
                        throw new ArgumentException(text);
                    }
                }
            }
            else
            {
                result = new int[1];
                if (!int.TryParse(text, out result[0]))
                    throw new ArgumentException(text);
            }

            return result;
        }

        /// <summary>
        /// 获取道具名称，主要用于处理wait吃空格问题
        /// </summary>
        /// <param name="id">道具id</param>
        /// <returns>道具名称</returns>
        public static string[] GetPropName(int id)
        {
            // The split token is the two characters backslash and n (a verbatim string), not a
            // newline, so a localized name holding a literal \n becomes separate lines; a name
            // without it comes back as a one-element array.
            var name = TEXT.Get("PROP_NAME_" + id);
            return name.Split(new[] {@"\n"}, StringSplitOptions.None);
        }

        /*
         * 判断货币是否足够，不足弹横线长弹出
         * showMessage：false只会在货币不足时弹出提示
         */

        private static void CheckSpend(Func<int, int, bool> check, int currencyId, int amount, string message, List<Item> prop, Action callback, Action cancelCallback, bool showMessage = true)
        {
            // With showMessage, the spend tip is shown and nothing is spent until the player
            // confirms. On confirm, a non-null check that returns true runs callback directly and
            // skips ItemCheck; otherwise ItemCheck verifies the currency. Declining runs
            // cancelCallback. Without the message ItemCheck runs at once, and cancelCallback is
            // never used.
            if (showMessage)
            {
                ItemManager.Instance.UseItemSpendTip(new List<Item>() { new Item() { uiId = (uint)currencyId, uiCount = (uint)amount } }, message,prop,
                    () =>
                    {
                        if (check != null && check.Invoke(currencyId, amount))
                        {
                            if (callback != null) callback();
                        }
                        else  ItemCheck(currencyId,amount, callback);
                    }, () =>
                    {
                        if (cancelCallback != null) cancelCallback();
                    });
            }
            else
            {
               ItemCheck(currencyId,amount, callback);
            }
        }
        /// <summary>
        /// Same flow as the overload above, but with one optional Item passed after the callbacks
        /// instead of a list passed before them.
        /// </summary>
        private static void CheckSpend(Func<int, int, bool> check, int currencyId, int amount, string message, Action callback, Action cancelCallback, bool showMessage = true,Item prop=null)
        {
            if (showMessage)
            {
                ItemManager.Instance.UseItemSpendTip(new List<Item>() { new Item() { uiId = (uint)currencyId, uiCount = (uint)amount } }, message,
                    () =>
                    {
                        if (check != null && check.Invoke(currencyId, amount))
                        {
                            if (callback != null) callback();
                        }
                        else ItemCheck(currencyId, amount, callback);
                    }, () =>
                    {
                        if (cancelCallback != null) cancelCallback();
                    },prop);
            }
            else
            {
                ItemCheck(currencyId, amount, callback);
            }
        }

        private static void ItemCheck(int currencyId,int amount,Action callback)
        {
            // Asks ItemManager whether amount of currencyId can be spent. callback is handed to
            // ItemManager as a deferred action and is also run here directly when the check
            // returns true; what happens on a false result is left to ItemManager.
            if (ItemManager.Instance.CheckSpend(new Item() { uiId = (uint)currencyId, uiCount = (uint)amount }, () =>
            {
                if (callback != null) callback();
            }))
            {
                if (callback != null) callback();
            }
        }

        public static void Buy(int currencyId, int amount, Item prop, Action callback, Action cancelCallback = null)
        {
            // Convenience form with no check delegate and the confirmation always shown.
            Buy(null, currencyId, amount, prop, callback, cancelCallback, true);
        }
        /// <summary>
        /// SupplementSign, Sign, Refresh and the item-name Buy differ only in the tip text they
        /// pass; none supplies a check delegate.
        /// </summary>
        public static void SupplementSign(int currencyId, int amount, Action callback, Action cancelCallback = null)
        {
            CheckSpend(null, currencyId, amount, TEXT.Activity_Tips_Repair, callback, cancelCallback, true);
        }

        public static void Sign(int currencyId, int amount, Action callback, Action cancelCallback = null)
        {
            CheckSpend(null, currencyId, amount, TEXT.Activity_Tips_Sign, callback, cancelCallback, true);
        }

        /// <summary>
        /// The only spend entry that takes a list of props together with a check delegate; when
        /// check approves, ItemCheck is bypassed.
        /// </summary>
        public static void Exchange(Func<int, int, bool> check, int currencyId, int amount,List<Item> prop, Action callback, Action cancelCallback = null)
        {
            CheckSpend(check, currencyId, amount, TEXT.Activity_Tips_Exchange, prop, callback, cancelCallback, true);
        }

        public static void Buy(Func<int, int, bool> check, int currencyId, int amount, Item prop, Action callback, Action cancelCallback = null, bool showMessage = true)
        {
            // With showMessage false the confirmation is skipped and ItemCheck runs straight away.
            CheckSpend(check, currencyId, amount, TEXT.Activity_Tips_BuySimple, callback, cancelCallback, showMessage, prop);
        }

        public static void Buy(int currencyId, int amount, string itemName, int itemNum, Action callback, Action cancelCallback = null)
        {
            // The tip text is filled with itemNum first, then itemName.
            CheckSpend(null, currencyId, amount, string.Format(TEXT.Activity_Tips_Buy, itemNum, itemName), callback, cancelCallback, true);
        }
        public static void Refresh(int currencyId, int amount, Action callback, Action cancelCallback = null)
        {
            CheckSpend(null, currencyId, amount, TEXT.Activity_Tips_Refresh, callback, cancelCallback, true);
        }

        public static void BuyWithRmb(int rechargeId, Action callback)
        {
            // Gathers the recharge row, the account id from prefs, the area id and the role uid
            // and name, then hands them to SdkManager.Payment. The order id passed is the recharge
            // row ID, the money type is 0 and the fee is the row's Price; callback goes to the SDK
            // unchanged.
            var data = TableManager.GetRechargeData(rechargeId); //通过id获取充值表数据
            var accId = xPlayerPrefs.GetInt("Acc_id_overseas"); //获取角色的AccID
            var serverId = RequestManager.CurrentAreaId; //获取服务器ID
            var roleId = PlayerManager.Instance.Uid; //获取角色ID
            var roleName = PlayerManager.Instance.Name; //角色昵称
            var orderId = data.ID; //订单ID //与飞行玩家自定义数据相同
            var moneyType = 0; //货币类型  //默认为0
            var productName = TEXT.Get(data.Info); // 商品名称
            var fee = data.Price; // 购买价格//与飞行玩家自定义数据相同 //是充值表中对应ID的价格
            SdkManager.Payment(accId, serverId, roleId, roleName, orderId, productName, moneyType, fee, callback);
        }

        // 活动通用请求协议，根据是否需要返回内容做Action或者将返回内容传入到Byte[]回调
        public static void Request(object obj,
            int msgId,
            int moduleId,
            int activityId,
            int groupId = 0,
            Action action = null,
            Action<byte[]> byteAction = null,
            Action<ResultCode> onError = null)
        {
            // Serializes obj with protobuf-net into a MemoryStream over a fixed buffer of 65535 +
            // PackageHead.SizeOf bytes. SetLength(0) makes writing start at the beginning, and
            // ToArray copies only the bytes written. A stream built over a byte array cannot grow,
            // so a payload beyond that size makes Serialize throw.
            MemoryStream ms = new MemoryStream(new byte[65535 + PackageHead.SizeOf]);
            ms.SetLength(0);
            Serializer.Serialize(ms, obj);

            // The payload rides inside a MsgGame_Call_CS addressed by activity, module, group and
            // message ids. On success the reply is decoded as MsgGame_Call_SC, its oData goes to
            // byteAction, and then action runs; any other code goes only to onError.
            GameNet.Main.Request(MsgModule.MsgModuleHomeCity, MsgGameComponent.MsgId.ComponentCall_CS,
                new MsgGame_Call_CS()
                {
                    uiActivityID = (uint)activityId, uiModuleID = (uint)moduleId, uiGroupID = (uint)groupId, uiMsgID = (uint)msgId,
                    oData = ms.ToArray(),
                }, (code, bytes) =>
                {
                    if (code == ResultCode.EnumErrorCode_NoError)
                    {
                        var rspData = GameNet.Deserialize<MsgGame_Call_SC>(bytes);

                        if (byteAction != null)
                        {
                            byteAction(rspData.oData);
                        }
                        
                        if (action != null)
                        {
                            action();
                        }
                    }
                    else
                    {
                        if (onError != null)
                        {
                            onError(code);
                        }
                    }
                });
        }
        
        /// <summary>
        /// 通过RGBA16位颜色字符串串转换成颜色
        /// </summary>
        /// <param name="rgbaText">颜色字符串</param>
        /// <returns>颜色</returns>
        public static  Color FromRGBA(string rgbaText)
        {
            // Reads the text as a 32-bit hex number laid out as RRGGBBAA and scales each byte to
            // 0–1, so "FF000080" gives red 1, green 0, blue 0 and alpha about 0.502. Six-digit
            // text is read as 00RRGGBB, which shifts every channel: "FF0000" becomes green 1 with
            // alpha 0. Text that is not valid hex throws FormatException.
            uint color = System.Convert.ToUInt32(rgbaText, 16);
            uint r = (color >> 24) & 255;
            uint g = (color >> 16) & 255;
            uint b = (color >> 8) & 255;
            uint a = color & 255;
            return new Color((float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f, (float)a / 255.0f);
        }

        public static Color GetRgbColor(string colorval)
        {
            Color newCol;
            // The parser's success flag is ignored, so on failure the method returns whatever the
            // parser wrote to the out value.
            ColorUtility.TryParseHtmlString(colorval, out newCol);
            return newCol;
        }

        public static void SetUIGrayExceptSpecial(GameObject parentGameObject, GameObject special = null)
        {
            // Includes inactive children. A component is skipped when its GameObject name equals
            // special's name, so any other child that shares that name is skipped too.
            var childArray = parentGameObject.GetComponentsInChildren<Component>(true);
            foreach (var child in childArray)
            {
                if (null != special)
                {
                    if (child.name == special.transform.name)
                        continue;
                }

                // Text is dimmed to a third once. IsGrey marks it, so a second call does not
                // darken it further and SetUIWhite knows to undo it. The new colour has alpha 1.
                if (child is UIText)
                {
                    UIText text = child as UIText;
                    if (text.IsGrey == false)
                    {
                        Color color = text.color;
                        text.color = new Color(color.r / 3, color.g / 3, color.b / 3);
                        text.IsGrey = true;
                    }
                }
                else if (child is UIImage)
                {
                    UIImage uiImage = child as UIImage;

                    // 是白色状态的再去变灰，防止活动结束状态覆盖
                    if (uiImage.color != Color.white)
                    {
                        continue;
                    }
                    // This grey must match the value SetUIWhite compares against, or images will
                    // not be restored.
                    uiImage.color = new Color(0.5647059f, 0.5647059f, 0.5647059f);
                }
            }
        }

        public static void SetUIWhite(GameObject parentGameObject)
        {
            var childArray = parentGameObject.GetComponentsInChildren<Component>(true);
            foreach (var child in childArray)
            {
                if (child is UIText)
                {
                    UIText text = child as UIText;
                    if (text.IsGrey == true)
                    {
                        Color color = text.color;
                        // The factor of 3 reverses SetUIGrayExceptSpecial. Alpha becomes 1.
                        text.color = new Color(color.r * 3, color.g * 3, color.b * 3);
                        text.IsGrey = false;
                    }

                }
                else if (child is UIImage)
                {
                    UIImage uiImage = child as UIImage;
                    Color greyColor = new Color(0.5647059f, 0.5647059f, 0.5647059f);
                    // Only images holding exactly the grey written by SetUIGrayExceptSpecial go
                    // back to white; other colours are left alone.
                    if (uiImage.color == greyColor)
                    {
                        uiImage.color = Color.white;
                    }
                }
            }
        }

        /// <summary>
        /// The end day is start plus uiDuration minus one, so a 7-day activity shows its first and
        /// last days inclusive. strDate is parsed with Convert.ToDateTime under the current
        /// culture, not with ParseYyyymmdd. Outside KO the label is a month.day range, with or
        /// without years; under KO it is a zone-shifted month.day hour:minute range.
        /// </summary>
        public static string GetActivityTime(Activity_StartTime time,bool isWithoutYear=false)
        {
            var date = Convert.ToDateTime(time.strDate);
            var endDate = date.AddDays(time.uiDuration - 1);
            var timeText = "";

            if (Constants.LANG_ENV != Constants.eLanguage.KO)
            {
                if(isWithoutYear)
                {
                    timeText = string.Format("{0:d2}.{1:d2}-{2:d2}.{3:d2}", date.Month, date.Day, endDate.Month, endDate.Day);

                }
                else
                {
                    timeText = string.Format("{0}.{1:d2}.{2:d2}-{3}.{4:d2}.{5:d2}",
                                      date.Year, date.Month, date.Day, endDate.Year, endDate.Month, endDate.Day);
                }
               
            }
            
            if (Constants.LANG_ENV == Constants.eLanguage.KO)
            {
                DateTime chinaTimeStamp = new DateTime(1970, 1, 1, Constants.ChineseTimeZone, 0, 0);
                // In KO the start and the end day are moved from the Chinese zone to the KR zone.
                int timeStamp = (int)(endDate - chinaTimeStamp).TotalSeconds;
                DateTime kr = new DateTime(1970, 1, 1, Constants.KRTimeZone, 0, 0).AddSeconds(timeStamp);
                date = new DateTime(1970, 1, 1, Constants.KRTimeZone, 0, 0).AddSeconds((int)(date - chinaTimeStamp).TotalSeconds);

                timeText = string.Format("{0:d2}.{1:d2} {2:d2}:{3:d2}-{4:d2}.{5:d2} {6:d2}:{7:d2}",
                    date.Month, date.Day, date.Hour, date.Minute, kr.Month, kr.Day, kr.Hour, kr.Minute);
            }

            return timeText;
        }
        
        /// <summary>
        /// 当前时间与活动时间对比
        /// 无永久性
        /// </summary>
        public static TimeForActivityTime CurTimeCompareActivityTime(string ytd, string time, int duration)
        {
            // Classifies server time against [start, start + duration days]. Before the start is
            // Before, and strictly after the end is After. The end instant itself still counts as
            // Between, unlike ActivityMissionIsOpening, which excludes it.
            var startTime = GetTableTime(ytd, time);
            if (ActivityMissionIsUnopen(startTime))
                return TimeForActivityTime.Before;
            var endTime = startTime.AddDays(duration);
            if (ActivityMissionIsFinished(endTime))
                return TimeForActivityTime.After;
            return TimeForActivityTime.Between;
        }

        public static bool IsInActivityTime(Activity_StartTime startTime)
        {
            // True only in the Between phase of the Activity_StartTime overload below.
            return CurTimeCompareActivityTime(startTime) == TimeForActivityTime.Between;
        }

        /// <summary>
        /// 当前时间与活动时间对比
        /// 无永久性
        /// </summary>
        public static TimeForActivityTime CurTimeCompareActivityTime(Activity_StartTime startTime)
        {
            // Here the start is parsed with DateTime.Parse from date, a space and time, under the
            // current culture, instead of GetTableTime's exact formats; the time rule is ignored.
            var tempStartTime = DateTime.Parse(startTime.strDate + ' ' + startTime.strTime);
            if (ActivityMissionIsUnopen(tempStartTime))
                return TimeForActivityTime.Before;
            var tempEndTime = tempStartTime.AddDays(startTime.uiDuration);
            if (ActivityMissionIsFinished(tempEndTime))
                return TimeForActivityTime.After;
            return TimeForActivityTime.Between;
        }

        public static bool CurTimeCompareActivityTime(List<Activity_StartTime> startTimes)
        {
            // True as soon as any entry's [start, end) window contains the server time; an empty
            // list gives false.
            for (var i = 0; i < startTimes.Count; i++)
            {
                var tempStartTime = DateTime.Parse(startTimes[i].strDate + ' ' + startTimes[i].strTime);
                var tempEndTime = tempStartTime.AddDays(startTimes[i].uiDuration);
                if (ActivityMissionIsOpening(tempStartTime, tempEndTime))
                {
                    return true;
                }
            }

            return false;
        }
        public enum TimeForActivityTime
        {
            Before = 0,         // 活动开始前
            Between = 1,        // 活动开始时间及持续时间内
            After = 2           // 活动持续时间后
        }

        /// <summary>
        /// 当前时间与传入时间相比判断是否未开启
        /// </summary>
        /// <returns></returns>
        public static bool ActivityMissionIsUnopen(DateTime openTime)
        {
            var responseTime = GetServerTime();
            // Strict comparison: at exactly the open time this returns false.
            return responseTime < openTime;
        }

        /// <summary>
        /// 当前时间传入时间相比判断是否已经结束
        /// </summary>
        /// <returns></returns>
        public static bool ActivityMissionIsFinished(DateTime closeTime)
        {
            var responseTime = GetServerTime();
            // Strict comparison: at exactly the close time this returns false.
            return responseTime > closeTime;
        }

        /// <summary>
        /// 当前是否在这两个时间中间
        /// </summary>
        public static bool ActivityMissionIsOpening(DateTime openTime, DateTime closeTime)
        {
            var responseTime = GetServerTime();
            return responseTime >= openTime && responseTime < closeTime;
        }

        public static bool GundamIsOpened(TableGundam.tData data)
        {
            var serverTime = GetServerTime();
            // Only rows with Style 2 or 3 are gated, by a begin time from the activity gundam
            // table. Other styles are always open, and the gate has no end time.
            if (2 == data.Style || 3 == data.Style)
            {
                var tempActTime = TableManager.Instance.GetActivityGundam(data.id);
                var beginTime = ParseTime(tempActTime.Begin);
                if (beginTime > serverTime)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool DriverIsOpened(TableDriver.tData data)
        {
            var serverTime = GetServerTime();
            if (2 == data.Style || 3 == data.Style)
            {
                // Mirror of GundamIsOpened, with the begin time read from the driver sale table.
                var tempActTime = TableManager.GetDriverSale(data.id);
                var beginTime = ParseTime(tempActTime.Begin);
                if (beginTime > serverTime)
                {
                    return false;
                }
            }

            return true;
        }

        public static void SetActivityTimeState(Activity_StartTime time, ref ActivityOpenState activityOpenState)
        {
            // When IsValidActivity fails, the state becomes Finished if server time is past
            // strDate plus uiDuration days. That end uses the date only and ignores strTime and
            // the rule. The state becomes UnOpened if server time is before GetStartTime. A
            // failure for any other reason, such as the server-type filter or the blacklist while
            // inside the window, leaves the caller's state untouched.
            if (!IsValidActivity(time))
            {
                var timeStart = GetStartTime(time);
                var timeEnd = Convert.ToDateTime(time.strDate).AddDays(time.uiDuration);
                var curTime = GetServerTime();
                // 已经结束
                if (curTime > timeEnd)
                {
                    activityOpenState = ActivityOpenState.Finished;
                }
                else if (curTime < timeStart)
                {
                    // 未开始
                    activityOpenState = ActivityOpenState.UnOpened;
                }
            }
            else
            {
                // 进行中
                activityOpenState = ActivityOpenState.Opening;
            }
        }

        public static void SetActivityTimeShow(UIBtn button, GameObject unopen, GameObject opening, GameObject finished, UIText activityTimeText, Activity_StartTime time, ActivityOpenState state)
        {
            // A null time disables the button and shows only the finished marker. Otherwise the
            // start month and day are written, and only the marker matching state is shown.
            button.IsValid = (null != time);
            // 判断活动时间
            if (null != time)
            {
                var timeStart = GetStartTime(time);
                activityTimeText.text = string.Format(TEXT.Activity_Time_MonthDay, timeStart.Month, timeStart.Day);

                unopen.SetActive(state == ActivityOpenState.UnOpened);
                opening.SetActive(state == ActivityOpenState.Opening);
                finished.SetActive(state == ActivityOpenState.Finished);
            }
            else
            {
                // 无效活动 关闭
                unopen.SetActive(false);
                opening.SetActive(false);
                finished.SetActive(true);
            }
        }

        /// <summary>
        /// 显示那个活动具体内容详情
        /// </summary>
        /// <param name="rule"></param>
        public static void ShowActivityRule(string rule)
        {
            // Opens the common tip panel with the detail title and the given rule text.
            GameUi.Instance.CreatePanel<PageCommonTip>(new PageCommonTip.TipData
            {
                Title = TEXT.Activity_Tips_Detalis, Content = rule
            });
        }

        public static void HidePanel(WidgetHandler handler)
        {
            // Hides through the active flag and Enable(false) while the panel stays registered
            // with GameUi, so ShowPanel can bring it back.
            handler.active = false;
            handler.Enable(false);
        }

        //是否在容器隐藏过
        public static bool ShowPanel<T>() where T : WidgetHandler
        {
            // Returns false when GameUi has no panel of type T, so the caller can create one
            // instead.
            var panel = GameUi.Instance.GetPanel<T>();
            if (panel != null)
            {
                panel.active = true;
                panel.Enable(true);
                return true;
            }

            return false;
        }

        public static void HidePanelByScale(WidgetHandler handler)
        {
            // Scaling to zero hides the panel while its GameObject stays active; ShowPanelByScale
            // restores scale 1.
            handler.gameObject.UIRectTransform().localScale = new Vector3(0.0f, 0.0f, 0.0f);
            handler.Enable(false);
        }

        public static void ShowPanelByScale<T>() where T : WidgetHandler
        {
            // Does nothing when no panel of type T exists.
            var panel = GameUi.Instance.GetPanel<T>();
            if (panel != null)
            {
                panel.gameObject.UIRectTransform().localScale = new Vector3(1.0f, 1.0f, 1.0f);
                panel.Enable(true);
            }
        }

        /// <summary>
        /// 获取 随机奖励信息
        /// </summary>
        public static void GetRandomOneRewardArr(TableRandomOneReward.tData data, out List<string> rewardList, out List<string> rewardCount)
        {
            List<string> rewardListParam = new List<string>();
            List<string> rewardCountParam = new List<string>();
            // Collects reward strings by reflection over the row's public fields. Int fields are
            // skipped and empty strings dropped; names containing Content go to rewardList and
            // names containing Count go to rewardCount. Entries are paired only by position, in
            // the order GetFields returns, so a blank Content with a filled Count shifts every
            // later pair.
            var fields = data.GetType().GetFields();
            foreach (var fieldInfo in fields)
            {
                //过滤掉整型字段
                if (fieldInfo.FieldType.Name.Equals("Int32"))
                {
                    continue;
                }
                var temp = fieldInfo.GetValue(data);
                if (temp is string)
                {
                    string tempString = temp.ToString();
                    //空的先过掉
                    if (string.IsNullOrEmpty(tempString))
                    {
                        continue;
                    }
                    if (fieldInfo.Name.Contains("Content"))
                    {
                        rewardListParam.Add(tempString);
                    }
                    else if (fieldInfo.Name.Contains("Count"))
                    {
                        rewardCountParam.Add(tempString);
                    }
                }
            }
            rewardList = rewardListParam;
            rewardCount = rewardCountParam;
        }

        /// <summary>
        /// 奖励ui具体设置，现在设置了ICon，名称懒得设置了
        /// </summary>
        public static void RewardUiSet(UIImage ui,int propId,int count)
        {
            // Loads the prop's SIcon from the Props atlas onto the image, then attaches the click
            // tip.
            var data = TableManager.GetPropDataInfo(propId);
            //这种找的蛋疼
            ui.UISet(data.SIcon, "Props");
            //点击设置了
            ShowItemTips(ui.gameObject, propId, count);
        }
	    
	    
	    public static UIConst.EItemType GetIconType(int id)
	    {
		    var prop = TableManager.GetPropDataInfo(id);
		    // Enum.ToObject does not validate, so a prop type with no matching EItemType member
		    // still yields a value.
		    return (UIConst.EItemType)Enum.ToObject(typeof(UIConst.EItemType),prop.type);
	    }
	    
        
        public static bool ShowUnitIcon(int id)
        {
            var prop = TableManager.GetPropDataInfo(id);
            // True for Gundam and Pilot prop types only.
            var state = (UIConst.EItemType)Enum.ToObject(typeof(UIConst.EItemType),prop.type);
            return state==UIConst.EItemType.Gundam || state==UIConst.EItemType.Pilot;
        }
        
        
        
        
        /// <summary>
        /// Read by IsPopup for EACH_TIME popups. It starts true and is public, so other code can
        /// switch those popups off.
        /// </summary>
        public static bool IsLoginState = true;

        
        public static float GetProgressFillAmount(ActivityProgressGiftCommon progressGift)
        {

            // Assumes Datas is non-empty and sorted by ascending Progress. The first node sits at
            // fill 0, and each gap between nodes gets an equal share 1/(Count-1) of the bar. With
            // nodes 0, 10, 30, 60 and progress 20: the start node is 10 at index 1, the end node
            // is 30, and the partial fill is (20-10)/20 = 0.5, so the result is 1/3·1 + 1/3·0.5 =
            // 0.5.
            var first = progressGift.Datas[0];
            if (progressGift.Progress > first.Data.Progress)
            {
                // 找到小于Progress的最大的点
                var startGift = progressGift.Datas.FindLast(val => val.Data.Progress < progressGift.Progress);
                // 找到大于等于Progress的最小的点
                var endGift = progressGift.Datas.Find(val => val.Data.Progress >= progressGift.Progress);
                // Both nodes exist whenever progress lies within the node range; endGift is null
                // only past the last node, which fills the bar completely.
                if (startGift != null && endGift != null)
                {
                    // 每两点占用的柱状图长度比例
                    var preAmount = (float)1 / (progressGift.Datas.Count - 1);

                    // Counts nodes below progress minus one, which equals startGift's index when
                    // Datas is sorted.
                    var startIndex = progressGift.Datas.FindAll(val => val.Data.Progress < progressGift.Progress).Count -
                                     1;

                    var nowP = endGift.Data.Progress - startGift.Data.Progress;
                    // 计算占用总比例
                    var fillAmount = (float)(progressGift.Progress - startGift.Data.Progress) / nowP;

                    return preAmount * startIndex + preAmount * fillAmount;
                }
                else
                {
                    return 1.0f;
                }
            }
            else
            {
                // Progress at or below the first node leaves the bar empty.
                return 0;
            }
        }
    }

    
}
