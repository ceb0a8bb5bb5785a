using Sandbox;

/// <summary>
/// Kitchen frame for shop 40004. The constructor registers this frame as the shared
/// ShopKitchenFrame.Instance only if none is set yet.
/// </summary>
public class ShopKitchen40004Frame : ShopKitchenFrame
{
    public ShopKitchen40004Frame(int id) : base(id)
    {
        if (ShopKitchenFrame.Instance == null)
        {
            ShopKitchenFrame.Instance = this;
        }

        this.needBlurScene = false;
        this.haveShowAnimation = false;
        this.needResBarType = ENeedResBarType.eWithoutClander;
    }

    protected override void HandleBtnCloseShopMsg(GUIMsg msg)
    {
        if (!base.IsActive)
        {
            return;
        }

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopKitchenFrame40004, false);
        if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
            App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
    }

    protected override void HandleUpgradeKitchenItemMsg(GUIMsg msg)
    {
        if (!base.IsActive)
        {
            return;
        }

        DataSysUser data = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        BuildState bs = (App.Game.GameStateMgr.ActiveState as BuildState);
        PBViewShop playerShop = bs.currentShop;

        // A null selectedViewEquipment means buy mode. newEquipmentToBuy must then be positive,
        // which holds only after clicking an unowned equipment.
        if (ShopKitchenFrame.Instance.selectedViewEquipment == null)

        {
            if (ShopKitchenFrame.Instance.newEquipmentToBuy > 0)
            {
                if (data.BuyNewEquipment(ShopKitchenFrame.Instance.newEquipmentToBuy, playerShop))
                {
                    App.SndMgr.Play("snd_upgrade", false, 1f, false);

                    if (data.RefreshShopMenu(playerShop))
                    {
                        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_menuRefreshed"));
                    }
                    // Refreshes the slots without the bStart reset, so purchased levels are not
                    // wiped. The buy path does not save, unlike the upgrade path.
                    CallWapperFunction("InitIngredients", false);
                }
            }
        }
        else
        {
            // upgrade
            if (data.UpgradeEquipment(ShopKitchenFrame.Instance.selectedViewEquipment.type,
                ShopKitchenFrame.Instance.selectedViewEquipment.level + 1, playerShop))
            {
                App.SndMgr.Play("snd_upgrade", false, 1f, false);

                if (data.RefreshShopMenu(playerShop))
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_menuRefreshed"));
                }
                CallWapperFunction("InitIngredients", false);
                SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
            }
        }

        // Logged on every handled press, whether or not the buy or upgrade succeeded.
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 2111, 0);
    }
}
