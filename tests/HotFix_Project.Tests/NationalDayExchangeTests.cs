/*
 * Drives the National Day hub, its sub-pages and the combat-action exchange through taps on named
 * nodes, then checks item counts and the server's parts. BootPhase2 moves the server clock into
 * the second phase, while the other tests keep the shipped clock. Some hub buttons open different
 * pages in each phase, which the tests rely on. Hub and Open assert the page type, so a tap that
 * opens the wrong page fails at once.
 */
namespace HotFix_Project.Tests
{
    /// <summary>National Day 2020 (module 9, activity 1) and the combat-action exchange (module 13, activity 3).</summary>
    public class NationalDayExchangeTests
    {
        // Phase 1 (shipped clock 01-02): sign, battle, purchase, cost. Phase 2 (01-03 on): exchange, recharge.
        static void BootPhase2() => Game.Boot(PatchedData("server_state.json", s => s["Now"] = "2025-01-03 12:00:00"));

        /// <summary>
        /// Opens the hub from the home entry, which National Day owns while it is open.
        /// </summary>
        static PageActivityNationalDay2020 Hub()
        {
            Tap("PageHome/Entry");
            return Assert.IsType<PageActivityNationalDay2020>(Panel<PageActivityNationalDay2020>());
        }

        /// <summary>
        /// Taps a hub button by name and asserts that the newest panel of type T exists.
        /// </summary>
        static T Open<T>(string button) where T : WidgetHandler
        {
            Tap("PageActivityNationalDay2020/" + button);
            return Assert.IsType<T>(Panel<T>());
        }

        [Fact]
        public void HubShowsSubPeriodsAndOpensThePagesInTime()
        {
            Game.Boot();
            var hub = Hub();
            Assert.Equal("1.1-1.3", Text(hub, "每日登陆时间文本"));
            Assert.Equal("1.1-1.3", Text(hub, "特惠礼包时间文本"));
            Assert.Equal("1.1-1.7", Text(hub, "刹帝利抽奖时间文本"));
            // At the start only the sign-in dot is lit.
            Assert.True(Shown(hub, "签到 小红点"));
            Assert.False(Shown(hub, "特惠礼包 小红点"));
            // In phase 1 the 特惠礼包按钮 opens the purchase page and the 连续充值按钮 the cost page; in phase
            // 2 the same buttons open the exchange and recharge pages.
            Open<PageActivityNationalDay2020Purchase>("特惠礼包按钮").Close();
            Open<PageActivityNationalDay2020Cost>("连续充值按钮").Close();
            Open<PageActivityNationalDay2020Lottery>("刹帝利抽奖按钮").Close();
            Assert.Null(Panel<PageActivityNationalDay2020Exchange>());
        }

        [Fact]
        public void SignInSignsTodayAndClearsTheHubDot()
        {
            Game.Boot();
            var hub = Hub();
            var page = Open<PageActivityNationalDay2020Sign>("签到按钮");
            var before = ClientItem(1001);
            Tap("PageActivityNationalDay2020Sign/签到按钮");
            // Signing today adds day 2 to the signed list and gives 20 of item 1001.
            Assert.Equal(new uint[] { 1, 2 }, Part(9, 1, 0).Signed);
            Assert.Equal(before + 20, ClientItem(1001));
            Assert.True(Shown(Items<ElementNationalDaySign>(page)[1], "已签到"));
            Tap("PageActivityNationalDay2020Sign/关闭 节点");
            // Closing the sign page refreshes the hub, which turns the dot off.
            Assert.False(Shown(hub, "签到 小红点"));
        }

        [Fact]
        public void SignAfterItsWindowOnlyTellsTheActivityEnded()
        {
            BootPhase2();
            Hub();
            Open<PageActivityNationalDay2020Sign>("签到按钮");
            Tap("PageActivityNationalDay2020Sign/签到按钮");
            Assert.True(Tipped(TEXT.Activity_Summer_ActivityFinished));
            // Outside its window signing only tips, and the signed list stays at day 1.
            Assert.Equal(new uint[] { 1 }, Part(9, 1, 0).Signed);
        }

        [Fact]
        public void BattleTaskClaimsACompletedTaskOnlyAndTogglesLists()
        {
            Game.Boot();
            Hub();
            var page = Open<PageActivityNationalDay2020Battle>("作战行动按钮");
            var daily = Items<ElementNationalDayTask>(page);
            // Task 0 is at 3 of 3 and claimable, while task 1 is not.
            Assert.Equal("<color=#fff43e>3</color>/3", Text(daily[0], "任务进度"));
            Assert.False(CanTap(daily[1], "领取按钮"));
            Tap("领取按钮");
            Assert.True(Shown(daily[0], "已领取节点"));
            Assert.True(Part(9, 1, 1).Missions.Find(m => m.Task == 5001).Gained);
            Assert.False(Shown(page, "每日任务 小红点"));
            // The activity tab switches lists; its third task stands at 4 of 10.
            Tap("activity");
            Assert.True(Shown(page, "活动任务节点"));
            Assert.Equal("<color=#fff43e>4</color>/10", Text(Items<ElementNationalDayTask>(page)[2], "任务进度"));
        }

        [Fact]
        public void ExchangeShopTradesCurrencyAndRefusesWhenShort()
        {
            BootPhase2();
            Hub();
            var page = Open<PageActivityNationalDay2020Exchange>("特惠礼包按钮");
            var goods = Items<ElementNationalDayExchange>(page);
            Tap("购买 按钮");
            Tap("BtnOk");
            // The first goods, limit 1, sells out after one buy, which leaves 5 of item 1001 and 2
            // of item 1002.
            Assert.Equal("1/1", Text(goods[0], "限购 文本"));
            Assert.True(Shown(goods[0], "已售罄"));
            Assert.Equal((5, 2), (ClientItem(1001), ClientItem(1002)));
            Tap("购买 按钮#1");
            Tap("BtnOk");
            // The second goods costs more coin than remains, so the buy only tips.
            Assert.True(Tipped(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, "Coin")));
            Assert.Equal("0/0", Text(goods[1], "限购 文本"));
        }

        [Fact]
        public void SpendingRewardClaimsAReachedTierOnly()
        {
            Game.Boot();
            Hub();
            var page = Open<PageActivityNationalDay2020Cost>("连续充值按钮");
            var tiers = Items<ElementNationalDayCost>(page);
            // 150 spent passes the first tier's 100, and the second tier is not reached.
            Assert.Equal("150/100", Text(tiers[0], "累计消耗进度"));
            Assert.False(CanTap(tiers[1], "领取按钮"));
            Tap("领取按钮");
            Assert.True(Shown(tiers[0], "已领取节点"));
            Assert.Equal(1, ClientItem(1002));
        }

        [Fact]
        public void RechargeRewardsClaimTheDayAndPageThroughDays()
        {
            BootPhase2();
            Hub();
            var page = Open<PageActivityNationalDay2020Recharge>("连续充值按钮");
            Assert.Equal("Day 1", Text(page, "哪一天文本"));
            // Day 1 stands at 0 of 1, so the pack cannot be bought yet, but its reward can be
            // claimed.
            Assert.Equal("0/1", Text(page, "进度条比例文本"));
            Assert.False(CanTap(page, "购买按钮"));
            Tap("领取");
            Assert.True(Shown(Items<UnitNationsAccumulationElement>(page)[0], "已领取"));
            Assert.Equal((20, 1), (ClientItem(1001), ClientItem(1002)));
            // The right button moves to the next day.
            Tap("右按钮");
            Assert.Equal("Day 2", Text(page, "哪一天文本"));
        }

        [Fact]
        public void RechargePackPastItsTargetShowsItsPrice()
        {
            // Progress 2 in group 1 passes the day's target.
            Game.Boot(PatchedData("server_state.json", s => { s["Now"] = "2025-01-03 12:00:00"; Part(s, 9, 1, 1)["Progress"] = 2; }));
            Hub();
            var page = Open<PageActivityNationalDay2020Recharge>("连续充值按钮");
            Assert.True(CanTap(page, "购买按钮"));
            Assert.True(Shown(page, "购买价格"));
        }

        [Fact]
        public void PurchasePageCountsThePackOnlyOncePaid()
        {
            Game.Boot();
            Hub();
            var page = Open<PageActivityNationalDay2020Purchase>("特惠礼包按钮");
            var pack = Items<ElementNationalDayPurchase>(page)[0];
            Tap("购买 按钮");
            // Without a pay answer the tap counts nothing. PayAnswerForTest lets the second tap
            // pay, which uses up the limit and adds 40 of item 1001.
            Assert.Equal("Limit 0/1", Text(pack, "限购 文本"));
            SdkManager.PayAnswerForTest = true;
            Tap("购买 按钮");
            Assert.Equal("Limit 1/1", Text(pack, "限购 文本"));
            Assert.False(CanTap(pack, "购买 按钮"));
            Assert.Equal(40, ClientItem(1001));
        }

        [Fact]
        public void LotteryPageDrawsForItsCostAndStartsTheDispatch()
        {
            Game.Boot();
            Hub();
            var page = Open<PageActivityNationalDay2020Lottery>("刹帝利抽奖按钮");
            Tap("十次抽奖");
            // Ten draws cost more than is held, so that tap only tips.
            Assert.True(Tipped(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, "Coin")));
            Tap("一次抽奖");
            Tap("BtnOk");
            // One confirmed draw gives 1002x1 and leaves 8 of the cost item.
            Assert.Equal("1002x1", Text(Panel<PageActiveQuestReward_02>(), "Items"));
            Assert.Equal("8", Text(page, "当前消耗数量"));
            Tap("开始派遣");
            Assert.False(Shown(page, "开始派遣"));
            // Dispatch hides its button and starts a cooldown just under two hours.
            Assert.StartsWith("01:59:", Text(page, "CD时间"));
        }

        [Fact]
        public void CombatActionExchangeGetsItsLoadAndSellsOut()
        {
            Game.Boot();
            var page = Popup<PageActivityExchange2>();
            // Activity id 3 is a combat action: its load carries the drop progress.
            Assert.Equal("20/50", Text(page, "完成进度 文本"));
            Tap("购买 按钮");
            Tap("BtnOk");
            var goods = Items<ElementActivityExchange>(page)[0];
            // One buy uses up the goods' limit of 1, leaves 7 currency, and the button stops
            // answering.
            Assert.Equal("1/1", Text(goods, "限购 文本"));
            Assert.Equal("7", Text(page, "货币 文本"));
            Assert.False(UiDriver.Tap("购买 按钮"));
        }
    }
}
