/*
 * Keeps the game's shop inventories: a list of shops keyed by building or by type, each holding
 * goods items, plus a separate ingredient price list. The building Init methods create a shop only
 * once, using a GetShop lookup. The Refresh methods then rebuild a shop's goods from GDHolder
 * configuration, rolling random picks, counts and prices. A refresh returns the cached goods if
 * MarkRefreshed stamped the shop on the current world day, or fewer than seven days ago for book
 * and dress shops, unless forced. Shop refreshes return null when no shop was created first.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Market
{
    /// <summary>
    /// Returns the ingredientGoods list object itself, so changes made through it reach the
    /// market's stock directly.
    /// </summary>
    public List<Market.goodsItem> IngredientGoodsItems
    {
        get { return ingredientGoods; }
    }

    /// <summary>
    /// Ingredient price list rebuilt by RefreshIngredientGoods; it is not part of any shop in
    /// shops.
    /// </summary>
    public List<Market.goodsItem> ingredientGoods = new List<Market.goodsItem>();
    /// <summary>
    /// All shops, found either by building (city, block and house ids) or by shopType through the
    /// two GetShop overloads.
    /// </summary>
    public List<Market.shopGoods> shops = new List<Market.shopGoods>();
    public List<Market.shopGoods> laborGoods = new List<Market.shopGoods>();

    /// <summary>
    /// Creates a building's shop stocked with one of each item listed for its shopType. Buildings
    /// with shopType 0 or below, or that already have a shop, are left alone, so repeat calls add
    /// nothing.
    /// </summary>
    public void InitShop(Sandbox.CityBuilding building)
    {
        if (building.shopType <= 0)
        {
            return;
        }
        if (GetShop(building) != null)
        {
            return;
        }

        shopGoods shop = new shopGoods();
        shop.shopCityID = building.cityID;
        shop.shopBlockID = building.blockID;
        shop.shopBuildingID = building.houseId;

        List<BagItemConfig> items = App.Game.GDHolder.GetBagItemsByShop(building.shopType);
        if (items != null && items.Count > 0)
        {
            foreach (BagItemConfig config in items)
            {
                goodsItem item = new goodsItem();
                item.category = config.category;
                item.type = config.id;
                item.costType1 = config.costType1;
                item.price1 = config.CostCount1;
                item.costType2 = config.costType2;
                item.price2 = config.CostCount2;
                // Initial stock is one of each; RefreshShop later sets counts of 1 to 9.
                item.count = 1;
                shop.goods.Add(item);
            }
        }
        shops.Add(shop);
    }

    /// <summary>
    /// Adds an empty shop for the building, whose listings are first filled by
    /// RefreshLaborShop(building); unlike InitShop it has no shopType check.
    /// </summary>
    public void InitLaborShop(Sandbox.CityBuilding building)
    {
        if (GetShop(building) != null)
        {
            return;
        }

        shopGoods shop = new shopGoods();
        shop.shopCityID = building.cityID;
        shop.shopBlockID = building.blockID;
        shop.shopBuildingID = building.houseId;
        shops.Add(shop);
    }

    /// <summary>
    /// Creates a market-wide shop keyed only by type, leaving the city, block and building ids at
    /// 0. It does not look for an existing shop of that type, and GetShop(int) returns the first
    /// match in list order.
    /// </summary>
    public void InitShopWithType(int type)
    {
        shopGoods shop = new shopGoods();
        shop.shopType = type;

        if (type == ShopType.bookStore)
        {
            List<BagItemConfig> books = App.Game.GDHolder.GetAllDishBookConfig();
            if (books != null && books.Count > 0)
            {
                // Unity's integer Random.Range excludes the upper bound, so 3 to 6 draws are made;
                // draws are independent and can repeat a book.
                int picks = Random.Range(3, 7);
                for (int i = 0; i < picks; i++)
                {
                    BagItemConfig config = books[Random.Range(0, books.Count)];
                    if (config == null)
                    {
                        continue;
                    }
                    goodsItem item = new goodsItem();
                    item.category = config.category;
                    item.type = config.id;
                    // Only books whose dish is open are stocked. A draw on a closed dish is used
                    // up without a replacement, so the shop can end with fewer books than draws.
                    if (App.Game.GDHolder.GetDishConfig(config.effectParam1).bOpen)
                    {
                        item.costType1 = config.costType1;
                        item.price1 = config.CostCount1;
                        item.costType2 = config.costType2;
                        item.price2 = config.CostCount2;
                        item.count = 1;
                        shop.goods.Add(item);
                    }
                }
            }
        }
        else if (type == ShopType.grocery)
        {
            // The grocery and ingredient shop types read fixed shop ids here instead of a
            // building's shopType.
            List<BagItemConfig> items = App.Game.GDHolder.GetBagItemsByShop(41010);
            if (items != null && items.Count > 0)
            {
                foreach (BagItemConfig config in items)
                {
                    goodsItem item = new goodsItem();
                    item.category = config.category;
                    item.type = config.id;
                    item.costType1 = config.costType1;
                    item.price1 = config.CostCount1;
                    item.costType2 = config.costType2;
                    item.price2 = config.CostCount2;
                    item.count = 1;
                    shop.goods.Add(item);
                }
            }
        }
        else if (type == ShopType.ingredientShop)
        {
            List<BagItemConfig> items = App.Game.GDHolder.GetBagItemsByShop(41009);
            if (items != null && items.Count > 0)
            {
                foreach (BagItemConfig config in items)
                {
                    goodsItem item = new goodsItem();
                    item.category = config.category;
                    item.type = config.id;
                    item.costType1 = config.costType1;
                    item.price1 = config.CostCount1;
                    item.costType2 = config.costType2;
                    item.price2 = config.CostCount2;
                    item.count = 1;
                    shop.goods.Add(item);
                }
            }
        }
        // The shop is added even when no config list came back, giving an empty shop of that type.
        shops.Add(shop);
    }

    /// <summary>
    /// Returns the first shop whose shopType matches, or null; shops created from a building keep
    /// the default shopType of 0.
    /// </summary>
    public shopGoods GetShop(int type)
    {
        foreach (shopGoods shop in shops)
        {
            if (shop.shopType == type)
            {
                return shop;
            }
        }
        return null;
    }

    /// <summary>
    /// Building version of the book store setup: the same 3 to 6 random open-dish picks as
    /// InitShopWithType, but skipped if the building already has a shop.
    /// </summary>
    public void InitBookShop(Sandbox.CityBuilding building)
    {
        if (GetShop(building) != null)
        {
            return;
        }

        shopGoods shop = new shopGoods();
        shop.shopCityID = building.cityID;
        shop.shopBlockID = building.blockID;
        shop.shopBuildingID = building.houseId;

        List<BagItemConfig> books = App.Game.GDHolder.GetAllDishBookConfig();
        if (books != null && books.Count > 0)
        {
            int picks = Random.Range(3, 7);
            for (int i = 0; i < picks; i++)
            {
                BagItemConfig config = books[Random.Range(0, books.Count)];
                if (config == null)
                {
                    continue;
                }
                goodsItem item = new goodsItem();
                item.category = config.category;
                item.type = config.id;
                if (App.Game.GDHolder.GetDishConfig(config.effectParam1).bOpen)
                {
                    item.costType1 = config.costType1;
                    item.price1 = config.CostCount1;
                    item.costType2 = config.costType2;
                    item.price2 = config.CostCount2;
                    item.count = 1;
                    shop.goods.Add(item);
                }
            }
        }
        shops.Add(shop);
    }

    /// <summary>
    /// A shop belongs to a building when all three ids match; the building object itself is not
    /// stored.
    /// </summary>
    public shopGoods GetShop(Sandbox.CityBuilding building)
    {
        foreach (shopGoods shop in shops)
        {
            if (shop.shopCityID == building.cityID && shop.shopBlockID == building.blockID && shop.shopBuildingID == building.houseId)
            {
                return shop;
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds a building shop's stock at most once per world day and returns the shop's own goods
    /// list, not a copy.
    /// </summary>
    public List<goodsItem> RefreshShop(Sandbox.CityBuilding building)
    {
        shopGoods shop = GetShop(building);
        if (shop == null)
        {
            return null;
        }
        // All three date parts must equal the stamp from MarkRefreshed, so any change of day,
        // month or year triggers a rebuild.
        if (shop.yearLatestRefresh == App.Game.World.Year && shop.monthLatestRefresh == App.Game.World.Month && shop.dayLatestRefresh == App.Game.World.Day)
        {
            return shop.goods;
        }

        shop.goods.Clear();
        List<BagItemConfig> items = App.Game.GDHolder.GetBagItemsByShop(building.shopType);
        if (items != null && items.Count > 0)
        {
            foreach (BagItemConfig config in items)
            {
                goodsItem item = new goodsItem();
                item.category = config.category;
                item.type = config.id;
                item.costType1 = config.costType1;
                item.price1 = config.CostCount1;
                item.costType2 = config.costType2;
                item.price2 = config.CostCount2;
                // Each item gets 1 to 9 units, since the upper bound of 10 is excluded.
                item.count = Random.Range(1, 10);
                shop.goods.Add(item);
            }
        }
        MarkRefreshed(shop);
        return shop.goods;
    }

    /// <summary>
    /// Replaces a building labor shop's listings with 1 to 3 newly created temporary characters,
    /// once per world day unless bForceRefresh is set.
    /// </summary>
    public List<goodsItem> RefreshLaborShop(Sandbox.CityBuilding building, bool bForceRefresh = false)
    {
        shopGoods shop = GetShop(building);
        if (shop == null)
        {
            return null;
        }
        if (!bForceRefresh && shop.yearLatestRefresh == App.Game.World.Year && shop.monthLatestRefresh == App.Game.World.Month && shop.dayLatestRefresh == App.Game.World.Day)
        {
            return shop.goods;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // For these listings item.type holds a character id. The old characters are removed here,
        // and this must happen before goods.Clear discards those ids.
        foreach (goodsItem item in shop.goods)
        {
            App.Game.World.RemoveTempCharacter(item.type);
        }

        int laborCount = Random.Range(1, 4);
        shop.goods.Clear();
        for (int i = 0; i < laborCount; i++)
        {
            goodsItem item = new goodsItem();
            item.category = 99;
            // Each character is created for tempLaborWorkingDays, the same day count used in its
            // price.
            Sandbox.Character character = App.Game.World.CreateTempCharacter(GameConfig.tempLaborWorkingDays);
            item.type = character.characterID;
            int salary = user.CalcSalaryWhenEmploy(character.characterID);
            item.costType1 = 1;
            // The monthly salary is prorated to the working days and floored. With a salary of
            // 3000, 30 days per month and 7 working days, the price is 3000 / 30 * 7 = 700. The 1f
            // factor keeps the division in floating point, so small salaries are not cut to 0
            // before the multiply.
            item.price1 = Mathf.FloorToInt(1f * salary / GameConfig.maxDaysPerMonth * GameConfig.tempLaborWorkingDays);
            item.count = 1;
            shop.goods.Add(item);
        }
        MarkRefreshed(shop);
        return shop.goods;
    }

    /// <summary>
    /// Builds a one-off list that is not stored in any shop. The table is indexed by season, a
    /// random group and a slot; people the player already employs are dropped, so the result has 0
    /// to 3 items.
    /// </summary>
    public List<goodsItem> GetCurrentHeadHunt()
    {
        int[,,] candidates = new int[,,]
        {
            { { 11058, 11033, 11030 }, { 11033, 11010, 11034 }, { 11010, 11033, 11040 } },
            { { 11039, 11033, 11030 }, { 11033, 11010, 11034 }, { 11010, 11033, 11040 } },
            { { 11058, 11033, 11030 }, { 11033, 11010, 11005 }, { 11010, 11033, 11040 } },
            { { 11039, 11033, 11030 }, { 11033, 11010, 11005 }, { 11010, 11033, 11040 } }
        };
        // After subtracting 1 the value must be 0 to 3 to index the four season rows, so
        // GetCurrentSeason has to return 1 to 4.
        int season = App.Game.World.GetCurrentSeason() - 1;
        int group = Random.Range(0, 3);
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        List<goodsItem> result = new List<goodsItem>();

        for (int i = 0; i < 3; i++)
        {
            int peopleId = candidates[season, group, i];
            goodsItem item = new goodsItem();
            item.category = 99;
            PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(peopleId);
            if (!user.IsPlayerEmployee(people.id))
            {
                item.type = people.id;
                int salary = people.baseSalary;
                item.costType1 = 1;
                // Uses the same prorated formula as the labor shop, but from the config's
                // baseSalary instead of CalcSalaryWhenEmploy.
                item.price1 = Mathf.FloorToInt(1f * salary / GameConfig.maxDaysPerMonth * GameConfig.tempLaborWorkingDays);
                item.count = 1;
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Market-wide labor shop found by type: draws random employee configs until 1 to 3 distinct
    /// people the player does not employ are listed.
    /// </summary>
    public List<goodsItem> RefreshLaborShop(bool bForceRefresh = false)
    {
        shopGoods shop = GetShop(ShopType.laborMarket);
        if (shop == null)
        {
            return null;
        }
        if (!bForceRefresh && shop.yearLatestRefresh == App.Game.World.Year && shop.monthLatestRefresh == App.Game.World.Month && shop.dayLatestRefresh == App.Game.World.Day)
        {
            return shop.goods;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Old listings are passed to RemoveTempCharacter before the list is cleared, as in the
        // building version.
        foreach (goodsItem item in shop.goods)
        {
            App.Game.World.RemoveTempCharacter(item.type);
        }

        int wanted = Random.Range(1, 4);
        shop.goods.Clear();
        int added = 0;
        int failures = 0;
        // Each rejected draw (already employed or already listed) counts as a failure. The loop
        // stops after 1000 failures even if some people were added, which bounds it when few
        // eligible configs exist.
        while (added < wanted && failures < 1000)
        {
            goodsItem item = new goodsItem();
            item.category = 99;
            PeopleConfig people = App.Game.GDHolder.GetRandomEmployeeConfig();
            if (user.IsPlayerEmployee(people.id))
            {
                failures++;
                continue;
            }

            bool alreadyListed = false;
            foreach (goodsItem listed in shop.goods)
            {
                if (listed.type == people.id)
                {
                    alreadyListed = true;
                    break;
                }
            }
            if (alreadyListed)
            {
                failures++;
                continue;
            }

            item.type = people.id;
            int salary = people.baseSalary;
            item.costType1 = 1;
            item.price1 = Mathf.FloorToInt(1f * salary / GameConfig.maxDaysPerMonth * GameConfig.tempLaborWorkingDays);
            item.count = 1;
            shop.goods.Add(item);
            added++;
        }

        // The dialog appears only when the cap was reached and nothing was listed; a partial list
        // is kept silently, and the shop is stamped as refreshed either way.
        if (failures >= 1000 && shop.goods.Count == 0)
        {
            UIUtil.ShowCommonDialog("无法找到合适的员工！", (CommonDlg.ProcessConfirm)null);
        }
        MarkRefreshed(shop);
        return shop.goods;
    }

    /// <summary>
    /// Rebuilds the ingredient price list. Available ingredients get 999 units and may get a price
    /// swing; every other open ingredient is then listed at count 0. Only kinds 1 to 3 that have a
    /// level-1 config are included.
    /// </summary>
    public void RefreshIngredientGoods(int season)
    {
        ingredientGoods.Clear();
        // Caps for this refresh are 0 to 2 price rises and 0 to 2 drops, so some refreshes have no
        // swings at all.
        int maxRises = Random.Range(0, 3);
        int maxDrops = Random.Range(0, 3);
        int rises = 0;
        int drops = 0;

        foreach (int ingredientId in App.Game.World.currentWorldEffect.availableIngredients)
        {
            IngredientConfig config = App.Game.GDHolder.GetIngredientConfig(ingredientId);
            if (!config.bOpen)
            {
                continue;
            }
            if (config.kind != 1 && config.kind != 2 && config.kind != 3)
            {
                continue;
            }

            ObjectLevelConfig levelConfig = App.Game.GDHolder.GetObjectLevelConfig(config.id, 1);
            if (levelConfig == null)
            {
                Logger.LogError("无法找到等级信息  " + config.name + ", " + config.id + ", lv:" + 1);
                // A missing level config logs an error and ends the whole refresh, leaving only
                // the items added so far.
                return;
            }

            goodsItem item = new goodsItem();
            item.category = 0;
            item.type = config.id;
            item.priceModifier = 0f;
            // A roll of 0 to 19 (20 values) asks for a rise and 81 to 99 (19 values) asks for a
            // drop, each only while under its cap; other rolls keep the base price. A low roll
            // with the rise cap reached does not fall through to a drop. Ingredients with
            // basePrice 1 or less never swing.
            int roll = Random.Range(0, 100);
            if (levelConfig.basePrice > 1)
            {
                if (roll < 20)
                {
                    if (rises < maxRises)
                    {
                        // The +0.5 and -0.5 values only feed GetRealPrice; price1 itself stays at
                        // basePrice.
                        item.priceModifier = 0.5f;
                        rises++;
                        Logger.LogYellow(config.name + " 价格上涨");
                    }
                }
                else if (roll > 80 && drops < maxDrops)
                {
                    item.priceModifier = -0.5f;
                    drops++;
                    Logger.LogYellow(config.name + " 价格下降");
                }
            }
            item.count = 999;
            item.level = 1;
            item.costType1 = 1;
            item.price1 = levelConfig.basePrice;
            ingredientGoods.Add(item);
        }

        // The second pass lists open ingredients outside the available set so they still appear,
        // with count 0 and no price swing.
        foreach (int ingredientId in App.Game.GDHolder.GetAllIngredientConfDic().Keys)
        {
            if (App.Game.World.currentWorldEffect.availableIngredients.Contains(ingredientId))
            {
                continue;
            }
            IngredientConfig config = App.Game.GDHolder.GetIngredientConfig(ingredientId);
            if (!config.bOpen)
            {
                continue;
            }
            if (config.kind != 1 && config.kind != 2 && config.kind != 3)
            {
                continue;
            }

            ObjectLevelConfig levelConfig = App.Game.GDHolder.GetObjectLevelConfig(config.id, 1);
            if (levelConfig == null)
            {
                Logger.LogError("无法找到等级信息  " + config.name + ", " + config.id + ", lv:" + 1);
                return;
            }

            goodsItem item = new goodsItem();
            item.category = 0;
            item.type = config.id;
            item.count = 0;
            item.level = 1;
            item.costType1 = 1;
            item.price1 = levelConfig.basePrice;
            ingredientGoods.Add(item);
        }
    }

    /// <summary>
    /// Matches both the ingredient id and the level; every item built by RefreshIngredientGoods has
    /// level 1, so other levels return null.
    /// </summary>
    public goodsItem GetIngredientItem(int id, int level)
    {
        foreach (goodsItem item in ingredientGoods)
        {
            if (item.type == id && item.level == level)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds a building's book shop at most once every 7 days, measured by DaysOf2Dates against
    /// the stamp, unless forced. It stocks 2 or 3 recipe books for unlearned dishes, then possibly
    /// some proficiency books.
    /// </summary>
    public List<goodsItem> RefreshBookShop(Sandbox.CityBuilding building, bool bForceRefresh = false)
    {
        shopGoods shop = GetShop(building);
        if (shop == null)
        {
            return null;
        }
        if (!bForceRefresh)
        {
            Sandbox.Date today = new Sandbox.Date(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day);
            Sandbox.Date lastRefresh = new Sandbox.Date(shop.yearLatestRefresh, shop.monthLatestRefresh, shop.dayLatestRefresh);
            if (Sandbox.Date.DaysOf2Dates(today, lastRefresh) < 7)
            {
                return shop.goods;
            }
        }

        shop.goods.Clear();
        List<BagItemConfig> allBooks = App.Game.GDHolder.GetAllDishBookConfig();
        List<BagItemConfig> candidates = new List<BagItemConfig>();
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The shop in focus decides which dish books are favoured below.
        PBViewShop currentShop = FindCurrentShop(user);

        foreach (BagItemConfig book in allBooks)
        {
            if (user.IsDishLearned(book.effectParam1))
            {
                continue;
            }
            DishConfig dish = App.Game.GDHolder.GetDishConfig(book.effectParam1);
            if (dish == null)
            {
                continue;
            }
            if (currentShop != null)
            {
                if (dish.shopID == currentShop.type)
                {
                    // Books for the focused shop's type pass Dice with 100 - rareness * 18, so
                    // rareness 2 gives 64 and rareness 5 gives 10. Other books use 10, and 50 is
                    // used when no shop is in focus.
                    if (Sandbox.World.Dice(100 - dish.rareness * 18))
                    {
                        candidates.Add(book);
                    }
                }
                else if (Sandbox.World.Dice(10))
                {
                    candidates.Add(book);
                }
            }
            else if (Sandbox.World.Dice(50))
            {
                candidates.Add(book);
            }
        }

        bool isGuide = false;
        // During this newbie guide step the candidates become three fixed books, the wanted count
        // is forced to 3, and one of them is made free.
        if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52040)
        {
            candidates.Clear();
            candidates.Add(App.Game.GDHolder.GetBagItemConfig(112002));
            candidates.Add(App.Game.GDHolder.GetBagItemConfig(112003));
            candidates.Add(App.Game.GDHolder.GetBagItemConfig(112032));
            isGuide = true;
        }

        if (candidates.Count > 0)
        {
            int wanted = Random.Range(2, 4);
            // Too few candidates are padded with random books from the full list, which may
            // already be learned or repeat a candidate. The guide skips padding, and padding is
            // only reached when at least one candidate exists.
            if (candidates.Count < wanted && !isGuide)
            {
                int missing = wanted - candidates.Count;
                for (int i = 0; i < missing; i++)
                {
                    candidates.Add(allBooks[Random.Range(0, allBooks.Count)]);
                }
            }
            if (isGuide)
            {
                wanted = 3;
            }

            // Loops until enough distinct open books are listed or the candidates run out; each
            // pick is taken out of the candidates.
            while (shop.goods.Count < wanted && candidates.Count > 0)
            {
                int index = Random.Range(0, candidates.Count);
                BagItemConfig book = candidates[index];
                candidates.RemoveAt(index);
                // Null entries and books already listed are removed without being stocked, so the
                // loop still ends when the candidates run out.
                if (book == null || ContainsGoods(shop, book.id))
                {
                    continue;
                }
                goodsItem item = new goodsItem();
                item.category = book.category;
                item.type = book.id;
                DishConfig dish = App.Game.GDHolder.GetDishConfig(book.effectParam1);
                if (dish.bOpen)
                {
                    item.costType1 = 1;
                    // Priced in cost type 1 at rareness * 200 instead of the config's first price;
                    // rareness 3 costs 600.
                    item.price1 = dish.rareness * 200;
                    item.costType2 = book.costType2;
                    if (book.id == 112002 && isGuide)
                    {
                        item.price1 = 0;
                    }
                    item.price2 = book.CostCount2;
                    item.count = 1;
                    shop.goods.Add(item);
                }
            }
        }

        // Proficiency books, 1 or 2 of them, are drawn independently with no duplicate check, each
        // with 99 units and category 105.
        if (Sandbox.World.Dice(50))
        {
            allBooks = App.Game.GDHolder.GetAllDishProficencyBookConfig();
            int picks = Random.Range(1, 3);
            for (int i = 0; i < picks; i++)
            {
                BagItemConfig book = allBooks[Random.Range(0, allBooks.Count)];
                goodsItem item = new goodsItem();
                item.category = 105;
                item.type = book.id;
                item.costType1 = book.costType1;
                item.price1 = book.CostCount1;
                item.costType2 = book.costType2;
                item.price2 = book.CostCount2;
                item.count = 99;
                shop.goods.Add(item);
            }
        }
        MarkRefreshed(shop);
        return shop.goods;
    }

    /// <summary>
    /// Type-keyed book store, also rebuilt at most every 7 days. A candidate must be unlearned and
    /// have param above 0. It must also belong to a cafe the player owns whose level is at least
    /// the book's region, and then pass Dice(50).
    /// </summary>
    public List<goodsItem> RefreshBookShop(bool bForceRefresh = false)
    {
        shopGoods shop = GetShop(ShopType.bookStore);
        if (shop == null)
        {
            return null;
        }
        if (!bForceRefresh)
        {
            Sandbox.Date today = new Sandbox.Date(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day);
            Sandbox.Date lastRefresh = new Sandbox.Date(shop.yearLatestRefresh, shop.monthLatestRefresh, shop.dayLatestRefresh);
            if (Sandbox.Date.DaysOf2Dates(today, lastRefresh) < 7)
            {
                return shop.goods;
            }
        }

        shop.goods.Clear();
        List<BagItemConfig> allBooks = App.Game.GDHolder.GetAllDishBookConfig();
        List<BagItemConfig> candidates = new List<BagItemConfig>();
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        FindCurrentShop(user);

        foreach (BagItemConfig book in allBooks)
        {
            if (user.IsDishLearned(book.effectParam1) || book.param <= 0)
            {
                continue;
            }
            DishConfig dish = App.Game.GDHolder.GetDishConfig(book.effectParam1);
            if (dish != null && user.HasCertainCafe(dish.shopID))
            {
                PBViewShop cafe = user.GetCafe(dish.shopID);
                if (cafe != null && cafe.level >= book.region && Sandbox.World.Dice(50))
                {
                    candidates.Add(book);
                }
            }
        }

        if (candidates.Count > 0)
        {
            // Only 0 or 1 recipe book is wanted; when 0 is drawn the loop below lists none.
            int wanted = Random.Range(0, 2);
            if (candidates.Count < wanted)
            {
                int missing = wanted - candidates.Count;
                for (int i = 0; i < missing; i++)
                {
                    candidates.Add(allBooks[Random.Range(0, allBooks.Count)]);
                }
            }

            while (shop.goods.Count < wanted && candidates.Count > 0)
            {
                int index = Random.Range(0, candidates.Count);
                BagItemConfig book = candidates[index];
                candidates.RemoveAt(index);
                if (book == null || ContainsGoods(shop, book.id))
                {
                    continue;
                }
                goodsItem item = new goodsItem();
                item.category = book.category;
                item.type = book.id;
                DishConfig dish = App.Game.GDHolder.GetDishConfig(book.effectParam1);
                if (dish.bOpen)
                {
                    item.costType1 = 1;
                    // Priced at rareness * 300 in cost type 1, so rareness 2 costs 600, against
                    // 400 in the building shop.
                    item.price1 = dish.rareness * 300;
                    item.costType2 = book.costType2;
                    item.price2 = book.CostCount2;
                    item.count = 1;
                    shop.goods.Add(item);
                }
            }
        }

        if (Sandbox.World.Dice(100))
        {
            allBooks = App.Game.GDHolder.GetAllDishProficencyBookConfig();
            // 3 or 4 proficiency books are drawn independently, so repeats are possible.
            int picks = Random.Range(3, 5);
            for (int i = 0; i < picks; i++)
            {
                BagItemConfig book = allBooks[Random.Range(0, allBooks.Count)];
                goodsItem item = new goodsItem();
                item.category = 105;
                item.type = book.id;
                item.costType1 = book.costType1;
                item.price1 = book.CostCount1;
                item.costType2 = book.costType2;
                item.price2 = book.CostCount2;
                item.count = 99;
                shop.goods.Add(item);
            }
        }
        MarkRefreshed(shop);
        return shop.goods;
    }

    /// <summary>
    /// Rebuilds the grocery-type shop at most every 7 days: 2 or 3 random dresses, then items of
    /// categories 104, 106 and 107 with 99 units each.
    /// </summary>
    public List<goodsItem> RefreshDressShop(bool bForceRefresh = false)
    {
        shopGoods shop = GetShop(ShopType.grocery);
        if (shop == null)
        {
            return null;
        }
        if (!bForceRefresh)
        {
            Sandbox.Date today = new Sandbox.Date(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day);
            Sandbox.Date lastRefresh = new Sandbox.Date(shop.yearLatestRefresh, shop.monthLatestRefresh, shop.dayLatestRefresh);
            if (Sandbox.Date.DaysOf2Dates(today, lastRefresh) < 7)
            {
                return shop.goods;
            }
        }

        shop.goods.Clear();
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // This must run right after Clear, because AddRandomDresses compares shop.goods.Count with
        // its target and any items already present would reduce the number of dresses.
        AddRandomDresses(shop, user);

        List<BagItemConfig> configs = App.Game.GDHolder.GetAllBagItemConfigWithCategory(104);
        foreach (BagItemConfig config in configs)
        {
            shop.goods.Add(CreateGoodsItem(config, 99));
        }

        configs = App.Game.GDHolder.GetAllBagItemConfigWithCategory(106);
        foreach (BagItemConfig config in configs)
        {
            // Category 106 items are added only when the Dice call fails, so this part varies
            // between refreshes.
            if (!Sandbox.World.Dice(60))
            {
                shop.goods.Add(CreateGoodsItem(config, 99));
            }
        }

        configs = App.Game.GDHolder.GetAllBagItemConfigWithCategory(107);
        foreach (BagItemConfig config in configs)
        {
            // Two specific category 107 ids are never stocked here.
            if (config.id != 117002 && config.id != 117003)
            {
                shop.goods.Add(CreateGoodsItem(config, 99));
            }
        }
        MarkRefreshed(shop);
        return shop.goods;
    }

    /// <summary>
    /// Building version: the same weekly check and random dresses, then every category 104 item at
    /// a single unit instead of 99.
    /// </summary>
    public List<goodsItem> RefreshDressShop(Sandbox.CityBuilding building, bool bForceRefresh = false)
    {
        shopGoods shop = GetShop(building);
        if (shop == null)
        {
            return null;
        }
        if (!bForceRefresh)
        {
            Sandbox.Date today = new Sandbox.Date(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day);
            Sandbox.Date lastRefresh = new Sandbox.Date(shop.yearLatestRefresh, shop.monthLatestRefresh, shop.dayLatestRefresh);
            if (Sandbox.Date.DaysOf2Dates(today, lastRefresh) < 7)
            {
                return shop.goods;
            }
        }

        shop.goods.Clear();
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        AddRandomDresses(shop, user);

        List<BagItemConfig> configs = App.Game.GDHolder.GetAllBagItemConfigWithCategory(104);
        foreach (BagItemConfig config in configs)
        {
            shop.goods.Add(CreateGoodsItem(config, 1));
        }
        MarkRefreshed(shop);
        return shop.goods;
    }

    /// <summary>
    /// If the building has no shop, GetShop returns null and List.Remove finds no such entry, so
    /// nothing changes.
    /// </summary>
    public void RemoveShop(Sandbox.CityBuilding building)
    {
        shops.Remove(GetShop(building));
    }

    /// <summary>
    /// Resolves the player's shop in focus: the build state's current shop while building,
    /// otherwise the shop on the block shown in CityBlockFrame. It falls back to a block-1 shop and
    /// returns null when neither screen applies.
    /// </summary>
    private PBViewShop FindCurrentShop(DataSysUser user)
    {
        BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
        PBViewShop currentShop = null;
        if (buildState != null)
        {
            currentShop = buildState.currentShop;
        }
        else if (CityBlockFrame.blockToShowDetail != null)
        {
            PBViewShop firstBlockShop = null;
            foreach (PBViewShop ownShop in user.viewUser.myCompany.allShops)
            {
                // If no block matches, the loop visits every shop and the last block-1 shop seen
                // becomes the fallback.
                if (ownShop.blockID == 1)
                {
                    firstBlockShop = ownShop;
                }
                if (ownShop.blockID == CityBlockFrame.blockToShowDetail.blockID)
                {
                    currentShop = ownShop;
                    break;
                }
            }
            if (currentShop == null)
            {
                currentShop = firstBlockShop;
            }
        }
        return currentShop;
    }

    /// <summary>
    /// Adds 2 or 3 distinct dresses for the player's gender at one unit each. The target is
    /// compared with the whole goods count, and null or duplicate draws are simply drawn again.
    /// </summary>
    private void AddRandomDresses(shopGoods shop, DataSysUser user)
    {
        List<BagItemConfig> dresses = App.Game.GDHolder.GetAllDressConfig(user.viewUser.myRole.gender);
        if (dresses == null || dresses.Count <= 0)
        {
            return;
        }
        int wanted = Random.Range(2, 4);
        while (shop.goods.Count < wanted)
        {
            BagItemConfig dress = dresses[Random.Range(0, dresses.Count)];
            if (dress == null || ContainsGoods(shop, dress.id))
            {
                continue;
            }
            shop.goods.Add(CreateGoodsItem(dress, 1));
        }
    }

    /// <summary>
    /// Linear search by item id over one shop's goods, used to keep recipe books and dresses
    /// distinct.
    /// </summary>
    private static bool ContainsGoods(shopGoods shop, int type)
    {
        foreach (goodsItem item in shop.goods)
        {
            if (item.type == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the config's category, id and both price pairs into a new item with the given count.
    /// </summary>
    private static goodsItem CreateGoodsItem(BagItemConfig config, int count)
    {
        goodsItem item = new goodsItem();
        item.category = config.category;
        item.type = config.id;
        item.costType1 = config.costType1;
        item.price1 = config.CostCount1;
        item.costType2 = config.costType2;
        item.price2 = config.CostCount2;
        item.count = count;
        return item;
    }

    /// <summary>
    /// Stamps the current world date on the shop; daily refreshes compare it field by field, and
    /// weekly ones pass it to DaysOf2Dates.
    /// </summary>
    private static void MarkRefreshed(shopGoods shop)
    {
        shop.yearLatestRefresh = App.Game.World.Year;
        shop.monthLatestRefresh = App.Game.World.Month;
        shop.dayLatestRefresh = App.Game.World.Day;
    }

    /// <summary>
    /// One listing: category and type identify the item, and for category 99 listings type is a
    /// character or people id. count is the stock, and costType1 with price1 is the main price.
    /// </summary>
    [System.Serializable]
    public class goodsItem
    {
        public int category;
        public int type;
        public int count;
        /// <summary>
        /// Only RefreshIngredientGoods sets this, always to 1.
        /// </summary>
        public int level;
        public int costType1;
        public int price1;
        public int costType2;
        public int price2;
        /// <summary>
        /// Only RefreshIngredientGoods sets this; 0 means the base price.
        /// </summary>
        public float priceModifier;

        public bool IsIngredients()
        {
            return category == 0;
        }

        /// <summary>
        /// Applies the modifier with truncation toward zero. A price1 of 100 gives 150 at +0.5 and
        /// 50 at -0.5, while a price1 of 3 gives 3 + 1 = 4 and 3 - 1 = 2.
        /// </summary>
        public int GetRealPrice()
        {
            if (Mathf.Abs(priceModifier) > 0f)
            {
                return price1 + (int)(price1 * priceModifier);
            }
            return price1;
        }
    }

    /// <summary>
    /// Shop type ids used with GetShop(int) and InitShopWithType; min and max bound the range 0 to
    /// 4, and ingredientShop shares 0 with min.
    /// </summary>
    public class ShopType
    {
        public static int min = 0;
        public static int ingredientShop = 0;
        public static int laborMarket = 1;
        public static int bookStore = 2;
        public static int grocery = 3;
        public static int bank = 4;
        public static int max = 4;
    }

    /// <summary>
    /// A shop is keyed either by the building ids (building Init methods) or by shopType
    /// (InitShopWithType); the other key stays at its default.
    /// </summary>
    [System.Serializable]
    public class shopGoods
    {
        public int shopCityID;
        public int shopBlockID;
        public int shopBuildingID;
        public int shopType;
        /// <summary>
        /// Date of the last refresh, written by MarkRefreshed; these fields start at 0 before the
        /// first refresh.
        /// </summary>
        public int yearLatestRefresh;
        public int monthLatestRefresh;
        public int dayLatestRefresh;
        public List<Market.goodsItem> goods = new List<Market.goodsItem>();
    }
}
