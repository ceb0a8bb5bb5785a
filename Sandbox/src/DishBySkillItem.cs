/*
 * Shows a dish's name, rareness-tinted background, icon and proficiency level, and opens the dish
 * detail frame when clicked. Init(int) fills only the dish visuals. Init(DishConfig, DishLearned)
 * also sets the level marker and starts a bar animation, which Update plays until the proficiency
 * fraction is reached. A static item set up in the editor fills itself in Awake. A click hands the
 * config and learn status to CheckDishDetailFrame.instance, where the price tooltip reads them.
 */
using UnityEngine;
using Sandbox;

public class DishBySkillItem : MonoBehaviour {

    private int dishId;
    public UILabel dishName;
    public UISprite bg;
    public UISprite dishIcon;
    public GameObject[] levels;
    public UISlider proficencyPercent;
    public UISprite percentFg;

    private int proficiency;

    private DishLearned dishLearnStatus;

    private bool bPlayPercentAnim;
    private float destPercent;

    public bool bStatic;
    public int staticDishId;

    void Awake()
    {
        // The bar starts empty, so the animation grows from 0.
        this.proficencyPercent.value = 0f;
        if (bStatic)
        {
            if (staticDishId > 0)
            {
                Init(staticDishId);
            }
        }
    }

    public void Init(int dishId)
    {
        this.dishId = dishId;
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(this.dishId);
        if (cfg != null)
        {
            this.dishName.text = cfg.Name;
            if(this.bg!=null)
                this.bg.color = UIUtil.GetRarenessColor(cfg.rareness);
            if (this.dishIcon != null)
            {
                string name = "Dish_";
                dishIcon.spriteName = name + this.dishId;
                NGUIAtlas atlas = UIUtil.GetAtlasForDish(this.dishId);
                UISpriteData spriteData = atlas.GetSprite(dishIcon.spriteName);
                // If the atlas has no sprite of that name, the icon's atlas and size are left
                // unchanged.
                if (spriteData != null)
                {
                    dishIcon.atlas = atlas;
                    float scale;
                    // The icon is scaled to fit a 100-pixel box with its aspect ratio kept: a
                    // 200x50 sprite gets scale 0.5 and becomes 100x25.
                    if (spriteData.height > spriteData.width)
                    {
                        scale = 100 / (float)spriteData.height;
                    }
                    else
                    {
                        scale = 100 / (float)spriteData.width;
                    }
                    dishIcon.width = Mathf.FloorToInt(spriteData.width * scale);
                    dishIcon.height = Mathf.FloorToInt(spriteData.height * scale);
                }
            }
        }

    }
    
    public void Init(DishConfig cfg, DishLearned dishLearnStatus)
    {
        this.dishId = cfg.id;
        if (cfg != null)
        {
            this.dishName.text = cfg.Name;
            if (this.bg != null)
                this.bg.color = UIUtil.GetRarenessColor(cfg.rareness);
            if (this.dishIcon != null)
            {
                string name = "Dish_";
                dishIcon.spriteName = name + this.dishId;
                NGUIAtlas atlas = UIUtil.GetAtlasForDish(this.dishId);
                UISpriteData spriteData = atlas.GetSprite(dishIcon.spriteName);
                if (spriteData != null)
                {
                    dishIcon.atlas = atlas;
                    float scale;
                    if (spriteData.height > spriteData.width)
                    {
                        scale = 100 / (float)spriteData.height;
                    }
                    else
                    {
                        scale = 100 / (float)spriteData.width;
                    }
                    dishIcon.width = Mathf.FloorToInt(spriteData.width * scale);
                    dishIcon.height = Mathf.FloorToInt(spriteData.height * scale);
                }

            }
        }

        this.dishLearnStatus = dishLearnStatus;
        int level = GameConfig.GetDishProficencyLevel(this.dishLearnStatus.proficiency);
        int totalNext = GameConfig.GetNextProficencyLevelValue(level + 1);
        // Only the object for the current level is active; a level outside the array leaves all of
        // them as they were.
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

        // The raw proficiency is divided by the threshold for the next level, so 30 out of 100
        // gives 0.3.
        float percent = (1f * this.dishLearnStatus.proficiency) / totalNext;
        this.destPercent = percent;
        this.bPlayPercentAnim = true;
        // The bar's foreground is the background colour at half brightness.
        this.percentFg.color = new Color(bg.color.r*0.5f, bg.color.g * 0.5f, bg.color.b * 0.5f, 1);

    }

    void Update()
    {
        if (bPlayPercentAnim)
        {
            // The bar grows by the frame time, so going from 0 to 1 takes one second; it then
            // snaps to the target and stops.
            proficencyPercent.value += Time.deltaTime;
            if (proficencyPercent.value >= this.destPercent)
            {
                proficencyPercent.value = this.destPercent;
                bPlayPercentAnim = false;
            }
        }
    }

    private void OnClick()
    {
        // Clicks are ignored while the event entrance frame is open.
        if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.EventEntranceFrame))
        {
            DishConfig cfg = App.Game.GDHolder.GetDishConfig(this.dishId);
            if (cfg != null)
            {
                CheckDishDetailFrame.instance.dishCfg = cfg;
                CheckDishDetailFrame.instance.learnStatus = this.dishLearnStatus;
                App.Game.GUIFrameMgr.Active(GUIFrameID.ShopCheckDishDetail);

                // Records a user log entry stamped with the current game date.
                UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 422, 0);
            }
            

            if (App.Game.NewbieGuideMgr.IsDoingGuide)
            {
                App.Game.NewbieGuideMgr.CheckNewBieGuide(this.gameObject.name);
            }


        }
    }
}
