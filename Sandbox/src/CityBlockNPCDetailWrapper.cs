/*
 * Fills a five-tab NGUI detail panel for one NPC from the shared CityBlockNPCDetailFrame.info
 * record. Toggle events reach changeType, which stores the tab index on the frame and calls
 * RefreshPage; RefreshPage shows one page and calls that page's builder. Each builder is guarded
 * by its own bool flag, so a page's widgets are built once per wrapper instance and later tab
 * switches only change which page is visible. Lists are built by instantiating prefabs under a
 * UIGrid and calling Reposition. Several builders then move the grid so that its first cell sits
 * at the top of the clipped panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Sandbox;

public class CityBlockNPCDetailWrapper : MonoBehaviour {
    #region Basic Info
    public UILabel fullName;
    public UILabel gender;
    public UILabel age;
    public UILabel birthDay;
    public UILabel career;
    public UILabel strength;
    public UILabel charm;
    public UILabel disposition;
    public UILabel goodness;
    public UILabel marrage;
    public UILabel flavour;
    public UILabel status;
    public UISprite sp_gender;
    /// <summary>
    /// Each personalityItem is given a type code and the stat as a fraction of its maximum in
    /// InitInfo.
    /// </summary>
    public personalityItem charmItem;
    public personalityItem dispositionItem;
    public personalityItem goodnessItem;
    public personalityItem strengthItem;
    /// <summary>
    /// Avatar drawn from the NPC's bodyParam and gender in InitInfo.
    /// </summary>
    public roleImageNGUINew selfImg;
    public UILabel relationTypeWithPlayer;
    public UILabel relationValueWithPlayer;
    public UILabel giftTimesFromPlayerThisMonth;
    public UISlider relationBar;
    public UISprite relationSprite;
    public UISprite favoriteDishIcon;
    public UILabel favoriteDishName;
    public UISprite dislikeDishIcon;
    public UILabel dislikeDishName;
    public UIGrid allSkillEffectGrid;
    public GameObject skillEffectPrefab;
    public UILabel noEffectLabel;
    public UILabel lb_followBtn;
    #endregion

    #region Relations
    /// <summary>
    /// Applied to x and y of every relation avatar; z stays 1.
    /// </summary>
    public float relationNPCScale = 1.0f;
    public GameObject npcInfoPrefab;
    public UIGrid parents;
    public UIGrid children;
    public UIGrid spouse;
    public UIGrid friends;
    public UIGrid siblings;
    public UIGrid lovers;
    public UIGrid lovelorn;
    public UIGrid enemies;
    #endregion

    #region Skills
    public UIGrid skillGrid;
    public GameObject skillDetailGroup;
    public UIGrid dishBySkillGrid;
    public UILabel selectedSkillName;
    public UILabel selectedManageSkillDesc;
    public UIGrid dishSkillTypeGrid;
    public UIGrid dishesGrid;
    public GameObject dishSkillTypePrefab;
    public GameObject dishesLearnedPrefab;
    /// <summary>
    /// Set on the first InitDishesLearned call so the learned-dish tabs are built only once.
    /// </summary>
    private bool bDishesInitialized = false;
    #endregion

    #region Bag
    public UIGrid expGrid;
    public GameObject expItemPrefab;
    public UIGrid bagItemsGrid;
    public GameObject bagItemsPrefab;
    public UILabel lb_emptyBag;
    #endregion

    /// <summary>
    /// Indexed by openType in RefreshPage, so it needs at least five entries in the same order as
    /// choosetoggles.
    /// </summary>
    public UIWidget[] tagPages;
    /// <summary>
    /// Shares its index with choosetoggles; a tab's sprite is switched between current and common
    /// as its toggle turns on or off.
    /// </summary>
    public UISprite[] chooseSprite;

    /// <summary>
    /// List order defines the tab index; InitFrame reads entries 0 to 4, so at least five toggles
    /// are required.
    /// </summary>
    public List<UIToggle> choosetoggles = new List<UIToggle>();
    /// <summary>
    /// Stays true until InitFrame has set the starting toggle values, so toggle callbacks fired
    /// during that setup are ignored by changeType.
    /// </summary>
    private bool initializingToggle = true;

    /// <summary>
    /// Current tab: 0 info, 1 learned dishes, 2 bag, 3 relations, 4 log, as mapped in RefreshPage.
    /// </summary>
    int openType;

    bool bInfoInitialized = false;
    bool bSkillInitialized = false;
    bool bBagInitialized = false;
    bool bExpInitialized = false;
    /// <summary>
    /// Each flag lets its builder run only once; InitInfo, InitLogList and InitRelations can return
    /// before setting theirs, so a later call can still build the page.
    /// </summary>
    bool bRelationInitialized = false;		// relations
    private void Start() {
        InitFrame();
    }

    void InitFrame() {
        // Only the first tab starts selected; changeType ignores these assignments because
        // initializingToggle is still true.
        choosetoggles[0].value = true;
        choosetoggles[1].value = false;
        choosetoggles[2].value = false;
        choosetoggles[3].value = false;
        choosetoggles[4].value = false;

        // From here on, toggle changes go through changeType.
        initializingToggle = false;
    }

    /// <summary>
    /// UIToggle.current is the toggle that raised the event and must be one of choosetoggles.
    /// Turning a tab on records its index, tells the frame and rebuilds the page; turning a tab off
    /// only resets its sprite.
    /// </summary>
    public void changeType() {
        if (!initializingToggle) {
            if (UIToggle.current.value) {
                int curIdx = choosetoggles.IndexOf(UIToggle.current);
                openType = curIdx;
                CityBlockNPCDetailFrame.Instance.CurrentTabIdx = openType;
                chooseSprite[curIdx].spriteName = "ui_tab_current";
                RefreshPage();
            } else {
                int curIdx = choosetoggles.IndexOf(UIToggle.current);
                chooseSprite[curIdx].spriteName = "ui_tab_common";
            }
        }
    }

    /// <summary>
    /// Shows only tagPages[openType] and calls that page's builder; a value outside 0 to 4 leaves
    /// every page as it was.
    /// </summary>
    void RefreshPage() {
        switch (openType) {
            case 0:
                tagPages[0].gameObject.SetActive(true);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(false);
                InitInfo();
                break;
            case 1:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(true);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(false);
                InitDishesLearned();
                break;
            case 2:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(true);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(false);
                InitBag();
                break;
            case 3:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(true);
                tagPages[4].gameObject.SetActive(false);
                InitRelations();
                break;
            case 4:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(true);
                InitLogList();
                break;
            default:
                break;
        }
    }

    // 初始化 skills
    void InitSkills() {
        // Builds the skill grid once: combat skills first, then manage skills, all in skillGrid.
        if (bSkillInitialized) {
            return;
        }

        bSkillInitialized = true;
        // The prefab is loaded by path from Resources rather than taken from a serialized field.
        GameObject itemPrefab = Resources.Load("UI/SkillItem") as GameObject;
        foreach (var skillID in CityBlockNPCDetailFrame.info.skills) {
            var go = Instantiate(itemPrefab);
            var item = go.GetComponent<SkillItem>();
            var cfg = App.Game.GDHolder.GetSkillConfig(skillID);
            item.Initialize(skillID, cfg.level, 0, true);
            go.transform.parent = skillGrid.transform;
            // Assigning transform.parent keeps the world transform, so local scale and position
            // are reset to make the grid's layout apply cleanly.
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
        }

        // Manage skills go into the same grid after the regular skills.
        foreach (var skillID in CityBlockNPCDetailFrame.info.manageSkills) {
            var go = Instantiate(itemPrefab);
            var item = go.GetComponent<SkillItem>();
            var cfg = App.Game.GDHolder.GetSkillConfig(skillID);
            item.Initialize(skillID, cfg.level, 0, true);
            go.transform.parent = skillGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
        }

        skillGrid.Reposition();
        // The selection name is cleared and the description hidden until ShowSkillInfo fills them.
        selectedSkillName.text = "";
        selectedManageSkillDesc.enabled = false;
    }

    /// <summary>
    /// Skill types below 2000 list the dishes the skill unlocks; 2000 and above show a manage-skill
    /// effect text instead. For example, type 1500 refills dishBySkillGrid, while type 2100 enables
    /// selectedManageSkillDesc.
    /// </summary>
    private void ShowSkillInfo(int skillID) {
        var cfg = App.Game.GDHolder.GetSkillConfig(skillID);
        if (cfg == null) {
            // A missing config logs an error and leaves the previous display untouched.
            Logger.LogError("cannot find skill:" + skillID);
            return;
        }
        selectedSkillName.text = cfg.name + " LV." + cfg.level;
        if (cfg.type < 2000) {
            selectedManageSkillDesc.enabled = false;
            if (cfg.bPlayerCanLearn) {
                // Learnable skills get a suffix on the title saying these are the dishes it can
                // make.
                selectedSkillName.text += "  可制作的菜品";
            }
            for (int i = 0; i < dishBySkillGrid.transform.childCount; i++) {
                Destroy(dishBySkillGrid.transform.GetChild (i).gameObject);
            }
            // Destroy only takes effect at the end of the frame, so the children are detached now
            // to keep Reposition from laying them out.
            dishBySkillGrid.transform.DetachChildren();
            dishBySkillGrid.Reposition();
            // 刷新菜肴信息
            var prefab = Resources.Load("UI/DishBySkillItem") as GameObject;
            // Each dish id goes through AddSkillDish, which skips ids that have no dish config.
            foreach (int dishType in cfg.dishes) {
                AddSkillDish(dishType, cfg, prefab);
            }
            dishBySkillGrid.Reposition();
        } else {
            for (int i = 0; i < dishBySkillGrid.transform.childCount; i++) {
                Destroy(dishBySkillGrid.transform.GetChild(i).gameObject);
            }
            selectedManageSkillDesc.enabled = true;
            selectedManageSkillDesc.text = UIUtil.GetManageSkillEffect(cfg);
        }
    }

    /// <summary>
    /// The prefab must have a child named "Name" with a UILabel, which receives the dish's name.
    /// </summary>
    private void AddSkillDish(int dishType, SkillConfig cfg, GameObject prefab) {
        var dish_config = App.Game.GDHolder.GetDishConfig(dishType);
        if (dish_config == null)
        {
            return;
        }
        var go = Instantiate(prefab);
        var name = go.transform.Find("Name").GetComponent<UILabel>();
        name.text = dish_config.Name;
        go.transform.parent = dishBySkillGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = new Vector3(0, 0, 0);

    }

    /// <summary>
    /// Groups the NPC's learned dishes by the type of the skill that teaches them: one tab per type
    /// with a count, then selects the first tab.
    /// </summary>
    private void InitDishesLearned() {
        if (bDishesInitialized) {
            return;
        }
        bDishesInitialized = true;

        // Parallel lists in first-seen order, so index i pairs a type with the name of the first
        // skill seen for it. Example: skills of types 1001, 1002, 1001 give [1001, 1002].
        List<int> skillTypes = new List<int>();
        List<string> skillNames = new List<string>();
        foreach (var d in CityBlockNPCDetailFrame.info.dishesLearned) {
            var dc = App.Game.GDHolder.GetDishConfig(d.dishId);
            var sc = App.Game.GDHolder.GetSkillForDish(dc);
            if (!skillTypes.Contains(sc.type)) {
                skillTypes.Add(sc.type);
                skillNames.Add(sc.name);
            }
        }

        // With no learned dishes, no tabs are created and dishesGrid is left untouched.
        if (skillTypes.Count == 0) {
            return;
        }

        var firstSelectedSkillType = -1;
        firstSelectedSkillType = skillTypes[0];
        for (var i = 0; i < skillTypes.Count; i++) {
            var skillType = skillTypes[i];
            var text = skillNames[i];
            var go = Instantiate(dishSkillTypePrefab);
            go.transform.parent = dishSkillTypeGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
            var item = go.GetComponent<DishSkillTypeItem>();

            // Rescans the learned list for each type to count the dishes in that tab.
            var count = 0;
            foreach (var d in CityBlockNPCDetailFrame.info.dishesLearned) {
                var dc = App.Game.GDHolder.GetDishConfig(d.dishId);
                var sc = App.Game.GDHolder.GetSkillForDish(dc);
                if (sc.type == skillType) {
                    count++;
                }
            }
            item.Init(text, skillType, count);

        } // add skill type ends

        // With a top pivot, the grid is moved so its first cell centre sits half a cell below the
        // top of the panel view, offset by the clip centre and 5 more units. Example: view height
        // 400, cellHeight 60, range.y 0 gives 200 − 30 + 0 − 5 = 165.
        UIPanel panel = NGUITools.FindInParents<UIPanel>(dishSkillTypeGrid.gameObject);
        var size = panel.GetViewSize();
        var range = panel.baseClipRegion;
        if (dishSkillTypeGrid.pivot == UIWidget.Pivot.Top) {
            var p = dishSkillTypeGrid.transform.localPosition;
            var pos = size.y * 0.5f - dishSkillTypeGrid.cellHeight * 0.5f + range.y - 5;
            dishSkillTypeGrid.transform.localPosition = new Vector3(p.x, pos, p.z);
        }

        // The first type is shown before the tab grid is laid out.
        OnSelectedSkillType(firstSelectedSkillType);
        dishSkillTypeGrid.Reposition();
    }

    /// <summary>
    /// Passes the selected type to every tab item, then rebuilds dishesGrid with one item per
    /// learned dish whose skill has that type.
    /// </summary>
    private void OnSelectedSkillType(int skillType) {
        // refresh grid
        for (int i=0;i<dishSkillTypeGrid.transform.childCount; i++)
        {
            dishSkillTypeGrid.transform.GetChild(i).GetComponent<DishSkillTypeItem>().Refresh(skillType, 0);
        }
        // The grid stays disabled while it is rebuilt and moved, and is enabled again at the end.
        dishesGrid.enabled = false;
        for (int i = 0; i < dishesGrid.transform.childCount; i++) {
            Destroy(dishesGrid.transform.GetChild(i).gameObject);
        }
        dishesGrid.transform.DetachChildren();
        foreach (var d in CityBlockNPCDetailFrame.info.dishesLearned) {
            var dc = App.Game.GDHolder.GetDishConfig(d.dishId);
            var sc = App.Game.GDHolder.GetSkillForDish(dc);
            if (sc.type == skillType) {
                var go = Instantiate(dishesLearnedPrefab);
                go.transform.parent = dishesGrid.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = new Vector3(0, 0, 0);
                var item = go.GetComponent<DishBySkillItem>();
                // Each item receives the dish config together with the NPC's learned-dish record.
                item.Init (dc, d);
            }
        }
        UIPanel panel = NGUITools.FindInParents<UIPanel>(dishesGrid.gameObject);
        var size = panel.GetViewSize();
        var range = panel.baseClipRegion;
        // Same top alignment as the tab grid, but only for a horizontal grid and without the extra
        // 5-unit offset.
        if (dishesGrid.arrangement == UIGrid.Arrangement.Horizontal && dishesGrid.pivot == UIWidget.Pivot.Top) {
            var p = dishesGrid.transform.localPosition;
            var pos = size.y * 0.5f - dishesGrid.cellHeight * 0.5f + range.y;
            dishesGrid.transform.localPosition = new Vector3(p.x, pos, p.z);
        }
        panel.ResetClipOffset(0f);
        dishesGrid.enabled = true;
    }
    // 特殊关系
    // 6 种关系：夫妻，情侣，失恋，兄弟姐妹，朋友，敌人
    // 父母，子女
    void InitRelations() {
        // When npcInfoPrefab is unset, the method returns before setting the flag, so nothing is
        // marked as built.
        if (npcInfoPrefab == null || bRelationInitialized) {
            return;
        }
        bRelationInitialized = true;

        // Father and mother share the parents grid, father first; a null parent is skipped.
        if (CityBlockNPCDetailFrame.info.Father != null) {
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = parents.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(CityBlockNPCDetailFrame.info.Father);
        }
        if (CityBlockNPCDetailFrame.info.Mother != null) {
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = parents.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(CityBlockNPCDetailFrame.info.Mother);
        }
        parents.Reposition();

        // Children, friends, lovers, siblings, lovelorn and enemies are stored as ids and resolved
        // through World.GetCharacterByID before each avatar is created.
        foreach (var c in CityBlockNPCDetailFrame.info.children) {
            var r = App.Game.World.GetCharacterByID(c);
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = children.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(r);
        }
        children.Reposition();
        // At most one spouse avatar, and only when Spouse is set.
        if (CityBlockNPCDetailFrame.info.Spouse != null) {
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = spouse.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(CityBlockNPCDetailFrame.info.Spouse);
        }
        spouse.Reposition();

        foreach (var f in CityBlockNPCDetailFrame.info.friends) {
            var r = App.Game.World.GetCharacterByID(f);
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = friends.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(r);
        }
        friends.Reposition();

        foreach (var f in CityBlockNPCDetailFrame.info.lovers) {
            var r = App.Game.World.GetCharacterByID(f);
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = lovers.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(r);
        }
        lovers.Reposition();

        foreach (var f in CityBlockNPCDetailFrame.info.siblings) {
            var r = App.Game.World.GetCharacterByID(f);
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = siblings.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(r);
        }
        siblings.Reposition();

        foreach (var f in CityBlockNPCDetailFrame.info.lovelorn) {
            var r = App.Game.World.GetCharacterByID(f);
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = lovelorn.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(r);
        }
        lovelorn.Reposition();

        // The enemy list fills the enemies grid.
        foreach (var f in CityBlockNPCDetailFrame.info.enemy) {
            var r = App.Game.World.GetCharacterByID(f);
            var go = Instantiate(npcInfoPrefab);
            go.transform.parent = enemies.transform;
            go.transform.localScale = new Vector3(relationNPCScale, relationNPCScale, 1);
            go.GetComponent<NPCAvatarItem>().Init(r);
        }

        enemies.Reposition();
    }

    // init 初始化 bag，在选中task (bag) 时会更新
    void InitBag() {
        // Built once: clears any leftover children, adds one item per bag entry, then top-aligns
        // the grid.
        if (bBagInitialized) {
            return;
        }

        bBagInitialized = true;

        for (int i = 0; i < bagItemsGrid.transform.childCount; i++) {
            Destroy(bagItemsGrid.transform.GetChild(i).gameObject);
        }
        // Detached so that Reposition does not lay out children whose Destroy is still pending.
        bagItemsGrid.transform.DetachChildren();
        bagItemsGrid.Reposition();

        // Each key is an item id and its value is the count passed to AddBagItem.
        foreach (var key in CityBlockNPCDetailFrame.info.itemsInBag.Keys) {
            var count = CityBlockNPCDetailFrame.info.itemsInBag[key];
            AddBagItem(key, count);
        }
        // The empty-bag label is only turned on here, never off, so its initial state should be
        // inactive.
        if (CityBlockNPCDetailFrame.info.itemsInBag.Keys.Count == 0) {
            lb_emptyBag.gameObject.SetActive(true);
        }

        UIPanel panel = NGUITools.FindInParents<UIPanel>(bagItemsGrid.gameObject);
        var size = panel.GetViewSize();
        var range = panel.baseClipRegion;
        // Applies only to a horizontal grid with a top pivot: the first row is moved half a cell
        // below the top of the view.
        if (bagItemsGrid.arrangement == UIGrid.Arrangement.Horizontal && bagItemsGrid.pivot == UIWidget.Pivot.Top) {
            var p = bagItemsGrid.transform.localPosition;
            var pos = size.y * 0.5f - bagItemsGrid.cellHeight * 0.5f + range.y;
            bagItemsGrid.transform.localPosition = new Vector3(p.x, pos, p.z);
        }
    }

    private void AddBagItem(int bagItemId, int count) {
        GameObject go = Instantiate(bagItemsPrefab);
        go.transform.parent = bagItemsGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        BagItem item = go.GetComponent<BagItem>();
        // Passes the item id and count to the bag slot.
        item.Initialize(bagItemId, count, false);
    }

    public void InitInfo() {
        // A null info returns before the flag is set, so a later call still builds the page.
        if (CityBlockNPCDetailFrame.info == null || bInfoInitialized) {
            return;
        }
        bInfoInitialized = true;

        selfImg.SetBodyParts(CityBlockNPCDetailFrame.info.bodyParam, CityBlockNPCDetailFrame.info.gender, "", 0);
        fullName.text = CityBlockNPCDetailFrame.info.GetFullName();

        // Gender 0 uses the male sprite; any other value uses the female sprite.
        if (CityBlockNPCDetailFrame.info.gender == 0) {
            sp_gender.spriteName = "res_male";
        } else {
            sp_gender.spriteName = "res_female";
        }
        age.text = CityBlockNPCDetailFrame.info.GetAgeString();
        birthDay.text = CityBlockNPCDetailFrame.info.GetBirthDayString();
        strength.text = CityBlockNPCDetailFrame.info.GetStrengthString();
        charm.text = CityBlockNPCDetailFrame.info.GetCharmString();
        disposition.text = CityBlockNPCDetailFrame.info.GetDispositionString();
        goodness.text = CityBlockNPCDetailFrame.info.GetGoodnessString();
        marrage.text = CityBlockNPCDetailFrame.info.GetMarrageString();
        // Career name is looked up by occupation category and level and shown as "name LV.level".
        CareerConfig cc = App.Game.GDHolder.GetCareerConfig(CityBlockNPCDetailFrame.info.occupation_category, CityBlockNPCDetailFrame.info.occupation_level);
        career.text = cc.l_name  + " LV." + CityBlockNPCDetailFrame.info.occupation_level;
        flavour.text = CityBlockNPCDetailFrame.info.GetFlavourString();

        // Multiplying by 1.0f makes the division floating point even if both operands are
        // integers. Example: charm 30 with max 100 gives 0.3.
        charmItem.Init(2, 1.0f * CityBlockNPCDetailFrame.info.charm / Sandbox.Character.max_charm);
        dispositionItem.Init(1, 1.0f * CityBlockNPCDetailFrame.info.disposition / Sandbox.Character.max_disposition);
        goodnessItem.Init(3, 1.0f * CityBlockNPCDetailFrame.info.goodness / Sandbox.Character.max_goodness);
        strengthItem.Init(4, 1.0f * CityBlockNPCDetailFrame.info.strength / Sandbox.Character.max_strenght);

        status.text = UIUtil.GetCharacterStatusString(CityBlockNPCDetailFrame.info, true);
        // Gifts received = slots this month minus slots left. Example: 3 slots with 1 left shows
        // "2/3".
        int timesGotByPlayer = CityBlockNPCDetailFrame.info.giftGotByPlayerThisMonth.Length - CityBlockNPCDetailFrame.info.GetTimesLeftForPlayerGift();
        giftTimesFromPlayerThisMonth.text = "本月已送礼物:" + timesGotByPlayer + "/" + CityBlockNPCDetailFrame.info.giftGotByPlayerThisMonth.Length;
        // The manage-skill effect list is rebuilt as part of the info page.
        InitManangeSkillEffects();
    }

    /// <summary>
    /// Not guarded by a flag: it clears and refills allSkillEffectGrid on every call, with one text
    /// line per manage skill.
    /// </summary>
    void InitManangeSkillEffects() {
        allSkillEffectGrid.enabled = false;
        for (int i = 0; i < allSkillEffectGrid.transform.childCount; i++) {
            Destroy(allSkillEffectGrid.transform.GetChild(i).gameObject);
        }
        allSkillEffectGrid.transform.DetachChildren();
        foreach (var sid in CityBlockNPCDetailFrame.info.manageSkills) {
            AddSkillEffectItem(sid);
        }
        // The "no effect" label is only hidden here and never shown again.
        if (CityBlockNPCDetailFrame.info.manageSkills.Count > 0) {
            noEffectLabel.enabled = false;
        }
        UIPanel panel = NGUITools.FindInParents<UIPanel>(allSkillEffectGrid.gameObject);
        var size = panel.GetViewSize();
        var range = panel.baseClipRegion;
        // Applies only to a vertical grid with a top-left pivot: the first row is moved half a
        // cell below the top of the view.
        if (allSkillEffectGrid.arrangement == UIGrid.Arrangement.Vertical && allSkillEffectGrid.pivot == UIWidget.Pivot.TopLeft) {
            var p = allSkillEffectGrid.transform.localPosition;
            var pos = size.y * 0.5f - allSkillEffectGrid.cellHeight * 0.5f + range.y;
            allSkillEffectGrid.transform.localPosition = new Vector3(p.x, pos, p.z);
        }
        allSkillEffectGrid.enabled = true;
    }

    private void AddSkillEffectItem(int skillId) {
        GameObject go = Instantiate(skillEffectPrefab);
        go.transform.parent = allSkillEffectGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = Vector3.zero;

        var config = App.Game.GDHolder.GetSkillConfig(skillId);

        // The item is created even when the config is missing, but in that case it gets no text.
        if (config != null) {
            string str = config.name + ": " + UIUtil.GetManageSkillEffect(config);
            LabelItem item = go.GetComponent<LabelItem>();
            // Positive and negative skills use different colour codes from GameConfig.
            var color = config.bPositive ? GameConfig.positiveSkillColorCode : GameConfig.negativeSkillColorCode;
            item.Init(str, color);
        }
    }

    // 日志。。
    void InitLogList() {
        // A null info returns before the flag is set; otherwise the log list is built once.
        if (CityBlockNPCDetailFrame.info == null) {
            return;
        }

        if (bExpInitialized) {
            return;
        }
        bExpInitialized = true;

        for (int i = 0; i < expGrid.transform.childCount; i++) {
            Destroy(expGrid.transform.GetChild(i).gameObject);
        }
        expGrid.transform.DetachChildren();
        expGrid.Reposition();

        // One label per log string, in list order.
        foreach (var logValue in CityBlockNPCDetailFrame.info.log) {
            AddLogItem(logValue);
        }

        expGrid.Reposition();

        UIPanel panel = NGUITools.FindInParents<UIPanel>(expGrid.gameObject);
        var size = panel.GetViewSize();
        if (expGrid.arrangement == UIGrid.Arrangement.Vertical && expGrid.pivot == UIWidget.Pivot.Top) {
            var p = expGrid.transform.localPosition;
            // Unlike the other grids, this uses a fixed 30-unit offset instead of half the cell
            // height.
            var pos = size.y * 0.5f - 30f;
            expGrid.transform.localPosition = new Vector3(p.x, pos, p.z);
        }
    }

    void AddLogItem(string str) {
        GameObject go = Instantiate(expItemPrefab);
        // Wraps the text in NGUI colour tags so it is drawn in dark grey, with [-] restoring the
        // previous colour.
        go.GetComponent<UILabel>().text = "[333333]" + str + "[-]";
        go.transform.parent = expGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Writes each log line to Logger.LogCharacter instead of to the UI.
    /// </summary>
    private void ShowNPCLog() {
        if (CityBlockNPCDetailFrame.info == null) {
            return;
        }
        foreach (var s in CityBlockNPCDetailFrame.info.log) {
            Logger.LogCharacter (s);
        }
    }

    private void RefreshFollowBtn() {
        // The label shows unfollow or follow text on two lines, depending on whether the player
        // follows this NPC.
        lb_followBtn.text = CityBlockNPCDetailFrame.info.bFollowedByPlayer ? "取消\n关注" : "特别\n关注";
    }
}
