/*
 * Walks the player's own pages from the home screen and checks what each page shows and the state
 * it changes. The pages are the learned dishes and their practice run, notes used from the bag,
 * the hat, the fifth day's cook training, the encyclopedia, a tip poster and a living-room
 * decoration. Every test first runs StartPastTheOpening, TakeTheHomeTour and FinishTheHomeTour, in
 * that order. GrowCafeTo writes the café level straight onto the active BuildState's shop and
 * brings the home screen back, so the pages tied to that level appear.
 */
using Xunit;

namespace SandboxTests
{
    /// <summary>
    /// The player's own pages: the profile, the bag, the wardrobe, dishes and cook training, the
    /// encyclopedia and tips, and the rooms of the player's home.
    /// </summary>
    public class PlayerTests : GameTestBase
    {
        const string Home = "UI Root/HomePage_new(Clone)";
        const string Profile = "UI Root/PlayerCharacterFrame(Clone)";
        const string Dialog = "UI Root/commonDlg(Clone)/Container";

        /// <summary>
        /// The café reaches the given level (business days, which raise it, are not played here),
        /// the functions of that level open as the game opens them, and the home screen is opened
        /// again from the profile.
        /// </summary>
        void GrowCafeTo(int level)
        {
            (App.Game.GameStateMgr.ActiveState as BuildState).currentShop.level = level;
            // Runs after the level is written, so the functions of the new level are opened.
            // Opening the profile and closing it again shows the home screen once more.
            User.CheckGameFunctionalities();
            Host.Click(Home + "/tabBar/mf_tab4");
            Host.Click(Home + "/page4_player/changeCloth/btn_detail");
            Host.Click(Profile + "/btn_close");
        }

        [Fact]
        public void TheProfileListsTheLearnedDishesAndADishLeadsToItsPracticeRun()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            Host.Click(Home + "/tabBar/mf_tab4");
            Host.Click(Home + "/page4_player/changeCloth/btn_detail");
            Assert.Contains("fullName \"LiNa\"", Show());

            Host.Click(Profile + "/tabBar/tab_skill");
            string skills = Show();
            Assert.Contains("name \"---Tea---\"", skills);
            Assert.Contains("name \"Black Tea\"", skills);

            Host.Click(Profile + "/page_skill/dishView/dishGrid/DishBySkillItem(Clone)");
            string detail = Show();
            // Black Tea starts at proficiency 1 with 0 of the 50 points toward the next level.
            Assert.Contains("caption \"Black Tea  details Score: 10\"", detail);
            Assert.Contains("level \"Proficiency：1\"", detail);
            Assert.Contains("value \"0/50\"", detail);

            Host.Click("UI Root/ShopCheckDishDetail(Clone)/Container/btn_tutorial");
            Assert.Contains("Practise this dish now?", Show());
            Host.Click(Dialog + "/oneBtnGrp/btnConfirm");
            // Confirming the practice sets BattleState's static fields to a training run of dish
            // 52001 on instance 919999, and marks the dish tutorial as done.
            Assert.Equal(BattleState.BattleType.BattleType_Train, BattleState.currentBattleType);
            Assert.Equal(52001, BattleState.trainDishID);
            Assert.Equal(919999, BattleState.challengeInstanceID);
            Assert.True(User.viewUser.bDone_dishTutorial);
        }

        [Fact]
        public void NotesUsedFromTheBagRaiseADishsProficiency()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            Host.Click(Home + "/tabBar/mf_tab4");
            Host.Click(Home + "/page4_player/changeCloth/btn_bag");
            Host.Click("UI Root/BagFrame(Clone)/Container/categoryView/categoryGrid/bagCategory105");
            // Bag category 105 holds item 115001, the Tea Master Notes.
            Host.Click("UI Root/BagFrame(Clone)/Container/itemView/itemGrid/bagItem115001");
            Assert.Contains("caption \"Tea Master Notes\"", Show());

            Host.Click("UI Root/BagItemDetailFrame(Clone)/Container/use/btn_use");
            string learned = Show();
            Assert.Contains("upgradeHint \"Pick a dish to improve it with your notes.\"", learned);
            Assert.Contains("name \"Black Tea\"", learned);

            const string Detail = "UI Root/ShopCheckDishDetail(Clone)/Container";
            Host.Click("UI Root/LearnedDishesFrame(Clone)/Container/dishView/dishGrid/dish52001");
            Host.Click(Detail + "/learnedInfo/btn_levelUp");
            // One note gives 30 proficiency, so after the confirm and the dialogue the dish reads
            // 0 + 30 = 30 of 50, and the only note is gone from the bag.
            Assert.Contains("count \"Use 1 of 1 notes for 30 proficiency?\"", Show());
            Host.Click(Detail + "/useItem/btn_confirm");
            Host.Click(Dialog + "/oneBtnGrp/btnConfirm");
            // The tap on the scenario collider closes the dialogue that follows the level-up.
            Host.Click("UI Root/ScenarioFrame(Clone)/Container/collider");

            Assert.Contains("value \"30/50\"", Show());
            Assert.False(User.viewUser.HasItemInBag(115001));
        }

        [Fact]
        public void TheWardrobeTakesTheHatOff()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            Host.Click(Home + "/tabBar/mf_tab4");
            Host.Click(Home + "/page4_player/changeCloth/btn_hat");
            string parts = Show();
            Assert.Contains("bodyPartGrid", parts);
            Assert.Contains("None\n", parts);

            Host.Click(Home + "/page4_player/bodyParts/bodyPartGrid/None");
            // Choosing None stores hat value 1. The hat layer then has nothing under it, and the
            // part grid closes.
            Assert.Equal(1, User.viewUser.myRole.bodyParam.hat);
            string me = Show();
            Assert.Contains("      hatLayer\n", me);
            Assert.DoesNotContain("bodyPartGrid", me);
        }

        [Fact]
        public void OnTheFifthDayTheCompanyOffersACookTrainingThatTeachesADishAnHourLater()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            // The game starts on day one, so four elapses reach the fifth day.
            for (int i = 0; i < 4; i++) App.Game.World.TimeElipse();
            Host.Click(Home + "/tabBar/mf_tab4");
            // Opening and closing the profile brings the home screen back, and the fifth day's
            // Jasmine Tea training offer appears on it.
            Host.Click(Home + "/page4_player/changeCloth/btn_detail");
            Host.Click(Profile + "/btn_close");
            Assert.Contains("Jasmine Tea", Show());

            Host.Click("UI Root/ScenarioFrame(Clone)/Container/collider");
            // Accepting the training sets bInCookTrain and starts a countdown that reads just
            // under an hour, 00:59.
            Host.Click(Dialog + "/twoBtnGrp/btnConfirm");
            Assert.True(User.viewUser.bInCookTrain);
            Assert.Contains("timeLeft \"培训倒计时\\n00:59:", Show());

            // The guide that the game starts after a training is accepted on that day.
            Host.Click("UI Root/NBGuideFrame(Clone)/talk");
            // After an hour of host time the dish 52206 is learned and the training panel is gone.
            Host.Wait(3600f);
            Assert.True(User.IsDishLearned(52206));
            Assert.DoesNotContain("cookTrain", Show());
        }

        [Fact]
        public void TheEncyclopediaShowsTheFAQARegionalFoodAndItsHelp()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            // The café is raised to level 2 before the encyclopedia button is used.
            GrowCafeTo(2);
            Host.Click(Home + "/page3_cafe/buttons/btn_pedia");
            Host.Click("UI Root/PediaFrame(Clone)/tabBar/tab_faq");
            Host.Click("UI Root/PediaFrame(Clone)/page_faq/faqView/faqGrid/FAQScrollItem(Clone)");
            Assert.Contains("answer \"Open your shop each day and serve customers what they order.\"", Show());

            Host.Click("UI Root/PediaFrame(Clone)/tabBar/tab_food");
            Host.Click("UI Root/PediaFrame(Clone)/page_food/foodView/foodGrid/BagItem(Clone)");
            string food = Show();
            Assert.Contains("CheckFoodFrame(Clone)", food);
            Assert.Contains("caption \"Lamb Skewer Noodles\"", food);

            // The help button shows the page's help text over the food page.
            Host.Click("UI Root/PediaFrame(Clone)/help/btn_help");
            Assert.Contains("text \"Every dish and ingredient you have met is listed here.\"", Show());
        }

        [Fact]
        public void TheTipPosterOpensTheSameTip()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            // Captures poster7's info text, which sits three lines below the poster's name in the
            // dump.
            string poster = System.Text.RegularExpressions.Regex.Match(Show(), "poster7\\(Clone\\)\n.*\n.*\n *info \"([^\"]*)\"").Groups[1].Value;
            // An empty capture means the poster or its info line was not found, so the test stops
            // here.
            Assert.NotEqual("", poster);
            Host.Click(Home + "/page3_cafe/posters/posterView/poster7(Clone)");
            Assert.Contains("tip \"" + poster + "\"", Show());
        }

        [Fact]
        public void ADecorationBoughtForTheLivingRoomCostsItsPrice()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            FinishTheHomeTour();
            GrowCafeTo(3);
            Host.Click(Home + "/tabBar/mf_tab5");
            string room = Show();
            Assert.Contains("currentRoom \"Living room\"", room);
            Assert.Contains("decoProgress \"0%\"", room);
            // At level 3 the living room starts at 0% with a first decoration costing 200.
            Assert.Contains("cost \"200\"", room);

            Host.Click(Home + "/page5_room/btn_buyDeco");
            Host.Click("UI Root/commonCostDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(0.5f);
            // 1000 − 200 = 800 coins. The decoration index moves to 1, the progress reads 33.3%,
            // one step in three, and the next decoration costs 400.
            Assert.Equal(1, User.viewUser.currentRoomDecoIdx);
            Assert.Equal(800, User.viewUser.myCompany.cash);
            room = Show();
            Assert.Contains("decoProgress \"33.3%\"", room);
            Assert.Contains("cost \"400\"", room);

            Host.Click(Home + "/page5_room/btn_rooms");
            Host.Click(Home + "/page5_room/roomBar/btn_room1");
            // The kitchen stays locked while the living room is unfinished.
            Assert.Contains("msg \"Finish Living room before Kitchen\"", Show());
        }
    }
}
