/*
 * Shows one unlock entry according to its type. Type 1 gets a fixed main icon, and types 2 and 4
 * get a fitted dish icon, with type 4 also showing the player's proficiency level for that dish.
 * Type 5 gets a bag item icon and count, while ingredients and other types show only the name.
 */
using UnityEngine;

public class UnlockItem : MonoBehaviour 
{
    public UILabel lb_name;
    public UISprite sp_icon;
    public UILabel lb_count;
    public GameObject[] levels;
	public void Init(UnlockConfig item) 
    {
        string str_spriteName = "";

        lb_name.text = item.name;

        if (item.type == 1)//main icon
        {
            // Only IDs 1, 2, 3 and 7 set a sprite; any other ID keeps the current sprite name, but
            // the icon is still enabled.
            switch (item.id)
            {
                case 1:
                    sp_icon.spriteName = "icon_kitchen";
                    break;
                case 2:
                    sp_icon.spriteName = "icon_city";
                    break;
                case 3:
                    sp_icon.spriteName = "icon_dish";
                    break;
                case 7:
                    sp_icon.spriteName = "icon_phone";
                    break;
                default:
                    break;
            }
            sp_icon.enabled = true;
            return;
        }
        else if (item.type == 2)//dish making
        {
            str_spriteName = "Dish_";
            sp_icon.spriteName = str_spriteName + item.functionId;
            NGUIAtlas na = UIUtil.GetAtlasForDish(item.functionId);
            UISpriteData sd = na.GetSprite(sp_icon.spriteName);
            if (sd != null)
            {
                sp_icon.atlas = na;
                // Dish icons fit an 80-unit box by their longer side, so a 40 by 160 sprite
                // becomes 20 by 80.
                float s;
                if (sd.height > sd.width)
                {
                    s = 80f / sd.height;
                }
                else
                {
                    s = 80f / sd.width;
                }
                sp_icon.width = Mathf.FloorToInt(sd.width * s);
                sp_icon.height = Mathf.FloorToInt(sd.height * s);
            }
        }
        else if (item.type == 4)//dish proficency
        {
            str_spriteName = "Dish_";
            sp_icon.spriteName = str_spriteName + item.functionId;
            NGUIAtlas na = UIUtil.GetAtlasForDish(item.functionId);
            UISpriteData sd = na.GetSprite(sp_icon.spriteName);
            if (sd != null)
            {
                sp_icon.atlas = na;
                float s;
                if (sd.height > sd.width)
                {
                    s = 80f / sd.height;
                }
                else
                {
                    s = 80f / sd.width;
                }
                sp_icon.width = Mathf.FloorToInt(sd.width * s);
                sp_icon.height = Mathf.FloorToInt(sd.height * s);
            }

            DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User)as DataSysUser;
            PBDishLearnStatus status = dataUser.viewUser.GetDishLearnStatus(item.functionId);
            // Proficiency is converted to a level index. Exactly one object in levels is turned
            // on, and an out-of-range level leaves all of them as they were.
            int level = GameConfig.GetDishProficencyLevel(status.proficiency);
            if (level >= 0 && level < levels.Length)
            {
                for (int i = 0; i < levels.Length; i++)
                {
                    if (i == level)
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
        else if (item.type == 3)//ingredient
        {
            // Ingredient entries stop after the name, so no icon is set.
            return;//dont show ingredient;
        }
        else if (item.type == 5)
        {
            //bag item
            lb_count.gameObject.SetActive(true);
            BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(item.functionId);
            if (cfg != null)
            {
                // The count shown comes from the config's level field, and it is set only when the
                // bag item config exists.
                lb_count.text = "X" + item.level;
                sp_icon.spriteName = cfg.IconSpriteName;
            }
            
        }
	}
}
