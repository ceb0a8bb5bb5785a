/*
 * Implements an entry-screen GUIFrame that routes four button messages to other frames. The
 * constructor sets the frame options: no scene blur, no show animation, and a resource bar.
 * RegisterHandlers binds each handler to the hash of its message name, and UnRegisterHandlers
 * removes the same four pairs, so a message added to one list must also be added to the other.
 * Every handler returns early while the frame is inactive, and the navigating handlers deactivate
 * this frame before activating the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using Sandbox;

public class InstanceEntranceFrame : GUIFrame
{
    public InstanceEntranceFrame(int id) : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = false;
        needResBarType = ENeedResBarType.eNeed;
    }

    public override void Active()
    {

        base.Active();

    }

    #region  message process

    void HandleBtnCloseInstanceEntranceMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        // DeActive is called with false, and the main UI frame is activated in this frame's place.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceEntranceFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);

    }

    void HandleBtnInstanceMainMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        // go to Shops List;   
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceEntranceFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.ShopBrowserFrame);

    }

    /// <summary>
    /// Assumes the active state is a BuildState. Otherwise the cast gives null and the
    /// SwitchToBattleState call throws.
    /// </summary>
    void SwithToBattleAfterTime()
    {
        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
        state.SwitchToBattleState();
    }


    void HandleBtnInstanceAdditionalMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // Shows the localized not-available hint as a toast and stays on this frame.
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_functionNotAvailable"));
    }

    void HandleBtnInstanceActivityMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceEntranceFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.InstanceBrowserFrame);
    }

    #endregion

    #region  inherit from GUIFrame

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {

        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnInstanceMainMsg"), HandleBtnInstanceMainMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnInstanceAdditionalMsg"), HandleBtnInstanceAdditionalMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnInstanceActivityMsg"), HandleBtnInstanceActivityMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseInstanceEntranceMsg"), HandleBtnCloseInstanceEntranceMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {

        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnInstanceMainMsg"), HandleBtnInstanceMainMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnInstanceAdditionalMsg"), HandleBtnInstanceAdditionalMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnInstanceActivityMsg"), HandleBtnInstanceActivityMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseInstanceEntranceMsg"), HandleBtnCloseInstanceEntranceMsg);

    }

    #endregion

}
