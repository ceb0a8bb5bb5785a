/*
 * Ranking row for one sold dish, showing its name, its sold count and an icon fitted to a 50-unit
 * box. An unknown dish ID hides the count and shows a not-yet text instead.
 */
using UnityEngine;

public class TopDishItem : MonoBehaviour 
{
    private int dishId;
    public UILabel dishName;
    public UILabel dishCount;
    public UISprite dishIcon;
    private float iconDimension = 50;

    /// <summary>
    /// For every dish in ranking list
    /// </summary>
	public void Init(int dishId,int count) 
    {
        this.dishId = dishId;

        DishConfig cfg = App.Game.GDHolder.GetDishConfig(dishId);
        if (cfg != null)
        {
            dishName.text = cfg.Name;
            dishCount.text = "已售出:" + count;
            if (dishIcon != null)
            {
                string str_spriteName = "Dish_";
                dishIcon.spriteName = str_spriteName + dishId;
                NGUIAtlas na = UIUtil.GetAtlasForDish(dishId);
                UISpriteData sd = na.GetSprite(dishIcon.spriteName);
                // The atlas and size change only when the atlas holds the sprite.
                if (sd != null)
                {
                    dishIcon.atlas = na;
                    float s;
                    // The longer side becomes iconDimension: a 100 by 40 sprite scales by 0.5 to
                    // 50 by 20.
                    if (sd.height > sd.width)
                    {
                        s = this.iconDimension / sd.height;
                    }
                    else
                    {
                        s = this.iconDimension / sd.width;
                    }
                    dishIcon.width = Mathf.FloorToInt(sd.width * s);
                    dishIcon.height = Mathf.FloorToInt(sd.height * s);
                }
            }
        }
        else
        {
            dishCount.enabled = false;
            dishName.text = App.StringResCtrl.GetMutiText("shop_p2_notYet");
        }
        
	}
}
