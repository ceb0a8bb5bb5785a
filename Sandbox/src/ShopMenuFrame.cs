/*
 * Frame for a shop's price menu: each activation has the wrapper rebuild its list, and it closes
 * on BtnCloseShopMenuMsg.
 */
using UnityEngine;
using Sandbox;


public class ShopMenuFrame : GUIFrame
{
    public ShopMenuFrame(int id)
        : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
        isModal = false;
        bFadeBeforeActive = false;
    }
    public override void Active()
    {
        base.Active();
        // Calls RefreshUI on the wrapper every time, so the list matches the shop currently
        // selected in the browser.
        CallWapperFunction("RefreshUI");
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseShopMenuMsg"), HandleBtnCloseShopMenuMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseShopMenuMsg"), HandleBtnCloseShopMenuMsg);
    }

    private void HandleBtnCloseShopMenuMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopMenuFrame);
    }

    public override void OnActivated()
    {
        base.OnActivated();
        
        
        
        // Same guide condition as the kitchen frame: only while the guide runs in year 1, month 1.
        if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.World.Year == 1 && App.Game.World.Month == 1)
        {
            CallWapperFunction("PendingDoNextNBStep");
        }
    }
}
