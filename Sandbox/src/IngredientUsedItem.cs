/*
 * Used-ingredient row: shows the name and an "X" count, and sets the ingredient's sprite from its
 * atlas scaled to a fixed height.
 */
using UnityEngine;
using Sandbox;

public class IngredientUsedItem : MonoBehaviour {

	public UISprite ingredientSprite;
	public UILabel ingredientName;
	public UILabel ingredientCount;
	
	public void Init(IngredientConfig config, int count)
	{
		ingredientName.text = config.Name;
		ingredientCount.text = "X"+count;

		NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(config);
		ingredientSprite.atlas = atlas;
		string ingredientSpriteName = "Ingredient_" + config.id;
		ingredientSprite.spriteName = ingredientSpriteName;
		UISpriteData spriteData = atlas.GetSprite(ingredientSpriteName);
		if (spriteData != null)
		{
			// A 90x120 sprite gets scale 0.5 and becomes 45x60. A sprite missing from the atlas
			// keeps its previous size.
			int dimensionHeight = 60;
			float scale = (float)dimensionHeight / spriteData.height;
			
			ingredientSprite.width = Mathf.FloorToInt(spriteData.width * scale);
			ingredientSprite.height = Mathf.FloorToInt(spriteData.height * scale);
		}


	}


}
