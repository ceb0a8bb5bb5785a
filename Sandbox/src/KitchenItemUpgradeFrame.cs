/*
 * Shows the upgrade confirmation for one kitchen item as a modal frame. InstanceKitchenFrame
 * activates it, writes the item id, name, current level and both level configs into its public
 * fields, then calls Refresh to have the wrapper redraw. The close and confirm buttons both
 * deactivate the frame.
 */
using UnityEngine;

public class KitchenItemUpgradeFrame : GUIFrame
{
    private static KitchenItemUpgradeFrame instance;
    public int itemId;
    public string itemName;
    public int itemLevel;
    public ObjectLevelConfig nextLevelConfig;
    public ObjectLevelConfig curLevelConfig;

    public KitchenItemUpgradeFrame(int id) : base(id)
    {
        isModal = true;
        haveShowAnimation = true;
        // Unlike the other frames, every construction replaces the static instance.
        instance = this;
    }

    public void Refresh()
    {
        // InstanceKitchenFrame calls this only after setting every public field.
        CallWapperFunction("Refresh");
    }

    void HandleCloseKitchenItemUpgradeMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.KitchenItemUpgradeFrame);
    }
    void HandleConfirmKitchenItemUpgradeMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.KitchenItemUpgradeFrame);
        
    }

    override internal void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseKitchenItemUpgradeMsg"), HandleCloseKitchenItemUpgradeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnConfirmKitchenItemUpgradeMsg"), HandleConfirmKitchenItemUpgradeMsg);
    }

    override internal void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseKitchenItemUpgradeMsg"), HandleCloseKitchenItemUpgradeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnConfirmKitchenItemUpgradeMsg"), HandleConfirmKitchenItemUpgradeMsg);
    }

    public static KitchenItemUpgradeFrame Instance
    {
        get
        {
            return instance;
        }
    }
}
