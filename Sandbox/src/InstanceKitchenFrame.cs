/*
 * Handles input on the instance-kitchen screen. A close button hides this frame. An upgrade button
 * looks up a kitchen item's current and next level settings and opens the upgrade frame filled
 * with them. Handlers are bound to hashed message names in RegisterHandlers and removed under the
 * same hashes in UnRegisterHandlers, and each returns early while the frame is inactive.
 */
using UnityEngine;

public class InstanceKitchenFrame : GUIFrame
{
	public InstanceKitchenFrame(int id)
		: base(id)
	{
		needBlurScene = false;
		haveShowAnimation = false;
		needResBarType = ENeedResBarType.eNeed;
	}

	private void HandleViewKitchenMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;
	}

    private void HandleUpgradeKitchenItemMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;
        QuickParamMsg hintMsg = msg as QuickParamMsg;
        // The message float holds the current level, so one is added and the sum floored: a float
        // of 2.0 gives next level 3 and current level 2, and 2.7 also gives 3.
        int nextLevelIndex = Mathf.FloorToInt(hintMsg._float + 1);
        int itemID = hintMsg._int;

        ObjectLevelConfig nextLevelConfig = App.Game.GDHolder.GetObjectLevelConfig(itemID, nextLevelIndex);
        ObjectLevelConfig curLevelConfig = App.Game.GDHolder.GetObjectLevelConfig(itemID, nextLevelIndex - 1);

        Logger.LogYellow("upgrade " + hintMsg._string 
            + " to level " + nextLevelIndex
            + " cost $" + nextLevelConfig.upgradeCost + ", confirm?");

        // The upgrade frame is activated first, then its public fields are set, and Refresh is
        // called last so the redraw has all five values in place.
        App.Game.GUIFrameMgr.Active(GUIFrameID.KitchenItemUpgradeFrame);

        KitchenItemUpgradeFrame.Instance.itemLevel = nextLevelIndex - 1;
        KitchenItemUpgradeFrame.Instance.itemName = hintMsg._string;
        KitchenItemUpgradeFrame.Instance.itemId = hintMsg._int;
        KitchenItemUpgradeFrame.Instance.nextLevelConfig = nextLevelConfig;
        KitchenItemUpgradeFrame.Instance.curLevelConfig = curLevelConfig;
        KitchenItemUpgradeFrame.Instance.Refresh();
    }

    private void HandleBtnCloseInstanceKitchenMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;

		App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceKitchenFrame);
	}

	override internal void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseInstanceKitchenMsg"), HandleBtnCloseInstanceKitchenMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnUpgradeKitchenItemMsg"), HandleUpgradeKitchenItemMsg);
    }

	override internal void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseInstanceKitchenMsg"), HandleBtnCloseInstanceKitchenMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnUpgradeKitchenItemMsg"), HandleUpgradeKitchenItemMsg);
    }
}
