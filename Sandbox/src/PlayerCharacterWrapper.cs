/*
 * Drives the player character panel, built with NGUI. Five toggles pick one of five pages:
 * personal info, learned dishes, bag, relations and company. Each page is filled on demand from
 * the user data system and the game config. Start caches the player's role and sets the first
 * toggle states. changeType maps the firing toggle to a page index, and RefreshPage shows that
 * page, logs the view with the current world date and runs the page's initializer. Info, dishes
 * and relations are built once behind flags, the bag rebuilds its item list on type change, and
 * company lists are rebuilt on every visit. A wardrobe mode lists owned dress items for one body
 * slot and writes the chosen one into the role's body parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sandbox;

public class PlayerCharacterWrapper : MonoBehaviour
{
    [SerializeField]
    public UILabel fullName;
    [SerializeField]
    public UILabel gender;
    [SerializeField]
    public UILabel age;
    [SerializeField]
    public UILabel strength;
    [SerializeField]
    public UILabel charm;
    [SerializeField]
    public UILabel disposition;
    [SerializeField]
    public UILabel goodness;
    [SerializeField]
    public UISprite sp_gender;
    [SerializeField]
    public UILabel marriage;

    [SerializeField]
    public personalityItem charmItem;

    [SerializeField]
    public personalityItem dispositionItem;

    [SerializeField]
    public personalityItem goodnessItem;

    [SerializeField]
    public personalityItem strengthItem;

    [SerializeField]
    public roleImageNGUINew selfImg;

    [SerializeField]
    public GameObject goalGroup;

    [SerializeField]
    public UILabel goalLabel;

    [SerializeField]
    public UILabel goalComplete;

    [SerializeField]
    public GameObject personalityGroup;

    [SerializeField]
    public GameObject changeClothGroup;

    [SerializeField]
    public UIGrid availableBodyPartsGrid;

    [SerializeField]
    public UILabel bodyPart;

    [SerializeField]
    public UILabel hatPart;

    [SerializeField]
    public UILabel glassPart;

    [SerializeField]
    public UILabel earingPart;

    [SerializeField]
    public GameObject bodyPartItemPrefab;

    [SerializeField]
    public UILabel makeUpModeBtnLabel;

    /// <summary>
    /// Uniform x/y scale given to each relation avatar in AddRelationItem; z stays 1.
    /// </summary>
    public float relationNPCScale = 0.2f;

    /// <summary>
    /// True while the wardrobe view replaces the goal and personality groups; EnableMakeupMode
    /// flips it on each call.
    /// </summary>
    private bool bMakeupMode = false;
    /// <summary>
    /// Holds a rolePartsNew.EBodyPart value set by ShowBodyPart and read by SelectBodyPart.
    /// </summary>
    private int bodyPartType2Change = 0;

    [SerializeField]
    public GameObject npcInfoPrefab;

    [SerializeField]
    public UIGrid parents;

    [SerializeField]
    public UIGrid children;

    [SerializeField]
    public UIGrid spouse;

    [SerializeField]
    public UIGrid friends;

    [SerializeField]
    public UIGrid skillGrid;

    [SerializeField]
    public GameObject skillDetailGroup;

    [SerializeField]
    public UIGrid dishBySkillGrid;

    [SerializeField]
    public UILabel selectedSkillName;

    [SerializeField]
    public GameObject moreSkillHintGroup;

    [SerializeField]
    public UILabel lb_TotalCookScore;

    [SerializeField]
    public UIGrid dishSkillTypeGrid;

    [SerializeField]
    public UIGrid dishesGrid;

    [SerializeField]
    public GameObject dishSkillTypePrefab;

    [SerializeField]
    public GameObject dishesLearnedPrefab;

    /// <summary>
    /// Set on the first InitDishesLearned call so the category buttons are instantiated only once
    /// per panel instance.
    /// </summary>
    private bool bDishesInitialized = false;
    /// <summary>
    /// Category whose dishes currently fill dishesGrid. OnSelectedSkillType returns at once when
    /// asked for this same value, so it starts at 0.
    /// </summary>
    private int selectedDishType = 0;

    [SerializeField]
    public UIGrid bagItemsGrid;

    [SerializeField]
    public UIGrid bagItemTypeGrid;

    [SerializeField]
    public GameObject bagItemTypePrefab;

    [SerializeField]
    public GameObject bagItemsPrefab;

    [SerializeField]
    public UILabel lb_emptyBag;

    [SerializeField]
    public UILabel selectedItemName;

    [SerializeField]
    public UILabel selectedItemDesc;

    [SerializeField]
    public GameObject useSelectedItemBtnGo;

    [SerializeField]
    public UILabel useSelectedItemBtnLabel;

    /// <summary>
    /// The bag page opens on the food category, and later visits reopen whichever category was
    /// picked last.
    /// </summary>
    private int selectedBagType = GameConfig.bagItemCategory_Food;
    /// <summary>
    /// Guards the one-time creation of the bag category buttons in InitBag. The item list has its
    /// own flag, bagItemTypeInitialized, further down.
    /// </summary>
    private bool bagItemTypesInitialized = false;

    [SerializeField]
    public UIGrid allEmployeeGrid;

    [SerializeField]
    public GameObject employeeItemPrefab;

    [SerializeField]
    public UILabel lb_employeeCount;

    [SerializeField]
    public UIGrid allShopsGrid;

    [SerializeField]
    public GameObject shopItemPrefab;

    [SerializeField]
    public List<UIToggle> choosetoggles = new List<UIToggle>();


    /// <summary>
    /// Stays true while InitFrame assigns the starting toggle values, so changeType ignores the
    /// change events those assignments raise.
    /// </summary>
    private bool initializingToggle = true;

    
    /// <summary>
    /// Indexed by page number. Order must match choosetoggles, chooseSprite and the Define.InfoType
    /// values used in RefreshPage.
    /// </summary>
    [SerializeField]
    public UIWidget[] tagPages;
    [SerializeField]
    public UISprite[] chooseSprite;

    /// <summary>
    /// Index of the visible page. It is set from the firing toggle's position in choosetoggles, not
    /// read from the toggle itself.
    /// </summary>
    private int openType = (int)Define.InfoType.Info;

    private bool bInfoInitialized = false;
    private bool bSkillInitialized = false;
    private bool bExpInitialized = false;
    private bool bRelationInitialized = false;

    /// <summary>
    /// The viewed user's role, cached in Start. InitInfo, the wardrobe methods and SelectBodyPart
    /// read it, and SelectBodyPart replaces its bodyParam.
    /// </summary>
    private PeopleConfig role;

    /// <summary>
    /// Caches the role before InitFrame, because later page initializers return early or read it
    /// when it is null.
    /// </summary>
    private void Start()
    {
        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        role = dataSys.viewUser.myRole;
        InitFrame();
    }

    /// <summary>
    /// Only the first toggle is turned on. The flag is cleared after all five assignments, so
    /// events raised by these assignments do not run RefreshPage.
    /// </summary>
    private void InitFrame()
    {
        this.choosetoggles[0].value = true;
        this.choosetoggles[1].value = false;
        this.choosetoggles[2].value = false;
        this.choosetoggles[3].value = false;
        this.choosetoggles[4].value = false;
        this.initializingToggle = false;
    }

    /// <summary>
    /// Change callback shared by all tab toggles. UIToggle.current is the toggle that fired, and it
    /// must be an element of choosetoggles for its index to be valid.
    /// </summary>
    public void changeType()
    {
        if (!this.initializingToggle)
        {
            // A toggle being switched on selects its page and marks its tab sprite as current. The
            // one being switched off only gets the common sprite back.
            if (UIToggle.current.value)
            {
                // The list position is used directly as the page type. For example, the third
                // toggle gives 2, which must equal Define.InfoType.Bag for the switch in
                // RefreshPage.
                int i = this.choosetoggles.IndexOf(UIToggle.current);
                this.openType = i;
                PlayerCharacterFrame.Instance.CurrentTabIdx = openType;
                this.chooseSprite[i].spriteName = "ui_tab_current";
                
                this.RefreshPage();
            }
            else
            {
                int j = this.choosetoggles.IndexOf(UIToggle.current);
                this.chooseSprite[j].spriteName = "ui_tab_common";
            }
        }
        
    }

    /// <summary>
    /// Activates exactly one of the five tagPages, writes a view log entry dated with the world's
    /// year, month and day, then fills the page. An openType outside the five cases changes
    /// nothing.
    /// </summary>
    private void RefreshPage()
    {
        switch (this.openType)
        {
            case (int)Define.InfoType.Info:
                this.tagPages[0].gameObject.SetActive(true);
                this.tagPages[1].gameObject.SetActive(false);
                this.tagPages[2].gameObject.SetActive(false);
                this.tagPages[3].gameObject.SetActive(false);
                this.tagPages[4].gameObject.SetActive(false);
                UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,(int)UserLogMgr.LogType.ViewPlayerPersonalInfo,0);
                InitInfo();
                break;
            case (int)Define.InfoType.Skill:
                this.tagPages[0].gameObject.SetActive(false);
                this.tagPages[1].gameObject.SetActive(true);
                this.tagPages[2].gameObject.SetActive(false);
                this.tagPages[3].gameObject.SetActive(false);
                this.tagPages[4].gameObject.SetActive(false);
                UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,(int)UserLogMgr.LogType.ViewPlayerSkill,0);
                InitDishesLearned();
                break;
            case (int)Define.InfoType.Bag:
                this.tagPages[0].gameObject.SetActive(false);
                this.tagPages[1].gameObject.SetActive(false);
                this.tagPages[2].gameObject.SetActive(true);
                this.tagPages[3].gameObject.SetActive(false);
                this.tagPages[4].gameObject.SetActive(false);
                UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,(int)UserLogMgr.LogType.ViewPlayerBag,0);
                InitBag();
                break;
            case (int)Define.InfoType.Relation:
                this.tagPages[0].gameObject.SetActive(false);
                this.tagPages[1].gameObject.SetActive(false);
                this.tagPages[2].gameObject.SetActive(false);
                this.tagPages[3].gameObject.SetActive(true);
                this.tagPages[4].gameObject.SetActive(false);
                UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,(int)UserLogMgr.LogType.ViewPlayerRelation,0);
                InitRelations();
                break;
            case (int)Define.InfoType.Company:
                this.tagPages[0].gameObject.SetActive(false);
                this.tagPages[1].gameObject.SetActive(false);
                this.tagPages[2].gameObject.SetActive(false);
                this.tagPages[3].gameObject.SetActive(false);
                this.tagPages[4].gameObject.SetActive(true);
                UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,(int)UserLogMgr.LogType.ViewCompany,0);
                InitCompany();
                break;
        }

    }

    /// <summary>
    /// Builds one category button per distinct open category among the learned dishes, in
    /// first-seen order. It then places the grid and selects the first category, which fills the
    /// dish list.
    /// </summary>
    private void InitDishesLearned()
    {
        if (!bDishesInitialized)
        {
            DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
            bDishesInitialized = true;

            List<int> categoryList = new List<int>();
            List<string> categoryNameList = new List<string>();
            foreach (Sandbox.DishLearned dishLearnned in dataSys.viewUser.myRole.dishesLearned)
            {
                DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(dishLearnned.dishId);
                // Dishes whose config has bOpen false add no category, and a category seen earlier
                // is not added twice, so the two name and id lists stay aligned by index.
                if (dishCfg.bOpen && !categoryList.Contains(dishCfg.category))
                {
                    categoryList.Add(dishCfg.category);
                    categoryNameList.Add(UIUtil.GetDishCategoryName(dishCfg.category));
                }
            }
            // When no open dish is learned, the fallback is the current selectedDishType.
            // OnSelectedSkillType then returns at once, and neither the score label nor the dish
            // list is built.
            int defaultSelectedDishType = categoryList.Count > 0 ? categoryList[0] : selectedDishType;
            for (int i = 0; i < categoryList.Count; i++)
            {
                int category = categoryList[i];
                string categoryName = categoryNameList[i];
                GameObject go = (GameObject)GameObject.Instantiate(dishSkillTypePrefab);
                go.transform.parent = dishSkillTypeGrid.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = new Vector3(0, 0, 0);
                DishSkillTypeItem item = go.GetComponent<DishSkillTypeItem>();
                // The count shown on the button covers every learned dish, open or not, whose
                // skill type from GetSkillForDish equals this category.
                int Count = 0;
                foreach (Sandbox.DishLearned dishLearnned in dataSys.viewUser.myRole.dishesLearned)
                {
                    DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(dishLearnned.dishId);
                    if (App.Game.GDHolder.GetSkillForDish(dishCfg).type == category)
                    {
                        Count++;
                    }
                }
                item.Init(categoryName, category, Count);
            }

            // Moves the grid so its first row sits at the top of the parent panel's clip region, 5
            // units lower.
            UIPanel p = NGUITools.FindInParents<UIPanel>(dishSkillTypeGrid.gameObject);
            Vector2 s = p.GetViewSize();
            Vector4 r = p.baseClipRegion;
            if (dishSkillTypeGrid.pivot == UIWidget.Pivot.Top)
            {
                Vector3 v = dishSkillTypeGrid.transform.localPosition;
                // Half the view height, minus half a cell, plus the clip center's y, minus 5.
                // Example: view height 400, cell height 60, clip y 10 gives 200 - 30 + 10 - 5 =
                // 175.
                float y = s.y * 0.5f - dishSkillTypeGrid.cellHeight * 0.5f + r.y - 5f;
                dishSkillTypeGrid.transform.localPosition = new Vector3(v.x, y, v.z);
            }

            // Selection runs before Reposition, so the buttons already carry their selected state
            // when laid out.
            OnSelectedSkillType(defaultSelectedDishType);
            dishSkillTypeGrid.Reposition();
        }
    }

    /// <summary>
    /// Switches the dish list to one category: updates the score label, tells every category button
    /// which type is selected, and replaces the dish items with the learned dishes of that
    /// category.
    /// </summary>
    private void OnSelectedSkillType(int skillType)
    {
        // Repeated clicks on the current category do no work, and the list is not rebuilt.
        if (selectedDishType == skillType) return;
        selectedDishType = skillType;

        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        // Shows the total cooking score and the selected category's score from DataSysUser in one
        // label.
        lb_TotalCookScore.text = "厨艺总分：" + dataSys.GetTotalCookScore() + " / " + UIUtil.GetDishCategoryName(skillType) + "评分：" + dataSys.GetCategoryCookScore(skillType);
        
        for (int i = 0; i < dishSkillTypeGrid.transform.childCount; i++)
        {
			GameObject go = dishSkillTypeGrid.transform.GetChild(i).gameObject;
            DishSkillTypeItem item = go.GetComponent<DishSkillTypeItem>();
            item.Refresh(skillType);
        }

        // The grid is disabled while its children are replaced and re-enabled at the end of the
        // method.
        dishesGrid.enabled = false;
        for (int i = 0; i < dishesGrid.transform.childCount; i++)
        {
            GameObject.Destroy(dishesGrid.transform.GetChild(i).gameObject);
        }
        // GameObject.Destroy only takes effect at the end of the frame. Detaching drops the old
        // items from the grid's transform now, so they are not counted or laid out with the new
        // ones.
        dishesGrid.transform.DetachChildren();

        foreach (Sandbox.DishLearned dishLearnned in dataSys.viewUser.myRole.dishesLearned)
        {
            DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(dishLearnned.dishId);
            // Unlike the category buttons, the dish list filters on the dish config's own category
            // field.
            if (dishCfg.category == skillType)
            {
                GameObject go1 = (GameObject)GameObject.Instantiate(dishesLearnedPrefab);
                go1.transform.parent = dishesGrid.transform;
                go1.transform.localScale = new Vector3(1, 1, 1);
                go1.transform.localPosition = new Vector3(0, 0, 0);
                DishBySkillItem item1 = go1.GetComponent<DishBySkillItem>();
                item1.Init(dishCfg, dishLearnned);
            }
        }

        UIPanel p = NGUITools.FindInParents<UIPanel>(dishesGrid.gameObject);
        Vector2 s = p.GetViewSize();
        Vector4 r = p.baseClipRegion;
        // Top alignment is applied only to a vertical grid pivoted at the top, using the same
        // formula as the category grid but without the 5-unit offset.
        if (dishesGrid.arrangement == UIGrid.Arrangement.Vertical && dishesGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 v = dishesGrid.transform.localPosition;
            float y = s.y * 0.5f - dishesGrid.cellHeight * 0.5f + r.y;
            dishesGrid.transform.localPosition = new Vector3(v.x, y, v.z);
        }
        p.ResetClipOffset();


        dishesGrid.enabled = true;
    }

    /// <summary>
    /// Fills the skill detail area: a title with the skill's level, plus a note when the player can
    /// learn it, and one item per dish id listed in the skill config.
    /// </summary>
    private void ShowSkillInfo(int skillID)
    {
        SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillID);
        Logger.Log("点击技能 " + skillCfg.name);
        selectedSkillName.text = skillCfg.Name + " LV." + skillCfg.level;
        if (skillCfg.bPlayerCanLearn)
        {
            selectedSkillName.text += "  可制作的菜品";
        }

        for (int i = 0; i < dishBySkillGrid.transform.childCount; i++)
        {
            GameObject.Destroy(dishBySkillGrid.transform.GetChild(i).gameObject);
        }
        dishBySkillGrid.transform.DetachChildren();
        dishBySkillGrid.Reposition();

        // The item prefab is loaded from Resources on each call rather than taken from a
        // serialized field.
        GameObject dishBySkillItemPrefab = Resources.Load("UI/DishBySkillItem") as GameObject;
        foreach (int dishID in skillCfg.dishes)
        {
            GameObject go = (GameObject)GameObject.Instantiate(dishBySkillItemPrefab);
            DishBySkillItem item = go.GetComponent<DishBySkillItem>();
            // Each item is initialized with the dish id before it is parented to the grid.
            item.Init(dishID);
            go.transform.parent = dishBySkillGrid.transform;
            go.transform.localScale = new Vector3(1,1,1);
            go.transform.localPosition = new Vector3(0, 0, 0);
        }
        dishBySkillGrid.Reposition();
    }


    /// <summary>
    /// Passes the chosen id to every BagItem in the grid through Refresh, so each item can compare
    /// it with its own id.
    /// </summary>
    private void OnBagItemSelected(int itemId)
    {
        for (int i = 0; i < bagItemsGrid.transform.childCount; i++)
        {
			GameObject go = bagItemsGrid.transform.GetChild(i).gameObject;
            BagItem item = go.GetComponent<BagItem>();
            item.Refresh(itemId);
        }
    }

    /// <summary>
    /// Writes the name and a category-specific description of one bag item and decides whether the
    /// use button is shown. Categories not handled below leave the description empty and the button
    /// as it was.
    /// </summary>
    private void ShowBagItemInfo(int itemId)
    {
        BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(itemId);
        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        selectedItemName.text = cfg.Name;
        string desc = "";
        // IsFood is tested first, so any item reporting food takes this branch whatever its
        // category. Food is used from the day's preparation, so the use button is hidden.
        if (cfg.IsFood)
        {
            desc = GameConfig.commonTextColorCode + UIUtil.GetFoodItemCategoryName(cfg.category) + "/" + UIUtil.GetFoodItemRegionName(cfg.region) + "   营业前使用\n当天营业时间增加" + GameConfig.highLightColorCode + cfg.GetRegionalFoodEffectValue() + "[-]秒[-]";
            useSelectedItemBtnGo.SetActive(false);
        }
        else if (cfg.category == GameConfig.bagItemCategory_Recipe)
        {
            // For recipes, effectParam1 is the dish id, effectParam2 the required total cooking
            // score and effectParam3 the required category score.
            DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(cfg.effectParam1);
            // The button is shown only for recipes not yet learned. This also holds when the dish
            // config is missing and the description stays empty.
            bool bLearned = dataSys.IsDishLearned(cfg.effectParam1);
            if (dishCfg != null)
            {
                string addition = "";
                if (bLearned)
                {
                    addition = "已经习得";
                }
                else
                {
                    int scoreTotal = dataSys.GetTotalCookScore();
                    int scoreCategory = dataSys.GetCategoryCookScore(dishCfg.category);
                    // An effectParam3 of 0 means no category score is required, so only the total
                    // score line is built.
                    if (cfg.effectParam3 == 0)
                    {
                        // A requirement not yet met uses the negative color code and a met one the
                        // positive code. Example: total 120 with effectParam2 150 gives a negative
                        // "120/150".
                        if(scoreTotal < cfg.effectParam2)
                            addition = addition + GameConfig.negativeTextColorCode + "要求厨艺总分：" + dataSys.GetTotalCookScore() + "/" + cfg.effectParam2 + "[-]";
                        else
                            addition = addition + GameConfig.positiveTextColorCode + "要求厨艺总分：" + dataSys.GetTotalCookScore() + "/" + cfg.effectParam2 + "[-]";
                    }
                    else
                    {
                        if(scoreTotal < cfg.effectParam2)
                            addition = addition + GameConfig.negativeTextColorCode + "要求厨艺总分：" + dataSys.GetTotalCookScore() + "/" + cfg.effectParam2 + "[-]";
                        else
                            addition = addition + GameConfig.positiveTextColorCode + "要求厨艺总分：" + dataSys.GetTotalCookScore() + "/" + cfg.effectParam2 + "[-]";
                        // The category line starts with a newline so it appears under the total
                        // score line, and it is colored by its own comparison.
                        if(scoreCategory < cfg.effectParam3)
                            addition = addition + GameConfig.negativeTextColorCode + "\n要求" + UIUtil.GetDishCategoryName(dishCfg.category) + "评分：" + dataSys.GetCategoryCookScore(dishCfg.category) + "/" + cfg.effectParam3 + "[-]";
                        else
                            addition = addition + GameConfig.positiveTextColorCode + "\n要求" + UIUtil.GetDishCategoryName(dishCfg.category) + "评分：" + dataSys.GetCategoryCookScore(dishCfg.category) + "/" + cfg.effectParam3 + "[-]";
                    }
                    // The button label is set only on this path; the learned path leaves it
                    // unchanged.
                    useSelectedItemBtnLabel.text = "学习\n菜谱";
                }
                desc = GameConfig.commonTextColorCode + "通读此书可掌握：" + GameConfig.highLightColorCode + dishCfg.Name + "[-]\n" + addition + "[-]";
            }
            useSelectedItemBtnGo.SetActive(!bLearned);
        }
        else if (cfg.category == GameConfig.bagItemCategory_Jewelry)
        {
            desc = GameConfig.commonTextColorCode + cfg.Desc + "[-]";
            useSelectedItemBtnGo.SetActive(true);
        }
        else if (cfg.category == GameConfig.bagItemCategory_Course)
        {
            desc = GameConfig.commonTextColorCode + cfg.Desc + "  在菜品UI使用[-]";
            useSelectedItemBtnGo.SetActive(false);
        }
        else if (cfg.category == GameConfig.bagItemCategory_Coupon)
        {
            // The coupon description is a format string whose placeholder receives effectParam2.
            string addition = string.Format(cfg.Desc, cfg.effectParam2);
            desc = GameConfig.commonTextColorCode + addition + "[-]";
            useSelectedItemBtnGo.SetActive(true);
        }
        selectedItemDesc.text = desc;
    }

    /// <summary>
    /// Clears the detail area and hides the use button. Called whenever the bag list is rebuilt, so
    /// no stale selection remains.
    /// </summary>
    private void HideBagItemInfo()
    {
        selectedItemName.text = "";
        selectedItemDesc.text = "";
        useSelectedItemBtnGo.SetActive(false);
    }

    /// <summary>
    /// Fills the four relation grids once. Without an avatar prefab nothing is built and the flag
    /// stays false, so a later visit can try again.
    /// </summary>
    private void InitRelations()
    {
        if (npcInfoPrefab == null || bRelationInitialized) return;
        bRelationInitialized = true;

        Sandbox.Character player = App.Game.World.GetCharacterByID(App.Game.World.playerCharacterID);
        AddRelationItem(player.Father, parents);
        AddRelationItem(player.Mother, parents);
        // Child and friend ids are resolved through the world. Ids with no character give null and
        // are skipped by AddRelationItem.
        foreach (int id in player.children)
            AddRelationItem(App.Game.World.GetCharacterByID(id), children);
        AddRelationItem(player.Spouse, spouse);
        foreach (int id in player.friends)
            AddRelationItem(App.Game.World.GetCharacterByID(id), friends);
        // Each grid is repositioned only after all its avatars are added.
        parents.Reposition();
        children.Reposition();
        spouse.Reposition();
        friends.Reposition();
    }

    private void AddRelationItem(Sandbox.Character npc, UIGrid grid)
    {
        // Father, Mother and Spouse are null when the player has none.
        if (npc == null)
            return;
        GameObject go = (GameObject)GameObject.Instantiate(npcInfoPrefab);
        go.transform.parent = grid.transform;
        // Avatars are scaled down by relationNPCScale. Example: 0.2 gives a fifth of the prefab
        // size in x and y.
        go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
        go.GetComponent<NPCAvatarItem>().Init(npc);
    }

    /// <summary>
    /// Creates the six category buttons on the first visit, then on every visit asks
    /// OnSelectedBagItemType for the remembered category. That call rebuilds the list only if the
    /// type changed or NeedResetBagItems cleared the flag.
    /// </summary>
    private void InitBag()
    {
        if (!bagItemTypesInitialized)
        {
            // Dictionary.Add throws if two category constants share a value, so the six GameConfig
            // category values must differ.
            Dictionary<int, string> bagCategoryDic = new Dictionary<int, string>();
            bagCategoryDic.Add(GameConfig.bagItemCategory_Food, "食物");
            bagCategoryDic.Add(GameConfig.bagItemCategory_Recipe, "菜谱");
            bagCategoryDic.Add(GameConfig.bagItemCategory_Misc, "服饰");
            bagCategoryDic.Add(GameConfig.bagItemCategory_Jewelry, "珍品");
            bagCategoryDic.Add(GameConfig.bagItemCategory_Course, "课程");
			bagCategoryDic.Add(GameConfig.bagItemCategory_Coupon, "提货券");

            foreach (int cat in bagCategoryDic.Keys)
            {
                string catName;
                bagCategoryDic.TryGetValue(cat, out catName);

                GameObject go = (GameObject)GameObject.Instantiate(bagItemTypePrefab);
                go.transform.parent = bagItemTypeGrid.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.name = "bagCategory" + cat;
                // The bag category buttons reuse the dish category button component, with a count
                // of 0.
                DishSkillTypeItem item = go.GetComponent<DishSkillTypeItem>();
                item.Init(catName,cat,0);
            }

            UIPanel p = NGUITools.FindInParents<UIPanel>(bagItemTypeGrid.gameObject);
            Vector2 s = p.GetViewSize();
            Vector4 r = p.baseClipRegion;
            // Same top placement as the dish category grid: half the view height minus half a cell
            // plus clip y, minus 5.
            if (bagItemTypeGrid.pivot == UIWidget.Pivot.Top)
            {
                Vector3 v = bagItemTypeGrid.transform.localPosition;
                float y = s.y * 0.5f - bagItemTypeGrid.cellHeight * 0.5f + r.y - 5f;
                bagItemTypeGrid.transform.localPosition = new Vector3(v.x, y, v.z);
            }
            bagItemTypeGrid.Reposition();

            bagItemTypesInitialized = true;
        }

        OnSelectedBagItemType(selectedBagType);
    }

    /// <summary>
    /// Cleared by NeedResetBagItems so the next OnSelectedBagItemType rebuilds the list even for
    /// the same category.
    /// </summary>
    private bool bagItemTypeInitialized = false;
    private void NeedResetBagItems()
    {
        bagItemTypeInitialized = false;
    }

    /// <summary>
    /// Rebuilds the item list for one category: hides the details, refreshes the category buttons,
    /// replaces the items and aligns the grid.
    /// </summary>
    private void OnSelectedBagItemType(int type)
    {
        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

        // Returns only when the type is unchanged and the list is already built.
        if (!(selectedBagType != type || !bagItemTypeInitialized))
        {
            return;
        }

        selectedBagType = type;
        bagItemTypeInitialized = true;

        HideBagItemInfo();

        for (int i = 0; i < bagItemTypeGrid.transform.childCount; i++)
        {
			GameObject go = bagItemTypeGrid.transform.GetChild(i).gameObject;
            DishSkillTypeItem item = go.GetComponent<DishSkillTypeItem>();
            item.Refresh(type);
        }

        bagItemsGrid.enabled = false;
        for (int i = 0; i < bagItemsGrid.transform.childCount; i++)
        {
            GameObject.Destroy(bagItemsGrid.transform.GetChild(i).gameObject);
        }
        bagItemsGrid.transform.DetachChildren();
        
        // Each key in the bag dictionary is one item id, and its value is the owned count.
        foreach (int bagItemId in dataSys.viewUser.itemsInBag.Keys)
        {
            int count = 0;
            dataSys.viewUser.itemsInBag.TryGetValue(bagItemId, out count);
            BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(bagItemId);
            // The food tab matches by IsFood; every other tab needs an exact category match.
            if (type == GameConfig.bagItemCategory_Food)
            {
                if (!cfg.IsFood)
                    continue;
            }
            else if (cfg.category != type)
            {
                continue;
            }
            AddBagItem(bagItemId, count);
        }
        UIPanel p = NGUITools.FindInParents<UIPanel>(bagItemsGrid.gameObject);
        Vector2 s = p.GetViewSize();
        Vector4 r = p.baseClipRegion;
        if (bagItemsGrid.arrangement == UIGrid.Arrangement.Vertical && bagItemsGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 v = bagItemsGrid.transform.localPosition;
            float y = s.y * 0.5f - bagItemsGrid.cellHeight * 0.5f + r.y;
            bagItemsGrid.transform.localPosition = new Vector3(v.x, y, v.z);
        }
        // The clip offset is reset with 55 here, while the dish list uses the default call.
        p.ResetClipOffset(55);
        bagItemsGrid.enabled = true;

        // Opening the recipe tab schedules PendingCheckNewbieGuide one second later through
        // MonoBehaviour.Invoke.
        if (type == GameConfig.bagItemCategory_Recipe)
        {
            base.Invoke("PendingCheckNewbieGuide", 1f);
        }
    }

    private void PendingCheckNewbieGuide()
    {
    }

    /// <summary>
    /// Adds one bag entry with its count. It is named after the item id only when a config exists,
    /// otherwise it keeps the clone name.
    /// </summary>
    private void AddBagItem(int bagItemId, int count)
    {
        GameObject go = (GameObject)GameObject.Instantiate(bagItemsPrefab);
        go.transform.parent = bagItemsGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);

        if(App.Game.GDHolder.GetBagItemConfig(bagItemId) != null)
            go.name = "bagItem" + bagItemId;
        
        BagItem item = go.GetComponent<BagItem>();
        
        item.Initialize(bagItemId, count, true);
    }

    /// <summary>
    /// Fills the info page once from the cached role: portrait, name, gender sprite and the grand
    /// goal text. It does nothing while role is null.
    /// </summary>
    public void InitInfo()
    {
        if (role == null || bInfoInitialized) return;
        bInfoInitialized = true;
        selfImg.SetBodyParts(role.bodyParam, role.gender,"",0);
        fullName.text = role.name;
        // Gender 0 shows the male sprite; any other value shows the female one.
        if (role.gender == 0)
        {
            sp_gender.spriteName = "res_male";
        }
        else
        {
            sp_gender.spriteName = "res_female";
        }
        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        // A positive grand goal selects a motto and an unfinished goal line by case. Values with
        // no case, such as 3, leave both strings empty.
        if(dataSys.viewUser.grandGoal > 0)
        {
                    string str1 = "";
                    string str2 = "";
                    switch(dataSys.viewUser.grandGoal)
                    {
                        case 1:
                        str1 = "人生格言： 没有钱是万万不能的";
                        str2 = "赚取[ff0000]1千万[-]资金 未完成";
                        break;
                        case 2:
                        str1= "人生格言：美食才是我的追求";
                        str2 = " 习得[ff0000]200种[-]菜品 未完成";
                        break;
                        case 4:
                        str1 = "人生格言：家和万事兴";
                        str2 = "[ff0000]求婚成功[-] 未完成";
                        break;
                        case 5:
                        str1 = "人生格言：四海之内皆兄弟";
                        str2 = "获得[ff0000]20位[-]好友 未完成";
                        break;
                        case 6:
                        str1 = "人生格言：我就是情圣";
                        str2 = "获得[ff0000]10位[-]红颜知己 未完成";
                        break;
                        default:
                        break;
                    }
                    // [333333] sets the text color in NGUI markup and [-] ends it, so both lines
                    // use the same grey.
                    goalLabel.text = "[333333]" + str1 + "[-]";
                    goalComplete.text = "[333333]"+str2+"[-]";
        }
        else{
            goalLabel.text = "[333333]今天做些什么好呢？[-]";
            goalComplete.text = "";
        }
    }

    /// <summary>
    /// Rebuilds the employee and shop lists on every visit to the company page, with no initialized
    /// flag.
    /// </summary>
    private void InitCompany()
    {
        InitAllEmployees();  
        InitAllShops(); 
    }

    private void RefreshEmployees()
    {
        InitAllEmployees();
    }

    private void InitAllEmployees()
    {
        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

        // The count uses every employee entry, including those skipped below. Example: three
        // entries, one of them the player, show "3/" and the maximum while listing two items.
        lb_employeeCount.text = dataSys.viewUser.myCompany.allEmployees.Count.ToString() + "/" + GameConfig.maxEmployee;

        allEmployeeGrid.enabled = false;
        for (int i = 0; i < allEmployeeGrid.transform.childCount; i++)
        {
            GameObject.Destroy(allEmployeeGrid.transform.GetChild(i).gameObject);
        }
        allEmployeeGrid.transform.DetachChildren();

        foreach (PBViewEmployee emp in dataSys.viewUser.myCompany.allEmployees)
        {
            Sandbox.Character npc = App.Game.World.GetCharacterByID(emp.characterId);
            // Entries with no matching world character and the player's own character are left out
            // of the grid.
            if (npc == null || npc.bPlayer)
                continue;
            AddEmployeeItem(npc, allEmployeeGrid);
        }
        UIPanel p = NGUITools.FindInParents<UIPanel>(allEmployeeGrid.gameObject);
        Vector2 s = p.GetViewSize();
        Vector4 r = p.baseClipRegion;
        if (allEmployeeGrid.arrangement == UIGrid.Arrangement.Vertical && allEmployeeGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 v = allEmployeeGrid.transform.localPosition;
            float y = s.y * 0.5f - allEmployeeGrid.cellHeight * 0.5f + r.y;
            allEmployeeGrid.transform.localPosition = new Vector3(v.x, y, v.z);
        }
        allEmployeeGrid.enabled = true;

    }

    private void AddEmployeeItem(Sandbox.Character npc, UIGrid grid)
    {
        GameObject go = (GameObject)GameObject.Instantiate(employeeItemPrefab);
        CityBlockNPCBasicInfoItem item = go.GetComponent<CityBlockNPCBasicInfoItem>();
        item.Init(npc);
        go.transform.parent = grid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Rebuilds the shop grid from the company's shop list and skips null entries. No panel
    /// alignment is done here.
    /// </summary>
    private void InitAllShops()
    {
        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        allShopsGrid.enabled = false;
        for (int i = 0; i < allShopsGrid.transform.childCount; i++)
        {
            GameObject.Destroy(allShopsGrid.transform.GetChild(i).gameObject);

        }
        allShopsGrid.transform.DetachChildren();

        foreach (PBViewShop vs in dataSys.viewUser.myCompany.allShops)
        {

            if (vs == null)
                continue;
            AddShopInfoItem(vs, allShopsGrid);
        }
        allShopsGrid.enabled = true;

    }

    private void AddShopInfoItem(PBViewShop vs, UIGrid grid)
    {

        GameObject go = (GameObject)GameObject.Instantiate(shopItemPrefab);
        ShopItem item = go.GetComponent<ShopItem>();
        item.Initialize(vs,true);
        go.transform.parent = grid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);

    }

    /// <summary>
    /// Shows or hides the hint group on each call.
    /// </summary>
    private void ShowMoreSkill()
    {
        if (moreSkillHintGroup.activeSelf)
        {
            moreSkillHintGroup.SetActive(false);
        }
        else
        {
            moreSkillHintGroup.SetActive(true);
        }
    }

    /// <summary>
    /// Switches between the normal info view and the wardrobe view. On entering, it shows the names
    /// of the role's current body, glasses, hat and earring items.
    /// </summary>
    void EnableMakeupMode()
    {
        if (bMakeupMode)
        {
            bMakeupMode = false;

            goalGroup.SetActive(true);
            personalityGroup.SetActive(true);
            changeClothGroup.SetActive(false);
            makeUpModeBtnLabel.text = "我的\n衣橱";
        }
        else
        {
            bMakeupMode = true;

            goalGroup.SetActive(false);
            personalityGroup.SetActive(false);
            changeClothGroup.SetActive(true);

            // The part list is hidden until ShowBodyPart picks a slot to change.
            availableBodyPartsGrid.transform.parent.gameObject.SetActive(false);
            makeUpModeBtnLabel.text = "离开\n衣橱";

            rolePartsNew.BodyPartParam param = role.bodyParam;
            // Dress items are looked up by gender, slot type and the model id stored in the role's
            // body parameters. A missing body item leaves the label unchanged.
            BagItemConfig bodyPartCfg = App.Game.GDHolder.GetDressItem(role.gender, (int)rolePartsNew.EBodyPart.body, param.body);
            if (bodyPartCfg != null)
            {
                bodyPart.text = bodyPartCfg.Name;
            }

            // For glasses, hat and earrings, a missing item shows the "none" text instead.
            bodyPartCfg = App.Game.GDHolder.GetDressItem(role.gender, (int)rolePartsNew.EBodyPart.glass, param.glass);
            if (bodyPartCfg != null)
            {
                glassPart.text = bodyPartCfg.Name;
            }
            else
            {
                glassPart.text = "无";
            }

            bodyPartCfg = App.Game.GDHolder.GetDressItem(role.gender, (int)rolePartsNew.EBodyPart.hat, param.hat);
            if (bodyPartCfg != null)
            {
                hatPart.text = bodyPartCfg.Name;
            }
            else
            {
                hatPart.text = "无";
            }

            bodyPartCfg = App.Game.GDHolder.GetDressItem(role.gender, (int)rolePartsNew.EBodyPart.earing, param.earing);
            if (bodyPartCfg != null)
            {
                earingPart.text = bodyPartCfg.Name;
            }
            else
            {
                earingPart.text = "无";
            }
        }
    }

    /// <summary>
    /// Lists the owned dress items for one slot and marks the one that is equipped. The slot is
    /// remembered for SelectBodyPart.
    /// </summary>
    void ShowBodyPart(int type)
    {
        DataSysUser dataSys = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        availableBodyPartsGrid.transform.parent.gameObject.SetActive(true);
        availableBodyPartsGrid.enabled = false;
        // SelectBodyPart reads this to know which field of the body parameters to replace.
        bodyPartType2Change = type;

        //clear current
        for (int i = 0; i < availableBodyPartsGrid.transform.childCount; i++)
        {
            GameObject.Destroy(availableBodyPartsGrid.transform.GetChild(i).gameObject);
        }

        //add available parts
        List<BagItemConfig> availableBodypart = new List<BagItemConfig>();
        // A dress item qualifies when its category is Misc and effectParam1 equals the slot type.
        // effectParam2 holds the model id it applies.
        foreach (int bagItemId in dataSys.viewUser.itemsInBag.Keys)
        {
            BagItemConfig itemCfg = App.Game.GDHolder.GetBagItemConfig(bagItemId);
            if (itemCfg != null && itemCfg.category == GameConfig.bagItemCategory_Misc && itemCfg.effectParam1 == type)
            {
                availableBodypart.Add(itemCfg);
            }
        }
        // Stays 0 if the type matches none of the four slots.
        int curModelID = 0;
        if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.body)
        {
            curModelID = role.bodyParam.body;
        }
        else if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.glass)
        {
            curModelID = role.bodyParam.glass;
        }
        else if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.hat)
        {
            curModelID = role.bodyParam.hat;
        }
        else if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.earing)
        {
            curModelID = role.bodyParam.earing;
        }
        foreach (BagItemConfig bodyPartCfg in availableBodypart)
        {
            GameObject go = (GameObject)GameObject.Instantiate(bodyPartItemPrefab);
            go.transform.parent = availableBodyPartsGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.name = bodyPartCfg.Name;
            BodyPartItem item = go.GetComponent<BodyPartItem>();
            bool bEquipted = false;
            // An item counts as equipped when its model id equals the model currently set in that
            // slot.
            if (bodyPartCfg.effectParam2 == curModelID)
            {
                bEquipted = true;
            }
            item.Initialize(bodyPartCfg,bEquipted);
        }

        //add None body part
        if (type > 0)
        {
            // Slot types above zero also get a "none" entry with a null config. It is marked
            // equipped when the slot holds PlayerCharacter.DefaultBodyPartsType.
            GameObject go = (GameObject)GameObject.Instantiate(bodyPartItemPrefab);
            go.transform.parent = availableBodyPartsGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.name = "无";
            BodyPartItem item = go.GetComponent<BodyPartItem>();
            bool bEquipted = false;
            if (PlayerCharacter.DefaultBodyPartsType == curModelID)
            {
                bEquipted = true;
            }
            item.Initialize(null,bEquipted);
        }


        // The empty-bag label is shown only when the bag has no items at all, not when just this
        // slot has none.
        if (dataSys.viewUser.itemsInBag.Keys.Count == 0)
            lb_emptyBag.gameObject.SetActive(true);

        availableBodyPartsGrid.enabled = true;
    }

    /// <summary>
    /// Marks the chosen entry in the part list, builds new body parameters with the chosen slot
    /// changed, stores them on the role and redraws the portrait.
    /// </summary>
    void SelectBodyPart(int itemId)
    {
        for (int i = 0; i < availableBodyPartsGrid.transform.childCount; i++)
        {
            GameObject go = availableBodyPartsGrid.transform.GetChild(i).gameObject;
            BodyPartItem item = go.GetComponent<BodyPartItem>();
            item.Refresh(itemId);
        }

       // The "none" entry gives no config here, so the slot falls back to
       // PlayerCharacter.DefaultBodyPartsType.
       BagItemConfig bodyPartCfg = App.Game.GDHolder.GetBagItemConfig(itemId);
         // All ten fields are copied into a new parameter object, so only the slot named by
         // bodyPartType2Change differs from the old value.
         rolePartsNew.BodyPartParam newBodyParam = new rolePartsNew.BodyPartParam();
         newBodyParam.body = role.bodyParam.body;
         newBodyParam.face = role.bodyParam.face;
         newBodyParam.eye = role.bodyParam.eye;
        newBodyParam.eyeBow = role.bodyParam.eyeBow;
         newBodyParam.mouth = role.bodyParam.mouth;
         newBodyParam.nose = role.bodyParam.nose;
         newBodyParam.hair = role.bodyParam.hair;
         newBodyParam.glass = role.bodyParam.glass;
         newBodyParam.hat = role.bodyParam.hat;
         newBodyParam.earing = role.bodyParam.earing;
         if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.body)
         {
             // The model id from effectParam2 is cast to short to fit the parameter field.
             newBodyParam.body = bodyPartCfg == null ? (short)PlayerCharacter.DefaultBodyPartsType : (short)bodyPartCfg.effectParam2;
         }
         else if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.glass)
         {
             newBodyParam.glass = bodyPartCfg == null ? (short)PlayerCharacter.DefaultBodyPartsType : (short)bodyPartCfg.effectParam2;
         }
         else if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.hat)
         {
             newBodyParam.hat = bodyPartCfg == null ? (short)PlayerCharacter.DefaultBodyPartsType : (short)bodyPartCfg.effectParam2;
         }
         else if (bodyPartType2Change == (int)rolePartsNew.EBodyPart.earing)
         {
             newBodyParam.earing = bodyPartCfg == null ? (short)PlayerCharacter.DefaultBodyPartsType : (short)bodyPartCfg.effectParam2;
         }
         // The role's bodyParam is replaced as a whole rather than edited field by field.
         role.bodyParam = newBodyParam;        
        selfImg.SetBodyParts(role.bodyParam, role.gender,"",0);
    }



    void PendingDoNextNBStep()
    {
    }

    /// <summary>
    /// Advances the newbie guide to its next step.
    /// </summary>
    void DoNextNBStep()
    {
        App.Game.NewbieGuideMgr.NextStep();
    }
}
