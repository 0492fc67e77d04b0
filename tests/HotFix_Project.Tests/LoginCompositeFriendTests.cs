/*
 * Opens smaller login-time activities through their entries or the pop-up queue and taps their
 * buttons by node name. Each test then checks both sides of a claim: the client's item counts and
 * what GameServer.Current recorded, such as touches, gained days, gained missions, shares and
 * progress. OpenComposite and OpenInvite reach their pages the same way in every test that uses
 * them. A tap that must not be answered is checked with UiDriver.Tap returning false.
 */
namespace HotFix_Project.Tests
{
    /// <summary>Novice login, composite activity, game team, invite friend and questionnaire.</summary>
    public class LoginCompositeFriendTests : IDisposable
    {
        /// <summary>
        /// Shuts down after each test so every Boot starts without a manager.
        /// </summary>
        public void Dispose() => Program.Shutdown();

        [Fact]
        public void NoviceLoginClaimsTodayOnce()
        {
            Game.Boot();
            var login = Hf_ActivityManager.Instance.NoviceLogins[6301];
            // Novice login 6301 is on day 2, and opening its page sends a touch for it to the
            // server.
            Assert.Equal(2, login.CurDay);
            Tap("NoviceLogin6301");
            var page = Panel<PageNoviceLogin>();
            Assert.Contains("3,6301,0,n6301", GameServer.Current.Touches);
            long coins = Item(1001);
            Tap("领取 按键");
            // Claiming adds 200 of item 1001 and makes the server's gained list days 1 and 2.
            Assert.Equal(coins + 200, Item(1001));
            Assert.Equal(new uint[] { 1, 2 }, GameServer.Current.NoviceLogins.Find(n => n.Id == 6301).Gained);
            // Two item rows show their 已领取 marker, the earlier day and today.
            Assert.Equal(2, page.gameObject.GetComponentsInChildren<UiHandlerNode>(true)
                .Count(h => h.Handler is CommonNoviceLoginItem && h.gameObject.transform.Find("已领取").gameObject.activeSelf));
            // Today's reward is gained: the button no longer answers.
            Assert.False(UiDriver.Tap("领取 按键"));
        }

        /// <summary>
        /// Taps the 6401 entry and returns the composite page that it opens.
        /// </summary>
        static WidgetHandler OpenComposite()
        {
            Tap("Composite6401");
            return Panel<PageCompositeActivity>();
        }

        [Fact]
        public void CompositeShowsTodayAndClaimsTasksOfOpenTabsOnly()
        {
            Game.Boot();
            var page = OpenComposite();
            // The second day (day index 1) is today; its login tab lists the reached task.
            Assert.Contains("5,64010,0,c6401", GameServer.Current.Touches);
            Assert.Contains("5,64012,0,c6401", GameServer.Current.Touches);
            // Today's login task shows its count against its target, 2 of 2.
            Assert.Equal("Log in 2 days (2/2)", TextAtPath(page, "活动 视窗/Content/ElementCompositeActivity/描述 文本"));
            long coins = Item(1001);
            Tap("领取 按钮");
            // Claiming adds 40 of item 1001, shows the claimed button and moves the page's
            // completed count to 2 of 5.
            Assert.Equal(coins + 40, Item(1001));
            Assert.True(NodeAtPath(page, "活动 视窗/Content/ElementCompositeActivity/已领取 按钮").activeSelf);
            Assert.Equal("<color=yellow>2</color>/5", TextAtPath(page, "新服功能 节点/完成 进度"));
            // Day 3 has not begun: its task cannot be claimed.
            Tap("3");
            Assert.Contains("5,64013,0,c6401", GameServer.Current.Touches);
            Assert.False(UiDriver.Tap("领取 按钮"));
            // Day 1 has two tabs: its second slot (named "1") shows again.
            Tap("1");
            Assert.True(Shown(page, "1"));
        }

        [Fact]
        public void CompositeDayWithMoreTabsThanSlotsShowsTheFirstThree()
        {
            // Today (day 2) gets four tabs for the page's three tab slots.
            Game.Boot(PatchedData("tables/TableCompositeActivityTimeData.json", rows =>
            {
                foreach (var id in new[] { 6422, 6423, 6424 })
                {
                    // Cloning row index 2 keeps that row's day; only ID, TabID and the English
                    // name change.
                    var r = rows[2].DeepClone();
                    r["ID"] = id;
                    r["TabID"] = id;
                    r["TabNameEN"] = "Tab" + id;
                    rows.AsArray().Add(r);
                }
            }));
            var page = OpenComposite();
            // The third slot shows Tab6423, the second added row, so the first three tabs in table
            // order fill the slots and 6424 is left out.
            Assert.Equal("Tab6423", Text(page, "任务组合(3) 英文"));
        }

        [Fact]
        public void CompositeSaleIsBoughtWithIngotsOnce()
        {
            // The sale's {2} reads the third of its API's texts.
            Game.Boot(PatchedData(("tables/TableCompositeActivityApiText.json", rows => rows[3]["Condition2"] = "one,two,three,four"),
                ("tables/TableCompositeActivityTaskReward.json", rows => rows.AsArray().First(r => (int)r["ID"] == 6446)["Condition2"] = 3)));
            var page = OpenComposite();
            const string row = "活动 视窗/Content/ElementCompositeSaleActivity/";
            Assert.Equal("three crystals for 120 ingots (was 300)", TextAtPath(page, row + "描述 文本"));
            var buy = NodeAtPath(page, row + "领取 按钮").GetComponent<UIBtn>();
            long ingots = Item(2);
            // A buy needs the BtnOk confirm. It takes 120 of item 2 and gives 3 of item 1002, and
            // after that the button no longer clicks.
            Assert.True(buy.Click());
            Tap("BtnOk");
            Assert.Equal(ingots - 120, Item(2));
            Assert.Equal(3, Item(1002));
            Assert.True(NodeAtPath(page, row + "已领取 按钮").activeSelf);
            Assert.False(buy.Click());
        }

        [Fact]
        public void CompositeTargetRewardIsClaimedUpToTheReachedCount()
        {
            // The server lists first a composite activity that the client has no rule for.
            Game.Boot(PatchedData("server_state.json", s =>
            {
                var times = s["StartTimes"].AsArray();
                // Parse of the JSON string makes an independent copy, which gets id 6400 and is
                // placed at index 0.
                var other = JsonNode.Parse(times.First(t => (int)t["uiId"] == 6401).ToJsonString());
                other["uiId"] = 6400;
                times.Insert(0, other);
            }));
            var page = OpenComposite();
            var gain = NodeAtPath(page, "新服功能 节点/领取 按钮").GetComponent<UIBtn>();
            // One target reward is claimable. Claiming it gives 500 of item 1001 after a tick,
            // drops the count to 0 and leaves the button dead.
            Assert.Equal("1", TextAtPath(page, "新服功能 节点/奖励 数量"));
            long coins = Item(1001);
            Assert.True(gain.Click());
            ClientHost.Pass(1);
            Assert.Equal(coins + 500, Item(1001));
            Assert.Equal("0", TextAtPath(page, "新服功能 节点/奖励 数量"));
            Assert.False(gain.Click());
            page.Close();
        }

        [Fact]
        public void QuestionnaireOpensItsLinkAndGainsItsRewardOnce()
        {
            Game.Boot();
            var dialog = Popup<DialogQuestionnaire>();
            Assert.NotNull(dialog);
            Assert.Equal("200", TextAtPath(dialog, "礼物数量 文本"));
            Assert.Equal("prop:1001", NodeAtPath(dialog, "礼物icon 图标").GetComponent<UIImage>().Url);
            long coins = Item(1001);
            // Filling in opens the survey link through the SDK, marks the part's survey gained and
            // adds 200 of item 1001.
            Tap("填写问卷 按钮");
            Assert.Equal(new[] { "https://survey.example/hcn" }, SdkManager.OpenedUrls);
            Assert.True(Part(17, 1, 0).SurveyGained);
            Assert.Equal(coins + 200, Item(1001));
            // Gained: the link still opens, and no second claim is sent.
            Tap("填写问卷 按钮");
            Assert.Equal(2, SdkManager.OpenedUrls.Count);
            Assert.Equal(coins + 200, Item(1001));
        }

        [Fact]
        public void GameTeamDailyQuestIsClaimedWhenComplete()
        {
            Game.Boot();
            // The game team home comes from the pop-up queue; its quest button opens the quest
            // page.
            Assert.NotNull(Popup<PageGameTeamHome>());
            Tap("积分任务 按钮");
            var quest = Panel<PageGameTeamQuest>();
            long points = Item(6502);
            // The button tagged #1 belongs to an incomplete task and does not answer. The first
            // one claims task 6151 for 10 of item 6502.
            Assert.False(UiDriver.Tap("领取 按钮#1"));
            Tap("领取 按钮");
            Assert.Equal(points + 10, Item(6502));
            Assert.True(Part(15, 1, 1).Missions.Find(m => m.Task == 6151).Gained);
            Assert.True(NodeAtPath(quest, "任务面版 节点/任务容器 节点/UnitGameTeamQuestItem/已领取").activeSelf);
        }

        [Fact]
        public void GameTeamExchangeBuysUpToItsLimit()
        {
            // The second goods has Limit 0: no limit.
            Game.Boot(PatchedData("tables/TableActivityGoodsData.json", rows =>
                rows.AsArray().First(r => (int)r["GoodsID"] == 6172)["Limit"] = 0));
            Popup<PageGameTeamHome>();
            Tap("兑换商店 按钮");
            var quest = Panel<PageGameTeamQuest>();
            // Points start at 25. This exchange costs 10 and gives 100 of item 1001, leaving 15.
            // The two #1 exchanges then cost 5 each, which leaves 5.
            Assert.Equal("25", TextAtPath(quest, "兑换面版 节点/消耗道具数量 文本"));
            long coins = Item(1001);
            Tap("兑换 按钮");
            Tap("BtnOk");
            Assert.Equal(15, Item(6502));
            Assert.Equal("15", TextAtPath(quest, "兑换面版 节点/消耗道具数量 文本"));
            Assert.Equal(coins + 100, Item(1001));
            // The one allowed exchange is used up.
            Assert.False(UiDriver.Tap("兑换 按钮"));
            // The unlimited goods is exchanged again and again.
            Tap("兑换 按钮#1");
            Tap("BtnOk");
            Tap("兑换 按钮#1");
            Tap("BtnOk");
            Assert.Equal(5, Item(6502));
        }

        [Fact]
        public void GameTeamShopOpensOnceTheDailyQuestWindowIsOver()
        {
            // Ending group 1's window makes the shop button show the exchange panel, and the Quest
            // tab can no longer be tapped.
            Game.Boot(PatchedData("tables/TableActivityMissionMain.json", rows =>
                rows.AsArray().First(r => (int)r["ModuleID"] == 15 && (int)r["GroupID"] == 1)["EndTime"] = "2025-01-02 00:00:00"));
            Popup<PageGameTeamHome>();
            Tap("兑换商店 按钮");
            var quest = Panel<PageGameTeamQuest>();
            Assert.True(Shown(quest, "兑换面版 节点"));
            Assert.False(CanTap(quest, "Quest"));
        }

        static PageInviteFriendQuest OpenInvite(string button)
        {
            // The invite home comes from the pop-up queue, and the given button picks which part
            // of the quest page is shown.
            Assert.NotNull(Popup<PageInviteFriendHome>());
            Tap(button);
            return Panel<PageInviteFriendQuest>();
        }

        [Fact]
        public void InviteQuestIsClaimedWhenComplete()
        {
            Game.Boot();
            var page = OpenInvite("我的邀请码 按钮");
            Assert.Equal("A friend logs in 1 times today (1/1)", TextAtPath(page, "邀请码奖励 节点/邀请奖励容器 节点/UnitInviteFriendRewardItem/任务描述 文本"));
            long coins = Item(1001);
            Tap("领取 按钮");
            // Claiming gives 20 of item 1001 and marks task 6201 gained in group 1.
            Assert.Equal(coins + 20, Item(1001));
            Assert.True(Part(16, 1, 1).Missions.Find(m => m.Task == 6201).Gained);
            Assert.True(NodeAtPath(page, "邀请码奖励 节点/邀请奖励容器 节点/UnitInviteFriendRewardItem/已领取").activeSelf);
        }

        [Fact]
        public void InviteQuestListFollowsItsTabsOverTheDailyReload()
        {
            // The clock starts two minutes before midnight, so the five-minute pass crosses into
            // the next day.
            Game.Boot(PatchedData("server_state.json", s => s["Now"] = "2025-01-02 23:58:00"));
            var page = OpenInvite("我的邀请码 按钮");
            // The midnight reload refreshes all four mission sets; the daily tasks of my code stay listed.
            ClientHost.Pass(5 * 60);
            Assert.Equal("A friend logs in 1 times today (1/1)", TextAtPath(page, "邀请码奖励 节点/邀请奖励容器 节点/UnitInviteFriendRewardItem/任务描述 文本"));
        }

        [Fact]
        public void InviterCodeIsBoundOnlyWhenTyped()
        {
            Game.Boot();
            var page = OpenInvite("输入邀请码 按钮");
            // Draining earlier tips first leaves only this tap's tips to check.
            UiDriver.TakeTips();
            Tap("邀请码确定 按钮");
            // An empty code is refused with a flash tip, and nothing is bound.
            Assert.Equal(new[] { "Flash: " + TEXT.FRIEND_INVITE_CODE_CANT_NULL }, UiDriver.TakeTips());
            Assert.True(UiDriver.Type("邀请码输入框 节点", "FRIEND9"));
            Tap("邀请码确定 按钮");
            Assert.Equal(new[] { "Flash: " + TEXT.FRIEND_INVITE_SUCCESS }, UiDriver.TakeTips());
            Assert.Equal("Bound to Rowan (S3)", Text(page, "绑定玩家信息 文本"));
            // After binding, the text shows the inviter, and the input node is hidden.
            Assert.False(Node(page, "输入邀请码 节点").activeSelf);
        }

        [Fact]
        public void MyInviteCodeIsCopiedAndShared()
        {
            Game.Boot();
            var page = OpenInvite("我的邀请码 按钮");
            Assert.Equal("MYCODE1", Node(page, "邀请码显示 节点").GetComponent<UnityEngine.UI.InputField>().text);
            Tap("邀请码复制 按钮");
            // The copy button hands the code to the SDK, and the share dialog shows the same code.
            Assert.Equal(new[] { "MYCODE1" }, SdkManager.CopiedTexts);
            Tap("邀请码分享 按钮");
            var share = Panel<DialogShareActivityInviteFriend>();
            Assert.Equal("MYCODE1", TextAtPath(share, "邀请码 文本"));
            Tap("Share");
            // Sharing counts one share in group 0.
            Assert.Equal(1u, Part(16, 1, 0).Shares);
        }

        [Fact]
        public void InviteScoreRewardIsClaimedOnceReached()
        {
            Game.Boot();
            var page = OpenInvite("我的邀请码 按钮");
            // Button2 switches to the score rewards.
            Tap("Button2");
            long coins = Item(1001);
            // 15 points: the 10-point tier is reached, the 30-point one is not.
            var gains = NodeAtPath(page, "积分奖励 节点/积分奖励容器 节点").GetComponentsInChildren<UIBtn>().Where(b => b.name == "领取 按钮").ToArray();
            Assert.False(gains[1].Click());
            Assert.True(gains[0].Click());
            ClientHost.Pass(1);
            // The reached tier gives 50 of item 1001 and is recorded as gained at 10.
            Assert.Equal(coins + 50, Item(1001));
            Assert.Contains(10u, Part(16, 1, 0).ProgressGained);
        }
    }
}
