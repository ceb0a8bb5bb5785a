/*
 * Modal frame with a show animation. It runs its Init wrapper function on each activation and
 * closes itself when a ClostTestMsg arrives while it is active.
 */
using UnityEngine;

public class TestListFrame : GUIFrame
{
    public static int currentTab = 0;
    public TestListFrame(int id) : base(id)
    {
        this.isModal = true;
        this.haveShowAnimation = true;
        
    }

    //重载function，override keyword
    public override void Active()
    {
        base.Active();
        CallWapperFunction("Init", null);
        
    }






    internal override void RegisterHandlers(GUIMsgMgr mgr)//internal area overridding, only visiable within the same field. 
    {
        base.RegisterHandlers(mgr);
        // Handlers are keyed by a hash of the message name; unregistering uses the same name so
        // the two calls match.
        mgr.RegisterHandler(SysUtil.StringToHash("ClostTestMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMessage));
    }
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClostTestMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMessage));
    }
    private void HandleCloseMessage(GUIMsg msg)
    {
        // A close message that arrives while the frame is inactive is ignored.
        if (!this.IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.TestListFrame, false);
    }
}
