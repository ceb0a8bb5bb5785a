/*
 * Shows details of a bag item config in a non-modal, animated panel without scene blur. Active
 * asks the wrapper to redraw through RefreshUI, and the close-button message deactivates the
 * frame; config should be set before Active.
 */
using UnityEngine;

public class CheckFoodFrame : GUIFrame
{
    public static CheckFoodFrame instance = null;

    public CheckFoodFrame(int id) : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
        isModal = false;
        bFadeBeforeActive = false;

        // Only the first constructed frame becomes the static instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    public BagItemConfig config;

    public override void Active()
    {
        base.Active();
        CallWapperFunction("RefreshUI");
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseCheckFoodMsg"), HandleBtnCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseCheckFoodMsg"), HandleBtnCloseMsg);
    }

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CheckFoodFrame);
    }
}
