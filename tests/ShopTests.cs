/*
 * Runs the tea house from the home screen: the café details panel, the shop browser's promotion,
 * storage upgrade and replayed past day, rebuilding a day's customers, the kitchen, recruiting and
 * new shops. StartAtHome ends the opening and the home tour, then ReachCafeLevel sets the tea
 * house's reputation to the threshold of the wanted level and applies every upgrade that is due.
 * TeaHouse always reads the company's first shop. ClickChild clicks a row by its position when
 * several rows share a name. The coin totals in the assertions start from the new game's 1000.
 */
using Xunit;

namespace SandboxTests
{
    /// <summary>
    /// Running the shops from the home screen: the shop browser and its storage, past days, a new
    /// shop, the kitchen, and the staff.
    /// </summary>
    public class ShopTests : GameTestBase
    {
        const string Home = "UI Root/HomePage_new(Clone)";
        const string Browser = "UI Root/ShopBrowserFrame(Clone)";
        const string Kitchen = "UI Root/ShopKitchenFrame40003(Clone)";

        PBViewShop TeaHouse
        {
            // Index 0 of allShops, so a test that closes or reorders shops changes what this
            // returns.
            get { return User.viewUser.myCompany.allShops[0]; }
        }

        /// <summary>
        /// A new game on the home screen past the opening dialogue, with the home tour ended; the
        /// tea house has reached the given level, as business days (not played here) raise it.
        /// </summary>
        void StartAtHome(int cafeLevel)
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            App.Game.NewbieGuideMgr.FinishWholeGuides();
            ReachCafeLevel(cafeLevel);
        }

        /// <summary>The tea house reaches the given level, from the reputation it has.</summary>
        void ReachCafeLevel(int cafeLevel)
        {
            // Adds the threshold minus the current reputation, so the shop lands exactly on that
            // level's exp. A shop with 100 facing a threshold of 500 gains 400.
            User.ChangeReputation(TeaHouse, App.Game.GDHolder.GetShopLevelConfig(40003, cafeLevel).exp - TeaHouse.reputation);
            // CheckUpgrade is repeated until it returns false, so one call can cross many levels,
            // as StartAtHome(20) needs.
            while (TeaHouse.CheckUpgrade()) { }
            Host.Wait(0.5f);
        }

        /// <summary>A click on one of several rows that share a name.</summary>
        void ClickChild(string parentPath, int index)
        {
            // Clicks the child at that position under the parent through UICamera, then waits for
            // the UI to settle.
            UICamera.Click(SandboxHost.GameHost.Find(parentPath).transform.GetChild(index).gameObject);
            Host.Wait(0.5f);
        }

        [Fact]
        public void TheCafesDetailsShowTheReputationStillNeededAndTheNextLevelsDishesUntilTappedAgain()
        {
            const string Details = Home + "/page3_cafe/cafeInfo/btn_nextLevel";
            StartAtHome(2);
            // With 100 reputation on top of level 2's threshold, the panel must report 200 still
            // needed.
            User.ChangeReputation(TeaHouse, 100);
            Host.Click(Home + "/tabBar/mf_tab4");
            Host.Click(Home + "/tabBar/mf_tab3");
            Host.Click(Details);
            // The pattern requires the unlock grid after that text, with Honey Green Tea listed
            // before Pearl Milk Tea.
            Assert.Matches("text \"200 more reputation to the next level\"\n +unlockGrid\n(.*\n)+ +name \"Honey Green Tea\"\n(.*\n)+ +name \"Pearl Milk Tea\"", Show());

            // A second tap hides the panel.
            Host.Click(Details);
            Assert.DoesNotContain("nextLevelInfo", Show());
            // Leaving the page hides the panel, and the next tap shows it again.
            Host.Click(Details);
            Host.Click(Home + "/tabBar/mf_tab4");
            Host.Click(Home + "/tabBar/mf_tab3");
            Host.Click(Details);
            Assert.Contains("nextLevelInfo", Show());
        }

        [Fact]
        public void TheShopBrowserPromotesTheShopUpgradesTheStorageAndReplaysAPastDayUpToTheBattle()
        {
            StartAtHome(2);
            // The day is built before the history is opened, and its name is later matched against
            // the replayed entry and the battle.
            InstanceConfig day = InstanceConfig.CreateDailyInstance(TeaHouse);
            User.TryAddMana(20, 212);

            Host.Click(Home + "/page3_cafe/buttons/btn_shop");
            Assert.Contains("runBy \"Run by you\"", Show());
            Host.Click(Browser + "/page1_info/operations/op1");
            Host.Click("UI Root/commonDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(1f);
            // The promotion shows as a street banner with one day left and 20% more customers.
            Assert.Contains("name \"Street Banner (1 days left): customer flow +20%\"", Show());
            Host.Click(Browser + "/tabBar/tab3");
            Assert.Contains("level \"Storage Lv.1\"", Show());
            Host.Click(Browser + "/page3_storage/btn_upgrade");
            Assert.Contains("cost \"升级到等级2 需要花费 ", Show());
            Host.Click("UI Root/UpragdeObjFrame(Clone)/Container/btn_upgrade");
            Host.Wait(1f);
            string screen = Show();
            Assert.Contains("level \"Storage Lv.2\"", screen);
            // The balance reads 200 once the promotion and the storage upgrade are done.
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"200\"", screen);

            Host.Click(Browser + "/tabBar/tab1");
            Host.Click(Browser + "/page1_info/btn_history");
            // The first history entry is the day built above, and starting it enters a re-entered
            // daily battle with that name.
            Host.Click("UI Root/ShopHistoryFrame(Clone)/Container/instanceView/instanceGrid/instance0");
            Assert.Contains("name \"" + day.name + "\"", Show());
            Host.Click("UI Root/ShopInstanceDetailFrame(Clone)/Container/btn_start");
            Host.Wait(2f);
            Assert.Equal(BattleState.BattleType.BattleType_Daily_ReEnter, BattleState.currentBattleType);
            Assert.Equal(day.name, BattleState.dailyReEnterInstance_name);
            Assert.Equal(19, User.viewUser.stemina);
            Assert.IsType<BattleState>(App.Game.GameStateMgr.ActiveState);
            Assert.DoesNotContain("ShopInstanceDetailFrame", Show());
        }

        [Fact]
        public void RebuildingADaysCustomersKeepsItsGoal()
        {
            StartAtHome(2);
            while (App.Game.World.Day != 3) App.Game.World.TimeElipse();
            InstanceConfig day = InstanceConfig.CreateDailyInstance(TeaHouse);
            // Rebuilding the customers a second time must leave the goal in
            // SuccessChecker_1_value2 as it was after the first rebuild.
            day.ModifyDailyInstance(TeaHouse);
            int goal = day.SuccessChecker_1_value2;
            day.ModifyDailyInstance(TeaHouse);
            Assert.Equal(goal, day.SuccessChecker_1_value2);
        }

        [Fact]
        public void TheKitchenOpensQuietlySetsTheMenuFromItsSlotsAndBuysEquipment()
        {
            StartAtHome(1);
            // A JSON snapshot of the equipment, the ingredients and the cash. It is equal before
            // and after the kitchen opens, so opening it changes nothing.
            System.Func<string> kit = () => Newtonsoft.Json.JsonConvert.SerializeObject(new object[] { TeaHouse.equipments, TeaHouse.ingredients, User.viewUser.myCompany.cash });
            string before = kit();
            Host.Click(Home + "/page3_cafe/buttons/btn_kitchen");
            string opened = Show();
            Assert.DoesNotContain("ToastUI", opened);
            Assert.Contains("glasses\n      icon <glasses>\n      name \"Tall Glass\"\n      idle \"Lv.1\"", opened);
            Assert.Equal(before, kit());
            Host.Click(Kitchen + "/equipments/blender");
            Host.Click(Kitchen + "/bottom/equipInfo/btn_upgrade");
            // At level 1 the blender upgrade is refused with a shop-level message.
            Assert.Contains("msg \"Needs shop level 2.\"", Show());
            Host.Click(Kitchen + "/btn_back");

            ReachCafeLevel(2);
            Host.Click(Home + "/page3_cafe/buttons/btn_kitchen");
            string screen = Show();
            // At level 2 the menu gains Milk Tea, and the glass offers an upgrade.
            Assert.Contains("dish52002\n          name \"Milk Tea\"", screen);
            Assert.Contains("name \"Tall Glass\"\n      idle \"Upgrade\"", screen);

            Host.Click(Kitchen + "/slots/misc1");
            // Choosing None for the misc1 slot drops Milk Tea from the menu, keeps Black Tea, and
            // leaves the slot waiting for a choice.
            Host.Click(Kitchen + "/bottom/ingredients/ingredientView/ingredientGrid/None");
            screen = Show();
            Assert.DoesNotContain("dish52002", screen);
            Assert.Contains("dish52001\n          name \"Black Tea\"", screen);
            Assert.Contains("misc1\n      icon <Ingredient_0>\n      idle \"Tap to choose\"", screen);

            // With 300 coins the server refuses the blender (400), and nothing is handed over.
            User.TryUseMoney(700);
            Host.Click(Kitchen + "/equipments/blender");
            Host.Click(Kitchen + "/bottom/equipInfo/btn_upgrade");
            Host.Wait(1f);
            Assert.Contains("msg \"Server error 402: not enough coin: 300 < 400\"", Show());
            // After the refusal no equipment of type 22003 is in the shop. The 700 coins are then
            // given back.
            Assert.DoesNotContain(TeaHouse.equipments, e => e.type == 22003);
            User.TryAddMoney(700, 0);

            Host.Click(Kitchen + "/equipments/blender");
            Host.Click(Kitchen + "/bottom/equipInfo/btn_upgrade");
            Host.Wait(1f);
            // 1000 − 400 = 600, and exactly one type 22003 item at level 1 is handed over.
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"600\"", Show());
            Assert.Single(TeaHouse.equipments, e => e.type == 22003 && e.level == 1);

            Host.Click(Kitchen + "/btn_learnedDishes");
            Assert.Contains("dish52002", Show());
            Host.Click("UI Root/LearnedDishesFrame(Clone)/Container/btn_close");
            Host.Click(Kitchen + "/btn_back");
            Assert.Contains("HomePage_new(Clone)", Show());
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }

        [Fact]
        public void ARecruitFindsApplicantsWhoAreHiredAndThenSeenInDetail()
        {
            StartAtHome(2);
            // Adds mana before the search is paid with coins.
            User.TryAddMana(3000, 212);
            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/employees/btn_recruit");
            Host.Click(Home + "/page2_company/employees/recruitCost/btn_recruitByCoin");
            Host.Click("UI Root/commonCostDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(1f);
            if (UnityEngine.GameObject.Find("UI Root/ScenarioFrame(Clone)") != null)
            {
                // Now and then a paid search also turns up an item, handed over in a dialogue.
                Host.Click("UI Root/ScenarioFrame(Clone)/Container/collider");
            }
            // The coin search costs 500 of the 1000 coins.
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"500\"", Show());

            // Waits past the minute the search takes before opening its results.
            Host.Wait(61f);
            Host.Click(Home + "/page2_company/employees/btn_recruit");
            Assert.Contains("caption \"Recruit\"", Show());
            // The first search result is the applicant hired below, and its config supplies the
            // name and salary checked later.
            int hired = User.viewUser.searchNewEmployeeResult[0].type;
            PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(hired);
            Host.Click("UI Root/SearchResultFrame(Clone)/Container/peopleView/peopleGrid/NewEmployeeItem(Clone)");
            Host.Click("UI Root/commonDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(1f);
            Host.Click("UI Root/ScenarioFrame(Clone)/Container/collider");
            Assert.True(User.IsPlayerEmployee(hired));
            // The hired applicant's label comes from string resource alreadHire.
            Assert.Contains("label \"" + App.StringResCtrl.GetMutiText("alreadHire") + "\"", Show());
            Host.Click("UI Root/SearchResultFrame(Clone)/Container/btn_close");

            UnityEngine.Transform grid = SandboxHost.GameHost.Find(Home + "/page2_company/employees/employeeView/employeeGrid").transform;
            // Finds the employee row whose people id matches the hire and clicks that row by its
            // index.
            for (int i = 0; i < grid.childCount; i++)
                if (grid.GetChild(i).GetComponent<CityBlockNPCBasicInfoItem>().people.id == hired)
                    ClickChild(Home + "/page2_company/employees/employeeView/employeeGrid", i);
            string detail = Show();
            Assert.Contains("CheckEmployeeFrame(Clone)\n  Container", detail);
            Assert.Contains("name \"" + people.Name + "\"", detail);
            Assert.Contains("salary \"Salary " + people.baseSalary + " a month\"", detail);
            Host.Click("UI Root/CheckEmployeeFrame(Clone)/Container/btn_close");
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }

        [Fact]
        public void AShopOpenedAfterAnotherClosedIsFoundByItsOwnId()
        {
            StartAtHome(1);
            // Two shops are opened, the first is closed, and a third is opened. GetShop must still
            // return the very objects for the second and third ids.
            PBViewShop first = User.CreateNewShop(40004, false, "A");
            PBViewShop second = User.CreateNewShop(40004, false, "B");
            User.CloseShop(first);
            PBViewShop third = User.CreateNewShop(40004, false, "C");
            Assert.Same(second, User.GetShop(second.id));
            Assert.Same(third, User.GetShop(third.id));
        }

        [Fact]
        public void ANewShopIsOpenedFromTheCompanyPage()
        {
            // Level 20 and 5000 more coins, for 6000 in all.
            StartAtHome(20);
            User.TryAddMoney(5000, 312);
            Host.Wait(0.5f);

            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/shops/shopView/shopGrid/ShopItem(Clone)");
            Assert.Contains("type \"Tea House\"", Show());
            Host.Click("UI Root/CheckShopFrame(Clone)/Container/btn_close");
            // The second row of the shop grid starts the new-shop flow.
            ClickChild(Home + "/page2_company/shops/shopView/shopGrid", 1);
            Host.Click("UI Root/ScenarioFrame(Clone)/Container/collider");
            Assert.Contains("ShopTypeItem(Clone)", Show());
            Host.Click(Home + "/page2_company/newShopTypes/btn_confirmShopType");
            Host.Click("UI Root/commonDlg(Clone)/Container/oneBtnGrp/btnConfirm");
            Host.Click("UI Root/ScenarioFrame(Clone)/Container/collider");
            Host.Click("UI Root/commonDlg(Clone)/Container/oneBtnGrp/btnConfirm");
            Host.Wait(1f);

            Assert.Equal(2, User.viewUser.myCompany.allShops.Count);
            // The new shop is type 40004, listed as Toast Cafe, and 6000 − 5000 leaves the 1000
            // coins shown.
            Assert.Equal(40004, User.viewUser.myCompany.allShops[1].type);
            string screen = Show();
            Assert.Contains("ShopItem(Clone)\n            bg <item_bg>\n            name \"Toast Cafe\"", screen);
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"1000\"", screen);
        }
    }
}
