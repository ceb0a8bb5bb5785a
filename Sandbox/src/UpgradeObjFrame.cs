/*
 * Lets the player upgrade a placed object by one level. SetObjectInfo loads the current and next
 * level configs before activation, and the wrapper shows them. The upgrade button closes the frame
 * and asks the user data to upgrade. After a successful request, every later user data change
 * refreshes the storage page and saves, but only when the shop browser is open.
 */
using UnityEngine;

public class UpgradeObjFrame : GUIFrame {
  public static UpgradeObjFrame instance;
  public ObjectLevelConfig currentLvCfg;
  public ObjectLevelConfig nextLvCfg;

  public UpgradeObjFrame(int id) : base(id) {
    if (instance == null) {
      instance = this;
    }
    this.needBlurScene = false;
    this.haveShowAnimation = true;
    this.isModal = false;
    this.bFadeBeforeActive = false;
  }

  internal override void RegisterHandlers(GUIMsgMgr mgr) {
    base.RegisterHandlers(mgr);
    mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseUpgradeMsg"), this.HandleBtnCloseMsg);
    mgr.RegisterHandler(SysUtil.StringToHash("BtnDoUpgradeMsg"), this.HandleBtnStartMsg);
  }

  internal override void UnRegisterHandlers(GUIMsgMgr mgr) {
    base.UnRegisterHandlers(mgr);
    mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseUpgradeMsg"), this.HandleBtnCloseMsg);
    mgr.UnRegisterHandler(SysUtil.StringToHash("BtnDoUpgradeMsg"), this.HandleBtnStartMsg);

  }

  void HandleBtnCloseMsg(GUIMsg msg) {
    if (!IsActive) {
      return;
    }
    
    App.Game.GUIFrameMgr.DeActive(GUIFrameID.UpragdeObjFrame, false);
  }

  void HandleBtnStartMsg(GUIMsg msg) {
    if (!IsActive) {
      return;
    }

    // The frame closes first, so both the max-level toast and the upgrade happen with it already
    // closed.
    App.Game.GUIFrameMgr.DeActive(GUIFrameID.UpragdeObjFrame, false);

    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
    // Assumes the active game state is a BuildState; the shop passed along is its current shop.
    PBViewShop shop = (App.Game.GameStateMgr.ActiveState as BuildState).currentShop;
    if (nextLvCfg == null) {
      UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_maxLevel"));
      return;
    }

    // Saving and refreshing happen only when the server has taken the money for the upgrade and
    // the shop browser is open.
    if (userData.UpgradeEquipment(nextLvCfg.objectID, nextLvCfg.level, shop)) {
      userData.dataChanged += OnUseMoneyDone4Upgrade;
    }
  }

  void OnUseMoneyDone4Upgrade() {
    // Update GUI
    if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame)) {
      ShopBrowserFrame.Instance.RefreshStoragePage();
      SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }
  }

  public void SetObjectInfo(int id, int curLv) {
    // With curLv 3, levels 3 and 4 are loaded. A null next level marks the object as being at its
    // top level.
    currentLvCfg = App.Game.GDHolder.GetObjectLevelConfig(id, curLv);
    nextLvCfg = App.Game.GDHolder.GetObjectLevelConfig(id, curLv + 1);
  }
}
