using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sandbox
{
    /// <summary>
    /// The simulated world: the calendar, the weather, the world effects and queued world events,
    /// the market, the city with its blocks and buildings, every character and the relations
    /// between them. Create builds a new one; TimeElipse moves it on by one day. The whole object
    /// is what SaveLoadMgr.SaveWorld writes.
    /// A month has GameConfig.maxDaysPerMonth days and a year 12 months, as Date.DaysOf2Dates
    /// counts them. Day 1 of month 1 of year 1 is a Monday; WeekDay 0 is Sunday and 6 Saturday.
    /// Seasons are 1 to 4, three months each, starting in month 1.
    /// </summary>
    [Serializable]
    public class World
    {
        /// <summary>
        /// The world last created or loaded.
        /// </summary>
        public static World instance;

        public int Year = 1;
        public int Month = 1;
        public int Day = 1;

        /// <summary>
        /// The day before the current one, that is the day TimeElipse last closed.
        /// </summary>
        public int lastDate_year = 1;
        public int lastDate_month = 1;
        public int lastDate_day = 1;

        public int NextDayYear = 1;
        public int NextDayMonth = 1;
        public int NextDay = 2;

        public int WeekDay = 1;
        public int WeekDayOfNext = 2;

        /// <summary>
        /// 0 clear, 1 rain, 2 snow, 3 petals (weatherController.SetWeather).
        /// </summary>
        public int currentWeatherType;

        public WorldEffect currentWorldEffect = new WorldEffect();
        public List<WorldEventConfig> currentWorldEvents = new List<WorldEventConfig>();
        public Market MarketPlace = new Market();

        public List<City> cities = new List<City>();
        public Dictionary<int, Character> characters = new Dictionary<int, Character>();
        public List<Relation> charRelations = new List<Relation>();
        public List<InteractCmd> allInteractCmdList = new List<InteractCmd>();
        /// <summary>
        /// The rival cafes of the monthly star ranking: one per shop config the player cannot use.
        /// </summary>
        public List<PBViewShop> npcCafeList = new List<PBViewShop>();

        [NonSerialized]
        public RandomND randomND = new RandomND();

        /// <summary>
        /// Last id handed out by GenCharacterID. 0 is no one (a spouse, mother or father of 0 is
        /// none), so the first id handed out is 1.
        /// </summary>
        short lastCharacterID = 0;

        /// <summary>
        /// The id of the player's own character in the city.
        /// </summary>
        public int playerCharacterID;

        public static int blockCount = 6;
        public static int blockWidth = 6;
        public static int blockHeight = 5;
        public static int blockRoadRow = 2;

        /// <summary>
        /// The buildings of every block, in index order. Index 0 is the cafe lot kept for the
        /// player's shops: the player's first shop is in block 1 and every further shop takes the
        /// next block (DataSysUser.CreateNewShop), so the lot is the player's in block 1 and to
        /// let elsewhere. The second villa is for sale.
        /// </summary>
        static int[] blockBuildingTypes = new int[]
        {
            CityBuildingType.cafe1,
            CityBuildingType.ingredientShop,
            CityBuildingType.itemShop,
            CityBuildingType.library,
            CityBuildingType.mall,
            CityBuildingType.police,
            CityBuildingType.hospital,
            CityBuildingType.giantShop,
            CityBuildingType.plaza,
            CityBuildingType.cafe1,
            CityBuildingType.cafe2,
            CityBuildingType.cafe3,
            CityBuildingType.villa,
            CityBuildingType.villa,
            CityBuildingType.apartment,
            CityBuildingType.apartment,
            CityBuildingType.apartment,
            CityBuildingType.flower,
            CityBuildingType.woods,
            CityBuildingType.fountain,
        };

        /// <summary>
        /// Names used for a building type the building-name table has no row for, indexed by
        /// CityBuildingType.
        /// </summary>
        static string[] buildingTypeNames = new string[]
        {
            "花坛", "树林", "喷泉", "别墅", "食材店", "餐厅", "餐厅", "精品店",
            "餐厅", "图书馆", "商城", "警局", "医院", "广场", "人才市场", "公寓",
        };

        static string[] weekDayNames = new string[] { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };

        /// <summary>
        /// Shop types whose goods the ingredient shop and the item shop sell (MarketFrame,
        /// Market.InitShopWithType).
        /// </summary>
        public static int ingredientShopGoods = 41009;
        public static int itemShopGoods = 41010;

        /// <summary>
        /// True with the given chance in percent: Dice(30) is true three times in ten.
        /// </summary>
        public static bool Dice(int percent)
        {
            return UnityEngine.Random.Range(0, 100) < percent;
        }

        #region 创建

        /// <summary>
        /// Builds a new world on day 1 of month 1 of year 1: the interaction commands, city 0 with
        /// its blocks and buildings, the player's character (playerCharacterID), the residents with their
        /// homes, work places, skills, dishes, families and neighbours, the rival cafes, the
        /// market's shops, the weather and the season's ingredients.
        /// </summary>
        public void Create()
        {
            instance = this;

            Year = 1;
            Month = 1;
            Day = 1;
            lastDate_year = 1;
            lastDate_month = 1;
            lastDate_day = 1;
            UpdateNextDay();

            currentWorldEffect = new WorldEffect();
            currentWorldEvents.Clear();
            MarketPlace = new Market();
            cities.Clear();
            characters.Clear();
            charRelations.Clear();
            npcCafeList.Clear();
            lastCharacterID = 0;

            InitInteractCmds();

            City city = new City();
            city.cityID = 0;
            city.cityName = "本市";
            cities.Add(city);
            for (int b = 1; b <= blockCount; b++)
            {
                city.blockList.Add(CreateBlock(city.cityID, b));
            }

            CreatePlayerCharacter();

            foreach (CityBlock block in city.blockList)
            {
                CreateResidents(block);
            }
            foreach (CityBlock block in city.blockList)
            {
                AssignOwnersAndWork(block);
            }

            CreateNPCCafes(city);

            foreach (CityBlock block in city.blockList)
            {
                foreach (CityBuilding building in block.buildings)
                {
                    if (building.buildingType == CityBuildingType.giantShop)
                    {
                        MarketPlace.InitLaborShop(building);
                    }
                    else if (building.buildingType == CityBuildingType.library)
                    {
                        MarketPlace.InitBookShop(building);
                    }
                    else
                    {
                        MarketPlace.InitShop(building);
                    }
                }
            }
            for (int type = Market.ShopType.min; type <= Market.ShopType.max; type++)
            {
                MarketPlace.InitShopWithType(type);
            }

            currentWeatherType = RollWeather();
            UpdateAvailableIngredients();
            MarketPlace.RefreshIngredientGoods(GetCurrentSeason());
        }

        CityBlock CreateBlock(int cityId, int blockId)
        {
            CityBlock block = new CityBlock();
            block.cityID = cityId;
            block.blockID = blockId;
            block.blockName = "第" + blockId + "街区";

            // One row of road across the block; the other rows are lots, handed out at random.
            List<City.tileCoord> lots = new List<City.tileCoord>();
            for (int y = 0; y < blockHeight; y++)
            {
                for (int x = 0; x < blockWidth; x++)
                {
                    City.tileCoord tile = new City.tileCoord();
                    tile.x = x;
                    tile.y = y;
                    if (y == blockRoadRow)
                    {
                        block.roadTileCoords.Add(tile);
                    }
                    else
                    {
                        lots.Add(tile);
                    }
                }
            }

            for (int i = 0; i < blockBuildingTypes.Length && lots.Count > 0; i++)
            {
                int r = UnityEngine.Random.Range(0, lots.Count);
                City.tileCoord lot = lots[r];
                lots.RemoveAt(r);

                CityBuilding building = new CityBuilding();
                building.cityID = cityId;
                building.blockID = blockId;
                building.x = lot.x;
                building.y = lot.y;
                building.iii = lot.y * blockWidth + lot.x;
                building.houseId = block.buildings.Count;
                building.buildingType = blockBuildingTypes[i];
                building.owner = -1;
                NameBuilding(building);

                if (i == 0)
                {
                    // The lot kept for the player's shops.
                    building.shopType = 0;
                    if (blockId == 1)
                    {
                        building.bPlayerShop = true;
                        building.name = "自家餐厅";
                    }
                    else
                    {
                        building.bIdleForPlayerUse = true;
                        building.name = "空闲";
                    }
                }
                block.buildings.Add(building);
            }
            return block;
        }

        /// <summary>
        /// A row of the building-name table for the building's type gives its name and the goods
        /// it sells; the ingredient and item shops always sell their fixed goods.
        /// </summary>
        void NameBuilding(CityBuilding building)
        {
            cityBuildingNameConfig nameCfg = App.Game.GDHolder.GetRandomBuildingName(building.buildingType);
            if (nameCfg != null)
            {
                building.name = nameCfg.preName + nameCfg.surName;
                building.shopType = nameCfg.shopType;
            }
            else
            {
                building.name = buildingTypeNames[building.buildingType];
            }

            if (building.buildingType == CityBuildingType.ingredientShop)
            {
                building.shopType = ingredientShopGoods;
            }
            else if (building.buildingType == CityBuildingType.itemShop)
            {
                building.shopType = itemShopGoods;
            }
        }

        void CreatePlayerCharacter()
        {
            Character player = new Character();
            player.Create();
            player.characterID = GenCharacterID();
            playerCharacterID = player.characterID;
            player.bPlayer = true;
            player.surName = "";
            player.name = "我";
            player.cityID = 0;
            player.blockID = 1;
            player.homeLocation = NewLocation(0, 1, 0);
            player.currentLocation = NewLocation(0, 1, 0);
            player.workLocation = NewLocation(0, 1, 0);
            characters[player.characterID] = player;
        }

        static Location NewLocation(int cityId, int blockId, int buildingId)
        {
            Location loc = new Location();
            loc.cityID = cityId;
            loc.blockID = blockId;
            loc.buildingID = (short)buildingId;
            return loc;
        }

        /// <summary>
        /// Families live in the villas (2 to 4 people, the second villa stays empty) and
        /// apartments (3 to 6 people). Married people of the same home are paired as spouses, and
        /// people sharing a home know each other.
        /// </summary>
        void CreateResidents(CityBlock block)
        {
            bool firstVilla = true;
            for (int i = 0; i < block.buildings.Count; i++)
            {
                CityBuilding building = block.buildings[i];
                int count = 0;
                if (building.buildingType == CityBuildingType.villa)
                {
                    count = firstVilla ? UnityEngine.Random.Range(2, 5) : 0;
                    firstVilla = false;
                }
                else if (building.buildingType == CityBuildingType.apartment)
                {
                    count = UnityEngine.Random.Range(3, 7);
                }

                List<Character> household = new List<Character>();
                for (int n = 0; n < count; n++)
                {
                    Character c = CreateNPC();
                    c.cityID = block.cityID;
                    c.blockID = block.blockID;
                    c.birthCity = block.cityID;
                    c.birthBlock = block.blockID;
                    c.homeLocation = NewLocation(block.cityID, block.blockID, i);
                    c.currentLocation = NewLocation(block.cityID, block.blockID, i);
                    block.residentList.Add(c.characterID);
                    household.Add(c);
                }

                MarryWithinHousehold(household);

                for (int a = 0; a < household.Count; a++)
                {
                    for (int b = a + 1; b < household.Count; b++)
                    {
                        if (GetRelationOf2Char(household[a], household[b]) == null)
                        {
                            household[a].CreateRelationshipWith(household[b]);
                        }
                    }
                }
            }
        }

        Character CreateNPC()
        {
            Character c = new Character();
            c.Create();
            App.Game.GDHolder.bodyPartsDB.GetRandomBodyParam(out c.bodyParam, c.gender == 0);
            characters[c.characterID] = c;
            c.GenerateSkills();
            return c;
        }

        void MarryWithinHousehold(List<Character> household)
        {
            foreach (Character c in household)
            {
                if (!c.married || c.spouse != 0)
                {
                    continue;
                }
                foreach (Character other in household)
                {
                    if (other != c && other.married && other.spouse == 0 && other.gender != c.gender)
                    {
                        c.CreateRelationshipWith(other, RelationValueForType.valueForMarrage, RelationType.marrage);
                        c.spouse = other.characterID;
                        other.spouse = c.characterID;
                        break;
                    }
                }
            }
            // Nobody is left married without a spouse.
            foreach (Character c in household)
            {
                if (c.spouse == 0)
                {
                    c.married = false;
                }
            }
        }

        /// <summary>
        /// Shops, cafes, services and lived-in homes get a resident of the block as owner; the
        /// empty villa is unowned (0, for sale) and scenery and the plaza have none (-1). Each
        /// resident works in a building of a type its career prefers, when the block has one.
        /// </summary>
        void AssignOwnersAndWork(CityBlock block)
        {
            if (block.residentList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < block.buildings.Count; i++)
            {
                CityBuilding building = block.buildings[i];
                if (building.buildingType <= CityBuildingType.fountain || building.buildingType == CityBuildingType.plaza || building.bPlayerShop)
                {
                    continue;
                }
                if (building.buildingType == CityBuildingType.villa || building.buildingType == CityBuildingType.apartment)
                {
                    building.owner = 0;
                    foreach (int id in block.residentList)
                    {
                        if (characters[id].homeLocation.buildingID == i)
                        {
                            building.owner = id;
                            break;
                        }
                    }
                    continue;
                }
                building.owner = block.residentList[UnityEngine.Random.Range(0, block.residentList.Count)];
            }

            foreach (int id in block.residentList)
            {
                Character c = characters[id];
                c.workLocation = NewLocation(block.cityID, block.blockID, c.homeLocation.buildingID);
                CareerConfig career = App.Game.GDHolder.GetCareerConfig(c.occupation_category, c.occupation_level);
                if (career == null || career.preferredBuildingType == null)
                {
                    continue;
                }
                List<int> places = new List<int>();
                for (int i = 0; i < block.buildings.Count; i++)
                {
                    if (career.preferredBuildingType.Contains(block.buildings[i].buildingType))
                    {
                        places.Add(i);
                    }
                }
                if (places.Count > 0)
                {
                    c.workLocation.buildingID = (short)places[UnityEngine.Random.Range(0, places.Count)];
                }
            }
        }

        /// <summary>
        /// One rival cafe per shop config the player cannot use; each takes over a cafe building,
        /// block by block, and gives it its name.
        /// </summary>
        void CreateNPCCafes(City city)
        {
            List<CityBuilding> cafeBuildings = new List<CityBuilding>();
            foreach (CityBlock block in city.blockList)
            {
                foreach (CityBuilding building in block.buildings)
                {
                    if (CityBuilding.IsCafe(building.buildingType) && !building.bPlayerShop && !building.bIdleForPlayerUse)
                    {
                        cafeBuildings.Add(building);
                    }
                }
            }

            foreach (ShopConfig cfg in App.Game.GDHolder.GetAllShopConfDic().Values)
            {
                if (cfg.bPlayerUse)
                {
                    continue;
                }
                PBViewShop shop = new PBViewShop();
                shop.id = cfg.id;
                shop.type = cfg.id;
                shop.name = cfg.Name;
                shop.npcShop = true;
                if (npcCafeList.Count < cafeBuildings.Count)
                {
                    CityBuilding building = cafeBuildings[npcCafeList.Count];
                    building.name = shop.name;
                    shop.cityID = building.cityID;
                    shop.blockID = building.blockID;
                    shop.buildingID = building.houseId;
                }
                npcCafeList.Add(shop);
            }
        }

        #endregion

        #region 社交指令

        [Serializable]
        public class InteractCmd
        {
            public int cmdID;
            public string cmdName;
            /// <summary>
            /// The base change of relation; for gifts demanded and robbed it is per point of the
            /// item's value, for dishes per level of rareness.
            /// </summary>
            public float baseValueDelta;
            /// <summary>
            /// Above 0: the relation must be above this value (and of one of the required types,
            /// if any). 0: the relation must be of one of the required types.
            /// </summary>
            public int requiredRelation;
            public List<int> requiredRelationType = new List<int>();
            /// <summary>
            /// Offered whatever the relation, even to strangers.
            /// </summary>
            public bool bAvailableForAllRelation;
            /// <summary>
            /// Offered even when the other character cannot move (in hospital, prison...).
            /// </summary>
            public bool bAvailableWhenSpecialStatus;
            public bool bAvailableForPlayer;
            public bool bAvailableForNPC;
            /// <summary>
            /// An NPC may use it on the player.
            /// </summary>
            public bool bTargetPlayer;
            /// <summary>
            /// Needs an item, a building or a dish chosen first (Character.PrepareInteractCmdData).
            /// </summary>
            public bool bNeedData;
            /// <summary>
            /// How much the character's disposition and goodness (above or below the middle)
            /// raise the wish to use it.
            /// </summary>
            public int coefForDisposition;
            public int coefForGoodness;
        }

        InteractCmd AddInteractCmd(int id, string name, float delta, int requiredRelation, int[] types, bool bForPlayer, bool bForNPC)
        {
            InteractCmd cmd = new InteractCmd();
            cmd.cmdID = id;
            cmd.cmdName = name;
            cmd.baseValueDelta = delta;
            cmd.requiredRelation = requiredRelation;
            cmd.requiredRelationType.AddRange(types);
            cmd.bAvailableForPlayer = bForPlayer;
            cmd.bAvailableForNPC = bForNPC;
            allInteractCmdList.Add(cmd);
            return cmd;
        }

        /// <summary>
        /// The interaction commands Character.PerformInteractCmd carries out, with the relation
        /// each needs.
        /// </summary>
        void InitInteractCmds()
        {
            allInteractCmdList.Clear();
            int[] none = new int[0];
            int[] close = new int[] { RelationType.friend, RelationType.lover, RelationType.marrage };
            InteractCmd cmd;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.chat, "闲聊", 3f, 0, none, true, true);
            cmd.bAvailableForAllRelation = true;
            cmd.bTargetPlayer = true;
            cmd.coefForDisposition = 1;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.compliment, "奉承", 5f, 50, none, true, true);
            cmd.bTargetPlayer = true;
            cmd.coefForGoodness = -1;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.humiliation, "贬低", -8f, 1, none, true, true);
            cmd.coefForGoodness = -1;
            cmd.coefForDisposition = 1;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.giveGift, "赠送礼品", 0f, 0, none, true, true);
            cmd.bAvailableForAllRelation = true;
            cmd.bAvailableWhenSpecialStatus = true;
            cmd.bTargetPlayer = true;
            cmd.bNeedData = true;
            cmd.coefForGoodness = 1;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.demandGift, "索要", -0.2f, 100, none, true, true);
            cmd.bNeedData = true;

            AddInteractCmd(GameConfig.NPCInterativeCmdType.becomeFriend, "结识", 10f, 100, new int[] { RelationType.unknown, RelationType.acquaintance }, true, true);

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.dating, "约会", 10f, RelationValueForType.valueForFriend, close, true, true);
            cmd.bNeedData = true;
            cmd.coefForDisposition = 1;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.confession, "表白", 20f, 200, new int[] { RelationType.friend }, true, true);
            cmd.coefForDisposition = 1;

            AddInteractCmd(GameConfig.NPCInterativeCmdType.engage, "订婚", 30f, 300, new int[] { RelationType.lover }, true, true);

            AddInteractCmd(GameConfig.NPCInterativeCmdType.anlian, "暗恋", 0f, RelationValueForType.valueForFriend, new int[] { RelationType.acquaintance, RelationType.friend }, false, true);

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.study, "求教", -10f, 100, none, true, true);
            cmd.bNeedData = true;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.teach, "指点", 5f, 100, none, true, true);
            cmd.bNeedData = true;
            cmd.bTargetPlayer = true;
            cmd.coefForGoodness = 1;

            AddInteractCmd(GameConfig.NPCInterativeCmdType.breakup, "分手", -20f, 0, new int[] { RelationType.lover }, true, true);

            AddInteractCmd(GameConfig.NPCInterativeCmdType.divorce, "离婚", -30f, 0, new int[] { RelationType.marrage }, true, true);

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.visit, "探望", 10f, 0, close, true, true);
            cmd.bAvailableWhenSpecialStatus = true;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.fight, "刁难", -10f, 1, none, true, true);
            cmd.coefForGoodness = -1;
            cmd.coefForDisposition = 1;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.traval, "旅途礼品", 0f, 1, none, false, true);
            cmd.bNeedData = true;
            cmd.bTargetPlayer = true;

            cmd = AddInteractCmd(GameConfig.NPCInterativeCmdType.rob, "欺凌", -0.5f, 1, none, true, true);
            cmd.bNeedData = true;
            cmd.coefForGoodness = -1;
        }

        public InteractCmd GetInteractCmd(int cmdId)
        {
            foreach (InteractCmd cmd in allInteractCmdList)
            {
                if (cmd.cmdID == cmdId)
                {
                    return cmd;
                }
            }
            return null;
        }

        /// <summary>
        /// Extra success chance, in percent points, the current world effect gives a command: 10
        /// for each time its id is listed in WorldEffect.additionalInteractCmd.
        /// </summary>
        public int GetInteractCmdSuccessModifier(int cmdId)
        {
            int modifier = 0;
            foreach (int id in currentWorldEffect.additionalInteractCmd)
            {
                if (id == cmdId)
                {
                    modifier += 10;
                }
            }
            return modifier;
        }

        #endregion

        #region 人物与关系

        /// <summary>
        /// Returns null for an unknown id. The player's character (id 0) mirrors the player's
        /// role once one is chosen: its name, gender and looks.
        /// </summary>
        public Character GetCharacterByID(int id)
        {
            Character c;
            if (!characters.TryGetValue(id, out c))
            {
                return null;
            }
            if (c.bPlayer)
            {
                DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                if (user != null && user.viewUser.myRole != null)
                {
                    c.surName = "";
                    c.name = user.viewUser.myRole.name;
                    c.gender = user.viewUser.myRole.gender;
                    c.bodyParam = user.viewUser.myRole.bodyParam;
                }
            }
            return c;
        }

        public short GenCharacterID()
        {
            lastCharacterID++;
            while (characters.ContainsKey(lastCharacterID))
            {
                lastCharacterID++;
            }
            return lastCharacterID;
        }

        public bool IsNameOccupied(string fullName)
        {
            foreach (Character c in characters.Values)
            {
                if (c.GetFullName() == fullName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A job seeker who lives nowhere yet. After the given number of days the character settles
        /// in a block of the city, unless removed first.
        /// </summary>
        public Character CreateTempCharacter(int days)
        {
            instance = this;
            Character c = CreateNPC();
            c.bTemp = true;
            c.tempCharacterExistDays = days;
            return c;
        }

        /// <summary>
        /// Takes a temporary character out of the world with its relations. Characters that are
        /// not temporary (any more) stay.
        /// </summary>
        public void RemoveTempCharacter(int id)
        {
            Character c;
            if (!characters.TryGetValue(id, out c) || !c.bTemp)
            {
                return;
            }
            characters.Remove(id);
            charRelations.RemoveAll(r => r.c1ID == id || r.c2ID == id);
        }

        /// <summary>
        /// True when more than GameConfig.skillTooMuchPercent of the characters already have this
        /// management skill.
        /// </summary>
        public bool IsSkillTooMuch(int skillId)
        {
            int count = 0;
            foreach (Character c in characters.Values)
            {
                if (c.manageSkills.Contains(skillId))
                {
                    count++;
                }
            }
            return count > characters.Count * GameConfig.skillTooMuchPercent;
        }

        public Relation GetRelationOf2Char(Character c1, Character c2)
        {
            foreach (Relation r in charRelations)
            {
                if (r.IsBetween(c1.characterID, c2.characterID))
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the relation by delta, kept between Character.min_relation and
        /// Character.max_relation. Strangers who like each other better than at first sight become
        /// acquaintances; falling below half the first-sight value makes two people dislike each
        /// other, and climbing back to it ends the dislike and any enmity.
        /// </summary>
        public void ChangeRelationValueOf2Char(Character c1, Character c2, int delta)
        {
            Relation r = GetRelationOf2Char(c1, c2);
            if (r == null)
            {
                return;
            }
            r.relationship = Mathf.Clamp(r.relationship + delta, Character.min_relation, Character.max_relation);

            if (r.relationType == RelationType.unknown && r.relationship > Character.baseRelation)
            {
                c1.AddAcquaintance(c2, r);
            }
            if (r.relationship < Character.baseRelation / 2)
            {
                if (!c1.dislike.Contains(c2.characterID))
                {
                    c1.AddDislike(c2, r);
                }
            }
            else if (r.relationship >= Character.baseRelation)
            {
                if (c1.dislike.Contains(c2.characterID))
                {
                    c1.RemoveDislike(c2, r);
                }
                if (r.relationType == RelationType.enemy)
                {
                    c1.RemoveEnemy(c2, r);
                }
            }
        }

        #endregion

        #region 城市

        public City GetCityByID(int id)
        {
            foreach (City city in cities)
            {
                if (city.cityID == id)
                {
                    return city;
                }
            }
            return null;
        }

        /// <summary>
        /// The building with the given index in the block, or null.
        /// </summary>
        public CityBuilding GetBuilding(int cityId, int blockId, int buildingId)
        {
            City city = GetCityByID(cityId);
            if (city == null)
            {
                return null;
            }
            CityBlock block = city.GetBlockByID(blockId);
            if (block == null || buildingId < 0 || buildingId >= block.buildings.Count)
            {
                return null;
            }
            return block.buildings[buildingId];
        }

        /// <summary>
        /// Index of the first building of the type in the block, or -1.
        /// </summary>
        public int GetBuildingIdOfType(int cityId, int blockId, int buildingType)
        {
            City city = GetCityByID(cityId);
            CityBlock block = city == null ? null : city.GetBlockByID(blockId);
            if (block == null)
            {
                return -1;
            }
            for (int i = 0; i < block.buildings.Count; i++)
            {
                if (block.buildings[i].buildingType == buildingType)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion

        #region 日期

        static int DayIndex(int year, int month, int day)
        {
            return ((year - 1) * 12 + (month - 1)) * GameConfig.maxDaysPerMonth + (day - 1);
        }

        static int WeekDayOf(int year, int month, int day)
        {
            return (DayIndex(year, month, day) + 1) % 7;
        }

        void UpdateNextDay()
        {
            NextDayYear = Year;
            NextDayMonth = Month;
            NextDay = Day + 1;
            if (NextDay > GameConfig.maxDaysPerMonth)
            {
                NextDay = 1;
                NextDayMonth++;
                if (NextDayMonth > 12)
                {
                    NextDayMonth = 1;
                    NextDayYear++;
                }
            }
            WeekDay = WeekDayOf(Year, Month, Day);
            WeekDayOfNext = WeekDayOf(NextDayYear, NextDayMonth, NextDay);
        }

        public string GetDateTimeString()
        {
            return UIUtil.GetDateTimeString(Year, Month, Day);
        }

        public string GetLastDateTimeString()
        {
            return UIUtil.GetDateTimeString(lastDate_year, lastDate_month, lastDate_day);
        }

        public string GetNextDateTimeString()
        {
            return UIUtil.GetDateTimeString(NextDayYear, NextDayMonth, NextDay);
        }

        public string GetYearString()
        {
            return "第" + Year + "年";
        }

        public string GetMonthDayString()
        {
            return Month + "月" + Day + "日";
        }

        /// <summary>
        /// The weekday's name, of the day last closed (the default, the day a business day in
        /// progress belongs to) or of the current day.
        /// </summary>
        public string GetWeekHolidayString(bool bLastDay = true)
        {
            if (bLastDay)
            {
                return weekDayNames[WeekDayOf(lastDate_year, lastDate_month, lastDate_day)];
            }
            return weekDayNames[WeekDay];
        }

        /// <summary>
        /// "今天" for today, otherwise "n天前".
        /// </summary>
        public string GetDaysBeforeString(Date date)
        {
            int days = Date.DaysOf2Dates(new Date(Year, Month, Day), date);
            if (days <= 0)
            {
                return "今天";
            }
            return days + "天前";
        }

        /// <summary>
        /// The date as one number, year 2 month 3 day 4 giving 20304; it seeds the day's random
        /// numbers.
        /// </summary>
        public int GetDateTimeNumber()
        {
            return Year * 10000 + Month * 100 + Day;
        }

        public int GetCurrentSeason()
        {
            return (Month - 1) / 3 + 1;
        }

        #endregion

        #region 世界效果

        public bool IsIngredientAvailable(int ingredientId)
        {
            return currentWorldEffect.availableIngredients.Contains(ingredientId);
        }

        /// <summary>
        /// A dish is popular when it is, when its category is, or when one of its ingredients is;
        /// priceModifier is the extra share of the price it then fetches.
        /// </summary>
        public bool IsDishPopular(int dishId, out float priceModifier)
        {
            priceModifier = 0f;
            foreach (Popularity p in currentWorldEffect.popularElements)
            {
                if (!p.bTakeEffect)
                {
                    continue;
                }
                bool bMatch = false;
                if (p.category == 1)
                {
                    bMatch = p.id == dishId;
                }
                else if (p.category == 2)
                {
                    bMatch = App.Game.GDHolder.IsDishContainsIngredient(dishId, p.id);
                }
                else if (p.category == 3)
                {
                    DishConfig dish = App.Game.GDHolder.GetDishConfig(dishId);
                    bMatch = dish != null && dish.category == p.id;
                }
                if (bMatch)
                {
                    priceModifier = p.priceModifier;
                    return true;
                }
            }
            return false;
        }

        public bool IsAnythingPopular()
        {
            foreach (Popularity p in currentWorldEffect.popularElements)
            {
                if (p.bTakeEffect)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The names of what is popular now, with the price rise of each when bFull is set; "none"
        /// from the string table when nothing is.
        /// </summary>
        public string GetCurrentPopular(bool bFull)
        {
            string s = "";
            foreach (Popularity p in currentWorldEffect.popularElements)
            {
                if (!p.bTakeEffect)
                {
                    continue;
                }
                string name = "";
                if (p.category == 1)
                {
                    DishConfig dish = App.Game.GDHolder.GetDishConfig(p.id);
                    name = dish != null ? dish.Name : "";
                }
                else if (p.category == 2)
                {
                    IngredientConfig ingredient = App.Game.GDHolder.GetIngredientConfig(p.id);
                    name = ingredient != null ? ingredient.Name : "";
                }
                else if (p.category == 3)
                {
                    name = UIUtil.GetDishCategoryName(p.id, false);
                }
                if (bFull)
                {
                    name += "(+" + Mathf.RoundToInt(p.priceModifier * 100) + "%)";
                }
                s += (s.Length > 0 ? " " : "") + name;
            }
            if (s.Length == 0)
            {
                s = App.StringResCtrl.GetMutiText("none");
            }
            return s;
        }

        public string GetCurrentPopularFullString()
        {
            return GetCurrentPopular(true);
        }

        /// <summary>
        /// The ingredients of the season (season 0 means all year) are the ones to buy; those that
        /// just went out of season are remembered in ingredientsJustRemoved until the next
        /// business day ends.
        /// </summary>
        void UpdateAvailableIngredients()
        {
            int season = GetCurrentSeason();
            List<int> previous = new List<int>(currentWorldEffect.availableIngredients);
            currentWorldEffect.availableIngredients.Clear();
            foreach (IngredientConfig cfg in App.Game.GDHolder.GetAllIngredientConfDic().Values)
            {
                if (cfg.bOpen && (cfg.season == 0 || cfg.season == season))
                {
                    currentWorldEffect.availableIngredients.Add(cfg.id);
                }
            }
            foreach (int id in previous)
            {
                if (!currentWorldEffect.availableIngredients.Contains(id) && !currentWorldEffect.ingredientsJustRemoved.Contains(id))
                {
                    currentWorldEffect.ingredientsJustRemoved.Add(id);
                }
            }
        }

        /// <summary>
        /// Each month a dish and one of the season's ingredients become popular for the month,
        /// selling for 20 to 50 percent more.
        /// </summary>
        void StartMonthlyPopularity()
        {
            currentWorldEffect.popularHappenedMonth = Month;

            Popularity dish = new Popularity();
            dish.category = 1;
            dish.id = App.Game.GDHolder.GetRandomDishID();
            dish.priceModifier = UnityEngine.Random.Range(0.2f, 0.5f);
            dish.dayzLeft = GameConfig.maxDaysPerMonth;
            dish.bTakeEffect = true;
            currentWorldEffect.popularElements.Add(dish);

            List<int> ingredients = currentWorldEffect.availableIngredients;
            if (ingredients.Count > 0)
            {
                Popularity ingredient = new Popularity();
                ingredient.category = 2;
                ingredient.id = ingredients[UnityEngine.Random.Range(0, ingredients.Count)];
                ingredient.priceModifier = UnityEngine.Random.Range(0.2f, 0.5f);
                ingredient.dayzLeft = GameConfig.maxDaysPerMonth;
                ingredient.bTakeEffect = true;
                currentWorldEffect.popularElements.Add(ingredient);
            }
        }

        void UpdatePopularity()
        {
            List<Popularity> ended = new List<Popularity>();
            foreach (Popularity p in currentWorldEffect.popularElements)
            {
                p.dayzLeft--;
                p.bTakeEffect = p.dayzLeft > 0;
                if (!p.bTakeEffect)
                {
                    ended.Add(p);
                }
            }
            foreach (Popularity p in ended)
            {
                currentWorldEffect.popularElements.Remove(p);
            }
        }

        /// <summary>
        /// Spring brings petals and rain, summer and autumn rain, winter snow.
        /// </summary>
        int RollWeather()
        {
            int season = GetCurrentSeason();
            int roll = UnityEngine.Random.Range(0, 100);
            if (season == 1)
            {
                return roll < 20 ? 3 : (roll < 40 ? 1 : 0);
            }
            if (season == 4)
            {
                return roll < 30 ? 2 : 0;
            }
            return roll < (season == 2 ? 30 : 20) ? 1 : 0;
        }

        #endregion

        #region 时间流逝

        /// <summary>
        /// Closes the current day and opens the next one: the date moves on, the weather changes,
        /// popular things wear off (and new ones come with a new month), a new season changes the
        /// ingredients on sale, Sunday is quiz-contest day, the day's world events happen once the
        /// player has the events function (HappenWorldEvents), the market prices move, and every
        /// character lives the day. A new month asks for the month report and the cafe star
        /// ranking. Last, the player's data is brought to the new day
        /// (DataSysUser.OnUpdateWorld). Saving is left to the caller.
        /// </summary>
        public void TimeElipse()
        {
            instance = this;
            int seasonBefore = GetCurrentSeason();

            lastDate_year = Year;
            lastDate_month = Month;
            lastDate_day = Day;
            Year = NextDayYear;
            Month = NextDayMonth;
            Day = NextDay;
            UpdateNextDay();
            bool bNewMonth = Day == 1;

            currentWeatherType = RollWeather();

            UpdatePopularity();
            if (GetCurrentSeason() != seasonBefore)
            {
                UpdateAvailableIngredients();
            }
            if (bNewMonth)
            {
                StartMonthlyPopularity();
            }
            currentWorldEffect.quizContest = WeekDay == 0;
            currentWorldEffect.additionalCustomerFlow = new WorldEffect().additionalCustomerFlow;

            DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            if (user.viewUser.bWorldEvent)
            {
                HappenWorldEvents();
            }

            MarketPlace.RefreshIngredientGoods(GetCurrentSeason());

            UpdateCharacters(bNewMonth);

            if (bNewMonth)
            {
                user.viewUser.bShouldPlayMonthReport = true;
                WorldEventConfig starEvent = new WorldEventConfig();
                starEvent.effectType = GameConfig.WorldEventType.shopStar;
                currentWorldEvents.Add(starEvent);
            }
            user.OnUpdateWorld(bNewMonth);
        }

        /// <summary>
        /// The events of the world-event table whose trigger holds today happen. triggerCondition 1
        /// is any day, with a chance of triggerConditionParam1 percent; 2 is one date, year, month
        /// and day in triggerConditionParam1 to 3. An event changes the world effect as its
        /// effectType says and is queued for WorldEventFrame, which plays the dialogue its params
        /// name; a change of customer flow or takeout share has no dialogue and is not queued.
        /// Ingredient: effectParam1 1 makes effectParam2 (and effectParam3 when set) available, 0
        /// takes them off the market. Popularity: effectParam1 is the dish, ingredient or dish
        /// category as effectParam2 says (Popularity.category), effectParam4 the price rise in
        /// percent, for the day. Customer flow: effectParam1 percent more customers for the day.
        /// Challenge: effectParam1 is the instance. Weather: effectParam1 (currentWeatherType).
        /// Takeout: effectParam1 is the new share of takeout orders in percent.
        /// </summary>
        void HappenWorldEvents()
        {
            foreach (WorldEventConfig e in App.Game.GDHolder.GetAllWorldEvents())
            {
                bool bHappens = e.triggerCondition == 1 ? Dice(e.triggerConditionParam1)
                    : e.triggerCondition == 2 && Year == e.triggerConditionParam1 && Month == e.triggerConditionParam2 && Day == e.triggerConditionParam3;
                if (!bHappens)
                {
                    continue;
                }
                switch (e.effectType)
                {
                    case GameConfig.WorldEventType.ingredientAvailable:
                        foreach (int id in new int[] { e.effectParam2, e.effectParam3 })
                        {
                            if (id <= 0)
                            {
                                continue;
                            }
                            currentWorldEffect.availableIngredients.Remove(id);
                            if (e.effectParam1 == 1)
                            {
                                currentWorldEffect.availableIngredients.Add(id);
                            }
                            else if (!currentWorldEffect.ingredientsJustRemoved.Contains(id))
                            {
                                currentWorldEffect.ingredientsJustRemoved.Add(id);
                            }
                        }
                        break;
                    case GameConfig.WorldEventType.popularity:
                        Popularity p = new Popularity();
                        p.category = e.effectParam2;
                        p.id = e.effectParam1;
                        p.priceModifier = e.effectParam4 * 0.01f;
                        p.dayzLeft = 1;
                        p.bTakeEffect = true;
                        currentWorldEffect.popularElements.Add(p);
                        break;
                    case GameConfig.WorldEventType.customerFlow:
                        currentWorldEffect.additionalCustomerFlow = e.effectParam1 * 0.01f;
                        continue;
                    case GameConfig.WorldEventType.challengeAvailable:
                        currentWorldEffect.challengeLevels.Remove(e.effectParam1);
                        currentWorldEffect.challengeLevels.Add(e.effectParam1);
                        break;
                    case GameConfig.WorldEventType.challengeUnavailable:
                        currentWorldEffect.challengeLevels.Remove(e.effectParam1);
                        break;
                    case GameConfig.WorldEventType.weather:
                        currentWeatherType = e.effectParam1;
                        break;
                    case GameConfig.WorldEventType.takeoutPossibility:
                        currentWorldEffect.customerIsTakeOutOrderPossibility = (byte)e.effectParam1;
                        continue;
                }
                currentWorldEvents.Add(e);
            }
        }

        /// <summary>
        /// A character's day: special statuses count down, birthdays add a year, a new month
        /// clears the gifts received from the player, temporary characters settle in the city
        /// when their time is up, dates fall due, relations fade with time, now and then
        /// someone leaves on a trip, falls ill or cooks something; then everyone who can move
        /// goes home, to work or out, and meets the others who went to the same place.
        /// </summary>
        void UpdateCharacters(bool bNewMonth)
        {
            List<Character> all = new List<Character>(characters.Values);
            foreach (Character c in all)
            {
                c.UpdateSpecialStatus();
                if (c.birthMonth == Month && c.birthDay == Day)
                {
                    c.currentAge++;
                }
                if (bNewMonth)
                {
                    Array.Clear(c.giftGotByPlayerThisMonth, 0, c.giftGotByPlayerThisMonth.Length);
                }
                if (c.bTemp)
                {
                    c.tempCharacterExistDays--;
                    if (c.tempCharacterExistDays <= 0)
                    {
                        SettleTempCharacter(c);
                    }
                }
            }

            UpdateDates(all);
            FadeRelations();

            foreach (Character c in all)
            {
                if (c.bPlayer || c.bTemp || !c.CanMove() || c.specialStatus != SpecialStatusType.normal)
                {
                    continue;
                }
                if (Dice(1))
                {
                    c.StartSpecialStatus(SpecialStatusType.travel);
                }
                else if (Dice(1))
                {
                    c.StartSpecialStatus(SpecialStatusType.sick);
                }
                else if (c.skills.Count > 0 && Dice(10))
                {
                    c.UseSkillToCreateItem();
                }
            }

            Dictionary<long, List<Character>> places = new Dictionary<long, List<Character>>();
            foreach (Character c in all)
            {
                if (c.bPlayer || c.bTemp || !c.CanMove())
                {
                    continue;
                }
                MoveCharacter(c);
                long key = ((long)c.currentLocation.blockID << 16) + c.currentLocation.buildingID;
                List<Character> here;
                if (!places.TryGetValue(key, out here))
                {
                    here = new List<Character>();
                    places[key] = here;
                }
                here.Add(c);
            }

            foreach (List<Character> here in places.Values)
            {
                if (here.Count < 2)
                {
                    continue;
                }
                foreach (Character c in here)
                {
                    Character other = here[UnityEngine.Random.Range(0, here.Count)];
                    // Someone a fight of the day sent to hospital or prison does nothing more.
                    if (other == c || !c.CanMove())
                    {
                        continue;
                    }
                    if (GetRelationOf2Char(c, other) == null)
                    {
                        c.CreateRelationshipWith(other);
                    }
                    else
                    {
                        c.InteractWithOther(other);
                    }
                }
            }
        }

        /// <summary>
        /// The settler moves into an apartment of a random block.
        /// </summary>
        void SettleTempCharacter(Character c)
        {
            c.bTemp = false;
            City city = GetCityByID(0);
            CityBlock block = city.blockList[UnityEngine.Random.Range(0, city.blockList.Count)];
            int home = GetBuildingIdOfType(block.cityID, block.blockID, CityBuildingType.apartment);
            c.cityID = block.cityID;
            c.blockID = block.blockID;
            c.homeLocation = NewLocation(block.cityID, block.blockID, home);
            c.currentLocation = NewLocation(block.cityID, block.blockID, home);
            c.workLocation = NewLocation(block.cityID, block.blockID, home);
            block.residentList.Add(c.characterID);
        }

        /// <summary>
        /// Two NPCs meet on the day of their date, at the place chosen, and it goes well one time
        /// in two. A date the player has not kept by the day after has failed.
        /// </summary>
        void UpdateDates(List<Character> all)
        {
            int today = DayIndex(Year, Month, Day);
            foreach (Character c in all)
            {
                if (!c.bWaitForDatingCompleted)
                {
                    continue;
                }
                Character other = GetCharacterByID(c.datingCharacterId);
                if (other == null)
                {
                    c.bWaitForDatingCompleted = false;
                    continue;
                }
                int dateDay = DayIndex(c.datingYear, c.datingMonth, c.datingDay);
                if (dateDay < today)
                {
                    c.HandleDatingResult(false, other);
                }
                else if (dateDay == today && !c.bPlayer && !other.bPlayer)
                {
                    c.currentLocation.blockID = c.blockID;
                    c.currentLocation.buildingID = (short)c.bDatingBuildingId;
                    other.currentLocation.blockID = c.blockID;
                    other.currentLocation.buildingID = (short)c.bDatingBuildingId;
                    c.HandleDatingResult(Dice(50), other);
                }
            }
        }

        /// <summary>
        /// Relations drift by the first character's time coefficients: every
        /// relationVarationTimeDurationForFriends days by relationVarationTimeCoefForFriends for
        /// friends, lovers and spouses, by the Others pair for everyone else.
        /// </summary>
        void FadeRelations()
        {
            int today = DayIndex(Year, Month, Day);
            foreach (Relation r in charRelations)
            {
                Character c1;
                if (!characters.TryGetValue(r.c1ID, out c1))
                {
                    continue;
                }
                bool bClose = r.relationType == RelationType.friend || r.relationType == RelationType.lover || r.relationType == RelationType.marrage;
                int coef = bClose ? c1.relationVarationTimeCoefForFriends : c1.relationVarationTimeCoefForOthers;
                int duration = bClose ? c1.relationVarationTimeDurationForFriends : c1.relationVarationTimeDurationForOthers;
                if (duration > 0 && today % duration == 0)
                {
                    r.relationship = Mathf.Clamp(r.relationship + coef, Character.min_relation, Character.max_relation);
                }
            }
        }

        /// <summary>
        /// Four days in ten at home, three at work and three out in one of the block's public
        /// places (shops, cafes, services, scenery, the plaza).
        /// </summary>
        void MoveCharacter(Character c)
        {
            int roll = UnityEngine.Random.Range(0, 10);
            if (roll < 4)
            {
                c.currentLocation.blockID = c.homeLocation.blockID;
                c.currentLocation.buildingID = c.homeLocation.buildingID;
                return;
            }
            if (roll < 7 && c.workLocation != null)
            {
                c.currentLocation.blockID = c.workLocation.blockID;
                c.currentLocation.buildingID = c.workLocation.buildingID;
                return;
            }
            CityBlock block = GetCityByID(c.homeLocation.cityID).GetBlockByID(c.homeLocation.blockID);
            List<int> outings = new List<int>();
            for (int i = 0; i < block.buildings.Count; i++)
            {
                int type = block.buildings[i].buildingType;
                if (CityBuilding.IsDatingBuilding(type) || type <= CityBuildingType.fountain || type == CityBuildingType.plaza)
                {
                    outings.Add(i);
                }
            }
            c.currentLocation.blockID = block.blockID;
            c.currentLocation.buildingID = (short)outings[UnityEngine.Random.Range(0, outings.Count)];
        }

        #endregion
    }
}
