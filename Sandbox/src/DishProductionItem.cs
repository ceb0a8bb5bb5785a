/*
 * Fills one row of a recipe step list. A row is one of three kinds: an ingredient step with a
 * loaded texture icon, an equipment step whose wording depends on the index, time-limit and
 * no-ingredient flags, or the closing step. Text uses NGUI color tags, where a bracketed hex code
 * starts a color and "[-]" ends the latest one.
 */
using UnityEngine;
using Sandbox;

public class DishProductionItem : MonoBehaviour
{
	public UILabel stepName;
	public UILabel stepIdx;
	public UITexture icon;



	public void Init(IngredientConfig cfg, int idx, int shopType, bool bShowIdx = true, bool bTimeLimit = false)
	{
		stepName.text = GameConfig.highLightColorCode + "<" + cfg.Name + ">" + "[-]";
		stepIdx.text = "[333333]"+idx.ToString() + ". 点击[-]";

		string stuffPathName = shopType.ToString();

		// The path combines the shop type number and the ingredient id under the Resources
		// "Sprites" folder. A missing asset gives null, which leaves the icon without a texture
		// and at its previous size.
		Texture2D texture2d = Resources.Load("Sprites/" + stuffPathName + "/Ingredients/Ingredient_" + cfg.id) as Texture2D;
		icon.mainTexture = texture2d;

		if (texture2d != null) {
			float scale = 1;
			// The longer side is scaled to 90. A 180x120 texture gets scale 0.5 and becomes 90x60.
			if (texture2d.width > texture2d.height)
			{
				scale = 90f / texture2d.width;
			}
			else
			{
				scale = 90f / texture2d.height;
				
			}		
			
			icon.width = Mathf.FloorToInt(texture2d.width * scale);
			icon.height = Mathf.FloorToInt(texture2d.height * scale);
		}
		stepIdx.enabled = bShowIdx;
	}

	public void Init(EquipmentConfig cfg, int idx, string seimiDishName, bool bShowIdx = true, bool bTimeLimit = false, bool bNoIngredient = false)
	{
		// With the index hidden, the row only names the equipment, plus the dish name when
		// time-limited. It then hides both icon and index and returns early.
		if (!bShowIdx) {
			stepName.text = "[333333]以放入<" + GameConfig.highLightColorCode + cfg.Name + ">[-]";
			if (bTimeLimit) {
				stepName.text += "等待加工" + "[-]" + GameConfig.highLightColorCode+"<"+seimiDishName+">"+"[-]";
			
			}
			icon.enabled = false;
			stepIdx.enabled = false;
			
			return;

		} else {
			stepIdx.text = "[333333]"+idx.ToString() + ". " + "[-]";
			if (!bNoIngredient) {
				stepName.text = "[333333]放入<" + GameConfig.highLightColorCode + cfg.Name + ">" + "[-]";
				if (bTimeLimit) {
					stepName.text += "等待加工" + "[-]";
				}

				icon.enabled = false;
				stepIdx.enabled = true;
			} else {
				// Without an ingredient, the row names the equipment and the dish being made. The
				// index label gets the same wording as the ingredient rows.
				stepName.text =  GameConfig.highLightColorCode + "<" + cfg.Name + ">" + "[-]" +"[333333]等待加工" + "[-]" + GameConfig.highLightColorCode + "<" + seimiDishName + ">" + "[-]"+"[-]";
				stepIdx.text = "[333333]"+ idx.ToString() + ". 点击[-]";
				icon.enabled = false;
				stepIdx.enabled = true;
			}
		}
	}

	/// <summary>
	/// The closing row shows only fixed text, with both the icon and the index hidden.
	/// </summary>
	public void InitLastStep(int idx)
	{
		stepName.text = "[333333]拖放到台面或给顾客，制作完成！[-]";
		icon.enabled = false;
		stepIdx.enabled = false;
	}
}
