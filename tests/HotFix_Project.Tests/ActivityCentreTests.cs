/*
 * Tests the activity centre end to end. Each test boots the game with Game.Boot, sometimes after
 * PatchedData edits a JSON table or the server state. Most tests then open the centre by pushing
 * the Activity state and let the client clock run with ClientHost.Pass. They tap nodes by name and
 * check node texts, item counts and what GameServer.Current recorded. A name ending in "#n", or an
 * index argument, picks among nodes that share a name, counted from 0. Assert.False on
 * UiDriver.Tap or Type checks that a control takes no input.
 */
namespace HotFix_Project.Tests
{
    /// <summary>The activity centre's jobs, opened as the client opens it: GameCore.PushState(Activity, ...).</summary>
    public class ActivityCentreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every [Fact] and disposes it afterwards, pass or fail,
        /// so Program.Shutdown runs after each test.
        /// </summary>
        public void Dispose() => Program.Shutdown();

        /// <summary>The newest open centre page, whose nodes the tests read.</summary>
        static PageActivityCenter Centre => Panel<PageActivityCenter>();

        static PageActivityCenter OpenCentre(string tab = null)
        {
            // The Pass(1) that follows lets the client clock move on before any tab is tapped or
            // the page is returned. With no tab given, the page keeps the tab it picked itself,
            // which is the tasks tab in these tests.
            GameCore.Instance.PushState(eGameState.Activity, null);
            ClientHost.Pass(1);
            if (tab != null) Tap(tab);
            return Centre;
        }

        [Fact]
        public void CentreOpensFromHomeAndSwitchesTabs()
        {
            Game.Boot();
            var page = OpenCentre();
            Assert.NotNull(page);
            // Opening the centre records a touch of type 1 with both ids 0 and an empty version.
            Assert.Contains("1,0,0,", GameServer.Current.Touches);
            // The first tab by TabID (tasks) is selected and its task rows are built.
            Assert.True(Shown(Centre, "活动任务 视窗"));
            Assert.Equal("Log in 3 days (3/3)", Text(Centre, "描述 文本"));
            // The task rows' dates read as month/day hours:minutes for both start and end.
            Assert.Equal("1/1 00:00~2/1 00:00", Text(Centre, "活动 日期 "));
            // The tasks tab's red dot counts its one claimable task.
            Assert.Equal(1, Node(Centre, "Daily tasks").GetComponentsInChildren<UiHandlerNode>().Select(h => h.Handler).OfType<UnitBonusCountTips>().Single().Count);
            Tap("Notice");
            // Switching to the notice tab records a touch naming its TabID 6003 and the version
            // "v6003".
            Assert.Contains("1,6003,0,v6003", GameServer.Current.Touches);
            Assert.Equal("Server maintenance on Friday.", Text(Centre, "活动通知 文本 "));
            Assert.False(Shown(Centre, "活动任务 视窗"));
            Tap("Month sign-in");
            Assert.True(Shown(Centre, "月签 节点"));
            Assert.False(Shown(Centre, "活动 节点"));
            Tap("Daily tasks");
            // The details button of the tasks tab opens a PageCommonTip.
            Tap("活动 详情 ");
            Assert.NotNull(Panel<PageCommonTip>());
        }

        [Fact]
        public void AdvertisementOpensTheCentreOnItsTab()
        {
            Game.Boot(PatchedData(("tables/TableActivityCenterTask.json", rows =>
            {
                // The notice row (TabID 6003) gets the link that the advertisement image follows,
                // and two VIP days make a VIP tip due after the advertisement.
                foreach (var r in rows.AsArray()) if ((int)r["TabID"] == 6003) r["Link"] = "Centre/NoticeAd";
            }), ("server_state.json", s => s["Player"]["VipDays"] = 2)));
            var ad = Panel<PageAdvertisement>();
            Assert.NotNull(ad);
            Tap("广告 图片");
            Assert.True(ad.IsClosed);
            Assert.NotNull(Panel<PageActivityCenter>());
            Assert.Equal("Server maintenance on Friday.", Text(Centre, "活动通知 文本 "));
            Assert.True(Hf_ActivityManager.Instance.AdvertisementFinished);
            // The image ends the login pop-ups: neither the VIP tip due next nor the supply boxes open over the centre.
            Assert.Null(Panel<PageVIPRechargeTip>());
            Assert.Null(Panel<DialogSupplyTreasureBox>());
            Centre.Close();
            // Closing the centre opened from the advertisement returns the game to MainCity.
            Assert.Equal(eGameState.MainCity, GameCore.Instance.CurrentState);
        }

        [Fact]
        public void TaskRewardIsClaimedOnceReached()
        {
            Game.Boot();
            OpenCentre();
            long coins = Item(1001);
            // Row 0 is the reached login task (3/3), row 1 the one at 1/5.
            Assert.False(UiDriver.Tap("领取 按钮#1"));
            Tap("领取 按钮");
            Assert.True(Shown(Centre, "已领取 按钮"));
            Assert.False(Shown(Centre, "领取 按钮"));
            // The reached task pays 100 of item 1001, and the server marks task 6001, Order 1, as
            // gained.
            Assert.Equal(coins + 100, Item(1001));
            Assert.True(GameServer.Current.Centre.Tasks.Find(t => t.Id == 6001 && t.Seq == 1).Gained);
        }

        [Fact]
        public void ExchangeTaskRedeemsThroughItsDialogUntilItemsRunOut()
        {
            Game.Boot();
            OpenCentre();
            // The exchange row needs 2 of item 6501 each time; 5 are owned.
            Assert.Equal("<color=green>5</color>/2", Text(Centre, "兑换1 数量绿 文本"));
            Tap("领取 按钮#2");
            var dialog = Panel<DialogAchieveExchange>();
            Tap("增加 按钮");
            Assert.Equal("2", TextAtPath(dialog, "数量 文本"));
            Tap("确定 按钮");
            Assert.True(dialog.IsClosed);
            // After one tap on the increase button the quantity reads 2. At 2 items each, 5 − 4
            // leaves 1, and the server's count for task 6001, Order 3, rises to 2.
            Assert.Equal(1, Item(6501));
            Assert.Equal(2u, GameServer.Current.Centre.Tasks.Find(t => t.Id == 6001 && t.Seq == 3).Count);
            // One left: the row can no longer be redeemed.
            Assert.Equal("<color=red>1</color>/2", Text(Centre, "兑换1 数量红 文本"));
            Assert.False(UiDriver.Tap("领取 按钮#2"));
        }

        [Fact]
        public void ExchangeTaskWithoutACountedLimitOffersWhatItsItemsAllow()
        {
            // Condition2 -1: no counted limit; the 5 items owned allow two redemptions.
            Game.Boot(PatchedData("tables/TableActivityCenterTaskReward.json", rows =>
                rows.AsArray().First(r => (int)r["Order"] == 3)["Condition2"] = -1));
            // Opened on the tasks tab, where the exchange row is the third claim button.
            OpenCentre();
            Tap("领取 按钮#2");
            Tap("增加 按钮");
            Assert.Equal("2", TextAtPath(Panel<DialogAchieveExchange>(), "数量 文本"));
        }

        [Fact]
        public void MonthSignRepairsMissedDaysForTheirPriceAndSignsToday()
        {
            Game.Boot();
            OpenCentre("Month sign-in");
            long ingots = Item(2);
            Tap("月签 一键补领");
            Tap("BtnOk");
            // Item 2 is the ingot. Confirming with BtnOk repairs the two listed days for 30 ingots
            // in all.
            Assert.Equal(ingots - 30, Item(2));
            Assert.Equal(new[] { "2024-12-31", "2025-01-01" }, GameServer.Current.Centre.MonthSigns.Select(s => s.Day));
            // Nothing is left to repair.
            Assert.False(UiDriver.Tap("月签 一键补领"));
            Tap("签到 按钮");
            // Signing today adds the third entry, and three signed markers are shown.
            Assert.Equal(3, GameServer.Current.Centre.MonthSigns.Count);
            Assert.Equal(3, Nodes(Centre, "已签到 节点").Count(n => n.activeSelf));
        }

        [Fact]
        public void FoundationIsBoughtOnlyWhenPaid()
        {
            Game.Boot();
            OpenCentre("Foundation");
            Assert.Equal("$98", Text(Centre, "基金 金额"));
            Tap("基金 购买");
            // The first tap sends one payment request, but without PayAnswerForTest the payment
            // gets no success answer and the foundation stays unbought.
            Assert.Single(SdkManager.Payments);
            Assert.False(GameServer.Current.Centre.Foundations.Find(f => f.Id == 6004).Bought);
            SdkManager.PayAnswerForTest = true;
            Tap("基金 购买");
            Assert.True(GameServer.Current.Centre.Foundations.Find(f => f.Id == 6004).Bought);
            // Once bought, the purchase button takes no further tap.
            Assert.False(UiDriver.Tap("基金 购买"));
        }

        [Fact]
        public void WelfareTiersAndBigRewardAreClaimedOnce()
        {
            Game.Boot();
            OpenCentre("Foundation");
            Tap("全民福利 页签");
            Assert.True(Shown(Centre, "全民福利 节点"));
            Tap("领奖 节点");
            // Tapping the tier node claims tier 6041; the big reward is 6043.
            Assert.Contains(6041u, GameServer.Current.Centre.Foundations.Find(f => f.Id == 6004).Gained);
            Tap("全民福利 大奖");
            Assert.Contains(6043u, GameServer.Current.Centre.Foundations.Find(f => f.Id == 6004).Gained);
            // After the big reward is claimed, its image switches to the opened-box picture.
            Assert.Equal("Props:" + TEXT.Activity_Foundation_GodBoxOpenUrl, Node(Centre, "全民福利 大奖").GetComponent<UIImage>().Url);
            // Earlier tips are drained first, so the next check sees only the repeat tap's
            // "already gained" flash.
            UiDriver.TakeTips();
            Tap("全民福利 大奖");
            Assert.Equal(new[] { "Flash: " + TEXT.Activity_Foundation_RewardGained }, UiDriver.TakeTips());
        }

        [Fact]
        public void AssemblyWelfareMilestonesAreClaimedOnceReached()
        {
            Game.Boot();
            var page = OpenCentre("Assembly welfare");
            var welfare = Node(Centre, "集结福利 节点");
            // Each digit node under 集结人数 is read by the path "集结人数/i" for i = 0 to 2.
            Assert.Equal(new[] { "6", "0", "0" }, Enumerable.Range(0, 3).Select(i => welfare.transform.Find("集结人数/" + i).gameObject.GetComponent<UIText>().text.ToString()));
            long coins = Item(1001);
            // Milestones 100 and 500 are reached; 1000 is not, so it takes no tap.
            Assert.False(UiDriver.Tap("2"));
            Tap("0");
            Assert.Equal(coins + 50, Item(1001));
            // Claiming the first milestone pays 50 of item 1001 and stores threshold 100 in the
            // progress-gained list of part (module 12, activity 1, group 0).
            Assert.Equal(new uint[] { 100 }, Part(12, 1, 0).ProgressGained);
            Assert.True(welfare.transform.Find("活动奖励/0/已领取").gameObject.activeSelf);
        }

        [Fact]
        public void ChallengeCopyRunsFreeOnceThenNeedsItsTickets()
        {
            Game.Boot();
            OpenCentre("Challenge copy");
            Assert.Equal("Kestrel", Text(Centre, "活动名字"));
            Assert.Equal("3", Text(Centre, "机甲活动道具数量"));
            // The first run is free, so the one-run button shows the free label.
            Assert.Equal(TEXT.UI_BUT_TIP_FREE, Text(Centre, "机甲活动一次文本"));
            long coins = Item(1001);
            Tap("机甲活动一次按钮");
            var dialog = Panel<DialogChallengeCopy>();
            Assert.Single(Items<ElementActivityChallengeCopy>(dialog));
            // The run's unit card (6601) is the player's first unit 6611: its share page opens.
            Assert.Equal("6611", Text(Panel<PageShareMS>(), "Gundam"));
            Assert.Equal(coins + 10, Item(1001));
            // The free run leaves the 3 tickets (item 6631) untouched, pays 10 of item 1001 and
            // marks level 6621 passed in part (14, 1, 1).
            Assert.Equal(3, Item(6631));
            Assert.True(Part(14, 1, 1).Levels.Find(l => l.Level == 6621).Passed);
            // The dialog's own run spends a ticket; both counts follow.
            Tap("自动战斗一次按钮");
            Tap("BtnOk");
            // The dialog's run costs one ticket, 3 → 2, and both the dialog's count and the
            // centre's count show 2.
            Assert.Equal(2, Item(6631));
            Assert.Equal("2", Text(dialog, "当前行动力"));
            Assert.Equal("2", Text(Centre, "机甲活动道具数量"));
            // Ten runs need ten tickets; two are owned.
            dialog.Close();
            UiDriver.TakeTips();
            Tap("机甲活动十次按钮");
            // Ten runs need ten tickets and only 2 are owned, so the tap only flashes the
            // not-enough message with the ticket's name.
            Assert.Equal(new[] { "Flash: " + string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, "Mech ticket") }, UiDriver.TakeTips());
        }

        [Fact]
        public void ChallengeCopyStaminaStageAddsNoTicketRunsToTheBadges()
        {
            // Clearing ItemID on level 6622 makes it the stamina stage that the badges leave out.
            Game.Boot(PatchedData("tables/TableActivityChallengeData.json", rows => rows.AsArray().First(r => (int)r["Level"] == 6622)["ItemID"] = ""));
            Assert.Equal("11", Text(Panel<PageHome>(), "ActivityCenterTip"));
            OpenCentre();
            // The tab and its copy's sub-tab count three tickets at one a run and the free run; the stamina stage adds nothing.
            Assert.Equal(new[] { 4, 4 }, Node(Centre, "Challenge copy").GetComponentsInChildren<UiHandlerNode>().Select(h => h.Handler).OfType<UnitBonusCountTips>().Select(t => t.Count));
        }

        /// <summary>Activity 1's main row of the challenge copy ends at 10:02; a copy of it for activity 2 opens at 10:01.</summary>
        static readonly (string, Action<JsonNode>) NextStageMainRow = ("tables/TableActivityChallengeMain.json", rows =>
        {
            var m = rows.AsArray().First(r => (int)r["ModuleID"] == 14);
            // The copy is taken by serialising and reparsing before EndTime is set. So it keeps
            // the original end and is a separate node from m, and edits to either do not touch the
            // other.
            var next = JsonNode.Parse(m.ToJsonString());
            m["EndTime"] = "2025-01-02 10:02:00";
            next["ActivityID"] = 2; next["StartTime"] = "2025-01-02 10:01:00";
            rows.AsArray().Add(next);
        });

        [Fact]
        public void ChallengeCopyMovesOnToTheNextActivityWhenItsTimeEnds()
        {
            // Activity 1 ends at 10:02; activity 2 of the module opens at 10:01.
            Game.Boot(PatchedData(
                ("server_state.json", s =>
                {
                    // Only the module-14 time entry is changed, and a clone of it then points at
                    // activity 2 from 2025-01-02 10:01.
                    var times = s["ActivityTimes"].AsArray();
                    var t = times.First(x => (int)x["uiModuleID"] == 14);
                    t["strDate"] = "2024-12-26"; t["strTime"] = "10:02:00"; t["uiDay"] = 7;
                    var next = JsonNode.Parse(t.ToJsonString());
                    next["uiActivityID"] = 2; next["strDate"] = "2025-01-02"; next["strTime"] = "10:01:00";
                    times.Add(next);
                }),
                ("tables/TableActivityMainTableData.json", rows => rows.AsArray().Add(JsonNode.Parse("{\"ModuleID\":14,\"ActivityID\":2}"))),
                NextStageMainRow,
                ("tables/TableActivityChallengeData.json", rows =>
                {
                    // ToList snapshots the module-14 rows before copies are added, so the loop
                    // does not walk the array it is growing. Each copy's level is raised by 10:
                    // 6621 → 6631 and 6622 → 6632.
                    foreach (var r in rows.AsArray().Where(r => (int)r["ModuleID"] == 14).ToList())
                    {
                        var next = JsonNode.Parse(r.ToJsonString());
                        next["ActivityID"] = 2; next["Level"] = (int)r["Level"] + 10;
                        rows.AsArray().Add(next);
                    }
                })));
            var copy = Hf_ActivityManager.Instance.ChallengeCopy;
            Assert.Equal(1, copy.ActivityId);
            // Running the clock 300 on carries it past activity 1's end.
            ClientHost.Pass(300);
            // The manager keeps the same ChallengeCopy instance and moves it on to activity 2,
            // with its time entry and its levels 6631 and 6632.
            Assert.Same(copy, Hf_ActivityManager.Instance.ChallengeCopy);
            Assert.Equal(2, copy.ActivityId);
            Assert.Equal(2u, copy.Time.uiActivityID);
            Assert.Equal(new[] { 6631, 6632 }, copy.Challenge.DatasDic[1].Select(d => d.Data.Level));
            Assert.True(ActivityUtils.IsValidActivity(copy.Time));
        }

        [Fact]
        public void ChallengeCopyIsDroppedWhenItsNextStageHasNoTime()
        {
            // Activity 1 ends at 10:02; a main row of activity 2 is open, but no time entry leads to it.
            Game.Boot(PatchedData(
                ("server_state.json", s =>
                {
                    var t = s["ActivityTimes"].AsArray().First(x => (int)x["uiModuleID"] == 14);
                    t["strDate"] = "2024-12-26"; t["strTime"] = "10:02:00"; t["uiDay"] = 7;
                }),
                NextStageMainRow));
            // With no time entry for activity 2, the copy has nothing to move to, and the manager
            // drops it.
            ClientHost.Pass(300);
            Assert.Null(Hf_ActivityManager.Instance.ChallengeCopy);
        }

        [Fact]
        public void TaskRowsLeadToTheMallAndTheSurvey()
        {
            Game.Boot();
            OpenCentre();
            UiDriver.TakeTips();
            Tap("充值 按钮");
            // The recharge row's button flashes a link tip to MallRecharge instead of paying.
            Assert.Equal(new[] { "Link: MallRecharge" }, UiDriver.TakeTips());
            // The index 3 reads the fourth row's description: recharge 60, with 30 done.
            Assert.Equal("Recharge 60 (30/60)", Text(Centre, "描述 文本", 3));
            Tap("填写问卷 按钮");
            // The survey button opens its address through SdkManager.
            Assert.Equal(new[] { "https://survey.example/hcn" }, SdkManager.OpenedUrls);
        }

        [Fact]
        public void RewardDialogShowsRewardsInBatchesOfSix()
        {
            Game.Boot();
            // Eight rewards of item 1001, counts 1 to 8. At six per batch the first close shows
            // the remaining two, and the second close ends the dialog.
            Hf_ActivityManager.Instance.CreateRewardDialog(Enumerable.Range(1, 8).Select(i => new ProtoMsg.Item { uiId = 1001, uiCount = (uint)i }).ToList());
            var dialog = Panel<DialogActivityGianReward>();
            Assert.NotNull(dialog);
            Tap("关闭 节点");
            Assert.False(dialog.IsClosed);
            Tap("关闭 节点");
            Assert.True(dialog.IsClosed);
        }

        [Fact]
        public void InvitationCodeIsUsedOnceTypedAndTiersShowTheirProgress()
        {
            // Level 10 is below the invitation's level of 20.
            Game.Boot(PatchedData("server_state.json", state => state["Player"]["Level"] = 10));
            OpenCentre("Invite friends");
            // Below the invitation's level (20) the own code's tab stays shut; the rule tip reads the invitation's text.
            Assert.False(UiDriver.Tap("我的邀请码 页签"));
            Tap("邀请规则按钮");
            Assert.Equal("Share your code from level 20. Each friend who uses it counts towards your rewards.", Text(Panel<PageCommonTip>(), "Content"));
            Assert.Equal("2", Text(Centre, "邀请 人数"));
            // The inviter's first tier was reached twice and gained once.
            Assert.Equal("1/2", Text(Centre, "进度 文本", 1));
            UiDriver.TakeTips();
            Tap("使用 邀请码");
            // With the code field empty, the use button only flashes the can't-be-empty tip.
            Assert.Equal(new[] { "Flash: " + TEXT.FRIEND_INVITE_CODE_CANT_NULL }, UiDriver.TakeTips());
            Assert.True(UiDriver.Type("邀请码 文本", "FRIEND9"));
            Tap("使用 邀请码");
            Assert.Equal(new[] { "Flash: " + TEXT.FRIEND_INVITE_SUCCESS }, UiDriver.TakeTips());
            Assert.Equal("FRIEND9", GameServer.Current.Invite.OtherCode);
            Assert.True(Node(Centre, "邀请码 文本").GetComponent<UnityEngine.UI.InputField>().readOnly);
            // Once a code is used, the server keeps it, the field turns read-only and the use
            // button takes no further tap.
            Assert.False(UiDriver.Tap("使用 邀请码"));
        }

        [Fact]
        public void MyInvitationCodeIsCopiedAndSharedAsAScreenshot()
        {
            Game.Boot();
            OpenCentre("Invite friends");
            Tap("我的邀请码 页签");
            Assert.Equal("ME2025", Node(Centre, "我的邀请码 文本").GetComponent<UnityEngine.UI.InputField>().text);
            Tap("复制邀请码");
            Assert.Equal(new[] { "ME2025" }, SdkManager.CopiedTexts);
            Tap("分享按钮");
            var share = Panel<PageActivityShare>();
            // The share page's code text is the share prefix followed by the player's own code,
            // and its QR node is hidden.
            Assert.Equal(TEXT.Activity_Friendinvitation_Share + "ME2025", NodeAtPath(share, "邀请码").GetComponent<UIText>().text);
            Assert.False(NodeAtPath(share, "二维码").activeSelf);
            UiDriver.TakeTips();
            Tap("BtnShare_SaveLocal");
            Tap("BtnShare_Facebook");
            Assert.Equal(new[] { "Share: ESHARECHANNEL_SAVELOCAL", "Share: ESHARECHANNEL_FACEBOOK" }, UiDriver.TakeTips());
            // Two channel taps flash two share tips, yet the server records a single share of the
            // invitation code.
            Assert.Equal(new[] { "InvitationCode,ESHARETYPE_LINKURL" }, GameServer.Current.Shares);
            Tap("BtnClose");
            Assert.True(share.IsClosed);
        }
    }
}
