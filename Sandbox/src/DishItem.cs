/*
 * Builds one dish entry in a list. Init looks up the dish config, sets the name and fits the dish
 * sprite into an icon_size square. The two-argument Init also lights the marker for one
 * proficiency level. A click sends a QuickParamMsg, named by msgName and carrying the dish id, to
 * the GUI message manager. ShowIndicator and HideIndicator turn an overlay sprite on and off.
 */
using UnityEngine;
using Sandbox;

public class DishItem : MonoBehaviour
{
	int dishId;

	public UILabel dishName;
	public UISprite dishIcon;
	public UnityEngine.GameObject[] levels = null;

	public int icon_size = 80;
	public string msgName;
	public UISprite sp_indicator;

	public void Init(int dishId)
	{
		this.dishId = dishId;
		DishConfig cfg = App.Game.GDHolder.GetDishConfig(this.dishId);
		if (cfg != null)
		{
			dishName.text = cfg.Name;

			if (dishIcon != null)
			{
				// The sprite name is "Dish_" plus the id, and the atlas is chosen per dish. If
				// that atlas lacks the sprite, the resize below is skipped and the icon keeps its
				// previous atlas and size.
				string dishIconSpriteName = "Dish_" + dishId;
				dishIcon.spriteName = dishIconSpriteName;
				NGUIAtlas atlas = UIUtil.GetAtlasForDish(dishId);
				UISpriteData spriteData = atlas.GetSprite(dishIconSpriteName);
				if (spriteData != null)
				{
					dishIcon.atlas = atlas;
					float scale = 1;
					// The longer side is scaled to icon_size, keeping the aspect ratio. A 160x120
					// sprite with icon_size 80 gets scale 0.5 and becomes 80x60.
					if (spriteData.height > spriteData.width)
					{
						scale = ((float)icon_size / spriteData.height);
					}
					else
					{
						scale = ((float)icon_size / spriteData.width);

					}

					dishIcon.width = Mathf.FloorToInt(spriteData.width * scale);
					dishIcon.height = Mathf.FloorToInt(spriteData.height * scale);
				}
			}
		}
	}

	public void Init(int dishId, int proficencyLevel)
	{
		Init (dishId);
		// A level outside the levels array changes no marker, so the previous active state stays.
		if (proficencyLevel >= 0 && proficencyLevel < levels.Length) {
			for (int i = 0; i < levels.Length; i++)
			{
				if (i == proficencyLevel)
				{
					levels[i].SetActive(true);
				}
				else
				{
					levels[i].SetActive(false);
				}
			}
		}
	}

	public int DishId
	{
		get
		{
			return dishId;
		}
	}

	public void ShowIndicator(string spriteName)
	{
		sp_indicator.gameObject.SetActive(true);
		sp_indicator.spriteName = spriteName;
	}

	public void HideIndicator()
	{
		sp_indicator.gameObject.SetActive(false);
	}

	void OnClick()
	{
		QuickParamMsg paramMsg = new QuickParamMsg(msgName);
		paramMsg._int = dishId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);

	}
}
