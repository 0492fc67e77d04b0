/*
 * Keeps the client's record of time-limited activities and queues their popups. Server start-time
 * lists arrive through OnLoadOldActivityStartTime and OnLoadNewActivityStartTime and are compared
 * with the held activities. The Refresh methods drop expired ones, build new ones from the config
 * tables read by ILReadTables and TableManager, and return true when something changed; a load
 * request then fetches the player's progress. Push handlers registered in ILReadTables keep that
 * progress current, and DistributeProto routes generic pushes to the single-object activities.
 * Once InitAdvertisements has built the popup queue, ILUpdate reruns the whole refresh every five
 * minutes of server time.
 */
using HotFix_Project.Activity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using static GameNet;
using UnityEngine;
using ProtoBuf;
using ProtoMsg;

namespace HotFix_Project.Manager
{
    /// <summary>
    /// Singleton: Init creates the only instance through the private constructor, and the static
    /// wrappers (Update, ReadTables, InitAdvertisement, ILNextAdvertisement, Dispose) forward to
    /// it. State falls into two groups. One is the collections keyed by start-time uiId: novice
    /// logins, composite activities and activity-center entries. The other is one nullable property
    /// per single-object activity module. The required order is Init, then ReadTables and the
    /// start-time loads, before any refresh.
    /// </summary>
    public class Hf_ActivityManager : BaseObject
    {
        /// <summary>
        /// Named values for a jump target; in declaration order None is 0, Supply 1 and
        /// LimitTimeSupply 2.
        /// </summary>
        public enum JumpType
        {
            None,
            Supply, // 补给
            LimitTimeSupply, // 限时神将
        }

        /// <summary>
        /// Holds one wrapper per activity kind, each owning the config tables that kind reads. All
        /// twelve wrappers are built eagerly in the constructor. Because BaseTable's constructor
        /// calls ReadTable, building a TableManager loads every table at once. Init stores the
        /// result in the static mTables and the Tables property exposes it.
        /// </summary>
        public class TableManager
        {
            public MainTable MainTables;
            public GiftTable GiftTables;
            public ProgressTable ProgressTables;
            public PurchaseTable PurchaseTables;
            public MissionTable MissionTables;
            public ChallengeTable ChallengeTables;
            public SignTable SignTables;
            public LotteryTable LotteryTables;
            public DropItemTable DropItemTables;
            public RankTable RankTables;
            public CDRewardTable CDRewardTables;
            public FriendShareTable FriendShare;
            /// <summary>
            /// Internal, so only code in this assembly, such as Init, can build the table set.
            /// </summary>
            internal TableManager()
            {
                MainTables = new MainTable();
                GiftTables = new GiftTable();
                ProgressTables = new ProgressTable();
                PurchaseTables = new PurchaseTable();
                MissionTables = new MissionTable();
                ChallengeTables = new ChallengeTable();
                SignTables = new SignTable();
                LotteryTables = new LotteryTable();
                DropItemTables = new DropItemTable();
                RankTables = new RankTable();
                CDRewardTables = new CDRewardTable();
                FriendShare = new FriendShareTable();
            }
            /// <summary>
            /// Base for the table wrappers: loading happens in the constructor and release in the
            /// finalizer. The base constructor calls the abstract ReadTable, so the override runs
            /// before any derived constructor body. Overrides can rely on field initializers but
            /// not on constructor code of the subclass.
            /// </summary>
            public abstract class BaseTable
            {
                protected BaseTable()
                {
                    ReadTable();
                }
                /// <summary>
                /// Runs when the garbage collector finalizes the wrapper, at an unspecified time
                /// and on the finalizer thread, and hands the tables to DisposeTable; nothing in
                /// this class calls it directly.
                /// </summary>
                ~BaseTable()
                {
                    DisposeTable();
                }

                protected abstract void ReadTable();
                protected abstract void DisposeTable();
            }
            /// <summary>
            /// Wraps the main activity table; GetMainTableData scans its rows by module id and
            /// activity id to find the config behind every single-object activity.
            /// </summary>
            public class MainTable : BaseTable
            {
                public TableActivityMainTableData mMainTableData;


                protected override void ReadTable()
                {
                    mMainTableData = new TableActivityMainTableData();
                }

                protected override void DisposeTable()
                {
                    mMainTableData.Dispose();
                }
            }
            /// <summary>
            /// Four goods tables; DisposeTable releases them in the same order ReadTable created
            /// them.
            /// </summary>
            public class GiftTable : BaseTable
            {
                public TableActivityGoodsMain mTableGiftsMain;
                public TableActivityGiftChangePrice mTableGiftsChangePrices;
                public TableActivityGoodsData mTableGiftData;
                public TableActivityGoodsRefreshPrice mTableGiftsRefreshPrice;

                protected override void ReadTable()
                {
                    mTableGiftData = new TableActivityGoodsData();
                    mTableGiftsMain = new TableActivityGoodsMain();
                    mTableGiftsRefreshPrice = new TableActivityGoodsRefreshPrice();
                    mTableGiftsChangePrices = new TableActivityGiftChangePrice();
                }

                protected override void DisposeTable()
                {
                    mTableGiftData.Dispose();
                    mTableGiftsMain.Dispose();
                    mTableGiftsRefreshPrice.Dispose();
                    mTableGiftsChangePrices.Dispose();
                }
            }
            /// <summary>
            /// Drop-item tables of the activity kinds; the activity-center drop items used by
            /// FindDropItem come from a separate table held by the manager itself.
            /// </summary>
            public class DropItemTable : BaseTable
            {
                public TableActivityDropItemMain mTableDropItemMain;
                public TableActivityDropItemReward mTableDropItemReward;

                protected override void ReadTable()
                {
                    mTableDropItemMain = new TableActivityDropItemMain();
                    mTableDropItemReward = new TableActivityDropItemReward();
                }

                protected override void DisposeTable()
                {
                    mTableDropItemMain.Dispose();
                    mTableDropItemReward.Dispose();
                }
            }
            public class ChallengeTable : BaseTable
            {
                public TableActivityChallengeMain TableChallengeMain;
                public TableActivityChallengeData TableChallengeData;

                protected override void ReadTable()
                {
                    TableChallengeMain = new TableActivityChallengeMain();
                    TableChallengeData = new TableActivityChallengeData();
                }

                protected override void DisposeTable()
                {
                    TableChallengeMain.Dispose();
                    TableChallengeData.Dispose();
                }
            }
            public class LotteryTable : BaseTable
            {
                public TableActivityLotteryMain TableLotteryMain;
                public TableActivityLotteryData TableLotteryData;

                protected override void ReadTable()
                {
                    TableLotteryMain = new TableActivityLotteryMain();
                    TableLotteryData = new TableActivityLotteryData();
                }

                protected override void DisposeTable()
                {
                    TableLotteryMain.Dispose();
                    TableLotteryData.Dispose();
                }
            }
            public class SignTable : BaseTable
            {
                public TableActivitySignMain TableSignMain;
                public TableActivitySignData TableSignData;

                protected override void ReadTable()
                {
                    TableSignMain = new TableActivitySignMain();
                    TableSignData = new TableActivitySignData();
                }

                protected override void DisposeTable()
                {
                    TableSignMain.Dispose();
                    TableSignData.Dispose();
                }
            }
            public class ProgressTable : BaseTable
            {
                public TableActivityProgressMain mTableProgressMain;
                public TableActivityProgressGift mTableProgressGift;

                protected override void ReadTable()
                {
                    mTableProgressMain = new TableActivityProgressMain();
                    mTableProgressGift = new TableActivityProgressGift();
                }

                protected override void DisposeTable()
                {
                    mTableProgressMain.Dispose();
                    mTableProgressGift.Dispose();
                }
            }
            /// <summary>
            /// Purchase tables plus the first-recharge reward table; all three are created and
            /// released together.
            /// </summary>
            public class PurchaseTable : BaseTable
            {
                public TableActivityPurchaseMain mTablePurchaseMain;
                public TableActivityPurchaseData mTablePurchaseGift;
       
                public TableActivityFirstRechargeReward mTableFirstRechargeReward;

                protected override void ReadTable()
                {
                    mTablePurchaseMain = new TableActivityPurchaseMain();
                    mTablePurchaseGift = new TableActivityPurchaseData();
               
                    mTableFirstRechargeReward = new TableActivityFirstRechargeReward();
                }

                protected override void DisposeTable()
                {
                    mTablePurchaseMain.Dispose();
                    mTablePurchaseGift.Dispose();
           
                    mTableFirstRechargeReward.Dispose();
                }
            }
            public class MissionTable : BaseTable
            {
                public TableActivityMissionTask mTableMissionTask;
                public TableActivityMissionMain mTableMissionMain;

                protected override void ReadTable()
                {
                    mTableMissionTask = new TableActivityMissionTask();
                    mTableMissionMain = new TableActivityMissionMain();
                }

                protected override void DisposeTable()
                {
                    mTableMissionTask.Dispose();
                    mTableMissionMain.Dispose();
                }
            }
            public class RankTable : BaseTable
            {
                public TableActivityRankItemReward mTableRankItemReward;
                public TableActivityRankItemMain mTableRankItemMain;

                protected override void ReadTable()
                {
                    mTableRankItemReward = new TableActivityRankItemReward();
                    mTableRankItemMain = new TableActivityRankItemMain();
                }

                protected override void DisposeTable()
                {
                    mTableRankItemReward.Dispose();
                    mTableRankItemMain.Dispose();
                }
            }
            public class CDRewardTable : BaseTable
            {
                public TableActivityCDRewardReward mTableCDRewardReward;
                public TableActivityCDRewardMain mTableCDRewardMain;

                protected override void ReadTable()
                {
                    mTableCDRewardReward = new TableActivityCDRewardReward();
                    mTableCDRewardMain = new TableActivityCDRewardMain();
                }

                protected override void DisposeTable()
                {
                    mTableCDRewardReward.Dispose();
                    mTableCDRewardMain.Dispose();
                }
            }
            public class FriendShareTable : BaseTable
            {
                public TableActivityFriendShare mTableFriendShare;

                protected override void ReadTable()
                {
                    mTableFriendShare = new TableActivityFriendShare();
                }

                protected override void DisposeTable()
                {
                    mTableFriendShare.Dispose();
                }
            }
        }
        /// <summary>
        /// Set by Init and cleared by Dispose; the static entry points dereference it, so they need
        /// Init to have run and Dispose not yet.
        /// </summary>
        private static Hf_ActivityManager sInstance;
        /// <summary>
        /// Static, so the config tables outlive Dispose; each Init call replaces them with a
        /// freshly loaded set.
        /// </summary>
        private static TableManager mTables;
        /// <summary>
        /// Refresh period in minutes. GetUpdateTime rounds the server time down to a multiple of
        /// it, and ILUpdate refreshes once two such rounded times are at least this far apart.
        /// </summary>
        private const int INTERVAL_MINUTES = 5;
        /// <summary>
        /// Novice-login activities keyed by the start-time uiId; RefreshNoviceLogin adds and
        /// removes entries and OnLoadNoviceLogin fills in server progress.
        /// </summary>
        public Dictionary<int, NoviceLogin> NoviceLogins = new Dictionary<int, NoviceLogin>();
        /// <summary>
        /// Composite activities keyed by start-time uiId, each holding days, tab pagings and
        /// ordered tasks built by RefreshCompositeActivity.
        /// </summary>
        public Dictionary<int, CompositeActivity> CompositeActivities = new Dictionary<int, CompositeActivity>();
        /// <summary>
        /// Activity-center entries whose config has a non-empty Link, waiting to be shown;
        /// NextAdvertisement takes them from the front, one per call.
        /// </summary>
        private List<ActivityCenterActivity> mAdCenterActivities = new List<ActivityCenterActivity>();
        /// <summary>
        /// Popup activities mapped to the panel type that shows them. The key is the activity
        /// object, so two activities that share a page type, such as the two gift bags, are
        /// separate entries.
        /// </summary>
        private Dictionary<BaseActivity, Type> mAdActivities = new Dictionary<BaseActivity, Type>();
        /// <summary>
        /// Set once by InitAdvertisements; Clear and ClearAdvertisement leave it unchanged. Until
        /// it is set, ILUpdate and RefreshImmediate do nothing, so the periodic refresh starts only
        /// after the advertisement queue has been built.
        /// </summary>
        private bool mInited = false;
        /// <summary>
        /// True once the advertisement queue has nothing left to show or has been cleared;
        /// InitAdvertisements sets it false while a queue is pending.
        /// </summary>
        public bool AdvertisementFinished = false;
        /// <summary>
        /// Config tables loaded by ILReadTables; the Refresh methods and lookups read them, so
        /// ILReadTables must have run first.
        /// </summary>
        private TableNoviceLogin mNoviceLogin;
        private TableNoviceLoginReward mNoviceLoginReward;
        private TableCompositeActivityRule mCompositeActivityRule;
        private TableCompositeActivityTimeData mCompositeTimeData;
        private TableCompositeActivityTaskReward mCompositeActivityTaskReward;
        private TableCompositeActivityDiscount mCompositeActivityDiscount;
        private TableCompositeActivityApiText mCompositeActivityApiText;
        /// <summary>
        /// Remaining VIP and SVIP days, written from outside. A value from 1 to 3 makes
        /// NextAdvertisement show the renewal tip, after which ShowVIP resets both to 0.
        /// </summary>
        public int VIPDays = 0;
        public int SVIPDays = 0;
        /// <summary>
        /// Start of the last five-minute slot that triggered a refresh. DateTime.MinValue means no
        /// slot is recorded yet, and ILUpdate stores the current slot on its first tick without
        /// refreshing.
        /// </summary>
        private DateTime mLastRefreshTime = DateTime.MinValue;

        /// <summary>
        /// Brings NoviceLogins in line with the latest start-time list and returns true when the
        /// caller should request progress. Expired entries are removed first. Then each valid start
        /// time without an entry gets one built from the novice-login table. Finally reward tasks
        /// are attached to the new entries only, so existing ones keep their progress. Sandbox mode
        /// returns false at once. A missing start-time list also returns false, even when entries
        /// were removed before that point.
        /// </summary>
        public bool RefreshNoviceLogin()
        {
            if (Constants.ENABLE_SANDBOX)
                return false;

            // Keys are gathered first and removed afterwards, because removing from a Dictionary
            // while its enumerator is live invalidates the enumerator.
            List<int> removes = new List<int>();

            Dictionary<int, NoviceLogin>.Enumerator enumerator = NoviceLogins.GetEnumerator();
            // Holds only the activities created in this call. The reward pass and the return value
            // use it, so entries that already existed are not given duplicate tasks.
            Dictionary<int, NoviceLogin> dict = new Dictionary<int, NoviceLogin>();
            while (enumerator.MoveNext())
            {
                NoviceLogin login = enumerator.Current.Value;
                if (!ActivityUtils.IsValidActivity(login.time))
                {
                    removes.Add(enumerator.Current.Key);
                }
            }

            for (int i = 0; i < removes.Count; i++)
            {
                NoviceLogins.Remove(removes[i]);
            }
            // FindActivityStartTime reads the map filled by OnLoadOldActivityStartTime; a null
            // result means the server sent no start times of this type.
            var list = FindActivityStartTime(EActivityRemovedType.ENoviceLogIn);
            if (null == list)
                return false;
            for (int i = 0; i < list.Count; i++)
            {
                var time = list[i];

                if (!ActivityUtils.IsValidActivity(time))
                    continue;

                // An entry that already exists is kept as it is, so the progress loaded for it
                // earlier is not lost.
                if (NoviceLogins.ContainsKey((int)time.uiId))
                    continue;

                TableNoviceLogin.tData table;
                // A start time with no matching row in the novice-login table is logged and
                // skipped, so it never becomes an activity.
                if (!mNoviceLogin.mData.TryGetValue((int)time.uiId, out table))
                {
                    DebugUtils.LogError(string.Format("Not find NoviceLogins : {0}", time.uiId));
                    continue;
                }
                NoviceLogin activity = new NoviceLogin
                {
                    time = time,
                    Data = table
                };
                NoviceLogins.Add((int)time.uiId, activity);
                dict.Add((int)time.uiId, activity);
            }

            // Each reward row whose ID equals a newly created activity's id becomes a task keyed
            // by its Day, starting as not gained. Two rows with the same ID and Day would make
            // Dictionary.Add throw.
            if (dict.Count > 0)
            {
                Dictionary<int, TableNoviceLoginReward.tData>.Enumerator eData = mNoviceLoginReward.mData.GetEnumerator();
                while (eData.MoveNext())
                {
                    var data = eData.Current.Value;

                    NoviceLogin find;
                    if (!dict.TryGetValue(data.ID, out find))
                        continue;

                    NoviceLoginTask task = new NoviceLoginTask
                    {
                        Data = data,
                        ActivityId = data.ID,
                        IsGain = false
                    };
                    find.Rewards.Add(data.Day, task);
                }
            }

            // True when anything was added or removed, which is the signal for the caller to run
            // SendNoviceLoginRequest.
            return dict.Count > 0 || removes.Count > 0;
        }

        /// <summary>
        /// Coroutine that sends the load request and waits on the returned handle by yielding it.
        /// It then passes the result code and raw bytes to OnLoadNoviceLogin.
        /// </summary>
        IEnumerator SendNoviceLoginRequest()
        {
            var data = Main.Request(
                        MsgModule.MsgModuleActivity,
                        MsgModule_Activity.MsgId.EGameActivityCS_LoadLoginedSign,
                        new Msg_LoadLoginedSign_CS(),
                        false);
            yield return data;
            OnLoadNoviceLogin(data.NetResultCode, data.NetData);
        }

        /// <summary>
        /// Applies server progress to the novice logins built by RefreshNoviceLogin: the current
        /// day is copied and every day the server lists is marked gained. This method only sets
        /// flags to true, so unlisted days keep their earlier value. Example: days 1 to 7 with a
        /// response listing days 1 and 2 ends with those two gained and days 3 to 7 unchanged.
        /// Unknown activities or days are logged and skipped. A failed result leaves all state
        /// untouched.
        /// </summary>
        public void OnLoadNoviceLogin(ResultCode resultcode, byte[] data)
        {
            if (resultcode != ResultCode.Success)
                return;

            Msg_LoadLoginedSign_SC vo = Deserialize<Msg_LoadLoginedSign_SC>(data);

            for (int index = 0; index < vo.vecSign.Count; index++)
            {
                var netData = vo.vecSign[index];
                NoviceLogin login;
                if (!NoviceLogins.TryGetValue((int)netData.uiId, out login))
                {
                    DebugUtils.LogWarning("Not find NoviceLogin : " + netData.uiId);
                    continue;
                }
                login.CurDay = (int)netData.uiCurDay;

                for (int index2 = 0; index2 < netData.vecDay.Count; index2++)
                {
                    var dayData = netData.vecDay[index2];
                    NoviceLoginTask task;
                    if (!login.Rewards.TryGetValue((int)dayData.uiDay, out task))
                    {
                        DebugUtils.LogWarning("Not find NoviceLogin : " + netData.uiId + " " + dayData.uiDay);
                        continue;
                    }

                    task.IsGain = true;
                }

                // Refresh runs once per activity, after all of its listed days have been applied.
                login.Refresh();
            }
        }

        /// <summary>
        /// Returns the discount row for the id, or null when the table has no such key.
        /// </summary>
        public TableCompositeActivityDiscount.tData GetCompositeActivityDiscount(int id)
        {
            if (!mCompositeActivityDiscount.mData.ContainsKey(id))
            {
                return null;
            }
            return mCompositeActivityDiscount.mData[id];
        }
        /// <summary>
        /// Returns the API text row for the id, or null when the key is absent.
        /// </summary>
        public TableCompositeActivityApiText.tData GetCompositeActivityApiText(int id)
        {
            if (!mCompositeActivityApiText.mData.ContainsKey(id))
            {
                return null;
            }
            return mCompositeActivityApiText.mData[id];
        }
        /// <summary>
        /// Same three-step reconciliation as RefreshNoviceLogin, for composite activities: drop
        /// expired entries, create entries for new valid start times from the rule table, then
        /// build structure for the new entries only. The structure runs activity, day, tab paging,
        /// task, keyed by day number, tab id and order. The result is true when an entry was added
        /// or removed. It is false in sandbox mode or when there are no start times of this type.
        /// </summary>
        public bool RefreshCompositeActivity()
        {
            if (Constants.ENABLE_SANDBOX)
                return false;

            List<int> removes = new List<int>();

            Dictionary<int, CompositeActivity>.Enumerator enumerator = CompositeActivities.GetEnumerator();
            Dictionary<int, CompositeActivity> dict = new Dictionary<int, CompositeActivity>();
            while (enumerator.MoveNext())
            {
                CompositeActivity activity = enumerator.Current.Value;
                if (!ActivityUtils.IsValidActivity(activity.time))
                {
                    removes.Add(enumerator.Current.Key);
                }
            }

            for (int i = 0; i < removes.Count; i++)
            {
                CompositeActivities.Remove(removes[i]);
            }
            var list = FindActivityStartTime(EActivityRemovedType.EOperatingActivity);
            if (null == list)
                return false;
            for (int i = 0; i < list.Count; i++)
            {
                var time = list[i];

                if (!ActivityUtils.IsValidActivity(time))
                    continue;

                if (CompositeActivities.ContainsKey((int)time.uiId))
                    continue;

                TableCompositeActivityRule.tData table;
                if (!mCompositeActivityRule.mData.TryGetValue((int)time.uiId, out table))
                {
                    DebugUtils.LogError(string.Format("Not find CompositeActivityRules : {0}", time.uiId));
                    continue;
                }
                CompositeActivity activity = new CompositeActivity
                {
                    time = time,
                    Data = table
                };
                CompositeActivities.Add((int)time.uiId, activity);
                dict.Add((int)time.uiId, activity);
            }

            // Pagings of every new activity, keyed by tab id, so the task pass can reach a paging
            // directly. Tab ids must therefore be unique across all activities created in one
            // call, because a repeat makes this Add or day.Pagings.Add throw.
            Dictionary<int, CompositeActivityPaging> pagings = new Dictionary<int, CompositeActivityPaging>();
            {
                // Each time-data row names an activity, a day (the Data column) and a tab. Days
                // are created on first sight, so rows for day 2 and day 3 of one activity produce
                // two day objects, each with its own pagings.
                var timeEnumerator = mCompositeTimeData.mData.GetEnumerator();
                while (timeEnumerator.MoveNext())
                {
                    var data = timeEnumerator.Current.Value;

                    CompositeActivity find;
                    if (!dict.TryGetValue(data.ActivityID, out find))
                        continue;

                    CompositeActivityDay day;
                    if (!find.Days.TryGetValue(data.Data, out day))
                    {
                        day = new CompositeActivityDay
                        {
                            Day = data.Data
                        };
                        find.Days.Add(data.Data, day);
                    }

                    CompositeActivityPaging paging = new CompositeActivityPaging
                    {
                        Data = data
                    };
                    day.Pagings.Add(data.TabID, paging);
                    pagings.Add(data.TabID, paging);
                }
            }
            {
                // Task rows are attached to their paging by tab id and keyed by Order; rows for
                // tabs not created in this call are skipped.
                var taskRewardEnumerator = mCompositeActivityTaskReward.mData.GetEnumerator();
                while (taskRewardEnumerator.MoveNext())
                {
                    var data = taskRewardEnumerator.Current.Value;

                    CompositeActivityPaging find;
                    if (!pagings.TryGetValue(data.TabID, out find))
                    {
                        continue;
                    }
                    // A repeated Order within one tab makes Dictionary.Add throw. The error is
                    // shown with the row's id, tab and order, and the loop carries on, so one bad
                    // row does not stop the rest from loading. Example: two rows for tab 7 with
                    // Order 1 keep the first and report the second.
                    try
                    {
                        find.Tasks.Add(data.Order, new CompositeActivityTask
                        {
                            Data = data,
                            IsCompleted = false,
                            IsGained = false,
                            Count = 0
                        });
                    }
                    catch (Exception e)
                    {
                        string errorlog = string.Format("ID {0} TabId{1} val.Order{2}\n{3}", data.ID, data.TabID, data.Order,e);
                        GameUi.ShowError(errorlog);
                    }


                }
            }

            // Prepare runs only after all days, pagings and tasks are attached, and only for the
            // activities created in this call.
            foreach (var item in dict)
            {
                item.Value.Prepare();
            }

            return dict.Count > 0 || removes.Count > 0;
        }

        /// <summary>
        /// Sends the composite-activity task load and hands the response to
        /// OnLoadCompositeActivity.
        /// </summary>
        IEnumerator SendCompositeActivityRequest()
        {
            var data = Main.Request(
                        MsgModule.MsgModuleActivity,
                        MsgModule_Activity.MsgId.EGameActivityCS_LoadOperatingActivityTask,
                        new Msg_LoadOperatingActivityTask_CS(),
                        false);
            yield return data;
            OnLoadCompositeActivity(data.NetResultCode, data.NetData);
        }
        /// <summary>
        /// Walks the response as activity, day, table and task, and applies every task through
        /// OnUpdateCompositeActivity. Activities missing from CompositeActivities are skipped
        /// silently. The gained and reward counts are copied after the tasks, so they are the last
        /// values written for each activity.
        /// </summary>
        public void OnLoadCompositeActivity(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_LoadOperatingActivityTask_SC vo = Deserialize<Msg_LoadOperatingActivityTask_SC>(data);

                for (int index = 0; index < vo.vecActvity.Count; index++)
                {
                    var vecAct = vo.vecActvity[index];
                    CompositeActivity activity;

                    if (!CompositeActivities.TryGetValue(vecAct.id, out activity))
                        continue;
                    for (int index2 = 0; index2 < vecAct.vecTaskDay.Count; index2++)
                    {
                        var taskDay = vecAct.vecTaskDay[index2];
                        for (int index3 = 0; index3 < taskDay.vecTaskTable.Count; index3++)
                        {
                            var taskTable = taskDay.vecTaskTable[index3];
                            for (int index4 = 0; index4 < taskTable.vecTask.Count; index4++)
                            {
                                var task = taskTable.vecTask[index4];

                                OnUpdateCompositeActivity(activity, taskDay.uiDay, taskTable.uiTable, task.uiSeq, task.bComplete, task.bGain, (int)task.uiCount);
                            }
                        }
                    }
                    activity.GainedCount = (int)vecAct.uiGainedCount;
           
                    activity.Count = (int)vecAct.uiRewardCount;
                }
            }
        }

        /// <summary>
        /// Locates one task by day, tab and order and copies the three progress values. It
        /// refreshes the task before its activity, so the activity sees the new task state. A task
        /// missing from the structure is logged and skipped.
        /// </summary>
        private void OnUpdateCompositeActivity(CompositeActivity compositeActivity, uint day, uint tabId, uint orderId, bool completed, bool gained, int count)
        {
            CompositeActivityTask find = compositeActivity.Find(day, tabId, orderId);
            if (find != null)
            {
                find.IsCompleted = completed;
                find.Count = count;
                find.IsGained = gained;

                find.Refresh();
                compositeActivity.Refresh();
            }
            else
            {
                DebugUtils.LogWarning(string.Format("Not Find CompoisiteActivity : {0} {1} {2} {3} ", compositeActivity.Data.ActivityID, day, tabId, orderId));
            }
        }

        /// <summary>
        /// Push handler for a single task update. The target reward count is written before the
        /// task is applied, so the refreshes inside the helper already see it. Pushes for
        /// activities not held are ignored.
        /// </summary>
        void OnUpdateCompositeActivity(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_UpdateOperatingActivityTask_PUSH vo = Deserialize<Msg_UpdateOperatingActivityTask_PUSH>(data);
                CompositeActivity activity;
                if (!CompositeActivities.TryGetValue((int)vo.uiId, out activity))
                {
                    return;
                }
                activity.Count = (int)vo.uiTargetReward;
                OnUpdateCompositeActivity(activity, vo.uiDay, vo.uiTable, vo.uiSeq, vo.bComplete, vo.bGain, (int)vo.uiCount);
            }
        }

        /// <summary>
        /// Static entry point; it uses sInstance, so Init must have run.
        /// </summary>
        public static void InitAdvertisement()
        {
            sInstance.InitAdvertisements();
        }

        /// <summary>
        /// Builds the advertisement queue once, shows its first item and clears the login flag.
        /// Activity-center entries with a link go into one queue. Each existing single-object
        /// activity that ActivityUtils.IsPopup accepts, given its popup setting, runtime type and
        /// version, goes into the other with its panel type. Setting mInited also turns on the
        /// periodic refresh in ILUpdate. Later calls return at once.
        /// </summary>
        public void InitAdvertisements()
        {
            if (mInited)
                return;
            mInited = true;
            AdvertisementFinished = false;
            {//活动中心
                // Only entries already in ActivityCenterActivities are considered, so
                // RefreshActivityCenter has to have run for center advertisements to appear.
                Dictionary<int, ActivityCenterActivity>.Enumerator activityCenterEnumerator = ActivityCenterActivities.GetEnumerator();
                while (activityCenterEnumerator.MoveNext())
                {
                    var activity = activityCenterEnumerator.Current.Value;
                    if (!string.IsNullOrEmpty(activity.Data.Link))
                        mAdCenterActivities.Add(activity);
                }
                // A null property means the activity is not running; each property is null-checked
                // before its Data is read.
                if (FirstRecharge != null && ActivityUtils.IsPopup((PopupType)FirstRecharge.Data.Popup, FirstRecharge.GetType(), FirstRecharge.Data.Version))
                {
                    mAdActivities.Add(FirstRecharge, typeof(PageActivityFirstRecharge));
                }
                if (TimeGiftBag != null && ActivityUtils.IsPopup((PopupType)TimeGiftBag.Data.Popup, TimeGiftBag.GetType(), TimeGiftBag.Data.Version))
                {
                    mAdActivities.Add(TimeGiftBag, typeof(PageTimeGiftBag));
                }
                if (NewTimeGiftBag != null && ActivityUtils.IsPopup((PopupType)NewTimeGiftBag.Data.Popup, NewTimeGiftBag.GetType(), NewTimeGiftBag.Data.Version))
                {
                    mAdActivities.Add(NewTimeGiftBag, typeof(PageTimeGiftBag));
                }
                if (EverydayRecharge != null && ActivityUtils.IsPopup((PopupType)EverydayRecharge.Data.Popup, EverydayRecharge.GetType(), EverydayRecharge.Data.Version))
                {
                    mAdActivities.Add(EverydayRecharge, typeof(PageEverydayRecharge));
                }
                if (RechargeExchange != null && ActivityUtils.IsPopup((PopupType)RechargeExchange.Data.Popup, RechargeExchange.GetType(), RechargeExchange.Data.Version))
                {
                    mAdActivities.Add(RechargeExchange, typeof(PageRechargeExchange));
                }
                if (Accumulation != null && ActivityUtils.IsPopup((PopupType)Accumulation.Data.Popup, Accumulation.GetType(), Accumulation.Data.Version))
                {
                    mAdActivities.Add(Accumulation, typeof(PageAccumulation));
                }
                if (TimeSupply != null && ActivityUtils.IsPopup((PopupType)TimeSupply.Data.Popup, TimeSupply.GetType(), TimeSupply.Data.Version))
                {
                    mAdActivities.Add(TimeSupply, typeof(PageActivityTimeSupply));
                }
                if (ActivityCommonPVECopy != null && ActivityUtils.IsPopup((PopupType)ActivityCommonPVECopy.Data.Popup, ActivityCommonPVECopy.GetType(), ActivityCommonPVECopy.Data.Version))
                {
                    mAdActivities.Add(ActivityCommonPVECopy, typeof(PageCommonPVECopy));
                }
                if (ActivityPvE != null && ActivityUtils.IsPopup((PopupType)ActivityPvE.Data.Popup, ActivityPvE.GetType(), ActivityPvE.Data.Version))
                {
                    mAdActivities.Add(ActivityPvE, typeof(PageActivityPvE));
                }
                if (ActivityChristmas2020 != null && ActivityUtils.IsPopup((PopupType)ActivityChristmas2020.Data.Popup, ActivityChristmas2020.GetType(), ActivityChristmas2020.Data.Version))
                {
                    mAdActivities.Add(ActivityChristmas2020, typeof(PageChristmas2020Home));
                }
                if (ActivitySeedHome != null && ActivityUtils.IsPopup((PopupType)ActivitySeedHome.Data.Popup, ActivitySeedHome.GetType(), ActivitySeedHome.Data.Version))
                {
                    mAdActivities.Add(ActivitySeedHome, typeof(PageSeedHome));
                }
                if (NationalDay2020 != null && ActivityUtils.IsPopup((PopupType)NationalDay2020.Data.Popup, NationalDay2020.GetType(), NationalDay2020.Data.Version))
                {
                    mAdActivities.Add(NationalDay2020, typeof(PageActivityNationalDay2020));
                }
                if (GameTeamHome != null && ActivityUtils.IsPopup((PopupType)GameTeamHome.Data.Popup, GameTeamHome.GetType(), GameTeamHome.Data.Version))
                {
                    mAdActivities.Add(GameTeamHome, typeof(PageGameTeamHome));
                }
                if (InviteFriendHome != null && ActivityUtils.IsPopup((PopupType)InviteFriendHome.Data.Popup, InviteFriendHome.GetType(), InviteFriendHome.Data.Version))
                {
                    mAdActivities.Add(InviteFriendHome, typeof(PageInviteFriendHome));
                }
                if (Questionnaire != null && ActivityUtils.IsPopup((PopupType)Questionnaire.Data.Popup, Questionnaire.GetType(), Questionnaire.Data.Version))
                {
                    mAdActivities.Add(Questionnaire, typeof(DialogQuestionnaire));
                }
                if (CombatAction != null && ActivityUtils.IsPopup((PopupType)CombatAction.Data.Popup, CombatAction.GetType(), CombatAction.Data.Version))
                {
                    mAdActivities.Add(CombatAction, typeof(PageActivityExchange2));
                }
                if (GloriousBattle != null && ActivityUtils.IsPopup((PopupType)GloriousBattle.Data.Popup, GloriousBattle.GetType(), GloriousBattle.Data.Version))
                {
                    mAdActivities.Add(GloriousBattle, typeof(PageActivityExchange));
                }
            }
            // Shows the first queued item; each later item appears only on a further call to
            // NextAdvertisement.
            NextAdvertisement();

            // Cleared after the queue is built, so later checks no longer treat the player as just
            // logged in.
            ActivityUtils.IsLoginState = false;
        }

        /// <summary>
        /// Static entry point that advances the advertisement queue by one item.
        /// </summary>
        public static void ILNextAdvertisement()
        {
            sInstance.NextAdvertisement();
        }

        /// <summary>
        /// Shows at most one item per call, in fixed priority: activity-center links, the VIP tip,
        /// popup activities, the supply box dialog, then the level reward tip. When none applies,
        /// AdvertisementFinished becomes true. Outside the main city or after logout the whole
        /// queue is cleared instead. Example: with VIPDays 2 and no center links, ShowVIP runs and
        /// zeroes the counters, so the next call moves on to popup activities.
        /// </summary>
        public void NextAdvertisement()
        {
            if (GameCore.Instance.IsLogout() || GameCore.Instance.CurrentState != eGameState.MainCity)
            {
                ClearAdvertisement();
                return;
            }

            if (mAdCenterActivities.Count > 0)
            {
                // Takes the oldest center entry, so center advertisements appear in the order they
                // were queued.
                var activity = mAdCenterActivities[0];
                mAdCenterActivities.RemoveAt(0);
                GameUi.Instance.CreatePanel<PageAdvertisement>(activity, true);
            }
            else if (!Constants.ENABLE_SANDBOX && ((VIPDays > 0 && VIPDays <= 3) || (SVIPDays > 0 && SVIPDays <= 3)))
                ShowVIP();
            else if (mAdActivities.Count > 0)
            {
                // Takes the first entry the enumerator yields, removes it, opens its panel and
                // breaks at once; the enumerator is never advanced after the removal.
                Dictionary<BaseActivity, Type>.Enumerator enumerator = mAdActivities.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var activity = enumerator.Current.Key;
                    var type = enumerator.Current.Value;
                    mAdActivities.Remove(activity);
                    GameUi.Instance.CreatePanel(type, activity, true);
                    break;
                }
            }
            else if (SupplyManager.Instance.SupplyBox.Count > 0)
                GameUi.Instance.CreatePanel<DialogSupplyTreasureBox>(true, true);
            else if (HomeManager.Instance.CheckLevelReward)
                PageFullScreenTip.ShowFullScreenTip<DialogGradeUpReward>(true);
            else
            {
                // Reached only when every source is empty. Nothing in this class sets the flag
                // back to false while mInited stays set.
                AdvertisementFinished = true;
            }
        }

        /// <summary>
        /// Joins the type name, the id and the player's role id with a vertical bar; type
        /// PageSeedHome, id 3 and role id 42 give PageSeedHome|3|42.
        /// </summary>
        private string GetKey(Type type, int id)
        {
            return string.Format("{0}|{1}|{2}", type.Name, id, PlayerManager.Instance.RoleId);
        }

        /// <summary>
        /// Static entry point that goes through the Instance property, which returns the same
        /// sInstance.
        /// </summary>
        public static void ILClearAdvertisement()
        {
            Hf_ActivityManager.Instance.ClearAdvertisement();
        }

        /// <summary>
        /// Empties both queues, zeroes the VIP counters and marks the queue finished. mInited stays
        /// set, so InitAdvertisements will not rebuild the queue afterwards.
        /// </summary>
        public void ClearAdvertisement()
        {
            mAdCenterActivities.Clear();
            mAdActivities.Clear();
            VIPDays = 0;
            SVIPDays = 0;
            AdvertisementFinished = true;
        }
        bool isLoadOpenServer = false;
        /// <summary>
        /// The single instance created by Init, or null before Init and after Dispose.
        /// </summary>
        public static Hf_ActivityManager Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// Returns the static table set, which is shared rather than owned per instance.
        /// </summary>
        public TableManager Tables
        {
            get { return mTables; }
        }
        private readonly List<Activity_StartTime> mCommonTimeList = new List<Activity_StartTime>();
        /// <summary>
        /// Reusable buffer returned by GetCommonTimeList. Each call clears and refills it, so a
        /// list obtained earlier changes under its holder.
        /// </summary>
        private readonly List<MsgGame_ActivityTime> mGameTimeList = new List<MsgGame_ActivityTime>();

        /// <summary>
        /// Today's drop-item counts per id, replaced by OnLoadDropItemInCenter and patched entry by
        /// entry by OnDropItemInCenterPUSH.
        /// </summary>
        List<Activity_DropItemInCenter> mActivityDropItemInCenters = new List<Activity_DropItemInCenter>();
        /// <summary>
        /// Local clock time of the last successful drop-item load, compared through
        /// ActivityUtils.DayDiff to decide on a daily reload; it starts at MinValue.
        /// </summary>
        DateTime mDropItemLastDateTime = DateTime.MinValue;

        TableActivityDropItem mActivityDropItem;
        TableActivityCenterTask mActivityCenterTask;
        TableActivityCenterTaskReward mActivityCenterTaskReward;
        TableActivityCenterApiText ActivityCenterApiText;
        TableActivityCenterPublic mActivityCenterFoundationRewards;

        /// <summary>
        /// Activity-center entries keyed by start-time uiId, which is matched against the TabID
        /// column of the task table.
        /// </summary>
        public Dictionary<int, ActivityCenterActivity> ActivityCenterActivities = new Dictionary<int, ActivityCenterActivity>();

        TableMonthSignIn mMonthSignIn;
        TableMonthSignInPrice mMonthSignInPrice;
        TableActivityQuestionnaire mQuestionnaire;

        /// <summary>
        /// Private, so instances come only from Init.
        /// </summary>
        private Hf_ActivityManager()
        {
        }

        /// <summary>
        /// Tears down in order: the object is destroyed, both advertisement queues are emptied, and
        /// the push handlers are removed so further pushes no longer reach this instance.
        /// </summary>
        private void OnDispose()
        {
            Destroy(this);
            ClearAdvertisement();
            UnregisterMsg();
        }

        #region 生命周期
        /// <summary>
        /// Creates the instance and loads every TableManager table. Calling it again replaces both
        /// without disposing the old instance.
        /// </summary>
        public static void Init()
        {
            ILRuntimeUtils.Log("Hf_ActivityManager  Init");
            sInstance = new Hf_ActivityManager();
            mTables = new TableManager();
        }

        /// <summary>
        /// Subscribes the push handlers. Where a name has two overloads, the one taking a result
        /// code and byte array is picked, matching the handler type. UnregisterMsg must list the
        /// same pairs for them to be removed.
        /// </summary>
        void RegisterMsg()
        {
            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivityPUSH_UpdateOperatingActivityTask, OnUpdateCompositeActivity);
            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_SignTask, OnUpdateActivityCenterTask);

            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Signed, OnActivityCenterMonthSign_Signed);
            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Repair, OnActivityCenterMonthSign_Repair);
            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Replacement, OnActivityCenterMonthSign_Replacement);
            Main.RegisterPush(MsgModule.MsgModuleDevelop, MsgModule_Develop.MsgId.EGameDevelopSC_IDipslayPromote, OnRefreshImmediate);
            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_DropItemInCenter, OnDropItemInCenterPUSH);
            Main.RegisterPush(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentSC_Component_Update, OnUpdateCommon_PUSH);
            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivityCS_UpdateFundation, OnUpdateFoundationPush);
            Main.RegisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivityCS_UpdateFundationCount, OnUpdateFundationCountPush);
        }
        /// <summary>
        /// Removes exactly the handlers RegisterMsg added; a new push subscription needs a matching
        /// line here.
        /// </summary>
        void UnregisterMsg()
        {
            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivityPUSH_UpdateOperatingActivityTask, OnUpdateCompositeActivity);
            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_SignTask, OnUpdateActivityCenterTask);

            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Signed, OnActivityCenterMonthSign_Signed);
            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Repair, OnActivityCenterMonthSign_Repair);
            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_Replacement, OnActivityCenterMonthSign_Replacement);
            Main.UnregisterPush(MsgModule.MsgModuleDevelop, MsgModule_Develop.MsgId.EGameDevelopSC_IDipslayPromote, OnRefreshImmediate);
            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivitySC_DropItemInCenter, OnDropItemInCenterPUSH);
            Main.UnregisterPush(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentSC_Component_Update, OnUpdateCommon_PUSH);
            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivityCS_UpdateFundation, OnUpdateFoundationPush);
            Main.UnregisterPush(MsgModule.MsgModuleActivity, MsgModule_Activity.MsgId.EGameActivityCS_UpdateFundationCount, OnUpdateFundationCountPush);
        }
        /// <summary>
        /// Forgets all collection-based activities and the refresh slot. The single-object activity
        /// properties, the start-time lists and the drop-item counts are left alone.
        /// </summary>
        private void Clear()
        {
            mAdCenterActivities.Clear();
            ActivityCenterActivities.Clear();
            CompositeActivities.Clear();
            NoviceLogins.Clear();

            mLastRefreshTime = DateTime.MinValue;
        }

        /// <summary>
        /// With no instance it only nulls the field; otherwise the instance tears itself down
        /// first.
        /// </summary>
        public static void Dispose()
        {
            if (null != sInstance)
            {
                sInstance.OnDispose();
            }
            sInstance = null;
        }

        /// <summary>
        /// Static entry point to ILReadTables; Init must have run.
        /// </summary>
        public static void ReadTables()
        {
            sInstance.ILReadTables();
        }
        /// <summary>
        /// Loads the manager's own config tables, resets collection state through Clear and
        /// registers the push handlers. It must run before any Refresh method, since those read
        /// these tables.
        /// </summary>
        public void ILReadTables()
        {
            ILRuntimeUtils.Log("ReadTables");
            mCompositeActivityRule = new TableCompositeActivityRule();
            mCompositeTimeData = new TableCompositeActivityTimeData();
            mCompositeActivityTaskReward = new TableCompositeActivityTaskReward();
            mCompositeActivityDiscount = new TableCompositeActivityDiscount();
            mCompositeActivityApiText = new TableCompositeActivityApiText();

            mActivityCenterTask = new TableActivityCenterTask();
            mActivityCenterTaskReward = new TableActivityCenterTaskReward();
            ActivityCenterApiText = new TableActivityCenterApiText();
            mMonthSignIn = new TableMonthSignIn();
            mMonthSignInPrice = new TableMonthSignInPrice();

            mNoviceLogin = new TableNoviceLogin();
            mNoviceLoginReward = new TableNoviceLoginReward();

            mQuestionnaire = new TableActivityQuestionnaire();
            mActivityDropItem = new TableActivityDropItem();
            mActivityCenterFoundationRewards = new TableActivityCenterPublic();
            Clear();
            RegisterMsg();
        }

        /// <summary>
        /// Push handler that ignores the result code and the payload and schedules an early
        /// refresh.
        /// </summary>
        void OnRefreshImmediate(ResultCode resultcode, byte[] data)
        {
            RefreshImmediate();
        }

        /// <summary>
        /// Moves the last refresh slot one interval back, so the next ILUpdate tick sees a full
        /// interval and refreshes. Example: server time 10:07 gives slot 10:05 and the stored time
        /// becomes 10:00. The next tick, still at slot 10:05, finds a five-minute gap. Before
        /// InitAdvertisements has run it does nothing.
        /// </summary>
        public void RefreshImmediate()
        {
            if (mInited)
            {
                DateTime now = GetUpdateTime(INTERVAL_MINUTES);
                mLastRefreshTime = now.AddMinutes(-INTERVAL_MINUTES);
            }
        }

        /// <summary>
        /// Rounds the server time down to a multiple of minutes and zeroes the seconds, so 10:07:42
        /// with 5 becomes 10:05:00. The minutes argument must be nonzero, since it is used as a
        /// modulus.
        /// </summary>
        DateTime GetUpdateTime(int minutes)
        {
            DateTime now = ActivityUtils.GetServerTime();
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute - now.Minute % minutes, 0);
        }

        /// <summary>
        /// Static tick entry that forwards to ILUpdate on sInstance.
        /// </summary>
        public static void Update()
        {
            sInstance.ILUpdate();
        }

        /// <summary>
        /// Starts a full refresh whenever the rounded server time has moved at least one interval
        /// past the stored slot. Example: with 10:05 stored, nothing happens at 10:09 because the
        /// slot is still 10:05. At 10:10 the gap is five minutes, so the new slot is stored and
        /// RefreshActivity starts.
        /// </summary>
        public void ILUpdate()
        {
            if (!mInited) return;
            DateTime now = GetUpdateTime(INTERVAL_MINUTES);
            if (mLastRefreshTime == DateTime.MinValue)
            {
                mLastRefreshTime = now;
            }
            else if ((now - mLastRefreshTime).TotalMinutes >= INTERVAL_MINUTES)
            {
                mLastRefreshTime = now;
                // Stops the coroutines running on this object first, so a refresh still waiting on
                // the server is abandoned rather than run beside the new one.
                StopAllCoroutines();
                StartCoroutine(RefreshActivity());
            }
        }
        /// <summary>
        /// Rebuilds composite activities, starts their load when anything changed, and refreshes
        /// the head panel straight away. The request runs as a coroutine, so the head refresh
        /// happens before the response is applied.
        /// </summary>
        public void LoadOpenServer()
        {
            if (RefreshCompositeActivity())
            {
                StartCoroutine(SendCompositeActivityRequest());
            }
            var head = GameUi.Instance.GetPanel<PageHead>();
            if (head != null)
            {
                head.RefreshActivity();
            }
        }

        #endregion

        #region 复合活动
        #endregion
        #region 活动
        /// <summary>
        /// One property per single-object activity. Each is null while its activity is not running,
        /// set by GetBaseActivity when a valid start time appears, and reset by EndActivity when
        /// the activity expires.
        /// </summary>
        public ActivityFirstRecharge FirstRecharge { get; private set; }
        public ActivityEverydayRecharge EverydayRecharge { get; private set; }
        public ActivityTimeGiftBag TimeGiftBag { get; private set; }
        public ActivityTimeGiftBag NewTimeGiftBag { get; private set; }
        public ActivityRechargeExchange RechargeExchange { get; private set; }
        public ActivityAccumulation Accumulation { get; private set; }
        public ActivityTimeSupply TimeSupply { get; private set; }
        public ActivityPvE ActivityPvE { get; private set; }
        public ActivityCommonPVECopy ActivityCommonPVECopy { get; private set; }
        public ActivityAegisHome ActivityAegisHome { get; private set; }
        public ActivityChristmas2020 ActivityChristmas2020 { get; private set; }
        public ActivityCenterAssemblyWelfare AssemblyWelfare { get; private set; }
        public ActivitySeedHome ActivitySeedHome { get; private set; }
        public ActivityNationalDay2020 NationalDay2020 { get; private set; }
        public ActivityExchange CombatAction { get; private set; }
        public ActivityExchange GloriousBattle { get; private set; }
        public ActivityCenterChallengeCopy ChallengeCopy { get; private set; }
        public ActivityInviteFriendHome InviteFriendHome { get; private set; }
        public ActivityGameTeamHome GameTeamHome { get; private set; }
        public ActivityQuestionnaire Questionnaire { get; private set; }

        /// <summary>
        /// Returns true when a load request for the module should be sent. A held object gives
        /// false while it is valid; once it expires EndActivity decides, and only ChallengeCopy
        /// with a further entry returns true. For a null object GetBaseActivity tries to create it,
        /// and the result is true if it did. The assignment to the parameter does not reach the
        /// caller, because GetBaseActivity sets the property itself.
        /// </summary>
        public bool RefreshActivityObject(int moduleId, BaseActivity baseActivity)
        {
            if (Constants.ENABLE_SANDBOX)
                return false;

            if (baseActivity != null)
            {
                if (!ActivityUtils.IsValidActivity(baseActivity.Time))
                {
                    return EndActivity(moduleId);
                }
                return false;
            }
            baseActivity = GetBaseActivity(moduleId);
            return baseActivity != null;
        }

        private bool EndActivity(int moduleId)
        {
            // Each case closes the pages of its activity before nulling the property, so no open
            // page keeps showing an ended activity. Module ids with no case leave everything
            // unchanged and return false.
            switch ((ActivityModule)moduleId)
            {
                case ActivityModule.Accumulation:
                    CloseActivity<PageAccumulation>();
                    Accumulation = null;
                    break;
                case ActivityModule.EverydayRecharge:
                    CloseActivity<PageEverydayRecharge>();
                    EverydayRecharge = null;
                    break;
                case ActivityModule.FirstRecharge:
                    CloseActivity<PageActivityFirstRecharge>();
                    FirstRecharge = null;
                    break;
                case ActivityModule.RechargeExchange:
                    CloseActivity<PageRechargeExchange>();
                    RechargeExchange = null;
                    break;
                case ActivityModule.TimeSupply:
                    CloseActivity<PageActivityTimeSupply>();
                    TimeSupply = null;
                    break;
                case ActivityModule.TimeGiftBag:
                    // Both gift bags share the module and the page; only the expired one is ended,
                    // and the page is closed only while it shows that one.
                    var giftBagPage = GameUi.Instance.GetPanel<PageTimeGiftBag>();
                    if (TimeGiftBag != null && !ActivityUtils.IsValidActivity(TimeGiftBag.Time))
                    {
                        if (giftBagPage != null && giftBagPage.mParam == TimeGiftBag)
                            giftBagPage.Close();
                        TimeGiftBag = null;
                    }
                    else
                    {
                        if (giftBagPage != null && giftBagPage.mParam == NewTimeGiftBag)
                            giftBagPage.Close();
                        NewTimeGiftBag = null;
                    }
                    break;
                case ActivityModule.ActivityPvE:
                    CloseActivity<DialogActivityPvE>();
                    CloseActivity<DialogChallengeConfirm>();
                    CloseActivity<PageActivityPvE>();
                    ActivityPvE = null;
                    break;
                case ActivityModule.Aegis:
                    // Aegis and Christmas 2020 share the module, so only the expired one is ended.
                    if (ActivityAegisHome != null && !ActivityUtils.IsValidActivity(ActivityAegisHome.Time))
                    {
                        CloseActivity<PageAegisHome>();
                        CloseActivity<PageActivityAegisSign>();
                        CloseActivity<PageAegisBattle>();
                        CloseActivity<PageAegisCopy>();
                        CloseActivity<PageAegisPass>();
                        ActivityAegisHome = null;
                    }
                    else if (ActivityChristmas2020 != null && !ActivityUtils.IsValidActivity(ActivityChristmas2020.Time))
                    {
                        CloseActivity<PageChristmas2020Home>();
                        CloseActivity<PageChristmas2020Sign>();
                        CloseActivity<PageChristmas2020Battle>();
                        CloseActivity<PageChristmas2020Copy>();
                        CloseActivity<PageChristmas2020Pass>();
                        CloseActivity<PageChristmas2020BestKing>();
                        ActivityChristmas2020 = null;
                    }
                    break;
                // No pages are closed for assembly welfare; only the reference is dropped.
                case ActivityModule.ActivityCenterAssemblyWelfare:
                    AssemblyWelfare = null;
                    break;
                // Two activities share this module, and only the one whose time has become invalid
                // is ended; if both are still valid nothing changes.
                case ActivityModule.BattleAction:
                    if (CombatAction != null && !ActivityUtils.IsValidActivity(CombatAction.Time))
                    {
                        CloseActivity<PageActivityExchange2>();
                        CombatAction = null;
                    }
                    else if (GloriousBattle != null && !ActivityUtils.IsValidActivity(GloriousBattle.Time))
                    {
                        CloseActivity<PageActivityExchange>();
                        GloriousBattle = null;
                    }
                    break;
                // Every seed page is closed, with the home page last.
                case ActivityModule.Seed:
                    CloseActivity<PageSeedAccumulation>();
                    CloseActivity<PageSeedBattle>();
                    CloseActivity<PageSeedContinuity>();
                    CloseActivity<PageSeedPass>();
                    CloseActivity<PageSeedSign>();
                    CloseActivity<PageSeedTurntable>();
                    CloseActivity<PageSeedHome>();
                    ActivitySeedHome = null;
                    break;
                case ActivityModule.CommonPVECopy:
                    ActivityCommonPVECopy = null;
                    CloseActivity<DialogCommonPVECopy>();
                    CloseActivity<DialogCommonPVECopyChallengeConfirm>();
                    CloseActivity<PageCommonPVECopy>();
                    break;
                case ActivityModule.NationalDay2020:
                    CloseActivity<PageActivityNationalDay2020Sign>();
                    CloseActivity<PageActivityNationalDay2020Recharge>();
                    CloseActivity<PageActivityNationalDay2020Purchase>();
                    CloseActivity<PageActivityNationalDay2020Lottery>();
                    CloseActivity<PageActivityNationalDay2020Exchange>();
                    CloseActivity<PageActivityNationalDay2020Cost>();
                    CloseActivity<PageActivityNationalDay2020Battle>();
                    CloseActivity<PageActivityNationalDay2020>();
                    NationalDay2020 = null;
                    break;
                case ActivityModule.ChallengeCopy:
                    // A challenge copy whose next main-data entry has a valid time entry is kept,
                    // and the method returns true. RefreshActivityObject passes that result on, so the
                    // caller reloads the activity's data instead of dropping it.
                    if (ChallengeCopy.HasNextMainData())
                        return true;
                    else
                        ChallengeCopy = null;
                    break;
                case ActivityModule.InviteFriend:
                    CloseActivity<PageInviteFriendHome>();
                    CloseActivity<PageInviteFriendQuest>();
                    InviteFriendHome = null;
                    break;
                case ActivityModule.GameTeam:
                    CloseActivity<PageGameTeamHome>();
                    CloseActivity<PageGameTeamQuest>();
                    GameTeamHome = null;
                    break;
                case ActivityModule.Questionnaire:
                    CloseActivity<DialogQuestionnaire>();
                    Questionnaire = null;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Closes the open panel of type T; when none is open it does nothing.
        /// </summary>
        private void CloseActivity<T>() where T : WidgetHandler
        {
            UiHandler panel = GameUi.Instance.GetPanel<T>();
            if (panel == null)
                return;
            panel.Close();
        }

        /// <summary>
        /// Creates the activity objects for a module from the valid common time list and the main
        /// table. It returns the last object created in this call, or null. Objects that already
        /// exist are left unchanged. A null time list, or no matching main-table row, gives null.
        /// </summary>
        private BaseActivity GetBaseActivity(int moduleId)
        {
            BaseActivity result = null;
            var timeList = GetCommonTimeList();
            if (timeList != null)
            {
                // Every valid time entry for the module is visited. Because each case only builds
                // an object when its property is still null, the first matching entry with
                // main-table data is the one that gets used. TimeGiftBag, Aegis and BattleAction
                // are the exceptions: each holds two objects (the gift bags, Aegis and Christmas
                // 2020, combat action and glorious battle) and can create both across two entries.
                foreach (MsgGame_ActivityTime time in timeList)
                {
                    // GetCommonTimeList has already filtered by validity, and each entry is
                    // checked again here.
                    if (!ActivityUtils.IsValidActivity(time))
                        continue;
                    if (time.uiModuleID == moduleId)
                    {
                        TableActivityMainTableData.tData mainTableData = GetMainTableData(time.uiModuleID, time.uiActivityID);
                        // A time entry with no main-table row for its module and activity id is
                        // skipped, so no object is made for it.
                        if (mainTableData == null)
                            continue;
                        BaseActivity baseActivity = null;
                        switch ((ActivityModule)moduleId)
                        {
                            case ActivityModule.FirstRecharge:
                                if (FirstRecharge == null)
                                {
                                    FirstRecharge = new ActivityFirstRecharge();
                                    baseActivity = FirstRecharge;
                                }
                                break;
                            case ActivityModule.TimeSupply:
                                if (TimeSupply == null)
                                {
                                    TimeSupply = new ActivityTimeSupply();
                                    baseActivity = TimeSupply;
                                }
                                break;
                            case ActivityModule.TimeGiftBag:
                                // Activity id 1 goes to TimeGiftBag and any other id to
                                // NewTimeGiftBag, the same split as OnLoadActivityReceived and
                                // DistributeProto.
                                if (time.uiActivityID == 1)
                                {
                                    if (TimeGiftBag == null)
                                    {
                                        TimeGiftBag = new ActivityTimeGiftBag();
                                        baseActivity = TimeGiftBag;
                                    }
                                }
                                else
                                {
                                    if (NewTimeGiftBag == null)
                                    {
                                        NewTimeGiftBag = new ActivityTimeGiftBag();
                                        baseActivity = NewTimeGiftBag;
                                    }
                                }
                                break;
                            case ActivityModule.EverydayRecharge:
                                if (EverydayRecharge == null)
                                {
                                    EverydayRecharge = new ActivityEverydayRecharge();
                                    baseActivity = EverydayRecharge;
                                }
                                break;
                            case ActivityModule.RechargeExchange:
                                if (RechargeExchange == null)
                                {
                                    RechargeExchange = new ActivityRechargeExchange();
                                    baseActivity = RechargeExchange;
                                }
                                break;
                            case ActivityModule.Accumulation:
                                if (Accumulation == null)
                                {
                                    Accumulation = new ActivityAccumulation();
                                    baseActivity = Accumulation;
                                }
                                break;
                            case ActivityModule.CommonPVECopy:
                                if (ActivityCommonPVECopy == null)
                                {
                                    ActivityCommonPVECopy = new ActivityCommonPVECopy();
                                    baseActivity = ActivityCommonPVECopy;
                                }
                                break;
                            case ActivityModule.ActivityPvE:
                                if (ActivityPvE == null)
                                {
                                    ActivityPvE = new ActivityPvE();
                                    baseActivity = ActivityPvE;
                                }
                                break;
                            case ActivityModule.Aegis:
                                // Aegis hosts Christmas 2020 too (same load message): odd ids go to
                                // ActivityAegisHome, even ids to ActivityChristmas2020, as in DistributeProto.
                                if (time.uiActivityID % 2 == 1)
                                {
                                    if (ActivityAegisHome == null)
                                    {
                                        ActivityAegisHome = new ActivityAegisHome();
                                        baseActivity = ActivityAegisHome;
                                    }
                                }
                                else if (ActivityChristmas2020 == null)
                                {
                                    ActivityChristmas2020 = new ActivityChristmas2020();
                                    baseActivity = ActivityChristmas2020;
                                }
                                break;
                            case ActivityModule.ActivityCenterAssemblyWelfare:
                                if (AssemblyWelfare == null)
                                {
                                    AssemblyWelfare = new ActivityCenterAssemblyWelfare();
                                    baseActivity = AssemblyWelfare;
                                }
                                break;
                            case ActivityModule.Seed:
                                if (ActivitySeedHome == null)
                                {
                                    ActivitySeedHome = new ActivitySeedHome();
                                    baseActivity = ActivitySeedHome;
                                }
                                break;
                            case ActivityModule.NationalDay2020:
                                if (NationalDay2020 == null)
                                {
                                    NationalDay2020 = new ActivityNationalDay2020();
                                    baseActivity = NationalDay2020;
                                }
                                break;
                            case ActivityModule.BattleAction:
                                // BattleAction hosts two activities in one module, split by the
                                // parity of the activity id. Odd ids go to CombatAction and even
                                // ids go to GloriousBattle. DistributeProto uses the same rule, so
                                // the two places must stay in step.
                                if (time.uiActivityID % 2 == 1)
                                {
                                    if (CombatAction == null)
                                    {
                                        CombatAction = new ActivityExchange();
                                        baseActivity = CombatAction;
                                    }
                                }
                                else
                                {
                                    if (GloriousBattle == null)
                                    {
                                        GloriousBattle = new ActivityExchange();
                                        baseActivity = GloriousBattle;
                                    }
                                }
                                break;
                            case ActivityModule.ChallengeCopy:
                                if (ChallengeCopy == null)
                                {
                                    ChallengeCopy = new ActivityCenterChallengeCopy();
                                    baseActivity = ChallengeCopy;
                                }
                                break;
                            case ActivityModule.InviteFriend:
                                if (InviteFriendHome == null)
                                {
                                    InviteFriendHome = new ActivityInviteFriendHome();
                                    baseActivity = InviteFriendHome;
                                }
                                break;
                            case ActivityModule.GameTeam:
                                if (GameTeamHome == null)
                                {
                                    GameTeamHome = new ActivityGameTeamHome();
                                    baseActivity = GameTeamHome;
                                }
                                break;
                            case ActivityModule.Questionnaire:
                                if (Questionnaire == null)
                                {
                                    Questionnaire = new ActivityQuestionnaire();
                                    baseActivity = Questionnaire;
                                }
                                break;
                        }
                        // Time, config and ids are filled in before InitData runs, so InitData can
                        // read them. A null here means the case found its property already set.
                        if (baseActivity != null)
                        {
                            baseActivity.Time = time;
                            baseActivity.Data = mainTableData;
                            baseActivity.ModuleId = (int)time.uiModuleID;
                            baseActivity.ActivityId = (int)time.uiActivityID;
                            baseActivity.InitData();
                            result = baseActivity;
                        }
                    }
                }
            }
            return result;
        }

        #region 掉落道具系统
        /// <summary>
        /// Public coroutine that loads today's drop-item counts and hands the response to
        /// OnLoadDropItemInCenter.
        /// </summary>
        public IEnumerator SendLoadDropItemInCenter()
        {
            var data = Main.Request(
                        MsgModule.MsgModuleActivity,
                        MsgModule_Activity.MsgId.EGameActivityCS_LoadDropItemInCenter,
                        new Msg_Activity_LoadDropItemInCenter_CS(),
                        false);
            yield return data;
            OnLoadDropItemInCenter(data.NetResultCode, data.NetData);
        }
        /// <summary>
        /// On success, records the local time of the load and replaces the whole list when the
        /// response carries one. A failed result leaves both the list and the time unchanged, so
        /// the next refresh tries again.
        /// </summary>
        public void OnLoadDropItemInCenter(ResultCode resultcode, byte[] netData)
        {
            if (resultcode == ResultCode.Success)
            {
                mDropItemLastDateTime = System.DateTime.Now;
                Msg_Activity_LoadDropItemInCenter_SC vo = Deserialize<Msg_Activity_LoadDropItemInCenter_SC>(netData);
                if (vo.vecDropItem != null)
                {
                    mActivityDropItemInCenters.Clear();
                    mActivityDropItemInCenters.AddRange(vo.vecDropItem);
                }
            }
        }

        /// <summary>
        /// Updates the count of the entry with the pushed id, or appends the pushed item when the
        /// id is new. Failed pushes and pushes without an item are ignored.
        /// </summary>
        private void OnDropItemInCenterPUSH(ResultCode resultcode, byte[] netData)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_Activity_DropItemInCenter_PUSH vo = Deserialize<Msg_Activity_DropItemInCenter_PUSH>(netData);
                if (vo.oDropItem != null)
                {
                    bool found = false;
                    for (int i = 0; i < mActivityDropItemInCenters.Count; i++)
                    {
                        Activity_DropItemInCenter drop = mActivityDropItemInCenters[i];
                        if (drop.uiId == vo.oDropItem.uiId)
                        {
                            found = true;
                            drop.uiCount = vo.oDropItem.uiCount;
                            break;
                        }
                    }
                    if (!found)
                    {
                        mActivityDropItemInCenters.Add(vo.oDropItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the count of the first entry with the id, or 0 when no entry exists.
        /// </summary>
        public int GetTodayDropItemCount(int id)
        {
            for (int i = 0; i < mActivityDropItemInCenters.Count; i++)
            {
                Activity_DropItemInCenter activity = mActivityDropItemInCenters[i];
                if (activity.uiId == id)
                {
                    return (int)activity.uiCount;
                }
            }
            return 0;
        }
        /// <summary>
        /// Finds the drop-item row for a tab and a zero-based day, which is compared with the
        /// one-based Day column. Tab 5 and day 2 match the row with TabID 5 and Day 3. With no
        /// matching row it throws an Exception naming both values.
        /// </summary>
        public TableActivityDropItem.tData FindDropItem(int tabId, int day)
        {
            var dropItemEnumerator = mActivityDropItem.mData.GetEnumerator();
            while (dropItemEnumerator.MoveNext())
            {
                TableActivityDropItem.tData data = dropItemEnumerator.Current.Value;
                if (data.TabID == tabId && day + 1 == data.Day)
                {
                    return data;
                }
            }
            throw new Exception(string.Format("Not find TableActivityDropItem.tData tagbId:  {0} day :{1}", tabId, day));
        }

        #endregion

        #region 活动中心

        /// <summary>
        /// Returns the API text row for the id, or null when the table lacks it.
        /// </summary>
        public TableActivityCenterApiText.tData GetActivityCenterApiText(int apiId)
        {
            if (!ActivityCenterApiText.mData.ContainsKey(apiId))
                return null;
            return ActivityCenterApiText.mData[apiId];
        }
        /// <summary>
        /// Linear scan for the first row matching module, activity and group ids; null when none
        /// matches.
        /// </summary>
        public TableActivityQuestionnaire.tData GetQuestionnaire(int moduleId, int activityId, int groupId)
        {
            foreach (var item in mQuestionnaire.mData.Values)
                if (item.ModuleID == moduleId && item.ActivityID == activityId && item.GroupID == groupId)
                    return item;
            return null;
        }
        /// <summary>
        /// Looks up the sign-in price by its date string; null when the date has no price row.
        /// </summary>
        private TableMonthSignInPrice.tData GetMonthSignInPrice(string ytd)
        {
            if (!mMonthSignInPrice.mData.ContainsKey(ytd))
                return null;
            return mMonthSignInPrice.mData[ytd];
        }

        /// <summary>
        /// Reconciles activity-center entries with the start-time list, like RefreshNoviceLogin,
        /// and returns true when something was added or removed. Each new valid start time is
        /// linked to the first task-table row whose TabID equals its uiId. Task rewards, foundation
        /// rewards and month sign-ins are then attached, by TabID, to the new entries only. Sandbox
        /// mode, or no start times of this type, gives false.
        /// </summary>
        public bool RefreshActivityCenter()
        {
            if (Constants.ENABLE_SANDBOX)
                return false;
            List<int> removes = new List<int>();
            Dictionary<int, ActivityCenterActivity> dict = new Dictionary<int, ActivityCenterActivity>();
            //清除失效的活动
            Dictionary<int, ActivityCenterActivity>.Enumerator enumerator = ActivityCenterActivities.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ActivityCenterActivity activity = enumerator.Current.Value;
                //判断失效
                if (!ActivityUtils.IsValidActivity(activity.Time))
                {
                    removes.Add(enumerator.Current.Key);
                }
            }

            for (int i = 0; i < removes.Count; i++)
            {
                ActivityCenterActivities.Remove(removes[i]);
            }
            var list = FindActivityStartTime(EActivityRemovedType.EActivityCenter);
            if (null == list)
                return false;
            for (int index = 0; index < list.Count; index++)
            {
                var time = list[index];
                if (!ActivityUtils.IsValidActivity(time))
                    continue;

                if (ActivityCenterActivities.ContainsKey((int)time.uiId))
                    continue;
                bool find = false;
                // The task table is keyed by its own id, so the TabID match needs a full scan that
                // stops at the first hit. A start time with no hit is logged as an error and
                // skipped.
                foreach (KeyValuePair<int, TableActivityCenterTask.tData> item in mActivityCenterTask.mData)
                {
                    if (item.Value.TabID == (int)time.uiId)
                    {
                        find = true;
                        var data = item.Value;
                        ActivityCenterActivity activity = new ActivityCenterActivity
                        {
                            Time = time,
                            Data = data
                        };
                        ActivityCenterActivities.Add((int)time.uiId, activity);
                        dict.Add((int)time.uiId, activity);
                        break;
                    }
                }
                if (!find)
                {
                    DebugUtils.LogError(string.Format("Not find activity id : {0}", time.uiId));
                }
            }



            //为活动添加任务
            {
                // Tasks are keyed by Order and start with no progress; a repeated Order for one
                // TabID makes Dictionary.Add throw.
                var activityCenterTask = mActivityCenterTaskReward.mData.GetEnumerator();
                
                while (activityCenterTask.MoveNext())
                {
                    var data = activityCenterTask.Current.Value;
                    ActivityCenterActivity activity;
                    if (!dict.TryGetValue(data.TabID, out activity))
                    {
                        continue;
                    }

                    if (activity.Tasks == null)
                    {
                        activity.Tasks = new Dictionary<int, ActivityCenterTask>();
                    }
                    activity.Tasks.Add(data.Order, new ActivityCenterTask
                    {
                        Data = data,
                        Count = 0,
                        IsCompleted = false,
                        IsGained = false
                    });
                }
            }

            {
                //为活动添加开服基金
                var activityCenterFoundationReward = mActivityCenterFoundationRewards.mData.GetEnumerator();
                // The foundation dictionary is keyed by the activity's own TabID, so an activity
                // holds at most one foundation reward. Each matching row is appended to its
                // RewardItems in table enumeration order. The update handlers treat the last of
                // those items as the big reward.
                while (activityCenterFoundationReward.MoveNext())
                {
                    var data = activityCenterFoundationReward.Current.Value;
                    ActivityCenterActivity activity;
                    if (!dict.TryGetValue(data.TabID, out activity))
                    {
                        continue;
                    }
                    if (activity.FoundationRewards == null)
                    {
                        activity.FoundationRewards = new Dictionary<int, ActivityCenterFoundationReward>();
                    }
                    ActivityCenterFoundationReward foundationReward;
                    if (!activity.FoundationRewards.TryGetValue(data.TabID, out foundationReward))
                    {
                        activity.FoundationRewards.Add(data.TabID, new ActivityCenterFoundationReward());
                        foundationReward=activity.FoundationRewards[data.TabID];
                    }
                    foundationReward.RewardItems.Add(new ActivityCenterFoundationRewardItem { data = data });
                }
            }


            {
                //为活动添加签到物品
                var signEnumerator = mMonthSignIn.mData.GetEnumerator();
                // Sign-in days are keyed by their date string; Price stays null for a date without
                // a price row.
                while (signEnumerator.MoveNext())
                {
                    var data = signEnumerator.Current.Value;
                    ActivityCenterActivity activity;
                    if (!dict.TryGetValue(data.TabID, out activity))
                    {
                        continue;
                    }
                    if (activity.MonthSignIns == null)
                    {
                        activity.MonthSignIns = new Dictionary<string, ActivityCenterMonthSignIn>();
                    }
                    ActivityCenterMonthSignIn sign = new ActivityCenterMonthSignIn
                    {
                        Data = data,
                        IsGained = false,
                        IsVipOrSvip = false,
                        Price = GetMonthSignInPrice(data.YTD)
                    };
                    // Init runs after Price is set and before the entry is stored.
                    sign.Init();
                    activity.MonthSignIns.Add(data.YTD, sign);
                }
            }

            return dict.Count > 0 || removes.Count > 0;
        }
        /// <summary>
        /// Sends two requests in turn: tasks and foundations first, then month sign-in, waiting for
        /// each response before sending the next. Both responses feed the same update helpers the
        /// pushes use.
        /// </summary>
        IEnumerator SendActivityCenterRequest()
        {
            var data = Main.Request(
                        MsgModule.MsgModuleActivity,
                        MsgModule_Activity.MsgId.EGameActivityCS_LoadSignTask,
                        new Msg_LoadSignTask_CS(),
                          false);
            yield return data;
            OnActivityCenterOther_Load(data.NetResultCode, data.NetData);
            data = Main.Request(
                        MsgModule.MsgModuleActivity,
                        MsgModule_Activity.MsgId.EGameActivityCS_LoadMonthSign,
                     new Msg_LoadMonthSign_CS(),
                          false);
            yield return data;
            OnActivityCenterMonthSign_Load(data.NetResultCode, data.NetData);
        }
        /// <summary>
        /// Applies every task record and every foundation record from the load response; the
        /// helpers log unknown ids.
        /// </summary>
        public void OnActivityCenterOther_Load(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_LoadSignTask_SC vo = Deserialize<Msg_LoadSignTask_SC>(data);
                for (int index = 0; index < vo.vecTask.Count; index++)
                {
                    var task = vo.vecTask[index];
                    OnUpdateActivityCenterTask((int)task.uiId, (int)task.uiSeq, task.bComplete, task.bGain, (int)task.uiCount);
                }

                foreach (Activity_Fundation item in vo.vecFundation)
                {
                    OnUpdateActivityCenterFoundation((int)item.uiId, (int)item.uiTotalCount, item.bBought, item.vecGained, item.llBoughtTimestamp);
                }
            }
        }
        /// <summary>
        /// Copies one task's progress and refreshes the task before its activity. An activity
        /// without tasks is skipped silently, while an unknown activity or order is logged.
        /// </summary>
        private void OnUpdateActivityCenterTask(int id, int order, bool completed, bool gained, int count)
        {
            ActivityCenterActivity find;
            if (!ActivityCenterActivities.TryGetValue(id, out find))
            {
                DebugUtils.LogWarning("Not find activtycenter : " + id);
                return;
            }

            if (find.Tasks != null)
            {
                ActivityCenterTask task;
                if (!find.Tasks.TryGetValue(order, out task))
                {
                    DebugUtils.LogWarning("Not find activtycentertask : " + id + " " + order);
                    return;
                }
                task.IsCompleted = completed;
                task.IsGained = gained;
                task.Count = count;
                task.Refresh();
                find.Refresh();
            }
        }
        /// <summary>
        /// Push handler for a single activity-center task; it feeds the same helper as the full
        /// load.
        /// </summary>
        private void OnUpdateActivityCenterTask(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_UpdateSignTask_PUSH vo = Deserialize<Msg_UpdateSignTask_PUSH>(data);
                OnUpdateActivityCenterTask((int)vo.oTask.uiId, (int)vo.oTask.uiSeq, vo.oTask.bComplete, vo.oTask.bGain, (int)vo.oTask.uiCount);

            }
        }
        /// <summary>
        /// On success, the response's table id selects the activity, and every listed day is marked
        /// signed.
        /// </summary>
        public void OnActivityCenterMonthSign_Load(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_LoadMonthSign_SC vo = Deserialize<Msg_LoadMonthSign_SC>(data);
                OnActivityCenterMonthSign_Update((int)vo.uiTable, vo.vecSign.ToArray());
            }
        }
        /// <summary>
        /// Marks each listed day as signed and records whether VIP was used. Days the activity
        /// lacks are skipped, and the activity is refreshed after each matched day. An unknown
        /// table id, or an activity without sign-ins, returns quietly.
        /// </summary>
        private void OnActivityCenterMonthSign_Update(int tableId, params Msg_MonthSign[] vecSign)
        {
            ActivityCenterActivity find;
            if (!ActivityCenterActivities.TryGetValue(tableId, out find))
            {
                return;
            }

            if (find.MonthSignIns == null)
            {
                return;
            }
            for (int index = 0; index < vecSign.Length; index++)
            {
                Msg_MonthSign vo = vecSign[index];
                ActivityCenterMonthSignIn monthSignIn;
                if (!find.MonthSignIns.TryGetValue(vo.strDay, out monthSignIn))
                {
                    continue;
                }
                monthSignIn.IsGained = true;
                monthSignIn.IsVipOrSvip = vo.bVip;
                monthSignIn.Refresh();
                find.Refresh();
            }
        }
        /// <summary>
        /// Copies the server's foundation state into the activity's single foundation reward, found
        /// under the activity id itself. BigRewardGained is set when the gained list contains the
        /// ID of the last reward item. With items 11, 12 and 13 and gained ids 11 and 13 it becomes
        /// true. It is only ever set to true here. The gained list is stored by reference.
        /// </summary>
        private void OnUpdateActivityCenterFoundation(int id, int totalCount, bool isBought, List<uint> gainedId, long boughtTimestamp)
        {
            ActivityCenterActivity find;
            if (!ActivityCenterActivities.TryGetValue(id, out find))
            {
                DebugUtils.LogWarning("Not find activtycenter : " + id);
                return;
            }

            if (find.FoundationRewards != null)
            {
                ActivityCenterFoundationReward reward;
                if (!find.FoundationRewards.TryGetValue(id, out reward))
                {
                    DebugUtils.LogWarning("Not find activtycenterFoundataion : " + id + " " + id);
                    return;
                }

                for (int i = 0; i < gainedId.Count; i++)
                {
                    if (gainedId[i] == reward.RewardItems[reward.RewardItems.Count - 1].data.ID)
                    {
                        reward.BigRewardGained = true;
                        break;
                    }
                }

                reward.TotalCount = totalCount;
                reward.Bought = isBought;
                reward.GainedId = gainedId;
                reward.BoughtTimestamp = boughtTimestamp;
            }
        }
        /// <summary>
        /// Push after a sign; the sign list is turned into an array for the params helper.
        /// </summary>
        private void OnActivityCenterMonthSign_Signed(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_GainMonthSignVip_SC vo = Deserialize<Msg_GainMonthSignVip_SC>(data);
                OnActivityCenterMonthSign_Update((int)vo.uiTable, vo.oSign.ToArray());
            }
        }
        /// <summary>
        /// Push after a missed day is made up; it is applied the same way as a sign.
        /// </summary>
        private void OnActivityCenterMonthSign_Repair(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_SupplementMonthSign_SC vo = Deserialize<Msg_SupplementMonthSign_SC>(data);
                OnActivityCenterMonthSign_Update((int)vo.uiTable, vo.oSign.ToArray());
            }
        }
        /// <summary>
        /// Push carrying the same message type as the signed push, applied the same way.
        /// </summary>
        private void OnActivityCenterMonthSign_Replacement(ResultCode resultcode, byte[] data)
        {
            if (resultcode == ResultCode.Success)
            {
                Msg_GainMonthSignVip_SC vo = Deserialize<Msg_GainMonthSignVip_SC>(data);
                OnActivityCenterMonthSign_Update((int)vo.uiTable, vo.oSign.ToArray());
            }
        }
        /// <summary>
        /// Returns the first center activity whose config JumpType equals the argument, in
        /// dictionary enumeration order, or null.
        /// </summary>
        public ActivityCenterActivity GetActivity(int type)
        {
            Dictionary<int, ActivityCenterActivity>.Enumerator enumerator = ActivityCenterActivities.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ActivityCenterActivity activity = enumerator.Current.Value;
                if (activity.Data.JumpType == type)
                {
                    return activity;
                }
            }
            return null;
        }
        /// <summary>
        /// 更新开服基金是否购买
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
        private void OnUpdateFoundationPush(ResultCode resultCode, byte[] data)
        {
            // Failed pushes are ignored. The pushed id is used as the key in both the activity map
            // and the activity's foundation map.
            if (resultCode != ResultCode.Success)
            {
                return;
            }

            Msg_UpdateFundation_PUSH vo = Deserialize<Msg_UpdateFundation_PUSH>(data);
            ActivityCenterActivity find;
            if (!ActivityCenterActivities.TryGetValue((int)vo.uiId, out find ))
            {
                DebugUtils.LogWarning("Not find activtycenter : " + vo.uiId);
                return;
            }

            if (find.FoundationRewards != null)
            {
                ActivityCenterFoundationReward reward;
                if (  !find.FoundationRewards.TryGetValue((int)vo.uiId, out reward))
                {
                    DebugUtils.LogWarning("Not find activtycenterFoundataion : " + vo.uiId + " " + vo.uiId);
                    return;
                }
                // Bought state and total are written before Refresh, so the reward, and then each
                // of its items, redraws from the new values.
                reward.Bought = vo.bBought;
                reward.TotalCount = (int)vo.uiTotalCount;
                reward.Refresh(find, reward);
                for (int i = 0; i < reward.RewardItems.Count; i++)
                {
                    reward.RewardItems[i].Refresh(-1);
                }
            }
        }
        /// <summary>
        /// 更新开服基金领取数量
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
        private void OnUpdateFundationCountPush(ResultCode resultCode, byte[] data)
        {
            // Failed pushes are ignored. The lookup matches the purchase push, keyed by the pushed
            // activity id, and only the total count changes.
            if (resultCode != ResultCode.Success)
            {
                return;
            }

            Msg_UpdateFundationCount_PUSH vo = Deserialize<Msg_UpdateFundationCount_PUSH>(data);
            ActivityCenterActivity find;
            if (!ActivityCenterActivities.TryGetValue((int)vo.uiActivityId, out find))
            {
                DebugUtils.LogWarning("Not find activtycenter : " + vo.uiActivityId);
                return;
            }

            if (find.FoundationRewards != null)
            {
                ActivityCenterFoundationReward reward;
                if (!find.FoundationRewards.TryGetValue((int)vo.uiActivityId, out reward))
                {
                    DebugUtils.LogWarning("Not find activtycenterFoundataion : " + vo.uiActivityId + " " + vo.uiActivityId);
                    return;
                }
                reward.TotalCount = (int)vo.uiCount;
                reward.Refresh(find, reward);
                for (int i = 0; i < reward.RewardItems.Count; i++)
                {
                    reward.RewardItems[i].Refresh(-1);
                }
            }
        }
        #endregion
        #endregion

        #region 发送默认活动请求

        /// <summary>
        /// Stops a coroutine started earlier from this same enumerator object, then starts it
        /// again. Unity's StopCoroutine with an IEnumerator matches only that object, so a newly
        /// created enumerator stops nothing. Restarting an iterator that has already advanced
        /// resumes it where it stopped.
        /// </summary>
        public void RefreshHfCoroutine(IEnumerator coroutine)
        {
            StopCoroutine(coroutine);
            if (coroutine != null)
            {
                StartCoroutine(coroutine);
            }
        }
        /// <summary>
        /// Fire-and-forget notification: the values are cast to uint and sent with Main.Push,
        /// without waiting for a reply.
        /// </summary>
        public void SendTouch(ActivityType activityType, int activityId, int taskId, string activityVersion)
        {
            Main.Push(
                       MsgModule.MsgModuleActivity,
                       MsgModule_Activity.MsgId.EGameActivityCS_TouchInterface,
                       new Msg_TouchInterface_PUSH
                       {
                           type = (uint)activityType,
                           id1 = (uint)activityId,
                           id2 = (uint)taskId,
                           version = activityVersion
                       }
                   );
        }
        /// <summary>
        /// Sums GetBonusCount over every center activity and adds the friend invitation's count
        /// when an invitation exists.
        /// </summary>
        public int GetActivityCenterBonusCount()
        {
            int count = 0;
            Dictionary<int, ActivityCenterActivity>.Enumerator enumerator = ActivityCenterActivities.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ActivityCenterActivity activity = enumerator.Current.Value;
                count += activity.GetBonusCount();
            }
            if (FriendManager.Instance.Invitation != null)
                count += FriendManager.Instance.Invitation.GetBonusCount();
            return count;
        }
        #endregion

        #region 监听进阶数据刷新
        /// <summary>
        /// SVIP takes precedence over VIP when both are within 1 to 3 days. Both counters are
        /// zeroed afterwards, so the tip appears once per setting of the counters.
        /// </summary>
        private void ShowVIP()
        {
            if (SVIPDays > 0 && SVIPDays <= 3)
                GameUi.Instance.CreatePanelAsync<PageVIPRechargeTip>(EVipType.EVT_SVip, true);
            else if (VIPDays > 0 && VIPDays <= 3)
                GameUi.Instance.CreatePanelAsync<PageVIPRechargeTip>(EVipType.EVT_Vip, true);
            VIPDays = 0;
            SVIPDays = 0;
        }
        #endregion
        #region Start-Time
        //旧活动
        private Dictionary<EActivityRemovedType, List<Activity_StartTime>> mActivityStartTime;

        /// <summary>
        /// Replaces the old-style start times with the response, grouped by type: entries of types
        /// A, B, A become A with the first and third, and B with the second. The previous map is
        /// dropped only after deserializing succeeds, so a failure leaves it in place and logs the
        /// raw bytes as UTF-16 text. A failed result code returns without touching the map.
        /// </summary>
        public void OnLoadOldActivityStartTime(ResultCode netResultCode, byte[] netData)
        {
            if (netResultCode != ResultCode.Success)
                return;
            try
            {
                Msg_Activity_LoadStartTime_SC vo = Deserialize<Msg_Activity_LoadStartTime_SC>(netData);

                StartTimeDispose();

                mActivityStartTime = new Dictionary<EActivityRemovedType, List<Activity_StartTime>>();
                for (int i = 0; i < vo.vecActivity.Count; i++)
                {
                    var type = (EActivityRemovedType)vo.vecActivity[i].uiType;
                    List<Activity_StartTime> list;
                    if (mActivityStartTime.TryGetValue(type, out list))
                    {
                        list.Add(vo.vecActivity[i]);
                    }
                    else
                    {
                        mActivityStartTime.Add(type, new List<Activity_StartTime>
                    {
                        vo.vecActivity[i]
                    });
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.Log(Encoding.Unicode.GetString(netData));
                return;
            }

        }
        /// <summary>
        /// Empties and nulls the grouped start times; FindActivityStartTime needs them reloaded
        /// before it runs again.
        /// </summary>
        void StartTimeDispose()
        {
            if (null != mActivityStartTime)
            {
                mActivityStartTime.Clear();
                mActivityStartTime = null;
            }
        }
        /// <summary>
        /// Empties and nulls the new-style time list, after which GetCommonTimeList returns null.
        /// </summary>
        void NewStartTimeDispose()
        {
            if (null != mNewActivityStartTime)
            {
                mNewActivityStartTime.Clear();
                mNewActivityStartTime = null;
            }
        }
        // 从时间表里搜索对应活动的时间表
        List<Activity_StartTime> FindActivityStartTime(EActivityRemovedType activityType)
        {
            // Returns the list for the type, or null when the server sent none; the grouped map
            // itself must already be loaded.
            List<Activity_StartTime> result;
            if (mActivityStartTime.TryGetValue(activityType, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Returns the raw new-style list, or null before the first successful load.
        /// </summary>
        List<MsgGame_ActivityTime> FindActivityStartTime()
        {
            return mNewActivityStartTime;
        }

        /// <summary>
        /// Every time entry from the latest new-style load, with no validity filtering.
        /// </summary>
        List<MsgGame_ActivityTime> mNewActivityStartTime;

        /// <summary>
        /// Replaces the new-style time list with a copy of the response's entries. The old list is
        /// dropped only after deserializing succeeds, and a failure logs the raw bytes as UTF-16
        /// text.
        /// </summary>
        public void OnLoadNewActivityStartTime(ResultCode netResultCode, byte[] netData)
        {
            if (netResultCode != ResultCode.Success)
                return;
            try
            {
                MsgGame_Load_ActivityTime_SC vo = Deserialize<MsgGame_Load_ActivityTime_SC>(netData);

                NewStartTimeDispose();
                mNewActivityStartTime = new List<MsgGame_ActivityTime>();
                for (int i = 0; i < vo.vecTime.Count; i++)
                {
                    mNewActivityStartTime.Add(vo.vecTime[i]);
                }
            }
            catch (Exception e)
            {
                DebugUtils.Log(Encoding.Unicode.GetString(netData));
                return;
            }

        }

        /// <summary>
        /// Periodic refresh started by ILUpdate. It reconciles and loads each collection kind in
        /// turn, then each single-object module, then drop items, and finally tells the head and
        /// home panels to redraw. Each request is awaited before the next check, so responses are
        /// applied in this order.
        /// </summary>
        IEnumerator RefreshActivity()
        {
            if (RefreshActivityCenter())
            {
                yield return SendActivityCenterRequest();
            }
            if (RefreshCompositeActivity())
            {
                yield return SendCompositeActivityRequest();
            }
            if (RefreshNoviceLogin())
            {
                yield return SendNoviceLoginRequest();
            }
            // TimeGiftBag and NewTimeGiftBag share one module and one load request, and
            // OnLoadActivityReceived splits the response by activity id.
            if (RefreshActivityObject((int)ActivityModule.TimeGiftBag, TimeGiftBag) || ResetActivity(TimeGiftBag))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.TimeGiftBag }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.TimeGiftBag, NewTimeGiftBag) || ResetActivity(NewTimeGiftBag))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.TimeGiftBag }, OnLoadActivityReceived);
            }
            // ResetActivity is reached only when RefreshActivityObject returns false, and it reads
            // the property afresh. An activity EndActivity has just nulled is therefore null there
            // and gives false.
            if (RefreshActivityObject((int)ActivityModule.FirstRecharge, FirstRecharge) || ResetActivity(FirstRecharge))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.FirstRecharge }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.EverydayRecharge, EverydayRecharge) || ResetActivity(EverydayRecharge))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.EverydayRecharge }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.RechargeExchange, RechargeExchange) || ResetActivity(RechargeExchange))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.RechargeExchange }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Accumulation, Accumulation) || ResetActivity(Accumulation))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Accumulation }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.TimeSupply, TimeSupply) || ResetActivity(TimeSupply))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.TimeSupply }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.CommonPVECopy, ActivityCommonPVECopy) || ResetActivity(ActivityCommonPVECopy))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.CommonPVECopy }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.ActivityPvE, ActivityPvE) || ResetActivity(ActivityPvE))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.ActivityPvE }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Aegis, ActivityAegisHome) || ResetActivity(ActivityAegisHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Aegis }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Aegis, ActivityChristmas2020) || ResetActivity(ActivityChristmas2020))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Aegis }, OnLoadActivityReceived);
            }

            if (RefreshActivityObject((int)ActivityModule.NationalDay2020, NationalDay2020) || ResetActivity(NationalDay2020))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.NationalDay2020 }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.ActivityCenterAssemblyWelfare, AssemblyWelfare) || ResetActivity(AssemblyWelfare))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.ActivityCenterAssemblyWelfare }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.ChallengeCopy, ChallengeCopy) || ResetActivity(ChallengeCopy))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.ChallengeCopy }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Seed, ActivitySeedHome) || ResetActivity(ActivitySeedHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Seed }, OnLoadActivityReceived);
            }
            // For two-object modules both checks send the same load message; each response goes
            // through OnLoadActivityReceived, which sorts its blocks by activity id.
            if (RefreshActivityObject((int)ActivityModule.BattleAction, CombatAction) || ResetActivity(CombatAction))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.BattleAction }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.BattleAction, GloriousBattle) || ResetActivity(GloriousBattle))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.BattleAction }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.InviteFriend, InviteFriendHome) || ResetActivity(InviteFriendHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.InviteFriend }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.GameTeam, GameTeamHome) || ResetActivity(GameTeamHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.GameTeam }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Questionnaire, Questionnaire) || ResetActivity(Questionnaire))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Questionnaire }, OnLoadActivityReceived);
            }
            // Drop-item counts are reloaded when DayDiff between the last load's local time and
            // the current local time is positive.
            if (ActivityUtils.DayDiff(mDropItemLastDateTime, System.DateTime.Now) > 0)
            {
                yield return SendLoadDropItemInCenter();
            }

            // Panels are told to redraw only after every request has finished; a panel that is not
            // open is skipped.
            var head = GameUi.Instance.GetPanel<PageHead>();
            if (head != null)
            {
                head.RefreshActivity();
            }
            var home = GameUi.Instance.GetPanel<PageHome>();
            if (home != null)
            {
                home.RefreshActivity();
            }
        }

        /// <summary>
        /// Hands each activity block in a load response to the object that owns it and refreshes
        /// that object. The TimeGiftBag, Aegis and BattleAction modules choose between their two
        /// objects by activity id. Apart from BattleAction, the cases call the property directly,
        /// so the object must already exist before its module's load is requested.
        /// </summary>
        internal void OnLoadActivityReceived(ResultCode resultCode, byte[] netData)
        {
            if (resultCode != ResultCode.Success)
                return;

            MsgGame_Load_Activity_SC vo = Deserialize<MsgGame_Load_Activity_SC>(netData);
            for (int index = 0; index < vo.oHead.Count; index++)
            {
                int activityId = (int)vo.oHead[index].uiActivityID;
                switch ((ActivityModule)vo.oHead[index].uiModuleID)
                {
                    case ActivityModule.FirstRecharge:
                        FirstRecharge.OnLoad(vo.oHead[index].oData, activityId);
                        FirstRecharge.Refresh();
                        break;
                    case ActivityModule.TimeGiftBag:
                        if (vo.oHead[index].uiActivityID == 1)
                        {
                            TimeGiftBag.OnLoad(vo.oHead[index].oData, activityId);
                            TimeGiftBag.Refresh();
                        }
                        else
                        {
                            NewTimeGiftBag.OnLoad(vo.oHead[index].oData, activityId);
                            NewTimeGiftBag.Refresh();
                        }
                        break;
                    case ActivityModule.EverydayRecharge:
                        EverydayRecharge.OnLoad(vo.oHead[index].oData, activityId);
                        EverydayRecharge.Refresh();
                        break;
                    case ActivityModule.TimeSupply:
                        TimeSupply.OnLoad(vo.oHead[index].oData, activityId);
                        TimeSupply.Refresh();
                        break;
                    case ActivityModule.RechargeExchange:
                        RechargeExchange.OnLoad(vo.oHead[index].oData, activityId);
                        RechargeExchange.Refresh();
                        break;
                    case ActivityModule.Accumulation:
                        Accumulation.OnLoad(vo.oHead[index].oData, activityId);
                        Accumulation.Refresh();
                        break;
                    case ActivityModule.CommonPVECopy:
                        ActivityCommonPVECopy.OnLoad(vo.oHead[index].oData, activityId);
                        ActivityCommonPVECopy.Refresh();
                        break;
                    case ActivityModule.ActivityPvE:
                        ActivityPvE.OnLoad(vo.oHead[index].oData, activityId);
                        ActivityPvE.Refresh();
                        break;
                    case ActivityModule.Aegis:
                        // Same parity split as GetBaseActivity: even ids are Christmas 2020.
                        if (vo.oHead[index].uiActivityID % 2 == 1)
                        {
                            ActivityAegisHome.OnLoad(vo.oHead[index].oData, activityId);
                            ActivityAegisHome.Refresh();
                        }
                        else
                        {
                            ActivityChristmas2020.OnLoad(vo.oHead[index].oData, activityId);
                            ActivityChristmas2020.Refresh();
                        }
                        break;
                    case ActivityModule.ActivityCenterAssemblyWelfare:
                        AssemblyWelfare.OnLoad(vo.oHead[index].oData, activityId);
                        AssemblyWelfare.Refresh();
                        break;
                    case ActivityModule.ChallengeCopy:
                        ChallengeCopy.OnLoad(vo.oHead[index].oData, activityId);
                        ChallengeCopy.Refresh();
                        break;
                    case ActivityModule.Seed:
                        ActivitySeedHome.OnLoad(vo.oHead[index].oData, activityId);
                        ActivitySeedHome.Refresh();
                        break;
                    case ActivityModule.NationalDay2020:
                        NationalDay2020.OnLoad(vo.oHead[index].oData, activityId);
                        NationalDay2020.Refresh();
                        break;
                    case ActivityModule.InviteFriend:
                        InviteFriendHome.OnLoad(vo.oHead[index].oData, activityId);
                        InviteFriendHome.Refresh();
                        break;
                    case ActivityModule.GameTeam:
                        GameTeamHome.OnLoad(vo.oHead[index].oData, activityId);
                        GameTeamHome.Refresh();
                        break;
                    case ActivityModule.Questionnaire:
                        Questionnaire.OnLoad(vo.oHead[index].oData, activityId);
                        Questionnaire.Refresh();
                        break;
                    case ActivityModule.BattleAction:
                        // Same parity split as GetBaseActivity: odd ids go to CombatAction, even
                        // ones to GloriousBattle. Each target is null-checked because either one
                        // may not exist.
                        if (vo.oHead[index].uiActivityID % 2 == 1)
                        {
                            if (CombatAction != null)
                            {
                                CombatAction.OnLoad(vo.oHead[index].oData, activityId);
                                CombatAction.Refresh();
                            }
                        }
                        else
                        {
                            if (GloriousBattle != null)
                            {
                                GloriousBattle.OnLoad(vo.oHead[index].oData, activityId);
                                GloriousBattle.Refresh();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Routes a generic push to the activity object for its module, choosing between paired
        /// objects by activity id as GetBaseActivity does. An unknown module is logged and dropped.
        /// The chosen object handles the proto id, payload and group id itself.
        /// </summary>
        private void DistributeProto(uint module, uint activityId, int protoId, byte[] data, int groupId = 0)
        {
            BaseActivity baseActivity = null;
            switch ((ActivityModule)module)
            {
                case ActivityModule.FirstRecharge:
                    baseActivity = FirstRecharge;
                    break;
                case ActivityModule.TimeSupply:
                    baseActivity = TimeSupply;
                    break;
                case ActivityModule.TimeGiftBag:
                    // Activity id 1 is TimeGiftBag and any other id NewTimeGiftBag.
                    baseActivity = activityId == 1 ? TimeGiftBag : NewTimeGiftBag;
                    break;
                case ActivityModule.EverydayRecharge:
                    baseActivity = EverydayRecharge;
                    break;
                case ActivityModule.Accumulation:
                    baseActivity = Accumulation;
                    break;
                case ActivityModule.RechargeExchange:
                    baseActivity = RechargeExchange;
                    break;
                case ActivityModule.CommonPVECopy:
                    baseActivity = ActivityCommonPVECopy;
                    break;
                case ActivityModule.ActivityPvE:
                    baseActivity = ActivityPvE;
                    break;
                case ActivityModule.Aegis:
                    if (activityId % 2 == 1)
                        baseActivity = ActivityAegisHome;
                    else
                        baseActivity = ActivityChristmas2020;
                    break;
                case ActivityModule.NationalDay2020:
                    baseActivity = NationalDay2020;
                    break;
                case ActivityModule.ActivityCenterAssemblyWelfare:
                    baseActivity = AssemblyWelfare;
                    break;
                case ActivityModule.Seed:
                    baseActivity = ActivitySeedHome;
                    break;
                case ActivityModule.ChallengeCopy:
                    baseActivity = ChallengeCopy;
                    break;
                case ActivityModule.InviteFriend:
                    baseActivity = InviteFriendHome;
                    break;
                case ActivityModule.GameTeam:
                    baseActivity = GameTeamHome;
                    break;
                case ActivityModule.Questionnaire:
                    baseActivity = Questionnaire;
                    break;
                case ActivityModule.BattleAction:
                    if (activityId % 2 == 1)
                        baseActivity = CombatAction;
                    else
                        baseActivity = GloriousBattle;
                    break;
                default:
                    ILRuntimeUtils.LogError(string.Format("module:{0}activity not exist!", module));
                    return;
            }
            // A push is forwarded only when it matches the activity id currently held for the
            // module. Pushes for an older or different activity of the same module are dropped.
            if (baseActivity != null && baseActivity.ActivityId == activityId)
            {
                baseActivity.DistributeProto(protoId, data, groupId);

            }

        }

        /// <summary>
        /// Push handler for generic activity updates. It ignores failed results and passes module,
        /// activity, message id, payload and group id on to DistributeProto.
        /// </summary>
        private void OnUpdateCommon_PUSH(ResultCode resultCode, byte[] data)
        {
            if (resultCode != ResultCode.Success)
                return;
            MsgGame_Update_PUSH vo = Deserialize<MsgGame_Update_PUSH>(data);
            if (vo != null)
            {
                DistributeProto(vo.uiModuleID, vo.uiActivityID, (int)vo.uiMsgID, vo.oData, (int)vo.uiGroupID);
            }
        }

        /// <summary>
        /// Generic request coroutine: it sends the message, waits for the handle, then calls the
        /// callback with the result code and bytes. Failures are passed on too, and the handlers
        /// check the code themselves.
        /// </summary>
        public IEnumerator SendLoadActivityData(Enum module, Enum id, IExtensible msg, GameNet.NetMsgHandler callback)
        {
            xWaitNetHandler data = Main.Request(module, id, msg, false);
            yield return data;
            callback(data.NetResultCode, data.NetData);
        }

        /// <summary>
        /// Returns true when a still-valid activity's data was loaded on the previous day, which
        /// makes the refresh reload it once a day. The day gap between the object's mLoadServerTime
        /// and the current server time must equal 1; a gap of 0, or of 2 or more, gives false. Null
        /// and expired activities also give false.
        /// </summary>
        private bool ResetActivity(BaseActivity activity)
        {
            if (activity == null)
                return false;

            if (ActivityUtils.IsValidActivity(activity.Time))
            {
                DateTime now = ActivityUtils.GetServerTime();
                int diff = ActivityUtils.DayDiff(activity.mLoadServerTime, now);
                return diff == 1;
            }
            return false;
        }

        /// <summary>
        /// Opens the reward dialog listing the given items.
        /// </summary>
        public void CreateRewardDialog(List<Item> items)
        {
            ActivityGainRewardData data = new ActivityGainRewardData
            {
                Items = items
            };
            GameUi.Instance.CreatePanel<DialogActivityGianReward>(data, true);
        }


        /// <summary>
        /// Returns the valid entries of the new-style time list in the shared mGameTimeList buffer,
        /// or null when no list has been loaded.
        /// </summary>
        public List<MsgGame_ActivityTime> GetCommonTimeList()
        {
            var ret = FindActivityStartTime();
            if (ret != null)
            {
                mGameTimeList.Clear();
                ret.ForEach(time =>
                {
                    if (ActivityUtils.IsValidActivity(time))
                    {
                        mGameTimeList.Add(time);
                    }
                });
                return mGameTimeList;
            }
            return null;
        }

        /// <summary>
        /// Scans the whole main table without stopping early, so when several rows share the module
        /// and activity ids the last one enumerated is returned. It gives null when none matches or
        /// the table is missing. The enumerator is disposed after the scan.
        /// </summary>
        private TableActivityMainTableData.tData GetMainTableData(uint uiModuleID, uint uiActivityID)
        {
            TableActivityMainTableData.tData data = null;
            TableActivityMainTableData mainTable = Instance.Tables.MainTables.mMainTableData;
            if (mainTable != null)
            {
                Dictionary<int, TableActivityMainTableData.tData>.Enumerator enumerator = mainTable.mData.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    TableActivityMainTableData.tData row = enumerator.Current.Value;
                    if (row.ModuleID == uiModuleID && row.ActivityID == uiActivityID)
                    {
                        data = row;
                    }
                }
                enumerator.Dispose();
            }
            return data;
        }

        /// <summary>
        /// Builds an old-style start-time record, copying each argument into its matching field.
        /// </summary>
        private Activity_StartTime GetStartTime(uint type, string YTD, string time, uint duration, uint lastDay, uint timeRule)
        {
            return new Activity_StartTime
            {
                uiServerType = type,
                strDate = YTD,
                strTime = time,
                uiDuration = duration,
                uiLastDay = lastDay,
                uiTimeRule = timeRule
            };
        }
        #endregion        

        /// <summary>
        /// Public coroutine for callers outside the periodic tick. It checks and loads the same
        /// modules as RefreshActivity up to GameTeam, then reloads drop items when a day has passed
        /// and redraws the head and home panels.
        /// </summary>
        public IEnumerator RefreshActivityGameObject()
        {
            if (RefreshActivityCenter())
            {
                yield return SendActivityCenterRequest();
            }
            if (RefreshCompositeActivity())
            {
                yield return SendCompositeActivityRequest();
            }
            if (RefreshNoviceLogin())
            {
                yield return SendNoviceLoginRequest();
            }
            if (RefreshActivityObject((int)ActivityModule.TimeGiftBag, TimeGiftBag) || ResetActivity(TimeGiftBag))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.TimeGiftBag }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.TimeGiftBag, NewTimeGiftBag) || ResetActivity(NewTimeGiftBag))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.TimeGiftBag }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.FirstRecharge, FirstRecharge) || ResetActivity(FirstRecharge))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.FirstRecharge }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.EverydayRecharge, EverydayRecharge) || ResetActivity(EverydayRecharge))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.EverydayRecharge }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.RechargeExchange, RechargeExchange) || ResetActivity(RechargeExchange))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.RechargeExchange }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Accumulation, Accumulation) || ResetActivity(Accumulation))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Accumulation }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.TimeSupply, TimeSupply) || ResetActivity(TimeSupply))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.TimeSupply }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.CommonPVECopy, ActivityCommonPVECopy) || ResetActivity(ActivityCommonPVECopy))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.CommonPVECopy }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.ActivityPvE, ActivityPvE) || ResetActivity(ActivityPvE))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.ActivityPvE }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Aegis, ActivityAegisHome) || ResetActivity(ActivityAegisHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Aegis }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Aegis, ActivityChristmas2020) || ResetActivity(ActivityChristmas2020))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Aegis }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.NationalDay2020, NationalDay2020) || ResetActivity(NationalDay2020))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.NationalDay2020 }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.ActivityCenterAssemblyWelfare, AssemblyWelfare) || ResetActivity(AssemblyWelfare))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.ActivityCenterAssemblyWelfare }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.ChallengeCopy, ChallengeCopy) || ResetActivity(ChallengeCopy))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.ChallengeCopy }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.Seed, ActivitySeedHome) || ResetActivity(ActivitySeedHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.Seed }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.BattleAction, CombatAction) || ResetActivity(CombatAction))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.BattleAction }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.BattleAction, GloriousBattle) || ResetActivity(GloriousBattle))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.BattleAction }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.InviteFriend, InviteFriendHome) || ResetActivity(InviteFriendHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.InviteFriend }, OnLoadActivityReceived);
            }
            if (RefreshActivityObject((int)ActivityModule.GameTeam, GameTeamHome) || ResetActivity(GameTeamHome))
            {
                yield return SendLoadActivityData(MsgModule.MsgModuleGame, MsgGameComponent.MsgId.MsgGameComponentCS_Component_Load, new MsgGame_Load_Activity_CS { uiModuleID = (uint)ActivityModule.GameTeam }, OnLoadActivityReceived);
            }
            if (ActivityUtils.DayDiff(mDropItemLastDateTime, System.DateTime.Now) > 0)
            {
                yield return SendLoadDropItemInCenter();
            }

            var head = GameUi.Instance.GetPanel<PageHead>();
            if (head != null)
            {
                head.RefreshActivity();
            }
            var home = GameUi.Instance.GetPanel<PageHome>();
            if (home != null)
            {
                home.RefreshActivity();
            }
        }

        private delegate void NetConnectHandler(bool result, string error);
        private delegate void NetErrorHandler(string error, int ErrorCode);
        private delegate void NetMsgHandler(ResultCode resultCode, byte[] data);
    }
}
