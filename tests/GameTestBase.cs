// Test helper: each test gets a fresh data folder and a reset game-server stand-in on loopback,
// and starts the game through Main and the host's frame loop, as the program does.
using System;
using System.IO;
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
            Host.Start();
        }

        protected static DataSysUser User
        {
            get { return App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser; }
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
