/*
 * Checks that starting the game through the shared test base brings up the login screen in online
 * mode with three empty save slots and no engine errors. It also checks that shop, dish and
 * instance configs and localized strings are loaded at startup.
 */
using UnityEngine;
using Xunit;

namespace SandboxTests
{
    public class StartTests : GameTestBase
    {
        [Fact]
        public void StartingMainShowsTheLoginScreenWithThreeEmptySlots()
        {
            StartGame();
            string screen = Show();
            Assert.Contains("loginFrame(Clone)", screen);
            foreach (string slot in new[] { "slot1", "slot2", "slot3" })
                Assert.Contains("  " + slot + "\n    name \"Empty slot\"", screen);
            Assert.IsType<LoginState>(App.Game.GameStateMgr.ActiveState);
            Assert.False(App.Game.bOfflineMode);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ConfigsAndStringsLoadWhenTheGameStarts()
        {
            StartGame();
            ShopConfig tea = App.Game.GDHolder.GetShopConfig(40003);
            Assert.NotNull(tea);
            // The shop name must be resolved text rather than the raw key, while an unknown key
            // comes back unchanged.
            Assert.NotEqual("shop_40003", tea.Name);
            Assert.Equal(App.StringResCtrl.GetMutiText("shop_40003"), tea.Name);
            Assert.Equal("no_such_key", App.StringResCtrl.GetMutiText("no_such_key"));
            Assert.NotNull(App.Game.GDHolder.GetDishConfig(52001));
            Assert.NotNull(App.Game.GDHolder.GetInstanceConfig(919999));
        }
    }
}
