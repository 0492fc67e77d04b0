/*
 * Tracks a lottery activity. The main row and prize rows come from the lottery tables, and server
 * data sets the draw count, the free draws and which prizes have been gained. One Init overload
 * takes a fixed group; the other picks, from a candidate list, the group whose main row is
 * currently active, then loads prize rows for it. Draws go out through ActivityUtils.Request and
 * the response's rewards reach the caller's action. Loads and matching pushes call Refresh
 * afterwards.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    public class ActivityLotteryCommonData : BaseActivityFunctionData
    {
        public TableActivityConfigs.TableActivityLotteryData.tData Data;
        /// <summary>
        /// Set when the server reports a nonzero count for this prize's Index; cleared only by
        /// Reset.
        /// </summary>
        public bool Gained = false;
    }
    public class ActivityLotteryCommon : BaseActivityFunction
    {
        public TableActivityConfigs.TableActivityLotteryMain.tData MainData;
        public List<ActivityLotteryCommonData> Datas = new List<ActivityLotteryCommonData>();
        /// <summary>
        /// FreeCount and LotteryCount are taken directly from the server's uiFreeCount and uiCount.
        /// </summary>
        public int FreeCount = 0;
        public int LotteryCount;
        public override void Init(int moduleId, int activityId, int groupId = 0)
        {
            base.Init(moduleId, activityId, groupId);
            InitMainData();
            InitLotteryData();
        }
        /// <summary>
        /// Takes the first main row in table order that matches module and activity, has a group in
        /// groups, and has now after StartTime and not after EndTime. Start is therefore exclusive
        /// and end inclusive: now equal to EndTime still qualifies. Only that match calls
        /// base.Init. If nothing matches, MainData and the ids stay as they were, and
        /// InitLotteryData filters on them.
        /// </summary>
        public void Init(int module, int activityId, List<int> groups)
        {
            var activityData = Hf_ActivityManager.Instance.Tables.LotteryTables.TableLotteryMain;
            long now = PlayerManager.Instance.CurServerSecond;

            if (activityData != null)
            {
                foreach (var item in activityData.mData)
                {
                    var data = item.Value;
                    if (data.ActivityID == activityId
                        && data.ModuleID == module
                        && groups.IndexOf(data.GroupID)>-1)
                    {
                        long startDate = Utils.GetDateServerSecond(data.StartTime);
                        long endDate = Utils.GetDateServerSecond(data.EndTime);
                        if (now > startDate && !(now > endDate))
                        {
                            MainData = data;
                            base.Init(module, activityId, data.GroupID);
                            break;
                        }
                    }
                }
            }

            InitLotteryData();
        }
        private void InitMainData()
        {
            var tableLotteryMain = Hf_ActivityManager.Instance.Tables.LotteryTables.TableLotteryMain;
            if (tableLotteryMain != null)
            {
                foreach (var item in tableLotteryMain.mData)
                {
                    var main = item.Value;
                    if (main.ActivityID == this.ActivityId && main.ModuleID == this.ModuleId && main.GroupID == this.GroupId)
                    {
                        MainData = main;
                        break;
                    }
                }

            }
        }
        /// <summary>
        /// Appends, so each Init call adds the rows again; prizes are matched to server rewards
        /// later by Data.Index.
        /// </summary>
        private void InitLotteryData()
        {
            foreach (var item in Hf_ActivityManager.Instance.Tables.LotteryTables.TableLotteryData.mData)
            {
                var data = item.Value;
                if (data.ModuleID == this.ModuleId && data.ActivityID == this.ActivityId && this.GroupId == data.GroupID)
                {
                    var lottery = new ActivityLotteryCommonData { Data = data, FType = ActivityFunctionType.Sign, GroupId = data.GroupID };
                    Datas.Add(lottery);
                }
            }
        }
        /// <summary>
        /// Ignores pushes for other groups. When bClearReward is set, all Gained flags are wiped,
        /// and this handler reads no prize list from the push, so the cleared state shows until the
        /// next load.
        /// </summary>
        public override void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
            var msg = GameNet.Deserialize<MsgGame_Update_Lottery_PUSH>(data);
            if (msg == null || msg.oLottery.uiGroupID != GroupId)
                return;
            // Clearing happens before counts are set.
            if (msg.bClearReward)
            {
                Reset();
            }
            FreeCount = (int)msg.oLottery.uiFreeCount;
            LotteryCount = (int)msg.oLottery.uiCount;
            if (msg.oLottery.uiGroupID == GroupId)
            {
                Refresh();
            }
        }
        /// <summary>
        /// Sends the draw count. The response handler runs ActivityUtils.CheckRewards on every
        /// response. It calls action only when action is set and at least one reward came back,
        /// converting each reward to an Item with the same id and count.
        /// </summary>
        public void Lottery(int lotteryCount, Action<List<Item>> action = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                MsgGame_Drag_Lottery_CS cs = new MsgGame_Drag_Lottery_CS()
                {
                    uiCount = (uint)lotteryCount,
                };

                ActivityUtils.Request(cs, (int)MsgGameComponent.MsgId.MsgId_Drag_Lottery, ModuleId, ActivityId, GroupId,
                     null, (bytes) =>
                     {
                         var dragLottery = GameNet.Deserialize<MsgGame_Drag_Lottery_SC>(bytes);
                         ActivityUtils.CheckRewards(dragLottery.vecReward);
                         if (action != null && dragLottery.vecReward.Count > 0)
                             action(dragLottery.vecReward.ConvertAll(obj => new Item { uiId = obj.uiID, uiCount = obj.uiCount }));
                     }, null);
            }
        }

        private void OnLottery(byte[] bytes)
        {
            var dragLottery = GameNet.Deserialize<MsgGame_Drag_Lottery_SC>(bytes);
        }


        internal void OnLoadData(List<MsgGame_Lottery> vecLottery)
        {
            vecLottery.ForEach(val =>
            {
                if (val.uiGroupID == GroupId)
                {
                    OnLoadData(val);
                }
               
            });
        }

        /// <summary>
        /// Marks prizes as gained but never unmarks them, so a load keeps flags set earlier.
        /// Rewards with uiCount 0 or with no matching Index are skipped.
        /// </summary>
        private void OnLoadData(MsgGame_Lottery lottery)
        {
            LotteryCount = (int)lottery.uiCount;
            FreeCount = (int)lottery.uiFreeCount;
            lottery.vecReward.ForEach(val =>
            {
                var data = Datas.Find(l => l.Data.Index == val.uiID);
                if (data != null && val.uiCount != 0)
                {
                    data.Gained = true;
                }

            });
            Refresh();
        }
        public void Reset()
        {
            Datas.ForEach(val => val.Gained = false);
        }

        /// <summary>
        /// Always 0 for this activity type.
        /// </summary>
        public override int GetBonusCount()
        {
            return 0;
        }
        /// <summary>
        /// Treats a missing MainData or either empty time string as open; otherwise both boundary
        /// instants are excluded.
        /// </summary>
        internal bool InTime()
        {
            if (MainData == null)
                return true;
            if (!string.IsNullOrEmpty(MainData.StartTime) && !string.IsNullOrEmpty(MainData.EndTime))
            {

                DateTime startTime = ActivityUtils.ParseTime(MainData.StartTime);
                DateTime endTime = ActivityUtils.ParseTime(MainData.EndTime);
                DateTime serverTime = ActivityUtils.GetServerTime();
                return serverTime > startTime && serverTime < endTime;
            }
            else
                return true;
        }
    }
}
