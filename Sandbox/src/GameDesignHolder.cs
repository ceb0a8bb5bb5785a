/*
 * Loads the design tables once in Start into lookup dictionaries and name lists, and then serves
 * read queries for the rest of the game. Tables that are read often by id get a dictionary. Every
 * other query scans the PBConf lists in table order, so when several rows match, the first one
 * wins. The random pickers gather their candidates and pass them to GetRandom, which returns null
 * or 0 when there are none. Recipe queries follow semi products recursively through
 * GetSeimDishForIngredient. Start must run before any other member, because until then conf is
 * null and each scan of it throws.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the design data (PBConf) for the whole run and answers the lookups on it. Start loads
/// every table, builds the body part database and the scenario table, works out each dish's
/// rareness and hands the guide table to the NewbieGuideMgr, one guide per guideGid.
/// </summary>
public class GameDesignHolder
{
    /// <summary>
    /// One offer of the bank: category 1 trades diamonds for coins, 2 is the ad for diamonds, 3
    /// trades diamonds for energy. type is the 1-based position sent back by a click.
    /// </summary>
    public class mana2Item
    {
        public int type;
        public int category;
        public int coins;
        public int mana;
        public string caption;
    }

    /// <summary>
    /// Initialised by Start (InitData); CreateRandomPeopleBody draws body parameters from it.
    /// </summary>
    public rolePartsNew bodyPartsDB = new rolePartsNew();

    public ScenarioConfigManager ScenarioConfMgr = new ScenarioConfigManager();

    /// <summary>
    /// Null until Start; every method that reads conf directly depends on Start having run first.
    /// </summary>
    private PBConf conf;

    /// <summary>
    /// Keyed by row id. A duplicate id in a table keeps the last row, because Start assigns through
    /// the indexer instead of calling Add.
    /// </summary>
    private Dictionary<int, DishConfig> dishDic = new Dictionary<int, DishConfig>();
    private Dictionary<int, IngredientConfig> ingredientDic = new Dictionary<int, IngredientConfig>();
    private Dictionary<int, ShopConfig> shopDic = new Dictionary<int, ShopConfig>();
    private Dictionary<int, PeopleConfig> peopleDic = new Dictionary<int, PeopleConfig>();
    private Dictionary<int, BagItemConfig> bagItemDic = new Dictionary<int, BagItemConfig>();
    private Dictionary<int, SkillConfig> skillDic = new Dictionary<int, SkillConfig>();
    private Dictionary<int, EquipmentConfig> equipDic = new Dictionary<int, EquipmentConfig>();

    /// <summary>
    /// Only non-empty entries are kept, so a random name is never an empty string; it is null only
    /// when its list has no entries at all.
    /// </summary>
    private List<string> surNames = new List<string>();
    private List<string> maleFirstNames = new List<string>();
    private List<string> femaleFirstNames = new List<string>();

    /// <summary>
    /// Kept in the order AddIAPItem was called, which is also each item's 1-based type.
    /// </summary>
    private List<mana2Item> iapItems = new List<mana2Item>();

    public void Start()
    {
        // A fresh PBConf replaces any earlier one, but the dictionaries and lists are not cleared,
        // so a second Start would append duplicate names and bank offers.
        conf = new PBConf();

        foreach (DishConfig dc in conf.dishes)
        {
            dishDic[dc.id] = dc;
        }
        foreach (IngredientConfig ic in conf.ingredients)
        {
            ingredientDic[ic.id] = ic;
        }
        foreach (ShopConfig sc in conf.shops)
        {
            shopDic[sc.id] = sc;
        }
        foreach (PeopleConfig pc in conf.peoples)
        {
            peopleDic[pc.id] = pc;
        }
        foreach (BagItemConfig bic in conf.bagItems)
        {
            bagItemDic[bic.id] = bic;
        }
        foreach (SkillConfig sk in conf.skills)
        {
            skillDic[sk.id] = sk;
        }
        foreach (EquipmentConfig ec in conf.equips)
        {
            equipDic[ec.id] = ec;
        }
        // A names row may fill any of the three columns; each column feeds its own list on its
        // own, so the rows need not be complete.
        foreach (randomNamesConfig rn in conf.names)
        {
            if (!string.IsNullOrEmpty(rn.surName))
                surNames.Add(rn.surName);
            if (!string.IsNullOrEmpty(rn.maleFirstName))
                maleFirstNames.Add(rn.maleFirstName);
            if (!string.IsNullOrEmpty(rn.femaleFirstName))
                femaleFirstNames.Add(rn.femaleFirstName);
        }

        // Runs only after every dictionary and list above is filled.
        foreach (DishConfig dc in conf.dishes)
        {
            dc.CalcRareness();
        }

        // Both are built after the tables, from the same conf.
        bodyPartsDB.InitData();
        ScenarioConfMgr.ParseConfig(conf.plots);

        //引导表按guideGid分组，保持表中的顺序
        Dictionary<int, List<GuideDetailConf>> guides = new Dictionary<int, List<GuideDetailConf>>();
        List<int> guideOrder = new List<int>();
        // Example: rows with guideGid 3, 1, 3 give {3: [row1, row3], 1: [row2]}, and guideOrder
        // [3, 1] makes InitNBG run for 3 first. Rows keep their table order within each guide.
        foreach (GuideDetailConf gdc in conf.nbGuideDetails)
        {
            if (!guides.ContainsKey(gdc.guideGid))
            {
                guides.Add(gdc.guideGid, new List<GuideDetailConf>());
                guideOrder.Add(gdc.guideGid);
            }
            guides[gdc.guideGid].Add(gdc);
        }
        foreach (int gid in guideOrder)
        {
            App.Game.NewbieGuideMgr.InitNBG(gid, guides[gid]);
        }

        //银行：钻石换金币，看广告得钻石，钻石换体力
        AddIAPItem(1, 1000, 10, "bank_coin_1");
        // Each call takes the next type: these three coin offers are types 1 to 3, the ad offer is
        // 4 and the energy offer is 5.
        AddIAPItem(1, 5000, 50, "bank_coin_2");
        AddIAPItem(1, 10000, 100, "bank_coin_3");
        // GameConfig.manaGotFromAdv is read once here; a later change to it does not reach the
        // stored item.
        AddIAPItem(2, 0, GameConfig.manaGotFromAdv, "bank_adv");
        AddIAPItem(3, 5, 20, "bank_energy");
    }

    /// <summary>
    /// The caption is resolved from its text key once, when the item is created, and the text is
    /// stored on the item.
    /// </summary>
    private void AddIAPItem(int category, int coins, int mana, string captionKey)
    {
        mana2Item item = new mana2Item();
        // Type is the position the item will occupy after the Add below: with two items already
        // stored it gets 3.
        item.type = iapItems.Count + 1;
        item.category = category;
        item.coins = coins;
        item.mana = mana;
        item.caption = App.StringResCtrl.GetMutiText(captionKey);
        iapItems.Add(item);
    }

    /// <summary>
    /// Releases nothing; the loaded tables stay readable after it.
    /// </summary>
    public void Shutdown()
    {
    }

    /// <summary>
    /// Shared by every random picker. Random.Range with int bounds excludes the upper bound, so
    /// each index from 0 to Count-1 is equally likely. On an empty list it returns null for
    /// reference types and 0 for int.
    /// </summary>
    private static T GetRandom<T>(List<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[Random.Range(0, list.Count)];
    }

    #region dishes, ingredients, equipment

    /// <summary>
    /// The id dictionaries return null for an unknown id, and also before Start has filled them.
    /// </summary>
    public DishConfig GetDishConfig(int id)
    {
        DishConfig dc = null;
        dishDic.TryGetValue(id, out dc);
        return dc;
    }

    /// <summary>
    /// Returns the live dictionary, so anything a caller adds or removes changes what every later
    /// lookup sees.
    /// </summary>
    public Dictionary<int, DishConfig> GetAllDishConfDic()
    {
        return dishDic;
    }

    public IngredientConfig GetIngredientConfig(int id)
    {
        IngredientConfig ic = null;
        ingredientDic.TryGetValue(id, out ic);
        return ic;
    }

    public Dictionary<int, IngredientConfig> GetAllIngredientConfDic()
    {
        return ingredientDic;
    }

    public EquipmentConfig GetEquipConfig(int id)
    {
        EquipmentConfig ec = null;
        equipDic.TryGetValue(id, out ec);
        return ec;
    }

    /// <summary>
    /// The level row of an equipment, ingredient, dish or the storage (GameConfig.storageObjectId).
    /// </summary>
    public ObjectLevelConfig GetObjectLevelConfig(int objectId, int level)
    {
        // Linear scan in table order; the first row that matches both objectId and level is
        // returned.
        foreach (ObjectLevelConfig olc in conf.levels)
        {
            if (olc.objectID == objectId && olc.level == level)
            {
                return olc;
            }
        }
        return null;
    }

    /// <summary>
    /// The recipe of the semi product that yields the given ingredient.
    /// </summary>
    public DishConfig GetSemiDishConfig(int ingredientId)
    {
        // Only semi products count; the first one in table order whose ingredientForSemiProduct
        // matches is returned.
        foreach (DishConfig dc in conf.dishes)
        {
            if (dc.bSemiProduct && dc.ingredientForSemiProduct == ingredientId)
            {
                return dc;
            }
        }
        return null;
    }

    public int GetSeimDishForIngredient(int ingredientId)
    {
        DishConfig dc = GetSemiDishConfig(ingredientId);
        // 0 stands for no recipe; GetDishIngredients and GetDishEquipments pass this value
        // straight into their recursion.
        return dc == null ? 0 : dc.id;
    }

    public List<DishConfig> GetDishesByShop(int shopType)
    {
        List<DishConfig> ret = new List<DishConfig>();
        foreach (DishConfig dc in conf.dishes)
        {
            // Semi products are excluded, so only dishes a shop can serve are listed, in table
            // order.
            if (dc.shopID == shopType && !dc.bSemiProduct)
            {
                ret.Add(dc);
            }
        }
        return ret;
    }

    public int GetRandomDishID()
    {
        List<int> ids = new List<int>();
        foreach (DishConfig dc in conf.dishes)
        {
            // Only open, non-semi dishes are drawn; with none, the result is 0.
            if (!dc.bSemiProduct && dc.bOpen)
            {
                ids.Add(dc.id);
            }
        }
        return GetRandom(ids);
    }

    /// <summary>
    /// An ingredient bought at the market (kinds 1 to 3).
    /// </summary>
    public int GetRandomIngredientID()
    {
        List<int> ids = new List<int>();
        foreach (IngredientConfig ic in conf.ingredients)
        {
            // Kinds other than 1 to 3 are never drawn, even when open.
            if (ic.bOpen && (ic.kind == 1 || ic.kind == 2 || ic.kind == 3))
            {
                ids.Add(ic.id);
            }
        }
        return GetRandom(ids);
    }

    /// <summary>
    /// The ingredients of a recipe in step order, a semi product replaced by the ingredients of its
    /// own recipe; ingredients of kind 0 only when bKindZero is set.
    /// </summary>
    public List<int> GetDishIngredients(int dishId, bool bKindZero)
    {
        List<int> ret = new List<int>();
        // dishId must name a known dish, since dc.steps is read with no null check. Semi products
        // must not lead back to a dish already being expanded, or the recursion never ends.
        DishConfig dc = GetDishConfig(dishId);
        foreach (DishConfig.ProductionStep step in dc.steps)
        {
            IngredientConfig ic = GetIngredientConfig(step.ingredientID);
            // A step with no ingredient, or with an unknown one, adds nothing.
            if (ic == null)
            {
                continue;
            }
            if (ic.kind == IngredientConfig.IngredientKind.kind_semi)
            {
                // Example: steps A (kind 1) and S (semi, whose recipe has B of kind 1 and W of
                // kind_none). With bKindZero false the result is [A, B]; with it true it is [A, B,
                // W]. Duplicates are kept.
                ret.AddRange(GetDishIngredients(GetSeimDishForIngredient(ic.id), bKindZero));
            }
            else if (bKindZero || ic.kind != IngredientConfig.IngredientKind.kind_none)
            {
                ret.Add(ic.id);
            }
        }
        return ret;
    }

    /// <summary>
    /// The equipment a recipe uses, its semi products' equipment included, each once.
    /// </summary>
    public List<int> GetDishEquipments(int dishId)
    {
        List<int> ret = new List<int>();
        // Same preconditions as GetDishIngredients: a known dish and no cycle through semi
        // products.
        DishConfig dc = GetDishConfig(dishId);
        foreach (DishConfig.ProductionStep step in dc.steps)
        {
            List<int> ids = new List<int>();
            IngredientConfig ic = GetIngredientConfig(step.ingredientID);
            if (ic != null && ic.kind == IngredientConfig.IngredientKind.kind_semi)
            {
                // A semi product's equipment is gathered before the step's own, so it comes first
                // in the result.
                ids.AddRange(GetDishEquipments(GetSeimDishForIngredient(ic.id)));
            }
            // An equipmentID of 0 or below means the step uses no equipment.
            if (step.equipmentID > 0)
            {
                ids.Add(step.equipmentID);
            }
            // Keeps the first appearance only. Example: a semi recipe using 5 then 7, followed by
            // a step on 5, gives [5, 7].
            foreach (int id in ids)
            {
                if (!ret.Contains(id))
                {
                    ret.Add(id);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// True when a step of the recipe, or of a semi product it uses, takes the ingredient.
    /// </summary>
    public bool IsDishContainsIngredient(int dishId, int ingredientId)
    {
        DishConfig dc = GetDishConfig(dishId);
        // An unknown id, which also covers the 0 returned when a semi ingredient has no recipe,
        // ends this branch of the search with false instead of throwing.
        if (dc == null)
        {
            return false;
        }
        foreach (DishConfig.ProductionStep step in dc.steps)
        {
            // The direct match is checked before expanding, so asking about a semi ingredient
            // itself returns true for dishes that use it as a step.
            if (step.ingredientID == ingredientId)
            {
                return true;
            }
            IngredientConfig ic = GetIngredientConfig(step.ingredientID);
            if (ic != null && ic.kind == IngredientConfig.IngredientKind.kind_semi
                && IsDishContainsIngredient(GetSeimDishForIngredient(ic.id), ingredientId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The dishes (not semi products) whose recipe takes the ingredient.
    /// </summary>
    public List<DishConfig> GetIngredientPossibleDishes(int ingredientId)
    {
        List<DishConfig> ret = new List<DishConfig>();
        foreach (DishConfig dc in conf.dishes)
        {
            // One recursive check per dish, so the cost grows with the table size times the recipe
            // depth.
            if (!dc.bSemiProduct && IsDishContainsIngredient(dc.id, ingredientId))
            {
                ret.Add(dc);
            }
        }
        return ret;
    }

    /// <summary>
    /// The recipes having a step like the given one: same order (or, for a step that ignores
    /// order, one of its possible orders), ingredient, equipment and gesture.
    /// </summary>
    public List<DishConfig> GetDishesConfByStep(DishConfig.ProductionStep step)
    {
        List<DishConfig> ret = new List<DishConfig>();
        foreach (DishConfig dc in conf.dishes)
        {
            foreach (DishConfig.ProductionStep ps in dc.steps)
            {
                // A step marked bIgnoreOrder matches any order listed in possibleOrders; otherwise
                // the order must be equal.
                bool bOrder = ps.bIgnoreOrder ? ps.possibleOrders.Contains(step.order) : ps.order == step.order;
                if (bOrder && ps.ingredientID == step.ingredientID && ps.equipmentID == step.equipmentID && ps.gestureID == step.gestureID)
                {
                    ret.Add(dc);
                    // Stops at the first matching step, so each dish is listed at most once.
                    break;
                }
            }
        }
        return ret;
    }

    #endregion

    #region shops

    public ShopConfig GetShopConfig(int id)
    {
        ShopConfig sc = null;
        shopDic.TryGetValue(id, out sc);
        return sc;
    }

    public Dictionary<int, ShopConfig> GetAllShopConfDic()
    {
        return shopDic;
    }

    public ShopLevelConfig GetShopLevelConfig(int shopId, int level)
    {
        foreach (ShopLevelConfig slc in conf.shopLevels)
        {
            // First row in table order that matches both shop and level; null if there is none.
            if (slc.shopId == shopId && slc.level == level)
            {
                return slc;
            }
        }
        return null;
    }

    /// <summary>
    /// The highest level whose exp the reputation has reached.
    /// </summary>
    public int GetShopLevelByExp(int shopId, int exp)
    {
        int level = 0;
        foreach (ShopLevelConfig slc in conf.shopLevels)
        {
            // Does not rely on the rows being sorted. Example: levels 1, 2 and 3 at exp 0, 100 and
            // 300 with exp 150 give 2. If no row's exp has been reached, the result is 0.
            if (slc.shopId == shopId && slc.exp <= exp && slc.level > level)
            {
                level = slc.level;
            }
        }
        return level;
    }

    /// <summary>
    /// The exp of the shop's last level; reputation goes no higher.
    /// </summary>
    public int GetShopMaxReputation(int shopId)
    {
        int max = 0;
        foreach (ShopLevelConfig slc in conf.shopLevels)
        {
            // The largest exp among the shop's rows; 0 when the shop has no rows or none above 0.
            if (slc.shopId == shopId && slc.exp > max)
            {
                max = slc.exp;
            }
        }
        return max;
    }

    /// <summary>
    /// The shop level that teaches the dish, 0 when no level does.
    /// </summary>
    public int GetShopLevel2UnlockDish(int dishId)
    {
        foreach (ShopLevelConfig slc in conf.shopLevels)
        {
            // shopId is not checked, so the first row in table order of any shop that lists the
            // dish gives the level.
            if (slc.newRecipes != null && slc.newRecipes.Contains(dishId))
            {
                return slc.level;
            }
        }
        return 0;
    }

    public OperationConfig GetShopOperationConfig(int id)
    {
        foreach (OperationConfig oc in conf.shopOperations)
        {
            if (oc.id == id)
            {
                return oc;
            }
        }
        return null;
    }

    /// <summary>
    /// One of the promotions (operations with a category), offered for watching an ad.
    /// </summary>
    public OperationConfig GetRandomAdvBuff()
    {
        List<OperationConfig> buffs = new List<OperationConfig>();
        foreach (OperationConfig oc in conf.shopOperations)
        {
            // Operations with category 0 or below are never offered; with no candidates, the
            // result is null.
            if (oc.category > 0)
            {
                buffs.Add(oc);
            }
        }
        return GetRandom(buffs);
    }

    public InstanceConfig GetInstanceConfig(int id)
    {
        foreach (InstanceConfig ic in conf.instances)
        {
            if (ic.id == id)
            {
                return ic;
            }
        }
        return null;
    }

    public DecoConfig GetRoomDecoConfig(int id)
    {
        foreach (DecoConfig dc in conf.decos)
        {
            if (dc.id == id)
            {
                return dc;
            }
        }
        return null;
    }

    #endregion

    #region skills

    public SkillConfig GetSkillConfig(int id)
    {
        // Lookup by row id. The overload below looks up by type and level and scans the table
        // instead.
        SkillConfig sk = null;
        skillDic.TryGetValue(id, out sk);
        return sk;
    }

    public SkillConfig GetSkillConfig(int type, int level)
    {
        foreach (SkillConfig sk in conf.skills)
        {
            if (sk.type == type && sk.level == level)
            {
                return sk;
            }
        }
        return null;
    }

    /// <summary>
    /// The cooking skill whose dishes hold the dish.
    /// </summary>
    public SkillConfig GetSkillForDish(DishConfig dc)
    {
        foreach (SkillConfig sk in conf.skills)
        {
            // Only the first skill in table order whose dishes list holds the dish is returned; dc
            // must not be null.
            if (sk.dishes.Contains(dc.id))
            {
                return sk;
            }
        }
        return null;
    }

    /// <summary>
    /// Cooking skills are the ones that teach dishes; every other skill is a management skill.
    /// </summary>
    public List<SkillConfig> GetAllManageSkillLv1()
    {
        List<SkillConfig> ret = new List<SkillConfig>();
        foreach (SkillConfig sk in conf.skills)
        {
            // Only level-1, available rows are listed, which gives one entry per skill line.
            if (sk.level == 1 && sk.dishes.Count == 0 && sk.bAvailable)
            {
                ret.Add(sk);
            }
        }
        return ret;
    }

    public int GetRandomCookSkillID()
    {
        // 0 as the shop type lifts the shop filter.
        return GetRandomCookSkillIDForShop(0);
    }

    /// <summary>
    /// A cooking skill of the shop type; shop type 0 means any.
    /// </summary>
    public int GetRandomCookSkillIDForShop(int shopType)
    {
        List<int> ids = new List<int>();
        foreach (SkillConfig sk in conf.skills)
        {
            // Level 1, at least one dish, available, and the shop type matching unless shopType is
            // 0. With no candidates, the result is 0.
            if (sk.level == 1 && sk.dishes.Count > 0 && sk.bAvailable && (shopType == 0 || sk.shopType == shopType))
            {
                ids.Add(sk.id);
            }
        }
        return GetRandom(ids);
    }

    #endregion

    #region people

    public PeopleConfig GetPeopleConfig(int id)
    {
        PeopleConfig pc = null;
        peopleDic.TryGetValue(id, out pc);
        return pc;
    }

    private PeopleConfig GetRandomPeopleOfType(int type)
    {
        // Each row of the type is equally likely to be drawn; the result is null when the type has
        // no rows.
        List<PeopleConfig> list = new List<PeopleConfig>();
        foreach (PeopleConfig pc in conf.peoples)
        {
            if (pc.type == type)
            {
                list.Add(pc);
            }
        }
        return GetRandom(list);
    }

    //people.type: 1 顾客
    public PeopleConfig GetRandomCustmerConfig()
    {
        return GetRandomPeopleOfType(1);
    }

    //people.type: 2 可雇佣的员工
    public PeopleConfig GetRandomEmployeeConfig()
    {
        return GetRandomPeopleOfType(2);
    }

    /// <summary>
    /// A new person with random looks: male unless bMale is false, or of either gender when
    /// bRandomGender is set.
    /// </summary>
    public PeopleConfig CreateRandomPeopleBody(bool bMale, bool bRandomGender)
    {
        if (bRandomGender)
        {
            // Random.Range(0, 2) returns 0 or 1, so each gender is equally likely and the bMale
            // argument is ignored.
            bMale = Random.Range(0, 2) == 0;
        }
        // The new config is not added to peopleDic or to the table; its id and other fields keep
        // their default values.
        PeopleConfig pc = new PeopleConfig();
        // Gender 0 is male and 1 is female, the same coding RandomGivenName expects.
        pc.gender = bMale ? 0 : 1;
        bodyPartsDB.GetRandomBodyParam(out pc.bodyParam, bMale);
        return pc;
    }

    public string GetRandomSurName()
    {
        return GetRandom(surNames);
    }

    public string GetRandomMaleFirstName()
    {
        return GetRandom(maleFirstNames);
    }

    public string GetRandomFemaleFirstName()
    {
        return GetRandom(femaleFirstNames);
    }

    //gender: 0 男, 1 女
    public string RandomGivenName(int gender)
    {
        // Every gender other than 0 gets a female first name.
        return gender == 0 ? GetRandomMaleFirstName() : GetRandomFemaleFirstName();
    }

    /// <summary>
    /// A name row for a building of the type (CityBuildingType), null when the table has none.
    /// </summary>
    public cityBuildingNameConfig GetRandomBuildingName(int buildingType)
    {
        List<cityBuildingNameConfig> names = new List<cityBuildingNameConfig>();
        foreach (cityBuildingNameConfig bn in conf.buildingNames)
        {
            // Rows are matched on category against the building type passed in.
            if (bn.category == buildingType)
            {
                names.Add(bn);
            }
        }
        return GetRandom(names);
    }

    public CareerConfig GetCareerConfig(int category, int level)
    {
        foreach (CareerConfig cc in conf.careers)
        {
            if (cc.category == category && cc.level == level)
            {
                return cc;
            }
        }
        return null;
    }

    public int GetRandomCareerCategory()
    {
        List<int> categories = new List<int>();
        foreach (CareerConfig cc in conf.careers)
        {
            // Categories are deduplicated, so each is equally likely however many rows it has.
            // Example: category A with 3 rows and B with 1 are each drawn half the time.
            if (!categories.Contains(cc.category))
            {
                categories.Add(cc.category);
            }
        }
        return GetRandom(categories);
    }

    public int GetRandomCareerLevel(int category)
    {
        List<int> levels = new List<int>();
        foreach (CareerConfig cc in conf.careers)
        {
            // Levels are not deduplicated, so a level that appears in several rows of the category
            // is drawn more often.
            if (cc.category == category)
            {
                levels.Add(cc.level);
            }
        }
        return GetRandom(levels);
    }

    public CustomerSpecialBehaviorConfig GetCustomerSpecialBehavior(int id)
    {
        foreach (CustomerSpecialBehaviorConfig cb in conf.customerBehaviors)
        {
            if (cb.id == id)
            {
                return cb;
            }
        }
        return null;
    }

    public List<CustomerSpecialBehaviorConfig> GetAllCustomerBehaviorCfg()
    {
        // Returns the table's own list, so changes made by the caller reach later readers.
        return conf.customerBehaviors;
    }

    #endregion

    #region bag items

    public BagItemConfig GetBagItemConfig(int id)
    {
        BagItemConfig bic = null;
        bagItemDic.TryGetValue(id, out bic);
        return bic;
    }

    public List<BagItemConfig> GetAllBagItemConfigWithCategory(int category)
    {
        List<BagItemConfig> ret = new List<BagItemConfig>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // Matches the category exactly, in table order; the helpers below use it for
            // categories 102, 105, 106 and 107.
            if (bic.category == category)
            {
                ret.Add(bic);
            }
        }
        return ret;
    }

    /// <summary>
    /// The goods a city store of the given shop type sells.
    /// </summary>
    public List<BagItemConfig> GetBagItemsByShop(int shopType)
    {
        List<BagItemConfig> ret = new List<BagItemConfig>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // Items whose shopType matches, in table order.
            if (bic.shopType == shopType)
            {
                ret.Add(bic);
            }
        }
        return ret;
    }

    /// <summary>
    /// The item made of a dish: the one whose param is the dish id. 0 when none.
    /// </summary>
    public int GetBagItemIdByParam(int param)
    {
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // First item in table order whose param equals the value; 0 when none does.
            if (bic.param == param)
            {
                return bic.id;
            }
        }
        return 0;
    }

    //服装：effectParam1 部位，effectParam2 部位序号，effectParam3 性别
    public BagItemConfig GetDressItem(int gender, int bodyPartType, int index)
    {
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // Category 103 only. All three effect parameters must match: part, index within the
            // part, and gender.
            if (bic.category == 103 && bic.effectParam1 == bodyPartType && bic.effectParam2 == index && bic.effectParam3 == gender)
            {
                return bic;
            }
        }
        return null;
    }

    public List<BagItemConfig> GetAllDressConfig(int gender)
    {
        List<BagItemConfig> ret = new List<BagItemConfig>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            if (bic.category == 103 && bic.effectParam3 == gender)
            {
                ret.Add(bic);
            }
        }
        return ret;
    }

    //菜谱书：effectParam1 菜品
    public List<BagItemConfig> GetAllDishBookConfig()
    {
        return GetAllBagItemConfigWithCategory(102);
    }

    public List<BagItemConfig> GetAllDishBookConfig(int dishCategory)
    {
        List<BagItemConfig> ret = new List<BagItemConfig>();
        foreach (BagItemConfig bic in GetAllDishBookConfig())
        {
            // A book whose effectParam1 names no known dish is skipped.
            DishConfig dc = GetDishConfig(bic.effectParam1);
            if (dc != null && dc.category == dishCategory)
            {
                ret.Add(bic);
            }
        }
        return ret;
    }

    public BagItemConfig GetDishBookByDish(int dishId)
    {
        foreach (BagItemConfig bic in GetAllDishBookConfig())
        {
            // The first book in table order for the dish; GetDishBookId below turns no book into
            // 0.
            if (bic.effectParam1 == dishId)
            {
                return bic;
            }
        }
        return null;
    }

    public int GetDishBookId(int dishId)
    {
        BagItemConfig bic = GetDishBookByDish(dishId);
        return bic == null ? 0 : bic.id;
    }

    //食谱精选稿
    public List<BagItemConfig> GetAllDishProficencyBookConfig()
    {
        return GetAllBagItemConfigWithCategory(105);
    }

    //进货券：effectParam1 食材，effectParam2 数量
    public BagItemConfig GetIngredientTicket(int ingredientId)
    {
        // The ticket's effectParam2 (quantity) plays no part in the match; the first ticket for
        // the ingredient wins.
        foreach (BagItemConfig bic in GetAllBagItemConfigWithCategory(106))
        {
            if (bic.effectParam1 == ingredientId)
            {
                return bic;
            }
        }
        return null;
    }

    public BagItemConfig GetRandomIngredientTicket()
    {
        return GetRandom(GetAllBagItemConfigWithCategory(106));
    }

    public BagItemConfig GetRandomCard()
    {
        return GetRandom(GetAllBagItemConfigWithCategory(107));
    }

    public BagItemConfig GetRandomFood()
    {
        List<BagItemConfig> foods = new List<BagItemConfig>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // Both conditions must hold, so food items that are not regional are never drawn.
            if (bic.IsFood && bic.IsRegoinalFood())
            {
                foods.Add(bic);
            }
        }
        return GetRandom(foods);
    }

    /// <summary>
    /// The regional foods by region.
    /// </summary>
    public Dictionary<int, List<BagItemConfig>> GetRegionalFoodDic()
    {
        Dictionary<int, List<BagItemConfig>> ret = new Dictionary<int, List<BagItemConfig>>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            if (bic.IsFood && bic.IsRegoinalFood())
            {
                // Regions are keys in order of first appearance, and each list keeps table order.
                if (!ret.ContainsKey(bic.region))
                {
                    ret.Add(bic.region, new List<BagItemConfig>());
                }
                ret[bic.region].Add(bic);
            }
        }
        return ret;
    }

    /// <summary>
    /// Sets the percent bonus of a regional food (the player's favourite gets a bigger one).
    /// </summary>
    public void SetRegionalFoodEffect(int itemId, int percent)
    {
        BagItemConfig bic = GetBagItemConfig(itemId);
        if (bic != null)
        {
            // This writes into the shared config object, so every later reader of this item sees
            // the new percent. An unknown id is ignored.
            bic.effectParam1 = percent;
        }
    }

    /// <summary>
    /// A city that a regional food comes from.
    /// </summary>
    public int GetRandomTravelCity()
    {
        List<int> cities = new List<int>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // Deduplicated, so each city is equally likely however many foods it has; items with a
            // cityId of 0 or below are not cities.
            if (bic.IsFood && bic.cityId > 0 && !cities.Contains(bic.cityId))
            {
                cities.Add(bic.cityId);
            }
        }
        return GetRandom(cities);
    }

    public int GetRandomCityIdExcept(int cityId)
    {
        List<int> cities = new List<int>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // Returns 0 when the only city with foods is the excluded one, or when there is none
            // at all.
            if (bic.IsFood && bic.cityId > 0 && bic.cityId != cityId && !cities.Contains(bic.cityId))
            {
                cities.Add(bic.cityId);
            }
        }
        return GetRandom(cities);
    }

    public BagItemConfig GetRandomFoodForTravelCity(int cityId)
    {
        List<BagItemConfig> foods = new List<BagItemConfig>();
        foreach (BagItemConfig bic in conf.bagItems)
        {
            // Unlike GetRandomFood, this does not require IsRegoinalFood, only the city.
            if (bic.IsFood && bic.cityId == cityId)
            {
                foods.Add(bic);
            }
        }
        return GetRandom(foods);
    }

    public string GetCityName(int cityId)
    {
        // The text key is built from the id: city 12 reads key "city_12".
        return App.StringResCtrl.GetMutiText("city_" + cityId);
    }

    public List<mana2Item> GetAllIAPItems()
    {
        // The live list, in type order, so index + 1 equals each item's type.
        return iapItems;
    }

    #endregion

    #region tasks, unlocks, help

    public UnlockConfig GetFunctionUnlock(int functionId)
    {
        foreach (UnlockConfig uc in conf.unlocks)
        {
            // The first row in table order for the function; null means the table has no entry for
            // it.
            if (uc.functionId == functionId)
            {
                return uc;
            }
        }
        return null;
    }

    public List<UnlockConfig> GetAllUnlockInfo()
    {
        return conf.unlocks;
    }

    public List<WorldEventConfig> GetAllWorldEvents()
    {
        return conf.worldEvents;
    }

    public List<AchievementConfig> GetAllAchievement()
    {
        return conf.achievements;
    }

    public DailyTaskConfig GetDailyTask(int id)
    {
        foreach (DailyTaskConfig dtc in conf.dailyTasks)
        {
            if (dtc.id == id)
            {
                return dtc;
            }
        }
        return null;
    }

    public List<DailyTaskConfig> GetAllDailyTask()
    {
        return conf.dailyTasks;
    }

    public List<DailyTaskConfig> GetAvailableDailyTask()
    {
        List<DailyTaskConfig> ret = new List<DailyTaskConfig>();
        foreach (DailyTaskConfig dtc in conf.dailyTasks)
        {
            // IsAvailable is evaluated again on each call, so the result can differ from one call
            // to the next.
            if (dtc.IsAvailable())
            {
                ret.Add(dtc);
            }
        }
        return ret;
    }

    public MainTaskConfig GetMainTaskConfig(int id)
    {
        foreach (MainTaskConfig mtc in conf.mainTasks)
        {
            if (mtc.id == id)
            {
                return mtc;
            }
        }
        return null;
    }

    public List<MainTaskConfig> GetAllMainTasks()
    {
        return conf.mainTasks;
    }

    public List<GameConfig.FAQItem> GetAllFAQ()
    {
        return conf.faqs;
    }

    public GameConfig.FAQItem GetFAQDetail(int id)
    {
        foreach (GameConfig.FAQItem faq in conf.faqs)
        {
            if (faq.id == id)
            {
                return faq;
            }
        }
        return null;
    }

    public List<QueryConfig> GetAllQueryQuestions()
    {
        return conf.queyQuestions;
    }

    public ChatQuizConfig GetRandomChatQuiz()
    {
        // Draws from the whole quiz table; null when it is empty.
        return GetRandom(conf.chatQuestions);
    }

    public ChatQuizConfig GetRandomChatQuizByCategory(int category)
    {
        List<ChatQuizConfig> list = new List<ChatQuizConfig>();
        foreach (ChatQuizConfig cq in conf.chatQuestions)
        {
            // Only exact category matches are candidates; null when the category has none.
            if (cq.category == category)
            {
                list.Add(cq);
            }
        }
        return GetRandom(list);
    }

    public List<UIHelpConfig> GetUIHelpItems(int frameId, int frameTab)
    {
        List<UIHelpConfig> ret = new List<UIHelpConfig>();
        foreach (UIHelpConfig uh in conf.uiHelps)
        {
            // Both the frame and its tab must match; rows keep table order, and the list is empty
            // when nothing matches.
            if (uh.frameId == frameId && uh.frameTab == frameTab)
            {
                ret.Add(uh);
            }
        }
        return ret;
    }

    #endregion
}
