/*
 * Fills one encyclopedia grid entry from an id and a content type (1 ingredient, 2 skill, 3 dish),
 * and on click routes to the matching detail. Initialized must run first, because it stores the
 * type and id that OnClick reads. Ingredient and dish icons are looked up in a per-type atlas by a
 * "prefix + id" sprite name and resized to about 100 units. Skills and dishes also show a banner
 * when the user data marks them as learned.
 */
using UnityEngine;
using Sandbox;

public class PediaItem : MonoBehaviour
{
    public UISprite icon;
    public UISprite sp_banner;
    public UILabel lb_bannerText;
    public UILabel itemName;
    /// <summary>
    /// Set by Initialized. OnClick branches on it, so a click before Initialized sees 0 and does
    /// nothing.
    /// </summary>
    private int contentType;
    private int contentId;
    public void Initialized(int id, int type)
    {
        string prefix = "Ingredient_";  
        contentType = type;
        contentId = id;
        
        if (type == 1)
        {
            prefix = "Ingredient_";
            icon.spriteName = prefix + id;
            NGUIAtlas iconAt = UIUtil.GetAtlasForIngredient(id);
            // The atlas and size are only assigned when the sprite exists in that atlas; otherwise
            // the widget keeps its previous atlas and size.
            UISpriteData iconSprite = iconAt.GetSprite(icon.spriteName);
            if (iconSprite != null)
            {
                icon.atlas = iconAt;
                // Scales by height only, so the height becomes 100 and the width follows: a 50x200
                // sprite ends as 25x100, and a 300x150 sprite ends as 200x100.
                float fScale = 100.0f / iconSprite.height;
                icon.width = Mathf.FloorToInt(iconSprite.width * fScale);
                icon.height = Mathf.FloorToInt(iconSprite.height * fScale);
            }

            IngredientConfig cfg = App.Game.GDHolder.GetIngredientConfig(id);
            itemName.text = cfg.Name;
        }
        else if (type == 2)
        {
            prefix = "Skill_";
            // Skills get an empty sprite name, and no atlas is looked up for them.
            icon.spriteName = "";
            SkillConfig cfg = App.Game.GDHolder.GetSkillConfig(id);
            itemName.text = cfg.name + " lv." + cfg.level;

            bool bLearned = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).IsSkillLearned(id);
            if (bLearned)
            {
                // Only the learned case touches the banner; in every other case it keeps the
                // active state it already had.
                sp_banner.gameObject.SetActive(true);
                lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_learned");
            }
        }
        else if (type == 3)
        {
            prefix = "Dish_";
            icon.spriteName = prefix + id;
            NGUIAtlas iconAt = UIUtil.GetAtlasForDish(id);
            UISpriteData iconSprite = iconAt.GetSprite(icon.spriteName);
            if (iconSprite != null)
            {
                icon.atlas = iconAt;
                float fScale = 0.0f;
                // Scales by the longer side so the icon fits a 100x100 box: a 200x50 sprite gets
                // fScale 0.5 and becomes 100x25.
                if (iconSprite.height > iconSprite.width)
                    fScale = 100.0f / iconSprite.height;
                else
                    fScale = 100.0f / iconSprite.width;
                icon.width = Mathf.FloorToInt(iconSprite.width * fScale);
                icon.height = Mathf.FloorToInt(iconSprite.height * fScale);
            }

            DishConfig cfg = App.Game.GDHolder.GetDishConfig(id);
            itemName.text = cfg.Name;

            bool bLearned = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).IsDishLearned(id);
            if (bLearned)
            {
                sp_banner.gameObject.SetActive(true);
                lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_learned");
            }
        }

    }


    void OnClick()
    {
        if (contentType == 1)
        {
            // Ingredients open no detail frame; a click only rewrites the name label.
            IngredientConfig cfg = App.Game.GDHolder.GetIngredientConfig(contentId);
            itemName.text = cfg.Name;
        }
        else if (contentType == 2)
        {
            // The skill detail frame reads its config from a static field, so the field must be
            // set before the frame is activated.
            CheckSkillDetailFrame.skillCfg = App.Game.GDHolder.GetSkillConfig(contentId);
            App.Game.GUIFrameMgr.Active(GUIFrameID.ShopCheckSkillDetail);
        }
        else if (contentType == 3)
        {
            DishConfig cfg = App.Game.GDHolder.GetDishConfig(contentId);
            // The dish frame's config and learn status are set on its instance before Active. The
            // pedia's category filter is hidden afterwards.
            CheckDishDetailFrame.instance.dishCfg = cfg;
            DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            CheckDishDetailFrame.instance.learnStatus = dsUser.viewUser.GetDishLearnStatus(contentId);
            App.Game.GUIFrameMgr.Active(GUIFrameID.ShopCheckDishDetail);
            PediaFrame.Instance.HideDishCategoryFilter();
        }
    }

}
