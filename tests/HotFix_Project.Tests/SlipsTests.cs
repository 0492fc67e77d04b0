namespace HotFix_Project.Tests
{
    /// <summary>Jobs played on a changed state that no other job test reaches: an ended daily window, an ended gift bag.</summary>
    public class SlipsTests : IDisposable
    {
        public void Dispose() => Program.Shutdown();

        [Fact]
        public void GameTeamShopOpensOnceTheDailyQuestWindowIsOver()
        {
            Game.Boot(PatchedData("tables/TableActivityMissionMain.json", rows =>
                rows.AsArray().First(r => (int)r["ModuleID"] == 15 && (int)r["GroupID"] == 1)["EndTime"] = "2025-01-02 00:00:00"));
            Popup<PageGameTeamHome>();
            Tap("兑换商店 按钮");
            var quest = Panel<PageGameTeamQuest>();
            Assert.True(Shown(quest, "兑换面版 节点"));
            Assert.False(CanTap(quest, "Quest"));
        }

        [Fact]
        public void AnEndedGiftBagLeavesTheOtherBagsPageOpen()
        {
            Game.Boot(PatchedData("server_state.json", s =>
            {
                var t = s["ActivityTimes"].AsArray().First(x => (int)x["uiModuleID"] == 1 && (int)x["uiActivityID"] == 1);
                t["strDate"] = "2024-12-30"; t["strTime"] = "10:02:00"; t["uiDay"] = 3;
            }));
            Tap("关闭 节点");
            var page = Panel<PageTimeGiftBag>();
            Assert.Same(Hf_ActivityManager.Instance.NewTimeGiftBag, page.mParam);
            ClientHost.Pass(300);
            Assert.Null(Hf_ActivityManager.Instance.TimeGiftBag);
            Assert.False(page.IsClosed);
        }
    }
}
