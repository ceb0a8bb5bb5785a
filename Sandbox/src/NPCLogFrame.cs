/// <summary>
/// The diary of the person shown in CityBlockNPCDetailFrame (CityBlockNPCDetailFrame.info): the
/// lines of its log, the oldest first. It opens over the detail frame and closes back to it.
/// </summary>
public class NPCLogFrame : GUIFrame
{
    public NPCLogFrame(int id) : base(id)
    {
        isModal = true;
        needBlurScene = false;
        haveShowAnimation = false;
    }

    public override void Active()
    {
        base.Active();
        CallWapperFunction("ShowLog", CityBlockNPCDetailFrame.info);
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseNPCLogMsg"), HandleCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseNPCLogMsg"), HandleCloseMsg);
    }

    private void HandleCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.NPCLogFrame, false);
    }
}
