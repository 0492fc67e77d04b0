/*
 * Drives the recharge-related activity pages end to end through the UI. Each test boots the game,
 * opens a page by tapping its entry or as a popup, taps named nodes, and checks shown texts,
 * whether buttons answer, client item counts and the payments recorded by SdkManager. Some tests
 * patch a table or the server state before booting to set up one case. A payment stays unpaid
 * unless SdkManager.PayAnswerForTest is set, so the tests split into billing-request checks and
 * paid-tier checks. A "#1" suffix on a node name taps the second node of that name.
 */
namespace HotFix_Project.Tests
{
    public class RechargeJobsTests
    {
        [Fact]
        public void FirstRechargeTierGoesToBillingAndStaysUnpaid()
        {
            Game.Boot();
            Tap("首充");
            var page = Panel<PageActivityFirstRecharge>();
            Assert.Equal("$6", Text(page, "充值价格 文本"));
            // Paging to the next tier shows the back button and hides the forward one, so this
            // page has no tier after the second.
            Tap("下一个");
            Assert.True(Shown(page, "上一个"));
            Assert.False(Shown(page, "下一个"));
            Tap("立即充值");
            Assert.Equal(2001, SdkManager.Payments.Single().ProductId);
            Assert.Equal("Limit: 0/1", Text(page, "累计充值进度 数值"));
            Assert.False(Shown(page, "预览角标2"));
            Tap("预览角标1");
            Assert.NotNull(Panel<DialogFirstRechargeRewardPreview>());
        }

        [Fact]
        public void FirstRechargePaidTiersAreCountedAndTheHeadButtonGoes()
        {
            Game.Boot();
            Tap("首充");
            var page = Panel<PageActivityFirstRecharge>();
            long gems = ClientItem(1001);
            SdkManager.PayAnswerForTest = true;
            Tap("立即充值");
            Assert.EndsWith(" 1/1", Text(page, "累计充值进度 数值"));
            Assert.False(CanTap(page, "立即充值"));
            Assert.Equal(gems + 100, ClientItem(1001));
            Assert.True(Shown(Panel<PageHead>(), "首充"));
            // "#1" taps the second tier's recharge button; after it, the head page hides its
            // first-recharge entry.
            Tap("立即充值#1");
            Assert.False(Shown(Panel<PageHead>(), "首充"));
        }

        [Fact]
        public void EverydayRechargeDayIsClaimedOnceItsRechargeIsMet()
        {
            Game.Boot();
            var page = Popup<PageEverydayRecharge>();
            Assert.Equal("60/60", Text(page, "累计充值"));
            Assert.True(CanTap(page, "充值", 1));
            Assert.False(CanTap(page, "充值", 2));
            long gems = ClientItem(1001);
            Tap("领取");
            Assert.True(Shown(page, "已领取"));
            Assert.Equal(gems + 100, ClientItem(1001));
        }

        [Fact]
        public void EverydayRechargeProgressTierIsClaimedOnceReached()
        {
            Game.Boot();
            var page = Popup<PageEverydayRecharge>();
            Assert.Equal("120/100", Text(page, "进度比文本"));
            Tap("进度领取按钮");
            Assert.Equal("120/300", Text(page, "进度比文本"));
            Assert.False(Shown(page, "进度领取按钮"));
        }

        [Fact]
        public void TimeGiftBagsAreToldApartAndTheirGiftIsBoughtToItsLimit()
        {
            Game.Boot();
            var page = Popup<PageTimeGiftBag>();
            // The popup is bound to the TimeGiftBag instance. Closing it opens a fresh
            // PageTimeGiftBag bound to NewTimeGiftBag, whose price text has no "$".
            Assert.Same(Hf_ActivityManager.Instance.TimeGiftBag, page.mParam);
            Assert.Equal("$12", Text(page, "货币数量"));
            Tap("购买按钮");
            Assert.Equal(2011, SdkManager.Payments.Single().ProductId);
            Tap("右侧按钮");
            Tap("购买按钮");
            // The second bag's buy goes through a DialogItemSpendTip confirm rather than a
            // payment. After this one buy the bag is at 1/1 and shows its sold-out node.
            Tap("BtnOk");
            Assert.Equal("1/1", Text(page, "限购文本"));
            Assert.True(Shown(page, "售罄节点"));
            Assert.Equal(190, ClientItem(2004));
            Tap("购买按钮");
            // Once sold out, tapping buy opens no spend dialog.
            Assert.Null(Panel<DialogItemSpendTip>());
            Tap("关闭 节点");
            page = Panel<PageTimeGiftBag>();
            Assert.Same(Hf_ActivityManager.Instance.NewTimeGiftBag, page.mParam);
            Assert.Equal("15", Text(page, "货币数量"));
        }

        [Fact]
        public void TimeGiftBagFoldsAnIngotRewardPastItsTilesIntoTheRechargeTile()
        {
            // The patch gives recharge 2011 a base amount of 60 and adds 100 of item 2 as a third
            // reward. The expected tiles show that reward folded into the first tile: 60 + 100 =
            // 160, then 50 of item 1001, then 1 of item 1002.
            Game.Boot(PatchedData(("tables/TableRecharge.json", t => t.AsArray().First(r => (int)r["ID"] == 2011)["AmountWithoutGift"] = 60),
                ("tables/TableActivityPurchaseData.json", t => t.AsArray().First(r => (int)r["ID"] == 2011)["Reward"] = "1001#50|1002#1|2#100")));
            var page = Popup<PageTimeGiftBag>();
            Assert.Equal(new[] { "160", "50", "1" }, Enumerable.Range(0, 3).Select(i => TextAtPath(page, $"道具列表/{i}/道具数量")));
        }

        [Fact]
        public void RechargeExchangeSpendsItsCurrencyUpToEachLimit()
        {
            Game.Boot();
            var page = Popup<PageRechargeExchange>();
            Assert.Equal("6", Text(page, "兑换道具数量"));
            Assert.Equal("150", Text(page, "累计充值上"));
            Tap("购买 按钮");
            Tap("BtnOk");
            // The first exchange costs 2, so 6 becomes 4. The first element then reads 1/1 and its
            // button no longer answers.
            var first = Items<ElementRechargeExchange>(page)[0];
            Assert.Equal("Coin", Text(first, "名字 文本"));
            Assert.Equal("1/1", Text(first, "限购 文本"));
            Assert.False(CanTap(first, "购买 按钮"));
            Assert.Equal(4, ClientItem(2005));
            // The second exchange costs more than the 4 vouchers left, so the confirm raises the
            // not-enough tip and the count stays at 4.
            Tap("购买 按钮#1");
            Tap("BtnOk");
            Assert.True(Tipped(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, "Exchange voucher")));
            Assert.Equal(4, ClientItem(2005));
        }

        [Fact]
        public void AccumulationMissionsAreClaimedDayByDay()
        {
            Game.Boot();
            var page = Popup<PageAccumulation>();
            var row = Items<UnitAccumulationItem>(page).Single();
            Assert.Equal("DAY2", Text(page, "奖励日期文本"));
            Assert.Equal("60/60", Text(row, "进度条件文本"));
            Tap("领取");
            Assert.True(Shown(row, "已领取"));
            Tap("明天按钮");
            Assert.Equal("DAY3", Text(page, "奖励日期文本"));
            Assert.Equal("0/60", Text(row, "进度条件文本"));
            Assert.False(CanTap(row, "领取"));
            Assert.False(CanTap(page, "明天按钮"));
        }

        [Fact]
        public void AccumulationPackIsOnSaleOnlyFromTheFirstTarget()
        {
            Game.Boot();
            var page = Popup<PageAccumulation>();
            Assert.Equal("120/100", Text(page, "进度条件文本"));
            Assert.Equal("$30", Text(page, "货币数量"));
            Tap("购买");
            Assert.Equal(2031, SdkManager.Payments.Single().ProductId);
            // Re-booting with progress for module 4, activity 201, part 0 set to 50, below the
            // first target of 100, leaves the buy button dead.
            Game.Boot(PatchedData("server_state.json", s => Part(s, 4, 201, 0)["Progress"] = 50));
            Assert.False(CanTap(Popup<PageAccumulation>(), "购买"));
        }

        [Fact]
        public void TimeSupplyGoodsAreBoughtUntilSoldOut()
        {
            // Goods with two rewards: the buy shows the first.
            Game.Boot(PatchedData("tables/TableActivityGoodsData.json", rows => rows.AsArray().First(r => (int)r["ID"] == 2041)["Reward"] = "1002#1|1001#5"));
            var page = Popup<PageActivityTimeSupply>();
            var tile = Items<ElementActivitySupply>(page).Single();
            // The discount text reads "25%off". One confirmed buy leaves item 2004 at 155, after
            // which the tile's buy button no longer answers.
            Assert.Equal("25%off", Text(tile, "折扣文本"));
            Tap("购买 按钮");
            Tap("BtnOk");
            Assert.Equal(155, ClientItem(2004));
            Assert.False(CanTap(tile, "购买 按钮"));
        }

        [Fact]
        public void TimeSupplyRefreshIsConfirmedAndBringsTheNextGoods()
        {
            Game.Boot();
            var page = Popup<PageActivityTimeSupply>();
            // Cancelling the refresh confirm keeps the current goods and the free-refresh label.
            Tap("刷新按钮");
            Tap("取消按钮");
            Assert.Equal("Small supply", Text(Items<ElementActivitySupply>(page).Single(), "礼包名称"));
            Assert.True(Shown(page, "免费刷新按钮 文本"));
            Tap("刷新按钮");
            // Confirming swaps "Small supply" for "Large supply" with a reward count of 2. The
            // free-refresh label then hides and the refresh button shows a cost of 20.
            Tap("确认按钮");
            Assert.Equal("Large supply", Text(Items<ElementActivitySupply>(page).Single(), "礼包名称"));
            Assert.Equal("2", Text(Items<ElementActivitySupply>(page).Single(), "奖励数量文本"));
            // Old and new price are equal: the badge hides, the tile stays.
            Assert.True(CanTap(Items<ElementActivitySupply>(page).Single(), "购买 按钮"));
            Assert.False(Shown(page, "免费刷新按钮 文本"));
            Assert.Equal("20", Text(page, "刷新按钮节点"));
        }

        [Fact]
        public void TimeSupplyProgressTierIsClaimedFromItsIcon()
        {
            Game.Boot();
            var page = Popup<PageActivityTimeSupply>();
            long count = ClientItem(1002);
            // Progress 60 passes the first target of 50. Claiming it from the icon moves the ratio
            // to 60/100. Over both taps item 1002 rises by 2 in total.
            Assert.Equal("60/50", Text(page, "进度比文本"));
            Tap("进度奖励图标");
            Assert.Equal("60/100", Text(page, "进度比文本"));
            Tap("进度奖励图标");
            Assert.Equal(count + 2, ClientItem(1002));
        }
    }
}
