/*
 * Exercises each job of the seed plan through its hub. Tests boot, optionally with patched tables
 * or server state, open PageSeedHome on the seed activity and tap into a sub page. They then check
 * the activity's parts in server state through Part, client items through Item, node texts and
 * flash tips. ClientHost.Pass advances client time, both between steps and across the midnight
 * daily reload. PushComponent feeds server pushes in to check how open pages react to them.
 */
using ProtoMsg;

namespace HotFix_Project.Tests
{
    /// <summary>Seed plan (module 10, activity 1): its jobs, each reached from the hub PageSeedHome.</summary>
    public class SeedJobsTests
    {
        /// <summary>
        /// Every test reads the seed activity from Hf_ActivityManager, so the hub and its sub pages
        /// are all opened on this same object.
        /// </summary>
        static ActivitySeedHome Seed => Hf_ActivityManager.Instance.ActivitySeedHome;

        /// <summary>Boots, then opens the hub as the home entry's action does.</summary>
        static PageSeedHome OpenHub(string dataDir = null)
        {
            Game.Boot(dataDir);
            // Boot may raise tips of its own. Draining them here means a test's later Assert.Empty
            // or Assert.Equal on TakeTips sees only what its own taps raised.
            UiDriver.TakeTips();
            return GameUi.Instance.CreatePanel<PageSeedHome>(Seed);
        }

        /// <summary>
        /// Picks the mission-main row of module 10 for one group. First throws if no such row
        /// exists, which is what the gift-mode patch relies on to find groups 5 and 6.
        /// </summary>
        static JsonNode SeedRow(JsonNode table, int group) =>
            table.AsArray().First(r => (int)r["ModuleID"] == 10 && (int)r["GroupID"] == group);

        [Fact]
        public void HubShowsBadgesAndOpensSubPages()
        {
            var hub = OpenHub();
            // Spending mode (gift mission group 6 is open now).
            Assert.Equal("Accumulated spending", TextAtPath(hub, "充值活动名字"));
            Assert.False(ShownAtPath(hub, "连续充值"));
            Assert.Null(Seed.GiftPackagePurchase);
            Assert.Equal("1", TextAtPath(hub, "签到提示/UnitBonusTips/Count"));
            Assert.Equal("1", TextAtPath(hub, "作战提示/UnitBonusTips/Count"));
            Assert.Equal("1", TextAtPath(hub, "累计消费提示/UnitBonusTips/Count"));
            Assert.Equal("Seed/CopyBanner", NodeAtPath(hub, "副本Icon").GetComponent<UIImage>().Url);
            // For each hub button, the opened panel must be the expected page, on top of the
            // stack, with the hub hidden. Closing it must show the hub again, and the whole round
            // must raise no tip.
            foreach (var (button, page) in new[] { ("签到", typeof(PageSeedSign)), ("作战", typeof(PageSeedBattle)), ("累计消费", typeof(PageSeedAccumulation)),
                ("转盘", typeof(PageSeedTurntable)), ("副本", typeof(PageSeedCopy)), ("通行证", typeof(PageSeedPass)) })
            {
                Tap("PageSeedHome/" + button);
                var top = GameUi.Instance.Panels[^1];
                Assert.IsType(page, top);
                Assert.False(hub.gameObject.activeSelf);
                top.Close();
                Assert.True(hub.gameObject.activeSelf);
            }
            Assert.Empty(UiDriver.TakeTips());
        }

        [Fact]
        public void SignTodayOnce()
        {
            // Server time is set to five minutes before midnight, so the Pass of 5 * 60 seconds
            // below lands exactly on the daily reload.
            var hub = OpenHub(PatchedData("server_state.json", s => s["Now"] = "2025-01-02 23:55:00"));
            TryTap("PageSeedHome/签到");
            long coins = Item(1001);
            Tap("PageSeedSign/签到按钮");
            // Signing day 2 adds it to the already signed day 1 in part 0 and pays 200 of item
            // 1001. The hub's sign badge drops to 0.
            Assert.Equal(new uint[] { 1, 2 }, Part(10, 1, 0).Signed);
            Assert.Equal(coins + 200, Item(1001));
            Assert.True(Seed.Sign.Datas.Find(d => d.Data.LoginTime == 2).Signed);
            Assert.Equal("0", TextAtPath(hub, "签到提示/UnitBonusTips/Count"));
            // Today is signed: no tile offers the sign button any more.
            Assert.False(TryTap("PageSeedSign/签到按钮"));
            // The daily reload at midnight brings the next day's sign to the open page and the hub.
            ClientHost.Pass(5 * 60);
            Assert.Equal("1", TextAtPath(hub, "签到提示/UnitBonusTips/Count"));
            Assert.True(TryTap("PageSeedSign/签到按钮"));
        }

        [Fact]
        public void ClaimDailyBattleMission()
        {
            var hub = OpenHub();
            TryTap("PageSeedHome/作战");
            var page = Panel<PageSeedBattle>();
            Assert.Equal("1/1", TextAtPath(page, "挂点/UnitSeedBattleElement/任务进度"));
            Tap("PageSeedBattle/领取");
            Assert.True(Part(10, 1, 1).Missions.Find(m => m.Task == 4011).Gained);
            Assert.True(ShownAtPath(page, "挂点/UnitSeedBattleElement/已领取"));
            Assert.Equal("0", TextAtPath(page, "每日任务提示/UnitBonusTips/Count"));
            Assert.Equal("0", TextAtPath(hub, "作战提示/UnitBonusTips/Count"));
            // The other daily task (2/5) is below its target: its claim button does not answer.
            Assert.False(TryTap("PageSeedBattle/领取"));
            Assert.False(Part(10, 1, 1).Missions.Find(m => m.Task == 4012).Gained);
        }

        [Fact]
        public void ClaimSpendingMission()
        {
            var hub = OpenHub();
            TryTap("PageSeedHome/累计消费");
            var page = Panel<PageSeedAccumulation>();
            long gems = Item(1002);
            Assert.Equal("150/100", TextAtPath(page, "签到挂点/UnitSeedAccumulationElement/任务进度"));
            Tap("PageSeedAccumulation/领取");
            Assert.True(Part(10, 1, 6).Missions.Find(m => m.Task == 4061).Gained);
            Assert.Equal(gems + 1, Item(1002));
            Assert.True(ShownAtPath(page, "签到挂点/UnitSeedAccumulationElement/已领取"));
            Assert.Equal("0", TextAtPath(hub, "累计消费提示/UnitBonusTips/Count"));
            // The 500 task (0/500) is below its target.
            Assert.False(TryTap("PageSeedAccumulation/领取"));
            // Part 6 holds no entry for task 4062, so the failed tap left nothing recorded for it.
            Assert.Null(Part(10, 1, 6).Missions.Find(m => m.Task == 4062));
        }

        [Fact]
        public void BuyGiftPackageInRechargeMode()
        {
            // The recharge gift mission (group 5) is the open one: the hub offers the gift packages, as the gift mode is chosen after the part is initialised.
            // A second package has limit 0, which is unlimited.
            var hub = OpenHub(PatchedData(("tables/TableActivityMissionMain.json", t =>
            {
                var (g5, g6) = (SeedRow(t, 5), SeedRow(t, 6));
                // Swapping the GroupID values of the two rows makes the recharge mission the
                // group-6 row, which the hub takes as the open one.
                g5["GroupID"] = 6; g6["GroupID"] = 5;
            }), ("tables/TableActivityPurchaseData.json", t => t.AsArray().Add(JsonNode.Parse(
                "{\"ModuleID\":10,\"ActivityID\":1,\"ID\":4032,\"GroupID\":3,\"Limit\":0,\"RechargeID\":4032,\"Reset\":false,\"StartTime\":\"\",\"EndTime\":\"\",\"NewPrice\":\"6\",\"Reward\":\"1001#10\"}"))),
                ("tables/TableRecharge.json", t => t.AsArray().Add(JsonNode.Parse("{\"ID\":4032,\"Price\":6,\"AmountWithoutGift\":0}")))));
            Assert.Equal("Continuous recharge", TextAtPath(hub, "充值活动名字"));
            Assert.False(ShownAtPath(hub, "累计消费"));
            Tap("PageSeedHome/连续充值");
            var page = Panel<PageSeedGiftPackage>();
            Assert.Equal("Limit 0/1", TextAtPath(page, "礼包列表 节点/0/限购提示 文本"));
            Assert.Equal("$6", TextAtPath(page, "礼包列表 节点/0/道具价格数量 文本"));
            SdkManager.PayAnswerForTest = true;
            Tap("PageSeedGiftPackage/兑换 按钮");
            // The paid tap records one purchase of package 4031 in part 3.
            Assert.Equal(1u, Part(10, 1, 3).Purchased[4031]);
            Assert.Equal("Limit 1/1", TextAtPath(page, "礼包列表 节点/0/限购提示 文本"));
            // At the limit the button no longer answers.
            Assert.False(TryTap("PageSeedGiftPackage/兑换 按钮"));
            // The refused second tap sent no further payment, so only one is recorded.
            Assert.Single(SdkManager.Payments);
            // The unlimited package sells again and again.
            Tap("PageSeedGiftPackage/兑换 按钮#1");
            Tap("PageSeedGiftPackage/兑换 按钮#1");
            Assert.Equal(2u, Part(10, 1, 3).Purchased[4032]);
        }

        [Fact]
        public void BattleCumulativeTabKeepsItsTasksOverTheDailyReload()
        {
            // Two minutes before midnight, so the later Pass of 300 seconds crosses the daily
            // reload.
            OpenHub(PatchedData("server_state.json", s => s["Now"] = "2025-01-02 23:58:00"));
            TryTap("PageSeedHome/作战");
            var page = Panel<PageSeedBattle>();
            Toggle(page, "btn_down");
            // Only rows that are open and shown count. Reading their progress texts before and
            // after the reload shows whether the cumulative tab's list changed.
            string[] Rows() => Items<UnitSeedBattleElement>(page).Where(r => !r.IsClosed && r.IsShow).Select(r => Text(r, "任务进度")).ToArray();
            var cumulative = Rows();
            Assert.NotEmpty(cumulative);
            // The midnight reload refreshes the daily tasks too; the cumulative tab keeps its list.
            ClientHost.Pass(5 * 60);
            Assert.Equal(cumulative, Rows());
        }

        [Fact]
        public void DrawOnceAndClaimDrawProgress()
        {
            OpenHub();
            TryTap("PageSeedHome/转盘");
            var page = Panel<PageSeedTurntable>();
            // Ten draws cost ten tickets; the player has five.
            Tap("PageSeedTurntable/十次抽奖");
            // The ten-draw fails on tickets alone: the tip names the lottery ticket and part 0
            // records no draw.
            Assert.Equal(new[] { "Flash: Not enough Lottery ticket." }, UiDriver.TakeTips());
            Assert.Equal(0u, Part(10, 1, 0).Draws);
            Tap("PageSeedTurntable/一次抽奖");
            Tap("DialogItemSpendTip/BtnOk");
            ClientHost.Pass(1);
            Assert.Equal(1u, Part(10, 1, 0).Draws);
            // One draw takes one ticket (item 4001, 5 to 4). The page shows 4, the reward panel
            // shows 1001x5, and the waiting effect plays.
            Assert.Equal(4, Item(4001));
            Assert.Equal("4", TextAtPath(page, "当前消耗数量"));
            Assert.Equal("1001x5", TextAtPath(Panel<PageActiveQuestReward_02>(), "Items"));
            Assert.True(ShownAtPath(page, "等待特效"));
            // Another group's lottery update, clearing its rewards, leaves this group's counts.
            var push = new MsgGame_Update_Lottery_PUSH { bClearReward = true, oLottery = new MsgGame_Lottery { uiGroupID = 1, uiCount = 7, uiFreeCount = 2 } };
            PushComponent(10, 1, 1, MsgGameComponent.MsgId.TransferLoad, push);
            ClientHost.Pass(1);
            Assert.Equal((1, 0), (Seed.Lottery.LotteryCount, Seed.Lottery.FreeCount));
            // Progress tier 1 is reached: tapping it claims it.
            Tap("PageSeedTurntable/0");
            Assert.Contains(1u, Part(10, 1, 1).ProgressGained);
            Assert.True(ShownAtPath(page, "进度奖励组/0/已领取"));
        }

        [Fact]
        public void FreeDrawNeedsNoTickets()
        {
            OpenHub(PatchedData("server_state.json", s =>
            {
                // Zero tickets and one free draw. The single draw must then raise no tip, count
                // one draw and use up the free draw.
                s["Player"]["Items"]["4001"] = 0;
                Part(s, 10, 1, 0)["FreeDraws"] = 1;
            }));
            TryTap("PageSeedHome/转盘");
            Tap("PageSeedTurntable/一次抽奖");
            Assert.Empty(UiDriver.TakeTips());
            Assert.Equal(1u, Part(10, 1, 0).Draws);
            Assert.Equal(0u, Part(10, 1, 0).FreeDraws);
        }

        [Fact]
        public void DispatchSpeedUpAndCollect()
        {
            OpenHub();
            TryTap("PageSeedHome/转盘");
            var page = Panel<PageSeedTurntable>();
            Tap("PageSeedTurntable/开始派遣");
            Assert.True(Part(10, 1, 0).DispatchStart > 0);
            // After 65 seconds the countdown is in the 3:5x range. Ten seconds after the push it
            // is in the 3:4x range, so sending the same start time did not restart it.
            ClientHost.Pass(65);
            Assert.StartsWith("00:03:5", TextAtPath(page, "CD时间"));
            // The server sends the running dispatch again: the countdown goes on.
            var dispatch = new MsgGame_Update_Dispatch_PUSH { oDispatch = new MsgGame_Dispatch { llStrart = Part(10, 1, 0).DispatchStart } };
            PushComponent(10, 1, 0, MsgGameComponent.MsgId.DispatchLoad, dispatch);
            ClientHost.Pass(10);
            Assert.StartsWith("00:03:4", TextAtPath(page, "CD时间"));
            long ingots = Item(2), coins = Item(1001);
            // The first speed-up costs 4 of item 2 (ingots). After confirming, the dispatch is
            // done and collectable; collecting pays 50 of item 1001 and offers a new dispatch.
            Tap("PageSeedTurntable/加速派遣1");
            Assert.Contains("x4", TextAtPath(Panel<DialogItemSpendTip>(), "Cost"));
            Tap("DialogItemSpendTip/BtnOk");
            Assert.Equal(ingots - 4, Item(2));
            Assert.True(ShownAtPath(page, "领取"));
            Tap("PageSeedTurntable/领取");
            Assert.Equal(coins + 50, Item(1001));
            Assert.True(ShownAtPath(page, "开始派遣"));
        }

        [Fact]
        public void SpeedUpWithoutIngotsIsRefused()
        {
            // Three ingots is one short of the 4 the speed-up costs in the dispatch test. The
            // confirm is refused with a tip, and both the dispatch and the ingots stay as they
            // were.
            OpenHub(PatchedData("server_state.json", s => s["Player"]["Items"]["2"] = 3));
            TryTap("PageSeedHome/转盘");
            TryTap("PageSeedTurntable/开始派遣");
            Tap("PageSeedTurntable/加速派遣1");
            TryTap("DialogItemSpendTip/BtnOk");
            Assert.Equal(new[] { "Flash: Not enough Ingot." }, UiDriver.TakeTips());
            Assert.False(Part(10, 1, 0).DispatchDone);
            Assert.Equal(3, Item(2));
        }

        [Fact]
        public void AutoFightCopyThenRunOutOfEnergy()
        {
            OpenHub();
            TryTap("PageSeedHome/副本");
            var page = Panel<PageSeedCopy>();
            Assert.Equal("Seed/CopyGundam", NodeAtPath(page, "副本图标").GetComponent<UIImage>().Url);
            // One auto fight takes energy (item 4002) from 15 to 5 and counts one clear of level
            // 4101 in part 0.
            Assert.Equal("15", TextAtPath(page, "当前剩余能量"));
            Tap("PageSeedCopy/自动战斗");
            Tap("DialogSeedCopyChallengeConfirm/自动战斗一次按钮");
            TryTap("DialogItemSpendTip/BtnOk");
            Assert.NotNull(Panel<DialogSeedCopy>());
            Assert.Equal(1u, Part(10, 1, 0).Levels.Find(l => l.Level == 4101).Count);
            Assert.Equal(5, Item(4002));
            Assert.Equal("5", TextAtPath(page, "当前剩余能量"));
            Panel<DialogSeedCopy>().Close();
            // Five energy left, the tier costs ten.
            UiDriver.TakeTips();
            Tap("PageSeedCopy/挑战");
            Assert.Equal(new[] { "Flash: Not enough Stamina." }, UiDriver.TakeTips());
        }

        [Fact]
        public void BuyPassThenClaimTier()
        {
            OpenHub();
            TryTap("PageSeedHome/通行证");
            var page = Panel<PageSeedPass>();
            // Before the pass is bought no tier can be claimed.
            Assert.False(ShownAtPath(page, "奖励列表 节点/0/领取 按钮"));
            SdkManager.PayAnswerForTest = true;
            Tap("PageSeedPass/充值 按钮");
            Assert.Equal(1u, Part(10, 1, 1).Purchased[4001]);
            Assert.False(ShownAtPath(page, "充值 按钮"));
            long coins = Item(1001);
            Tap("PageSeedPass/领取 按钮");
            Assert.Contains(10u, Part(10, 1, 4).ProgressGained);
            Assert.Equal(coins + 100, Item(1001));
            Assert.True(ShownAtPath(page, "奖励列表 节点/0/已领取 节点"));
        }
    }
}
