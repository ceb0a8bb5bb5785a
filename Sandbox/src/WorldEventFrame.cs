/*
 * Hosts the world event dialog. It hides the main UI buttons while open and shows them again on
 * close. It passes each speed-up message to the wrapper's SpeedUpDialog. On close it starts guide
 * 52023, if not already done, when the last event shown was of type 5.
 */
using UnityEngine;

public class WorldEventFrame : GUIFrame {
  public WorldEventFrame(int id) : base(id) {
    this.needBlurScene = false;
    this.haveShowAnimation = false;
    this.needResBarType = ENeedResBarType.eNotNeed;
  }

  internal override void RegisterHandlers(GUIMsgMgr mgr) {
    base.RegisterHandlers(mgr);
    mgr.RegisterHandler(SysUtil.StringToHash("EvtSpeedUpDialogMsg"), this.HandleSpeedUpDialogMsg);

  }

  internal override void UnRegisterHandlers(GUIMsgMgr mgr) {
    base.UnRegisterHandlers(mgr);
    mgr.UnRegisterHandler(SysUtil.StringToHash("EvtSpeedUpDialogMsg"), this.HandleSpeedUpDialogMsg);
  }

  void HandleSpeedUpDialogMsg(GUIMsg msg) {
    if (!IsActive) {
      return;
    }

    CallWapperFunction("SpeedUpDialog");
  }

  public override void Active() {
    base.Active();
    if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame)) {
      MainUIFrame.Instance.ShowButtons(false);
    }
  }

  public static bool bPopularEvt = false;

  public override void DeActive() {
    base.DeActive();
    if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame)) {
      MainUIFrame.Instance.ShowButtons(true);
    }

    if (bPopularEvt && !App.Game.NewbieGuideMgr.IsGuideDone(52023)) {
      App.Game.NewbieGuideMgr.ActiveGuides(52023);
    }
    // Reset on every close, so the guide check reacts only to the event that set it.
    bPopularEvt = false;
  }
}
