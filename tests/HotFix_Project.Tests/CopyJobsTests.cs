/*
 * Boots the shipped data and closes the login pop-ups until the activity PvE page or the common
 * copy page is up. It then plays fights by hand and by auto-fight, energy purchases, and the halo
 * exchange. The tests read energy and prices from node texts and item counts from the client's
 * item manager.
 */
namespace HotFix_Project.Tests
{
    public class CopyJobsTests
    {
        [Fact]
        public void PvEStageIsFoughtByHandAndAutomatically()
        {
            Game.Boot();
            var page = Popup<PageActivityPvE>();
            // The halo shop's rows sit in the exchange tab: their buy button takes no tap from the challenge tab.
            Assert.False(UiDriver.Tap("购买 按钮"));
            Tap("挑战按钮");
            Tap("BtnOk");
            // A manual challenge moves the game into the team-setup state instead of fighting at
            // once.
            Assert.Equal(eGameState.ActCopyTeaming, GameCore.Instance.CurrentState);
            Tap("自动战斗按钮");
            Tap("自动战斗一次按钮");
            Tap("BtnOk");
            var result = Panel<DialogActivityPvE>();
            // Confirming the auto fight closes the confirm dialog and opens the result dialog with
            // one fight entry.
            Assert.Null(Panel<DialogChallengeConfirm>());
            Assert.Single(Items<ElementActivityPvEAutoFight>(result));
            Assert.Equal("110", Text(page, "当前剩余能量"));
            Tap("自动战斗十次按钮");
            Tap("BtnOk");
            // The ten fights' results arrive over time, so four seconds pass before the ten
            // entries are counted.
            ClientHost.Pass(4);
            Assert.Equal(10, Items<ElementActivityPvEAutoFight>(result).Length);
            Tap("自动战斗十次按钮");
            // The energy left after that can't pay for ten more fights, so a flash tip refuses
            // them.
            Assert.True(Tipped(TEXT.Activity_Challenge_Vigour_Unenough));
        }

        [Fact]
        public void PvEEnergyPackCostsMoreEachTimeUntilSoldOut()
        {
            Game.Boot();
            var page = Popup<PageActivityPvE>();
            Assert.Equal("30", Text(page, "充能价格"));
            Tap("充能按钮");
            Tap("BtnOk");
            // Each pack raises the next price, from 30 to 60.
            Assert.Equal("60", Text(page, "充能价格"));
            Assert.Equal("170", Text(page, "当前剩余能量"));
            Tap("充能按钮");
            Tap("BtnOk");
            Assert.Equal(110, ClientItem(2004));
            // After two packs, the sold-out text shows.
            Assert.True(Shown(page, "不能购买文本"));
            Tap("充能按钮");
            // The button still answers the tap, but no spend dialog opens.
            Assert.Null(Panel<DialogItemSpendTip>());
        }

        [Fact]
        public void PvEHaloShopExchangesOnceAndIsThenSoldOut()
        {
            Game.Boot();
            var page = Popup<PageActivityPvE>();
            Toggle(page, "recharge");
            Assert.True(Shown(page, "兑换节点"));
            // The player holds 1 halo, enough for one exchange that pays 10 gems.
            Assert.Equal("1", Text(page, "当前拥有halo文本"));
            long gems = ClientItem(1001);
            Tap("购买 按钮");
            Tap("BtnOk");
            var row = Items<ElementPvEExchange>(page).Single();
            Assert.Equal(gems + 10, ClientItem(1001));
            Assert.True(Shown(row, "已售罄节点"));
            // Once exchanged, the row shows sold out and its buy button is disabled.
            Assert.False(CanTap(row, "购买 按钮"));
        }

        [Fact]
        public void CommonCopyTiersOpenInTurnAndAreFought()
        {
            // Another goods of the activity has a price-change row; the energy goods has none.
            Game.Boot(PatchedData("tables/TableActivityGiftChangePrice.json", rows => rows.AsArray().Add(
                JsonNode.Parse("{\"ModuleID\":6,\"ActivityID\":201,\"GroupID\":0,\"GoodsID\":2062,\"PurchaseNum\":1,\"Price\":\"2004#99\"}"))));
            var page = Popup<PageCommonPVECopy>();
            // The third tier is locked and hides its challenge button.
            Toggle(page, "btn_03");
            Assert.True(Shown(page, "锁定提示"));
            Assert.False(Shown(page, "挑战"));
            Toggle(page, "btn_02");
            Assert.Equal("2000", Text(page, "推荐战力文本"));
            Assert.True(Shown(page, "挑战"));
            // The second tier can be challenged by hand but not auto-fought until it has been
            // cleared.
            Assert.False(CanTap(page, "自动战斗"));
            Toggle(page, "btn_01");
            Tap("挑战");
            Tap("BtnOk");
            Assert.Equal(eGameState.ActCopyTeaming, GameCore.Instance.CurrentState);
            Tap("自动战斗");
            // The energy is priced by its own NewPrice.
            Assert.Equal("20", Text(Panel<DialogCommonPVECopyChallengeConfirm>(), "充能价格"));
            Tap("自动战斗一次按钮");
            Tap("BtnOk");
            Assert.Single(Items<ElementCommonPVECopyAutoFight>(Panel<DialogCommonPVECopy>()));
            Assert.Equal("5", Text(page, "当前剩余能量"));
            Tap("挑战");
            // 5 energy left is too little, so a challenge shows the not-enough tip naming the
            // energy.
            Assert.True(Tipped(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, "Copy energy")));
        }

        [Fact]
        public void CommonCopyEnergyIsBoughtUpToItsLimit()
        {
            Game.Boot();
            var page = Popup<PageCommonPVECopy>();
            Tap("充能按钮");
            Tap("BtnOk");
            Assert.Equal("45", Text(page, "当前剩余能量"));
            Tap("充能按钮");
            Tap("BtnOk");
            Assert.Equal(160, ClientItem(2004));
            // After the second purchase the energy limit is reached and the button is disabled.
            Assert.False(CanTap(page, "充能按钮"));
        }
    }
}
