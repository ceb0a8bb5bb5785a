/*
 * Fills one shopping-cart row from a Market.goodsItem, showing its icon, name, price and count,
 * and keeps the item for click handling. Ingredients get an icon scaled to fit 100 pixels. Items
 * without an ingredient config take their name from the bag item config and keep the default icon
 * size. Clicking hands the item to both MainUIFrame and MarketFrame as the one to modify.
 */
using UnityEngine;

/// <summary>
/// [Inst] *_CLASSNAME
/// </summary>
public class CartItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel itemName;
	public UILabel price;
	public UILabel count;
	[HideInInspector]public Market.goodsItem item;

	/// <summary>
	/// Initialized the specified item.
	/// </summary>
	/// <param name="item">Item.</param>

	public void Initialized(Market.goodsItem item)
    {

		icon.spriteName = "Ingredient_" + item.type;
		IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(item.type);
		// Without an ingredient config, the bag item config must exist, since its Name is read
		// directly.
		if (ic == null)
		{
			BagItemConfig bc = App.Game.GDHolder.GetBagItemConfig(item.type);
			itemName.text = bc.Name;
			gameObject.name = "CartItem " + bc.Name;
		}
        else
        {
            float maxSize = 100; //icon最大100像素
            itemName.text = ic.Name;
            gameObject.name = "CartItem " + ic.name;
            //图标自适应
            NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(item.type);
            UISpriteData spr = atlas.GetSprite(icon.spriteName);
            if (spr != null)
            {
                icon.atlas = atlas;
                float ratio = 0;
                // The longer side is scaled to 100 with the aspect ratio kept. Example: a 200x100
                // sprite gives ratio 0.5 and a 100x50 icon.
                if (spr.height > spr.width)
                {
                    ratio = maxSize / spr.height;
                }
                else
                {
                    ratio = maxSize / spr.width;
                }
                icon.width = Mathf.FloorToInt(spr.width * ratio);
                icon.height = Mathf.FloorToInt(spr.height * ratio);
            }
        }
		price.text = "$" + item.GetRealPrice();
		count.text = "" + item.count;
		this.item = item;
    }

	public void OnClick()
	{
        // Both frames receive the same item reference.
        MainUIFrame.Instance.itemInCartToModify = MarketFrame.Instance.itemInCartToModify = this.item;
        Logger.LogYellow("cart item " + itemName.text + " clicked");
	}
}
