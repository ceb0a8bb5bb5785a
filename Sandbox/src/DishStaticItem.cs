/*
 * Static tally row for one dish type: it looks up the config, shows the name and an "X" count, and
 * fits the icon into a 50-unit square. An unknown type leaves every label and the icon untouched.
 */
using UnityEngine;
using Sandbox;

public class DishStaticItem : MonoBehaviour {

	public UILabel dishName;
	public UILabel dishCount;
	public UISprite dishIcon;
	float iconDimension = 50;

	public void Init(int type, int count)
	{
		DishConfig cfg = App.Game.GDHolder.GetDishConfig(type);
		if (cfg != null)
		{
			dishName.text = cfg.Name;
			dishCount.text = "X"+ count;
			
			if (dishIcon != null)
			{
				string dishIconSpriteName = "Dish_" + type;
				dishIcon.spriteName = dishIconSpriteName;
				NGUIAtlas atlas = UIUtil.GetAtlasForDish(type);
				UISpriteData spriteData = atlas.GetSprite(dishIconSpriteName);
				if (spriteData != null)
				{
					dishIcon.atlas = atlas;
					float scale = 1;
					// A 40x80 sprite has its height as the longer side, giving scale 0.625 and a
					// 25x50 icon.
					if (spriteData.height > spriteData.width)
					{
						scale = (iconDimension / spriteData.height);
					}
					else
					{
						scale = (iconDimension / spriteData.width);
						
					}
					
					dishIcon.width = Mathf.FloorToInt(spriteData.width * scale);
					dishIcon.height = Mathf.FloorToInt(spriteData.height * scale);
				}
			}
		}
	}



}
