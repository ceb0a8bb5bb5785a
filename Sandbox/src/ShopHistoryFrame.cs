/// <summary>
/// The past business days of the shop browsed in ShopBrowserFrame; a day picked from the list
/// opens ShopInstanceDetailFrame, which closes with this frame.
/// </summary>
public class ShopHistoryFrame : GUIFrame
{
    public static ShopHistoryFrame Instance;

    public ShopHistoryFrame(int id) : base(id)
    {
        if (Instance == null)
        {
            Instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        isModal = true;
    }

    public override void DeActive()
    {
        base.DeActive();
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopInstanceDetailFrame);
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseShopHistoryMsg"), HandleBtnCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseShopHistoryMsg"), HandleBtnCloseMsg);
    }

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopHistoryFrame);
    }
}
