/*
 * Runs the kitchen screen of a shop by turning GUI messages (slot clicks, ingredient picks,
 * upgrade, close) into calls passed on by method name through CallWapperFunction; most of these
 * names match ShopKitchenWrapper methods. The frame also holds the player's current equipment
 * choice in shared fields. The wrapper writes selectedViewEquipment and newEquipmentToBuy when a
 * slot is clicked, and HandleUpgradeKitchenItemMsg reads them to choose between buying and
 * upgrading. Purchases and upgrades go through DataSysUser, and the screen refreshes only after
 * its dataChanged event fires. Every handler returns early while the frame is inactive, so
 * messages that arrive while it is hidden are ignored.
 */
using Sandbox;
using UnityEngine;

public class ShopKitchenFrame : GUIFrame
{
    /// <summary>
    /// Set by the constructor only while still null, so a later instance does not replace it; the
    /// wrapper reaches the frame through it.
    /// </summary>
    public static ShopKitchenFrame Instance;
    /// <summary>
    /// Owned equipment chosen in the wrapper; when non-null, an upgrade button press upgrades it,
    /// and null means nothing owned is chosen.
    /// </summary>
    public PBViewShopEquipment selectedViewEquipment;
    /// <summary>
    /// Equipment id to buy when selectedViewEquipment is null; 0, set on ingredient slot clicks,
    /// makes the upgrade button do nothing.
    /// </summary>
    public int newEquipmentToBuy;
    public int selectedDishId = 0;

    public ShopKitchenFrame(int id)
        : base(id)
    {
        if (Instance == null)
        {
            Instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        needResBarType = ENeedResBarType.eNeed;

    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        // Each hash registered here is unregistered in UnRegisterHandlers with the same delegate;
        // keep both lists in step or a handler stays attached after the frame is torn down.
        mgr.RegisterHandler(SysUtil.StringToHash("CloseUIMsg"), HandleBtnCloseShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickKitchenIngredientItemMsg"), HandleClickKitchenSlotMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickKitchenEquipmentItemMsg"), HandleClickEquipmentMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopKitchenClickAtSpaceMsg"), HandleClickAtSpaceMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickIngredient2ChooseItemMsg"), HandleClickIngredient2ChooseItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("UpgradeKitchenEquipmentMsg"), HandleUpgradeKitchenItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ViewLearnedDishesMsg"), HandleViewLearnedDishesMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickAvailableDishMsg"), HandleClickAvailableDishMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("CloseUIMsg"), HandleBtnCloseShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickKitchenIngredientItemMsg"), HandleClickKitchenSlotMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickKitchenEquipmentItemMsg"), HandleClickEquipmentMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopKitchenClickAtSpaceMsg"), HandleClickAtSpaceMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickIngredient2ChooseItemMsg"), HandleClickIngredient2ChooseItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("UpgradeKitchenEquipmentMsg"), HandleUpgradeKitchenItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ViewLearnedDishesMsg"), HandleViewLearnedDishesMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickAvailableDishMsg"), HandleClickAvailableDishMsg);
    }

    protected virtual void HandleClickAvailableDishMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        QuickParamMsg tmp = msg as QuickParamMsg;
        // Stores the dish id on the shared instance before OnSelectDish runs, so the receiver can
        // read it from ShopKitchenFrame.Instance.
        ShopKitchenFrame.Instance.selectedDishId = tmp._int;
        CallWapperFunction("OnSelectDish");
    }

    protected virtual void HandleBtnCloseShopMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        // Closing falls back to the main UI only when the shop browser is not open underneath;
        // otherwise the browser stays as the visible screen.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopKitchenFrame40003);
        if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
            App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
    }

    protected virtual void HandleViewLearnedDishesMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.Active(GUIFrameID.LearnedDishesFrame);
    }

    protected void HandleClickKitchenSlotMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        // The message carries the encoded slot id (kind * 10 + position) that the wrapper's
        // OnClickAtIngredientSlot decodes.
        int slotId = (msg as QuickParamMsg)._int;
        Logger.Log("click at " + slotId);
        CallWapperFunction("OnClickAtIngredientSlot", slotId);
        App.SndMgr.Play("snd_click", false);
    }

    protected void HandleClickEquipmentMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        int slotId = (msg as QuickParamMsg)._int;
        Logger.Log("click at " + slotId);
        CallWapperFunction("OnClickAtEquipment", slotId);
    }

    protected void HandleClickAtSpaceMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        CallWapperFunction("OnClickAtISpace");
        App.SndMgr.Play("snd_inactiveTap");
    }

    protected void HandleClickIngredient2ChooseItemMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        int typ = (msg as QuickParamMsg)._int;
        Logger.Log("select ingredient " + typ);
        DataSysUser dsu = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser; 
        // An ingredient may be placed only if at least one learned dish uses it; the scan stops at
        // the first match.
        bool containsIngredient = false;
        foreach (var v in dsu.viewUser.myRole.dishesLearned)
        {
            if (App.Game.GDHolder.IsDishContainsIngredient(v.dishId, typ))
            {
                containsIngredient = true;
                break;
            }
        }
        if (!containsIngredient)
        {
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(typ);
            // No learned dish uses it, so a toast shows the ingredient's name and the slot is left
            // unchanged.
            UIUtil.ShowToast("尚未掌握任何使用" + ic.Name + "的菜品哦");
            return;
        }
 
        CallWapperFunction("OnSelectNewIngredient", typ);
        App.SndMgr.Play("snd_hint", false);
        // During the newbie guide the selection panel is also closed right away, returning the
        // bottom bar to its brief view.
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            CallWapperFunction("OnClickAtISpace");
        }
    }

    protected virtual void HandleUpgradeKitchenItemMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        DataSysUser dsu = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Requires the active game state to be a BuildState; otherwise the cast yields null and
        // reading currentShop throws.
        PBViewShop vs = (App.Game.GameStateMgr.ActiveState as BuildState).currentShop;
        // An owned equipment choice wins over newEquipmentToBuy, because the wrapper leaves that
        // field untouched when it selects owned equipment.
        if (selectedViewEquipment == null)
        {
            if (newEquipmentToBuy > 0)
            {
                // The view refreshes in the dataChanged callback, once the server has taken the
                // money and the equipment is handed over.
                if (dsu.BuyNewEquipment(newEquipmentToBuy, vs))
                {
                    dsu.dataChanged += OnUseMoneyDone4BuyEquipment;
                }
            }

        }
        else
        {
            // Upgrades exactly one level: an entry at level 2 asks for level 3.
            if (dsu.UpgradeEquipment(selectedViewEquipment.type, selectedViewEquipment.level + 1, vs))
            {
                dsu.dataChanged += OnUseMoneyDone4UpgradeEquipment;
            }
        }
    }

    void OnUseMoneyDone4BuyEquipment()
    {
        App.SndMgr.Play("snd_upgrade", false);
        CallWapperFunction("InitIngredients", false);
    }

    void OnUseMoneyDone4UpgradeEquipment()
    {
        // Same feedback as a purchase (sound and slot rebuild), then the user data is saved to the
        // current slot except while the guide runs.
        OnUseMoneyDone4BuyEquipment();
        if (!App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }
    public override void OnActivated()
    {
        base.OnActivated();
        
       
        // Only while the guide runs in the first month of year 1 does the frame ask the wrapper to
        // advance the guide.
        if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.World.Year == 1 && App.Game.World.Month == 1)
        {
            CallWapperFunction("PendingDoNextNBStep");
        }
    }
}
