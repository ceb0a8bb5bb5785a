/*
 * Central table of tuning numbers, feature flags, colour tags, text arrays and integer code
 * groups, all public static members, most of them writable fields that any code can reassign at
 * runtime for every later reader. The nested classes only group related codes; the ones declared
 * const can serve as switch case labels, the static int ones cannot. Three methods derive dish
 * proficiency levels from the shared dishProficencyThreshold array, so editing that array shifts
 * all three results together. GetServerURL takes its address from the environment before falling
 * back to a built-in default.
 */
using UnityEngine;

public class GameConfig
{
    /// <summary>
    /// No units are attached to these numbers here; their meaning is set by whatever code reads
    /// each field, and a change reaches every reader at once.
    /// </summary>
    public static int totalTimeForDailyMode = 50;
    public static int DailyModeHelpAddTime = 30;
    public static int DailyModeHelpAddCustomer = 3;
    public static int customerBasicWaitDuration = 30;
    public static int customerBasicWaitDurationInQueue = 60;
    public static int checkerHardnessCount = 5;
    public static int maxDaysPerMonth = 5;
    public static int maxEmployee = 0;
    public static int ingredientDeliveryTime = 10;
    public static int ingredientWarningThreshold = 2;
    /// <summary>
    /// These four ids, 99999 and 19997 to 19999, differ from each other and sit far above the small
    /// settings around them, so a check against one never matches another.
    /// </summary>
    public static int storageObjectId = 99999;
    public static int childhoodFriendPeopleType = 19999;
    public static int foodAssoPeopleType = 19998;
    public static int tigerMachineBossType = 19997;
    public static int maxStenima = 20;
    public static int defaultMaxMood = 50;
    public static int buildingBaseRent = 1000;
    public static int relationDelta_satisfied_InLevel = 5;
    public static int relationDelta_gotAllDish_InLevel = 3;
    public static float customerFlow_basic = 0.0f;
    public static float customerFlow_reputationMax = 0.2f;
    public static int customerFlow_reputationThreshold = 6000;
    public static float customerFlow_starCoef = 0.05f;
    public static int instanceTimeMax = 200;
    public static float foodGive2CustomerDistThreshold = 0.3f;
    public static int shopStarThreshold1 = 5;
    public static int shopStarThreshold2 = 10;
    public static int shopStarThreshold3 = 15;
    public static float skillTooMuchPercent = 0.07f;
    public static int tempLaborWorkingDays = 7;
    public static bool bAutoFindIngredientDestination = true;
    public static bool bHideTakeoutResult = false;
    public static bool bEnergyMode = false;
    public static bool bHideWeekEnd = false;
    public static bool bVibrate = true;
    public static bool bAutoCloudSave = true;
    public static int autoCloudSaveDays = 15;

    /// <summary>
    /// Each tag is a bracketed hex code; the tips below open highlighted text with the same tag
    /// text as highLightColorCode and close it with [-].
    /// </summary>
    public static string itemNameColorCode = "[f0a539]";
    public static string peoleNameColorCode = "[f3327a]";
    public static string buildingNameColorCode = "[ac32f3]";
    public static string highLightColorCode = "[f56b0e]";
    public static string commonTextColorCode = "[3a3a3a]";
    public static string positiveTextColorCode = "[008AFF]";
    public static string negativeTextColorCode = "[FF5900]";
    /// <summary>
    /// Unity's Color constructor takes components from 0 to 1, so these 0-to-255 values are divided
    /// by 255; the next two colours give their components directly in the 0-to-1 range.
    /// </summary>
    public static Color cookSkillColorCode = new Color(255f / 255f, 142f / 255f, 0f / 255f);
    public static Color positiveSkillColorCode = new Color(0f, 0.44f, 0.514f);
    public static Color negativeSkillColorCode = new Color(1f, 0.35f, 0f);

    /// <summary>
    /// Per-day caps only; nothing in this class counts uses, so the count has to be kept and
    /// compared by the caller.
    /// </summary>
    public static int maxTimesAdv2ManaPerDay = 5;
    public static int maxTimesAdv2GiftBoxPerDay = 5;
    /// <summary>
    /// From here on, each IAP-suffixed value is smaller than its unsuffixed partner, for example
    /// manaGotFromAdv 50 against manaGotFromAdvIAP 3 and manaCostForInstance 40 against 20;
    /// manaCostForRefreshTempLabor and manaCostForPoint have no IAP partner.
    /// </summary>
    public static int manaGotFromAdv = 50;
    public static int manaGotFromAdvIAP = 3;
    public static int manaCostForInstance = 40;
    public static int manaCostForInstanceIAP = 20;
    public static int manaCostForInstance2 = 20;
    public static int manaCostForInstance2IAP = 10;
    public static int manaCostForBuyIngredientInBattle = 20;
    public static int manaCostForBuyIngredientInBattleIAP = 5;
    public static int manaCostForTigerMachineTicket = 50;
    public static int manaCostForTigerMachineTicketIAP = 10;
    public static int manaCostForChallengeTicket = 50;
    public static int manaCostForChallengeTicketIAP = 10;
    public static int manaCostForRefreshTempLabor = 40;
    public static int manaCostForRefreshStore = 40;
    public static int manaCostForRefreshStoreIAP = 10;
    public static int manaCostForModifyName = 200;
    public static int manaCostForModifyNameIAP = 100;
    public static int manaCostForPoint = 100;

    /// <summary>
    /// Codes sit in the 212 to 217 block, one per member; CoinWay below uses the 312 to 318 block,
    /// so the two groups never share a value.
    /// </summary>
    public class ManaWay
    {
        public static int mw_achivement = 212;
        public static int mw_adv = 213;
        public static int mw_instance = 214;
        public static int mw_dailyTask = 215;
        public static int mw_mainTask = 216;
        public static int mw_signIn = 217;
    }

    /// <summary>
    /// Like ManaWay these are static int fields rather than const, so they can be reassigned at
    /// runtime and cannot appear as switch case labels.
    /// </summary>
    public class CoinWay
    {
        public static int cw_achivement = 312;
        public static int cw_tigerMachine = 313;
        public static int cw_instance = 314;
        public static int cw_dailyTask = 315;
        public static int cw_mainTask = 316;
        public static int cw_signIn = 317;
        public static int cw_diamond = 317;
        public static int cw_shopRunByNPC = 317;
        public static int cw_newbieGuideHelp = 318;
    }

    /// <summary>
    /// min and max bound the numbered regions 1 to 9, so a loop from min to max inclusive visits
    /// northwest through mintai and skips commonChina (0).
    /// </summary>
    public class FoodRegion {
        public static int commonChina = 0;
        public static int min = 1;
        public static int northwest = 1;//西北
        public static int north = 2;//北方
        public static int guagndong = 3;//广东
        public static int southwest = 4;//西南
        public static int japan = 5;//日本
        public static int western = 6;//西式
        public static int shanghai = 7;//沪上        
        public static int huguang = 8;//湖广   
        public static int mintai = 9;//闽台  
        public static int max = 9;
    }

    /// <summary>
    /// min and max give the inclusive range 1 to 10, noodle through dessert, so common (0) and dish
    /// (11) both fall outside a loop over that range.
    /// </summary>
    public class FoodCategory {
        public static int common = 0;
        public static int min = 1;
        public static int noodle = 1;//面（写死）
        public static int riceNoodle = 2;//粉（写死）
        public static int soup = 3;//汤（写死）
        public static int dumpling = 4;//饺（写死）
        public static int bread = 5;//饼（写死）
        public static int rice = 6;//饭（写死）
        public static int meat = 7;
        public static int snack = 8;
        public static int drink = 9;
        public static int dessert = 10;
        public static int dish = 11;
        public static int max = 10;
    }

    /// <summary>
    /// Effect codes run 1 to 24 with no gaps, each a distinct value; being static int rather than
    /// const, they cannot be used as switch case labels.
    /// </summary>
    public class ManageSkillEffectType {
        public static int customerFlow = 1;
        public static int addtionalCustomer = 2;
        public static int dishOrderIntension = 3;
        public static int additionalDishOrder = 4;
        public static int incomeDelta = 5;
        public static int noCorruption = 6;
        public static int ingredientLost = 7;
        public static int ingredientConsumption = 8;
        public static int change2GetMoreReputation = 9;
        public static int change2NoReputation= 10;
        public static int positiveEffectAmplifier = 11;
        public static int negativeEffectAmplifier = 12;
        public static int positiveEffectStopper = 13;
        public static int noSpecialCustomer = 14;
        public static int customerWaitTime = 15;
        public static int levelTime = 16;
        public static int accidentEffectAmplifier = 17;
        public static int accidentOccurance = 18;
        public static int aidEffect = 19;
        public static int specialCustomer = 20;
        public static int taskHelper = 21;
        public static int tip = 22;
        public static int autoAssignFood = 23;       
        public static int DishCategoryExpertise = 24;   
    }

    /// <summary>
    /// Declared const, so the values are fixed at compile time and usable as case labels. Codes run
    /// 1 to 20 consecutively, then rob jumps to 30.
    /// </summary>
    public class NPCInterativeCmdType {
        public const int chat = 1;
        public const int compliment = 2;
        public const int humiliation = 3;
        public const int giveGift = 4;
        public const int demandGift = 5;
        public const int becomeFriend = 6;
        public const int dating = 7;
        public const int confession = 8;
        public const int engage = 9;
        public const int anlian = 10;
        public const int study = 11;
        public const int teach = 12;
        public const int employ = 13;
        public const int fire = 14;
        public const int gossip = 15;
        public const int breakup = 16;
        public const int divorce = 17;
        public const int visit = 18;
        public const int fight = 19;
        public const int traval = 20;
        public const int rob = 30;
    }

    /// <summary>
    /// ConditionTypeDisposition, ConditionTypeCharm and ConditionTypeGoodness further down reuse 1,
    /// 2 and 3, matching disposition, charm and goodness here; strength and relation have no
    /// condition type.
    /// </summary>
    public class PersonalityType {
        public const int disposition = 1;
        public const int charm = 2;
        public const int goodness = 3;
        public const int strength = 4;
        public const int relation = 5;
    }

    /// <summary>
    /// Values fall in two blocks: 0 to 3 for the first four members, and 10 upward for the
    /// order-related members.
    /// </summary>
    public class CustomerTalkOnOrder {
        public const int hello = 0;
        public const int favoriteDish = 1;
        public const int favoriteIngridient = 2;
        public const int cheap = 3;
        public const int orderMore = 10;
        public const int orderLess = 11;
        public const int orderExpensive = 12;
        public const int orderCheap = 12;
    }

    /// <summary>
    /// Codes run 0 to 14, then 16 to 22, then employeeResign at 30; no member holds 15.
    /// </summary>
    public class WorldEventType {
        public const int none = 0;
        public const int relationValue = 1;
        public const int relationType = 2;
        public const int newbieGuide = 3;
        public const int ingredientAvailable = 4;
        public const int popularity = 5;
        public const int customerFlow = 6;
        public const int interactiveCmdModification = 7;
        public const int interactiveCmd = 8;
        public const int shopStar = 9;
        public const int payRent = 10;
        public const int diaglog = 11;
        public const int challengeAvailable = 12;
        public const int weather = 13;
        public const int challengeUnavailable = 14;
        public const int takeoutPossibility = 16;
        public const int newShopDecorationDone = 17;
        public const int shopRelatedDialog = 18;
        public const int travelGift = 19;
        public const int showTips = 20;
        public const int wantGift = 21;
        public const int quizContest = 22;
        public const int employeeResign = 30;
    }

    /// <summary>
    /// Codes run 1 to 34 with no gaps, one per member, so the next free value is 35.
    /// </summary>
    public class AchievementType {
        public const int coinsEarndInShop = 1;
        public const int maxIncomeSingleDay = 2;
        public const int totalCookScore = 3;
        public const int maxProficencyLevel = 4;
        public const int maxStar = 5;
        public const int maxCafeCount = 6;
        public const int maxCombo = 7;
        public const int maxReputation = 8;
        public const int totalEmployee = 9;
        public const int totalDishLearnedInCategory = 10;
        public const int de = 11;
        public const int df = 12;
        public const int totalFoodsGot = 13;
        public const int totalPeopleKnown = 14;
        public const int totalAcquaintances = 15;
        public const int totalFriends = 16;
        public const int totalLovers = 17;
        public const int marriage = 18;
        public const int buyRealEstate = 19;
        public const int advGiftBox = 20;
        public const int buyIngredient = 21;
        public const int applyIngredient = 22;
        public const int buyEquipment = 23;
        public const int useItem = 24;
        public const int maxDishLevel = 25;
        public const int chefContestWin = 26;
        public const int cafeLevel = 27;
        public const int cafeStar = 28;
        public const int getStarPoint = 29;
        public const int chefContest = 30;
        public const int completeRoom = 31;
        public const int recruit = 32;
        public const int buyRoomDeco = 33;
        public const int doDishTutorial = 34;
    }

    /// <summary>
    /// start and end give the inclusive range 1 to 21 for loops over every task type; start shares
    /// 1 with coinsEarndInShop and end shares 21 with advGiftBox, so both bounds are real types. A
    /// type added after advGiftBox sits outside that range unless end is raised.
    /// </summary>
    public class DailyTaskType {
        public const int start = 1;
        public const int coinsEarndInShop = 1;
        public const int dailyInstancePlayed = 2;//日常模式结束
        public const int chatDone = 3;
        public const int datingDone = 4;
        public const int bookStoreVisited = 5;//书店探索
        public const int employeeTranined = 6;//逐鹿戏台
        public const int dailyInstanceTaskDone = 7;
        public const int newDishLearned = 8;
        public const int tigerMachine = 9;
        public const int recuit = 10;
        public const int cafeUpgrade = 11;
        public const int newDishOnMenu = 12;
        public const int dishProficencyLevelUp = 13;
        public const int upgradeEquipment = 14;
        public const int eatFood = 15;
        public const int workOT = 16;
        public const int buyDeco = 17;
        public const int combo = 18;
        public const int employeeCmd = 19;
        public const int chefContest = 20;
        public const int advGiftBox = 21;
        public const int end = 21;
    }

    //食材种类，即IngredientConfig.kind
    public enum IngredientKind { Addition = 0, Stuffing = 1, Wrapper = 2, Mix = 3, SemiDish = 4 }
    //道具卡（背包物品107）的effectParam1
    public enum ItemCardFunction { FreeBuyIngredientCard = 7 }
    //背包分类：食物是category小于100的全部物品
    public const int bagItemCategory_Food = 1, bagItemCategory_Recipe = 102, bagItemCategory_Misc = 103, bagItemCategory_Jewelry = 104, bagItemCategory_Course = 105, bagItemCategory_Coupon = 106;
    //角色特殊状态
    public const int StatusNormal = 0, StatusTravel = 1, StatusSick = 2, StatusHospital = 3, StatusPrison = 4, statusTerroristAttack = 5, StatusTrainTraining = 6;
    //技能条件：类型为PersonalityType的性格、魅力、立场；D大于，S小于
    public const int ConditionTypeNone = 0, ConditionTypeDisposition = 1, ConditionTypeCharm = 2, ConditionTypeGoodness = 3;
    public const int ConditionOperatorD = 1, ConditionOperatorS = 2;

    /// <summary>
    /// Plain data record with no logic: an id with its question and answer text.
    /// </summary>
    public class FAQItem
    {
        public int id;
        public string question;
        public string answer;
    }

    /// <summary>
    /// Ascending proficiency cutoffs: entry i is the lowest proficiency counted as level i+1, so 50
    /// starts level 1 and 1500 starts level 5. GetDishProficencyLevel reads indices 0 to 4
    /// directly, so the array needs at least five entries.
    /// </summary>
    public static int[] dishProficencyThreshold = new int[] { 50, 150, 500, 1000, 1500 };
    public static int minutesBetween2CookTrain = 5;
    public static int maxTimesAdv2Points = 3;
    public static int deltaRelationCoefForChat = 5;
    public static int deltaRelationCoefForGift = 1;
    public static int deltaRelationCoefForInjureOrPrison = 2;
    public static int deltaRelationCoefForBirthdayGift = 4;
    public static int dayCoefForTrain = 5;
    public static int manaCoefForTrain = 100;
    public static int mana4Instance = 1;
    static string officalServerURL = "https://game.example/cooker/server/";
    static string officalServerURLTW = "https://game.example/cookertc/server/";
    static string testServerURL = "https://game.example/testcooker/server/";
    static string debugServerURL = "http://203.0.113.10:8999/server/";
    /// <summary>
    /// Walks the cutoffs in order and returns how many of the first five the value has reached,
    /// from 0 to 5. Comparisons are strict less-than, so hitting a cutoff exactly counts: p = 49
    /// gives 0, p = 50 gives 1, p = 499 gives 2, p = 500 gives 3, and any p of 1500 or more gives
    /// 5; negative p gives 0.
    /// </summary>
    public static int GetDishProficencyLevel(int p)
    {
        int retValue = 0;
        if (p < dishProficencyThreshold[0])
        {
            retValue = 0;
        }
        else if (p < dishProficencyThreshold[1])
        {
            retValue = 1;
        }
        else if (p < dishProficencyThreshold[2])
        {
            retValue = 2;
        }
        else if (p < dishProficencyThreshold[3])
        {
            retValue = 3;
        }
        else if (p < dishProficencyThreshold[4])
        {
            retValue = 4;
        }
        else {
            retValue = 5;
        }
        return retValue;
    }

    /// <summary>
    /// Returns the cutoff where the given level begins, the inverse of GetDishProficencyLevel:
    /// level 3 returns dishProficencyThreshold[2] = 500, and GetDishProficencyLevel(500) is 3.
    /// Levels 1 to 5 read the array; level 6, 0, negatives and anything above 6 all return 0. The
    /// range check uses Length + 1, so the valid span follows the array's size.
    /// </summary>
    public static int GetNextProficencyLevelValue(int level)
    {
        int retValue = 0;
        if (level > 0 && level < dishProficencyThreshold.Length+1)
        {
            retValue = dishProficencyThreshold[level - 1];
        }
        else if (level == dishProficencyThreshold.Length + 1) {
            retValue = 0;
        }
        return retValue;
    }

    /// <summary>
    /// Returns the array length, 5 at present, which equals the top value GetDishProficencyLevel
    /// can return; that method's branch chain is fixed at five, so the two stay equal only while
    /// the array holds five entries.
    /// </summary>
    public static int GetMaxProficencyLevel()
    {
        return dishProficencyThreshold.Length;
    }

    /// <summary>
    /// Returns the SANDBOX_SERVER_URL environment variable when it is set (e.g.
    /// "http://127.0.0.1:5123/", ending in a slash), else the official URL. The isTW flag is read
    /// from App.Game but does not affect the result.
    /// </summary>
    public static string GetServerURL()
    {
        bool isTW = App.Game.IsIAPEnabled;
        // The variable is read afresh on each call, so setting it in the process environment
        // changes the result without a restart; its value is returned as is, with no slash added.
        string sandboxServerURL = System.Environment.GetEnvironmentVariable("SANDBOX_SERVER_URL");
        return string.IsNullOrEmpty(sandboxServerURL) ? officalServerURL : sandboxServerURL;
    }

    /// <summary>
    /// Hint lines shown as plain strings; highlighted parts open with the same tag text as
    /// highLightColorCode and close with [-], but the tag is written into each string, so editing
    /// that field does not recolour these.
    /// </summary>
    public static string[] tips =
    {
        "餐厅的口碑越高， 光顾的顾客越多"
        ,"每次营业都会消耗一天时间"
        ,"满足顾客的所有需求，就会获得口碑"
        ,"新购买的原料，需要在厨房配置，才能做出新品"
        ,"每单外卖能额外赚[f56b0e]2元[-]"
        ,"营业时可以调整排队队伍的数量"
        ,"雇佣合适的员工来帮助你获得更高的营业收入"
        ,"升级餐厅就可以雇佣更多的员工"
        ,"除非停职或解雇员工，否则就要支付工资"
        ,"员工的心情会影响其能力的发挥"
        ,"营业时，也可以点柜台右边的菜单来查看菜谱"
        ,"稀有技能[f56b0e]传菜高手[-]，自动分配食物给顾客"
        ,"稀有技能[f56b0e]精力旺盛[-]，可以增加营业时间"
        ,"稀有技能[f56b0e]冰雪精灵[-]，让制冰机自动工作"
        ,"这个世界里，每月只有[f56b0e]15天[-]"
        ,"在厨房里可以购买和升级设备并配置原料"
        ,"不同的设备和原料组合，会导致店铺菜单变化"
        ,"餐厅的[f56b0e]星级越高[-]，不但能吸引[f56b0e]更多的顾客[-]，菜品也能卖出[f56b0e]更高的价格[-]"
        ,"大多数水果，只有在对应的[f56b0e]季节[-]才能买到"
        ,"餐厅升级时会解锁新菜品"
        ,"连续不间断的上菜， 会得到额外的店铺[f56b0e]口碑[-]"
        ,"原料耗尽时，补货需要一定时间。账单在下月1日付清"
        ,"每月1日要交房租和发薪水"
        ,"在营业时制作菜品会提高[f56b0e]造诣[-]，造诣越高，菜品就能卖出[f56b0e]更高的价格[-]"
        ,"营业前吃早餐，可以增加当天的营业时间"
        ,"聘请了员工之后，记得安排他们到店里工作"
        ,"自身的[f56b0e]魅力[-]越高，越容易获得好感"
        ,"自身的[f56b0e]体能[-]越高，营业时间越长"
        ,"积攒口碑餐厅就会升级"
        ,"滚动屏可以向左滑动哦"
        ,"餐厅升级时会解锁新菜品"};

    /// <summary>
    /// Eight descriptions of two to four lines each, split with \n, with emphasis using the same
    /// written-in tag and [-] closer as the tips.
    /// </summary>
    public static string[] manageTrainTypesDesc = 
        { 
            "充分了解自我\n[f56b0e]强化某个正面特征的效果[-]",
            "顽石还是璞玉？只有试试才知道\n[f56b0e]平庸[-]的角色，[f56b0e]可能获得符合自身属性的特征[-]",
            "感受世间的真善美\n角色的[f56b0e]立场向无私方向[-]演化\n概率消除与立场相关的负面特征",
            "感受竞争的残酷\n角色的[f56b0e]立场向自私方向[-]演化\n概率消除与立场相关的负面特征",
            "爱拼才会赢\n角色的[f56b0e]性格向主动方向[-]演化\n概率消除与性格相关的负面特征",
            "人生太渺小\n角色的[f56b0e]性格向被动方向[-]演化\n概率消除与性格相关的负面特征",
            "对自己要狠一点！\n[f56b0e]概率额外获得一个符合自身属性的特征\n（每个角色最多只能有2个特征）[-]",
            "中正平和才是正道\n角色的[f56b0e]立场和性格变为中庸和沉稳[-]\n并消除所有特征"
            };
}
