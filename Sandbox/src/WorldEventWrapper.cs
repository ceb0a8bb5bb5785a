/*
 * Plays the queued world events one at a time while the world event frame is open. ShowWorldEvent
 * takes the first queued event, looks up its scenario from the parameter its effect type uses,
 * removes it from the queue and saves. Each speed-up message then reaches SpeedUpDialog, which
 * shows the next scenario line through StartShowNext and ShowAvatar. When the lines run out, it
 * applies the event's own effect and moves to the next event. When the queue is empty the frame
 * closes; events without a scenario show only the event image and finish on the first tap.
 */
using Sandbox;
using System;
using System.Linq;
using UnityEngine;

public class WorldEventWrapper : MonoBehaviour {

  public UILabel dialogLabel;


  public roleImageNGUINew roleLeft;
  public roleImageNGUINew roleRight;
  public GameObject dialogGroup;

  public GameObject nameGroup;
  public UILabel nameLabel;

  public UISprite evtImage;
  public UILabel evtName;

  bool roleLeftVisible = false;
  bool roleRightVisible = false;

  int scenarioId = -1;
  /// <summary>
  /// 1-based key of the next scenario line to show.
  /// </summary>
  int stepId = -1;
  ScenarioConfig scCfg = null;
  /// <summary>
  /// True once every line is shown, or when the event has no scenario. The next speed-up then
  /// finishes the event.
  /// </summary>
  bool bCompletedDialog = false;

  Sandbox.Character dialogRoleC1;

  Sandbox.Character dialogRoleC2;


  WorldEventConfig currentEvt = null;
  // Use this for initialization
  void Start() {
    roleLeft.ShowName(false);
    roleRight.ShowName(false);
    roleLeft.gameObject.SetActive(roleLeftVisible);
    roleRight.gameObject.SetActive(roleRightVisible);
    dialogLabel.text = "";
    evtName.text = "";
    ShowWorldEvent();
    // An event with a scenario shows its first line at once. Otherwise the event image stays up
    // until the first tap.
    if (scCfg != null) {
      evtImage.enabled = false;
      SpeedUpDialog();
    }
    else {
      evtImage.enabled = true;
      dialogGroup.SetActive(false);
    }
  }


  void ShowWorldEvent() {
    Logger.Log("ShowWorldEvent");
    // With the queue empty the frame closes and MainUIFrame.Check2ActivateNBG runs.
    if (App.Game.World.currentWorldEvents.Count == 0) {
      App.Game.GUIFrameMgr.DeActive(GUIFrameID.WorldEventFrame, false);
      MainUIFrame.Instance.Check2ActivateNBG();
      return;
    }
    evtImage.enabled = false;
    currentEvt = App.Game.World.currentWorldEvents[0];
    scCfg = null;
    stepId = 1;
    // Each effect type keeps its scenario id in a different parameter; type 9 and unlisted types
    // have no scenario.
    if (currentEvt.effectType == 11) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam1);
    } else if (currentEvt.effectType == 9) {

    }
    else if (currentEvt.effectType == 13) {
      evtImage.enabled = true;
      evtName.text = currentEvt.name;
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam2);
    } else if (currentEvt.effectType == 12 ||
      currentEvt.effectType == 14) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam2);
    } else if (currentEvt.effectType == 4) {
      if (currentEvt.effectParam1 == 1) {
        evtImage.enabled = false;
        scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam4);
      }else {
        evtImage.enabled = false;
        scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam4);
      }
    }else if (currentEvt.effectType == 17) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam1);
    }
    else if (currentEvt.effectType == 18) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam1);
    }
    else if(currentEvt.effectType == 19) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam1);
    }
    else if (currentEvt.effectType == 20) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam1);
    }
    else if(currentEvt.effectType == 30) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam1);
    }
    else if (currentEvt.effectType == 5) {
      scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(currentEvt.effectParam3);
      WorldEventFrame.bPopularEvt = true;
    }
    // Without a scenario there is no dialog, so the event counts as completed at once and only the
    // image shows.
    bCompletedDialog = scCfg == null;
    if (scCfg == null) {
      evtImage.enabled = true;
      roleLeft.gameObject.SetActive(false);
      roleRight.gameObject.SetActive(false);
    }
    dialogGroup.SetActive(scCfg != null);

    // Removal and both saves happen here, before any dialog or effect, so the event leaves the
    // saved queue as soon as it is shown.
    App.Game.World.currentWorldEvents.RemoveAt(0);
    SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
    SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
  }

  void SpeedUpDialog() {
    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
    if (!bCompletedDialog) {
      StartShowNext();
    } else {
      // Only types 19 and 30 have an effect here. Type 19 adds one of the bag item in effectParam4
      // and reports it as new; type 30 makes the employee in effectParam2 resign. currentEvt is
      // still the event removed in ShowWorldEvent.
      if (currentEvt.effectType == 19) {
        BagItemConfig bgiCfg = App.Game.GDHolder.GetBagItemConfig(currentEvt.effectParam4);
        userData.AddBagItem(bgiCfg.id, 1);
        userData.OnGetNewItem(bgiCfg.id, 1);

      }
      else if(currentEvt.effectType == 30) {
        userData.EmployeeResign(currentEvt.effectParam2);
      }
      ShowWorldEvent();
    }
  }

  void SetName(String str) {
    // An empty name hides the whole name group.
    if (str.Length == 0) {
      nameGroup.SetActive(false);
    } else {
      nameGroup.SetActive(true);
      nameLabel.text = str;
    }
  }

  void StartShowNext() {
    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
    Logger.Log("StartShowNext");
    // The line's DialogID is a format template. paramType1 and the effect type choose what fills
    // its placeholders, and any pair not handled below keeps the template as it is.
    ScenarioLineConfig lineCfg = scCfg.ScenarioLines[stepId];
    string tmp = lineCfg.DialogID;
    string text = tmp;
    if (lineCfg.paramType1 == 5) {
      if (currentEvt.effectType == 4) {
        IngredientConfig ingCfg = App.Game.GDHolder.GetIngredientConfig(currentEvt.effectParam2);
        string ingName = ingCfg.Name;
        // When effectParam3 names a second ingredient, both names are joined with 和 into one
        // placeholder value.
        if (currentEvt.effectParam3 > 0) {
          ingCfg = App.Game.GDHolder.GetIngredientConfig(currentEvt.effectParam3);
          ingName = ingName + "和" + ingCfg.Name;
        }
        text = string.Format(tmp, ingName);

        // Effect types 4 and 5 also add the filled text as a phone message dated with the current
        // world date; the shop, city and tip cases add none.
        userData.AddPhoneMsg(-1, App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, text);
      } else if (currentEvt.effectType == 5) {
        IngredientConfig ingCfg = App.Game.GDHolder.GetIngredientConfig(currentEvt.effectParam1);
        if (ingCfg != null) {
          text = string.Format(tmp, ingCfg.Name);
        }

        userData.AddPhoneMsg(-1, App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, text);
      }
    } else if (lineCfg.paramType1 == 4) {
      if (currentEvt.effectType == 5) {
        DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(currentEvt.effectParam1);
        if (dishCfg != null) {
          text = string.Format(tmp, dishCfg.Name);
        }

        userData.AddPhoneMsg(-1, App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, text);
      }
    }else if(lineCfg.paramType1 == 6) {
      if(currentEvt.effectType == 18) {
        PBViewShop shop = userData.GetShop(currentEvt.effectParam2);
        if (shop != null) {
          text = string.Format(tmp, shop.name);
        }

      }
    }else if(lineCfg.paramType1 == 7) {
      if (currentEvt.effectType == 19) {
        string cityName = App.Game.GDHolder.GetCityName(currentEvt.effectParam3);
        BagItemConfig itemCfg = App.Game.GDHolder.GetBagItemConfig(currentEvt.effectParam4);
        if (itemCfg != null) {
          text = string.Format(tmp, cityName, itemCfg.Name);
        }
      }
    }
    else if (lineCfg.paramType1 == 8) {
      if (currentEvt.effectType == 5) {
        string categoryName = UIUtil.GetDishCategoryName(currentEvt.effectParam1);
        text = string.Format(tmp, categoryName);
        userData.AddPhoneMsg(-1, App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, text);
      }
    }

    // Type 20 overrides any earlier result, formatting the template with the tip at index
    // effectParam3.
    if (currentEvt.effectType == 20) {
      int index = currentEvt.effectParam3;
      text = string.Format(tmp, GameConfig.tips[index]);
    }

    // LeftSide 0 or 1 puts the speaker on the left, 2 or more on the right.
    bool bLeft = (lineCfg.LeftSide > 1) ? false : true;
    // Clears the previous speaker's name. ShowAvatar sets a new one only for role ids of 0 or
    // more.
    SetName("");
    ShowAvatar(lineCfg.RoleID, text, bLeft, lineCfg.ExpressionType);
    // After line Count is shown, stepId becomes Count + 1 and the dialog is marked complete.
    stepId++;
    if (stepId > scCfg.ScenarioLines.Count) {
      bCompletedDialog = true;
    }
  }

  void ShowAvatar(int type, string text = "", bool bLeft = false, int expressionType = 0) {
    bool haveVisibleRole = false;
    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
    roleRight.gameObject.SetActive(false);
    roleLeft.gameObject.SetActive(false);
    PeopleConfig pCfg = null;
    bool isMe = false;
    bool showName = type >= 0 ? true : false;
    if (type == 0) {
      // Role id 0 is the player's own role, shown with the name 我.
      pCfg = userData.viewUser.myRole;
      isMe = true;
    } else if (type < 0) {
      if (currentEvt.effectParam2 > 0) {
        type = currentEvt.effectParam2;
        pCfg = App.Game.GDHolder.GetPeopleConfig(type);
      }
    } else {
      pCfg = App.Game.GDHolder.GetPeopleConfig(type);
    }

    if (bLeft) {
      // The portrait appears for any non-negative type, even when no people config is found, in
      // which case body parts and emotion are not set.
      if (type >= 0) {
        roleLeft.gameObject.SetActive(true);
        haveVisibleRole = true;
        if (pCfg != null) {
          roleLeft.SetBodyParts(pCfg.bodyParam, pCfg.gender, pCfg.Name, pCfg.id);
          roleLeft.SetEmotion(expressionType);
        }
      }
    } else {
      if (type >= 0) {
        roleRight.gameObject.SetActive(true);
        haveVisibleRole = true;
        if (pCfg != null) {
          roleRight.SetBodyParts(pCfg.bodyParam, pCfg.gender, pCfg.Name, pCfg.id);
          roleRight.SetEmotion(expressionType);
        }
      }
    }

    if (showName) {

      if (isMe) {
        SetName("我");
      }
      else {
        SetName(pCfg.Name);
      }
    }

    if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame)) {
      // Main UI buttons are hidden while a portrait is shown and shown again when none is.
      MainUIFrame.Instance.ShowButtons(!haveVisibleRole);
    }
    // Empty text leaves the previous line in the label.
    if (text.Length > 0) {
      dialogLabel.text = "[333333]" + text + "[-]";
    }
  }

}
