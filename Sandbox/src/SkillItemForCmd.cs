/*
 * Command-frame dish slot that shows a dish name, a name background colored by rareness, and the
 * dish icon from that dish's atlas. A click sends BagClickItemMsg with the item ID.
 */
using UnityEngine;

/// <summary>
/// Skill item in command frame seat slot
/// compare with "SkillItem", this require quick performance when clicked
/// </summary>
public class SkillItemForCmd : MonoBehaviour 
{
    public UISprite icon;
    public UILabel skillName;
    public UISprite nameBg;
    public int itemId;

    public void Initialize(string str_name, int id)
    {

        skillName.text = str_name;
        itemId = id;
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(id);

        // An unknown dish ID still sets the name and the ID but leaves the icon as it was.
        if (cfg != null)
        {
            if (nameBg != null)
            {
                nameBg.color = UIUtil.GetRarenessColor(cfg.rareness);
            }
            
            string str_spriteName = "Dish_";
            icon.spriteName = str_spriteName + id;
            NGUIAtlas na = UIUtil.GetAtlasForDish(id);
            UISpriteData sd = na.GetSprite(icon.spriteName);
            // The atlas and size change only when the atlas has the sprite. The longer side
            // becomes 100, so a 200 by 50 sprite becomes 100 by 25.
            if (sd != null)
            {
                icon.atlas = na;
                float s;
                if (sd.height > sd.width)
                {
                    s = 100f / sd.height;
                }
                else
                {
                    s = 100f / sd.width;
                }
                icon.width = Mathf.FloorToInt(sd.width * s);
                icon.height = Mathf.FloorToInt(sd.height * s);
            }


        }

    }

    void OnClick()
    {
        QuickParamMsg param = new QuickParamMsg("BagClickItemMsg");
        param._int = this.itemId;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(param);
    }
}
