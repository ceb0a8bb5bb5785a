/*
 * Builds the unlock notice's content from the frame's shared unlock list. The first entry's type
 * chooses the caption, and each entry gets one prefab item laid out in a grid. For type 5 it sets
 * the flag and provides the method that flies the items to the personal tab when the frame closes.
 * Its Update advances the frame's timer that gates the close tap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockNotificationWrapper : MonoBehaviour {
  private void InitLocalizationLabels() {
    for (int i = 0; i < lb_localizations.Length; i++) {
      // Each label's own text is the lookup key and is replaced by the result.
      lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
    }
  }

  public UIGrid itemGrid;
  public GameObject itemPrefab;
  public UILabel caption;
  public UILabel[] lb_localizations;

  // Use this for initialization
  void Start() {
    InitLocalizationLabels();
    App.SndMgr.Play("snd_upgrade", false, 1.0f, false);
    Init();
  }

  // Update is called once per frame
  void Update() {
    UnlockNotificationFrame.Instance.timeSinceAcitivated += Time.deltaTime;
  }

  void Init() {
    // The grid stays disabled while items are added and moved, and is enabled again once it is
    // placed.
    itemGrid.enabled = false;
    // Expects a non-empty list. The caption comes from the first entry only, and types outside 1
    // to 5 leave it unchanged.
    UnlockConfig cfg = UnlockNotificationFrame.Instance.unlockFunctions[0];
    if (cfg.type == 1) {
      caption.text = App.StringResCtrl.GetMutiText("unlock_type_1");
    } else if (cfg.type == 2) {
      caption.text = App.StringResCtrl.GetMutiText("unlock_type_2");
    } else if (cfg.type == 3) {
      caption.text = App.StringResCtrl.GetMutiText("unlock_type_3");
    } else if (cfg.type == 4) {
      caption.text = App.StringResCtrl.GetMutiText("unlock_type_4");
    } else if (cfg.type == 5) {
      UnlockNotificationFrame.Instance.bFlyItemWhenClose = true;
      caption.text = App.StringResCtrl.GetMutiText("unlock_type_5");
    }

    foreach (UnlockConfig ucfg in UnlockNotificationFrame.Instance.unlockFunctions) {
      AddItem(ucfg);
    }

    UIPanel p = NGUITools.FindInParents<UIPanel>(itemGrid.gameObject);
    Vector2 viewSize = p.GetViewSize();
    Vector4 baseClip = p.baseClipRegion;
    if (itemGrid.arrangement == UIGrid.Arrangement.Horizontal && itemGrid.pivot == UIWidget.Pivot.Top) {
      Vector3 prevPos = itemGrid.transform.localPosition;
      // Puts the grid half a cell below the top of the clip view. With a view height of 400, cell
      // height 100 and clip y 0, yPos is 200 - 50 + 0 = 150.
      float yPos = viewSize.y / 2 - itemGrid.cellHeight / 2 + baseClip.y;
      itemGrid.transform.localPosition = new Vector3(prevPos.x, yPos, prevPos.z);
    }
    itemGrid.enabled = true;

  }

  void AddItem(UnlockConfig cfg) {
    GameObject go = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
    go.transform.parent = itemGrid.transform;
    go.transform.localScale = new Vector3(1f, 1f, 1f);

    go.GetComponent<UnlockItem>().Init(cfg);
  }

  void PlayNewRecipeItemsFly() {
    List<Transform> itemTransList = new List<Transform>();
    // Children are gathered before DetachChildren, since the grid has none left afterwards.
    for (int i = 0; i < itemGrid.transform.childCount; i++) {
      Transform trans = itemGrid.transform.GetChild(i);
      itemTransList.Add(trans);
    }
    itemGrid.transform.DetachChildren();
    for (int i = 0; i < itemTransList.Count; i++) {
      UIUtil.FlyUIElement2Pos(itemTransList[i].GetComponent<UIWidget>(), MainUIFrame.Instance.uiPos_tab_Personal);
    }
  }

}
