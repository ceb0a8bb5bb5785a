/*
 * Shows one selectable body part entry with name and icon, and sends SelectBodyPartMsg with its
 * item id when clicked. A null config is the "none" entry, with id 0.
 */
using UnityEngine;

public class BodyPartItem : MonoBehaviour
{
	public UISprite icon;

	public UILabel itemName;

	public UISprite selected;

	/// <summary>
	/// 0 stands for the "none" entry, so Refresh(0) highlights that row.
	/// </summary>
	private int itemId;

	public void Initialize(BagItemConfig cfg, bool bSelected)
	{
		if (cfg != null)
		{
			this.itemName.text = cfg.Name;
			this.itemId = cfg.id;
			// Only category 103 picks an icon: effectParam1 0 shows cloth, 8 hat, 9 earrings, and
			// any other value glasses. Other categories keep the prefab's sprite.
			if (cfg.category == 103)
			{
				if (cfg.effectParam1 == 0)
				{
					this.icon.spriteName = "icon_item_cloth";
				}
				else if (cfg.effectParam1 == 8)
				{
					this.icon.spriteName = "icon_item_hat";
				}
				else if (cfg.effectParam1 == 9)
				{
					this.icon.spriteName = "icon_item_earings";
				}
				else
				{
					this.icon.spriteName = "icon_item_glasses";
				}
			}
		}
		else
		{
			this.itemName.text = App.StringResCtrl.GetMutiText("none");
			this.itemId = 0;
		}
		this.selected.enabled = bSelected;
	}

	private void OnClick()
	{
		QuickParamMsg quickParamMsg = new QuickParamMsg("SelectBodyPartMsg");
		quickParamMsg._int = this.itemId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}

	/// <summary>
	/// Turns the highlight on only for the row whose item id equals the selected id.
	/// </summary>
	public void Refresh(int selectedIdx)
	{
		if (this.itemId == selectedIdx)
		{
			this.selected.enabled = true;
		}
		else
		{
			this.selected.enabled = false;
		}
	}
}
