/*
 * Ingredient choice entry. With both a config and a view it shows the name, count and sprite.
 * Otherwise it becomes a "none" entry with id 0 and sprite Ingredient_0. A click sends the id and
 * notifies the newbie guide.
 */
using UnityEngine;
using Sandbox;

public class Ingredient2ChooseItem : MonoBehaviour {

	public UISprite ingredientSprite;
	public UILabel ingredientName;
	public UILabel ingredientCount;

	private IngredientConfig ingredientConfig;
	private int ingredientId = 0;

	public void Init(IngredientConfig config, PBViewShopIngedient vi)
	{
		string ingredientSpriteName = "Ingredient_";
		if (config != null && vi != null)
		{
			this.ingredientConfig = config;
			ingredientName.text = config.Name;
			ingredientCount.text = "X" + vi.count;
			ingredientSpriteName += config.id;
			ingredientId = ingredientConfig.id;
			// The GameObject name is set so the guide check, which matches gameObject.name, can
			// identify this entry.
			name = config.name;
		}
		else
		{
			ingredientSpriteName = "Ingredient_0";
			ingredientCount.text = "";
			ingredientName.text = App.StringResCtrl.GetMutiText("none");
			ingredientId = 0;
			name = App.StringResCtrl.GetMutiText("none");
		}



		ingredientSprite.spriteName = ingredientSpriteName;

		// The atlas is requested with config even on the "none" path, where config may be null.
		NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(config);
		ingredientSprite.atlas = atlas;
		UISpriteData spriteData = atlas.GetSprite(ingredientSpriteName);
		if (spriteData != null)
		{
			// The height is fixed at 80 and the width follows the aspect ratio. A 120x160 sprite
			// gets scale 0.5 and becomes 60x80.
			int dimensionHeight = 80;
			float scale = (float)dimensionHeight / spriteData.height;

			ingredientSprite.width = Mathf.FloorToInt(spriteData.width * scale);
			ingredientSprite.height = Mathf.FloorToInt(spriteData.height * scale);
		}
	}

	void OnClick()
	{
		QuickParamMsg paramMsg = new QuickParamMsg("ClickIngredient2ChooseItemMsg");
		paramMsg._int = ingredientId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);
		App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);
	}
}
