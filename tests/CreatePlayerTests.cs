using System.Text.RegularExpressions;
using Xunit;

namespace SandboxTests
{
    public class CreatePlayerTests : GameTestBase
    {
        const string F = "UI Root/CreatePlayerAvatarFrame(Clone)";

        static string Part(string screen, string part)
        {
            return Regex.Match(screen, "\n      " + part + " \\{([^}]*)\\}").Groups[1].Value;
        }

        [Fact]
        public void APlayerCreatedInAnEmptySlotStartsWithTheTeaShopAndStartingMoney()
        {
            StartGame();
            Host.Click("UI Root/loginFrame(Clone)/slot1");
            string before = Show();
            Host.Click(F + "/playerRoleGroup/parts/hair/next");
            string after = Show();
            Assert.NotEqual(Part(before, "hair"), Part(after, "hair"));
            Assert.StartsWith("hair_", Part(after, "hair"));

            App.Destroy();
            StartGame();
            CreatePlayer("Li", "Na", 2, 3);
            Host.Wait(3f);

            Assert.IsType<BuildState>(App.Game.GameStateMgr.ActiveState);
            Assert.Equal(40003, (App.Game.GameStateMgr.ActiveState as BuildState).currentShop.type);
            string home = Show();
            Assert.Contains("coinGroup\n            icon <coin>\n            value \"1000\"", home);
            Assert.Contains("shopName \"茶饮店\"", home);
            Host.Click("UI Root/HomePage_new(Clone)/tabBar/mf_tab4");
            Assert.Contains("playerName \"LiNa\"", Show());
            Assert.Contains("favoriteFood \"Favourite food: Sesame Pancake\"", Show());
            Assert.Empty(UnityEngine.EngineHost.Errors);

            StartGame();
            Assert.Contains("slot1\n    name \"LiNa", Show());
        }
    }
}
