/*
 * Drives the player-creation screen through the host's clicks and checks the results by reading
 * the text dump that Show returns. The first test changes the hair and checks that the shown part
 * changes. It then starts again, creates "LiNa" and checks the build state, the shop, the coins
 * and the profile, and after a restart the save slot's label. The second test clicks the guide
 * option during creation, then checks after a restart that no guide frame opens and reads the
 * favourite food's item bonus.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace SandboxTests
{
    public class CreatePlayerTests : GameTestBase
    {
        const string F = "UI Root/CreatePlayerAvatarFrame(Clone)";

        /// <summary>
        /// Returns the text between the braces on the dump line indented by six spaces and naming
        /// the part, so "\n      hair {hair_x}" gives "hair_x"; the match stops at the first
        /// closing brace and gives an empty string when there is no such line.
        /// </summary>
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
            // Without this check, a part missing from both dumps would also pass the NotEqual
            // above, since both would read as empty.
            Assert.StartsWith("hair_", Part(after, "hair"));

            App.Destroy();
            StartGame();
            // Region 2, dish 3 is the pick the profile later shows as Sesame Pancake.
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

            // The data folder lasts for the whole test, so this new start sees the saved player in
            // slot 1.
            StartGame();
            Assert.Contains("slot1\n    name \"LiNa", Show());
        }

        [Fact]
        public void TheGuideTurnedOffAtCreationStaysOffWithTheFavouriteFoodsBonusAfterARestart()
        {
            StartGame();
            Host.Click("UI Root/loginFrame(Clone)/slot1");
            Host.Click(F + "/playerRoleGroup/favoriteFood/btnChoose");
            // No region is clicked here, so the dish comes from the region the chooser opens on.
            Host.Click(F + "/chooseFavoriteGroup/dishes/grid/foodItem(Clone)#1");
            Host.Click(F + "/chooseFavoriteGroup/foodDetail/btnConfirm");
            Host.Click(F + "/decide");
            Assert.Contains("step \"Step 3: Dreams\"", Show());
            Host.Click(F + "/dialogueGroup/guideOption");
            Assert.Contains("guideOption\n      label \"Play with the guide\"\n      check\n", Show());
            Host.Click(F + "/dialogueGroup/btnConfirmGoal");
            Host.Click("UI Root/commonDlg(Clone)/Container/oneBtnGrp/btnConfirm");
            Host.Wait(3f);
            Host.Click("UI Root/WorldEventFrame(Clone)/Container/collider");
            // Two clicks pass the opening dialogue, as StartPastTheOpening does.
            Host.Click("UI Root/WorldEventFrame(Clone)/Container/collider");
            Assert.DoesNotContain("NBGuideFrame", Show());

            StartGame();
            Host.Click("UI Root/loginFrame(Clone)/slot1");
            Host.Wait(3f);
            Assert.Contains("HomePage_new(Clone)", Show());
            Assert.DoesNotContain("NBGuideFrame", Show());
            Assert.Equal(50, App.Game.GDHolder.GetBagItemConfig(User.viewUser.myRole.favoriteFood).effectParam1);
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }
    }
}
