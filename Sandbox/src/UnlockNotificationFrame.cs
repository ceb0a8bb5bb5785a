/*
 * Shows a non-modal notice for newly unlocked functions and closes it when the player taps.
 * Callers fill unlockFunctions before activation. The wrapper reads that list in Start to build
 * the items, and it adds frame time to timeSinceAcitivated in every Update. A close tap counts
 * only after two seconds. It may start a guide step for one particular single unlock and lets the
 * wrapper fly type 5 items away, then closes the frame. Closing runs DeActive, which empties the
 * shared list and clears the flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class UnlockNotificationFrame : GUIFrame {
  /// <summary>
  /// Only the first frame constructed sets this. The wrapper reaches the list and the timer through
  /// it.
  /// </summary>
  public static UnlockNotificationFrame Instance;

  public List<UnlockConfig> unlockFunctions = new List<UnlockConfig>();
  public bool bPendingReturn = false;
  /// <summary>
  /// Seconds since activation. OnActivated resets it to 0 and the wrapper's Update advances it.
  /// </summary>
  public float timeSinceAcitivated = 0;
  public bool bFlyItemWhenClose = false;

  public UnlockNotificationFrame(int id) : base(id) {
    if (Instance == null) {
      Instance = this;
    }
    this.needBlurScene = false;
    this.haveShowAnimation = false;
    this.isModal = false;
    this.bFadeBeforeActive = false;
  }
  public override void OnActivated() {
    base.OnActivated();
    this.timeSinceAcitivated = 0;
  }
  internal override void RegisterHandlers(GUIMsgMgr mgr) {
    base.RegisterHandlers(mgr);
    mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), this.HandleBtnCloseMsg);
  }

  internal override void UnRegisterHandlers(GUIMsgMgr mgr) {
    base.UnRegisterHandlers(mgr);
    mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), this.HandleBtnCloseMsg);
  }

  public override void DeActive() {
    base.DeActive();
    // Cleared on close so the next activation starts from an empty list and without the last
    // notice's item flight; callers must refill it before activating again.
    unlockFunctions.Clear();
    bPendingReturn = false;
    bFlyItemWhenClose = false;
  }

  void HandleBtnCloseMsg(GUIMsg msg) {
    if (!IsActive) {
      return;
    }

    if (timeSinceAcitivated < 2) { //给2秒的文本显示
      return;
    }

    try {
      // The guide check applies only when exactly one unlock is shown, of type 5 with functionId
      // 115001, and its bag item has category 105. The step is 53201, or 53202 when the
      // achievement frame is open, and it starts only if not yet done.
      if (unlockFunctions.Count == 1) {
        UnlockConfig cfg = unlockFunctions[0];
        if (cfg.type == 5 && cfg.functionId == 115001) {
          BagItemConfig bagItem = App.Game.GDHolder.GetBagItemConfig(cfg.functionId);
          if (bagItem != null && bagItem.category == 105) {
            int step = 53201;
            if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.AchievementFrame)) {
              step += 1;
            }
            if (!App.Game.NewbieGuideMgr.IsGuideDone(step)) {
              App.Game.NewbieGuideMgr.ActiveGuides(step);
            }
          }
        }
      }
    } catch (Exception e) {
      // A failure in the guide lookup shows a dialog and does not stop the frame from closing.
      UIUtil.ShowCommonDialog("Excetpion:" + e.Message + " " + e.StackTrace);
    }

    // Set by the wrapper for type 5 unlocks; the items fly off before the frame closes, and
    // DeActive clears the flag for the next notice.
    if (bFlyItemWhenClose) {
      this.CallWapperFunction("PlayNewRecipeItemsFly");
    }

    App.Game.GUIFrameMgr.DeActive(GUIFrameID.UnlockNotification, false);
  }

  async Task PendingClose() {
    await Task.Delay(1000);
    // Closing clears the flag and the list, so both are kept for the steps after it.
    bool bReturn = bPendingReturn;
    List<UnlockConfig> unlocks = new List<UnlockConfig>(unlockFunctions);
    App.Game.GUIFrameMgr.DeActive(GUIFrameID.UnlockNotification, false);
    if (bReturn) {
      GUIMsg rootMsg = new GUIMsg("BtnReturnFromBattleMsg");
      App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(rootMsg);
    }

    try {
      if (unlocks.Count == 1) {
        UnlockConfig cfg = unlocks[0];
        if (cfg.type == 5 && cfg.functionId == 115001) {
          BagItemConfig bagItem = App.Game.GDHolder.GetBagItemConfig(cfg.functionId);
          if (bagItem != null && bagItem.category == 105) {
            int step = 53201;
            if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.AchievementFrame)) {
              step += 1;
            }

            if (!App.Game.NewbieGuideMgr.IsGuideDone(step))
            {
              App.Game.NewbieGuideMgr.ActiveGuides(step);
            }
          }
        }
      }
    } catch (Exception e) {
      UIUtil.ShowCommonDialog("Excetpion:" + e.Message + " " + e.StackTrace);
    }

  }
}
