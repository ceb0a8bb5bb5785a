/*
 * Popup frame for a skill's details: callers set the static skillCfg, activation asks the view
 * wrapper to run RefreshUI, and the close button message deactivates the frame.
 */
using UnityEngine;
using Sandbox;

public class CheckSkillDetailFrame : GUIFrame
{
    /// <summary>
    /// Static and read by the wrapper's RefreshUI, so it must be assigned before the frame is
    /// activated.
    /// </summary>
    public static SkillConfig skillCfg;

    public CheckSkillDetailFrame(int id)
        : base(id)
    {
        this.needBlurScene = false;
        this.haveShowAnimation = true;
        this.isModal = false;
        this.bFadeBeforeActive = false;
    }

    public override void Active()
    {
        base.Active();
        CallWapperFunction("RefreshUI");
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseCheckSkillDetailMsg"), HandleBtnCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseCheckSkillDetailMsg"), HandleBtnCloseMsg);
    }

    void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopCheckSkillDetail);
    }

}
