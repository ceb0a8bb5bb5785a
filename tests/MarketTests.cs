/*
 * Drives the market, the city stores, the bank and the shop screens through the host, and checks
 * that each purchase is settled by the server. The tests look at the coin bar, at what reaches
 * storage or the bag, and at the server's 402 messages when it refuses a spend. Number reads
 * prices from a screen dump, so the arithmetic in the assertions follows whatever the UI shows.
 * Post and PostRecord send form posts straight to the test server, which adds leaderboard data
 * that did not come through the client. Each test starts from a new game with 1000 coins and no
 * diamonds, and the expected balances are built on that.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using Sandbox;
using SimpleJSON;
using Xunit;

namespace SandboxTests
{
    /// <summary>
    /// The market tab and the city stores, the diamond shop and the bank, the debug tool's coins, the
    /// leaderboard.
    /// </summary>
    public class MarketTests : GameTestBase
    {
        /// <summary>
        /// Paths into the home page's market tab and into the quantity dialog that opens over it.
        /// </summary>
        const string Home = "UI Root/HomePage_new(Clone)";
        const string Market = Home + "/page1_market/marketBg";
        const string Buy = "UI Root/BuyItemFrame(Clone)/Container";

        /// <summary>
        /// Returns the first capture group of the pattern as an int. If nothing matches, the
        /// group's value is empty and int.Parse throws, which fails the test.
        /// </summary>
        static int Number(string screen, string pattern)
        {
            return int.Parse(Regex.Match(screen, pattern).Groups[1].Value);
        }

        [Fact]
        public void IngredientsFromTheMarketTabCartAndAnItemFromACityStoreArePaidThroughTheServer()
        {
            StartPastTheOpening();
            Host.Click(Home + "/tabBar/mf_tab1");
            // The lazy (?:.*\n)*? stops at the first price line after the greenTeaLeaves entry, so
            // the price read is that item's and not a later row's.
            int price = Number(Show(), "greenTeaLeaves\n(?:.*\n)*?\\s+price \"(\\d+)\"");
            Host.Click(Market + "/goods/goodsView/goodsGrid/greenTeaLeaves");
            Host.Click(Buy + "/count/btn_plus_bg");
            Host.Click(Buy + "/count/btn_plus_bg");
            Host.Click(Buy + "/btn_add2cart_bg");
            // The dialog opens at the count already in the cart; one more makes three.
            Host.Click(Market + "/goods/goodsView/goodsGrid/greenTeaLeaves");
            Host.Click(Buy + "/count/btn_plus_bg");
            Host.Click(Buy + "/count/btn_plus_bg");
            Host.Click(Buy + "/btn_add2cart_bg");
            Host.Click(Market + "/marketBottom/cartSummary/btn_cart");
            Host.Click(Market + "/cart/cartView/cartGrid/CartItem greenTeaLeaves/btn_minus");
            // The cart line shows the count and count times the unit price, so at a price of 10 it
            // would read x3: 30 coins.
            Assert.Contains("cart \"Green Tea Leaves x3: " + 3 * price + " coins\"", Show());

            // Confirming sends the cart to the server. The balance drops by 3 * price, the cart
            // empties, and the three leaves reach storage, which holds up to 30.
            Host.Click(Market + "/marketBottom/btn_confirmBuy_bg");
            Host.Wait(0.5f);
            string home = Show();
            Assert.Contains("msg \"Bought!\"", home);
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"" + (1000 - 3 * price) + "\"", home);
            Assert.Contains("cart \"Cart is empty\"", home);
            Host.Click(Market + "/marketBottom/cartSummary/btn_cart");
            Host.Click(Market + "/goods/goodsView/goodsGrid/greenTeaLeaves");
            Assert.Contains("storage \"In storage: 3/30\"", Show());
            Host.Click(Buy + "/btn_cancel_bg");

            // A city store, opened as the city block opens it (CityBlockFrame, BtnShoppingMsg).
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            MarketFrame.Instance.shopBuilding = App.Game.World.GetBuilding(0, 1, App.Game.World.GetBuildingIdOfType(0, 1, CityBuildingType.itemShop));
            App.Game.GUIFrameMgr.Active(GUIFrameID.MarketFrame);
            Host.Wait(0.5f);
            // Item 114003's config gives the row name in the store and its coin price, CostCount1.
            BagItemConfig drink = App.Game.GDHolder.GetBagItemConfig(114003);
            Host.Click("UI Root/MarketFrame(Clone)/Container/goods/goodsView/goodsGrid/" + drink.Name);
            Assert.Contains("coin \"" + drink.CostCount1 + "\"", Show());
            Host.Click("UI Root/PreviewBeforeBuyFrame(Clone)/Container/btn_buy");
            Host.Wait(0.5f);
            // Both purchases are now taken off the 1000 coins, and the drink must be in the bag.
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"" + (1000 - 3 * price - drink.CostCount1) + "\"", Show());
            Assert.True(User.HasBagItem(114003));
            // Any error the engine host logged during the test fails it.
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }

        [Fact]
        public void ASpendTheServerRefusesHandsNothingOverAndTheNextPurchaseGivesOnlyWhatItBought()
        {
            StartPastTheOpening();
            // With no diamonds the bank's gift box (three foods and an energy drink) is refused.
            Host.Click(Home + "/tabBar/mf_tab1");
            // market_4 is the bank that holds the gift box.
            Host.Click(Home + "/page1_market/marketsBtns/marketsGrid/market_4");
            Host.Click(Market + "/giftBoxes/btn_diamondBox");
            Host.Click("UI Root/commonDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(0.5f);
            // The server refuses because 0 diamonds is less than the 200 the box costs.
            Assert.Contains("msg \"Server error 402: not enough diamond: 0 < 200\"", Show());

            // Two yoga mats (300) and two large energy drinks (180) from the grocery leave 40 coins.
            Host.Click(Home + "/page1_market/marketsBtns/marketsGrid/market_3");
            foreach (string item in new[] { "Yoga Mat", "Yoga Mat", "Large Energy Drink", "Large Energy Drink" })
            {
                // Each item is bought on its own through its preview dialog, so the loop makes
                // four purchases: 1000 − 2 × 300 − 2 × 180 = 40.
                Host.Click(Market + "/goods/goodsView/goodsGrid/" + item);
                Host.Click("UI Root/PreviewBeforeBuyFrame(Clone)/Container/btn_buy");
                Host.Wait(0.5f);
            }
            Host.Click(Home + "/page1_market/marketsBtns/marketsGrid/market_0");
            int price = Number(Show(), "strawberry\n(?:.*\n)*?\\s+price \"(\\d+)\"");
            // Integer division gives how many strawberries 40 coins pay for. At a price of 15,
            // count is 2, which spends 30 and leaves 10.
            int count = 40 / price;
            Host.Click(Market + "/goods/goodsView/goodsGrid/strawberry");
            // The max button sets the count to 30, so the refusal quotes 30 * price against the 40
            // coins held.
            Host.Click(Buy + "/count/btn_max_bg");
            Host.Click(Buy + "/btn_add2cart_bg");
            Host.Click(Market + "/marketBottom/btn_confirmBuy_bg");
            Host.Wait(0.5f);
            string refused = Show();
            // The whole cart is refused: the balance stays at 40 and storage stays at 0/30.
            Assert.Contains("msg \"Server error 402: not enough coin: 40 < " + 30 * price + "\"", refused);
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"40\"", refused);
            Host.Click(Market + "/goods/goodsView/goodsGrid/strawberry");
            Assert.Contains("storage \"In storage: 0/30\"", Show());

            // The dialog opens at the 30 still in the cart; as many as 40 coins pay for are bought.
            for (int i = count; i < 30; i++)
                Host.Click(Buy + "/count/btn_minus_bg");
            // The minus clicks lower the dialog from 30 to count, so this cart fits the 40 coins.
            Host.Click(Buy + "/btn_add2cart_bg");
            Host.Click(Market + "/marketBottom/btn_confirmBuy_bg");
            Host.Wait(0.5f);
            string bought = Show();
            Assert.Contains("msg \"Bought!\"", bought);
            // Only what was bought is handed over: the coins drop by count * price, mana stays 0,
            // no unlock notification appears, and item 114003 is not in the bag.
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"" + (40 - count * price) + "\"", bought);
            Assert.Contains("manaGroup\n            icon <mana>\n            value \"0\"", bought);
            Assert.DoesNotContain("UnlockNotification", bought);
            Host.Click(Market + "/goods/goodsView/goodsGrid/strawberry");
            Assert.Contains("storage \"In storage: " + count + "/30\"", Show());
            Assert.False(User.HasBagItem(114003));

            // The city's grocer (MarketFrame, opened as the city block opens it) hands nothing over
            // for a cart the server refuses.
            Host.Click(Buy + "/btn_cancel_bg");
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            // The ingredient shop of the same city block, opened the same way as the item shop
            // above.
            MarketFrame.Instance.shopBuilding = App.Game.World.GetBuilding(0, 1, App.Game.World.GetBuildingIdOfType(0, 1, CityBuildingType.ingredientShop));
            App.Game.GUIFrameMgr.Active(GUIFrameID.MarketFrame);
            Host.Wait(0.5f);
            Host.Click("UI Root/MarketFrame(Clone)/Container/goods/goodsView/goodsGrid/strawberry");
            Host.Click(Buy + "/count/btn_max_bg");
            Host.Click(Buy + "/btn_add2cart_bg");
            Host.Click("UI Root/MarketFrame(Clone)/Container/bottom/btn_confirmBuy");
            Host.Wait(0.5f);
            // Only the coins left after the strawberries are checked. The required amount after
            // the < is not asserted.
            Assert.Contains("msg \"Server error 402: not enough coin: " + (40 - count * price) + " < ", Show());
            Host.Click("UI Root/MarketFrame(Clone)/Container/goods/goodsView/goodsGrid/strawberry");
            // Storage still holds exactly the strawberries bought before, so the refused cart
            // added nothing.
            Assert.Contains("storage \"In storage: " + count + "/30\"", Show());
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }

        [Fact]
        public void WithoutInAppPurchaseTheDiamondShopWaitsForAnAdAndTheBankTradesDiamondsForCoins()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            // The mana button on the resource bar opens IAPShopFrame.
            Host.Click(Home + "/TopArea/ResBar(Clone)/bar_bg/bg/manaGroup/btn_buyMana");
            string shop = Show();
            Assert.Contains("IAPShopFrame(Clone)", shop);
            // Without in-app purchase, the ad page shows as unavailable with no advGroup, while an
            // ad load for getDiamond has been requested.
            Assert.Contains("pages\n    adv\n      unavailable", shop);
            Assert.DoesNotContain("advGroup", shop);
            Assert.Contains("load getDiamond", AdsMgr.instance.requests);
            Host.Click("UI Root/IAPShopFrame(Clone)/tabs/tab1");
            // The second tab switches the shop to its iap page.
            Assert.Contains("pages\n    iap\n  charId", Show());
            Host.Click("UI Root/IAPShopFrame(Clone)/btn_close");
            Assert.DoesNotContain("IAPShopFrame(Clone)", Show());

            User.TryAddMana(60, 212);
            Host.Wait(0.2f);
            Host.Click(Home + "/tabBar/mf_tab1");
            Host.Click(Home + "/page1_market/marketsBtns/marketsGrid/market_4");
            // The bank row named IAPItem(Clone)#2 offers 5000 coins for 50 diamonds.
            Host.Click(Market + "/goods/goodsView/goodsGrid/IAPItem(Clone)#2");
            Assert.Contains("message \"Spend 50 diamonds for 5000 coins?\"", Show());
            Host.Click("UI Root/commonDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(0.5f);
            string bank = Show();
            // 1000 + 5000 = 6000 coins and 60 − 50 = 10 mana once the server has answered.
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"6000\"", bank);
            Assert.Contains("manaGroup\n            icon <mana>\n            value \"10\"", bank);
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }

        [Fact]
        public void TheDebugToolOpenedFromTheHomeScreenSetsTheCoinsThroughTheServer()
        {
            const string Tool = "UI Root/DebugTool(Clone)/Container";
            StartPastTheOpening();
            TakeTheHomeTour();
            Host.Click(Home + "/page3_cafe/buttons/btn_debug");
            // The tool opens with its coin field at 100.
            Assert.Contains("caption \"Set coins to\"\n      input [input: 100]", Show());
            Host.Type(Tool + "/money/input", "1500");
            Host.Click(Tool + "/money/btn_ok");
            Host.Click(Tool + "/btn_close");
            // Closing the tool and waiting two seconds gives the server time to answer the new
            // balance.
            Host.Wait(2f);
            string home = Show();
            Assert.DoesNotContain("DebugTool", home);
            // The bar shows the balance the server answered (DataSysUser.OnChangeMoneyDone).
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"1500\"", home);
        }

        [Fact]
        public void TheCitysBookStoreRestocksWhenOneRecipeIsLeftToLearn()
        {
            StartPastTheOpening();
            // Every dish book except 112009 is learned through its effectParam1, so exactly one
            // recipe is left to learn.
            foreach (BagItemConfig book in App.Game.GDHolder.GetAllDishBookConfig())
                if (book.id != 112009)
                    User.viewUser.LearnDish(book.effectParam1);
            CityBuilding library = App.Game.World.GetBuilding(0, 1, App.Game.World.GetBuildingIdOfType(0, 1, CityBuildingType.library));
            // The one book left is padded with random books, which may repeat it or each other.
            bool restocked = System.Threading.Tasks.Task.Run(() =>
            {
                for (int i = 0; i < 200; i++)
                    App.Game.Market.RefreshBookShop(library, true);
            }).Wait(20000);
            Assert.True(restocked);
        }

        /// <summary>
        /// Sends a synchronous form post to the test server's BaseUrl plus the action, and returns
        /// the response body as text. A new HttpClient is made and disposed for each call.
        /// </summary>
        static string Post(string action, Dictionary<string, string> fields)
        {
            using (HttpClient http = new HttpClient())
            {
                return http.PostAsync(Server.BaseUrl + action, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>A business day's record as the game uploads it (newRankData), for the session's character.</summary>
        static void PostRecord(string sessionId, string charName, short income, int dish, short count)
        {
            // The record is serialized the way the game saves records, and the income is also sent
            // as a separate form field.
            DailyInstanceRecord record = new DailyInstanceRecord();
            record.charName = charName;
            record.income = income;
            record.shopName = charName + "'s Tea";
            record.body = User.viewUser.myRole.bodyParam;
            record.dishesDone = new List<DailyInstanceRecord.DishStatics>();
            record.dishesDone.Add(new DailyInstanceRecord.DishStatics { type = dish, count = count });
            Post("newRankData", new Dictionary<string, string> { { "sessionId", sessionId }, { "income", "" + income }, { "chunk", SaveLoadMgr.GetSerializedRecordData(record) } });
        }

        [Fact]
        public void TheLeaderboardShowsTheServersBestDaysHighestIncomeFirst()
        {
            StartPastTheOpening();
            PostRecord(HttpSender.sessionId, "LiNa", 321, 52001, 12);
            // A login from another platformUid gets its own session, and that session then creates
            // the rival character Wang.
            string rival = JSON.Parse(Post("tryLogin", new Dictionary<string, string> { { "channel", "1" }, { "platformUid", "another-phone" }, { "os", "test" } }))["sessionId"];
            Post("createChar", new Dictionary<string, string> { { "sessionId", rival }, { "serverId", "1" }, { "charName", "Wang" }, { "charIndex", "1" }, { "force", "0" } });
            // 480 is more than LiNa's 321, so Wang must be ranked first.
            PostRecord(rival, "Wang", 480, 52002, 20);

            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/topBtns/btn_rank");
            string rank = Show();
            // Each row's text is sliced between the #1 and #2 markers, so the name, income and
            // dish checks apply to the right rank.
            int first = rank.IndexOf("rank \"#1\"");
            int second = rank.IndexOf("rank \"#2\"");
            Assert.True(first >= 0 && second > first);
            Assert.Contains("name \"Wang\"", rank.Substring(first, second - first));
            Assert.Contains("value \"480\"", rank.Substring(first, second - first));
            Assert.Contains("name \"LiNa\"", rank.Substring(second));
            Assert.Contains("name \"" + App.Game.GDHolder.GetDishConfig(52001).Name + "\"", rank.Substring(second));
            // LiNa's row shows dish 52001 by its configured name and the count of 12 as X12.
            Assert.Contains("count \"X12\"", rank.Substring(second));
            Host.Click("UI Root/RankFrame(Clone)/btn_close");
            Assert.DoesNotContain("RankFrame(Clone)", Show());
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }
    }
}
