/*
 * GUI frame that handles two messages, each only while the frame is active. The close message
 * hides this frame and shows the main UI. Go2CityBlock looks up a block in city 0 by the message's
 * integer and stores it in CityBlockFrame.blockToShowDetail. It then fades the screen and, 0.5
 * seconds later, hides this frame, queues ViewOthers as the waiting state and switches to the
 * Loading state. Handlers are registered and unregistered in matching pairs, keyed by string
 * hashes.
 */
using UnityEngine;
using Sandbox;

/// <summary>
/// Come from the player home, and back to city
/// </summary>
public class CityMapsFrame : GUIFrame {
    /// <summary>
    /// Opens with no scene blur and no show animation, and shows the resource bar.
    /// </summary>
    public CityMapsFrame(int id)
        : base(id) {

        needBlurScene = false;
        haveShowAnimation = false;
        needResBarType = ENeedResBarType.eNeed;
    }

    #region message and handler
    internal override void RegisterHandlers(GUIMsgMgr mgr) {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseCityMapMsg"), HandleBtnCloseCityMapMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("Go2CityBlock"), HandleGo2CityBlockMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr) {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseCityMapMsg"), HandleBtnCloseCityMapMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("Go2CityBlock"), HandleGo2CityBlockMsg);
    }

    private void HandleBtnCloseCityMapMsg(GUIMsg msg) {
        if (!IsActive) {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityMapsFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
    }

    private void HandleGo2CityBlockMsg(GUIMsg msg) {
        if(!IsActive)
        {
            return;
        }
        QuickParamMsg qpMsg = msg as QuickParamMsg;
        // The block id comes from the QuickParamMsg integer; the city id is fixed at 0.
        CityBlock block = App.Game.World.GetCityByID(0).GetBlockByID(qpMsg._int);
        if (block == null) {
            Logger.LogError("无法找到city block, id: " + qpMsg._int);
        }
        // Stored even when the lookup fails, so blockToShowDetail can end up null.
        CityBlockFrame.blockToShowDetail = block;
        SwitchToCityMode();
    }
    #endregion

    public void SwitchToCityMode() {
        App.Game.GUIFrameMgr.FadeInDarkScreen();
        // The state switch runs 0.5 seconds after the fade to dark starts.
        App.TimeClock.SetTimer(0.5f, SwithToCityAfterTime);
    }

    private void SwithToCityAfterTime() {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityMapsFrame, false);
        // ViewOthers is queued with a BuildStateParam before Loading is entered with the
        // "cityBlock" name and ViewOthers as its target.
        App.Game.GameStateMgr.PushWaitingState(GameStateID.ViewOthers, new BuildStateParam());
        App.Game.GameStateMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("cityBlock", GameStateID.ViewOthers, true));

    }
}
