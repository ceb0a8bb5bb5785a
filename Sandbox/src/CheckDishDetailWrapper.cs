/*
 * Fills the dish detail panel from the fields of CheckDishDetailFrame.instance, whose methods are
 * invoked by name through the frame's CallWapperFunction rather than called directly. RefreshUI
 * writes the dish text, icon and price, builds the production step rows once, and shows
 * proficiency and pricing only for a learned dish. The use-item group shows how many books are
 * chosen and the proficiency they would give, reading the count and exp that the frame's handlers
 * keep up to date. The frame must set dishCfg before RefreshUI runs, and item2Use and learnStatus
 * before the use-item methods run.
 */
using UnityEngine;


/// <summary>
/// Has no public methods; the frame reaches RefreshUI, ShowSteps, ShowUseLevelUpItem,
/// HideUseLevelUpItem, RefreshUseItem and PlayLevelUpEffect only by name, so renaming any of them
/// breaks the frame's calls.
/// </summary>
public class CheckDishDetailWrapper : MonoBehaviour 
{
    /// <summary>
    /// Step rows are copies of stepItem, which must carry a DishProductionItem component, placed
    /// under stepGrid.
    /// </summary>
    public UIGrid stepGrid;
    public GameObject stepItem;
    public UILabel caption;
    public UILabel desc;
    public UILabel category;
    public UILabel basePrice;
    public UILabel learnRequirement;

    public UISprite icon;
    public UILabel learnStatus;
    public UILabel price;
    /// <summary>
    /// The three composition labels show base price, proficiency level index and shop stars, the
    /// three parts added into totalPrice.
    /// </summary>
    public UILabel priceComposition1;
    public UILabel priceComposition2;
    public UILabel priceComposition3;

    public UILabel lb_shop;

    public UISprite sp_rarenessBg;
    public UILabel lb_rareness;

    /// <summary>
    /// Shown by RefreshUI only when a next level exists and the battle UI is not active.
    /// </summary>
    public GameObject levelUpBtnGo;

    public GameObject useItemGroup;
    public UILabel lb_useItemInfo;
    public UILabel lb_itemCount;
    public UILabel lb_itemUseEffect;
    public UISprite sp_learned;

    public GameObject btn_TutorialGO;
    public UIWidget stepsGroup;

    public UILabel lb_equipments;
    public UILabel lb_ingredients;

    public GameObject learnedInfoGroup;

    public UILabel curLevel;
    /// <summary>
    /// Holds one marker per proficiency level index; RefreshUI leaves exactly one of them active.
    /// </summary>
    public GameObject[] levels;
    public TweenScale ts_level;
    public UISlider expSlider;
    public UILabel expInfo;

    /// <summary>
    /// Set by the first RefreshUI; nothing in this class clears it, so the rows built then stay for
    /// the wrapper's lifetime.
    /// </summary>
    bool stepInitialized = false;

    /// <summary>
    /// Running display number for step rows, starting at 1; AddStepItem advances it and AddLastStep
    /// uses its final value.
    /// </summary>
    int stepIndex = 1;

    bool bUseItemGroupVisible = false;

    /// <summary>
    /// Each of these labels holds a string key as its scene text, not display text.
    /// </summary>
    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; ++i)
        {
            // Each label's text holds a string key in the scene and is replaced by its localized
            // text once at start.
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

	// Use this for initialization
	void Start () 
    {

        // Runs once per wrapper, so a label changed later is not translated again.
        InitLocalizationLabels();
	}

    /// <summary>
    /// Toggles the steps panel on each press.
    /// </summary>
    void ShowSteps()
    {
        if (stepsGroup.gameObject.activeSelf)
        {
            stepsGroup.gameObject.SetActive(false);
        }
        else
        {
            stepsGroup.gameObject.SetActive(true);
        }
    }

	void RefreshUI () 
    {
        // The user data is read here for the cook score, the learned check and the employee level
        // modifier.
        DataSysUser mine = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        caption.text = CheckDishDetailFrame.instance.dishCfg.Name + " " + App.StringResCtrl.GetMutiText("dishDetail_detail");
        // The score is added to the caption only for a learned dish, because it needs
        // learnStatus.proficiency.
        if (CheckDishDetailFrame.instance.learnStatus != null)
        {
            caption.text += App.StringResCtrl.GetMutiText("dishDetail_score") + mine.GetDishCookScore(CheckDishDetailFrame.instance.dishCfg.id, CheckDishDetailFrame.instance.learnStatus.proficiency);
        }

        string lvRequirement = "";

        desc.text = CheckDishDetailFrame.instance.dishCfg.desc;

        category.text = App.StringResCtrl.GetMutiText("dishDetail_category") + UIUtil.GetDishCategoryName(CheckDishDetailFrame.instance.dishCfg.category);

        // The rareness widgets are optional; when sp_rarenessBg is absent both are skipped, and
        // lb_rareness is expected whenever sp_rarenessBg is set.
        if (sp_rarenessBg != null)
        {
            sp_rarenessBg.color = UIUtil.GetRarenessColor(CheckDishDetailFrame.instance.dishCfg.rareness);
            lb_rareness.text = App.StringResCtrl.GetMutiText("dishDetail_rareness") + CheckDishDetailFrame.instance.dishCfg.rareness;
        }

        int origalPrice = CheckDishDetailFrame.instance.dishCfg.GetDishOriginalPrice();
        basePrice.text = App.StringResCtrl.GetMutiText("dishDetail_basePrice") + origalPrice;

        // A positive value is the shop level that unlocks the dish and is formatted into the hint,
        // e.g. 3 fills the placeholder with 3; zero or less shows the book-store text instead.
        int requiredShopLevel = App.Game.GDHolder.GetShopLevel2UnlockDish(CheckDishDetailFrame.instance.dishCfg.id);

        if (requiredShopLevel > 0)
        {
            lvRequirement = App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level");
            lvRequirement = string.Format(lvRequirement, requiredShopLevel);
        }
        else
        {
            lvRequirement = App.StringResCtrl.GetMutiText("dishDetail_inBookStore"); ;
        }


        learnRequirement.text = lvRequirement;

        // Learned status is read as the presence of learnStatus, and it also drives the tutorial
        // button and the ingredient and equipment strings below.
        bool bLearned = CheckDishDetailFrame.instance.learnStatus != null;
        sp_learned.enabled = bLearned;


        // Without a shop config, lb_shop keeps whatever text it had before.
        ShopConfig shopCfg = App.Game.GDHolder.GetShopConfig(CheckDishDetailFrame.instance.dishCfg.shopID);
        if (shopCfg != null)
        {
            lb_shop.text = App.StringResCtrl.GetMutiText("dishDetail_belong") + shopCfg.Name;
        }

        
        NGUIAtlas ngAtlas2 = UIUtil.GetAtlasForDish(CheckDishDetailFrame.instance.dishCfg.id);
        // The sprite name is formed from the dish id, e.g. id 1203 gives "Dish_1203", and looked
        // up in the atlas picked for that dish.
        icon.spriteName = "Dish_" + CheckDishDetailFrame.instance.dishCfg.id;
        icon.atlas = ngAtlas2;
        // The icon is scaled so its longer side becomes 100 while keeping aspect, e.g. a 200x100
        // sprite becomes 100x50.
        UISpriteData data = ngAtlas2.GetSprite(icon.spriteName);
        // When the atlas has no such sprite, the icon keeps its previous size.
        if (data != null)
        {
            icon.atlas = ngAtlas2;
            float factor = 0;
            if (data.height > data.width)
            {
                factor = 100.0f / data.height;
            }
            else
            {
                factor = 100.0f / data.width;
            }
            icon.width = Mathf.FloorToInt(data.width * factor);
            icon.height = Mathf.FloorToInt(data.height * factor);
        }


        mine.IsDishLearned(CheckDishDetailFrame.instance.dishCfg.id);
        // Step items are built only once per wrapper, since each refresh would otherwise add
        // duplicate rows to the grid.
        if (!stepInitialized)
        {
            stepInitialized = true;
            stepIndex = 1;
            // An ingredient id takes precedence over an equipment id in the same step; a step with
            // neither adds no row.
            for (int i = 0; i < CheckDishDetailFrame.instance.dishCfg.steps.Count; ++i)
            {
                DishConfig.ProductionStep step = CheckDishDetailFrame.instance.dishCfg.steps[i];
                if (step.ingredientID > 0)
                {
                    IngredientConfig strCfg = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                    // A semi-dish ingredient is expanded: its own steps are listed first under the
                    // semi-dish name, then the semi-dish itself as one step.
                    if (strCfg.kind == (int)GameConfig.IngredientKind.SemiDish)
                    {
                        //展开半成品显示
                        DishConfig semiCfg = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                        for (int j = 0; j < semiCfg.steps.Count; ++j)
                        {
                            DishConfig.ProductionStep innerStep = semiCfg.steps[j];
                            // Inner steps show the current index; only ingredient steps advance
                            // it, inside AddStepItem.
                            int printStepIndex = stepIndex;
                            if (innerStep.ingredientID > 0)
                            {
                                Logger.Log("semi ingrident " + innerStep.ingredientID);
                                AddStepItem(innerStep.ingredientID, printStepIndex, semiCfg.Name, true, false, innerStep.bTimeLimit);
                            }
                            if (innerStep.equipmentID > 0)
                            {
                                Logger.Log("semi ingrident " + innerStep.equipmentID);
                                AddStepItem(innerStep.equipmentID, printStepIndex, semiCfg.Name, false, false, innerStep.bTimeLimit);
                            }
                        }
                        // After its inner rows, the semi-dish row takes the next index and is
                        // never marked time-limited.
                        AddStepItem(step.ingredientID, stepIndex, "", true, false, false);
                    }
                    else
                    {
                        AddStepItem(step.ingredientID, stepIndex, "", true, false, step.bTimeLimit);
                    }
                }
                else if (step.equipmentID > 0)
                {
                    int printStepIndex = stepIndex;
                    // Passed as used equipment, so this row advances stepIndex like an ingredient
                    // step.
                    AddStepItem(step.equipmentID, printStepIndex, "", false, true, step.bTimeLimit);
                }
            }
            // The closing row must come after the loop so that it takes the final stepIndex.
            AddLastStep();
        }


        // bLearned is passed to the config so that the listed ingredients and equipment can differ
        // for a learned dish.
        lb_ingredients.text = GameConfig.commonTextColorCode + CheckDishDetailFrame.instance.dishCfg.GetIngredientsString(bLearned) + "[-]";
        lb_equipments.text = GameConfig.commonTextColorCode + CheckDishDetailFrame.instance.dishCfg.GetEquipmentString(bLearned) + "[-]";

        // Proficiency, price and level-up details show only for a learned dish outside the
        // encyclopedia and NPC detail frames.
        if (CheckDishDetailFrame.instance.learnStatus != null && 
                   !App.Game.GUIFrameMgr.IsActive(GUIFrameID.PediaFrame)
                   && !App.Game.GUIFrameMgr.IsActive(GUIFrameID.CityBlockNPCDetailFrame))
        {
            int curLevelIndex = GameConfig.GetDishProficencyLevel(CheckDishDetailFrame.instance.learnStatus.proficiency);
            // Asks for the threshold of the level after the current one; a non-positive result is
            // treated as the top level.
            int nextLevelValue = GameConfig.GetNextProficencyLevelValue(curLevelIndex + 1);

            // Only the level marker for the current level is shown; an index outside the array
            // leaves the markers as they were.
            if(curLevelIndex >= 0 && curLevelIndex < levels.Length)
            {
                for(int i = 0; i < levels.Length; ++i)
                {
                    if(i == curLevelIndex)
                    {
                        levels[i].SetActive(true);
                    }
                    else
                    {
                        levels[i].SetActive(false);
                    }
                }
            }



            // Levels are shown counting from 1 while stored from 0.
            int showLevel = curLevelIndex + 1;
            curLevel.text = App.StringResCtrl.GetMutiText("dish_ProficencyLevel") + "：" + showLevel;

            // The level tween restarts on every refresh, so each reopen or level-up replays it.
            ts_level.ResetToBeginning();
            ts_level.PlayForward();

            // A positive employee bonus is appended to the level text, e.g. shown level 3 with
            // bonus 1 reads "3 +1".
            int empLevel = mine.GetDishLevelModifierByEmployee(CheckDishDetailFrame.instance.dishCfg.id);

            if (empLevel > 0)
            {
                curLevel.text += " +" + empLevel;
            }

            // A non-positive next threshold means top level, so the bar is full and the level-up
            // button keeps its current state.
            if(nextLevelValue > 0)
            {
                expInfo.text = "" + CheckDishDetailFrame.instance.learnStatus.proficiency + "/" + nextLevelValue;
                // The bar fills as proficiency over the next threshold, e.g. 150 of 200 gives
                // 0.75.
                expSlider.value = CheckDishDetailFrame.instance.learnStatus.proficiency * 1.0f / nextLevelValue;
                // Leveling up is hidden while the battle UI is active.
                if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.BattleUIFrame))
                {
                    levelUpBtnGo.SetActive(false);
                }
                else
                {
                    levelUpBtnGo.SetActive(true);
                }
            }
            else
            {
                expInfo.text = "MAX";
                expSlider.value = 1;
            }

            

            int shopStar = 0;

            // The star bonus comes from the shop being browsed, the battle shop, or the current
            // build shop only when it is this dish's shop; otherwise it is 0.
            if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
            {
                //在商圈里
                shopStar = ShopBrowserFrame.Instance.SelectedShop.stars;
            }
            else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.BattleUIFrame))
            {
                shopStar = BattleMgr.Instance.CurrentShop.stars;
            }
            else//在经营模式
            {
                BuildState buildingState = App.Game.GameStateMgr.ActiveState as BuildState;
                if (buildingState != null && buildingState.currentShop.type == CheckDishDetailFrame.instance.dishCfg.shopID)
                {
                    shopStar = buildingState.currentShop.stars;
                }
            }

            // Price is base price plus level index plus shop stars, e.g. base 20, level index 2, 3
            // stars gives 25.
            int totalPrice = origalPrice + curLevelIndex + shopStar;

            price.text = App.StringResCtrl.GetMutiText("dish_price") + "：" + totalPrice;//原价+专精度+门店评价星级
            priceComposition1.text = "" + origalPrice;
            // The level index and the stars are each shown against a fixed 5 joined by a localized
            // separator.
            priceComposition2.text = curLevelIndex + " " + App.StringResCtrl.GetMutiText("max1") + "5";
            priceComposition3.text = shopStar + " " + App.StringResCtrl.GetMutiText("max1") + "5";
            // The tutorial button follows the learned mark but is forced off during a battle
            // state, since training itself starts a battle.
            btn_TutorialGO.SetActive(sp_learned.enabled);

            if (App.Game.GameStateMgr.ActiveState is BattleState)
            {
                btn_TutorialGO.SetActive(false);
            }
        }
        else
        {
            // For an unlearned dish, or inside the encyclopedia or NPC frame, the price and
            // learned-info widgets are hidden and the tutorial is offered only in the encyclopedia
            // for a learned dish.
            price.gameObject.SetActive(false);
            learnStatus.gameObject.SetActive(false);

            if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.PediaFrame))
            {
                btn_TutorialGO.SetActive(sp_learned.enabled);
            }
            else
            {
                btn_TutorialGO.SetActive(false);
            }
            
            learnedInfoGroup.SetActive(false);

        }
    }

    void ShowUseLevelUpItem()
    {
        // The group is filled right after it is shown, so it needs the frame's item2Use, count and
        // exp fields to be set already.
        useItemGroup.SetActive(true);
        RefreshUseItem();
    }

    void HideUseLevelUpItem()
    {
        useItemGroup.SetActive(false);
    }

    void RefreshUseItem()
    {
        // Called again after every plus, minus and max press, so these labels always follow the
        // frame's current itemCount2Use and exp2Use.
        lb_useItemInfo.text = GameConfig.commonTextColorCode + CheckDishDetailFrame.instance.item2Use.Name + ": " + CheckDishDetailFrame.instance.item2Use.Desc + "[-]";
        string tmp = App.StringResCtrl.GetMutiText("dishDetail_useBookDetail");
        // The placeholders are filled in order with the chosen count, the owned count and the exp
        // the chosen books add.
        tmp = string.Format(tmp, CheckDishDetailFrame.instance.itemCount2Use, CheckDishDetailFrame.instance.totalItemCount, CheckDishDetailFrame.instance.exp2Use);
        lb_itemCount.text = GameConfig.commonTextColorCode + tmp;
        // Predicted proficiency after using the books, e.g. 120 current plus 3 books at 20 each
        // gives 180.
        int newExp = CheckDishDetailFrame.instance.learnStatus.proficiency + CheckDishDetailFrame.instance.exp2Use;
        // The new level is shown counting from 1, matching the level label.
        int newLevel = GameConfig.GetDishProficencyLevel(newExp) + 1;
        tmp = App.StringResCtrl.GetMutiText("dishDetail_useBookEffect");
        tmp = string.Format(tmp, newExp, newLevel);
        lb_itemUseEffect.text = GameConfig.commonTextColorCode + tmp;

        // The max marker is added when the predicted level reaches the max level value from
        // GameConfig.
        if (newLevel >= GameConfig.GetMaxProficencyLevel())
        {
            lb_itemUseEffect.text += GameConfig.highLightColorCode + App.StringResCtrl.GetMutiText("max2");
        }
    }

    void PlayLevelUpEffect()
    {
        // The tween component is added on first use and reused afterwards, so repeated level-ups
        // do not stack components.
        TweenScale animScale = price.gameObject.GetComponent<TweenScale>();
        if (animScale == null)
        {
            animScale = price.gameObject.AddComponent<TweenScale>();
        }
        // The curve scales the blend between from and to, so the scale starts at 1, reaches 1.5 at
        // half time and ends back at 1.
        animScale.to = new Vector3(1.5f, 1.5f, 1.5f);
        animScale.from = new Vector3(1f, 1f, 1f);
        animScale.style = UITweener.Style.Once;
        animScale.duration = 1f;
        // The curve rises to full scale at half time and falls back, so the label swells to 1.5
        // and returns to normal size.
        animScale.animationCurve = new AnimationCurve(
                new Keyframe(0, 0, 0, 0), new Keyframe(0.5f, 1, 0, 0), new Keyframe(1, 0.0f, 0, 0));
        animScale.ResetToBeginning();
        animScale.PlayForward();

        // The level label gets the same swell as the price so that both pulse together after a
        // level-up.
        animScale = curLevel.gameObject.GetComponent<TweenScale>();
        if (animScale == null)
        {
            animScale = curLevel.gameObject.AddComponent<TweenScale>();
        }
        animScale.to = new Vector3(1.5f, 1.5f, 1.5f);
        animScale.from = new Vector3(1f, 1f, 1f);
        animScale.style = UITweener.Style.Once;
        animScale.duration = 1f;
        animScale.animationCurve = new AnimationCurve(
                new Keyframe(0, 0, 0, 0), new Keyframe(0.5f, 1, 0, 0), new Keyframe(1, 0.0f, 0, 0));
        animScale.ResetToBeginning();
        animScale.PlayForward();
    }

    /// <summary>
    /// Ingredient steps and used-equipment steps advance stepIndex; display-only equipment shares
    /// the index of the step it belongs to.
    /// </summary>
    void AddStepItem(int id, int index, string seimiDishName, bool bIngredient = true, bool bUseEquipment = false, bool bTimeLimit = false)
    {
        GameObject obj = GameObject.Instantiate(stepItem) as GameObject;
        DishProductionItem item = obj.GetComponent<DishProductionItem>();
        // Ingredient rows are initialised with the dish's shop id and always advance the step
        // number.
        if (bIngredient)
        {
            IngredientConfig config = App.Game.GDHolder.GetIngredientConfig(id);
            item.Init(config, index, CheckDishDetailFrame.instance.dishCfg.shopID);

            ++stepIndex;
        }
        else
        {
            // Equipment rows receive the semi-dish name, which is empty for top-level steps.
            EquipmentConfig config = App.Game.GDHolder.GetEquipConfig(id);
            if (bUseEquipment)
            {
                item.Init(config, index, seimiDishName, true, bTimeLimit);
                ++stepIndex;
            }
            else//只显示装备
            {
                // Equipment that makes the dish on its own with no ingredients is shown with the
                // extra flag set.
                if (config.bAutoProductDish && config.autoProductIngredients.Count == 0)
                {
                    item.Init(config, index, seimiDishName, true, bTimeLimit, true);
                }
                else
                {
                    item.Init(config, index, seimiDishName, false, bTimeLimit);
                }
            }
        }
        // Setting transform.parent keeps the world transform, so scale and local position are
        // reset to fit the grid.
        obj.transform.parent = stepGrid.transform;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = Vector3.zero;
    }


    /// <summary>
    /// The final row takes the index after the last counted step.
    /// </summary>
    void AddLastStep()
    {
        GameObject obj = GameObject.Instantiate(stepItem) as GameObject;
        DishProductionItem item = obj.GetComponent<DishProductionItem>();
        // Numbered one past the last counted step, e.g. three counted steps leave stepIndex at 4.
        item.InitLastStep(stepIndex);

        obj.transform.parent = stepGrid.transform;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = Vector3.zero;
    }

    void PendingDoNextNBStep()
    {
    }
}
