/*
 * One selectable card target, either a dish or an equipment piece named from its config. Clicking
 * sends ClickCardItemMsg with its id, and Refresh toggles the selection marker.
 */
using UnityEngine;

public class CardTargetItem : MonoBehaviour
{
	public UILabel lb_name;

	public UILabel lb_info;

	public GameObject selectedGo;

	private int targetId;

	public void Init(int id, int type)
	{
		this.targetId = id;
		// Type 1 looks up a dish and type 2 an equipment piece; other types, or a missing config,
		// leave the name label unchanged. The id is stored in every case.
		if (type == 1)
		{
			DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(id);
			if (dishConfig != null)
			{
				this.lb_name.text = dishConfig.Name;
			}
		}
		else if (type == 2)
		{
			EquipmentConfig equipConfig = App.Game.GDHolder.GetEquipConfig(id);
			if (equipConfig != null)
			{
				this.lb_name.text = equipConfig.Name;
			}
		}
	}

	private void OnClick()
	{
		// During a guide, the object's name is reported as the guide step before the message is
		// sent.
		if (App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.CheckNewBieGuide(base.gameObject.name);
		}
		QuickParamMsg quickParamMsg = new QuickParamMsg("ClickCardItemMsg");
		quickParamMsg._int = this.targetId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}

	/// <summary>
	/// The marker shows only when this target's id equals the selected id.
	/// </summary>
	public void Refresh(int selectedIdx)
	{
		if (this.targetId == selectedIdx)
		{
			this.selectedGo.SetActive(true);
		}
		else
		{
			this.selectedGo.SetActive(false);
		}
	}
}
