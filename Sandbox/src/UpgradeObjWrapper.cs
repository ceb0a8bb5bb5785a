/*
 * Fills the upgrade dialog once, on Start, from the configs set on the frame's static instance. It
 * shows the object name and level, the upgrade cost and the stats that change at the next level.
 * When there is no next level it shows a max-level text and disables the button.
 */
using UnityEngine;

public class UpgradeObjWrapper : MonoBehaviour {

  public UILabel objectTitle;
  public UILabel equipUpgradeInfoCost;
  public UILabel equipUpgradeInfoEffect1;
  public UILabel equipUpgradeInfoEffect2;
  public QuickMsgItem equipUpgradeBtn;

  // Use this for initialization
  void Start() {
    RefreshUI();
  }


  void RefreshUI() {
    objectTitle.text = UpgradeObjFrame.instance.currentLvCfg.Name + " 当前等级"
        + UpgradeObjFrame.instance.currentLvCfg.level;

    // Cleared first so that only stats which differ between the two levels show a line.
    equipUpgradeInfoEffect1.text = "";
    equipUpgradeInfoEffect2.text = "";
    equipUpgradeInfoCost.text = "";
    ObjectLevelConfig nextLvCfg = UpgradeObjFrame.instance.nextLvCfg;
    if (nextLvCfg != null) {
      ObjectLevelConfig currentLvCfg = UpgradeObjFrame.instance.currentLvCfg;
      int nextLv = nextLvCfg.level;

      // The highlight colour code opens an NGUI colour span that "[-]" closes.
      equipUpgradeInfoCost.text = "升级到等级" + nextLv + " 需要花费 " + GameConfig.highLightColorCode
          + nextLvCfg.upgradeCost + "[-]";

      // Re-enabled here because the max-level branch disables it.
      equipUpgradeBtn.enabled = true;
      // The storage object shows shelf count and per-shelf capacity, the capacity read from
      // basePrice. Other objects compare count, output count and production step time.
      if (nextLvCfg.objectID == GameConfig.storageObjectId) {
        if (currentLvCfg.objectCount != nextLvCfg.objectCount) {
          equipUpgradeInfoEffect1.text = "[333333]货架数量 [-] " + GameConfig.highLightColorCode
          + currentLvCfg.objectCount + "->" + nextLvCfg.objectCount + " [-]";
        }

        if (currentLvCfg.basePrice != nextLvCfg.basePrice) {
          equipUpgradeInfoEffect2.text = "[333333]单个货架容量 [-] " + GameConfig.highLightColorCode
          + currentLvCfg.basePrice + "->" + nextLvCfg.basePrice + " [-]";
        }
      } else {
        if (currentLvCfg.objectCount != nextLvCfg.objectCount) {
          equipUpgradeInfoEffect1.text = "[333333]数量 [-]" + GameConfig.highLightColorCode
         + currentLvCfg.objectCount + "->" + nextLvCfg.objectCount + " [-]";
        }

        if (currentLvCfg.outputCount != nextLvCfg.outputCount) {
          equipUpgradeInfoEffect1.text = "[333333]制作份数 [-] " + GameConfig.highLightColorCode
         + currentLvCfg.outputCount + "->" + nextLvCfg.outputCount + " [-]";
        }

        if (currentLvCfg.productionStepTime != nextLvCfg.productionStepTime) {
          equipUpgradeInfoEffect1.text = "[333333]制作时间 [-] " + GameConfig.highLightColorCode
         + currentLvCfg.productionStepTime + "->" + nextLvCfg.productionStepTime + " [-]";
        }
      }


    } else {
      equipUpgradeInfoCost.text = "已经达到最高等级";
      equipUpgradeBtn.enabled = false;
    }
  }
}
