/*
 * Kitchen frame for GUIFrameID.ShopKitchenFrame40004, which shares the ShopKitchenFrame.Instance
 * slot with other kitchen frames. The constructor claims that slot only if it is empty. The
 * upgrade message handler reads the selection that the wrapper's OnClickAtEquipment stored on the
 * instance. It buys when no equipment is selected and a new id is pending, and upgrades otherwise.
 * On success it subscribes to the user data's dataChanged event. That callback refreshes the menu
 * and calls the wrapper's InitIngredients with false, and the upgrade callback also saves.
 */
using Sandbox;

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
        // Every kitchen frame may get this message; only the active one acts on it.
        if (!base.IsActive)
        {
            return;
        }

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopKitchenFrame40004, false);
        // The main UI returns only when the shop browser is not open underneath.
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

        if (ShopKitchenFrame.Instance.selectedViewEquipment == null)

        {
            if (ShopKitchenFrame.Instance.newEquipmentToBuy > 0)
            {
                // The view refreshes in the dataChanged callback, once the server has taken the
                // money and the equipment is handed over.
                if (data.BuyNewEquipment(ShopKitchenFrame.Instance.newEquipmentToBuy, playerShop))
                {
                    data.dataChanged += OnUseMoneyDone4BuyEquipment;
                }
            }
        }
        else
        {
            // upgrade
            if (data.UpgradeEquipment(ShopKitchenFrame.Instance.selectedViewEquipment.type,
                ShopKitchenFrame.Instance.selectedViewEquipment.level + 1, playerShop))
            {
                data.dataChanged += OnUseMoneyDone4UpgradeEquipment;
            }
        }

        // The log entry is written whether or not the buy or upgrade call succeeded.
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 2111, 0);
    }

    void OnUseMoneyDone4BuyEquipment()
    {
        DataSysUser data = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        App.SndMgr.Play("snd_upgrade", false, 1f, false);

        if (data.RefreshShopMenu((App.Game.GameStateMgr.ActiveState as BuildState).currentShop))
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_menuRefreshed"));
        }
        // Passing false skips the wrapper's reset of equipment slots to not-bought, so only the
        // new levels are applied.
        CallWapperFunction("InitIngredients", false);
    }

    void OnUseMoneyDone4UpgradeEquipment()
    {
        OnUseMoneyDone4BuyEquipment();
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }
}
