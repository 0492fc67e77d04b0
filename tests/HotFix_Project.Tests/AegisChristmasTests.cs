/*
 * Boots the game on patched server state that keeps one module-8 hub activity, then reaches that
 * hub from the home entry. Each test then plays the hub's sub-pages by tapping nodes. It checks
 * the game server's Part state for the activity and group, client item counts, badge counts and
 * node texts. Dispose shuts the program down after every test, so each Hub call boots a fresh
 * instance on its own data copy.
 */
namespace HotFix_Project.Tests
{
    /// <summary>Aegis (module 8, activity 1) and Christmas 2020 (module 8, activity 2): their jobs, opened from the home entry.</summary>
    public class AegisChristmasTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so every test ends
        /// with Program.Shutdown and the next Game.Boot starts clean.
        /// </summary>
        public void Dispose() => Program.Shutdown();

        /// <summary>The home page has one entry button, set by the last open hub activity, so the run keeps only activity
        /// `keep` of module 8 among them (drops Seed 10, National Day 9, Battle Action 13); then taps the entry.</summary>
        static T Hub<T>(int keep, params (string File, Action<JsonNode> Edit)[] edits) where T : WidgetHandler
        {
            // Removes every ActivityTimes entry of modules 9, 10 and 13, plus the module-8 entries
            // whose activity isn't keep. With keep 1 the Christmas entry (8, 2) goes; with keep 0
            // both module-8 activities stay.
            Action<JsonNode> others = s =>
            {
                var times = s["ActivityTimes"].AsArray();
                // The matches are copied with ToList first, so the array isn't changed while it is
                // being enumerated.
                foreach (var t in times.Where(t => (int)t["uiModuleID"] is 9 or 10 or 13 || (int)t["uiModuleID"] == 8 && keep != 0 && (int)t["uiActivityID"] != keep).ToList())
                    times.Remove(t);
            };
            // Prepend makes the activity filter run before the caller's own edits to
            // server_state.json, so those edits see the trimmed list.
            Game.Boot(PatchedData(edits.Prepend(("server_state.json", others)).ToArray()));
            Tap("Entry");
            // IsType fails the test if the entry opened no panel or another hub's page.
            return Assert.IsType<T>(Panel<T>());
        }

        [Fact]
        public void AegisHubOpensEachPageAndShowsBadges()
        {
            var hub = Hub<PageAegisHome>(1);
            var badges = Items<UnitBonusTips>(hub);
            // One badge per hub button group, with counts 1 and 2 on the unpatched data.
            Assert.Equal(new[] { 1, 2 }, badges.Select(b => b.Count));
            // The pass tip area holds no list-item handlers, so the pass shows no badge.
            Assert.Empty(Node(hub, "通行证提示").GetComponentsInChildren<UiHandlerNode>(true));
            // Each hub button opens its own page on top and hides the hub; closing that page must
            // show the hub again.
            foreach (var (button, page) in new[] { ("签到", typeof(PageActivityAegisSign)), ("作战", typeof(PageAegisBattle)), ("副本", typeof(PageAegisCopy)), ("通行证", typeof(PageAegisPass)) })
            {
                Tap(button);
                Assert.False(hub.active);
                // Panels.Last is the most recently opened panel, which is the page the button just
                // opened.
                Assert.IsType(page, GameUi.Instance.Panels.Last());
                Tap("关闭 节点");
                Assert.True(hub.active);
            }
            Tap("关闭 节点");
            Assert.Null(Panel<PageAegisHome>());
            // Closing the hub leaves the home page with its entry tip still shown.
            Assert.True(Panel<PageHome>().ShowEntryTip);
        }

        [Fact]
        public void AegisSignInSignsTodayOnce()
        {
            var hub = Hub<PageAegisHome>(1);
            Tap("签到");
            var days = Items<ElementAegisSign>(Panel<PageActivityAegisSign>());
            // On the unpatched data day 0 is already signed, day 1 is the one that can be signed
            // today, and day 2 shows the pass-double mark.
            Assert.True(Shown(days[0], "已签到"));
            Assert.True(Shown(days[1], "黄色节点"));
            Assert.True(Shown(days[2], "通行证双倍节点"));
            long gems = ClientItem(1001);
            Tap("签到按钮");
            // Signing adds day 2 to the server's signed list and pays 200 of item 1001 to the
            // client.
            Assert.Equal(new uint[] { 1, 2 }, Part(8, 1, 0).Signed);
            Assert.Equal(gems + 200, ClientItem(1001));
            Assert.True(Shown(days[1], "已签到"));
            Assert.False(Shown(days[1], "签到按钮"));
            Tap("关闭 节点");
            // Signing cleared the hub's first badge, whose count was 1.
            Assert.False(Items<UnitBonusTips>(hub)[0].IsShow);
        }

        [Fact]
        public void AegisBattleClaimsADoneMissionButNotAnUnfinishedOne()
        {
            Hub<PageAegisHome>(1);
            Tap("作战");
            var page = Panel<PageAegisBattle>();
            // The daily rows are there on opening: the group presses its default tab.
            var rows = Items<UnitAegisBattleElement>(page);
            Assert.Equal(new[] { "3/3", "2/5" }, rows.Select(r => Text(r, "任务进度")));
            // The second daily mission is at 2/5, so its claim button is disabled.
            Assert.False(CanTap(rows[1], "领取"));
            // The unqualified tap finds the first claim node, which belongs to the finished
            // mission 3111.
            Tap("领取");
            Assert.True(Part(8, 1, 1).Missions.Single(m => m.Task == 3111).Gained);
            // The rows are queried again after the claim, skipping closed handlers.
            rows = Items<UnitAegisBattleElement>(page).Where(r => !r.IsClosed).ToArray();
            Assert.True(Shown(rows[0], "已领取"));
            // The page's badge counts drop from 1 and 2 to 0 and 1 after the claim.
            Assert.Equal(new[] { 0, 1 }, Items<UnitBonusTips>(page).Select(b => b.Count));
            Toggle(page, "btn2");
            // The row handlers taken before the tab switch now show the cumulative missions'
            // progress.
            Assert.Equal(new[] { "10/10", "4/20" }, rows.Select(r => Text(r, "任务进度")));
        }

        [Fact]
        public void AegisBattleCumulativeTabKeepsItsMissionsOverTheDailyReload()
        {
            // The clock starts two minutes before midnight, so the five minutes passed below cross
            // the daily reset.
            Hub<PageAegisHome>(1, ("server_state.json", s => s["Now"] = "2025-01-02 23:58:00"));
            Tap("作战");
            var page = Panel<PageAegisBattle>();
            Toggle(page, "btn2");
            // The midnight reload refreshes the daily missions too; the cumulative tab keeps its list.
            ClientHost.Pass(5 * 60);
            // Only live, shown rows count, so leftover daily rows don't mix into the cumulative
            // list.
            Assert.Equal(new[] { "10/10", "4/20" }, Items<UnitAegisBattleElement>(page).Where(r => !r.IsClosed && r.IsShow).Select(r => Text(r, "任务进度")));
        }

        [Fact]
        public void AegisCopyAutoFightsAClearedTierUntilEnergyRunsOut()
        {
            Hub<PageAegisHome>(1);
            Tap("副本");
            var page = Panel<PageAegisCopy>();
            // 15 energy allows one auto fight at 10, leaving 5.
            Assert.Equal("15", Text(page, "当前剩余能量"));
            Tap("自动战斗");
            Assert.NotNull(Panel<DialogAegisCopyChallengeConfirm>());
            Tap("自动战斗一次按钮");
            Tap("BtnOk");
            Assert.NotNull(Panel<DialogAegisCopy>());
            Assert.Equal("5", Text(page, "当前剩余能量"));
            // The auto fight counts one clear of tier 3121 on the server.
            Assert.Equal(1u, Part(8, 1, 0).Levels.Single(l => l.Level == 3121).Count);
            Panel<DialogAegisCopy>().Close();
            Tap("挑战");
            // With 5 energy left, a manual challenge is refused with the not-enough-price tip
            // naming the energy.
            Assert.True(Tipped(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, "Battle energy")));
        }

        [Fact]
        public void AegisPassIsPaidThenItsReachedTierClaimed()
        {
            Hub<PageAegisHome>(1);
            Tap("通行证");
            var page = Panel<PageAegisPass>();
            Assert.Equal("$30", Text(page, "道具价格 文本"));
            Assert.False(Shown(page, "领取 按钮"));
            // Set before the recharge tap so the payment request is answered within this run.
            SdkManager.PayAnswerForTest = true;
            Tap("充值 按钮");
            // The pass is bought as product 3101, and the recharge button then hides.
            Assert.Equal(3101, SdkManager.Payments.Single().ProductId);
            Assert.False(Shown(page, "充值 按钮"));
            // The second claim button stays disabled, since only the first tier is reached.
            Assert.False(CanTap(page, "领取 按钮", 1));
            long gems = ClientItem(1001);
            Tap("领取 按钮");
            // Claiming the reached tier pays 500 of item 1001.
            Assert.Equal(gems + 500, ClientItem(1001));
            Assert.True(Shown(page, "已领取 节点"));
        }

        [Fact]
        public void ChristmasHubSignsFightsClaimsAndSellsItsPass()
        {
            // Same flow as the Aegis tests, on the Christmas hub (activity 2), whose missions and
            // tiers use 32xx ids.
            var hub = Hub<PageChristmas2020Home>(2);
            Assert.Equal(new[] { 1, 2 }, Items<UnitBonusTips>(hub).Select(b => b.Count));
            Tap("签到");
            Tap("签到按钮");
            Assert.Equal(new uint[] { 1, 2 }, Part(8, 2, 0).Signed);
            Tap("关闭 节点");
            Tap("作战");
            Tap("领取");
            Assert.True(Part(8, 2, 1).Missions.Single(m => m.Task == 3211).Gained);
            Tap("关闭 节点");
            Assert.Equal(new[] { 0, 1 }, Items<UnitBonusTips>(hub).Select(b => b.Count));
            Tap("副本");
            var copy = Panel<PageChristmas2020Copy>();
            Toggle(copy, "btn_03");
            // The third tier is locked until the hard tier is cleared, and the lock text says so.
            Assert.Equal("Clear Hard first", Text(copy, "锁定提示"));
            Toggle(copy, "btn_01");
            Tap("自动战斗");
            Tap("自动战斗一次按钮");
            Tap("BtnOk");
            Assert.NotNull(Panel<DialogChristmas2020Copy>());
            Assert.Equal(1u, Part(8, 2, 0).Levels.Single(l => l.Level == 3221).Count);
            Tap("关闭 节点");
            // The first close dismisses the auto-fight result dialog and the second closes the
            // copy page.
            Tap("关闭 节点");
            Tap("通行证");
            SdkManager.PayAnswerForTest = true;
            Tap("充值 按钮");
            Tap("领取 按钮");
            Assert.Equal(1u, Part(8, 2, 0).Purchased[3201]);
            // The pass purchase records one buy of goods 3201, and the claim records progress tier
            // 10 as gained.
            Assert.Equal(new uint[] { 10 }, Part(8, 2, 1).ProgressGained);
        }

        [Fact]
        public void ChristmasBestKingShowsTheArenaRanking()
        {
            var hub = Hub<PageChristmas2020Home>(2);
            Tap("最强王牌");
            var page = Panel<PageChristmas2020BestKing>();
            Assert.False(hub.active);
            var rewards = Items<UnitChristmas2020BestKingRewardItem>(page);
            // Four reward rows: the first shows the first-place mark and the last covers ranks 4
            // to 10.
            Assert.Equal(4, rewards.Length);
            Assert.True(Shown(rewards[0], "第一名"));
            Assert.Equal("4-10", Text(rewards[3], "排名"));
            Assert.Equal("Rowan", Text(page, "名字"));
            Assert.Equal("5", Text(page, "我的排名"));
            Tap("排名 按钮");
            // The rank button gives no page here; it only shows a link tip to the arena ranking.
            Assert.Contains("Link: RankArena", UiDriver.TakeTips());
            Tap("关闭 节点");
            Assert.True(hub.active);
        }

        [Fact]
        public void ChristmasBestKingShowsNotRankedForAPlayerOffTheBoard()
        {
            // An arena rank of 0 means the player is off the board.
            Hub<PageChristmas2020Home>(2, ("server_state.json", s => s["Arena"]["Rank"] = 0));
            Tap("最强王牌");
            Assert.Equal(TEXT.RANK_NOT_ON, Text(Panel<PageChristmas2020BestKing>(), "我的排名"));
        }

        [Fact]
        public void ChristmasEndsAloneAndTheHomeEntryFallsBackToAegis()
        {
            // Keep 0 leaves both module-8 activities. The clock starts at 23:58, and the Christmas
            // entry gets a changed strDate.
            var hub = Hub<PageChristmas2020Home>(0, ("server_state.json", s =>
            {
                s["Now"] = "2025-01-02 23:58:00";
                s["ActivityTimes"].AsArray().Single(t => (int)t["uiModuleID"] == 8 && (int)t["uiActivityID"] == 2)["strDate"] = "2024-12-03";
            }));
            // Three minutes cross midnight, which closes the Christmas hub and clears the
            // manager's Christmas activity.
            ClientHost.Pass(180);
            Assert.True(hub.IsClosed);
            Assert.Null(Hf_ActivityManager.Instance.ActivityChristmas2020);
            Tap("Entry");
            // With Christmas gone, Aegis is the remaining hub, so the home entry now opens it.
            Assert.NotNull(Panel<PageAegisHome>());
        }
    }
}
