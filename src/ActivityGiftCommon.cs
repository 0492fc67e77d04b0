/*
 * Models a shop-style gift activity. During Init, goods rows, refresh prices, per-purchase price
 * steps and the main row are read from the gift tables for this module, activity and group, and
 * Init must run before any other member. Server state then fills in purchase counts and refresh
 * usage, either from a load snapshot or from pushes. ShowDatas holds the subset of Datas currently
 * on display and shares the same objects. Every purchase entry point checks InTime, resolves the
 * goods by GoodsID and runs a cost or exchange step through ActivityUtils, then ends in the
 * private request that sends the buy message and refreshes on success.
 */
using HotFix_Project.Manager;
using ProtoBuf;
using ProtoMsg;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TableActivityConfigs;
namespace HotFix_Project.Activity
{
    public class ActivityGiftCommon : BaseActivityFunction
    {
        public TableActivityGoodsMain.tData MainData;
        public List<ActivityGiftCommonData> Datas = new List<ActivityGiftCommonData>();
        /// <summary>
        /// Refresh cost rows for this group, sorted by Times ascending once InitRefreshData
        /// finishes; GetRefreshPrice relies on that order.
        /// </summary>
        public List<TableActivityGoodsRefreshPrice.tData> Prices = new List<TableActivityGoodsRefreshPrice.tData>();
        /// <summary>
        /// Purchase-count price steps. Unlike the other scans, InitChangePrices does not filter on
        /// GroupID, so GetChangePrice matches the group itself.
        /// </summary>
        public List<TableActivityGiftChangePrice.tData> ChangePrices = new List<TableActivityGiftChangePrice.tData>();
        /// <summary>
        /// Goods currently offered. Entries are the same objects held in Datas, so a GainedCount
        /// set through one list is visible through the other.
        /// </summary>
        public List<ActivityGiftCommonData> ShowDatas = new List<ActivityGiftCommonData>();
        /// <summary>
        /// FreeRefresh and LimitRefresh are refreshes already used, as reported by the server; the
        /// two Max fields are table allowances copied in InitMainData.
        /// </summary>
        public int FreeRefresh;
        public int LimitRefresh;
        public int MaxFreeRefresh;
        public int MaxLimitRefresh;

        /// <summary>
        /// Only InitMainData sets the Max allowances; the other three scans fill separate lists and
        /// do not read each other's results.
        /// </summary>
        public override void Init(int moduleId, int activityId, int groupId = 0)
        {
            base.Init(moduleId, activityId, groupId);
            InitGiftData();
            InitRefreshData();
            InitMainData();
            InitChangePrices();
        }
        private void InitChangePrices()
        {
            var tableGiftChangePrice = Hf_ActivityManager.Instance.Tables.GiftTables.mTableGiftsChangePrices;
            if (tableGiftChangePrice != null)
            {
                foreach (var item in tableGiftChangePrice.mData)
                {
                    var value = item.Value;
                    if (value.ActivityID == this.ActivityId && value.ModuleID == this.ModuleId)
                    {
                        ChangePrices.Add(value);
                    }
                }
            }
        }
        /// <summary>
        /// Price of the next purchase: the row whose PurchaseNum is GainedCount + 1 for this goods
        /// and group, else the last loaded row of this goods and group, else the base NewPrice.
        /// Example: with two bought, the row with PurchaseNum 3 is used.
        /// </summary>
        public int GetChangePrice(ActivityGiftCommonData gift)
        {
            var currentPriceData = ChangePrices.Find(val => val.PurchaseNum == gift.GainedCount + 1 && val.GroupID == gift.Data.GroupID && val.GoodsID == gift.Data.GoodsID);
            if (currentPriceData == null)
            {
                if (ChangePrices.Count > 0)
                {
                    // The fallback takes this goods' last row in table order.
                    currentPriceData = ChangePrices.FindLast(val => val.GroupID == gift.Data.GroupID && val.GoodsID == gift.Data.GoodsID);
                }
            }
            if (currentPriceData != null)
            {
                // Index 1 of the split price is returned. The same index is read from NewPrice
                // when no step row is found, including when ChangePrices is empty.
                var spend = ActivityUtils.Split(currentPriceData.Price, '#');
                return spend[1];
            }
            else
            {
                var spend = ActivityUtils.Split(gift.Data.NewPrice, '#');
                return spend[1];
            }
        }
        private void InitMainData()
        {
            var tableGiftMain = Hf_ActivityManager.Instance.Tables.GiftTables.mTableGiftsMain;
            if (tableGiftMain != null)
            {
                foreach (var item in tableGiftMain.mData)
                {
                    var main = item.Value;
                    if (main.ActivityID == this.ActivityId && main.ModuleID == this.ModuleId && main.GroupID == this.GroupId)
                    {
                        MainData = main;
                        MaxFreeRefresh = MainData.FreeRefresh;
                        MaxLimitRefresh = MainData.RefreshLimit;
                        break;
                    }
                }

            }
        }
        /// <summary>
        /// Each matching row becomes one entry, in table order; its GainedCount stays at its
        /// default until OnLoadData or a push sets it.
        /// </summary>
        private void InitGiftData()
        {
            foreach (var item in Hf_ActivityManager.Instance.Tables.GiftTables.mTableGiftData.mData)
            {
                var data = item.Value;
                if (data.ModuleID == this.ModuleId && data.ActivityID == this.ActivityId && this.GroupId == data.GroupID)
                {
                    var gift = new ActivityGiftCommonData { Data = data, FType = ActivityFunctionType.Gift, GroupId = data.GroupID };
                    Datas.Add(gift);
                }
            }
        }
        private void InitRefreshData()
        {
            var tableGiftRefreshPrice = Hf_ActivityManager.Instance.Tables.GiftTables.mTableGiftsRefreshPrice;
            if (tableGiftRefreshPrice != null)
            {
                foreach (var item in tableGiftRefreshPrice.mData)
                {
                    var price = item.Value;
                    if (price.ModuleID == this.ModuleId && price.ActivityID == this.ActivityId && this.GroupId == price.GroupID)
                    {
                        Prices.Add(price);
                    }
                }
                // Ascending by Times, e.g. rows with Times 3, 1, 2 become 1, 2, 3, so the last
                // element holds the highest Times.
                Prices.Sort((l, r) =>
                {
                    return l.Times - r.Times;
                });
            }
        }
        /// <summary>
        /// Outside the time window it only shows the finished tip. Otherwise it sends an empty
        /// refresh request for this group and passes onReceived through to ActivityUtils.Request.
        /// </summary>
        internal void RefreshGift(Action onReceived = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                ActivityUtils.Request(new MsgGame_Refresh_Market_CS(),
                (int)MsgGameComponent.MsgId.MsgId_Refresh_Market,
                ModuleId, ActivityId, GroupId, onReceived);
            }
        }
        /// <summary>
        /// Remaining refreshes are both allowances minus both used counts, e.g. MaxLimit 5 +
        /// MaxFree 1 − LimitRefresh 2 − FreeRefresh 1 = 3. The result goes negative if reported use
        /// exceeds the allowances.
        /// </summary>
        internal int GetRefreshTime()
        {
            return MaxLimitRefresh + MaxFreeRefresh - LimitRefresh - FreeRefresh;
        }
        /// <summary>
        /// Filters on the groupId argument rather than on a group field of the message. Without
        /// bClearGoods, existing ShowDatas entries keep their order and newly reported goods are
        /// appended. Goods absent from the push keep their previous GainedCount, and reported goods
        /// that match no row in Datas are ignored.
        /// </summary>
        public override void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
            var msg = GameNet.Deserialize<MsgGame_Update_Market_PUSH>(data);
            if (msg == null)
                return;
            if (groupId == this.GroupId)
            {
                FreeRefresh = (int)msg.oMarket.uiFreeRefresh;
                LimitRefresh = (int)msg.oMarket.uiCostRefresh;
                if (msg.bClearGoods)
                {
                    this.ShowDatas.Clear();
                }
                msg.oMarket.vecGoods.ForEach(val =>
                {
                    var data = Datas.Find(g => g.Data.GoodsID == val.uiID);
                    if (data != null)
                    {
                        data.GainedCount = val.uiCount;
                        var showData = ShowDatas.Find(d => d.Data.GoodsID == val.uiID);
                        if (showData == null)
                        {
                            this.ShowDatas.Add(data);
                        }
                    }

                });

                Refresh();
            }
        }
        /// <summary>
        /// Every GainedCount is reset before the group check, so a snapshot for another group still
        /// zeroes this object's counts; the list overload passes only matching groups. ShowDatas is
        /// rebuilt in the message's goods order.
        /// </summary>
        public void OnLoadData(MsgGame_Market msg)
        {
            this.Datas.ForEach(d => { d.GainedCount = 0; });
            if (msg.uiGroupID == GroupId)
            {
                FreeRefresh = (int)msg.uiFreeRefresh;
                LimitRefresh = (int)msg.uiCostRefresh;
                ShowDatas.Clear();
                msg.vecGoods.ForEach(val =>
                {
                    var data = Datas.Find(g => g.Data.GoodsID == val.uiID);
                    if (data != null)
                    {
                        data.GainedCount = val.uiCount;
                        ShowDatas.Add(data);
                    }

                });

            }
        }
        /// <summary>
        /// Returns 0 when no refresh rows exist. Otherwise it looks for the row whose Times is
        /// LimitRefresh + 1, e.g. the Times 3 row after two paid refreshes. If no row matches, it
        /// uses the last row, which the sort makes the highest Times. The price is index 1 of that
        /// row's split Cost.
        /// </summary>
        public int GetRefreshPrice()
        {
            var price = 0;
            if (Prices.Count > 0)
            {
                var limitPriceData = Prices.Find(val => val.Times == LimitRefresh + 1);
                if (limitPriceData == null)
                {
                    limitPriceData = Prices[Prices.Count - 1];
                }
                var spend = ActivityUtils.Split(limitPriceData.Cost, '#');
                price = spend[1];
            }
            return price;
        }
        public void OnLoadData(List<MsgGame_Market> msgs)
        {
            msgs.ForEach(msg =>
            {
                if (msg.uiGroupID == GroupId)
                {
                    OnLoadData(msg);
                }
            });
        }
        /// <summary>
        /// True when MainData is null or either time string is empty. Otherwise server time must
        /// lie strictly between start and end, so both boundary instants count as out of time.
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
        /// <summary>
        /// Zeroes purchase counts only; ShowDatas and the refresh counters are left as they are.
        /// </summary>
        public void Reset()
        {
            Datas.ForEach(val => val.GainedCount = 0);
        }

        /// <summary>
        /// Number of refresh price rows loaded for this group, independent of server state.
        /// </summary>
        public int GetDiscountCount()
        {
            return Prices.Count;
        }
        /// <summary>
        /// Builds the reward list from every '|'-separated Reward entry, taking index 0 as item id
        /// and index 1 as count. It passes indexes 0 and 1 of NewPrice to ActivityUtils.Exchange,
        /// and the buy request is sent only from Exchange's completion callback. An unknown giftId
        /// does nothing.
        /// </summary>
        public void ExchangeGift(int giftId, Action otherRefresh = null, Action callback = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                var giftData = GetGiftData(giftId);
                if (giftData != null)
                {
                    var list = new List<Item>();
                    var needParams = ActivityUtils.Split(giftData.Data.NewPrice, '#');
                    var rewards = giftData.Data.Reward.Split('|');
                    for (int i = 0; i < rewards.Length; i++)
                    {
                        var arg = ActivityUtils.Split(rewards[i], '#');
                        list.Add(new Item { uiId = (uint)arg[0], uiCount = (uint)arg[1] });
                    }

                    ActivityUtils.Exchange(null, needParams[0], needParams[1], list, () =>
                    {
                        BuyGift(giftData, otherRefresh, callback);
                    });
                }

            }
        }
        /// <summary>
        /// Forwards func as the check given to ActivityUtils.Buy and charges index 1 of NewPrice.
        /// </summary>
        public void BuyGift(Func<int, int, bool> func, int giftId, Action otherRefresh = null, Action callback = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                var giftData = GetGiftData(giftId);
                if (giftData != null)
                {
                    var spend = ActivityUtils.Split(giftData.Data.NewPrice, '#');
                    BuyGift(func, spend[1], giftData, otherRefresh, callback);
                }
            }
        }
        public void BuyGift(int giftId, Action otherRefresh = null, Action callback = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                var giftData = GetGiftData(giftId);
                if (giftData != null)
                {
                    var spend = ActivityUtils.Split(giftData.Data.NewPrice, '#');
                    BuyGift(null, spend[1], giftData, otherRefresh, callback);
                }
            }
        }
        /// <summary>
        /// Same path as the plain giftId overload, except that showMessage is forwarded to
        /// ActivityUtils.Buy.
        /// </summary>
        public void BuyGift(int giftId, bool showMessage, Action otherRefresh = null, Action callback = null, string goodName = "")
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                var giftData = GetGiftData(giftId);
                if (giftData != null)
                {
                    var spend = ActivityUtils.Split(giftData.Data.NewPrice, '#');
                    BuyGift(null, spend[1], giftData, otherRefresh, callback, showMessage);
                }
            }
        }
        /// <summary>
        /// Charges the caller's price instead of NewPrice, for example a value from GetChangePrice;
        /// the private overload still takes index 0 of NewPrice for the cost.
        /// </summary>
        public void BuyGift(int price, int giftId, Action otherRefresh = null, Action callback = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                var giftData = GetGiftData(giftId);
                if (giftData != null)
                {
                    BuyGift(null, price, giftData, otherRefresh, callback);
                }
            }
        }
        /// <summary>
        /// Shared cost step for the public BuyGift overloads. Only the first '|' entry of Reward is
        /// passed to ActivityUtils.Buy as the item, and check goes along unchanged. The network
        /// request happens only in Buy's success callback.
        /// </summary>
        private void BuyGift(Func<int, int, bool> check, int price, ActivityGiftCommonData data, Action otherRefresh = null, Action callback = null, bool showMessage = true)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                var spend = ActivityUtils.Split(data.Data.NewPrice, '#');
                var reward = ActivityUtils.Split(data.Data.Reward.Split('|')[0], '#');
                ActivityUtils.Buy(check, spend[0], price, new Item { uiId = (uint)reward[0], uiCount = (uint)reward[1] }, () => BuyGift(data, otherRefresh, callback), null, showMessage: showMessage);
            }
        }
        private void BuyGift(ActivityGiftCommonData data, Action otherRefresh = null, Action callback = null)
        {
            if (!InTime())
            {
                PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished);
            }
            else
            {
                MsgGame_Buy_Market_CS cs = new MsgGame_Buy_Market_CS()
                {
                    uiGoodsID = (uint)data.Data.GoodsID,
                };
                // The buffer is presized, then SetLength(0) empties the stream so that ToArray
                // returns only the bytes the serializer writes, not the zero-filled capacity.
                MemoryStream stream = new MemoryStream(new byte[65535 + PackageHead.SizeOf]);
                stream.SetLength(0);
                Serializer.Serialize(stream, cs);
                // The buy message travels as bytes inside a generic call envelope. Module,
                // activity and group come from the goods row, not from this object's fields.
                GameNet.Main.Request(MsgModule.MsgModule_Game, MsgGameComponent.MsgId.MsgId_Request, new MsgGame_Call_CS()
                {
                    uiActivityID = (uint)data.Data.ActivityID,
                    uiModuleID = (uint)data.Data.ModuleID,
                    uiGroupID = (uint)data.Data.GroupID,
                    uiMsgID = (uint)MsgGameComponent.MsgId.MsgId_Buy_Market,
                    oData = stream.ToArray()
                }, (code, bytes) =>
                {
                    // On any other code neither refresh nor callback runs. On success otherRefresh
                    // replaces the default Refresh instead of adding to it, and callback runs
                    // after whichever refresh was chosen.
                    if (code == ResultCode.Success)
                    {
                        var backMsg = GameNet.Deserialize<MsgGame_Buy_Market_SC>(bytes);

                        if (otherRefresh != null)
                        {
                            otherRefresh();
                        }
                        else
                        {
                            Refresh();
                        }
                        if (callback != null)
                        {
                            callback();
                        }
                    }

                }, true);
            }
        }
        /// <summary>
        /// Returns the first entry in Datas with that GoodsID, or null; every public purchase
        /// method does nothing further on null.
        /// </summary>
        private ActivityGiftCommonData GetGiftData(int giftId)
        {
            return Datas.Find((g) => g.Data.GoodsID == giftId);
        }
        /// <summary>
        /// Sold-out goods move to the end, and each part is ordered by ascending Data.ID. Example:
        /// IDs 5 (sold out), 2 and 9 sort to 2, 9, 5.
        /// </summary>
        public void Sort()
        {
            Datas.Sort((l, r) =>
            {
                if (l.SoldOut != r.SoldOut)
                    return l.SoldOut == true ? 1 : -1;
                else
                    return l.Data.ID - r.Data.ID;
            });
        }

    }
}
