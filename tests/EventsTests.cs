using UnityEngine;
using Xunit;

namespace SandboxTests
{
    /// <summary>
    /// The world's events (worldEvents.json), which happen from café level 2 on, and the kitchen
    /// challenge that one of them opens, up to the switch to its battle, and the Sunday food quiz.
    /// </summary>
    public class EventsTests : GameTestBase
    {
        const string Home = "UI Root/HomePage_new(Clone)";
        const string Event = "UI Root/WorldEventFrame(Clone)/Container/collider";
        const string Challenge = "UI Root/ChallengeFrame(Clone)/Container";
        const string Quiz = "UI Root/QuizContestFrame(Clone)";
        const string Dialogue = "UI Root/ScenarioFrame(Clone)/Container/collider";

        /// <summary>
        /// A night passes and the home screen loads again, with the day's chance events rolled from
        /// the given seed (they roll right after the weather). OnConfirmSleep has no button: its
        /// only caller is behind CheckCanAct, which never refuses.
        /// </summary>
        void NextDay(int seed)
        {
            UnityEngine.Random.InitState(seed);
            NextDay();
        }

        [Fact]
        public void OnANewDayAWorldEventChangesTheWorldAndTellsThePlayer()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            ReachCafeLevel2();
            // Seed 9 rolls the milk tea craze (6 percent a day) and no other chance event.
            NextDay(9);
            Assert.Contains("text \"Everyone in town wants Milk Tea today!\"", Show());
            float rise;
            Assert.True(App.Game.World.IsDishPopular(52002, out rise));
            Assert.Equal(0.3f, rise, 3);
            Host.Click(Event);
            string home = Show();
            Assert.DoesNotContain("WorldEventFrame", home);
            Assert.Contains("info \"Popular now: Milk Tea(+30%)\"", home);

            // Seed 1 rolls no chance event; the craze was for one day.
            NextDay(1);
            Assert.DoesNotContain("WorldEventFrame", Show());
            Assert.False(App.Game.World.IsDishPopular(52002, out rise));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheMorningRushOpensOnItsDateAndItsPosterLeadsToTheChallengeWhichTakesATicketAndStartsTheBattle()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            while (App.Game.World.Day != 3) App.Game.World.TimeElipse();
            ReachCafeLevel2();
            NextDay(1);
            Assert.Contains("day \"1月5日\"", Show());
            Assert.Contains("text \"The office workers nearby challenge you to a morning rush. Want to join?\"", Show());
            Assert.Equal(new int[] { 910101 }, App.Game.World.currentWorldEffect.challengeLevels);
            Host.Click(Event);
            Assert.Contains("info \"A challenge is open!\"", Show());

            Host.Click(Home + "/page3_cafe/posters/posterView/poster8(Clone)");
            string challenge = Show();
            Assert.Contains("name \"挑战！ Morning Rush\"\n    desc \"Serve the office crowd before work.\"\n    date \"比赛日期： Y1 M1 D5\"", challenge);
            Assert.Contains("name \"Black Tea\"", challenge);
            Assert.Contains("name \"Orange Juice\"", challenge);
            Assert.Contains("caption \"Tickets\"\n      value \"1\"", challenge);

            // A second ticket for diamonds.
            User.TryAddMana(50, 212);
            Host.Wait(1f);
            Host.Click(Challenge + "/tickets/btn_addTicket");
            Host.Click("UI Root/commonCostDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(1f);
            Assert.Contains("caption \"Tickets\"\n      value \"2\"", Show());

            Host.Click(Challenge + "/btn_start");
            Assert.Equal(1, User.viewUser.challengeTickets);
            Assert.Equal(BattleState.BattleType.BattleType_Challenge, BattleState.currentBattleType);
            Assert.Equal(910101, BattleState.challengeInstanceID);
            Assert.Same(User.viewUser.myCompany.allShops[0], BattleState.currentShop);
            Host.Wait(3f);
            Assert.IsType<BattleState>(App.Game.GameStateMgr.ActiveState);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void InTheFoodQuizASecondTapOnAnAnswerIsNotTakenForTheNextQuestion()
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            ReachCafeLevel2();
            // A Sunday, as TimeElipse marks it.
            App.Game.World.currentWorldEffect.quizContest = true;
            Host.Click(Home + "/tabBar/mf_tab2");
            Host.Click(Home + "/page2_company/topBtns/btn_signIn");
            Host.Click("UI Root/EventEntranceFrame(Clone)/tabs/tab4");
            Host.Click("UI Root/EventEntranceFrame(Clone)/page4_quizContest/btn_join");
            Host.Click("UI Root/commonDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Wait(1f);
            // The welcome, the three contestants, "Question 1!".
            for (int i = 0; i < 5; i++) Host.Click(Dialogue);
            int right = QuizContestFrame.Instance.questionList[0].GetCorrectAnswer();
            int wrong = right % 3 + 1;
            Host.Click(Quiz + "/quiz/answer" + wrong);
            Host.Click(Quiz + "/quiz/answer" + right);
            Host.Wait(1f);
            Assert.Contains("text \"The right answer is ", Show());
            Host.Click(Dialogue);
            string player = Show().Substring(Show().IndexOf("contestant3"));
            Assert.Contains("letter \"" + "ABC"[wrong - 1] + "\"\n      result\n        mark <ErrorIcon>", player);
            Host.Wait(1f);
            Assert.Contains("text \"Question 2!\"", Show());
            Assert.Equal(new[] { wrong }, QuizContestFrame.Instance.playerAnswers);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
