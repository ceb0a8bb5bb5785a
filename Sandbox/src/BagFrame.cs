/// <summary>
/// Handles the bag screen's messages. Type clicks pass through to the wrapper's
/// OnSelectedBagItemType. Item clicks remember the item id and open BagItemDetailFrame with its
/// config. The use message applies the remembered item according to its category; categories other
/// than 102, 104 and 106 have no effect. A consumed item is removed from the bag, selectedBagItemId
/// returns to 0, and the wrapper's NeedResetBagItems, InitBag and HideBagItemInfo run in that
/// order, which is the same sequence Refresh performs. Every handler returns early while the frame
/// is inactive.
/// </summary>
public class BagFrame : GUIFrame
{
  #region 单例实例
  public static BagFrame Instance;
  #endregion

  #region Member&functions
  /// <summary>
  /// Set when a bag item is clicked; reset to 0 after use or refresh.
  /// </summary>
  private int selectedBagItemId;
  public BagFrame(int id) : base(id)
  {
    // Only the first constructed instance is kept in Instance; later ones do not replace it.
    if (BagFrame.Instance == null)
    {
      BagFrame.Instance = this;
    }
    needBlurScene = false;
    haveShowAnimation = true;
  }
  public override void Active()
  {
    base.Active();
  }
  internal override void RegisterHandlers(GUIMsgMgr mgr)
  {
    base.RegisterHandlers(mgr);

    mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseBagMsg"), HandleBtnCloseMsg);
    mgr.RegisterHandler(SysUtil.StringToHash("ClickBagItemTypeMsg"), HandleClickBagItemTypeMsg);
    mgr.RegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickBagItemMsg);
    mgr.RegisterHandler(SysUtil.StringToHash("UseItemMsg"), HandleUseItemMsg);
  }
  internal override void UnRegisterHandlers(GUIMsgMgr mgr)
  {
    base.UnRegisterHandlers(mgr);

    mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseBagMsg"), HandleBtnCloseMsg);
    mgr.UnRegisterHandler(SysUtil.StringToHash("ClickBagItemTypeMsg"), HandleClickBagItemTypeMsg);
    mgr.UnRegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickBagItemMsg);
    mgr.UnRegisterHandler(SysUtil.StringToHash("UseItemMsg"), HandleUseItemMsg);
  }
  #endregion

  #region 消息处理
  void HandleBtnCloseMsg(GUIMsg msg)
  {
    if (!IsActive)
    {
      return;
    }

    App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagFrame, false);
  }

  void HandleClickBagItemTypeMsg(GUIMsg msg)
  {
    if (!IsActive)
    {
      return;
    }

    QuickParamMsg m = msg as QuickParamMsg;
    CallWapperFunction("OnSelectedBagItemType", m._int);
  }

  void HandleClickBagItemMsg(GUIMsg msg)
  {
    if (!IsActive)
    {
      return;
    }

    QuickParamMsg m = msg as QuickParamMsg;
    // HandleUseItemMsg reads this field instead of its own message to know which item to use.
    selectedBagItemId = m._int;

    BagItemConfig config = App.Game.GDHolder.GetBagItemConfig(m._int);
    BagItemDetailFrame.instance.itemCfg = config;
    App.Game.GUIFrameMgr.Active(GUIFrameID.BagItemDetailFrame);
  }

  void HandleUseItemMsg(GUIMsg msg)
  {
    if (!IsActive)
    {
      return;
    }

    // If no config is found for the stored id, the use message has no effect.
    BagItemConfig config = App.Game.GDHolder.GetBagItemConfig(selectedBagItemId);

    if (config != null)
    {
      // The ItemUse log entry is written before any category check, so it is recorded even when
      // the item then turns out to be unusable.
      UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, UserLogMgr.LogType.ItemUse, 0);
      DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
      // 使用菜谱
      if (config.category == 102)
      {
        // 已经学过
        if (user.IsDishLearned(config.effectParam1))
        {
          UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyLearned"));
          return;
        }

        // 判断学习分数
        DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(config.effectParam1);
        // effectParam1 is used as the dish id, effectParam2 as the required total cook score and
        // effectParam3 as the required score in the dish's category; a total-score shortfall is
        // reported first. Example: needing 500 total and 80 in the category while having 600 and
        // 50 gives the category dialog listing the dishes to learn.
        int totalCookScore = user.GetTotalCookScore();
        int categoryCookScore = user.GetCategoryCookScore(dishConfig.category);
        if (totalCookScore < config.effectParam2 || categoryCookScore < config.effectParam3)
        {
          string dlg = null;
          if (totalCookScore < config.effectParam2)
          {
            dlg = "学习" + dishConfig.Name + "需要" + GameConfig.highLightColorCode +  "厨艺总分：" + config.effectParam2 + ", 目前只有" + totalCookScore + "分[-], 先学习其他菜谱，或者提高已经掌握菜品的造诣吧";
          }
          else
          {
            string needDishes = user.GetDishBookRequirementDishNames(config);
            dlg = "学习" + GameConfig.highLightColorCode + dishConfig.Name + "[-]需要" + GameConfig.highLightColorCode + UIUtil.GetDishCategoryName(dishConfig.category) + "评分：" + config.effectParam3 + ", 目前只有" + categoryCookScore + "分[-], 先学习" + GameConfig.highLightColorCode + needDishes + "[-]吧";
          }
          UIUtil.ShowNPCDialog(dlg);
          return;
        }

        // The dish is marked learned on both the view user and the data user before the book is
        // removed from the bag.
        user.viewUser.LearnDish(config.effectParam1);
        user.OnDishLearned(config.effectParam1, true);
        // 刷新Frame
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_studayDone"));
        user.RemoveItemInBag(selectedBagItemId);
        selectedBagItemId = 0;
        CallWapperFunction("NeedResetBagItems");
        CallWapperFunction("InitBag");
        CallWapperFunction("HideBagItemInfo");
      }
      // 使用属性增益药品
      else if (config.category == 104)
      {
        bool bIfAlreadyMax = false;
        // The item is consumed only when ChangeAttribute returns true; the dialog shown depends on
        // that result together with bIfAlreadyMax.
        if (user.viewUser.ChangeAttribute(config.effectParam1, config.effectParam2, out bIfAlreadyMax))
        {
          user.RemoveItemInBag(selectedBagItemId);
          selectedBagItemId = 0;
          CallWapperFunction("NeedResetBagItems");
          CallWapperFunction("InitBag");
          CallWapperFunction("HideBagItemInfo");
          if (!bIfAlreadyMax)
          {
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_somethingHappened"),user.viewUser.myRole.id);
          }
          else
          {
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_notNeededAnyMore1"),user.viewUser.myRole.id);
          }

          SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

          // When effectParam1 is 2, bForceRegenerateInstance is set and the user data is saved a
          // second time so that the flag is stored as well.
          if (config.effectParam1 == 2)
          {
            user.viewUser.bForceRegenerateInstance = true;
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
          }

          MainUIFrame.Instance.RefreshPlayerInfo();
        }
        else
        {
          if (bIfAlreadyMax)
          {
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_notNeededAnyMore2"),user.viewUser.myRole.id);
          }
          else
          {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantUseForNow"));
          }
        }
      }
      else if (config.category == 106)
      {
        // Items of this category only show the cannot-use toast and remain in the bag.
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantUseForNow"));
      }
    }
  }

  // 外部刷新包裹
  public void Refresh()
  {
    selectedBagItemId = 0;
    CallWapperFunction("NeedResetBagItems");
    CallWapperFunction("InitBag");
    CallWapperFunction("HideBagItemInfo");
  }
  #endregion
}
