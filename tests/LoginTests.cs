/*
 * Checks that a saved game comes back on the login screen. One game is played and saved to slot 1,
 * and a later start must list that slot as the latest one and load it. This is tested online,
 * against servers restarted from their data file, and on the offline path. PlayAndLeave builds
 * that state and AssertSlotOneIsLatestAndLoads checks first the login frame and then the loaded
 * home screen. Every test calls them in that order, with a StartGame between them. The restart
 * test also spends coins through one server and expects the next server, started from the same
 * file, to show the new balance.
 */
using GameServerStub;
using UnityEngine;
using Xunit;

namespace SandboxTests
{
    public class LoginTests : GameTestBase
    {
        /// <summary>A game made in slot 1, with 250 coins gained and one day passed, then left.</summary>
        void PlayAndLeave()
        {
            StartGame();
            CreatePlayer("Li", "Na");
            Host.Wait(3f);
            // The balance begins at 1000, so this leaves the 1250 that the loaded home screen must
            // show.
            User.TryAddMoney(250, 312);
            // One elapse moves the world from the first day to the second, which the slot name and
            // the home screen show as 1月2日.
            App.Game.World.TimeElipse();
            SaveLoadMgr.SaveWorld(1, true);
            Host.Wait(0.5f);
        }

        void AssertSlotOneIsLatestAndLoads()
        {
            string title = Show();
            Assert.Contains("slot1\n    name \"LiNa", title);
            // The slot name joins the two names given to CreatePlayer with the in-game date. Only
            // slot 1 carries the latest marker, and slot 2 stays empty with a bare latest field.
            Assert.Contains("slot1\n    name \"LiNa  第1年 1月2日\"\n    latest <latest_slot>", title);
            Assert.Contains("slot2\n    name \"Empty slot\"\n    latest\n", title);

            // Clicking the slot loads that game, and after three seconds the game must be in
            // BuildState with the saved character.
            Host.Click("UI Root/loginFrame(Clone)/slot1");
            Host.Wait(3f);
            Assert.IsType<BuildState>(App.Game.GameStateMgr.ActiveState);
            Assert.Equal("LiNa", User.viewUser.myRole.name);
            string home = Show();
            Assert.Contains("day \"1月2日\"", home);
            Assert.Contains("value \"1250\"", home);
        }

        [Fact]
        public void OnlineTheSavedSlotIsTheLatestAndLoadsThatGame()
        {
            PlayAndLeave();
            StartGame();
            // Nothing here changes reachability or the server address, so StartGame takes the
            // online path.
            Assert.False(App.Game.bOfflineMode);
            AssertSlotOneIsLatestAndLoads();
        }

        /// <summary>A server started anew from its file in the data folder, as each run of the host starts it.</summary>
        GameServer StartServerFromItsFile()
        {
            GameServer server = GameServer.Start(0, DataDir);
            // Points the game at this server's address, so the StartGame that follows talks to
            // this server.
            System.Environment.SetEnvironmentVariable("SANDBOX_SERVER_URL", server.BaseUrl);
            return server;
        }

        [Fact]
        public void AServerStartedAgainFromItsFileKnowsTheSlotAndTakesItsSpends()
        {
            // The using disposes the first server right after the save, so the second server can
            // know slot 1 only from the data file.
            using (StartServerFromItsFile()) PlayAndLeave();
            using (StartServerFromItsFile())
            {
                StartGame();
                AssertSlotOneIsLatestAndLoads();
                // 1250 − 200 = 1050. The wait gives the spend time to be answered before the
                // balance is read.
                User.TryUseMoney(200);
                Host.Wait(0.2f);
                Assert.Equal(1050, User.viewUser.myCompany.cash);
            }
            // A third server from the same file must still show 1050, so the spend itself was kept
            // and not only the save.
            using (StartServerFromItsFile())
            {
                StartGame();
                Host.Click("UI Root/loginFrame(Clone)/slot1");
                Host.Wait(3f);
                Assert.Contains("coinGroup\n            icon <coin>\n            value \"1050\"", Show());
            }
        }

        [Fact]
        public void WithoutTheServerTheOfflinePathShowsTheLocalSlots()
        {
            PlayAndLeave();
            Application.internetReachability = NetworkReachability.NotReachable;
            // The reachability flag and an address other than the test server's together lead
            // StartGame to the no-network prompt.
            System.Environment.SetEnvironmentVariable("SANDBOX_SERVER_URL", "http://127.0.0.1:9/");
            StartGame();
            Assert.Contains("No network. Play offline?", Show());
            // Confirming the one-button dialog switches the game into offline mode, and the local
            // slots are then listed.
            Host.Click("UI Root/commonDlg(Clone)/Container/oneBtnGrp/btnConfirm");
            Assert.True(App.Game.bOfflineMode);
            AssertSlotOneIsLatestAndLoads();
        }
    }
}
