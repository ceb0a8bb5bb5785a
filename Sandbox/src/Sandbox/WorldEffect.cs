/*
 * Serializable data for the game's city and world state: per-day world modifiers, a simple date
 * with a day-difference helper, popularity entries, building type ids with predicates that group
 * them, and building, block and city records. The CityBuildingType integer ids are the values
 * CityBuilding.buildingType holds and that every CityBuilding predicate compares against. A City
 * owns its CityBlocks, and each block owns its buildings, road tiles and resident ids. Resident
 * ids are resolved through App.Game.World when a random resident is picked. NPCCafeInfo keeps a
 * cafe's monthly points and star record.
 */
using System;
using System.Collections.Generic;

namespace Sandbox
{
    [System.Serializable]
    public class WorldEffect
    {
        public int popularHappenedMonth = 0;//月初进入popular状态    只影响本月
        public int additionalRelationValue = 0;//额外增加玩家初始稀有组合品质与关联NPC初始关系值（万分评）
        public int additionalWaitTime = 0;//客人下单等待时间增加
        public List<Popularity> popularElements = new List<Popularity>();//指定菜单，饮料，原料会变成popular状态（会更贵，订单也会更多）
        public List<int> additionalInteractCmd = new List<int>();
        public List<int> availableIngredients = new List<int>();//可用特殊材料
        public List<int> ingredientsJustRemoved = new List<int>();//昨日被卖出的Countcard
        public List<int> additionalGoods = new List<int>();
        public float additionalCustomerFlow = 0.01f;//当天度假区客流量增加比例（使用GameConfig.maxCustomerFlow值再相加）
        /// <summary>
        /// Stored as a byte, so this threshold and the takeout chance below can only range from 0
        /// to 255.
        /// </summary>
        public byte customerSpecialBehaviorPossibilityThreshold = 20;//外出游玩概率阈值。NPC social goal产生的随机Threshold如果超过此值会出去游玩
        public byte customerIsTakeOutOrderPossibility = 10;//客人生成的订单有这个可能性是takeout的
        public bool quizContest = false;//竞答日
        public List<int> challengeLevels = new List<int>();//kitchen challenge可以打
    }

    [System.Serializable]
    public class Date
    {
        // 0代表24小时的开始。23:59:59之后就是第二天的0时
        public int year;
        public int month;
        public int day;

        public Date(int y,int m,int d)
        {
            year = y;
            month = m;
            day = d;
        }

        /// <summary>
        /// Returns d1 minus d2 in days, so the result is positive when d1 is later. Every month
        /// counts as GameConfig.maxDaysPerMonth days and every year as 12 such months. The fields
        /// are not normalized: each difference is weighted and summed. For example, with
        /// maxDaysPerMonth of 30, d1 = 2/3/5 and d2 = 1/12/28 give y = 1, m = -9 and d = -23, so
        /// 360 - 270 - 23 = 67.
        /// </summary>
        public static int DaysOf2Dates(Date d1, Date d2)//计算两个日期间相隔天数
        {
            int y = d1.year - d2.year;
            int m = d1.month - d2.month;
            int d = d1.day - d2.day;

            return (y * GameConfig.maxDaysPerMonth * 12 + m * GameConfig.maxDaysPerMonth + d);
        }
    }

    [System.Serializable]
    public class Popularity
    {
        public int category;//类别（menu, drink, ingredient, foodGroup）
        public int id;//对应ID（menu, drink, ingredient, foodGroupid）
        public float priceModifier;//价格修正
        public int dayzLeft;//持续天数
        public bool bTakeEffect;//当天是否生效
    }

    /// <summary>
    /// Building type ids 0 to 15 are held as static int fields rather than constants, so they can
    /// be reassigned at run time; totalType 16 matches that count.
    /// </summary>
    public class CityBuildingType
    {
        public static int flower = 0;
        public static int woods = 1;
        public static int fountain = 2;
        public static int villa = 3;

        /// <summary>
        /// showNameMin and showNameMax bound the range 4 to 14. That range covers ingredientShop
        /// through giantShop and leaves out types 0 to 3 and apartment at 15.
        /// </summary>
        public static int showNameMin = 4;

        public static int ingredientShop = 4;
        public static int cafe1 = 5;
        public static int cafe2 = 6;
        public static int itemShop = 7;
        public static int cafe3 = 8;
        public static int library = 9;
        public static int mall = 10;
        public static int police = 11;
        public static int hospital = 12;
        public static int plaza = 13;
        public static int giantShop = 14;
        public static int apartment = 15;

        public static int showNameMax = 14;
        public static int totalType = 16;
    }
    [System.Serializable]
    public class CityBuilding
    {
        public int cityID;//城市ID
        public int blockID;//所属街区
        public int x;//木块化坐标x
        public int y;//木块化坐标y
        /// <summary>
        /// Holds one of the CityBuildingType ids, which the static predicates below classify.
        /// </summary>
        public int buildingType;//建筑类型
        public bool isRoad;//是道路
        public int iii;//地块id
        public int sortingOrder;//layer order.后端不用生成
        public int houseId;//点击查看商铺详细信息用
        public string name;//名字
        public bool bIdleForPlayerUse;//闲置商铺等待玩家解锁
        public bool bPlayerShop;//玩家商铺
        public int owner;//所有权
        public int shopType;//商铺类型

        /// <summary>
        /// Returns true for eight types: the four service buildings plus ingredientShop, itemShop,
        /// giantShop and plaza.
        /// </summary>
        public static bool IsBlockOnlyBuilding(int buildingType)//只有在街区存在的建筑(不会出现在barwindow)
        {
            if(buildingType == CityBuildingType.library
               || buildingType == CityBuildingType.police
               || buildingType == CityBuildingType.hospital
               || buildingType == CityBuildingType.mall
               || buildingType == CityBuildingType.ingredientShop
               || buildingType == CityBuildingType.itemShop
               || buildingType == CityBuildingType.giantShop
               || buildingType == CityBuildingType.plaza)
            {
                return true;
            }

            return false;
        }
        public static bool IsServiceBuilding(int buildingType)
        {
            if (buildingType == CityBuildingType.library
                || buildingType == CityBuildingType.police
                || buildingType == CityBuildingType.hospital
                || buildingType == CityBuildingType.mall
                )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// villa and apartment are the only non-cafe types counted here; flower, woods and fountain
        /// fall in none of the groups in this class.
        /// </summary>
        public static bool IsCommonBuilding(int buildingType)
        {
            if (buildingType == CityBuildingType.villa
                || buildingType == CityBuildingType.apartment
                || buildingType == CityBuildingType.cafe1
                || buildingType == CityBuildingType.cafe2
                || buildingType == CityBuildingType.cafe3
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The same set as IsBlockOnlyBuilding without plaza, plus the three cafes.
        /// </summary>
        public static bool IsDatingBuilding(int buildingType)
        {
            if (buildingType == CityBuildingType.library
                || buildingType == CityBuildingType.police
                || buildingType == CityBuildingType.hospital
                || buildingType == CityBuildingType.mall
                || buildingType == CityBuildingType.ingredientShop
                || buildingType == CityBuildingType.itemShop
                || buildingType == CityBuildingType.giantShop
                || buildingType == CityBuildingType.cafe1
                || buildingType == CityBuildingType.cafe2
                || buildingType == CityBuildingType.cafe3
                )
            {
                return true;
            }
            return false;
        }
        public static bool IsCafe(int buildingType)
        {
            if (buildingType == CityBuildingType.cafe1
                || buildingType == CityBuildingType.cafe2
                || buildingType == CityBuildingType.cafe3
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// giantShop is not included, so GetOwnerType gives it the default title.
        /// </summary>
        public static bool IsItemShop(int buildingType)
        {
            if (buildingType == CityBuildingType.ingredientShop
                || buildingType == CityBuildingType.itemShop
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Picks a title by first match, and the player flags are checked before the type. A
        /// player-held or idle cafe therefore still gets the first title in the chain. After that
        /// come cafe, item shop and service types. Anything else, such as villa, plaza, giantShop
        /// or apartment, gets the final default title.
        /// </summary>
        public string GetOwnerType()
        {
            string ret = "";
            if (bIdleForPlayerUse|| bPlayerShop)
            {
                ret = "房东";
            }
            else if (IsCafe(buildingType))
            {
                ret = "店主";
            }
            else if (IsItemShop(buildingType))
            {
                ret = "老板";
            }
            else if (IsServiceBuilding(buildingType))
            {
                ret = "负责人";
            }
            else
            {
                ret = "业主";
            }

            return ret;
        }
    }

    [System.Serializable]
    public class CityBlock
    {
        public int cityID;//城市ID
        public int blockID;//街区ID
        public string blockName;//街区名字

        /// <summary>
        /// Picks uniformly among residents that World.GetCharacterByID resolves to a non-null
        /// character whose CanMove returns true. UnityEngine.Random.Range with int arguments
        /// excludes the upper bound, so idx stays inside the list. Returns -1 in two cases: when
        /// the block has no residents, which is logged as an error, and when none can move, which
        /// is not logged. Callers must check for -1.
        /// </summary>
        public int GetRandomResidentId()//随机选择一个居民返回
        {
            if (residentList.Count == 0)
            {
                Logger.LogError("街区" + blockName + "没有居民");
                return -1;
            }

            var avaliableIdList = new List<int>();
            foreach(var id in residentList)
            {
                var character = App.Game.World.GetCharacterByID(id);
                if (character != null && character.CanMove())
                {
                    avaliableIdList.Add(id);
                }
            }

            if (avaliableIdList.Count > 0)
            {
                int idx = UnityEngine.Random.Range(0, avaliableIdList.Count);
                return avaliableIdList[idx];
            }

            return -1;
        }

        /// <summary>
        /// Indexes the list directly with no bounds check, so an index outside 0 to Count - 1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public CityBuilding GetBuilding(int idx)
        {
            return buildings[idx];
        }

        public List<CityBuilding> buildings = new List<CityBuilding>();
        public List<City.tileCoord> roadTileCoords = new List<City.tileCoord>();
        public List<int> residentList = new List<int>();
    }

    [System.Serializable]
    public class City
    {
        public int cityID;//城市ID
        public string cityName;//城市名字

        /// <summary>
        /// A linear search that returns the first block with a matching id, so a later block with a
        /// duplicate id is never returned. Returns null when no block matches.
        /// </summary>
        public CityBlock GetBlockByID(int id)
        {
            CityBlock block = null;
            foreach(var it in blockList)
            {
                if(it.blockID == id)
                {
                    block = it;
                    break;
                }
            }

            return block;
        }
        public List<CityBlock> blockList = new List<CityBlock>();//街区集合
        /// <summary>
        /// A coordinate pair, used by CityBlock.roadTileCoords.
        /// </summary>
        public class tileCoord
        {
            public int x;//木块化坐标x
            public int y;//木块化坐标y
        }
    }
    /// <summary>
    /// Record rank for all NPC cafes, every month's rank will be sorted
    /// stars = 2(top), 1(second), 0(the rest)
    /// </summary>
    public class NPCCafeInfo
    {
        /// <summary>
        /// blockID, pointsLastMonth and stars are bytes, so each holds 0 to 255. Unlike
        /// WorldEffect, Date and the city records, this class has no Serializable attribute.
        /// </summary>
        public byte blockID;
        public string name;
        public byte pointsLastMonth;//count for the rank of last month
        public byte stars;
        public List<byte> starHistory = new List<byte>();

        /// <summary>
        /// The constructor sets nothing itself, so the byte fields start at 0, name at null and
        /// starHistory as an empty list.
        /// </summary>
        public NPCCafeInfo()
        {
        }
    }
}
