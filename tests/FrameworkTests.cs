/*
 * Checks the UI framework without the game's screens: GUIFrameMgr opens, closes and looks up
 * frames by their GUIFrameID, and GUIMsgMgr routes each message to the handlers registered under
 * the hash of its name. The handlers below write to the heard list, which starts empty for each
 * test because xUnit makes a new class instance per test.
 */
using System.Collections.Generic;
using Xunit;

namespace SandboxTests
{
    public class FrameworkTests : GameTestBase
    {
        [Fact]
        public void AFrameOpenedByItsIdShowsItsViewAndItsButtonReachesTheFrame()
        {
            StartGame();
            GUIFrameMgr frames = App.Game.GUIFrameMgr;
            Assert.True(frames.IsActive(GUIFrameID.loginFrame));

            frames.DeActive(GUIFrameID.loginFrame, false);
            Host.Wait(0.1f);
            Assert.False(frames.IsActive(GUIFrameID.loginFrame));
            Assert.DoesNotContain("loginFrame(Clone)", Show());

            frames.Active(GUIFrameID.loginFrame);
            // The frame's Root is the very object found at its path under UI Root.
            Assert.Same(frames.GetFrame(GUIFrameID.loginFrame).Root, UnityEngine.GameObject.Find("UI Root/loginFrame(Clone)"));
            Host.Click("UI Root/loginFrame(Clone)/slot2");
            // Clicking an empty slot stores its number as the current save slot and swaps the
            // login frame for the creation frame.
            Assert.Equal(2, App.Game.currentSaveSlotId);
            Assert.False(frames.IsActive(GUIFrameID.loginFrame));
            Assert.True(frames.IsActive(GUIFrameID.CreatePlayerAvatarFrame));
        }

        /// <summary>
        /// Records the calls in order, so the tests can check both who was called and how many
        /// times.
        /// </summary>
        readonly List<string> heard = new List<string>();

        void First(GUIMsg m) { heard.Add("first " + m.name); }

        void Second(GUIMsg m) { heard.Add("second " + m.name); }

        [Fact]
        public void AMessageReachesEveryHandlerOfItsNameUntilItIsUnregistered()
        {
            StartGame();
            GUIMsgMgr msgs = App.Game.GUIFrameMgr.GUIMsgMgr;
            // Handlers are kept under the hash of the name, and a message with that name reaches
            // them.
            int id = SysUtil.StringToHash("TestMsg");
            msgs.RegisterHandler(id, First);
            msgs.RegisterHandler(id, new GUIMsgMgr.GUIMsgHandler(Second));
            // First is registered twice, but the expected list below has it once, so the same
            // handler is not added a second time.
            msgs.RegisterHandler(id, First);

            msgs.SendMsg(new QuickParamMsg("TestMsg"));
            // A message with another name reaches none of these handlers.
            msgs.SendMsg(new QuickParamMsg("OtherMsg"));
            Assert.Equal(new[] { "first TestMsg", "second TestMsg" }, heard);

            // Frames unregister with a new delegate of the same method.
            msgs.UnRegisterHandler(id, new GUIMsgMgr.GUIMsgHandler(First));
            heard.Clear();
            // A plain GUIMsg is routed by its name just as the QuickParamMsg was.
            msgs.SendMsg(new GUIMsg("TestMsg"));
            Assert.Equal(new[] { "second TestMsg" }, heard);
        }
    }
}
