/*
 * Boots the game through the test host, with table or server-state JSON optionally edited by a
 * callback, then drives it. Each test moves the simulated clock with ClientHost.Pass, taps UI
 * nodes by path and asserts on the activity manager and the open panels. Every test reads
 * Hf_ActivityManager.Instance through Hf as its shared state. A second Game.Boot within one test
 * replaces the first run's activities, so a test can compare a default boot with a patched one.
 * Dispose shuts the program down after each test, so the next Boot starts with no manager.
 */
using System.IO;
using ProtoMsg;
using UnityEngine;
using HeadManager = HotFix_Project.Hf_PageHead.Hf_PageHead;
using Supply = HotFix_Project.PageSupplyExpansion.PageSupplyExpansion;

namespace HotFix_Project.Tests
{
    /// <summary>The host's jobs: the start as Program.Boot does it, the timed refresh, pushes, pop-ups and shutdown.</summary>
    public class HostJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit calls Dispose after every test, so shutting down here keeps one test's manager and
        /// head button from reaching the next.
        /// </summary>
        public void Dispose() => Program.Shutdown();

        /// <summary>
        /// Being a property, this reads the singleton again on each use, which matters because Boot
        /// and Shutdown change it within a single test.
        /// </summary>
        static Hf_ActivityManager Hf => Hf_ActivityManager.Instance;

        /// <summary>
        /// Builds one ActivityTimes entry: module, activity, start date and time, and a length in
        /// days. For example, a start at 10:02 with 3 days ends three days later at 10:02. Rule
        /// type, server type, server time and clock are fixed, and no test here varies them.
        /// </summary>
        static JsonObject Time(int module, int activity, string date, string time, int days) => new JsonObject
        {
            ["uiModuleID"] = module, ["uiActivityID"] = activity, ["strDate"] = date, ["strTime"] = time, ["uiDay"] = days,
            ["uiRuleType"] = 3, ["uiServerType"] = 3, ["strServerTime"] = "", ["nClock"] = 0,
        };

        /// <summary>
        /// First throws when the server state has no entry for the module, so callers only pass
        /// modules that the shipped state holds, such as 1, 2, 9 and 11.
        /// </summary>
        static JsonNode TimeOf(JsonNode state, int module) =>
            state["ActivityTimes"].AsArray().First(t => (int)t["uiModuleID"] == module);

        /// <summary>A centre activity (id 1001) with a pop-up image and supply jump 2, open like the shipped ones.</summary>
        static string AdvertisedCentre() => PatchedData(
            ("tables/TableActivityCenterTask.json", rows => rows.AsArray().Add(new JsonObject
            {
                ["ID"] = 1001, ["TabID"] = 1001, ["ActivityType"] = 3, ["TagType"] = 0, ["JumpType"] = 2, ["ProductId"] = 0, ["Disappear"] = 0,
                ["Duration"] = 31, ["TimeShow"] = 1, ["TabName"] = "Centre_Tab_Notice", ["Banner"] = "AD/Centre/1001", ["Detail"] = "",
                ["Link"] = "AD/Popup/1001", ["Time"] = "00:00:00", ["TimePosition"] = "", ["YTD"] = "2025-01-01", ["EditionData"] = "v1001",
                ["Condition0"] = "", ["Condition1"] = "",
            })),
            ("server_state.json", state =>
            {
                // Clones the first start-time entry so the new centre activity opens exactly as
                // that entry does; only its id changes, to match the 1001 table row added above.
                var open = state["StartTimes"][0].DeepClone();
                open["uiId"] = 1001;
                state["StartTimes"].AsArray().Add(open);
            }));

        [Fact]
        public void BootReadsTheTablesAndEachActivityTakesItsOwnRows()
        {
            // A boot with no patch uses the shipped tables and server state, and a non-empty main
            // table shows that the JSON tables were read.
            Game.Boot();
            Assert.NotEmpty(Hf.Tables.MainTables.mMainTableData.mData);
            // Everyday recharge 2/201 takes group 0 of its own activity, not group 1 nor activity 202.
            var recharge = Hf.EverydayRecharge;
            // Ordering before comparing makes the check independent of the order in which rows
            // were loaded.
            Assert.Equal(new long[] { 1, 2, 3 }, recharge.Mission.Datas.Select(d => (long)d.Data.TaskID).OrderBy(x => x));
            Assert.Equal(new[] { 100, 300 }, recharge.Progress.Datas.Select(d => (int)d.Data.Progress).OrderBy(x => x));

            Program.Shutdown();
            // Once shut down the manager is gone, so the static table reader hits null instead of
            // reading again; the tables can only be read between Boot and Shutdown.
            Assert.Throws<NullReferenceException>(() => Hf_ActivityManager.ReadTables());
        }

        [Fact]
        public void LoginChainFillsActivitiesFromTheServerAndStopsOnAFailedStartTimeLoad()
        {
            Game.Boot();
            // 120 and 60 come from the login load of the server state, not from the tables,
            // showing that the chain filled progress and mission counts.
            Assert.Equal(120u, Hf.EverydayRecharge.Progress.Progress);
            Assert.Equal(60u, Hf.EverydayRecharge.Mission.Datas.First(d => d.Data.TaskID == 1).MsgMission.uiCount);
            Assert.NotNull(Hf.FirstRecharge);
            Assert.NotEmpty(Hf.ActivityCenterActivities);

            // With StartTimes null the start-time load fails and the chain stops there, so no
            // activity later in the chain is created.
            Game.Boot(PatchedData(("server_state.json", state => state["StartTimes"] = null)));
            Assert.Null(Hf.EverydayRecharge);
            Assert.Null(Hf.FirstRecharge);
            Assert.Empty(Hf.ActivityCenterActivities);
            // The first refresh throws inside its coroutine: the engine logs it and the program goes on.
            ClientHost.Pass(5 * 60);
            // Even after the first five-minute refresh the centre list stays empty, because the
            // refresh fails as well.
            Assert.Empty(Hf.ActivityCenterActivities);
        }

        [Fact]
        public void ASecondOpenActivityOfAModuleLeavesTheFirstAsItWas()
        {
            Game.Boot(PatchedData(
                ("tables/TableActivityMainTableData.json", rows =>
                {
                    // Copies the module 2 row under activity 202 so that, with the added time
                    // entry, module 2 has two open activities.
                    var row = rows.AsArray().First(r => (int)r["ModuleID"] == 2).DeepClone();
                    row["ActivityID"] = 202;
                    rows.AsArray().Add(row);
                }),
                ("server_state.json", state => state["ActivityTimes"].AsArray().Add(Time(2, 202, "2025-01-01", "00:00:00", 3)))));
            // The manager keeps the first one, 201, with its three tasks; the later 202 entry
            // neither replaces it nor adds tasks.
            Assert.Equal(201, Hf.EverydayRecharge.ActivityId);
            Assert.Equal(3, Hf.EverydayRecharge.Mission.Datas.Count);
        }

        [Fact]
        public void TimedRefreshClosesAnEndedActivityAndCreatesANewOne()
        {
            Game.Boot(PatchedData(("server_state.json", state =>
            {
                // Replaces the timing of modules 1, 2 and 11 so that two activities end and one
                // begins a minute apart, both inside the first refresh.
                var times = state["ActivityTimes"].AsArray();
                times.Remove(TimeOf(state, 2));
                times.Remove(TimeOf(state, 11));
                times.Remove(TimeOf(state, 1));
                times.Add(Time(1, 1, "2024-12-30", "10:02:00", 3));    // gift bag 1 ends 10:02 too
                times.Add(Time(2, 201, "2024-12-30", "10:02:00", 3));  // ends 2025-01-02 10:02
                times.Add(Time(11, 201, "2025-01-02", "10:03:00", 31)); // starts 10:03
            })));
            Hf.ClearAdvertisement(); // no later pop-up opens when the first gift bag page closes
            // The gift bag page opens at boot with the activity as its parameter. The recharge
            // page is opened by hand so that its closing can be seen.
            Assert.Same(Hf.TimeGiftBag, Panel<PageTimeGiftBag>().mParam);
            GameUi.Instance.CreatePanel<PageEverydayRecharge>(Hf.EverydayRecharge);
            Assert.Null(Hf.FirstRecharge);

            // Four minutes stays short of the first refresh, so nothing has changed yet. The next
            // minute reaches it: the ended activities are dropped together with their pages, and
            // first recharge, whose start has passed, is created.
            ClientHost.Pass(4 * 60);
            Assert.NotNull(Panel<PageEverydayRecharge>());
            ClientHost.Pass(60);
            Assert.Null(Panel<PageEverydayRecharge>());
            Assert.Null(Hf.EverydayRecharge);
            Assert.Null(Hf.TimeGiftBag);
            Assert.Null(Panel<PageTimeGiftBag>());
            Assert.NotNull(Hf.NewTimeGiftBag);
            Assert.Equal(201, Hf.FirstRecharge.ActivityId);
            // The head button answers now, so the refresh also updated the head.
            Assert.True(UiDriver.Tap("PageHead/首充"));
        }

        [Fact]
        public void AnEndedGiftBagLeavesTheOtherBagsPageOpen()
        {
            Game.Boot(PatchedData("server_state.json", s =>
            {
                // Ends only gift bag module 1, activity 1, and leaves the new gift bag open.
                var t = s["ActivityTimes"].AsArray().First(x => (int)x["uiModuleID"] == 1 && (int)x["uiActivityID"] == 1);
                t["strDate"] = "2024-12-30"; t["strTime"] = "10:02:00"; t["uiDay"] = 3;
            }));
            // Closing the first pop-up lets the queue open the next gift bag page, which holds the
            // new bag.
            Tap("关闭 节点");
            var page = Panel<PageTimeGiftBag>();
            Assert.Same(Hf_ActivityManager.Instance.NewTimeGiftBag, page.mParam);
            // After the refresh the ended bag is gone, but the open page belongs to the other bag
            // and stays open.
            ClientHost.Pass(300);
            Assert.Null(Hf_ActivityManager.Instance.TimeGiftBag);
            Assert.False(page.IsClosed);
        }

        [Fact]
        public void PushesReachTheActivityTheyNameOnly()
        {
            Game.Boot();
            var day1 = Hf.EverydayRecharge.Mission.Datas.First(d => d.Data.TaskID == 1);
            // Gaining task 1 takes one tick to reach the client, and the server's part for module
            // 2, activity 201, group 0 records it as well.
            Hf.EverydayRecharge.Mission.Gained(1);
            ClientHost.Pass(1);
            Assert.True(day1.Gained);
            Assert.True(Part(2, 201, 0).Missions.First(m => m.Task == 1).Gained);

            // The same push for another activity of the module is not applied.
            var mission = new MsgGame_Update_Mission_PUSH { oMissonMgr = new MsgGame_MissionMgr() };
            // A push for activity 202 marking task 2 gained matches the module but not the
            // activity, so activity 201 must ignore it.
            mission.oMissonMgr.vecMission.Add(new MsgGame_Mission { uiTaskID = 2, uiCount = 60, bCompleted = true, bGained = true });
            PushComponent(2, 202, 0, MsgGameComponent.MsgId.MisstionLoad, mission);
            ClientHost.Pass(1);
            Assert.False(Hf.EverydayRecharge.Mission.Datas.First(d => d.Data.TaskID == 2).Gained);
        }

        [Fact]
        public void PopupQueueShowsTheAdvertisementFirstAndEachCloseShowsTheNext()
        {
            // The added centre activity carries a pop-up link, so an advertisement heads the
            // pop-up queue.
            Game.Boot(AdvertisedCentre());
            // The image url is the row's Link with the AD: prefix.
            Assert.Equal("AD:AD/Popup/1001", NodeAtPath(Panel<PageAdvertisement>(), "广告 图片").GetComponent<UIImage>().Url);
            // Tapping the dark backdrop closes the advertisement, and the next queued page opens.
            Assert.True(UiDriver.Tap("黑底 节点"));
            Assert.Null(Panel<PageAdvertisement>());
            var gifts = Panel<PageTimeGiftBag>();
            Assert.Same(Hf.TimeGiftBag, gifts.mParam);

            // Closing the first gift bag page opens the new gift bag page as the last panel. The
            // queue is not finished while pages remain in it.
            Assert.True(UiDriver.Tap("PageTimeGiftBag/关闭 节点"));
            Assert.True(gifts.IsClosed);
            var next = GameUi.Instance.Panels.Last();
            Assert.Same(Hf.NewTimeGiftBag, Assert.IsType<PageTimeGiftBag>(next).mParam);
            Assert.False(Hf.AdvertisementFinished);

            // Out of the main city the queue is dropped when a page closes.
            GameCore.Instance.CurrentState = eGameState.Activity;
            next.Close();
            Assert.True(Hf.AdvertisementFinished);
            // Dropping the queue also leaves no activity widget open.
            Assert.DoesNotContain(GameUi.Instance.Panels, p => p is BaseActivityWidget);
        }

        [Fact]
        public void VipTipComesBeforeTheActivityPagesAndItsCloseShowsTheNext()
        {
            // Two VIP days makes the VIP tip join the queue ahead of the activity pages.
            Game.Boot(PatchedData("server_state.json", state => state["Player"]["VipDays"] = 2));
            Assert.True(UiDriver.Tap("PageVIPRechargeTip/Close"));
            Assert.Null(Panel<PageVIPRechargeTip>());
            Assert.Same(Hf.TimeGiftBag, Panel<PageTimeGiftBag>().mParam);
            // After the activity pages come the player's supply boxes, then the level-up reward.
            Popup<DialogSupplyTreasureBox>();
            Assert.True(UiDriver.Tap("DialogSupplyTreasureBox/Close"));
            Assert.True(UiDriver.Tap("DialogGradeUpReward/Close"));
            // The queue is finished only after the last pop-up closes.
            Assert.True(Hf.AdvertisementFinished);
        }

        [Fact]
        public void PageClosedOverTheSupplyBoxDialogDoesNotOpenASecondOne()
        {
            Game.Boot();
            Popup<DialogSupplyTreasureBox>();
            // Opening the home entry over the supply box dialog and going back closes a page while
            // the dialog is up. That close must not queue a second supply box dialog.
            Tap("PageHome/Entry");
            Assert.True(UiDriver.Back());
            Assert.Single(GameUi.Instance.Panels.OfType<DialogSupplyTreasureBox>());
            // The grade-up reward is closed first, then the supply box, and after that no client
            // pop-up remains.
            Assert.True(UiDriver.Tap("DialogGradeUpReward/Close"));
            Assert.True(UiDriver.Tap("DialogSupplyTreasureBox/Close"));
            Assert.Empty(GameUi.Instance.Panels.OfType<ClientPopup>());
        }

        [Fact]
        public void HeadButtonOpensFirstRechargeAndHidesWhenEveryTierIsSoldOut()
        {
            Game.Boot();
            Assert.True(UiDriver.Tap("PageHead/首充"));
            Assert.Same(Hf.FirstRecharge, Panel<PageActivityFirstRecharge>().mParam);

            // Marking both tiers, 2001 and 2002, of module 11, activity 201, group 0 as bought
            // sells first recharge out.
            Game.Boot(PatchedData(("server_state.json", state => state["Parts"].AsArray().Add(new JsonObject
            {
                ["Module"] = 11, ["Activity"] = 201, ["Group"] = 0, ["Purchased"] = new JsonObject { ["2001"] = 1, ["2002"] = 1 },
            }))));
            // The dump shows the head node still present with its image, but hidden, and a tap on
            // it does nothing.
            Assert.Contains("首充 img=AD/Entry/11 [btn] (hidden)", UiDriver.Dump());
            Assert.False(UiDriver.Tap("PageHead/首充"));
        }

        [Fact]
        public void HomeEntryOpensTheLastHubAndShowsTheCentreCount()
        {
            Game.Boot();
            var home = Panel<PageHome>();
            // With the shipped state the tip count is above zero and equals the manager's centre
            // bonus count.
            Assert.True(home.ActivityCenterTipCount > 0);
            Assert.Equal(Hf.GetActivityCenterBonusCount(), home.ActivityCenterTipCount);
            // While National Day is open it owns the entry image, and tapping the entry opens its
            // page.
            Assert.Equal("AD:AD/Entry/NationalDay2020", home.EntryImage.Url);
            Assert.True(home.TapEntry());
            Assert.Same(Hf.NationalDay2020, Panel<PageActivityNationalDay2020>().mParam);

            // Without National Day the entry is the combat action's, on its own exchange page.
            Game.Boot(PatchedData("server_state.json", state => state["ActivityTimes"].AsArray().Remove(TimeOf(state, 9))));
            Assert.True(Panel<PageHome>().TapEntry());
            Assert.Same(Hf.CombatAction, Panel<PageActivityExchange2>().mParam);

            // Without a hub activity (Aegis, Christmas, Seed, exchanges, National Day) there is no entry.
            int[] hubs = { 8, 9, 10, 13 };
            Game.Boot(PatchedData(("server_state.json", state =>
            {
                var times = state["ActivityTimes"].AsArray();
                // ToList copies the matches first, so the array is not changed while Where is
                // still walking it.
                foreach (var t in times.Where(t => hubs.Contains((int)t["uiModuleID"])).ToList()) times.Remove(t);
            })));
            Assert.False(Panel<PageHome>().ShowEntry);
        }

        [Fact]
        public void DropItemCountsLoadAtTheFirstTick()
        {
            Game.Boot();
            // Drop counts are zero right after boot and load at the first five-minute tick. Item
            // 1001 then shows 3 today and one record, whose index 0 is day 1; index 1 is past the
            // end and throws.
            Assert.Equal(0, Hf.GetTodayDropItemCount(1001));
            ClientHost.Pass(5 * 60);
            Assert.Equal(3, Hf.GetTodayDropItemCount(1001));
            Assert.Equal(1, Hf.FindDropItem(1001, 0).Day);
            Assert.ThrowsAny<Exception>(() => Hf.FindDropItem(1001, 1));
        }

        [Fact]
        public void SupplyJumpRunsTheLimitedSupplyOfTheCentreActivity()
        {
            Game.Boot(AdvertisedCentre());
            // Jump type 2 picks the centre activity whose row has JumpType 2. PushState then
            // enters PageSupply with that activity as the state parameter.
            Supply.GetILRuntimeSupply(2);
            Supply.PushState();
            Assert.Equal(eGameState.PageSupply, GameCore.Instance.CurrentState);
            Assert.Same(Hf.ActivityCenterActivities[1001], GameCore.Instance.StateParam);
            var page = GameUi.Instance.CreatePanel<PageSupply>();
            Supply.DoILRuntimeJump();
            // The jump runs the limited-time supply once and the plain supply not at all.
            Assert.Equal((1, 0), (page.LimitTimeSupplyRuns, page.SupplyRuns));

            // An unknown jump type such as 99 runs neither supply, so both counters stay as they
            // were.
            Supply.GetILRuntimeSupply(99);
            Supply.DoILRuntimeJump();
            Assert.Equal((1, 0), (page.LimitTimeSupplyRuns, page.SupplyRuns));
        }

        [Fact]
        public void SelfTestsLogAndAddTheirComponent()
        {
            Game.Boot();
            var log = new StringWriter();
            var err = Console.Error;
            // The self-tests log through Debug, which writes to Console.Error here, so redirecting
            // that writer captures the logs.
            Console.SetError(log);
            UnityEngine.Debug.Enabled = true;
            var go = new GameObject("test");
            try
            {
                TestCLRRedirection.RunTest();
                TestMonoBehaviour.RunTest(go);
                TestMonoBehaviour.RunTest2(go);
            }
            finally
            {
                // The finally block turns logging off and restores the writer even when a
                // self-test throws, so later tests are not affected.
                UnityEngine.Debug.Enabled = false;
                Console.SetError(err);
            }
            Assert.Contains("看看这行的详细Log信息", log.ToString());
            Assert.Contains("!!! SomeMonoBehaviour2.Test2", log.ToString());
            // Two SomeMonoBehaviour2 components are on the object, counting inactive ones as well.
            Assert.Equal(2, go.GetComponentsInChildren<MonoBehaviour>(true).Count(c => c.GetType().Name == "SomeMonoBehaviour2"));
        }

        [Fact]
        public void ShutdownDropsTheManagersAndTheHeadButton()
        {
            Game.Boot();
            var head = Panel<PageHead>();
            // The head holds exactly one first-recharge node while the manager lives.
            Assert.Single(Nodes(head, "首充"));
            Program.Shutdown();
            Assert.Null(Hf_ActivityManager.Instance);
            Assert.Empty(Nodes(head, "首充"));
            // Update also needs the instance, so it fails once the instance is gone.
            Assert.Throws<NullReferenceException>(() => Hf_ActivityManager.Update());
        }

        [Fact]
        public void StandIn_DialogConfirmRunsItsActionAndCloses()
        {
            Game.Boot();
            var ran = 0;
            var dialog = (DialogTimeSupply)ILRuntimeUtils.CreatePanel<DialogTimeSupply>();
            dialog.Action = () => ran++;
            // The confirm tap runs the action once and closes the dialog.
            Assert.True(UiDriver.Tap("DialogTimeSupply/确认按钮"));
            Assert.Equal(1, ran);
            Assert.Null(Panel<DialogTimeSupply>());
        }
    }
}
