/*
 * Holds the client-side state of a challenge-copy activity: its main settings row and level rows
 * from the tables, the player's per-level progress from the server, and the checks for starting a
 * fight. It runs in one of two modes. Init loads a single group into MainData and Datas.
 * InitChallenges loads every open main row into MainDataList and their levels into DatasDic, after
 * which setting CopyName picks one group and points MainData and Datas at it. Server progress
 * arrives through OnLoadData, OnLoadDatas and SetDataFromServerPush, and ChallengeLevel either
 * enters team formation or sends a sweep request whose reply OnAutoChallenged stores and checks
 * against the HasGundam and HasPilot ownership snapshots.
 */
using System.Collections.Generic;
using ProtoMsg;
using System;
using System.Linq;
using HotFix_Project.Manager;


namespace HotFix_Project.Activity
{


    /// <summary>
    /// Table rows are picked by comparing them with the ModuleId, ActivityId and GroupId held by
    /// the base class.
    /// </summary>
    public class ActivityChallengeCommon : BaseActivityFunction
    {
        /// <summary>
        /// Main row of the selected group; it stays null until InitMainData finds a match or
        /// CopyName selects one. When it is null, InTime returns true, Rule returns empty and
        /// InitVit returns 0, while VigourPropId throws.
        /// </summary>
        public TableActivityChallengeMain.tData MainData;
        /// <summary>
        /// Levels of the selected group. In multi-group mode CopyName makes this the same list
        /// object as a DatasDic entry, so progress written through either one is seen by both.
        /// </summary>
        public List<ActivityChallengeCommonData> Datas=new List<ActivityChallengeCommonData>();
        /// <summary>
        /// Level entries per group id, filled only by InitChallengeDatas and only for groups that
        /// have a row in MainDataList.
        /// </summary>
        public Dictionary<int, List<ActivityChallengeCommonData>> DatasDic = new Dictionary<int, List<ActivityChallengeCommonData>>();
        /// <summary>
        /// Open main rows in multi-group mode; entries line up by index with SubCopys because both
        /// are added in the same step.
        /// </summary>
        public List<TableActivityChallengeMain.tData> MainDataList=new List<TableActivityChallengeMain.tData>();
        /// <summary>
        /// Reward item id mapped to whether the player owned the related gundam when the snapshot
        /// was last taken; CheckRewards compares against it.
        /// </summary>
        public Dictionary<int, bool> HasGundam = new Dictionary<int, bool>();
        /// <summary>
        /// The same snapshot for pilot reward items.
        /// </summary>
        public Dictionary<int, bool> HasPilot=new Dictionary<int, bool>();
        /// <summary>
        /// Each entry is the gundam's Info plus the five-character suffix _NAME, which CopyName and
        /// GetCopyBonusCount strip off again.
        /// </summary>
        public List<string> SubCopys = new List<string>();     //子复制所需机体

        // 体力
        public int Vigour;
        /// <summary>
        /// Item id that pays for a level whose row has no ItemID; throws instead of returning a
        /// default when no main row was found.
        /// </summary>
        public int VigourPropId
        {
            get
            {
                if (MainData == null)
                    throw new System.Exception(string.Format("ActivityPVE表中没有找到moduleId:{0} activityId{1}对应的Main数据", ModuleId, ActivityId));
                else
                    return MainData.PropID;
            }
        }
        // 购买关卡消耗
        public int InitVit { get { return MainData == null ? 0 : MainData.InitVit; } }


        /// <summary>
        /// Passed unchanged as the last argument when ChallengeLevel enters the team-formation
        /// state.
        /// </summary>
        private int TEAM_G1 = 1;

        // 自动扫荡的奖励数据
        public Dictionary<int, List<MsgGame_Reward>> AutoChallengedRewards = new Dictionary<int, List<MsgGame_Reward>>();


        /// <summary>
        /// Single-group setup: the main row and the level list are both looked up with the ids
        /// given to base.Init, so that call comes first.
        /// </summary>
        public override void Init(int moduleId, int activityId, int groupId = 0)
        {
            base.Init(moduleId, activityId, groupId);
            InitMainData();
            InitChallengeData();
        }

        /// <summary>
        /// Multi-group setup with group 0. InitMainDatas must run before InitChallengeDatas,
        /// because the latter keeps only levels whose group has a row in MainDataList. No group is
        /// selected until CopyName is set.
        /// </summary>
        public void InitChallenges(int moduleId,int activityId)
        {
            base.Init(moduleId, activityId, 0);
            InitMainDatas();
            InitChallengeDatas();
        }

        /// <summary>
        /// Takes the first row, in table enumeration order, that matches activity, module and
        /// group; MainData is left as it was if nothing matches or the table is null.
        /// </summary>
        private void InitMainData()
        {
            TableActivityChallengeMain table = Manager.Hf_ActivityManager.Instance.Tables.ChallengeTables.TableChallengeMain;
            if (table != null)
            {
                foreach (KeyValuePair<int, TableActivityChallengeMain.tData> pair in table.mData)
                {
                    var val = pair.Value;
                    if (val.ActivityID == ActivityId && val.ModuleID == ModuleId && val.GroupID == GroupId)
                    {
                        MainData = val;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects every main row of this activity and module that is open now, whatever its
        /// group.
        /// </summary>
        private void InitMainDatas()
        {
            MainDataList.Clear();
            SubCopys.Clear();
            TableActivityChallengeMain table = Manager.Hf_ActivityManager.Instance.Tables.ChallengeTables.TableChallengeMain;
            if (table != null)
            {
                foreach (KeyValuePair<int, TableActivityChallengeMain.tData> pair in table.mData)
                {
                    var val = pair.Value;
                    if (val.ActivityID == ActivityId && val.ModuleID == ModuleId)
                    {
                        long nowTime = PlayerManager.Instance.CurServerSecond;

                        long st = Utils.GetDateServerSecond(val.StartTime);
                        long et = Utils.GetDateServerSecond(val.EndTime);

                        // The window excludes the start second and includes the end second: for
                        // start 100 and end 200, now 100 is out and now 200 is in.
                        if (nowTime > st && nowTime <= et)  //时间内可以开启
                        {
                            MainDataList.Add(val);

                            // GundamID holds a prop id, so it is converted to a gundam id before
                            // the gundam's Info name is looked up.
                            int id = (int)ItemManager.Instance.PropId2GundamId((uint)val.GundamID);
                            SubCopys.Add(TableManager.GetGundam(id,0).Info+"_NAME");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds Datas for the current group. A level with both times set is kept only inside
        /// its window, and a level missing either time is always kept. HasGundam and HasPilot are
        /// not cleared here, so ids already present keep their earlier value.
        /// </summary>
        public void InitChallengeData()
        {
            var itor = Manager.Hf_ActivityManager.Instance.Tables.ChallengeTables.TableChallengeData.mData.GetEnumerator();
            long nowTime = PlayerManager.Instance.CurServerSecond;

            Datas.Clear();
            while (itor.MoveNext())
            {
                var val = itor.Current.Value;
                if (val.ModuleID == ModuleId && val.ActivityID == ActivityId && GroupId == val.GroupID)
                {
                    bool inTime = true;
                    if (!string.IsNullOrEmpty(val.StartTime) && !string.IsNullOrEmpty(val.EndTime))
                    {
                        long st = Utils.GetDateServerSecond(val.StartTime);
                        long et = Utils.GetDateServerSecond(val.EndTime);
                        inTime = nowTime > st && nowTime <= et;
                    }
                    if (inTime)
                    {
                        ActivityChallengeCommonData data = new ActivityChallengeCommonData
                        {
                            Data = val,
                            FType = ActivityFunctionType.Challenge,
                            GroupId = val.GroupID
                        };
                        // RewardShow is a '|'-separated list whose entries start with the item id
                        // before any '#'; for '101#1|205#3' the ids checked are 101 and 205.
                        string[] viewItems = data.Data.RewardShow.Split('|');
                        for(int i=0;i<viewItems.Length;i++)
                        {
                            string[] values = viewItems[i].Split('#');
                            var item = TableManager.GetItem(uint.Parse(values[0]));
                            int id = int.Parse(values[0]);
                            // Only gundam and pilot rewards are tracked; other item types are
                            // skipped.
                            if (item.type == (int)ItemSort.GUNDAM)
                            {
                                // HasGundam and HasPilot keep the first ownership state seen per
                                // reward item, so a later acquisition can be detected as a change.
                                if (!HasGundam.Keys.ToList().Exists(delegate (int g) { return g == id; }))
                                {
                                    HasGundam.Add(id, PlayerManager.Instance.ExistGundam(item.RelationID));
                                }
                            }else if (item.type == (int)ItemSort.PILOT)
                            {
                                if (!HasPilot.Keys.ToList().Exists(delegate(int g) { return g == id; }))
                                {
                                    HasPilot.Add(id, PilotManager.Instance.ExistPilot(item.RelationID));
                                }
                            }
                        }
                        Datas.Add(data);
                       
                    }
                }
            }
        }
        /// <summary>
        /// Clears the ownership snapshot and takes it again from the rewards of the current Datas,
        /// so a later CheckRewards sees only changes made after this point.
        /// </summary>
        private void RefreshGundamAndPilot()
        {
            HasGundam.Clear();
            HasPilot.Clear();
            Datas.ForEach(delegate (ActivityChallengeCommonData item) {
                string[] viewItems = item.Data.RewardShow.Split('|');
                for (int i = 0; i < viewItems.Length; i++)
                {
                    string[] values = viewItems[i].Split('#');
                    int id = int.Parse(values[0]);
                    var table = TableManager.GetItem(uint.Parse(values[0]));
                    if (table.type == (int)ItemSort.GUNDAM)
                    {
                        if (!HasGundam.ContainsKey(id))
                        {
                            HasGundam.Add(id, PlayerManager.Instance.ExistGundam(table.RelationID));
                        }
                    }
                    else if (table.type == (int)ItemSort.PILOT)
                    {
                        if (!HasPilot.ContainsKey(id))
                        {
                            HasPilot.Add(id, PilotManager.Instance.ExistPilot(table.RelationID));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Groups level rows by GroupID; unlike InitChallengeData, it applies no per-level time
        /// window and takes no ownership snapshot.
        /// </summary>
        private void InitChallengeDatas()
        {
            var itor = Manager.Hf_ActivityManager.Instance.Tables.ChallengeTables.TableChallengeData.mData.GetEnumerator();

            DatasDic.Clear();
            while (itor.MoveNext())
            {
                var val = itor.Current.Value;
                // Find returns null when the level's group has no open main row, and the level is
                // then dropped.
                if (val.ModuleID == ModuleId && val.ActivityID == ActivityId && MainDataList.Find(delegate (TableActivityChallengeMain.tData item) { return item.GroupID == val.GroupID; }) != null)
                {
                    if (!DatasDic.ContainsKey(val.GroupID))
                        DatasDic.Add(val.GroupID, new List<ActivityChallengeCommonData>());
                    ActivityChallengeCommonData data = new ActivityChallengeCommonData
                    {
                        Data = val,
                        FType = ActivityFunctionType.Challenge,
                        GroupId = val.GroupID
                    };
                    DatasDic[val.GroupID].Add(data);
                }
            }
        }

        /// <summary>
        /// Selects one group in multi-group mode from a SubCopys entry. For example, 'Unit_NAME'
        /// loses its last five characters to become 'Unit', whose gundam CardId is matched against
        /// GundamID. GroupId and Datas then switch to that group. InitChallenges must have run
        /// first so that the row and the DatasDic entry exist.
        /// </summary>
        public string CopyName
        {
            set
            {
                string name = value.Substring(0, value.Length - 5);
                int gundam = TableManager.GetGundam(name).CardId;
                MainData = MainDataList.Find(delegate (TableActivityChallengeMain.tData item) { return item.GundamID == gundam; });
                GroupId = MainData.GroupID;
                Datas = DatasDic[GroupId];
            }
        }

        /// <summary>
        /// Returns the first main row of this module, in table enumeration order, that is open now,
        /// and switches ActivityId to it as a side effect; returns null when none is open. Here the
        /// end second is excluded, unlike InitMainDatas.
        /// </summary>
        public TableActivityChallengeMain.tData GetNextMainData()
        {
            TableActivityChallengeMain table = Manager.Hf_ActivityManager.Instance.Tables.ChallengeTables.TableChallengeMain;
            if (table != null)
            {
                foreach (KeyValuePair<int, TableActivityChallengeMain.tData> pair in table.mData)
                {
                    var val = pair.Value;
                    long nowTime = PlayerManager.Instance.CurServerSecond;
                    if (val.ModuleID == ModuleId)
                    {
                        long st = Utils.GetDateServerSecond(val.StartTime);
                        long et = Utils.GetDateServerSecond(val.EndTime);
                        if (nowTime > st && nowTime < et)
                        {
                            ActivityId = val.ActivityID;
                            //GroupId 在之前赋值
                            return val;
                        }
                    }
                }
            }
            return null;
        }
     

        /// <summary>
        /// Counts the runs available across all levels of the group chosen by a SubCopys-style
        /// name; returns 0 when that group has no level list.
        /// </summary>
        public int GetCopyBonusCount(string name)
        {
            string gundamName = name.Substring(0, name.Length - 5);
            int gundam = TableManager.GetGundam(gundamName).CardId;
            int group = MainDataList.Find(delegate (TableActivityChallengeMain.tData item) { return item.GundamID == gundam; }).GroupID;
            if(DatasDic.ContainsKey(group))
            {
                int copyCount = 0;
                long nowTime = PlayerManager.Instance.CurServerSecond;
                DatasDic[group].ForEach(delegate (ActivityChallengeCommonData item) {
                    string[] costInfo = item.Data.ItemID.Split('#');
                    // Example: holding 7 tickets at 3 per run adds 2 runs; integer division drops
                    // the remainder. A set ItemID field must be "id#cost", and a cost of zero
                    // throws.
                    if (!string.IsNullOrEmpty(item.Data.ItemID))
                        copyCount += (int)ItemManager.Instance.GetItemCount(int.Parse(costInfo[0])) / int.Parse(costInfo[1]);
                    // A nonzero free count from the server is added as it is; otherwise one run is
                    // added once the free cooldown has passed.
                    if (item.FreeCount != 0)
                        copyCount += (int)item.FreeCount;
                    else
                    {
                        var mainData = MainDataList.Find(delegate (TableActivityChallengeMain.tData main) { return main.GroupID == group; });
                        if(mainData!=null&&item.CopyFreeStartTime>0)
                        {
                            // Example: a start at second 1000 with FreeTime 600 adds a run from
                            // second 1600 on; a start of 0 adds nothing.
                            if (nowTime >= item.CopyFreeStartTime + mainData.FreeTime)
                                copyCount += 1;
                        }
                    }
                });
                return copyCount;
            }
            return 0;
        }



        /// <summary>
        /// Applies a progress push. For the current group it sets Vigour and updates the matching
        /// levels in Datas. For another group, and only while DatasDic has entries, it updates the
        /// DatasDic list named by the groupId argument and leaves Vigour alone. Refresh runs after
        /// an update.
        /// </summary>
        public override void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
            var push = GameNet.Deserialize<MsgGame_Update_Copy_PUSH>(data);
            if (push == null)
                return;
            if (push.oCopy.uiGroupID == GroupId)
            {
                Vigour = (int)push.oCopy.uiVigour;

                push.oCopy.vecLevel.ForEach(delegate (MsgGame_Copy_Level val)
                {
                    // Levels are matched by level id, and ids with no matching level are skipped.
                    ActivityChallengeCommonData item = Datas.Find(delegate (ActivityChallengeCommonData l) { return l.Data.Level == val.uiID; });
                    if (item != null)
                    {
                        item.Passed = val.bPassed;
                        item.ChangedCount = (int)val.uiCount;
                        item.FreeCount = val.uiFreeCount;
                        item.CopyFreeStartTime = val.llStart;
                    }
                });

                Refresh();
            }
            else
            {
                if (DatasDic.Count > 0)
                {
                    push.oCopy.vecLevel.ForEach(delegate (MsgGame_Copy_Level val)
                    {
                        ActivityChallengeCommonData item = DatasDic[groupId].Find(delegate (ActivityChallengeCommonData l) { return l.Data.Level == val.uiID; });
                        if (item != null)
                        {
                            item.Passed = val.bPassed;
                            item.ChangedCount = (int)val.uiCount;
                            item.FreeCount = val.uiFreeCount;
                            item.CopyFreeStartTime = val.llStart;
                        }
                    });
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Starts a fight on a level of Datas once the main row and the level are both inside their
        /// time windows and the cost can be paid. By default the cost is the level's Energy_Spend
        /// paid from Vigour; when ItemID is set as 'id#cost', the cost is paid from the held count
        /// of that item.
        /// </summary>
        public void ChallengeLevel(int levelId, bool autoFight = false, int autoFightTimes = 1, bool isFree = false, Action action = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                return;
            }
           
            var level = Datas.Find(delegate (ActivityChallengeCommonData l) { return l.Data.Level == levelId; });
            if (level == null)
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                return;
            }

            if (!string.IsNullOrEmpty(level.Data.StartTime) && !string.IsNullOrEmpty(level.Data.EndTime))
            {
                long st = Utils.GetDateServerSecond(level.Data.StartTime);
                long et = Utils.GetDateServerSecond(level.Data.EndTime);
                long nowTime = PlayerManager.Instance.CurServerSecond;
                if (nowTime <= st || nowTime>et)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                    return;
                }
            }

            int totalVit = Vigour;
            int vitCost = level.Data.Energy_Spend;
            int propId = VigourPropId;
            bool useItem = false;
            if(!string.IsNullOrEmpty(level.Data.ItemID))
            {
                string[] itm = level.Data.ItemID.Split('#');
                propId = int.Parse(itm[0]);
                totalVit = (int)ItemManager.Instance.GetItemCount(propId);
                vitCost = int.Parse(itm[1]);
                useItem = true;
            }

            // A manual fight needs one cost; a sweep needs the cost times autoFightTimes, so 10
            // per run and 3 runs need 30. A free sweep skips this check, but a free manual fight
            // does not.
            if (!autoFight && totalVit < vitCost)
                PageFlashTip.ShowFlashTip(TEXT.Activity_Challenge_Vigour_Unenough, false);
            else if (autoFight && !isFree && totalVit < vitCost*autoFightTimes)
            {
                if (useItem)
                    PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH,TEXT.Get("PROP_NAME_" + propId)), false);
                else
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Challenge_Vigour_Unenough, false);
            }
            else
            {
                // A manual fight clears all states and enters team formation for this level. A
                // sweep asks the server to clear the level autoFightTimes times and passes the
                // reply to OnAutoChallenged.
                Action detailTipAction = () =>
                {

                    if (!autoFight)
                    {
                        var activityId = level.Data.ActivityID;
                        //进入编队
                        var grade = level.Data.Grade;
                        uint moduleId = (uint)level.Data.ModuleID;
                        int groupId = GroupId;


                        GameUi.Instance.SetBlackMask(true);
                        GameCore.Instance.PopALLState(false);
                        GameCore.Instance.SetState(eGameState.ActCopyTeaming, level.Data.ModuleID, level.Data.ActivityID, level.Data.GroupID, level.Data.Grade, level.Data.Level, TEAM_G1);
                    }
                    else
                    {
                        // 请求服务器
                        MsgGame_Attack_Copy_CS msg = new MsgGame_Attack_Copy_CS
                        {
                            uiID = (uint)levelId,
                            uiCount = (uint)autoFightTimes,
                            bWin = true
                        };
                        ActivityUtils.Request(msg, (int)MsgDefine.MsgGame_Attack_Copy_CS, ModuleId, ActivityId, GroupId, action, OnAutoChallenged);
                    }
                };
                // Takes the ownership snapshot again before the fight, so rewards from this fight
                // can be told apart.
                RefreshGundamAndPilot();
                if(isFree)
                    detailTipAction.Invoke();
                else
                {
                    // The spend tip shows the total cost with a confirmation text and is given
                    // detailTipAction to run.
                    ItemManager.Instance.UseItemSpendTip(new List<Item>() { new Item() { uiId = (uint)propId, uiCount = (uint)(autoFight ? vitCost * autoFightTimes : vitCost) } }, TEXT.Activity_Challenge_Confirm, detailTipAction);
                }
            }
        }

        /// <summary>
        /// Stores sweep rewards for display. First-clear rewards go alone under key 1; otherwise
        /// each run's rewards go under its run number and are checked for newly owned units.
        /// </summary>
        private void OnAutoChallenged(byte[] bytes)
        {
            MsgGame_Attack_Copy_SC msg = GameNet.Deserialize<MsgGame_Attack_Copy_SC>(bytes);
            if (msg != null)
            {
                AutoChallengedRewards.Clear();
                if (msg.vecFirstReward.Count > 0)
                    AutoChallengedRewards.Add(1, msg.vecFirstReward);
                else
                {
                    msg.vecCurReward.ForEach(delegate (MsgGame_Copy_Reward val)
                    {
                        // 多次扫荡奖励
                        AutoChallengedRewards.Add((int)val.uiTimes, val.vecReward);
                        CheckRewards(val.vecReward);
                    });
                }
                Refresh();
            }
        }

        /// <summary>
        /// Opens a share page for each gundam or pilot reward whose ownership now differs from the
        /// snapshot, then updates the snapshot so the same item does not open a page twice. Items
        /// missing from the snapshot are ignored.
        /// </summary>
        private void CheckRewards(List<MsgGame_Reward> vecReward)
        {
            vecReward.ForEach(delegate (MsgGame_Reward item) {
                var data = TableManager.GetItem(item.uiID);
                if (data.type==(int)ItemSort.GUNDAM)
                {
                    if(HasGundam.Keys.ToList().Exists(delegate (int val) { return val == (int)item.uiID; }))
                    {
                        if (PlayerManager.Instance.ExistGundam(data.RelationID) != HasGundam[(int)item.uiID])
                        {
                            var page = GameUi.Instance.CreatePanel<PageShareMS>(null);
                            page.SetGundam(data.RelationID);
                            page.CanShare = ShareUtil.EnabelShare;
                            HasGundam[(int)item.uiID] = PlayerManager.Instance.ExistGundam(data.RelationID);
                        }
                        
                        
                    }
  
                }else if(data.type==(int)ItemSort.PILOT)
                {
                    if (HasPilot.Keys.ToList().Exists(delegate (int val) { return val == (int)item.uiID; }))
                    {
                        if (PilotManager.Instance.ExistPilot(data.RelationID) != HasPilot[(int)item.uiID])
                        {
                            var page = GameUi.Instance.CreatePanel<PageSharePilot>(item.uiID);
                            page.SetPilot(data.RelationID);
                            page.CanShare = ShareUtil.EnabelShare;
                            HasPilot[(int)item.uiID] = PilotManager.Instance.ExistPilot(data.RelationID);
                        }
                    }
                    
                }
            });
        }
        /// <summary>
        /// True when there is no main row or when either of its times is unset; otherwise the
        /// server time must lie strictly between start and end.
        /// </summary>
        internal bool InTime()
        {
            if (MainData == null)
                return true;
            if (!string.IsNullOrEmpty(MainData.StartTime) && !string.IsNullOrEmpty(MainData.EndTime))
            {
                System.DateTime start = ActivityUtils.ParseTime(MainData.StartTime);
                System.DateTime end = ActivityUtils.ParseTime(MainData.EndTime);
                System.DateTime serverTime = ActivityUtils.GetServerTime();

                return (serverTime > start && serverTime < end);
            }
            return true;
        }

        /// <summary>
        /// Highest Grade among passed levels, or 0 when none is passed; Max throws when Datas is
        /// empty.
        /// </summary>
        public int MaxPassChallenge
        {
            get { return Datas.Max(l => { if (l.Passed) return l.Data.Grade; else return 0; }); }
        }

        public ActivityChallengeCommonData GetChallengeDataByGrade(int grade)
        {
            return Datas.Find(delegate (ActivityChallengeCommonData l) { return l.Data.Grade == grade; });
        }

        public string Rule { get {
            if (MainData != null)
                return MainData.Des;
            return "";
        } }

        /// <summary>
        /// Returns the first level in Datas order that is not passed and either has no previous
        /// level or has a passed previous level; returns null when every level is passed or
        /// blocked.
        /// </summary>
        public ActivityChallengeCommonData CanChallengeLevel()
        {
            ActivityChallengeCommonData canChallengeLevel = null;
            for (int i = 0; i < Datas.Count; ++i)
            {
                ActivityChallengeCommonData child = Datas[i];
                if (child.Data.PrevLevel > 0)
                {
                    ActivityChallengeCommonData prevLevel = Datas.Find(p => p.Data.Level == child.Data.PrevLevel);
                    if (prevLevel.Passed && !child.Passed)
                    {
                        canChallengeLevel = child;
                        break;
                    }
                }
                else
                {
                    if (child.Passed == false)
                    {
                        canChallengeLevel = child;
                        break;
                    }
                }
            }
            return canChallengeLevel;
        }

        /// <summary>
        /// Loads progress for the current group only, including Vigour; copies for other groups are
        /// ignored.
        /// </summary>
        internal void OnLoadData(List<MsgGame_Copy> vecCopy)
        {
            vecCopy.ForEach(delegate (MsgGame_Copy val) {
                if (val.uiGroupID == GroupId)
                {
                    Vigour = (int)val.uiVigour;
                    val.vecLevel.ForEach(delegate (MsgGame_Copy_Level msg)
                    {
                        ActivityChallengeCommonData data = Datas.Find(delegate (ActivityChallengeCommonData l) { return l.Data.Level == msg.uiID; });
                        if (data != null)
                        {
                            data.ChangedCount = (int)msg.uiCount;
                            data.Passed = msg.bPassed;
                            data.FreeCount = msg.uiFreeCount;
                            data.CopyFreeStartTime = msg.llStart;
                        }
                    });
                }
            });
        }
        /// <summary>
        /// Loads progress into every group found in DatasDic; groups that InitChallengeDatas did
        /// not load are skipped, and Vigour is not set.
        /// </summary>
        internal void OnLoadDatas(List<MsgGame_Copy> vecCopy)
        {
            vecCopy.ForEach(delegate (MsgGame_Copy val) {
                val.vecLevel.ForEach(delegate (MsgGame_Copy_Level msg)
                {
                    if (DatasDic.ContainsKey((int)val.uiGroupID))
                    {
                        ActivityChallengeCommonData data = DatasDic[(int)val.uiGroupID].Find(delegate (ActivityChallengeCommonData l) { return l.Data.Level == msg.uiID; });
                        if (data != null)
                        {
                            data.ChangedCount = (int)msg.uiCount;
                            data.Passed = msg.bPassed;
                            data.FreeCount = msg.uiFreeCount;
                            data.CopyFreeStartTime = msg.llStart;
                        }
                    }
                });
            });
        }
        /// <summary>
        /// Clears pass state only in this object; counts, free times and Vigour are kept.
        /// </summary>
        public void Reset()
        {
            Datas.ForEach(c =>
            {
                c.Passed = false;
                c.IsFirstPass = true; // 重置需要显示首次通关奖励
            });
        }

        /// <summary>
        /// Reports no bonus for this function; GetCopyBonusCount is the separate per-group count.
        /// </summary>
        public override int GetBonusCount()
        {
            return 0;
        }
    }
}
