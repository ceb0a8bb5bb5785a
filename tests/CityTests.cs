/*
 * Drives the game through its UI from a new player at home: each test calls StartAtHome, taps
 * scene objects by path through Host, waits for frames and scenes to load, and checks the printed
 * scene tree from Show along with game state such as the active state, cash, settings flags and
 * frame rate. TapBuilding sends the message that the city map would send when a building is
 * tapped. Each test ends by asserting that the engine logged no errors.
 */
using Sandbox;
using UnityEngine;
using Xunit;

namespace SandboxTests
{
    /// <summary>
    /// The city (its districts, buildings and people), the mall's slot machine, and the settings.
    /// </summary>
    public class CityTests : GameTestBase
    {
        const string Home = "UI Root/HomePage_new(Clone)";
        const string City = "UI Root/CityBlockFrame(Clone)";

        /// <summary>
        /// A new player past the opening dialogue and the home tour, at home. The city opens
        /// when the café reaches level 2 (unlocks.json), which takes business days, and those
        /// cannot run here: the café gets the reputation of level 2 and levels up as after a day.
        /// </summary>
        void StartAtHome(bool bCafeLevel2)
        {
            StartPastTheOpening();
            TakeTheHomeTour();
            App.Game.NewbieGuideMgr.FinishWholeGuides();
            if (bCafeLevel2)
            {
                PBViewShop shop = User.viewUser.myCompany.allShops[0];
                // Reputation is set to exactly the experience that level 2's config asks for, so
                // CheckUpgrade must report an upgrade and the test fails here rather than later at
                // the city button.
                shop.reputation = App.Game.GDHolder.GetShopLevelConfig(shop.type, 2).exp;
                Assert.True(shop.CheckUpgrade());
            }
            Host.Wait(0.5f);
        }

        /// <summary>
        /// A tap on a building of the city map, as the map's building sends it (cityBuilding2D);
        /// the map is part of the city's scene, which is not written.
        /// </summary>
        void TapBuilding(int buildingId)
        {
            // The building id travels in the message's _int field, and the half-second wait lets
            // the city frame show the building's panel before the caller reads Show.
            QuickParamMsg msg = new QuickParamMsg("SelectBuildingMsg");
            msg._int = buildingId;
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
            Host.Wait(0.5f);
        }

        [Fact]
        public void TheCityShowsItsDistrictsBuildingsAndPeopleAndLeadsBackHome()
        {
            StartAtHome(true);
            // The three-second wait covers the scene change; the asserts then check that the game
            // is in ViewOtherState, the loading frame is gone and the home page has left the tree.
            Host.Click(Home + "/page3_cafe/buttons/btn_city");
            Host.Wait(3f);
            Assert.IsType<ViewOtherState>(App.Game.GameStateMgr.ActiveState);
            string screen = Show();
            Assert.Contains("  blockName \"第1街区\"", screen);
            Assert.DoesNotContain("LoadingFrame", screen);
            Assert.DoesNotContain("HomePage_new", screen);

            // Opens the district list and picks block3, so the block name shown changes from
            // district 1 to district 3.
            Host.Click(City + "/bottomBtns/btn_blocks");
            Host.Click(City + "/mapGroup/mapGrid/block3");
            Host.Wait(3f);
            Assert.Contains("  blockName \"第3街区\"", Show());

            // The first villa of the district: a family lives there, at home on the first day.
            CityBlock block = App.Game.World.GetCityByID(0).GetBlockByID(3);
            // The villa's id and owner are looked up from the world for city 0, district 3, so the
            // names checked on screen come from the same data the frame reads and are not fixed
            // strings.
            int villa = App.Game.World.GetBuildingIdOfType(0, 3, CityBuildingType.villa);
            Sandbox.Character owner = App.Game.World.GetCharacterByID(block.GetBuilding(villa).owner);
            TapBuilding(villa);
            screen = Show();
            Assert.Contains("    name \"别墅\"", screen);
            Assert.Contains("        name \"" + owner.GetFullName() + "\"", screen);

            // Tapping the owner opens the NPC detail frame showing the same full name, and closing
            // it returns to the building panel.
            Host.Click(City + "/building/owner");
            Assert.Contains("    fullName \"" + owner.GetFullName() + "\"", Show());
            Host.Click("UI Root/CityBlockNPCDetailFrame(Clone)/btn_close");

            Host.Click(City + "/building/btn_goto");
            string inside = "UI Root/DatingAtBuildingFrame(Clone)";
            // Inside the building the owner is picked by character id and the chat command is
            // issued; the world must then hold a relation between the player and the owner, and a
            // message line must name the owner.
            Host.Click(inside + "/people/peopleGrid/person" + owner.characterID);
            Host.Click(inside + "/cmds/cmdGrid/cmd" + GameConfig.NPCInterativeCmdType.chat);
            Sandbox.Character player = App.Game.World.GetCharacterByID(App.Game.World.playerCharacterID);
            Assert.NotNull(App.Game.World.GetRelationOf2Char(player, owner));
            Assert.Matches("msg \".*" + owner.GetFullName(), Show());
            Host.Click(inside + "/btn_leave");

            // Going home switches the state back to BuildState, and the empty error list shows
            // that nothing was logged along the whole walk.
            Host.Click(City + "/bottomBtns/btn_home");
            Host.Wait(3f);
            Assert.IsType<BuildState>(App.Game.GameStateMgr.ActiveState);
            Assert.Contains("HomePage_new(Clone)", Show());
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheMallsSlotMachineTakesATicketAndACoinStakeAndPaysByTheReels()
        {
            StartAtHome(true);
            // A day has passed since the start (the café's level 2 took days): the day's ticket.
            App.Game.World.TimeElipse();
            Host.Click(Home + "/page3_cafe/buttons/btn_city");
            Host.Wait(3f);
            TapBuilding(App.Game.World.GetBuildingIdOfType(0, 1, CityBuildingType.mall));
            Host.Click(City + "/building/btn_shopping");
            string tiger = "UI Root/TigerMachineFrame(Clone)/Container";
            // The machine shows one ticket, granted for the day that TimeElipse moved on.
            Assert.Contains("      caption \"Tickets\"\n      value \"1\"", Show());

            // Start asks for confirmation in a common dialog, and a guide talk bubble is then
            // tapped away before the reels frame appears.
            Host.Click(tiger + "/btn_start");
            Host.Click("UI Root/commonDlg(Clone)/Container/twoBtnGrp/btnConfirm");
            Host.Click("UI Root/NBGuideFrame(Clone)/talk");
            string reels = "UI Root/BargainFrame(Clone)/Container/btn_start";
            // Four taps on the reels' start button run the spin to its end, and the wait lets the
            // bargain frame close and the result text appear.
            Host.Click(reels);
            Host.Click(reels);
            Host.Click(reels);
            Host.Click(reels);
            Host.Wait(2f);

            // The outcome is random, so the test reads the result index from the frame and checks
            // every figure against it: with result 2 the line is "A nice win!", "Won today" shows
            // $200, and cash is 1000 - 100 + 200 = 1100, the 100 being the coin stake.
            int result = TigerMachineFrame.Instance.bargainResult;
            string[] lines = { "Nothing this time.", "A small win!", "A nice win!", "Jackpot!" };
            string screen = Show();
            Assert.DoesNotContain("BargainFrame", screen);
            Assert.Contains("text \"" + lines[result] + "\"", screen);
            Assert.Contains("      caption \"Won today\"\n      value \"$" + 100 * result + "\"", screen);
            Assert.Contains("      caption \"Tickets\"\n      value \"0\"", screen);
            Assert.Equal(1000 - 100 + 100 * result, User.viewUser.myCompany.cash);
            // The scenario frame's collider is tapped to dismiss it before the machine is closed.
            Host.Click("UI Root/ScenarioFrame(Clone)/Container/collider");
            Host.Click(tiger + "/btn_close");
            Assert.DoesNotContain("TigerMachineFrame", Show());
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void SettingsSwitchOptionsAndLoggingOutLeadsToTheTitle()
        {
            // Settings need no city, so the café is left at level 1.
            StartAtHome(false);
            Host.Click(Home + "/page3_cafe/buttons/btn_setting");
            string settings = "UI Root/SettingsUIFrame(Clone)/Container";
            // A checked box prints as "check <check>" and an unchecked one as a bare "check",
            // which is how these asserts read each option's state.
            Assert.Contains("    music\n      label \"Music\"\n      check <check>", Show());

            Host.Click(settings + "/music");
            Host.Click(settings + "/energyMode");
            // Typing 40 leaves 15 both in the input and in the saved value, so the field holds at
            // most 15 days.
            Host.Type(settings + "/autoCloudSaveDays/input", "40");
            string screen = Show();
            Assert.Contains("    music\n      label \"Music\"\n      check\n", screen);
            Assert.Contains("    energyMode\n      label \"Power saving (30 fps)\"\n      check <check>", screen);
            Assert.Contains("input [input: 15]", screen);
            Assert.True(User.viewUser.bMusicOff);
            Assert.True(User.viewUser.bEnegryMode);
            // Power saving on sets the target frame rate to 30, and switching it off sets it to
            // 60.
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(15, User.viewUser.autoCloudSaveDays);
            Host.Click(settings + "/energyMode");
            Assert.Contains("    energyMode\n      label \"Power saving (30 fps)\"\n      check\n", Show());
            Assert.Equal(60, Application.targetFrameRate);

            // Logging out goes through a scene change to LoginState, which shows the login frame
            // and drops the home page.
            Host.Click(settings + "/btn_logout");
            Host.Wait(3f);
            Assert.IsType<LoginState>(App.Game.GameStateMgr.ActiveState);
            screen = Show();
            Assert.Contains("loginFrame(Clone)", screen);
            Assert.DoesNotContain("HomePage_new", screen);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void SettingsAreKeptWithTheSlotOverARestart()
        {
            StartAtHome(false);
            string settings = "UI Root/SettingsUIFrame(Clone)/Container";
            Host.Click(Home + "/page3_cafe/buttons/btn_setting");
            // Each of the four options is flipped from its starting state: music, sound and
            // vibration off, power saving on.
            foreach (string option in new[] { "music", "sound", "vibrate", "energyMode" })
                Host.Click(settings + "/" + option);
            Host.Click(settings + "/btn_close");

            // StartGame restarts the game and slot1 loads the same save; the settings read back
            // must match the flips, and the frame rate must be 30 again, so power saving is
            // applied on load and not only on the click.
            StartGame();
            Host.Click("UI Root/loginFrame(Clone)/slot1");
            Host.Wait(3f);
            Host.Click(Home + "/page3_cafe/buttons/btn_setting");
            Assert.Contains("    music\n      label \"Music\"\n      check\n    sound\n      label \"Sound effects\"\n      check\n" +
                "    vibrate\n      label \"Vibration\"\n      check\n    energyMode\n      label \"Power saving (30 fps)\"\n      check <check>", Show());
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Empty(EngineHost.Errors);
            // Back to the defaults that the other tests in this process start from.
            Host.Click(settings + "/vibrate");
            Host.Click(settings + "/energyMode");
        }
    }
}
