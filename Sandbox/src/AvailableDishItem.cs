/*
 * Shows one dish in a selectable list: name, base price, rarity-coloured background, an icon
 * fitted into an 80-pixel box and an optional "on menu" banner. Clicking sends
 * ClickAvailableDishMsg with the dish id. CompareOnMenu sorts these items by whether the active
 * shop has each dish on its menu.
 */
using System;
using UnityEngine;

public class AvailableDishItem : MonoBehaviour
{
	public UILabel lb_name;

	public UISprite sp_icon;

	public UILabel lb_basePrice;

	public UISprite sp_bg;

	public GameObject[] stars;

	public UISprite sp_banner;

	public UILabel lb_bannerText;

	private DishConfig cfg;

	/// <summary>
	/// Init must run before OnClick or Cfg are used, because it stores the DishConfig. Price comes
	/// from the user data, not straight from the config.
	/// </summary>
	public void Init(DishConfig dc, bool bOnMenu)
	{
		DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		this.sp_banner.gameObject.SetActive(bOnMenu);
		if (bOnMenu)
		{
			this.sp_banner.gameObject.SetActive(true);
			this.lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_onMenu");
		}
		this.lb_name.text = dc.Name;
		this.lb_basePrice.text = "$" + dataSysUser.GetDishBasePrice(dc);
		this.sp_bg.color = UIUtil.GetRarenessColor(dc.rareness);
		if (this.sp_icon != null)
		{
			string text = "Dish_";
			this.sp_icon.spriteName = text + dc.id;
			// The sprite name is "Dish_" plus the dish id, looked up in the atlas that UIUtil
			// picks for that id; if that atlas has no such sprite, the atlas and size are left
			// unchanged.
			NGUIAtlas atlasForDish = UIUtil.GetAtlasForDish(dc.id);
			UISpriteData sprite = atlasForDish.GetSprite(this.sp_icon.spriteName);
			if (sprite != null)
			{
				this.sp_icon.atlas = atlasForDish;
				float scale;
				// The longer side is scaled to 80 and the aspect ratio is kept: a 200x100 sprite
				// gives scale 0.4, so the icon becomes 80x40, floored.
				if (sprite.height > sprite.width)
				{
					scale = 80f / (float)sprite.height;
				}
				else
				{
					scale = 80f / (float)sprite.width;
				}
				this.sp_icon.width = Mathf.FloorToInt((float)sprite.width * scale);
				this.sp_icon.height = Mathf.FloorToInt((float)sprite.height * scale);
			}
		}
		this.cfg = dc;
	}

	private void OnClick()
	{
		QuickParamMsg quickParamMsg = new QuickParamMsg("ClickAvailableDishMsg");
		quickParamMsg._int = this.cfg.id;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
		// The object's name is passed as the guide step key, so renaming the object affects newbie
		// guide matching.
		App.Game.NewbieGuideMgr.CheckNewBieGuide(base.gameObject.name);
	}

	public DishConfig Cfg
	{
		get
		{
			return this.cfg;
		}
	}

	/// <summary>
	/// Requires the active game state to be a BuildState. A dish counts as on the menu when it is
	/// absent from dishesPossbileBySkillButNotOnMenu. An ascending sort puts off-menu dishes first:
	/// on-menu versus off-menu returns 1, and two of the same kind return 0.
	/// </summary>
	public static int CompareOnMenu(AvailableDishItem dc1, AvailableDishItem dc2)
	{
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		bool bOnMenu1 = !buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dc1.Cfg.id);
		bool bOnMenu2 = !buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dc2.Cfg.id);
		if (bOnMenu1 && !bOnMenu2)
		{
			return 1;
		}
		if (bOnMenu2 && !bOnMenu1)
		{
			return -1;
		}
		return 0;
	}
}
