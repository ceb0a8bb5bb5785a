/*
 * A non-modal frame with a show animation that holds a caption and a list of
 * CommonStaticsGroup.ItemInfo entries for a scene component to read through a shared static
 * instance. While active, it closes itself when the close-button message arrives.
 */
using System.Collections.Generic;
using UnityEngine;


public class CommonStaticsFrame : GUIFrame {
    public static CommonStaticsFrame instance;
    public string caption;
    public List<CommonStaticsGroup.ItemInfo> datas = new List<CommonStaticsGroup.ItemInfo>();
    public CommonStaticsFrame(int id) : base(id) {
        needBlurScene = false;
        haveShowAnimation = true;
        isModal = false;
        bFadeBeforeActive = false;
        // Only the first frame constructed becomes the shared instance; later constructions leave
        // it unchanged.
        if (instance == null) {
            instance = this;
        }
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr) {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseStaticsFrameMsg"), HandleBtnCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr) {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseStaticsFrameMsg"), HandleBtnCloseMsg);
    }

    private void HandleBtnCloseMsg(GUIMsg msg) {
        // Close messages that arrive while the frame is inactive are ignored.
        if (!IsActive) {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CommonStaticsFrame, false);
    }
}
