/// <summary>
/// The dishes on the browsed shop's menu, to be made into bag items from the shop's storage
/// (ShopBrowserFrame handles ShopTry2CreateItem).
/// </summary>
public class ShopCreateItemFrame : GUIFrame
{
    public static ShopCreateItemFrame Instance;

    public ShopCreateItemFrame(int id) : base(id)
    {
        if (Instance == null)
        {
            Instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        isModal = true;
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseShopCreateItemMsg"), HandleBtnCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseShopCreateItemMsg"), HandleBtnCloseMsg);
    }

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopCreateItemFrame);
    }
}
