using System.Collections.Generic;
using System.Net.Http;
using SimpleJSON;
using Xunit;

namespace SandboxTests
{
    /// <summary>
    /// Coins and diamonds: every change goes to the game server (HttpSender), and the balance
    /// changes when its answer comes back (HttpHandler).
    /// </summary>
    public class EconomyTests : GameTestBase
    {
        /// <summary>A new player made on the title screen, whose character the server holds in slot 1.</summary>
        void StartWithServerCharacter()
        {
            StartGame();
            CreatePlayer("Li", "Na");
            Host.Wait(3f);
        }

        static JSONNode ServerCharacter()
        {
            using (HttpClient http = new HttpClient())
            {
                FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "sessionId", HttpSender.sessionId }, { "serverId", "1" } });
                string reply = http.PostAsync(Server.BaseUrl + "getAllChars", form).Result.Content.ReadAsStringAsync().Result;
                return JSON.Parse(reply)["chars"][0];
            }
        }

        [Fact]
        public void ACoinGainAndADiamondSpendChangeTheBalancesOnTheServerAndInTheGame()
        {
            StartWithServerCharacter();
            Assert.Equal(1000, User.viewUser.myCompany.cash);
            Assert.Equal(0, User.viewUser.mana);

            User.TryAddMoney(250, 312);
            Assert.Equal(1000, User.viewUser.myCompany.cash);
            Host.Wait(0.2f);
            Assert.Equal(1250, User.viewUser.myCompany.cash);

            User.TryAddMana(20, 212);
            Host.Wait(0.2f);
            bool changed = false;
            User.dataChanged += () => changed = true;
            User.TryUseMana(5);
            Host.Wait(0.2f);
            Assert.True(changed);
            Assert.Equal(15, User.viewUser.mana);

            Host.Wait(2f);
            string bar = Show();
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"1250\"", bar);
            Assert.Contains("manaGroup\n            icon <mana>\n            value \"15\"", bar);

            JSONNode server = ServerCharacter();
            Assert.Equal(1250, (int)server["coinData"]["c"]);
            Assert.Equal(15, (int)server["coinData"]["d"]);
        }

        [Fact]
        public void ASpendPastTheBalanceIsRefusedAndChangesNothing()
        {
            StartWithServerCharacter();
            bool changed = false;
            User.dataChanged += () => changed = true;
            User.TryUseMana(5);
            Host.Wait(0.2f);
            Assert.False(changed);
            Assert.Equal(0, User.viewUser.mana);
            Assert.Equal(0, (int)ServerCharacter()["coinData"]["d"]);
            Assert.Contains("402", Show());
        }

        [Fact]
        public void TheDebugToolOpenedFromTheHomeScreenSetsTheCoinsThroughTheServer()
        {
            const string Tool = "UI Root/DebugTool(Clone)/Container";
            StartPastTheOpening();
            TakeTheHomeTour();
            Host.Click("UI Root/HomePage_new(Clone)/page3_cafe/buttons/btn_debug");
            Assert.Contains("caption \"Set coins to\"\n      input [input: 100]", Show());
            Host.Type(Tool + "/money/input", "1500");
            Host.Click(Tool + "/money/btn_ok");
            Host.Click(Tool + "/btn_close");
            Host.Wait(2f);
            string home = Show();
            Assert.DoesNotContain("DebugTool", home);
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"1500\"", home);
            Assert.Equal(1500, (int)ServerCharacter()["coinData"]["c"]);
        }
    }
}
