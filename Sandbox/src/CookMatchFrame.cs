/*
 * A frame with no show animation and no resource bar that reacts to two messages, and only while
 * active. A close message deactivates it, and a speed-up message is forwarded to its wrapper by
 * function name.
 */
using UnityEngine;


public class CookMatchFrame : GUIFrame {
    public CookMatchFrame (int id) : base(id) {
        needBlurScene = false;
        haveShowAnimation = false;
        bFadeBeforeActive = true;
        needResBarType = ENeedResBarType.eNotNeed;
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr) {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("CloseUIMsg"), HandleBtnCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SpeedUpDialogMsg"), HandleSpeedUpDialogMsg);
    }

    /// <summary>
    /// The hashed names and handlers must match those used in RegisterHandlers so that both
    /// subscriptions are removed.
    /// </summary>
    internal override void UnRegisterHandlers(GUIMsgMgr mgr) {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("CloseUIMsg"), HandleBtnCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SpeedUpDialogMsg"), HandleSpeedUpDialogMsg);
    }

    private void HandleBtnCloseMsg(GUIMsg msg) {
        if (!IsActive) {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CookMatchFrame, false);
    }

    private void HandleSpeedUpDialogMsg(GUIMsg msg) {
        if (!IsActive) {
            return;
        }
        // Passes no arguments; the wrapper side is looked up by the string name.
        CallWapperFunction("SpeedUpDialog", null);
    }
}
