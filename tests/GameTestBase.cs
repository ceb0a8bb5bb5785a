// Test helper: each test gets a fresh data folder and a reset game-server stand-in on loopback,
// and starts the game through Main and the host's frame loop, as the program does.
using System;
using System.IO;
using System.Reflection;
using GameServerStub;
using SandboxHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SandboxTests
{
    public abstract class GameTestBase : IDisposable
    {
        protected static readonly GameServer Server = GameServer.Start(0);
        protected readonly GameHost Host = new GameHost();
        protected readonly string DataDir;

        protected GameTestBase()
        {
            Server.Reset();
            Environment.SetEnvironmentVariable("SANDBOX_SERVER_URL", Server.BaseUrl);
            DataDir = Path.Combine(Path.GetTempPath(), "sandbox-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Application.persistentDataPath = DataDir;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>Starts (or starts again) the game from Main, as a new run of the program.</summary>
        protected void StartGame()
        {
            App.Destroy();
            ForgetFrameInstances();
            Host.Start();
        }

        /// <summary>
        /// Many frames keep the first instance made in their static field, as a process does only
        /// once; a new start in the same test process begins with those fields empty again.
        /// </summary>
        static void ForgetFrameInstances()
        {
            foreach (Type t in typeof(GUIFrame).Assembly.GetTypes())
            {
                if (!typeof(GUIFrame).IsAssignableFrom(t)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == t && !f.IsInitOnly) f.SetValue(null, null);
            }
        }

        protected static DataSysUser User
        {
            get { return App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser; }
        }

        const string CreateFrame = "UI Root/CreatePlayerAvatarFrame(Clone)";

        /// <summary>From the title: an empty slot, a name, two body parts, a favourite food (the n-th dish of the n-th region), start.</summary>
        protected void CreatePlayer(string surName, string givenName, int region = 1, int dish = 1)
        {
            Host.Click("UI Root/loginFrame(Clone)/slot1");
            Host.Click(CreateFrame + "/playerRoleGroup/name/btnEdit");
            Host.Type(CreateFrame + "/editNameGroup/surName", surName);
            Host.Type(CreateFrame + "/editNameGroup/givenName", givenName);
            Host.Click(CreateFrame + "/editNameGroup/btnConfirm");
            Host.Click(CreateFrame + "/playerRoleGroup/parts/hair/next");
            Host.Click(CreateFrame + "/playerRoleGroup/parts/body/next");
            Host.Click(CreateFrame + "/playerRoleGroup/favoriteFood/btnChoose");
            Host.Click(CreateFrame + "/chooseFavoriteGroup/regions/grid/foodRegionItem(Clone)#" + region);
            Host.Click(CreateFrame + "/chooseFavoriteGroup/dishes/grid/foodItem(Clone)#" + dish);
            Host.Click(CreateFrame + "/chooseFavoriteGroup/foodDetail/btnConfirm");
            Host.Click(CreateFrame + "/decide");
            Host.Click(CreateFrame + "/dialogueGroup/btnConfirmGoal");
            Host.Click("UI Root/commonDlg(Clone)/Container/oneBtnGrp/btnConfirm");
        }

        const string HomeScreen = "UI Root/HomePage_new(Clone)";
        const string OpeningDialogue = "UI Root/WorldEventFrame(Clone)/Container/collider";
        const string GuideTalk = "UI Root/NBGuideFrame(Clone)/talk";

        /// <summary>A new player "LiNa" on the home screen, past the opening dialogue.</summary>
        protected void StartPastTheOpening()
        {
            StartGame();
            CreatePlayer("Li", "Na");
            Host.Wait(3f);
            Host.Click(OpeningDialogue);
            Host.Click(OpeningDialogue);
        }

        /// <summary>The home tour, up to its last step ("Open for the day").</summary>
        protected void TakeTheHomeTour()
        {
            Host.Click(GuideTalk);
            Host.Click(GuideTalk);
            Host.Click(HomeScreen + "/tabBar/mf_tab4");
            Host.Click(GuideTalk);
            Host.Click(HomeScreen + "/tabBar/mf_tab3");
            Host.Click(GuideTalk);
        }

        /// <summary>
        /// The tour's last click opens the first business day, which cannot be played here (no
        /// battle scene); the tour ends as that click ends it.
        /// </summary>
        protected void FinishTheHomeTour()
        {
            App.Game.NewbieGuideMgr.FinishWholeGuides();
            Host.Wait(0.5f);
        }

        /// <summary>
        /// A day passes and the home screen loads again, as after a business day. The home screen's
        /// own way to the next day, OnConfirmSleep, has no button: its only caller is behind
        /// CheckCanAct, which never refuses.
        /// </summary>
        protected void NextDay()
        {
            typeof(MainUIFrame).GetMethod("OnConfirmSleep", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(MainUIFrame.Instance, null);
            Host.Wait(3f);
        }

        /// <summary>The café has the reputation of level 2 (as its business days bring) and levels up overnight.</summary>
        protected void ReachCafeLevel2()
        {
            User.viewUser.myCompany.allShops[0].reputation = 150;
            NextDay();
            Host.Wait(5f);
            Host.Click("UI Root/CafeUpgradeFrame(Clone)/Container/itemGrid/UnlockRecipe2Learn(Clone)");
            Host.Wait(2f);
            Host.Click("UI Root/UnlockNotification(Clone)/Container/collider");
            Host.Click("UI Root/CafeUpgradeFrame(Clone)/Container/btn_close");
            Host.Wait(5f);
            Host.Click("UI Root/TutorialFrame(Clone)/Container/collider");
            Host.Click(OpeningDialogue);
            Host.Wait(2f);
        }

        protected string Show()
        {
            return Host.Show();
        }

        public void Dispose()
        {
            App.Destroy();
            EngineHost.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
