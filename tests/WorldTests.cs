/*
 * Covers the world calendar, a save and load round trip, defaults for saves that lack sign-in
 * data, and breaking up lovers. Every test starts from NewWorld, which starts the game, builds the
 * data systems, creates the world, and gives the player a random role named Ann and a
 * player-operated tea shop. Save tests write to slot 1 and then read it back.
 */
using Sandbox;
using Xunit;

namespace SandboxTests
{
    public class WorldTests : GameTestBase
    {
        /// <summary>A world made as character creation makes it, with a new player's user data.</summary>
        World NewWorld()
        {
            StartGame();
            DataSysFact.Build(App.Game.DataMgr);
            App.Game.World.Create();
            User.viewUser.myRole = App.Game.GDHolder.CreateRandomPeopleBody(true, false);
            User.viewUser.myRole.name = "Ann";
            User.CreateNewShop(40003, true, "Tea").bPlayerOperatingNow = true;
            return App.Game.World;
        }

        [Fact]
        public void DaysAndMonthsPass()
        {
            World world = NewWorld();
            Assert.Equal(1, world.Year);
            Assert.Equal(1, world.Month);
            Assert.Equal(1, world.Day);

            // One tick moves the calendar forward by one day and stores the previous day in
            // lastDate_day. A single day passing does not set the month report flag.
            world.TimeElipse();
            Assert.Equal(2, world.Day);
            Assert.Equal(1, world.lastDate_day);
            Assert.False(User.viewUser.bShouldPlayMonthReport);

            while (world.Month == 1) world.TimeElipse();
            Assert.Equal(1, world.Year);
            Assert.Equal(2, world.Month);
            Assert.Equal(1, world.Day);
            Assert.Equal(GameConfig.maxDaysPerMonth, world.lastDate_day);
            Assert.True(User.viewUser.bShouldPlayMonthReport);
        }

        [Fact]
        public void ASavedSlotLoadsBackTheSameUserDataAndDate()
        {
            World world = NewWorld();
            User.viewUser.myCompany.cash = 1234;
            User.viewUser.mana = 7;
            User.AddBagItem(115001, 2);
            for (int i = 0; i < 7; i++) world.TimeElipse();
            // The date is read after the ticks instead of being worked out, so the test holds for
            // any month length.
            int year = world.Year, month = world.Month, day = world.Day;
            string ann = world.GetCharacterByID(world.playerCharacterID).GetFullName();

            App.Game.currentSaveSlotId = 1;
            SaveLoadMgr.SaveWorld(1, true);
            SaveLoadMgr.SaveUserData(1);

            // Rebuilding the data systems and replacing the world throws away the in-memory state,
            // so the checks below can only pass by loading slot 1. User data is loaded before the
            // world.
            DataSysFact.Build(App.Game.DataMgr);
            App.Game.World = new World();
            Assert.True(SaveLoadMgr.HasSave(1));
            Assert.False(SaveLoadMgr.HasSave(2));
            Assert.True(SaveLoadMgr.LoadUserData(1));
            Assert.True(SaveLoadMgr.LoadWorld(1));

            Assert.Equal("Ann", User.viewUser.myRole.name);
            Assert.Equal(1234, User.viewUser.myCompany.cash);
            Assert.Equal(7, User.viewUser.mana);
            Assert.True(User.HasBagItem(115001));
            Assert.Equal(year, App.Game.World.Year);
            Assert.Equal(month, App.Game.World.Month);
            Assert.Equal(day, App.Game.World.Day);
            Assert.Equal(ann, App.Game.World.GetCharacterByID(App.Game.World.playerCharacterID).GetFullName());
            // Slot names are read back from the saves, and the name for slot 1 includes the
            // player's name.
            SaveLoadMgr.LoadSlotNames();
            Assert.Contains("Ann", SaveLoadMgr.slotName1);
        }

        [Fact]
        public void ASaveFromBeforeTheSignInLoadsWithSignInDay1()
        {
            NewWorld();
            // Clearing lastCheckYear and the reward status list imitates a save made before
            // sign-in data existed. Loading must reset the player to sign-in day 1 with an empty
            // list rather than null.
            User.viewUser.lastCheckYear = 0;
            User.viewUser.signinRewardGotStatus = null;
            SaveLoadMgr.SaveUserData(1);

            Assert.True(SaveLoadMgr.LoadUserData(1));
            Assert.Equal(1, User.viewUser.signInDays);
            Assert.Empty(User.viewUser.signinRewardGotStatus);
        }

        [Fact]
        public void LoversWhoBreakUpAreNoLongerLovers()
        {
            World world = NewWorld();
            Sandbox.Character player = world.GetCharacterByID(world.playerCharacterID);
            // The character whose ID comes right after the player's is used as the partner.
            Sandbox.Character other = world.GetCharacterByID(world.playerCharacterID + 1);
            player.CreateRelationshipWith(other, 300, RelationType.lover);
            Relation relation = world.GetRelationOf2Char(player, other);
            player.AddLover(other, relation);

            // Seeding Unity's random generator makes the breakup outcome repeatable. A return
            // value of 1 goes with both lover entries being removed and the relation dropping to
            // friend.
            UnityEngine.Random.InitState(1);
            Assert.Equal(1, player.PerformInteractCmd(world.GetInteractCmd(GameConfig.NPCInterativeCmdType.breakup), other, relation));
            Assert.DoesNotContain(other.characterID, player.lovers);
            Assert.DoesNotContain(player.characterID, other.lovers);
            Assert.Equal(RelationType.friend, relation.relationType);
        }
    }
}
