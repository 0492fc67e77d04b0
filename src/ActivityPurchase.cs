/*
 * Holds a group of paid packs. Each pack row from the purchase table gets a reward list built once
 * at load, a bought count from the server, and SoldOut and InTime checks. Server loads and pushes
 * match goods to packs by recharge id. Buy checks the group's main window and then starts a
 * real-money purchase of the given recharge id. The bought count changes only when the server
 * later reports it.
 */
using HotFix_Project.Manager;
using ProtoMsg;
using System.Collections.Generic;
using System;

namespace HotFix_Project.Activity
{
    public class ActivityPurchaseCommonData : BaseActivityFunctionData
    {
        public TableActivityPurchaseData.tData Data;
        /// <summary>
        /// Times this pack has been bought, as the server reports it.
        /// </summary>
        public uint GainedCount;
        public List<Item> Rewards = new List<Item>();

        /// <summary>
        /// Parses Data.Reward as '|'-separated entries of the form id#count. For the ingot entry,
        /// the recharge's AmountWithoutGift is added, so an ingot count of 100 with
        /// AmountWithoutGift 60 becomes 160. If there is no ingot entry but AmountWithoutGift is
        /// positive, an ingot item of that amount is appended. An empty Reward string returns
        /// early, so Rewards stays empty and that appending step is skipped.
        /// </summary>
        public void InitRewards()
        {
            if (Rewards.Count > 0)
                Rewards.Clear();
            if (string.IsNullOrEmpty(Data.Reward))
                return;
            var rewardList = Data.Reward.Split('|');
            TableRecharge.tData rechargeData = TableManager.GetRechargeData(Data.RechargeID);

            Item reward = null;
            for (int i = 0; i < rewardList.Length; i++)
            {
                var rewards = ActivityUtils.Split(rewardList[i], '#');
                if (rewards[0] == (long)AwardType.Ingot)
                {
                    reward = new Item() { uiId = (uint)rewards[0],
                        uiCount = (uint)(rewards[1] + (rechargeData == null ? 0 : rechargeData.AmountWithoutGift))
                    };
                }
                else
                {
                    reward = new Item() { uiId = (uint)rewards[0], uiCount = (uint)rewards[1] };
                }
                Rewards.Add(reward);
            }

            if (rechargeData != null && rechargeData.AmountWithoutGift > 0)
            {
                var ingot = Rewards.Find(val => val.uiId == (uint)AwardType.Ingot);
                if (ingot == null)
                {
                    Rewards.Add(new Item() { uiId = (uint)AwardType.Ingot, uiCount = (uint)rechargeData.AmountWithoutGift });
                }
            }
        }

        public bool SoldOut
        {
            get
            {
                // A limit of 0 means unlimited. Otherwise the pack is sold out once GainedCount
                // reaches the limit; for example, a limit of 3 with a count of 3 is sold out.
                if (Data.Limit == 0)
                    return false;
                return GainedCount >= Data.Limit;
            }
        }

        public bool InTime
        {
            get
            {
                // Pack-level window, separate from the group's InTime method. Without both times
                // the pack is always in time.
                if (!string.IsNullOrEmpty(Data.StartTime)
                    && !string.IsNullOrEmpty(Data.EndTime))
                {
                    var start = ActivityUtils.ParseTime(Data.StartTime);
                    var end = ActivityUtils.ParseTime(Data.EndTime);
                    return ActivityUtils.InBetween(start, end, ActivityUtils.GetServerTime());
                }
                return true;
            }
        }
    }

    public class ActivityPurchaseCommon : BaseActivityFunction
    {
        public TableActivityPurchaseMain.tData MainData;
        public List<ActivityPurchaseCommonData> Datas = new List<ActivityPurchaseCommonData>();

        public override void Init(int module, int activityId, int group = 0)
        {
            base.Init(module, activityId, group);
            InitData();
            InitMain();
        }

        private void InitData()
        {
            var purTables = Hf_ActivityManager.Instance.Tables.PurchaseTables;
            TableActivityPurchaseData table = purTables.mTablePurchaseGift;

            // Matching rows are appended to Datas without clearing it first.
            foreach (var item in table.mData)
            {
                var val = item.Value;
                if (val.ModuleID == ModuleId && val.ActivityID == ActivityId
                    && GroupId == val.GroupID)
                {
                    var data = new ActivityPurchaseCommonData();
                    data.Data = val;
                    data.FType = ActivityFunctionType.Purchase;
                    data.GroupId = val.GroupID;
                    data.InitRewards();
                    Datas.Add(data);
                }
            }
        }

        private void InitMain()
        {
            var purTables = Hf_ActivityManager.Instance.Tables.PurchaseTables;
            TableActivityPurchaseMain table = purTables.mTablePurchaseMain;
            if (table != null)
            {
                foreach (var item in table.mData)
                {
                    var val = item.Value;
                    if (val.ActivityID == ActivityId && val.ModuleID == ModuleId && val.GroupID == GroupId)
                    {
                        MainData = val;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// No Refresh here. An empty goods list sets every pack's count to zero; otherwise only the
        /// listed packs change and the rest keep their counts.
        /// </summary>
        public void OnLoadData(List<MsgGame_Purchase> msgs)
        {
            msgs.ForEach(msg =>
            {
                if (msg.uiGroupID == GroupId)
                {
                    if (msg.vecGoods.Count == 0)
                    {
                        Datas.ForEach(item => item.GainedCount = 0);
                    }
                    else
                    {
                        msg.vecGoods.ForEach(goods =>
                        {
                            // Goods ids are recharge ids, cast to int for the match.
                            var data = Datas.Find(v => v.Data.RechargeID == (int)goods.uiID);
                            if (data != null)
                                data.GainedCount = goods.uiCount;
                        });
                    }
                }   
            });
        }

        public override void SetDataFromServerPush(byte[] data, int groupId)
        {
            var sc = GameNet.Deserialize<MsgGame_Update_Purchase_PUSH>(data);
            if (sc == null) return;

            if (groupId == GroupId)
            {
                sc.oPurchase.vecGoods.ForEach(val =>
                {
                    var curData = Datas.Find(g => g.Data.RechargeID == (long)val.uiID);
                    if (curData != null)
                    {
                        curData.GainedCount = val.uiCount;
                    }
                });
            }

            // Runs for any push that deserializes, even one for another group.
            Refresh();
        }

        public void Buy(int rechargeId, Action callback = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);

                return;
            }
            ActivityUtils.BuyWithRmb(rechargeId, callback);
        }

        public void Reset()
        {
            Datas.ForEach(val => val.GainedCount = 0);
        }

        public void Sort()
        {
            // Packs still on sale come before sold-out ones, and each part is ordered by ascending
            // table ID.
            Datas.Sort((l, r) =>
            {
                if (l.SoldOut != r.SoldOut)
                {
                    return l.SoldOut ? 1 : -1;
                }
                return l.Data.ID - r.Data.ID;
            });
        }

        /// <summary>
        /// The bounds are strict. A missing main row or missing times means always open.
        /// </summary>
        internal bool InTime()
        {
            if (MainData == null)
                return true;
            if (!string.IsNullOrEmpty(MainData.StartTime)
                && !string.IsNullOrEmpty(MainData.EndTime))
            {
                var start = ActivityUtils.ParseTime(MainData.StartTime);
                var end = ActivityUtils.ParseTime(MainData.EndTime);
                var now = ActivityUtils.GetServerTime();
                return now > start && now < end;
            }
            return true;
        }
    }
}
