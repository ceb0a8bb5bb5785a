/*
 * Each test makes a new player and passes the opening and the home tour. It moves time on with
 * World.TimeElipse up to a chosen day or with NextDay, and sets shop or user fields directly for
 * the business the days would bring. The tests then check the screens through Show's text and read
 * the model fields. Frames that follow one another, such as the month report, the dialogue, the
 * star results and the level-up, are clicked through in the order they appear. Host.Wait is called
 * after steps that load or animate.
 */
using UnityEngine;
using Xunit;

namespace SandboxTests
{
    /// <summary>
    /// Days passing (month report, café stars, the café's level-up), the business day's briefing,
    /// the events hub with the daily sign-in, and tasks and achievements.
    /// </summary>
    public class DaysTests : GameTestBase
    {
        const string Home = "UI Root/HomePage_new(Clone)";
        const string Briefing = "UI Root/InstanceDetail(Clone)";
        /// <summary>
        /// One click on this collider moves the scenario dialogue on by one line, as the repeated
        /// clicks below rely on.
        /// </summary>
        const string Dialogue = "UI Root/ScenarioFrame(Clone)/Container/collider";

        [Fact]
        public void TheMonthEndsWithItsReportAndTheCafeStarsAndTheCafeLevelsUpWhenItsReputationIsDue()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            // The month's business as the shop's days leave it: takings, ingredient bills, points.
            PBViewShop shop = User.viewUser.myCompany.allShops[0];
            // Profit 600 is income 800 less debt 200, net profit 500 is 600 less rent 100, and all
            // bills 300 is debt 200 plus rent 100.
            shop.thisMonthIncome = 800;
            shop.thisMonthDebt = 200;
            shop.rent = 100;
            shop.pointsCurMonth = 30;
            while (App.Game.World.Day != GameConfig.maxDaysPerMonth) App.Game.World.TimeElipse();
            // The loop stops on the month's last day, so this one night rolls the date to 2月1日 and
            // brings up the month report.
            NextDay();
            string report = Show();
            Assert.Contains("day \"2月1日\"", report);
            Assert.Contains("title \"Year 1, month 1 report\"", report);
            Assert.Contains("name \"茶饮店\"", report);
            Assert.Contains("profit \"Profit: 600\"", report);
            Assert.Contains("profit \"Net profit: 500\"", report);
            Assert.Contains("total \"All bills: 300\"", report);

            Host.Click("UI Root/MonthReportFrame(Clone)/Container/btn_close");
            // Closing the report starts the dialogue, whose speaker is shown as the player's name.
            Assert.Contains("name \"LiNa\"", Show());
            Host.Click(Dialogue);
            Host.Wait(0.5f);
            Assert.Equal(700, User.viewUser.myCompany.cash);
            Assert.Contains("text \"The month is over. Let us see how your shops did.\"", Show());
            Host.Click("UI Root/CafeStarResultFrame(Clone)/Container/collider");
            // The wait lets the star results finish loading before the dump is read.
            Host.Wait(4f);
            string stars = Show();
            Assert.Contains("name \"茶饮店 (yours) Run by you\"", stars);
            // The 30 points set above give one star and the "Star gained!" line; the rival café is
            // listed with the player's shop.
            Assert.Contains("pointNumber \"30\"\n            stars \"1 stars\"\n            delta \"Star gained!\"", stars);
            Assert.Contains("name \"Corner Coffee\"", stars);
            Host.Click("UI Root/CafeStarResultFrame(Clone)/Container/bottom/btn_close");
            Assert.Contains("text \"Not bad this month.\"", Show());
            Host.Click(Dialogue);
            Assert.Contains("text \"One star! Customers start to notice you.\"", Show());
            Host.Click(Dialogue);
            Assert.DoesNotContain("CafeStarResultFrame", Show());
            // The star is recorded on the shop model, not only on screen.
            Assert.Equal(1, shop.stars);

            // 150 reputation is the level-2 value ReachCafeLevel2 also uses; the level-up shows
            // after the next night.
            shop.reputation = 150;
            NextDay();
            Host.Wait(5f);
            string upgrade = Show();
            Assert.Contains("caption \"茶饮店 levelled up!\"", upgrade);
            Assert.Contains("value \"2\"", upgrade);
            // The recipe item in the level-up grid teaches dish 52004, which the next assertion
            // checks.
            Host.Click("UI Root/CafeUpgradeFrame(Clone)/Container/itemGrid/UnlockRecipe2Learn(Clone)");
            Host.Wait(2f);
            Assert.Contains("caption \"New dish\"", Show());
            Assert.True(User.viewUser.IsDishLearned(52004));
            Host.Click("UI Root/UnlockNotification(Clone)/Container/collider");
            Host.Click("UI Root/CafeUpgradeFrame(Clone)/Container/btn_close");
            Assert.Contains("caption \"Your café grew!\"", Show());
            Host.Wait(5f);
            Host.Click("UI Root/TutorialFrame(Clone)/Container/collider");
            Assert.Contains("text \"Your shop has grown! New recipes are waiting.\"", Show());
            Host.Click("UI Root/WorldEventFrame(Clone)/Container/collider");
            Host.Wait(2f);
            string home = Show();
            Assert.DoesNotContain("WorldEventFrame", home);
            Assert.Contains("levelBg <level_bg>\n        level \"2\"", home);
            // After the level-up frames close, the date is one day after the 2月1日 shown in the
            // report.
            Assert.Contains("day \"2月2日\"", home);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AMonthReportLeftOpenWhileADayPassesComesBackBeforeTheCafeStars()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            while (App.Game.World.Day != GameConfig.maxDaysPerMonth) App.Game.World.TimeElipse();
            NextDay();
            // The shop opens with the report still up: the day passes before the battle stops.
            Host.Click(Home + "/page3_cafe/btn_start");
            Host.Click(Briefing + "/Container/btn_start");
            Host.Wait(3f);
            // A restart in the same data folder, as if the program were run again, with the
            // month's results still not shown.
            StartGame();
            Host.Click("UI Root/loginFrame(Clone)/slot1");
            Host.Wait(3f);
            // The report opens again first, and the star results wait until it is closed.
            Assert.Contains("MonthReportFrame", Show());
            Assert.DoesNotContain("CafeStarResultFrame", Show());

            Host.Click("UI Root/MonthReportFrame(Clone)/Container/btn_close");
            Host.Click(Dialogue);
            Host.Wait(0.5f);
            Host.Click("UI Root/CafeStarResultFrame(Clone)/Container/collider");
            Host.Wait(4f);
            // No points were set in this test, so the month ends with 0 stars, which the shop
            // keeps.
            Assert.Contains("stars \"0 stars\"\n            delta \"Stars kept\"", Show());
            Host.Click("UI Root/CafeStarResultFrame(Clone)/Container/bottom/btn_close");
            Assert.Contains("text \"No points this month. Keep trying!\"", Show());
            Host.Click(Dialogue);
            Assert.DoesNotContain("CafeStarResultFrame", Show());
            // The month's star result is stored once, even though its month ended before a
            // restart.
            Assert.Single(User.viewUser.myCompany.allShops[0].starHistory);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheDaysBriefingShowsTheDayAndItsGoalAndOpeningTheShopCostsStaminaAndStartsTheBusinessDay()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            // This flag and the two cards of item 117004 let the briefing offer a card to use on
            // the day.
            User.viewUser.bUseCardItem = true;
            User.AddBagItem(117004, 2);
            Host.Click(Home + "/page3_cafe/btn_start");
            string briefing = Show();
            Assert.Contains("title \"第1年 1月1日 周一\"", briefing);
            Assert.Contains("caption \"Customers\"\n        value \"5\"", briefing);
            Assert.Contains("caption \"Opening time\"\n        value \"45 s\"", briefing);
            Assert.Contains("LevelConditionItem(Clone)", briefing);
            // Stamina is shown as 20/20 before the shop opens.
            Assert.Contains("value \"20/20\"", briefing);

            Host.Click(Briefing + "/Container/itemCards/card3");
            Assert.Contains("name \"Tea Brewer\"", Show());
            Host.Click(Briefing + "/cardTarget/targetView/targetGrid/CardTargetItem(Clone)");
            Host.Click(Briefing + "/cardTarget/btn_confirm");
            // The chosen card's effect is shown for the target picked in the grid.
            Assert.Contains("chosenEffect \"Tea Brewer works twice as fast today.\"", Show());

            Host.Click(Briefing + "/Container/btn_start");
            // Opening costs one stamina (20 to 19) and uses one of the two cards.
            Assert.Equal(19, User.viewUser.stemina);
            Assert.Equal(1, User.viewUser.GetItemInBagCount(117004));
            // Slot 3 matches the card3 button that was clicked; 22001 is the target chosen from
            // the grid.
            Assert.True(BattleState.currentCardItemId[3]);
            Assert.Equal(22001, BattleState.currentCardItemTarget[3]);
            Assert.Equal(BattleState.BattleType.BattleType_Daily, BattleState.currentBattleType);
            Host.Wait(3f);
            Assert.IsType<BattleState>(App.Game.GameStateMgr.ActiveState);
            // Starting the business day moved the world from day 1 to day 2.
            Assert.Equal(2, App.Game.World.Day);
        }

        [Fact]
        public void TheBriefingsMenuListsTheShopsDishesWithTheirPricesOnceAtEachOpening()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            Host.Click(Home + "/page3_cafe/btn_start");
            PBViewShop shop = User.viewUser.myCompany.allShops[0];
            // At least two dishes are needed so that a list built twice, or a missing dish, would
            // show.
            Assert.True(shop.dishesOnMenu.Count > 1);
            // The menu is opened twice, so rows left over from the first opening would appear
            // twice on the second.
            for (int opening = 0; opening < 2; opening++)
            {
                Host.Click(Briefing + "/Container/btn_menu");
                string menu = Show();
                Assert.Contains("title \"Today's menu\"", menu);
                foreach (PBViewDish dish in shop.dishesOnMenu)
                {
                    // Each dish's row in the dump: its configured name, a dash, then its price
                    // after a dollar sign.
                    string row = "name \"" + App.Game.GDHolder.GetDishConfig(dish.type).Name + "\"\n          dash \"-\"\n          price \"$" + dish.price + "\"";
                    // Splitting on a text found exactly once gives two pieces; a row listed twice
                    // would give three, and a missing one would give one.
                    Assert.Equal(2, menu.Split(row).Length); // listed once
                }
                Host.Click("UI Root/ShopMenuFrame(Clone)/Container/btn_close");
                Assert.DoesNotContain("ShopMenuFrame", Show());
            }
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheEventsHubOpensAtCafeLevel2AndTheFirstDaysSignInPaysFiftyDiamondsOnce()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/topBtns/btn_signIn");
            // Before café level 2 the sign-in button only shows this message.
            Assert.Contains("msg \"Unlocks at shop level 2\"", Show());

            Host.Click(Home + "/tabBar/mf_tab3");
            ReachCafeLevel2();
            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/topBtns/btn_signIn");
            string hub = Show();
            Assert.Contains("caption \"Signed in 1 days in a row\"", hub);
            // Day 1 pays 50 diamonds and day 2 pays an Energy Drink, as the next assertions use.
            Assert.Contains("count \"DiamondsX50\"\n        day \"Day 1\"", hub);
            Assert.Contains("count \"Energy Drink\"\n        day \"Day 2\"", hub);
            Host.Click("UI Root/EventEntranceFrame(Clone)/page1_signIn/btn_signIn");
            Host.Wait(1f);
            // Mana starts at zero here, so 50 is exactly the day-1 payment.
            Assert.Equal(50, User.viewUser.mana);
            Assert.Contains("manaGroup\n            icon <mana>\n            value \"50\"", Show());

            Host.Click(Home + "/page2_company/topBtns/btn_signIn");
            // Reopening the hub marks day 1 as claimed, and a second claim is refused.
            Assert.Contains("day \"Day 1\"\n        banner <item_banner>\n          text \"Claimed\"", Show());
            Host.Click("UI Root/EventEntranceFrame(Clone)/page1_signIn/btn_signIn");
            Assert.Contains("msg \"Already claimed\"", Show());
            Host.Click("UI Root/EventEntranceFrame(Clone)/tabs/tab2");
            // The player holds one challenge ticket at this point.
            Assert.Contains("caption \"Tickets\"\n      value \"1\"", Show());
            Host.Click("UI Root/EventEntranceFrame(Clone)/tabs/tab3");
            Assert.Contains("name \"Aunt Plum\"", Show());
            Host.Click("UI Root/EventEntranceFrame(Clone)/btn_back");
            Assert.DoesNotContain("EventEntranceFrame", Show());

            // The next login is a day later: the server's date makes it sign-in day 2, and the
            // home screen opens the events hub by itself, at once when the server's answer comes
            // before the home screen's first check, else when the home screen loads next.
            System.DateTime yesterday = System.DateTime.Now.AddDays(-1);
            // Each line sets both the sign-in date and the last check date to yesterday.
            User.viewUser.signInYear = User.viewUser.lastCheckYear = yesterday.Year;
            User.viewUser.signInMonth = User.viewUser.lastCheckMonth = yesterday.Month;
            User.viewUser.signInDay = User.viewUser.lastCheckDay = yesterday.Day;
            NextDay();
            // The second NextDay covers the case where the hub opens only when the home screen
            // loads again.
            if (!Show().Contains("EventEntranceFrame")) NextDay();
            Assert.Contains("caption \"Signed in 2 days in a row\"", Show());
            Host.Click("UI Root/EventEntranceFrame(Clone)/page1_signIn/btn_signIn");
            string notice = Show();
            Assert.Contains("caption \"New item\"", notice);
            Assert.Contains("name \"Energy Drink\"", notice);
            Assert.DoesNotContain("EventEntranceFrame", notice);
            // Day 2 pays item 114003 (the Energy Drink) and no diamonds, so mana stays at 50.
            Assert.True(User.HasBagItem(114003));
            Assert.Equal(50, User.viewUser.mana);
        }

        [Fact]
        public void TheTaskBarOpensTheTasksWhereADoneGoalPaysItsRewardAndAchievementsOpenAtCafeLevel2()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            Host.Click(Home + "/taskBar");
            string tasks = Show();
            Assert.Contains("name \"Learn a tea dish\"", tasks);
            // The first main task can already be claimed when the tour ends.
            Assert.Contains("btn_go <btn_bg>\n            label \"Claim\"", tasks);
            Host.Click("UI Root/DailyTaskFrame(Clone)/tabs/tab1");
            // The daily tab refuses before café level 2.
            Assert.Contains("msg \"Unlocks at shop level 2\"", Show());
            Host.Click("UI Root/DailyTaskFrame(Clone)/page2_main/view/taskGrid/MainTaskItem(Clone)/btn_go");
            Host.Wait(1f);
            // Claiming the task adds 100 to the starting 1000 coins.
            Assert.Equal(1100, User.viewUser.myCompany.cash);
            // The next main task takes the claimed one's place.
            Assert.Contains("name \"Earn 200 coins\"", Show());
            Host.Click("UI Root/DailyTaskFrame(Clone)/btn_close");
            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/topBtns/btn_achieve");
            // Before level 2 the achievements button opens no frame at all.
            Assert.DoesNotContain("AchievementFrame", Show());

            Host.Click(Home + "/tabBar/mf_tab3");
            ReachCafeLevel2();
            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/topBtns/btn_achieve");
            string achievements = Show();
            Assert.Contains("name \"First Earnings\"\n          desc \"Earn 500 coins in your shops\"", achievements);
            // The achievement starts at 0 of its 500-coin goal, so claiming it is refused below.
            Assert.Contains("count \"0/500\"", achievements);
            Host.Click("UI Root/AchievementFrame(Clone)/page1/view/achieveGrid/AchievementItem(Clone)/btn_get");
            Assert.Contains("msg \"Not done yet.\"", Show());
            Host.Click("UI Root/AchievementFrame(Clone)/btn_close");
            Host.Click(Home + "/page2_company/topBtns/btn_dailyTask");
            Host.Click("UI Root/DailyTaskFrame(Clone)/tabs/tab1");
            string daily = Show();
            // At level 2 the daily tab lists tasks instead of the lock message.
            Assert.Contains("DailyTaskItem(Clone)", daily);
            Assert.Contains("caption \"Finish every task today for the weekly prize\"", daily);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
