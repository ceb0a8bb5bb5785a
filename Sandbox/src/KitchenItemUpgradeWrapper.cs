/*
 * Fills a kitchen item upgrade panel's labels from the shared KitchenItemUpgradeFrame.Instance.
 * Refresh writes the name, level step and cost. It then builds up to four before/after effect rows
 * from the current and next level configs and writes them, in order, into the effect labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class KitchenItemUpgradeWrapper : MonoBehaviour {
	public UILabel itemName;
	public UILabel level;
	public UILabel[] effect;
	public UILabel cost;

	/// <summary>
	/// Reads both curLevelConfig and nextLevelConfig, so the frame must have set them first. For
	/// example, itemLevel 3 gives "LV3 -&gt; 4".
	/// </summary>
	public void Refresh() {
		itemName.text = KitchenItemUpgradeFrame.Instance.itemName;
		level.text = "LV" + KitchenItemUpgradeFrame.Instance.itemLevel + " -> " + (KitchenItemUpgradeFrame.Instance.itemLevel+1);
		cost.text = "花费: " + KitchenItemUpgradeFrame.Instance.nextLevelConfig.upgradeCost;
		List<upgradeEffect> allEffect = new List<upgradeEffect>();
		// A row is added only when the next level's value is positive; the current value is shown
		// even if it is zero. The order of the four checks sets which label each row uses: with no
		// output count, the object count row lands in effect[0].
		if(KitchenItemUpgradeFrame.Instance.nextLevelConfig.outputCount > 0) {
			upgradeEffect ue = new upgradeEffect();
			ue.desc = "产出数量";
			ue.param_1 = KitchenItemUpgradeFrame.Instance.curLevelConfig.outputCount;
			ue.param_2 = KitchenItemUpgradeFrame.Instance.nextLevelConfig.outputCount;
			allEffect.Add(ue);
		}
		if(KitchenItemUpgradeFrame.Instance.nextLevelConfig.objectCount > 0) {
			upgradeEffect ue = new upgradeEffect();
			ue.desc = "数量";
			ue.param_1 = KitchenItemUpgradeFrame.Instance.curLevelConfig.objectCount;
			ue.param_2 = KitchenItemUpgradeFrame.Instance.nextLevelConfig.objectCount;
			allEffect.Add(ue);
		}
		if(KitchenItemUpgradeFrame.Instance.nextLevelConfig.basePrice > 0) {
			upgradeEffect ue = new upgradeEffect();
			ue.desc = "价格";
			ue.param_1 = KitchenItemUpgradeFrame.Instance.curLevelConfig.basePrice;
			ue.param_2 = KitchenItemUpgradeFrame.Instance.nextLevelConfig.basePrice;
			allEffect.Add(ue);
		}
		if(KitchenItemUpgradeFrame.Instance.nextLevelConfig.productionStepTime > 0) {
			upgradeEffect ue = new upgradeEffect();
			ue.desc = "制作时间";
			// The int fields take the floor of the time, so 12.7 is shown as 12.
			ue.param_1 = Mathf.FloorToInt(KitchenItemUpgradeFrame.Instance.curLevelConfig.productionStepTime);
			ue.param_2 = Mathf.FloorToInt(KitchenItemUpgradeFrame.Instance.nextLevelConfig.productionStepTime);
			allEffect.Add(ue);
		}
		// Rows beyond effect.Length are dropped, and labels past the last row keep whatever text
		// they had.
		for(int i = 0; i < allEffect.Count; i++) {
			if(i >= effect.Length) {
				break;
			}
			upgradeEffect ue = allEffect[i];
			effect[i].text = ue.desc + ": " + ue.param_1 + " -> " + ue.param_2;
		}

	}

	/// <summary>
	/// One before/after row: param_1 comes from the current level config, param_2 from the next.
	/// </summary>
	public class upgradeEffect {
		public int type;
		public string desc; // 描述
		public int param_1; // 升级前参数
		public int param_2; // 升级后参数
	}
}
