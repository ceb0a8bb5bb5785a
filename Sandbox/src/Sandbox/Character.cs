/*
 * Models one simulated person: identity, randomly rolled traits, social id lists, a bag of items,
 * cooking and management skills, and a timed special status. Create rolls every trait in a fixed
 * order, and GenerateSkills can then add cooking skills, dishes and management skills.
 * InteractWithOther drives social behaviour. FindAvailableCmd filters
 * World.instance.allInteractCmdList, each remaining command gets a wish score, and one of the
 * first sorted wishes is chosen. PrepareInteractCmdData then picks an item, building or dish id
 * for it, and PerformInteractCmd sends it to a handler. Handlers change relation values through
 * World.instance, set the type on the shared Relation, mirror links in both characters' lists, and
 * may start hospital or prison statuses, which then block movement through CanMove.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sandbox
{
    /// <summary>
    /// Public fields hold almost all state. Other characters are referenced by id in plain int
    /// lists and resolved through the world only when needed, so both sides of a link must be
    /// updated together, as the relation helpers below do.
    /// </summary>
    public class Character
    {
        /// <summary>
        /// Create assigns it once from World.instance.GenCharacterID. It is the value stored in
        /// Relation.c1ID and c2ID and in other characters' id lists, so changing it later would
        /// leave those entries pointing at the old id.
        /// </summary>
        public short characterID;
        public string surName;
        public string name;
        /// <summary>
        /// RandomName uses it to choose the first-name pool. PerformInteractCmdEngage and
        /// PerformInteractCmdConfression compare it for equality, and equal values cut the chance
        /// by 30.
        /// </summary>
        public int gender;               //0: male, 1: female
        public int bornAge;
        /// <summary>
        /// PerformInteractCmdGiveGift compares this and birthDay with the world's current month and
        /// day to choose the birthday gift coefficient.
        /// </summary>
        public int birthMonth;           //1-12
        /// <summary>
        /// Create draws it from 1 to GameConfig.maxDaysPerMonth inclusive, because the integer
        /// Random.Range excludes its upper bound.
        /// </summary>
        public int birthDay;             //1-31
        public int birthCity;
        public int birthBlock;

        public rolePartsNew.BodyPartParam bodyParam;  //外观

        /// <summary>
        /// Switches behaviour in many places: which commands FindAvailableCmd offers, achievement
        /// notifications, the dating branch, which block the date building comes from, whether
        /// studied dishes arrive as book items, and whether HasSkill2Learn applies bPlayerCanLearn.
        /// </summary>
        public bool bPlayer = false;
        //基础属性（影响评分）
        public int looking;
        /// <summary>
        /// Create draws it below max_charm, and ChangeAttribute clamps it to min_charm..max_charm,
        /// so GetCharmLevel (charm / 10) stays in 0 to 4. That level feeds the relation formula and
        /// adds charmLevel * 10 - 20 to the befriend, engage and confess chances.
        /// </summary>
        public int charm;        //魅力                //agility
        /// <summary>
        /// The relation formula splits it at max_disposition / 2, which is 24 in integer division,
        /// so 0 to 23 is one side and 24 to 48 the other. Several wish terms subtract 24.5
        /// (max_disposition * 0.5f) instead, while the base personality term in InteractWithOther
        /// subtracts 24.
        /// </summary>
        public int disposition;  //性格                //strength
        /// <summary>
        /// Uses the same 24 split as disposition in the relation formula. In the wish code, higher
        /// goodness favours giving and teaching. Demanding and robbing use max_goodness - goodness,
        /// so lower goodness favours them.
        /// </summary>
        public int goodness;     //立场                 //intelligence
        public int flavour;      //口味                 //
        /// <summary>
        /// Only the difference to the other character matters. Fights and robbery can succeed only
        /// when it is positive, with a Dice(30 + difference) roll.
        /// </summary>
        public int strength;     //体质                 //
        //目标偏好（喜好，影响约会、结婚不同结果的概率）
        public float lookingPreference;
        /// <summary>
        /// These floats, drawn in 0 to 2, weight the terms in
        /// CalcRelationValueChangeByCharacterPersonality and CalcCharacterFitness. They are read
        /// from the second character argument, cc, so they describe how cc judges c. A value of 0
        /// removes that term entirely.
        /// </summary>
        public float charmPreference;
        public float goodnessPreference;
        public float dispositionPreference;
        public int lookingPreferenceBase;
        /// <summary>
        /// Subtracted from c's charm level in the charm term. With cc's base at 2, a c at charm
        /// level 4 adds 2 * charmPreference and a c at level 0 subtracts 2 * charmPreference.
        /// </summary>
        public int charmPreferenceBase;
        //已有社会关系数
        public int relationVarationTimeCoefForFriends;
        public int relationVarationTimeDurationForFriends;
        public int relationVarationTimeCoefForOthers;
        public int relationVarationTimeDurationForOthers;
        //父母、子女、夫妻
        public int spouse;               //配偶
        /// <summary>
        /// The wish code for gifts, robbery and teaching compares parent ids directly with
        /// other.characterID. Mother and Father resolve them to objects on demand.
        /// </summary>
        public int mother;
        public int father;
        /// <summary>
        /// Kept apart from spouse. AddMarrage and Divorce set both together, but Create can set
        /// married without any spouse, and the confession chance reads only this flag, on both
        /// characters.
        /// </summary>
        public bool married;
        //年龄、地址、财产
        public int currentAge;           //年龄        
        /// <summary>
        /// An NPC uses its city and block ids to find dating buildings in PrepareInteractCmdData.
        /// They also appear in relationship log lines.
        /// </summary>
        public int cityID;                   //所在城市
        public int blockID;                  //所在街区
        /// <summary>
        /// Create gives it a new Location. PerformInteractCmd and CreateRelationshipWith read it to
        /// name the building in log lines, and StartSpecialStatus rewrites its buildingID for
        /// prison and hospital.
        /// </summary>
        public Location currentLocation;
        public Location homeLocation;
        public Location workLocation;
        //烹饪技巧属性
        public int performance;
        public int artistic;
        public int plot;
        public int scene;
        public int amusement;
        //烹饪喜好
        public int favoriteDish;         //喜欢的菜品
        /// <summary>
        /// Create draws the favourite ingredient and dish first, then redraws each dislike until it
        /// differs. A favourite and its matching dislike therefore never share an id.
        /// </summary>
        public int favoriteIngredient;   //喜欢的食材
        public int dislikeDish;          //讨厌的菜品
        public int dislikeIngredient;    //讨厌的食材
        /// <summary>
        /// Indexes into foodRegionPreferenceCoef and foodCategoryPreferenceCoef, found by
        /// GenerateFoodItemPreference. GetFoodLikeString and GetFoodDisLikeString turn them into
        /// names.
        /// </summary>
        public int mostLikeFoodRegion;
        public int mostDislkeFoodRegion;
        public int mostLikeFoodCategory;
        public int mostDisikeFoodCategory;
        //经济状态
        public int occupation_category;
        /// <summary>
        /// Only UpdateOccupation sets it here. The pair (13, 5) is what IsJobless tests, what
        /// CanBeEmployee accepts, and what command 14 assigns to its target.
        /// </summary>
        public int occupation_level;
        /// <summary>
        /// Create draws it from 0 to 99.
        /// </summary>
        public int priceSensitivity;     //价格敏感度，影响消费、定价、议价
        //社会状态
        public List<int> friends = new List<int>();
        /// <summary>
        /// AddLover and RemoveLover keep it symmetric. Confession and break-up read it, and the
        /// divorce and break-up chances rise by 20 when the target holds more than one lover.
        /// </summary>
        public List<int> lovers = new List<int>();
        /// <summary>
        /// One-sided: command 10 adds the target to the actor's list only. It raises flattery and
        /// dating wishes and decides whether command 8 gets its disposition-scaled bonus.
        /// </summary>
        public List<int> lovelorn = new List<int>();
        /// <summary>
        /// AddDislike and RemoveDislike keep it symmetric without touching the relation type.
        /// </summary>
        public List<int> dislike = new List<int>();
        /// <summary>
        /// AddEnemy and RemoveEnemy keep it symmetric. Fights and robbery always add the pair,
        /// whatever the outcome.
        /// </summary>
        public List<int> enemy = new List<int>();
        /// <summary>
        /// AddAcquaintance adds both sides and AddFriend removes both sides, so a pair is not left
        /// in both lists after befriending.
        /// </summary>
        public List<int> acquaintances = new List<int>();
        /// <summary>
        /// Children and siblings block confession and command 10. Together with mother and father,
        /// they count as family in the gift, robbery and teaching wishes.
        /// </summary>
        public List<int> children = new List<int>();
        public List<int> siblings = new List<int>();
        //食物偏好
        public float[] foodRegionPreferenceCoef = new float[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
        /// <summary>
        /// Same layout for food categories. GetPreferenceCoef reads it with item.category.
        /// </summary>
        public float[] foodCategoryPreferenceCoef = new float[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
        //送礼记录
        public int[] giftGotByPlayerThisMonth = new int[5];         //玩家本月送出的礼物。最多5个不重复
        //和玩家的交互
        public bool bAlreadyChatWithPlayer;                         //闲聊
        public bool bAlreadyGotGiftWithPlayer;                      //收礼
        public bool bAlreadyDateWithPlayer;                         //约会  
        public bool bPositionCalculated;                            //为了聊天再约会而计算了位置
        /// <summary>
        /// Set on both characters when a date is scheduled, and cleared on both by
        /// HandleDatingResult. While it is set, the dating wish drops by 100, and a player's next
        /// dating command resolves the date instead of scheduling one.
        /// </summary>
        public bool bWaitForDatingCompleted;
        /// <summary>
        /// Holds the houseId that PrepareInteractCmdData chose for the date. HandleDatingResult
        /// sets it to -1.
        /// </summary>
        public int bDatingBuildingId;
        /// <summary>
        /// Partner of the pending date, stored on both sides so each points at the other. It is -1
        /// once cleared.
        /// </summary>
        public int datingCharacterId;
        /// <summary>
        /// The date's day, month and year come from World.instance.NextDay, NextDayMonth and
        /// NextDayYear, copied identically to both characters.
        /// </summary>
        public int datingYear;
        public int datingMonth;
        public int datingDay;
        //NPC和NPC的交互
        public World.InteractCmd currentCmd;
        public Character currentCmdObjective;
        public int currentRelationType;
        public int currentRelationValue;
        //返程带礼物给玩家
        public bool bTravelGift2Player;
        public int travelGiftId;
        //特殊状态
        public int specialStatus = 0;        //RelationManager.SpecialStatus
        public int latestSpecialStatus;     //最近一次特殊状态
        public int yearLastSpecialStatus = 1;
        public int monthLastSpecialStatus = 1;
        public int dayLastSpecialStatus = 1;
        /// <summary>
        /// Counts down once per UpdateSpecialStatus call. StartSpecialStatus sets 2 to 4 when no
        /// duration is given.
        /// </summary>
        public int specialStatusDaysLeft;
        /// <summary>
        /// For travel, StartSpecialStatus stores the destination city id here.
        /// PrepareInteractCmdData later draws the travel food gift from that city.
        /// </summary>
        public int specialStatusParam1;
        public int specialStatusParam2;
        public int specialStatusParam3;
        /// <summary>
        /// Set when a status runs out, and in this code cleared only by StartSpecialStatus. It
        /// therefore stays true on later days until a new status begins, and keeps the travel gift
        /// wish at 999 while the latest status was travel.
        /// </summary>
        public bool specialStatusJustFinished = false;
        //管理技能
        public int manageSkillInTrainning = 0;            //正在进行培训的技能
        public int currentTrainType;
        //日志
        public List<string> log = new List<string>();  
        //菜品技能
        public List<int> skills = new List<int>();      //烹饪技能表
        /// <summary>
        /// Management skill ids. UpgradeManageSkill swaps an entry in place, and GenerateSkills
        /// adds distinct ids only.
        /// </summary>
        public List<int> manageSkills = new List<int>();      //管理技能表
        //菜品
        public List<DishLearned> dishesLearned = new List<DishLearned>();     
        //资产
        public int money;
        /// <summary>
        /// Maps item id to count. RemoveItemInBag deletes a key once its count reaches zero, so
        /// Count is the number of distinct items actually held.
        /// </summary>
        public Dictionary<int, int> itemsInBag = new Dictionary<int, int>();            //引用物品表的id, 值为数量
        //可参考数值
        public int mood;                     //人物依托在其他人掌控事件的情绪值
        public int specialRelationship;      //与玩家角色的特殊关系

        //临时角色
        public bool bTemp;
        public int tempCharacterExistDays;      //临时角色存在时间，到期后会随机进入一个城市
        /// <summary>
        /// CompareFollow sorts characters with this set ahead of the rest.
        /// </summary>
        public bool bFollowedByPlayer;          //训练时跟着玩家的自动跟随状态

        public static int min_age = 50;
        public static int max_age = 15;
        public static int min_looking = 0;
        /// <summary>
        /// Used as the exclusive upper bound of Random.Range in Create, so uniform draws give 0 to
        /// 48 and levels (value / 10) of 0 to 4.
        /// </summary>
        public static int max_looking = 49;
        public static int min_charm = 0;
        public static int max_charm = 49;
        /// <summary>
        /// The relation formula takes half of these as max / 2 = 24, while the wish code uses 24.5.
        /// </summary>
        public static int max_disposition = 49;
        public static int max_goodness = 49;

        public static int min_relation = 0;
        /// <summary>
        /// Starting value for a relation created by CreateRelationshipWith(other), and the base
        /// that the study thresholds are added to.
        /// </summary>
        public static int baseRelation = 75;
        /// <summary>
        /// Divisor in GetRelationRatio. The relation display bands are 50 wide up to this value.
        /// </summary>
        public static int max_relation = 500;

        public static int min_strenght = 0;
        /// <summary>
        /// Exclusive upper bound for uniform strength draws, and the inclusive cap in
        /// ChangeAttribute.
        /// </summary>
        public static int max_strenght = 49;

        /// <summary>
        /// The float Random.Range includes its upper bound, so preferences lie in 0 to 2 inclusive.
        /// </summary>
        public static float max_preference = 2f;

        /// <summary>
        /// The surname is drawn once. Only the first name is redrawn until the full name is unused,
        /// so the loop relies on a free combination existing.
        /// </summary>
        public void RandomName()
        {
            // Without App.Game neither part of the name is assigned, so GetFullName returns
            // whatever the fields already hold.
            if (App.Game != null)
            {
                surName = App.Game.GDHolder.GetRandomSurName();

                // Create sets gender before calling this method, so the branch draws from the pool
                // that matches the final gender.
                if (gender == 0)
                {
                    name = App.Game.GDHolder.GetRandomMaleFirstName();
                    //循环直到随机出不重复的名字
                    while (World.instance.IsNameOccupied(GetFullName()))
                    {
                        name = App.Game.GDHolder.GetRandomMaleFirstName();
                    }
                }
                else
                {
                    name = App.Game.GDHolder.GetRandomFemaleFirstName();
                    while (World.instance.IsNameOccupied(GetFullName()))
                    {
                        name = App.Game.GDHolder.GetRandomFemaleFirstName();
                    }
                }
            }
        }

        /// <summary>
        /// Rolls a new character. A sex below 0 means a random gender. Order matters: gender is set
        /// before RandomName, the Locations are created before any later status or log code reads
        /// them, and GenerateFoodItemPreference runs last.
        /// </summary>
        public void Create(int sex = -1)
        {
            // The id comes from World.instance, so Create needs the world to exist.
            characterID = World.instance.GenCharacterID();

            if (sex < 0)
            {
                // The integer Random.Range excludes its top value, so this yields 0 or 1.
                gender = Random.Range(0, 2);     //0: male, 1: female
            }
            else
            {
                gender = sex;
            }

            homeLocation = new Location();
            currentLocation = new Location();

            RandomName();

            // Gives 1 to 12, since the upper bound 13 is excluded.
            birthMonth = Random.Range(1, 13);
            birthDay = Random.Range(1, GameConfig.maxDaysPerMonth + 1);
            bornAge = Random.Range(min_age, max_age);
            currentAge = bornAge;
            if (currentAge > 22)
            {
                // Only characters over 22 can start married, with a 30% chance (a roll of 7 to 9
                // out of 0 to 9). No spouse is assigned here.
                married = Random.Range(0, 10) > 6 ? true : false;
            }

            //有魅力基础值的概率是60%
            if (World.Dice(60))
            {
                charm = World.instance.randomND.Range(min_charm, max_charm);
                looking = World.instance.randomND.Range(min_looking, max_looking);
                strength = World.instance.randomND.Range(min_strenght, max_strenght);
            }
            else
            {
                // The fallback branch is uniform. Random.Range excludes 49, so each value lies in
                // 0 to 48 and its level in 0 to 4.
                charm = Random.Range(min_charm, max_charm);
                looking = Random.Range(min_looking, max_looking);
                strength = Random.Range(min_strenght, max_strenght);
            }
                        

            // Both draw 0 to 48 uniformly. That puts 24 possible values below the 24 split and 25
            // at or above it.
            disposition = Random.Range(0, max_disposition);
            goodness = Random.Range(0, max_goodness);

            priceSensitivity = Random.Range(0, 100);

            flavour = Random.Range(0, 30);

            //目标偏好值低于魅力值才有意义
            lookingPreference = Random.Range(0f, max_preference);
            // With float bounds Random.Range can return 0 or 2, so a preference can weight its
            // term anywhere from nothing to double.
            charmPreference = Random.Range(0f, max_preference);
            dispositionPreference = Random.Range(0f, max_preference);
            goodnessPreference = Random.Range(0f, max_preference);
            // The base values are levels from 0 to 4, compared against other characters' charm and
            // looking levels.
            charmPreferenceBase = World.instance.randomND.Range(min_charm, max_charm) / 10;
            lookingPreferenceBase = World.instance.randomND.Range(min_looking, max_looking) / 10;

            relationVarationTimeCoefForFriends = -1;
            relationVarationTimeDurationForFriends = 1;
            relationVarationTimeCoefForOthers = -1;
            relationVarationTimeDurationForOthers = 1;

            performance = World.instance.randomND.Range(1, 100);
            artistic = World.instance.randomND.Range(1, 100);
            plot = World.instance.randomND.Range(1, 100);
            amusement = World.instance.randomND.Range(1, 100);
            scene = World.instance.randomND.Range(1, 100);
                        
            //随机喜欢的食材和食谱
            if (App.Instance != null)
            {
                // The favourites are drawn first so that the two loops below can redraw each
                // dislike until it differs. Each loop ends only if the config offers at least two
                // ids.
                int id1 = App.Game.GDHolder.GetRandomIngredientID();
                favoriteIngredient = id1;
                int id2 = App.Game.GDHolder.GetRandomDishID();
                favoriteDish = id2;
                id1 = App.Game.GDHolder.GetRandomIngredientID();
                // Each dislike is redrawn until it differs from the matching favourite.
                while (id1 == favoriteIngredient)
                {
                    id1 = App.Game.GDHolder.GetRandomIngredientID();
                }
                dislikeIngredient = id1;
                id2 = App.Game.GDHolder.GetRandomDishID();
                while (id2 == favoriteDish)
                {
                    id2 = App.Game.GDHolder.GetRandomDishID();
                }
                dislikeDish = id2;
            }

            if (App.Game != null)
            {
                // The level is drawn for the chosen category. UpdateOccupation logs an error if
                // the pair has no career config, but stores it anyway.
                int id1 = App.Game.GDHolder.GetRandomCareerCategory();
                int id2 = App.Game.GDHolder.GetRandomCareerLevel(id1);
                UpdateOccupation(id1, id2);
            }

            // Runs last and overwrites every coefficient in the configured region and category
            // ranges, along with the four most-liked and most-disliked indexes.
            GenerateFoodItemPreference();
        }


        /// <summary>
        /// Builds region and category preferences the same way. Each slot in range gets 0.5, 1 or
        /// 1.5, two distinct slots are then forced to 0 and 2, and a scan over the whole array
        /// records the highest and lowest index.
        /// </summary>
        public void GenerateFoodItemPreference()
        {
            int r;

            // The indexes from min to max must stay below 20, the length of both coefficient
            // arrays. Slots outside that range keep 1, which can never beat the forced 0 and 2.
            for (r = GameConfig.FoodRegion.min; r <= GameConfig.FoodRegion.max; r++)
            {
                // Random.Range(2, 5) returns 2, 3 or 4, so pref is 1, 0 or -1 and the coefficient
                // is 1.5, 1 or 0.5.
                int pref = 3 - Random.Range(2, 5);
                foodRegionPreferenceCoef[r] = 1 + pref * 0.5f;
            }
            // Both bounds include max, because the integer Random.Range excludes its top value.
            int p1 = Random.Range(GameConfig.FoodRegion.min, GameConfig.FoodRegion.max + 1);
            int p2 = Random.Range(GameConfig.FoodRegion.min, GameConfig.FoodRegion.max + 1);
            // The redraw ends only when the range holds at least two indexes, since p1 and p2 must
            // differ.
            while (p2 == p1)
            {
                p2 = Random.Range(GameConfig.FoodRegion.min, GameConfig.FoodRegion.max + 1);
            }
            // Two distinct indexes are then forced to the extremes, 0 and 2. Every other value
            // lies between 0.5 and 1.5, so the scans below always pick p2 as the most liked and p1
            // as the most disliked.
            foodRegionPreferenceCoef[p1] = 0f;
            foodRegionPreferenceCoef[p2] = 2f;

            for (r = GameConfig.FoodCategory.min; r <= GameConfig.FoodCategory.max; r++)
            {
                int pref = 3 - Random.Range(2, 5);
                foodCategoryPreferenceCoef[r] = 1 + pref * 0.5f;
            }
            p1 = Random.Range(GameConfig.FoodCategory.min, GameConfig.FoodCategory.max + 1);
            p2 = Random.Range(GameConfig.FoodCategory.min, GameConfig.FoodCategory.max + 1);
            while (p2 == p1)
            {
                p2 = Random.Range(GameConfig.FoodCategory.min, GameConfig.FoodCategory.max + 1);
            }
            foodCategoryPreferenceCoef[p1] = 0f;
            foodCategoryPreferenceCoef[p2] = 2f;

            // The scans start from sentinels 100 and -100, so the first slot always sets both.
            // They cover all 20 slots, including those outside the configured ranges, which still
            // hold 1.
            int maxIndex = 0, minindex = 0;
            float min = 100, max = -100;
            // Strict comparisons keep the first index on a tie. After the forcing step there is
            // exactly one 2 and exactly one 0, so ties cannot decide the result.
            for (int i = 0; i < foodRegionPreferenceCoef.Length; i++)
            {
                if (foodRegionPreferenceCoef[i] > max)
                {
                    max = foodRegionPreferenceCoef[i];
                    maxIndex = i;
                }
                if (foodRegionPreferenceCoef[i] < min)
                {
                    min = foodRegionPreferenceCoef[i];
                    minindex = i;
                }
            }
            mostLikeFoodRegion = maxIndex;
            mostDislkeFoodRegion = minindex;

            // Reset before the category scan so that region results cannot carry over into it.
            maxIndex = 0;
            minindex = 0;
            min = 100;
            max = -100;
            for (int i = 0; i < foodCategoryPreferenceCoef.Length; i++)
            {
                if (foodCategoryPreferenceCoef[i] > max)
                {
                    max = foodCategoryPreferenceCoef[i];
                    maxIndex = i;
                }
                if (foodCategoryPreferenceCoef[i] < min)
                {
                    min = foodCategoryPreferenceCoef[i];
                    minindex = i;
                }
            }
            mostLikeFoodCategory = maxIndex;
            mostDisikeFoodCategory = minindex;
        }


        /// <summary>
        /// Stores the pair even when no career config matches it, and that case only produces an
        /// error log. App.Game must be set, since it is read without a null check.
        /// </summary>
        public void UpdateOccupation(int category, int level)
        {
            if (App.Game.GDHolder.GetCareerConfig(category, level) == null)
            {
                Logger.LogError("无法找到职业信息");
            }

            occupation_category = category;
            occupation_level = level;
        }

        public void Initialize()
        {
        }

        public void UpdateSelf()
        {
        }

        public void UpdateRelation()
        {

        }


        //与他人建立直接联系
        public void CreateRelationshipWith(Character other, int rValue, int rType = RelationType.unknown)
        {
            // Adds one Relation to World.instance.charRelations, with this character as c1ID and
            // other as c2ID. Neither character's id lists change. rValue must fit a short and
            // rType a byte, as both are cast.
            Relation rela = new Relation();
            rela.c1ID = characterID;
            rela.c2ID = other.characterID;
            rela.relationship = (short)rValue;
            rela.relationType = (byte)rType;
            World.instance.charRelations.Add(rela);
            Logger.LogCharacter(GetFullName() + "  街区：" + blockID + "   认识了" + other.GetFullName() + "  街区：" + other.blockID);
        }

        public void CreateRelationshipWith(Character other)
        {
            // This overload derives the value itself. Here other is cc, so the start value
            // reflects the other's preferences about this character. With every personality term
            // at 0 it is 75 + 1 = 76.
            Relation rela = new Relation();
            rela.c1ID = characterID;
            rela.c2ID = other.characterID;
            // The new relation starts at baseRelation (75), adjusted by personality fit with a
            // base of 1.
            rela.relationship = (short)(baseRelation + CalcRelationValueChangeByCharacterPersonality(1, this, other));
            rela.relationType = RelationType.unknown;
            // When the player creates the link, achievement notification 14 is checked with a
            // count of 1.
            if (bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).Check2ShowNewAchievementNotification(14, 1);
            }
            World.instance.charRelations.Add(rela);
            // The building at the current location only names the place in the log. It must
            // resolve, since its name is read directly.
            var cityInfo = World.instance.GetBuilding(currentLocation.cityID, currentLocation.blockID, currentLocation.buildingID);
            AddLog("在 " + GameConfig.buildingNameColorCode + cityInfo.name + "[-]   认识了" + GameConfig.peoleNameColorCode + other.GetFullName());
        }

        /// <summary>
        /// Writes the line twice: to Logger.LogCharacter with the full name in front, and to the
        /// log list with the world date in front.
        /// </summary>
        public void AddLog(string s)
        {
            Logger.LogCharacter(GetFullName() + s);
            // The date prefix is added after the Logger call, so only the stored copy carries it.
            s = World.instance.GetDateTimeString() + ": " + s;
            log.Add(s);
        }

        //分析可执行动作
        public List<World.InteractCmd> FindAvailableCmd(Character other)
        {
            // The relation may be null here. In that case only commands open to all relations are
            // offered.
            Relation relation = World.instance.GetRelationOf2Char(this, other);
            List<World.InteractCmd> availableCmds = new List<World.InteractCmd>();

            // The filters run in order: actor type, player target, actor mobility, all-relation
            // commands, then relation value and type. The first failing test skips the command.
            foreach (World.InteractCmd cmd in World.instance.allInteractCmdList)
            {
                if (bPlayer && !cmd.bAvailableForPlayer)
                {
                    continue;
                }
                else if (!bPlayer && !cmd.bAvailableForNPC)
                {
                    continue;
                }

                // Commands without bTargetPlayer are never offered against the player, whoever
                // acts.
                if (other.bPlayer && !cmd.bTargetPlayer)
                {
                    continue;
                }

                // CanMove does not depend on cmd, so a character who cannot move gets an empty
                // list.
                if (!CanMove())
                {
                    continue;
                }

                // Commands open to all relations skip the relation check, so they are offered even
                // when the two characters have no Relation yet.
                if (cmd.bAvailableForAllRelation)
                {
                    // When the target cannot move, only commands flagged
                    // bAvailableWhenSpecialStatus survive. A target in hospital or prison can
                    // still receive those commands.
                    if (other.CanMove())
                    {
                        availableCmds.Add(cmd);
                    }
                    else
                    {
                        if (cmd.bAvailableWhenSpecialStatus)
                        {
                            availableCmds.Add(cmd);
                        }
                    }

                    continue;
                }

                if (relation == null)
                {
                    continue;
                }

                // A positive requiredRelation needs a relation strictly above it. A negative
                // requiredRelation matches neither branch, so such a command is only offered when
                // bAvailableForAllRelation is set.
                if (cmd.requiredRelation > 0 && relation.relationship > cmd.requiredRelation)
                {
                    if (cmd.requiredRelationType.Count > 0)
                    {
                        if (cmd.requiredRelationType.Contains(relation.relationType))
                        {
                            if (other.CanMove())
                            {
                                availableCmds.Add(cmd);
                            }
                            else
                            {
                                if (cmd.bAvailableWhenSpecialStatus)
                                {
                                    availableCmds.Add(cmd);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With an empty type list, a relation above the threshold is enough. This
                        // branch adds the command without checking whether the target can move.
                        availableCmds.Add(cmd);
                    }
                }
                else if (cmd.requiredRelation == 0 && cmd.requiredRelationType.Count > 0)
                {
                    if (cmd.requiredRelationType.Contains(relation.relationType))
                    {
                        if (other.CanMove())
                        {
                            availableCmds.Add(cmd);
                        }
                        else
                        {
                            if (cmd.bAvailableWhenSpecialStatus)
                            {
                                availableCmds.Add(cmd);
                            }
                        }
                    }
                }
            }

            return availableCmds;
        }

        //执行动作
        public void InteractWithOther(Character other)
        {            
            var relation = World.instance.GetRelationOf2Char(this, other);
            var availableCmds = FindAvailableCmd(other);
            // A null relation stops here with an error, before any wish is scored, even though
            // commands open to all relations were found above.
            if (relation == null)
            {
                Logger.LogError("Error! ChatWithOther failed since relation between " + GetFullName() + " with " + other.GetFullName() + " is NULL!");
                return;
            }

            List<InteractCmdWish> cmdWishes = new List<InteractCmdWish>();

            //随机
            var randomCmdId = Random.Range(0, availableCmds.Count);

            foreach (var cmd in availableCmds)
            {
                InteractCmdWish w = new InteractCmdWish();
                // Every candidate starts at 100. A -100 penalty brings it to about zero, and
                // assigning -999 or 999 effectively decides it.
                w.wish = 100;
                w.cmdId = cmd.cmdID;

                //个性影响选择指令技能的概率
                int deltaValueForWish1 = Mathf.FloorToInt((goodness - max_goodness / 2) * (cmd.coefForGoodness) * goodnessPreference);
                int deltaValueForWish2 = Mathf.FloorToInt((disposition - max_disposition / 2) * (cmd.coefForDisposition) * dispositionPreference);
                w.wish += deltaValueForWish1 + deltaValueForWish2;

                // Random.Range(1, 10) adds 1 to 9, which breaks ties between otherwise equal
                // wishes.
                w.wish += UnityEngine.Random.Range(1, 10);

                // PerformInteractCmd sends command 4 to PerformInteractCmdGiveGift. With an empty
                // bag there is nothing to give, so the wish loses 100.
                if (cmd.cmdID == 4)
                {
                    if (itemsInBag.Count == 0)
                    {
                        w.wish -= 100;
                    }
                    // The gift term is centred on 24.5. Goodness 40 and disposition 10 give 15.5 -
                    // 14.5 = 1, so the wish gains 1.
                    float deltaGood4Give = goodness - max_goodness * 0.5f;
                    float deltaDisp4Give = disposition - max_disposition * 0.5f;
                    w.wish += UnityEngine.Mathf.FloorToInt(deltaGood4Give + deltaDisp4Give);

                    //根据喜好影响
                    if (friends.Contains(other.characterID))
                    {
                        // Only the first matching list in this else-if chain counts. A target in
                        // both friends and lovers gets the friend bonus of 10.
                        w.wish += 10;
                    }
                    else if (lovelorn.Contains(other.characterID))
                    {
                        w.wish += 20;
                    }
                    else if (lovers.Contains(other.characterID))
                    {
                        w.wish += 30;
                    }
                    else if (siblings.Contains(other.characterID) || mother == other.characterID || father == other.characterID || children.Contains(other.characterID))
                    {
                        w.wish += 10;
                    }
                    else if (dislike.Contains(other.characterID) || enemy.Contains(other.characterID))
                    {
                        // Dislike or enmity cancels the starting 100.
                        w.wish -= 100;
                    }
                }
                else if (cmd.cmdID == 5)
                {
                    // PerformInteractCmd sends command 5 to PerformInteractCmdDemandGift. A target
                    // with an empty bag has nothing to hand over.
                    if (other.itemsInBag.Count == 0)
                    {
                        w.wish -= 100;
                    }
                    // Lower goodness favours demanding. Goodness 10 gives 39 and disposition 40
                    // adds 15.5, so the wish gains floor(54.5) = 54.
                    float deltaGood5Demand = max_goodness - goodness;
                    float deltaDisp5Demand = disposition - max_disposition * 0.5f;
                    w.wish += UnityEngine.Mathf.FloorToInt(deltaGood5Demand + deltaDisp5Demand);
                }
                else if (cmd.cmdID == 2)
                {
                    //关系亲密的容易吹捧
                    if (CalcCharacterFitness(this, other) >= 5f)
                    {
                        // CalcCharacterFitness is called with this as c and other as cc, so it
                        // measures how other's preferences rate this character. The bonus needs
                        // both a fitness of at least 5 and a friend, lovelorn or lover link.
                        if (friends.Contains(other.characterID))
                        {
                            w.wish += 15;
                        }
                        else if (lovelorn.Contains(other.characterID))
                        {
                            w.wish += 25;
                        }
                        else if (lovers.Contains(other.characterID))
                        {
                            w.wish += 35;
                        }
                    }
                }
                else if (cmd.cmdID == 3)
                {
                    //关系疏远的容易贬低
                    if (CalcCharacterFitness(this, other) <= -5f)
                    {
                        // Command 3 gains only when fitness is -5 or below and the target is
                        // disliked or an enemy. Any fitness above -5 costs 50 instead.
                        if (dislike.Contains(other.characterID))
                        {
                            w.wish += 15;
                        }
                        else if (enemy.Contains(other.characterID))
                        {
                            w.wish += 25;
                        }
                    }
                    else
                    {
                        w.wish -= 50;
                    }
                }
                else if (cmd.cmdID == GameConfig.NPCInterativeCmdType.fight)
                {
                    // The fight command is wanted only against disliked characters or enemies.
                    // Anyone else costs 50.
                    if (dislike.Contains(other.characterID))
                    {
                        w.wish += 15;
                    }
                    else if (enemy.Contains(other.characterID))
                    {
                        w.wish += 25;
                    }
                    else
                    {
                        w.wish -= 50;
                    }
                }
                else if (cmd.cmdID == GameConfig.NPCInterativeCmdType.rob)
                {
                    if (other.itemsInBag.Count == 0)
                    {
                        w.wish -= 100;
                    }
                    float deltaGoodnessDisp = max_goodness - goodness;
                    float deltaDispDisp = disposition - max_disposition * 0.5f;
                    // The roll chance is floor((49 - goodness) + (disposition - 24.5)) + 30.
                    // Goodness 10 and disposition 40 give floor(54.5) + 30 = 84. Only a passing
                    // roll lets the relation lists shift the wish, and dislike or enmity then adds
                    // 100.
                    if (World.Dice(UnityEngine.Mathf.FloorToInt(deltaGoodnessDisp + deltaDispDisp) + 30))
                    {
                        if (friends.Contains(other.characterID))
                        {
                            w.wish -= 10;
                        }
                        else if (lovelorn.Contains(other.characterID))
                        {
                            w.wish -= 20;
                        }
                        else if (lovers.Contains(other.characterID))
                        {
                            w.wish -= 30;
                        }
                        else if (siblings.Contains(other.characterID) || mother == other.characterID || father == other.characterID || children.Contains(other.characterID))
                        {
                            w.wish -= 30;
                        }
                        else if (dislike.Contains(other.characterID) || enemy.Contains(other.characterID))
                        {
                            w.wish += 100;
                        }
                    }
                }
                else if (cmd.cmdID == GameConfig.NPCInterativeCmdType.dating)
                {
                    // A pending date lowers the wish by 100, but the command stays in the
                    // candidate list.
                    if (bWaitForDatingCompleted)
                    {
                        w.wish -= 100;
                    }
                    // Only disposition adds to this wish. Disposition 40 adds floor(15.5) = 15,
                    // and disposition 5 adds floor(-19.5) = -20.
                    float deltaDisp7Dating = disposition - max_disposition * 0.5f;
                    w.wish += UnityEngine.Mathf.FloorToInt(deltaDisp7Dating);

                    if (friends.Contains(other.characterID))
                    {
                        w.wish += 15;
                    }
                    else if (lovelorn.Contains(other.characterID))
                    {
                        w.wish += 25;
                    }
                    else if (lovers.Contains(other.characterID))
                    {
                        w.wish += 35;
                    }
                    if (other.bPlayer)
                    {
                        //NPC不能约会玩家
                        w.wish -= 999;
                    }
                }
                else if (cmd.cmdID == GameConfig.NPCInterativeCmdType.study)
                {
                    // Study needs a dish that the target knows and this character does not.
                    if (!HasDish2Learn(other))
                    {
                        w.wish -= 100;
                    }
                }
                else if (cmd.cmdID == GameConfig.NPCInterativeCmdType.teach)
                {
                    // Teaching reverses the check: other must be able to learn something from this
                    // character.
                    if (!other.HasDish2Learn(this))
                    {
                        w.wish -= 100;
                    }
                    float deltaGood12Dish = goodness - max_goodness * 0.5f;
                    float deltaDisp12Dish = disposition - max_disposition * 0.5f;
                    w.wish += UnityEngine.Mathf.FloorToInt(deltaGood12Dish + deltaDisp12Dish);

                    //根据喜好影响
                    if (friends.Contains(other.characterID))
                    {
                        w.wish += 10;
                    }
                    else if (lovelorn.Contains(other.characterID))
                    {
                        w.wish += 20;
                    }
                    else if (lovers.Contains(other.characterID))
                    {
                        w.wish += 30;
                    }
                    else if (siblings.Contains(other.characterID) || mother == other.characterID || father == other.characterID || children.Contains(other.characterID))
                    {
                        w.wish += 10;
                    }
                    else if (dislike.Contains(other.characterID) || enemy.Contains(other.characterID))
                    {
                        w.wish -= 100;
                    }
                }
                else if (cmd.cmdID == GameConfig.NPCInterativeCmdType.traval)
                {
                    //旅行中的特产优先赠送
                    if (specialStatusJustFinished && latestSpecialStatus == GameConfig.StatusTravel)
                    {
                        // The travel gift wish is set outright instead of adjusted. It is 999
                        // after a travel status ends and -999 otherwise.
                        w.wish = 999;
                    }
                    else
                    {
                        w.wish = -999;
                    }
                }
                else if (cmd.cmdID == 10)
                {
                    // Command 10 is ruled out when the target is already in lovelorn, and gains 50
                    // when fitness is at least 5.
                    if (lovelorn.Contains(other.characterID))
                    {
                        w.wish = -999;
                    }
                    else if (CalcCharacterFitness(this, other) >= 5f)
                    {
                        w.wish += 50;
                    }
                }
                else if (cmd.cmdID == 8)
                {
                    // PerformInteractCmd sends command 8 to PerformInteractCmdConfression. An
                    // existing lover sets -999. Otherwise only a lovelorn target adds
                    // floor(disposition - 24.5) * 10, so disposition 40 adds 150 and disposition 5
                    // subtracts 200.
                    if (lovers.Contains(other.characterID))
                    {
                        w.wish = -999;
                    }
                    else if (lovelorn.Contains(other.characterID))
                    {
                        int personality = UnityEngine.Mathf.FloorToInt(disposition - max_disposition * 0.5f);
                        w.wish += personality * 10;
                    }
                }
                else if (cmd.cmdID == 9)
                {
                    // PerformInteractCmd sends command 9 to PerformInteractCmdEngage. A current
                    // spouse sets -999, and a lover gets the same disposition-scaled term as
                    // command 8.
                    if (spouse == other.characterID)
                    {
                        w.wish = -999;
                    }
                    else if (lovers.Contains(other.characterID))
                    {
                        int personality = UnityEngine.Mathf.FloorToInt(disposition - max_disposition * 0.5f);
                        w.wish += personality * 10;
                    }
                }
                else if (cmd.cmdID == 18)
                {
                    // Command 18 gains 100 only when this character can move and the target is in
                    // hospital and is a friend or lover.
                    if (CanMove() && other.specialStatus == GameConfig.StatusHospital)
                    {
                        if (friends.Contains(other.characterID) || lovers.Contains(other.characterID))
                        {
                            w.wish += 100;
                        }
                    }
                }

                // A teach command with a negative wish is dropped entirely rather than ranked low,
                // so it can never be chosen.
                if (cmd.cmdID == GameConfig.NPCInterativeCmdType.teach)
                {
					if (w.wish < 0)
					{
                        continue;
					}                    
                }

                // Apart from negative teach wishes, every candidate is kept, even one with a large
                // negative wish.
                cmdWishes.Add(w);
            }

            // InteractCmdWish.CompareWish sets the order, and the selection below reads only the
            // front of the sorted list.
            cmdWishes.Sort(InteractCmdWish.CompareWish);

            World.InteractCmd wishCmd = null;

            if (cmdWishes.Count > 0)
            {
                // With more than three candidates, Random.Range(0, 2) picks only index 0 or 1 of
                // the sorted list, so only the first two entries can be chosen. With three or
                // fewer, the first entry always wins.
                if (cmdWishes.Count > 3)
                {
                    int w = Random.Range(0, 2);
                    randomCmdId = cmdWishes[w].cmdId;
                }
                else
                {
                    randomCmdId = cmdWishes[0].cmdId;
                }
                // The chosen id is looked up again in the world. An id with no matching command
                // ends in the error below.
                wishCmd = World.instance.GetInteractCmd(randomCmdId);
            }

            // With no candidates, or a failed lookup, no command runs and nothing changes.
            if (wishCmd == null)
            {
                Logger.LogError("没有可供选择的社交指令");
                return;
            }

            int data = 0;
            // Commands without bNeedData get data 0. The gift, demand, robbery, study and teach
            // handlers act only when data is above 0.
            if (wishCmd.bNeedData)
            {
                data = PrepareInteractCmdData(wishCmd, other, relation);
            }

            Logger.LogYellow(GetFullName() + " " + wishCmd.cmdName + " 对" + other.GetFullName());
            PerformInteractCmd(wishCmd, other, relation, data);
        }

        /// <summary>
        /// Returns true as soon as other knows one dish that has a config, is open, and is not yet
        /// learned here. An empty list gives false.
        /// </summary>
        public bool HasDish2Learn(Character other)
        {
            bool bFind = false;
            foreach (var dish in other.dishesLearned)
            {
                var dishCfg = App.Game.GDHolder.GetDishConfig(dish.dishId);
                if (dishCfg != null && dishCfg.bOpen)
                { 
                    if (!IsDishLearned(dish.dishId))
                    {
                        bFind = true;
                        break;
                    }
                }
            }
            return bFind;
        }


        /// <summary>
        /// Returns 0 when there is nothing to learn. Otherwise it picks uniformly among all of
        /// other's qualifying dishes, using the same filter as HasDish2Learn.
        /// </summary>
        public int GetRandomDish2Learn(Character other)
        {
            int id = 0;

            if (HasDish2Learn(other))
            {
                var dishs = new List<int>();
                foreach (var dish in other.dishesLearned)
                {
                    var dishCfg = App.Game.GDHolder.GetDishConfig(dish.dishId);
                    if (dishCfg != null && dishCfg.bOpen)
                    {
                        if (!IsDishLearned(dish.dishId))
                        {
                            dishs.Add(dish.dishId);
                        }
                    }
                }
                if (dishs.Count > 0)
                {
                    var r = Random.Range(0, dishs.Count);
                    id = dishs[r];
                }
            }

            return id;
        }

        /// <summary>
        /// For the player only skills with bPlayerCanLearn count. For NPCs, any skill of other's
        /// that is not already held counts.
        /// </summary>
        public bool HasSkill2Learn(Character other)
        {
            bool bFind = false;
            foreach (var skill in other.skills)
            {
                var skillCfg = App.Game.GDHolder.GetSkillConfig(skill);
                if ((bPlayer ? skillCfg.bPlayerCanLearn : true) && !skills.Contains(skill))
                {
                    bFind = true;
                    break;
                }
            }
            return bFind;
        }

        /// <summary>
        /// Returns 0 when HasSkill2Learn finds nothing.
        /// </summary>
        public int GetRandomSkill2Learn(Character other)
        {
            int id = 0;

            if (HasSkill2Learn(other))
            {
                var skillIDs = new List<int>();
                foreach (var skill in other.skills)
                {
                    var skillCfg = App.Game.GDHolder.GetSkillConfig(skill);
                    if ((bPlayer ? skillCfg.bPlayerCanLearn : true) && !skills.Contains(skill))
                    {
                        skillIDs.Add(skill);
                        break;
                    }
                }

                var r = Random.Range(0, skillIDs.Count);
                id = skillIDs[r];
            }

            return id;
        }


        /// <summary>
        /// This returns baseValue plus three terms that depend on cc's preferences. The charm term
        /// is charmPreference times (c's charm level minus cc's charmPreferenceBase). The
        /// disposition and goodness terms are positive when both characters sit on the same side of
        /// 24 and negative otherwise, scaled by the difference in level. Example: charmPreference
        /// 1.5, charm 35 (level 3), base 1, with the other terms 0 and baseValue 1, gives floor(1 +
        /// 3) = 4.
        /// </summary>
        int CalcRelationValueChangeByCharacterPersonality(float baseValue, Character c, Character cc)
        {
            Relation r = World.instance.GetRelationOf2Char(this, cc);
            float realValueForAge = 0;
            float deltaCharm = cc.charmPreference * (c.GetCharmLevel() - cc.charmPreferenceBase);
            int coef1 = (c.disposition >= (max_disposition / 2) && cc.disposition >= (max_disposition / 2)) || (c.disposition < (max_disposition / 2) && cc.disposition < (max_disposition / 2)) ? 1 : -1;
            // Because the level difference is absolute, same-level pairs add nothing even on the
            // same side: dispositions 30 and 35 are both level 3 and give 0. Dispositions 24 and
            // 48 (levels 2 and 4, same side) give +2 * dispositionPreference, and 23 and 48 give
            // -2 times it.
            float deltaDisposition = cc.dispositionPreference * coef1 * Mathf.Abs(c.GetDispositionLevel() - cc.GetDispositionLevel());
            int coef2 = (c.goodness >= (max_goodness / 2) && cc.goodness >= (max_goodness / 2)) || (c.goodness < (max_goodness / 2) && cc.goodness < (max_goodness / 2)) ? 1 : -1;
            float deltaGoodness = cc.goodnessPreference * coef2 * Mathf.Abs(c.GetGoodnessLevel() - cc.GetGoodnessLevel());

            // FloorToInt rounds toward negative infinity, so a sum of -0.5 gives -1 and a sum of
            // 0.9 gives 0.
            return Mathf.FloorToInt(baseValue + deltaCharm + realValueForAge + deltaGoodness + deltaDisposition);
        }

        /// <summary>
        /// This is the same formula as CalcRelationValueChangeByCharacterPersonality without the
        /// base value or flooring. The callers test it against ±5.
        /// </summary>
        float CalcCharacterFitness(Character c, Character cc)
        {
            // InteractWithOther always passes the actor as c, so this measures the target's view
            // of the actor.
            float deltaCharm = cc.charmPreference * (c.GetCharmLevel() - cc.charmPreferenceBase);
            int c1 = (c.disposition >= (max_disposition / 2) && cc.disposition >= (max_disposition / 2)) || (c.disposition < (max_disposition / 2) && cc.disposition < (max_disposition / 2)) ? 1 : -1;
            float deltaPersonality = cc.dispositionPreference * c1 * Mathf.Abs(c.GetDispositionLevel() - cc.GetDispositionLevel());
            int c2 = (c.goodness >= (max_goodness / 2) && cc.goodness >= (max_goodness / 2)) || (c.goodness < (max_goodness / 2) && cc.goodness < (max_goodness / 2)) ? 1 : -1;
            float deltaGoodness = cc.goodnessPreference * c2 * Mathf.Abs(c.GetGoodnessLevel() - cc.GetGoodnessLevel());

            return deltaCharm + deltaPersonality + deltaGoodness;
        }

        //待人为输入物品。指令的输入有两个
        public int PrepareInteractCmdData(World.InteractCmd cmd, Character other, Relation relation)
        {
            // 0 stands for no data. It is returned whenever a bag is empty or no dish or travel
            // food is found.
            int cmdDataBase = 0;
            switch (cmd.cmdID)
            {
                case 4:                                                            //赠送礼品   
                    // The gift is a random key from this character's own bag. ElementAt walks the
                    // dictionary's key enumeration to reach it.
                    if (itemsInBag.Keys.Count > 0)
                    {
                        var r1 = UnityEngine.Random.Range(0, itemsInBag.Keys.Count);
                        cmdDataBase = itemsInBag.Keys.ElementAt(r1);
                    }
                    break;
                case 5:                                                            //索要
                    // Demand and robbery both take a random key from the target's bag.
                    if (other.itemsInBag.Keys.Count > 0)
                    {
                        var r2 = UnityEngine.Random.Range(0, other.itemsInBag.Keys.Count);
                        cmdDataBase = other.itemsInBag.Keys.ElementAt(r2);
                    }
                    break;
                case GameConfig.NPCInterativeCmdType.rob:                                 //欺凌
                    if (other.itemsInBag.Keys.Count > 0)
                    {
                        var r2 = UnityEngine.Random.Range(0, other.itemsInBag.Keys.Count);
                        cmdDataBase = other.itemsInBag.Keys.ElementAt(r2);
                    }
                    break;
                case GameConfig.NPCInterativeCmdType.dating:                             //约会
                    {
                        List<CityBuilding> allDatingHouses = new List<CityBuilding>();
                        // The player picks from the block currently shown in
                        // CityBlockFrame.blockToShowDetail. An NPC uses its own cityID and
                        // blockID.
                        if (bPlayer)
                        {
                            foreach (CityBuilding building in CityBlockFrame.blockToShowDetail.buildings)
                            {
                                if (CityBuilding.IsDatingBuilding(building.buildingType))
                                {
                                    allDatingHouses.Add(building);
                                }
                            }
                        }
                        else
                        {
                            var allBuilds = World.instance.GetCityByID(cityID).GetBlockByID(blockID).buildings;
                            foreach (CityBuilding building in allBuilds)
                            {
                                if (CityBuilding.IsDatingBuilding(building.buildingType))
                                {
                                    allDatingHouses.Add(building);
                                }
                            }
                        }
                        // This relies on at least one dating building in the block. With none,
                        // indexing an empty list throws.
                        var rr = UnityEngine.Random.Range(0, allDatingHouses.Count);
                        // The building's houseId becomes the data, which PerformInteractCmdDating
                        // stores as the date location on both characters.
                        cmdDataBase = allDatingHouses[rr].houseId;
                    }
                    break;
                case GameConfig.NPCInterativeCmdType.study:
                    // Study picks a dish that other knows and this character does not.
                    cmdDataBase = GetRandomDish2Learn(other);
                    // A result of 0 means nothing was available to learn. The second attempt can
                    // only return the same kind of result.
                    if (cmdDataBase == 0)
                    {
                        cmdDataBase = GetRandomDish2Learn(other);
                        Debug.LogError("求教错误！");
                    }
                    break;
                case GameConfig.NPCInterativeCmdType.teach:
                    // Teach swaps the roles, so the dish is one that this character knows and
                    // other lacks.
                    cmdDataBase = other.GetRandomDish2Learn(this);
                    if (cmdDataBase == 0)
                    {
                        cmdDataBase = other.GetRandomDish2Learn(this);
                        Debug.LogError("指点错误！");
                    }
                    break;
                case GameConfig.NPCInterativeCmdType.traval:
                    {
                        // Travel draws a food for the city in specialStatusParam1, which
                        // StartSpecialStatus set when the travel began. If no food is found, data
                        // stays 0.
                        var itemCfg = App.Game.GDHolder.GetRandomFoodForTravelCity(specialStatusParam1);
                        if (itemCfg != null)
                        {
                            cmdDataBase = itemCfg.id;
                        }
                        break;
                    }
                // Commands 6, 8, 9 and 10 need no data and return 0.
                case 6:
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                default:
                    break;
            }
            return cmdDataBase;
        }

        /// <summary>
        /// Ends a pending date for both characters at once, then changes their relation.
        /// PerformInteractCmdDating calls it with true on the player's second dating call.
        /// </summary>
        public void HandleDatingResult(bool bSuccess, Character other)
        {
            bWaitForDatingCompleted = false;
            other.bWaitForDatingCompleted = false;
            bDatingBuildingId = -1;
            other.bDatingBuildingId = -1;
            datingCharacterId = -1;
            other.datingCharacterId = -1;
            // The result is ±5 relation. The value -1 marks the dating building and partner fields
            // as cleared on both characters.
            int sign = bSuccess ? 1 : -1;
            int deltaRelation = 5 * sign;
            World.instance.ChangeRelationValueOf2Char(this, other, deltaRelation);
            string result = bSuccess ? "成功" : "失败";
            Logger.LogYellow(GetFullName() + "与" + other.GetFullName() + "执行相约" + result);
        }
 
        /// <summary>
        /// Records the command, then runs the handler for cmd.cmdID. Most handlers return 1 on
        /// success and 0 otherwise, and the gift handler returns 0 to 3. Ids without a case do
        /// nothing and return 0. relation must not be null, since its fields are read first.
        /// </summary>
        public int PerformInteractCmd(World.InteractCmd cmd, Character other, Relation relation, int data = 0)
        {
            int ret = 0;
            currentCmd = cmd;
            currentCmdObjective = other;
            // The current command fields are recorded before the player-target check, so they are
            // set even when nothing is performed.
            currentRelationType = relation.relationType;
            currentRelationValue = relation.relationship;

            // FindAvailableCmd already drops such commands for any actor. This check makes NPC
            // callers that skip it return 0 as well.
            if (!cmd.bTargetPlayer && !this.bPlayer && other.bPlayer)
            {
                return ret;
            }

            // Any exception inside a command is logged and swallowed. The method then returns
            // whatever ret held when the exception was thrown.
            try
            {
                // Every handler receives the building at the actor's current location, and uses it
                // only to name the place in log lines.
                var buildingInfo = World.instance.GetBuilding(currentLocation.cityID, currentLocation.blockID, currentLocation.buildingID);

                int realValue = 0;
                switch (cmd.cmdID)
                {
                    case 1:                                                            //闲聊
                        ret = PerformInteractCmdChat(cmd, other, data, buildingInfo);
                        break;
                    case 2:                                                            //奉承
                        // Flattery applies the personality formula with the command's
                        // baseValueDelta. It counts as a success only when the change is positive.
                        realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
                        World.instance.ChangeRelationValueOf2Char(this, other, realValue);
                        ret = realValue > 0 ? 1 : 0;
                        if (realValue > 0)
                        {
                            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]" + cmd.cmdName + GameConfig.peoleNameColorCode + other.GetFullName() + "[-] 对方欣然接受");
                        }
                        else
                        {
                            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]" + cmd.cmdName + GameConfig.peoleNameColorCode + other.GetFullName() + "[-] 但马屁拍在了马腿上");
                        }
                        break;
                    case 3:                                                            //贬低
                        // Belittling uses the same formula and the same success test. Its effect
                        // on the relation depends on the configured baseValueDelta.
                        realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
                        World.instance.ChangeRelationValueOf2Char(this, other, realValue);
                        ret = realValue > 0 ? 1 : 0;
                        AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]" + cmd.cmdName + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]");
						break;
                    case 4:                                                            //赠送礼品   
                        ret = PerformInteractCmdGiveGift(cmd, other, data, buildingInfo);
                        break;
                    case 5:                                                            //索要
                        ret = PerformInteractCmdDemandGift(cmd, other, data, buildingInfo);                        
                        break;
                    case 6:                                                            //结识 认识
                        ret = PerformInteractCmdBecomeFriend(cmd, other, data, buildingInfo);
                        break;
                    case GameConfig.NPCInterativeCmdType.rob:                                 //欺凌
                        ret = PerformInteractCmdRob(cmd, other, data, buildingInfo);
                        break;
                    case GameConfig.NPCInterativeCmdType.fight:                            //刁难
                        ret = PerformInteractCmdFight(cmd, other, data, buildingInfo);
                        break;
                    case GameConfig.NPCInterativeCmdType.dating:                              //约会
                        ret = PerformInteractCmdDating(cmd, other, data, buildingInfo);
                        break;
                    case 8:                                                           //表白
                        ret = PerformInteractCmdConfression(cmd, other, data, buildingInfo);
                        break;
                    case 16:                                                          //分手
                        ret = PerformInteractCmdBreakUp(cmd, other, data, buildingInfo);
                        break;
                    case 9:                                                           //订婚
                        ret = PerformInteractCmdEngage(cmd, other, data, buildingInfo);
                        break;
                    case 17:                                                          //离婚
                        ret = PerformInteractCmdDivorce(cmd, other, data, buildingInfo);
                        break;
                    case 10:                                                          //暗恋
                        // Command 10 adds an entry to this side's lovelorn list only, without
                        // changing the relation type.
                        if (siblings.Contains(other.characterID) || children.Contains(other.characterID))
                        {
                            // Relatives and current lovers are refused with 0 and no log line.
                            ret = 0;
                        }
                        else if (lovers.Contains(other.characterID))
                        {
                            ret = 0;
                        }
                        else
                        {
                            lovelorn.Add(other.characterID);
                            ret = 1;
                            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName);
                        }
                        break;
                    case GameConfig.NPCInterativeCmdType.study:                          //学习菜肴
                        ret = PerformInteractCmdStudyDish(cmd, other, data, buildingInfo);
                        break;
                    case GameConfig.NPCInterativeCmdType.teach:                          //指点菜肴
                        // Teaching runs only with a dish id. DoTeachDish makes other learn it, and
                        // the returned dish name ends the log line.
                        if (data > 0)
                        {
                            realValue = (int)(((App.Game.GDHolder.GetDishConfig(data).rareness + 1) * cmd.baseValueDelta));
                            string sss = DoTeachDish(this, other, data);
                            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + " " + sss);
                        }
                        break;
                    case 14:
                        // Command 14 changes the relation, then sets the target's occupation to
                        // (13, 5), the pair that IsJobless reports.
                        realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
                        World.instance.ChangeRelationValueOf2Char(this, other, realValue);
                        other.UpdateOccupation(13, 5);
                        other.AddLog("被" + GameConfig.peoleNameColorCode + this.GetFullName() + "[-]" + cmd.cmdName);

                        break;
                    case GameConfig.NPCInterativeCmdType.traval:                             //旅途礼品
                        ret = PerformInteractCmdTravelGift(cmd, other, data, buildingInfo);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception e)
            {
                Logger.LogError("App Start Exception: " + e.Message + " " + e.StackTrace);
            }

            return ret;
        }


        #region Interaction

        /// <summary>
        /// Chat changes the relation by the personality formula with the command's base value. It
        /// reports 1 when that change is positive.
        /// </summary>
        internal int PerformInteractCmdChat(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
            World.instance.ChangeRelationValueOf2Char(this, other, realValue);
            ret = realValue > 0 ? 1 : 0;

            if (realValue > 0)
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]相谈甚欢");
            }
            else
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]话不投机");
            }

            return ret;
        }

        internal int PerformInteractCmdBecomeFriend(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;
            // The relation must exist, since its value is read directly.
            Relation r = World.instance.GetRelationOf2Char(this, other);
            // The chance is 80, plus (relation - valueForFriend) / 5, plus charmLevel * 10 - 20. A
            // relation 20 above the friend value with charm level 3 gives 80 + 4 + 10 = 94%.
            int baseProb = 80;
            int deltaR = Mathf.FloorToInt((r.relationship - RelationValueForType.valueForFriend) / 5);
            int ff = baseProb + deltaR;
            int deltaPersonality = this.GetCharmLevel() * 10 - 20;
            // The roll gets ff + deltaPersonality without clamping.
            if (!World.Dice(ff + deltaPersonality))
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 但被拒绝");
                return ret;
            }

            // On success, AddFriend updates both friend lists and the relation type before the
            // relation value changes.
            AddFriend(other, r);
            realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
            World.instance.ChangeRelationValueOf2Char(this, other, realValue);
            ret = 1;
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName);
            // Both characters log the event.
            other.AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + GetFullName() + "[-]" + cmd.cmdName);

            return ret;
        }

        internal int PerformInteractCmdDating(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            // A player's first dating call schedules the date. A second call while one is pending
            // resolves it as a success.
            if (bPlayer)
            {
                //这个另外进行判断
                if (this.bWaitForDatingCompleted)
                {
                    HandleDatingResult(true, other);
                    ret = 1;
                }
                else
                {
                    bWaitForDatingCompleted = true;
                    bDatingBuildingId = data;
                    datingCharacterId = other.characterID;
                    // The meeting is scheduled for the next world day, and both characters store
                    // the same building and date.
                    datingDay = World.instance.NextDay;
                    datingMonth = World.instance.NextDayMonth;
                    datingYear = World.instance.NextDayYear;

                    other.bWaitForDatingCompleted = true;
                    other.bDatingBuildingId = data;
                    other.datingCharacterId = this.characterID;
                    other.datingDay = World.instance.NextDay;
                    other.datingMonth = World.instance.NextDayMonth;
                    other.datingYear = World.instance.NextDayYear;
                    // The player's scheduling call reports success when the personality formula is
                    // positive, but it does not change the relation.
                    ret = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other) > 0f ? 1 : 0;
					AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + "在某地见面");
                }
            }
            else
            {
                // The NPC branch has no pending-date check. It always schedules, overwriting both
                // characters' date fields.
                bWaitForDatingCompleted = true;
                bDatingBuildingId = data;
                datingCharacterId = other.characterID;
                datingDay = World.instance.NextDay;
                datingMonth = World.instance.NextDayMonth;
                datingYear = World.instance.NextDayYear;

                other.bWaitForDatingCompleted = true;
                other.bDatingBuildingId = data;
                other.datingCharacterId = this.characterID;
                other.datingDay = World.instance.NextDay;
                other.datingMonth = World.instance.NextDayMonth;
                other.datingYear = World.instance.NextDayYear;
                ret = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other) > 0f ? 1 : 0;
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + "在某地见面");
            }

            return ret;
        }

        internal int PerformInteractCmdDivorce(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;

            // The command needs both characters to have a resolvable spouse. It does not check
            // that they are married to each other.
            if (this.Spouse == null || other.Spouse == null)
            {
                return ret;
            }

            // The chance starts at 50 and rises to 70 when other holds more than one lover.
            int baseProb = 50;
            if (other.lovers.Count > 1)
            {
                baseProb += 20;
            }
            if (!World.Dice(baseProb))
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 但没有成功");
                return ret;
            }

            Relation r = World.instance.GetRelationOf2Char(this, other);
            // Divorce resets the relation to friend and clears spouse and married on both sides
            // before the relation value changes.
            Divorce(other, r);
            realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
            World.instance.ChangeRelationValueOf2Char(this, other, realValue);
            ret = 1;
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName);
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + GetFullName() + "[-]" + cmd.cmdName);

            return ret;
        }

        internal int PerformInteractCmdEngage(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;

            // Engagement is refused whenever either side already has a resolvable spouse.
            if (this.Spouse != null || other.Spouse != null)
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 但惨遭拒绝");
                return ret;
            }

            Relation r = World.instance.GetRelationOf2Char(this, other);
            // Same gender subtracts 30. The relation distance to valueForMarrage is added in
            // fifths, and charm adds charmLevel * 10 - 20. Charm level 0 therefore costs 20 points
            // and level 4 gains 20.
            int baseProb = 50;
            if (this.gender == other.gender)
            {
                baseProb -= 30;
            }
            int deltaR = Mathf.FloorToInt((r.relationship - RelationValueForType.valueForMarrage) / 5);
            baseProb += deltaR;
            int deltaPersonality = this.GetCharmLevel() * 10 - 20;
            baseProb += deltaPersonality;
            // Example: same gender, a relation 40 above the marriage value and charm level 1 give
            // 50 - 30 + 8 - 10 = 18.
            if (!World.Dice(baseProb))
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 但惨遭拒绝");
                return ret;
            }


            // AddMarrage sets the relation type and links spouse and married on both characters.
            // Lover lists are left unchanged.
            AddMarrage(other, r);
            realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
            World.instance.ChangeRelationValueOf2Char(this, other, realValue);
            ret = 1;
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 有情人终成眷属");
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]接受" + GameConfig.peoleNameColorCode + GetFullName() + "[-]" + cmd.cmdName + ", 有情人终成眷属");

            return ret;
        }

        internal int PerformInteractCmdBreakUp(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;

            // Only a lover listed on this side can be dropped. Otherwise the call returns 0 with
            // no log.
            if (!lovers.Contains(other.characterID))
            {
                return ret;
            }

            int baseProb = 50;
            if (other.lovers.Count > 1)
            {
                baseProb += 20;
            }
            if (!World.Dice(baseProb))
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 但没有成功");
                return ret;
            }

            Relation r = World.instance.GetRelationOf2Char(this, other);
            // RemoveLover drops both list entries and resets the relation type to friend.
            RemoveLover(other, r);
            realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
            World.instance.ChangeRelationValueOf2Char(this, other, realValue);
            ret = 1;
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName);
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]与" + GameConfig.peoleNameColorCode + GetFullName() + "[-]" + cmd.cmdName);

            return ret;
        }


        internal int PerformInteractCmdConfression(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;

            // Siblings and children are refused outright, with a log line.
            if (siblings.Contains(other.characterID) || children.Contains(other.characterID))
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 但惨遭拒绝");
                return ret;
            }

            Relation r = World.instance.GetRelationOf2Char(this, other);
            int powerBase = 80;
            int powerForMan = 10;
            int powerForGuodness = Mathf.FloorToInt(other.GetGoodnessLevel() * 1.5f);
            int baseProb = powerBase;
            if (this.gender == other.gender)
            {
                //只有50%概率会接受
                baseProb -= 30;
            }
            // Confessing to a married character costs 20 plus floor(goodnessLevel * 1.5) * 10 of
            // theirs. Goodness level 4 gives 6 * 10 = 60, so the total penalty is 80.
            if (other.married)
            {
                baseProb -= 20;
                baseProb -= powerForGuodness * powerForMan;
            }            
            // Example: opposite genders, an unmarried target, a relation 30 above the lover value
            // (+6), charm level 4 (+20) and no world modifier give 80 + 6 + 20 = 106.
            int deltaR = Mathf.FloorToInt((r.relationship - RelationValueForType.valueForLover) / 5);
            baseProb += deltaR;
            int deltaPersonality = this.GetCharmLevel() * 10 - 20;
            baseProb += deltaPersonality;
            if (this.married)
            {
                baseProb -= 20;
            }
            // The world-wide modifier for command 8 is added after all personal terms.
            baseProb += World.instance.GetInteractCmdSuccessModifier(8);
            // The chance is clamped at zero before rolling. Nothing clamps it from above.
            baseProb = Mathf.Max(0, baseProb);
            if (!World.Dice(baseProb))
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 但惨遭拒绝");
                return ret;
            }
            
            // AddLover links both lover lists and sets the relation type. Lovelorn entries remain.
            AddLover(other, r);
            realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
            World.instance.ChangeRelationValueOf2Char(this, other, realValue);
            ret = 1;
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", 两人海誓山盟");
            AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]接受" + GameConfig.peoleNameColorCode + GetFullName() + "[-]" + cmd.cmdName + ", 两人海誓山盟");

            return ret;
        }

    

        internal int PerformInteractCmdStudySkill(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;

            if (data > 0)
            {
                Relation r = World.instance.GetRelationOf2Char(this, other);
                // Skill study costs (level + 1) * baseValueDelta. Unlike dish study, the threshold
                // uses that value as it is, and the relation then falls by it. Level 1 with delta
                // 10 needs a relation of 95 and subtracts 20.
                realValue = (int)(((App.Game.GDHolder.GetSkillConfig(data).level + 1) * cmd.baseValueDelta));
                int realRelReq = baseRelation + realValue;
                if (r.relationship < realRelReq)
                {
                    ret = 0;
                }
                else
                {
                    string s1 = DoStudy(this, other, data);
                    World.instance.ChangeRelationValueOf2Char(this, other, -realValue);
                    AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]向" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + " " + s1);
                    ret = 1;
                }
            }

            return ret;
        }

    
        internal int PerformInteractCmdStudyDish(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;

            // The required relation is baseRelation plus the size of realValue, so the sign of
            // baseValueDelta does not matter. With rareness 2 and baseValueDelta -10, realValue is
            // -30, so the relation must be at least 105. That same -30 is then applied to the
            // relation.
            if (data > 0)
            {
                Relation r = World.instance.GetRelationOf2Char(this, other);
                realValue = (int)(((App.Game.GDHolder.GetDishConfig(data).rareness + 1) * cmd.baseValueDelta));
                // Mathf.Abs makes the threshold rise with the dish's rareness whichever sign the
                // configured delta has.
                int realRelReq = baseRelation + Mathf.Abs(realValue);                
                if (r.relationship < realRelReq)
                {
                    ret = 0;
                }
                else
                {
                    // DoStudyDish gives the player the dish's book item, and lets an NPC learn the
                    // dish itself.
                    string s1 = DoStudyDish(this, other, data);
                    World.instance.ChangeRelationValueOf2Char(this, other, realValue);
                    AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]向" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + " " + s1);
                    ret = 1;
                }

            }

            return ret;
        }

        internal int PerformInteractCmdTravelGift(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;

            return ret;
        }
        internal int PerformInteractCmdGiveGift(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            // data is the item id that PrepareInteractCmdData drew from this character's own bag.
            int itemId = data;
            int ret = 0;

            if (itemId > 0)
            {
                // The item leaves the giver's bag before its value is scored. The item id comes
                // from PrepareInteractCmdData, which draws it from this bag.
                RemoveItemInBag(itemId, 1);

                var item = App.Game.GDHolder.GetBagItemConfig(itemId);
                int v3 = 1;
                // Day and month are compared with App.Game.World, so both birthday fields must
                // match the current date.
                if (other.birthDay == App.Game.World.Day && other.birthMonth == App.Game.World.Month)
                {
                    // On the receiver's birthday the birthday coefficient replaces the normal one.
                    // The product is halved with integer division.
                    v3 = (item.value * GameConfig.deltaRelationCoefForBirthdayGift) / 2;
                }
                else
                {
                    v3 = (item.value * GameConfig.deltaRelationCoefForGift) / 2;
                }
                // The prison or hospital multiplier is applied after the birthday choice, so the
                // two stack.
                if (other.specialStatus == GameConfig.StatusPrison || other.specialStatus == GameConfig.StatusHospital)
                {
                    v3 *= GameConfig.deltaRelationCoefForInjureOrPrison;
                }
                // The coefficient is the receiver's category coefficient plus their region
                // coefficient, so it ranges from 0 to 4. Category 2 with region 1.5 gives 3.5,
                // which returns 3.
                float coef = other.GetPreferenceCoef(item);
                // Example: v3 of 10 and a coef of 3.5 give floor(35) = 35, which is added to the
                // relation.
                int r1 = Mathf.FloorToInt(v3 * coef);
                World.instance.ChangeRelationValueOf2Char(this, other, r1);
                // The return grades the match by coef alone: 3.5 gives 3, 2.5 gives 2, exactly 2
                // gives 1 and exactly 1 gives 0.
                if (coef > 3)
                {
                    ret = 3;
                }
                else if (coef > 2)
                {
                    ret = 2;
                }
                else if (coef > 1)
                {
                    ret = 1;
                }
                else
                {
                    ret = 0;
                }

                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName);
            }


            return ret;
        }
    
        internal int PerformInteractCmdDemandGift(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            int realValue = 0;

            if (data > 0)
            {
                // Relation types at or below acquaintance always refuse. Otherwise the demand
                // succeeds on a 50% roll.
                if (World.instance.GetRelationOf2Char(this, other).relationType <= RelationType.acquaintance)
                {
                    // A refused or failed demand returns before any item moves or the relation
                    // changes.
                    ret = 0;
                }
                else if (World.Dice(50))
                {
                    ret = 1;
                }

                if (ret == 0)
                {
                    return ret;
                }

                // The item moves from the target to the demanding character before the relation
                // change is computed.
                other.RemoveItemInBag(data, 1);
                AddItemInBag(data, 1);
                var item = App.Game.GDHolder.GetBagItemConfig(data);
                // The item's value times baseValueDelta becomes the base of the personality
                // formula. With baseValueDelta -2 and value 10 the base is -20, before the
                // personality terms are added and the sum floored.
                float deltaValue = cmd.baseValueDelta * item.value;
				realValue = CalcRelationValueChangeByCharacterPersonality(deltaValue, this, other);
                World.instance.ChangeRelationValueOf2Char(this, other, realValue);
                if (realValue > 0)
                {
                    AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", " + other.GetFullName() + "却甘之若饴");
                }
                else
                {
                    AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]对" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]" + cmd.cmdName + ", " + other.GetFullName() + "感觉很无礼");
                }
            }

            return ret;
        }
    
        internal int PerformInteractCmdFight(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            Relation r = World.instance.GetRelationOf2Char(this, other);
            // Only the stronger character has a chance to win, at 30 + the strength difference
            // percent. Equal or weaker strength always loses the fight.
            int deltaFightProb = strength - other.strength;
            if (deltaFightProb > 0)
            {
                // Strength 30 against 20 rolls Dice(40), and strength 40 against 10 rolls
                // Dice(60).
                if (World.Dice(30 + deltaFightProb))
                {
                    ret = 1;
                }
            }
            // The relation changes and the enemy link is added whatever the outcome.
            int realValue = CalcRelationValueChangeByCharacterPersonality(cmd.baseValueDelta, this, other);
            World.instance.ChangeRelationValueOf2Char(this, other, realValue);
            if (ret > 0)
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]狠狠揍了" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]");
            }
            else
            {
                AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]挑衅" + cmd.cmdName + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]失败，被狠狠揍了");
            }
            AddEnemy(other, r);

            bool bTrigger = true;
            // During the first month of year one, while the newbie guide is enabled, no one is
            // sent to hospital.
            if (App.Game.NewbieGuideMgr.bEnable && App.Game.World.Year == 1 && App.Game.World.Month == 1)
            {
                bTrigger = false;
            }
            
            // Only the loser of the fight may be hospitalised, with a 30% chance.
            if (bTrigger)
                if (ret > 0)
                {
                    if (World.Dice(30))
                    {
                        other.StartSpecialStatus(GameConfig.StatusHospital);
                    }
                }
                else
                {
                    if (World.Dice(30))
                    {
                        StartSpecialStatus(GameConfig.StatusHospital);
                    }
                }
            return ret;
        }
    
        internal int PerformInteractCmdRob(World.InteractCmd cmd, Character other, int data, CityBuilding buildingInfo)
        {
            int ret = 0;
            if (data > 0)
            {
                Relation r = World.instance.GetRelationOf2Char(this, other);
                int deltaFightProb = strength - other.strength;                //基础抢劫概率
                // Equal or weaker strength never succeeds at robbing. The attempt still costs
                // relation and makes the two enemies.
                if (deltaFightProb > 0)                              //打不过你就跑
                {
                    if (World.Dice(30 + deltaFightProb))
                    {
                        ret = 1;
                    }
                }
                // The item config is read whatever the outcome, because both log lines name the
                // item and the relation change scales with its value.
                var item = App.Game.GDHolder.GetBagItemConfig(data);
                if (ret > 0)
                {
                    other.RemoveItemInBag(data, 1);
                    AddItemInBag(data, 1);
                }
                // As in the demand handler, baseValueDelta times the item value is the base of the
                // relation change.
                float deltaValue = cmd.baseValueDelta * item.value;
                int realValue = CalcRelationValueChangeByCharacterPersonality(deltaValue, this, other);
                World.instance.ChangeRelationValueOf2Char(this, other, realValue);

                if (ret > 0)
                {
                    AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]" + cmd.cmdName + "了" + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]的" + item.name);
                }
                else
                {
                    AddLog("在 " + GameConfig.buildingNameColorCode + buildingInfo.name + "[-]试图" + cmd.cmdName + GameConfig.peoleNameColorCode + other.GetFullName() + "[-]的" + item.name);
                }
                AddEnemy(other, r);
                bool bTrigger = true;
                if (App.Game.NewbieGuideMgr.bEnable && App.Game.World.Year == 1 && App.Game.World.Month == 1)
                {
                    bTrigger = false;
                }
                // The two rolls are independent, so the victim may be hospitalised and the robber
                // jailed in the same attempt.
                if (bTrigger)
                {
                    if (World.Dice(30))
                    {
                        other.StartSpecialStatus(GameConfig.StatusHospital);
                    }
                    if (World.Dice(30))
                    {
                        StartSpecialStatus(GameConfig.StatusPrison);
                    }
                }

            }

           
            return ret;
        }

        /// <summary>
        /// Always returns false, with answerTxt empty and resultCoef 0.
        /// </summary>
        public bool DoResultForChatWithPlayer(ChatQuizConfig chatQuizCfg, int answerId, out string answerTxt, out float resultCoef)
        {
            answerTxt = "";
			resultCoef = 0f;
            return false;
        }

		#endregion Interaction

		#region Relation

		/// <summary>
		/// AddFriend, AddEnemy, AddAcquaintance and AddLover keep both characters' lists symmetric
		/// and free of duplicates. The Relation object is shared, so its type is changed only once.
		/// </summary>
		public void AddFriend(Character one, Relation relation)
        {
            // When either side is the player, achievement notification 16 is checked.
            if (this.bPlayer || one.bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).Check2ShowNewAchievementNotification(16, 1);
            }
            relation.relationType = RelationType.friend;
            if (!this.friends.Contains(one.characterID)) this.friends.Add(one.characterID);
            if (!one.friends.Contains(this.characterID)) one.friends.Add(this.characterID);
            if (this.acquaintances.Contains(one.characterID)) this.acquaintances.Remove(one.characterID);
            if (one.acquaintances.Contains(this.characterID)) one.acquaintances.Remove(this.characterID);
        }

        public void AddEnemy(Character one, Relation relation)
        {
            // The previous type is saved so that RemoveEnemy can restore it. Calling AddEnemy
            // twice would save enemy as the previous type.
            relation.relationTypeBeforeEnemy = relation.relationType;
            relation.relationType = RelationType.enemy;
            if (!this.enemy.Contains(one.characterID)) this.enemy.Add(one.characterID);
            if (!one.enemy.Contains(this.characterID)) one.enemy.Add(this.characterID);
        }

        public void RemoveEnemy(Character one, Relation relation)
        {
            // Restores the type that AddEnemy saved. List.Remove drops one matching id and does
            // nothing when the id is absent.
            relation.relationType = relation.relationTypeBeforeEnemy;
            enemy.Remove(one.characterID);
            one.enemy.Remove(this.characterID);
        }

        /// <summary>
        /// Dislike only updates the two lists and leaves the relation type as it is.
        /// </summary>
        public void AddDislike(Character one, Relation relation)
        {
            if (!this.dislike.Contains(one.characterID)) this.dislike.Add(one.characterID);
            if (!one.dislike.Contains(this.characterID)) one.dislike.Add(this.characterID);
        }

        public void RemoveDislike(Character one, Relation relation)
        {
            dislike.Remove(one.characterID);
            one.dislike.Remove(this.characterID);
        }

        public void AddAcquaintance(Character one, Relation relation)
        {
            // Achievement notification 15 is checked when either side is the player.
            if (this.bPlayer || one.bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).Check2ShowNewAchievementNotification(15, 1);
            }
            // Setting acquaintance overwrites whatever type the relation held.
            relation.relationType = RelationType.acquaintance;
            if (!this.acquaintances.Contains(one.characterID)) this.acquaintances.Add(one.characterID);
            if (!one.acquaintances.Contains(this.characterID)) one.acquaintances.Add(this.characterID);
        }

        public void AddLover(Character one, Relation relation)
        {
            // Achievement notification 17 is checked when either side is the player. Friend
            // entries are kept, so a lover can also appear in friends.
            if (this.bPlayer || one.bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).Check2ShowNewAchievementNotification(17, 1);
            }
            relation.relationType = RelationType.lover;
            if (!lovers.Contains(one.characterID))
            {
                lovers.Add(one.characterID);
            }
            if (!one.lovers.Contains(this.characterID))
            {
                one.lovers.Add(this.characterID);
            }
        }

        /// <summary>
        /// Removing a lover sets the relation to friend, not to its earlier type.
        /// </summary>
        public void RemoveLover(Character one, Relation relation)
        {
            relation.relationType = RelationType.friend;
            lovers.Remove(one.characterID);
            one.lovers.Remove(this.characterID);
        }


        public void AddMarrage(Character one, Relation relation)
        {
            // Achievement notification 18 is checked when either side is the player.
            if (this.bPlayer || one.bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).Check2ShowNewAchievementNotification(18, 1);
            }
            relation.relationType = RelationType.marrage;
            this.spouse = one.characterID;
            one.spouse = this.characterID;
            this.married = true;
            one.married = true;
        }

        /// <summary>
        /// A spouse value of 0 marks no spouse.
        /// </summary>
        public void Divorce(Character one, Relation relaion)
        {
            relaion.relationType = RelationType.friend;
            this.spouse = 0;
            one.spouse = 0;
            this.married = false;
            one.married = false;
        }

		#endregion Relation



		/// <summary>
		/// The learner is other. The skill is appended without a duplicate check, and the returned
		/// text is the skill name with its level.
		/// </summary>
		string DoTeach(Character one, Character other, int skillId)
        {
            other.skills.Add(skillId);
            if (other.bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).OnSkillLearned(skillId);
            }
            var cfg = App.Game.GDHolder.GetSkillConfig(skillId);
            return cfg.name + " lv" + cfg.level;
        }

        /// <summary>
        /// The learner is one, the reverse of DoTeach.
        /// </summary>
        string DoStudy(Character one, Character other, int skillId)
        {
            one.skills.Add(skillId);
            if (one.bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).OnSkillLearned(skillId);
            }
            var cfg = App.Game.GDHolder.GetSkillConfig(skillId);
            return cfg.name + " lv" + cfg.level;
        }

        string DoTeachDish(Character one, Character other, int dishId)
        {            
            // LearnDish ignores dishes already known, but the player's OnDishLearned notification
            // is still sent.
            other.LearnDish(dishId);
            if (other.bPlayer)
            {
                (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).OnDishLearned(dishId, true);
            }
            return App.Game.GDHolder.GetDishConfig(dishId).name;
        }

        /// <summary>
        /// For the player, studying grants the dish's book item instead of the dish itself. NPCs
        /// learn the dish directly.
        /// </summary>
        string DoStudyDish(Character one, Character other, int dishId)
        {
            if (one.bPlayer)
            {
                // An id of 0 or less gives the player nothing, but the dish name is still
                // returned.
                var itemId = App.Game.GDHolder.GetDishBookId(dishId);
                if (itemId > 0)
                {
                    (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).AddBagItem(itemId, 1);
                    (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).OnGetNewItem(itemId);
                }
                
            }
            else
            {
                one.LearnDish(dishId);
            }
            return App.Game.GDHolder.GetDishConfig(dishId).name;
        }

        #region 菜品


        /// <summary>
        /// Learning a dish already in the list does nothing. New dishes start at proficiency 0.
        /// </summary>
        public void LearnDish(int dishId)
        {
            foreach (var learned in dishesLearned)
            {
                if (learned.dishId == dishId)
                {
                    return;
                }
            }
            if (bPlayer)
            {
                if (App.Game != null)
                {
                    // Achievement checks run only for the player and only with App.Game present,
                    // before the dish is added.
                    var sysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    // 成就，学会菜品，包括没练成功的
                    int score = sysUser.GetDishCookScore(dishId);
                    sysUser.Check2ShowNewAchievementNotification(3, score);
                    // 成就，学习菜品分类              
                    DishConfig configdish = App.Game.GDHolder.GetDishConfig(dishId);
                    // The second check passes the dish's category as an extra argument.
                    sysUser.Check2ShowNewAchievementNotification(10, 1, configdish.category);
                }
            }
            DishLearned dish = new DishLearned();
            dish.dishId = dishId;
            dish.proficiency = 0;
            dishesLearned.Add(dish);
        }

        #endregion


        /// <summary>
        /// Type 1 changes charm and type 2 changes strength. Any other type returns false. A value
        /// already at its maximum returns false with bMax set. Otherwise the result is clamped to
        /// the [min, max] range.
        /// </summary>
        public bool ChangeAttribute(int type, int delta, out bool bMax)
        {
            bool bSuccessed = false;
            bMax = false;

            if (type == 1)                //Agility
            {
                if (charm == max_charm)
                {
                    bMax = true;
                    return false;
                }
                int temp = charm + delta;
                // Example: charm 45 with delta 10 gives 55, which is clamped to 49 with bMax set,
                // and the call still returns true. Charm 3 with delta -10 clamps to 0.
                if (temp > max_charm)
                {
                    temp = max_charm;
                    bMax = true;
                }
                if (temp < min_charm)
                {
                    temp = min_charm;
                }
                charm = temp;
                bSuccessed = true;
            }
            else if (type == 2)           //Strength
            {
                if (strength == max_strenght)
                {
                    bMax = true;
                    return false;
                }
                int temp = strength + delta;
                if (temp > max_strenght)
                {
                    temp = max_strenght;
                    bMax = true;
                }
                if (temp < min_strenght)
                {
                    temp = min_strenght;
                }
                strength = temp;
                bSuccessed = true;
            }
            return bSuccessed;
        }

        protected float GetPreferenceCoef(BagItemConfig item)
        {
            float coef = 0f;
            // Both arrays have 20 slots, so item.category and item.region must be below 20.
            float coef1 = foodCategoryPreferenceCoef[item.category];                        //菜系为主要影响因素
            float coef2 = foodRegionPreferenceCoef[item.region];
            coef = coef1 + coef2;
            Logger.Log("礼物的喜好系数为" + coef);
            return coef;
        }

        //记录本月收到玩家礼物的物品id
        public bool RecordGiftFromPlayer(int giftId)
        {
            // A zero slot is free. The first free slot gets the gift id, and a full array returns
            // false.
            int index = -1;
            for (int i = 0; i < giftGotByPlayerThisMonth.Length; i++)
            {
                if (giftGotByPlayerThisMonth[i] == 0)
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
            {
                return false;
            }

            giftGotByPlayerThisMonth[index] = giftId;
            return true;
        }

        //非遍历
        public int[] GetGiftFromPlayerThisMonth()
        {
            // Returns the stored array itself, so changes made by the caller change this
            // character's record.
            return giftGotByPlayerThisMonth;
        }

        /// <summary>
        /// This counts the free slots from the first zero onward. Three recorded gifts leave 5 - 3
        /// = 2.
        /// </summary>
        public int GetTimesLeftForPlayerGift()
        {
            int index = -1;
            for (int i = 0; i < giftGotByPlayerThisMonth.Length; i++)
            {
                if (giftGotByPlayerThisMonth[i] == 0)
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
            {
                return 0;
            }

            return giftGotByPlayerThisMonth.Length - index;
        }

        #region 资产管理

        /// <summary>
        /// More is added only while the stored count is at most 255.
        /// </summary>
        public void AddItemInBag(int itemId, int count = 1)
        {
            if (itemsInBag.ContainsKey(itemId))
            {
                 // The cap is checked before adding, so the count can pass 255. 250 plus 10 stores
                 // 260, and further additions are then ignored.
                 if (itemsInBag[itemId] <= 255)
                {
                    itemsInBag[itemId] += count;
                }
            }
            else
            {
                // A new key stores the given count unchanged.
                itemsInBag.Add(itemId, count);
            }
        }

        /// <summary>
        /// A key is removed as soon as its count drops to zero or below. This keeps
        /// itemsInBag.Count equal to the number of distinct items held, which the wish checks use
        /// to test for an empty bag.
        /// </summary>
        public void RemoveItemInBag(int itemId, int count = 1)
        {
            if (itemsInBag.ContainsKey(itemId))
            {
                itemsInBag[itemId] -= count;
                if (itemsInBag[itemId] <= 0)
                {
                    itemsInBag.Remove(itemId);
                }
            }
            else
            {
                // Removing an item that is not held only logs an error.
                Logger.LogError(GetFullName() + " 试图删除并不拥有的物品 " + itemId);
            }
        }

        public bool HasItemInBag(int itemId)
        {
            return itemsInBag.ContainsKey(itemId);
        }

        /// <summary>
        /// The bag must not be empty, or ElementAt throws.
        /// </summary>
        public int GetRandomItemInBag()
        {
            var rr = UnityEngine.Random.Range(0, itemsInBag.Keys.Count);
            return itemsInBag.Keys.ElementAt(rr);
        }

        #endregion


        #region 技能管理        

        public void AddNewSkillsForOldVersion(int mainVerCode, int subVerCode, int minorVerCode)
        {
            var npc = this;
            // Runs only when the three codes are exactly 0, 3 and 0. A Dice(20) roll then may add
            // one cooking skill from GetRandomCookSkillIDForShop(40004), if that skill is not
            // already held.
            if (mainVerCode == 0 && subVerCode == 3 && minorVerCode == 0)
            {
                if (World.Dice(20))
                {
                    var skill1 = App.Game.GDHolder.GetRandomCookSkillIDForShop(40004);
                    if (!npc.skills.Contains(skill1))
                    {
                        npc.skills.Add(skill1);
                        Logger.Log(npc.GetFullName() + " 学会新技能 " + skill1);
                    }                    
                }
            }            
        }

        //初始化时生成菜谱技能和管理技能
        public void GenerateSkills()
        {
            // Works in three stages: distinct cooking skills, then dishes taken from those skills,
            // then management skills chosen by personality.
            Character npc = this;

            // Random.Range(0, 4) asks for 0 to 3 distinct cooking skills. The loop only ends once
            // that many distinct ids have been drawn.
            int scount = UnityEngine.Random.Range(0, 4);
            int skillsAdded = 0;
            while (skillsAdded < scount)
            {
                // Only new ids count, so this loop ends only once the config supplies enough
                // distinct cooking skills.
                int sid = App.Game.GDHolder.GetRandomCookSkillID();
                if (!npc.skills.Contains(sid))
                {
                    npc.skills.Add(sid);
                    skillsAdded++;
                }
            }


            // The count is normally 0 to 2. An 85% roll raises it to 3, and within that a 30% roll
            // raises it to 4. It is capped by the number of dishes the skills provide.
            int dcount = UnityEngine.Random.Range(0, 3);
            if (World.Dice(85))
            {
                dcount = 3;
                if (World.Dice(30))
                {
                    dcount = 4;
                }
            }       
            List<int> dishidOfSkill = new List<int>();      //自己技能所对应的菜品id
            // Dishes of all held skills go into one pool. A dish shared by two skills appears
            // twice and is twice as likely to be drawn.
            foreach (var s in npc.skills)
            {
                var skillConfig = App.Game.GDHolder.GetSkillConfig(s);
                if (skillConfig != null)
                {
                    dishidOfSkill.AddRange(skillConfig.dishes);
                }
            }

            // With no skills the pool is empty, dcount becomes 0 and no dish is learned.
            dcount = Mathf.Min(dcount, dishidOfSkill.Count);
            if (dcount > 0)
            {
                // The loop ends on the total of learned dishes, so any dish learned earlier counts
                // toward dcount.
                while (npc.dishesLearned.Count < dcount)
                {
                    // Draws that hit a learned dish are skipped, and LearnDish would ignore them
                    // anyway.
                    int rr = UnityEngine.Random.Range(0, dishidOfSkill.Count);
                    int did_ = dishidOfSkill[rr];
                    if (!npc.IsDishLearned(did_))
                    {
                        npc.LearnDish(did_);
                    }
                }
            }

            // There is a 15% chance of no management skill, 59.5% of one and 25.5% of two.
            int mcount = 0;
            if (World.Dice(85))
            {
                mcount = 1;
                if (World.Dice(30))
                {
                    mcount = 2;
                }
            }
            skillsAdded = 0;
            while (skillsAdded < mcount)
            {
                // mcount is passed as maxCount, which sets how many candidates the picker pads its
                // pool to.
                int mid = GenerateManangeSkillIDByAttributes(npc.disposition, npc.charm, npc.goodness, mcount);
                // An id of 0 from a failed pick is rejected, and duplicates are redrawn.
                if (!npc.manageSkills.Contains(mid) && mid > 0)
                {
                    npc.manageSkills.Add(mid);
                    skillsAdded++;
                    var mConfig = App.Game.GDHolder.GetSkillConfig(mid);
                    Debug.Log( npc.GetFullName()+"获得技能：" +mConfig.name + " /// 性格：" + npc.disposition + " , 魅力：" + npc.charm + " , 立场：" + npc.goodness);

                    // The absolute parameter values only feed the debug text built from
                    // effectDesc.
                    float p1 = Mathf.Abs(mConfig.effectParam1);
                    float p2 = Mathf.Abs(mConfig.effectParam2);
                    float p3 = Mathf.Abs(mConfig.effectParam3);
                    string txt1 = p1.ToString();
                    string txt2 = p2.ToString();
                    string txt3 = p3.ToString();
                    // Values below 1 are shown as percentages, so 0.25 displays as "25%".
                    if (p1 < 1f)
                    {
                        txt1 = p1 * 100 + "%";
                    }
                    if (p2 < 1f)
                    {
                        txt2 = p2 * 100 + "%";
                    }
                    if (p3 < 1f)
                    {
                        txt3 = p3 * 100 + "%";
                    }
                    string str = string.Format(mConfig.effectDesc, txt1, txt2, txt3);
                    Debug.Log("---" + str);
                }
            }
        }

        public bool IsSkillMeetConditions(int skillId)
        {
            // A skill with no config fails. Otherwise all three conditions are tested against this
            // character's own disposition, charm and goodness.
            SkillConfig mConfig = App.Game.GDHolder.GetSkillConfig(skillId);

            if (mConfig != null)
            {
                var cond1 = this.IsQualifiedSkill(mConfig.condition1Type, mConfig.condition1Operator, mConfig.condition1Param, disposition, charm, goodness);
                var cond2 = this.IsQualifiedSkill(mConfig.condition2Type, mConfig.condition2Operator, mConfig.condition2Param, disposition, charm, goodness);
                var cond3 = this.IsQualifiedSkill(mConfig.condition3Type, mConfig.condition3Operator, mConfig.condition3Param, disposition, charm, goodness);

                if (cond1 && cond2 && cond3)
                {
                    return true;
                }
            }
            

            return false;
        }

        /// <summary>
        /// The skills are sorted into pools. Skills with no condition are the fallback. Skills
        /// whose conditions are met and that are not yet too common form the normal pool. Skills
        /// with three conditions, all met, form the rare pool, whatever their count. A non-empty
        /// rare pool takes priority and is padded from the normal and no-condition pools up to maxCount.
        /// </summary>
        public int GenerateManangeSkillIDByAttributes(int disposition, int charm, int goodness, int maxCount = 1)
        {
            int targetSkill = 0;
            var mConfigs = App.Game.GDHolder.GetAllManageSkillLv1();
            List<SkillConfig> qualifiedConfigs = new List<SkillConfig>();
            List<SkillConfig> qualifiedConfigsR = new List<SkillConfig>();
            List<SkillConfig> qualifiedConfigs0 = new List<SkillConfig>();
            foreach (var skill in mConfigs)
            {
                if (skill.condition1Type == GameConfig.ConditionTypeNone)
                {
                    qualifiedConfigs0.Add(skill);
                    continue;
                }

                var cond1 = this.IsQualifiedSkill(skill.condition1Type, skill.condition1Operator, skill.condition1Param, disposition, charm, goodness);
                var cond2 = this.IsQualifiedSkill(skill.condition2Type, skill.condition2Operator, skill.condition2Param, disposition, charm, goodness);
                var cond3 = this.IsQualifiedSkill(skill.condition3Type, skill.condition3Operator, skill.condition3Param, disposition, charm, goodness);
                // The too-many check limits only the normal pool. The rare pool ignores it.
                var tooMany = World.instance.IsSkillTooMuch(skill.id);

                if (cond1 && cond2 && cond3 && !tooMany)
                {
                    qualifiedConfigs.Add(skill);
                }

                if (skill.condition2Type > GameConfig.ConditionTypeNone && skill.condition3Type > GameConfig.ConditionTypeNone && cond1 && cond2 && cond3)
                {
                    qualifiedConfigsR.Add(skill);
                    Debug.Log("-------稀有技能 " +skill.name);
                }
            }
            int ranIndex = 0;
            if (qualifiedConfigsR.Count > 0)
            {
                qualifiedConfigs.AddRange(qualifiedConfigs0);
                // Padding stops at maxCount, or once every candidate is already in the rare pool.
                // Example: one rare skill with maxCount 2 adds one more from the normal and
                // no-condition skills.
                while (qualifiedConfigsR.Count < maxCount && qualifiedConfigs.Exists(c => !qualifiedConfigsR.Contains(c)))
                {
                    ranIndex = UnityEngine.Random.Range(0, qualifiedConfigs.Count);
                    var cfgg = qualifiedConfigs[ranIndex];
                    if (!qualifiedConfigsR.Contains(cfgg))
                    {
                        qualifiedConfigsR.Add(cfgg);
                    }
                }                
                // The final pick is uniform over the padded pool.
                ranIndex = UnityEngine.Random.Range(0, qualifiedConfigsR.Count);
                try
                {
                    targetSkill = qualifiedConfigsR[ranIndex].id;
                }
                catch
                {
                    Debug.Log("error!");
                }                
            }
            else
            {
                // The normal pool is padded from the no-condition skills until it holds maxCount
                // entries.
                while (qualifiedConfigs.Count < maxCount)
                {
                    ranIndex = UnityEngine.Random.Range(0, qualifiedConfigs0.Count);
                    var cfgg = qualifiedConfigs0[ranIndex];
                    if (!qualifiedConfigs.Contains(cfgg))
                    {
                        qualifiedConfigs.Add(cfgg);
                    }
                }                
                ranIndex = UnityEngine.Random.Range(0, qualifiedConfigs.Count);
                try
                {
                    targetSkill = qualifiedConfigs[ranIndex].id;
                }
                catch
                {
                    Debug.Log("error!");
                }                
            }
            // 0 comes back when the pick throws. GenerateSkills rejects 0 and draws again.
            return targetSkill;
        }

        /// <summary>
        /// A missing condition type always passes. An unrecognised type or operator fails. Both
        /// comparisons are strict, so a value equal to param never qualifies.
        /// </summary>
        bool IsQualifiedSkill(int type, int optr, int param, int disposition, int charm, int goodness)
        {
            if (type == GameConfig.ConditionTypeNone)
            {
                return true;
            }

            bool bQualified = false;
            //disposition
            if (type ==  GameConfig.ConditionTypeDisposition)
            {
                // ConditionOperatorD tests greater-than and ConditionOperatorS tests less-than.
                if ( optr == GameConfig.ConditionOperatorD)
                {
                    bQualified = disposition > param;
                }
                else if (optr == GameConfig.ConditionOperatorS)
                {
                    bQualified = disposition < param;
                }
            }
            //charm
            else if (type == GameConfig.ConditionTypeCharm)
            {
                if (optr == GameConfig.ConditionOperatorD )
                {
                    bQualified = charm > param;
                }
                else if (optr == GameConfig.ConditionOperatorS)
                {
                    bQualified = charm < param;
                }
            }
            //goodness
            else if (type == GameConfig.ConditionTypeGoodness)
            {
                if (optr == GameConfig.ConditionOperatorD )
                {
                    bQualified = goodness > param;
                }
                else if (optr == GameConfig.ConditionOperatorS)
                {
                    bQualified = goodness < param;
                }
            }

            return bQualified;
        }

        /// <summary>
        /// The upgraded skill replaces the old one at the same index, so the list order is kept.
        /// When the next level has no configuration, this returns false and the list is unchanged.
        /// </summary>
        public bool UpgradeManageSkill(int oldSkillId, int deltaLevel = 1)
        {
            int targetLevel = 0;
            SkillConfig sid = null;
            // Only the first matching entry is used, and its config level plus deltaLevel is the
            // target level.
            foreach (var s in manageSkills)
            {
                if (s == oldSkillId)
                {
                    sid = App.Game.GDHolder.GetSkillConfig(s);
                    targetLevel = sid.level + deltaLevel;
                    break;
                }
            }
            if (sid != null)
            {
                // The next skill is looked up by the old skill's type and the target level.
                var nextSkill = App.Game.GDHolder.GetSkillConfig(sid.type, targetLevel);
                if (nextSkill != null)
                {
                    var index = manageSkills.IndexOf(oldSkillId);
                    manageSkills.Remove(oldSkillId);
                    manageSkills.Insert(index, nextSkill.id);
                    return true;
                }
                
            }
            return false;
        }

        public void UseSkillToCreateItem()
        {
            if (skills.Count == 0)
            {
                return;
            }
            // A random skill is chosen, then a random dish of that skill. Only dishes with
            // bMakeByNPC add an item.
            int r = UnityEngine.Random.Range(0, skills.Count);
            int sId = skills[r];
            SkillConfig sCfg = App.Game.GDHolder.GetSkillConfig(sId);
            if (sCfg == null || sCfg.dishes.Count == 0)
            {
                Logger.LogError("无效的技能id" + sId);
            }
            r = UnityEngine.Random.Range(0, sCfg.dishes.Count);
            int dishId = sCfg.dishes[r];
            DishConfig dCfg = App.Game.GDHolder.GetDishConfig(dishId);
            if (dCfg == null)
            {
                Logger.LogError("试图制作不存在的菜品" + dishId);
                return;
            }
            if (!dCfg.bMakeByNPC)
            {
                return;
            }
            // The dish id maps to a bag item id, and one item is added whether or not its config
            // resolves.
            var bagItemId = App.Game.GDHolder.GetBagItemIdByParam(dishId);
            AddItemInBag(bagItemId);
            var itemCfg = App.Game.GDHolder.GetBagItemConfig(bagItemId);
            if (itemCfg != null)
            {
                Logger.LogCharacter(GetFullName() + " 制作了 " + itemCfg.name);
            }
            else
            {
                Logger.LogError("无法找到物品配置 " + bagItemId + ", " + dishId + ", 技能 " + sId);
            }
        }

        #endregion


        #region 特殊状态

        /// <summary>
        /// 开始特殊状态，传入持续时间
        /// </summary>
        public void StartSpecialStatus(int type, int days = 0)
        {
            // A training status cannot be replaced. The call only logs an error.
            if (specialStatus == GameConfig.StatusTrainTraining)
            {
                Logger.LogError("错误！正在培训中的角色不能被改变为其他特殊状态");
                return;
            }
            specialStatus = type;
            // A days value of 0 picks 2 to 4 days, since Random.Range excludes 5.
            if (days == 0)
            {
                specialStatusDaysLeft = Random.Range(2, 5);
            }
            else
            {
                specialStatusDaysLeft = days;
            }
            // Starting any status clears the just-finished flag, which ends the travel gift wish
            // of 999.
            specialStatusJustFinished = false;
            if (type == GameConfig.StatusTravel)
            {
                // The destination is stored in specialStatusParam1 for the travel gift later.
                specialStatusParam1 = App.Game.GDHolder.GetRandomTravelCity();
                var cityName = App.Game.GDHolder.GetCityName(specialStatusParam1);
                AddLog("动身去" + GameConfig.buildingNameColorCode + cityName + "[-]旅行");
                Logger.LogYellow(GetFullName() + "动身去" + cityName + "旅行");
            }
            else if (type == GameConfig.StatusSick)
            {
                AddLog("生病了");
                Logger.LogYellow(GetFullName() + "生病了");
            }
            else if (type == GameConfig.StatusPrison)
            {
                AddLog("做坏事而被收监");
                Logger.LogYellow(GetFullName() + "做坏事而被收监");                
                // Prison and hospital move the character into that building type within the
                // current block.
                currentLocation.buildingID = (short)App.Game.World.GetBuildingIdOfType(currentLocation.cityID, currentLocation.blockID, CityBuildingType.police);
            }
            else if (type == GameConfig.StatusHospital)
            {
                AddLog("由于受伤住院治疗");
                Logger.LogYellow(GetFullName() + "由于受伤住院治疗");
                currentLocation.buildingID = (short)App.Game.World.GetBuildingIdOfType(currentLocation.cityID, currentLocation.blockID, CityBuildingType.hospital);
            }

            // The start date is stamped for every status type, including types that log nothing.
            yearLastSpecialStatus = World.instance.Year;
            monthLastSpecialStatus = World.instance.Month;
            dayLastSpecialStatus = World.instance.Day;
        }

        /// <summary>
        /// 状态天数自减1
        /// </summary>
        public void UpdateSpecialStatus()
        {
            // Characters in the normal status are not counted down.
            if (specialStatus == GameConfig.StatusNormal)
            {
                return;
            }
            specialStatusDaysLeft--;
            // Example: 1 day left becomes 0, so the status ends, is saved in latestSpecialStatus,
            // and the just-finished flag is set.
            if (specialStatusDaysLeft <= 0)
            {
                latestSpecialStatus = specialStatus;
                specialStatus = GameConfig.StatusNormal;
                bTravelGift2Player = false;
                specialStatusJustFinished = true;
            }
        }

        /// <summary>
        /// Sick characters can still move. Travel, hospital, prison, training and terrorist-attack
        /// statuses block movement.
        /// </summary>
        public bool CanMove()
        {
            if (specialStatus == GameConfig.StatusTravel || specialStatus == GameConfig.StatusHospital || specialStatus == GameConfig.StatusPrison || specialStatus == GameConfig.StatusTrainTraining || specialStatus == GameConfig.statusTerroristAttack)
            {
                return false;
            }

            return true;

        }

        #endregion


        #region 显示用自定义字符串

        public string GetGenderString()
        {
            if (gender == 0)
            {
                return "男";
            }
            return "女";
        }

        public string GetFullName()
        {
            // There is no separator between surname and first name. RandomName uses this string to
            // test uniqueness.
            return surName + name;
        }

        public string GetMarrageString()
        {
            if (married)
            {
                return "已婚";
            }
            return "单身";
        }

        public string GetAgeString()
        {
            return currentAge + "岁";
        }

        public string GetBirthDayString()
        {
            return birthMonth + "月" + birthDay + "日";
        }

        /// <summary>
        /// Attributes range from 0 to 49, so levels run from 0 to 4. The display strings map
        /// exactly these five levels.
        /// </summary>
        public int GetLookingLevel()
        {
            return looking / 10;
        }

        public string GetLookingString()
        {
            // Levels outside 0 to 4 keep the default label. The same holds in the other
            // level-to-label methods below.
            string s = "普通";

            int personality = GetLookingLevel();
            switch (personality)
            {
                case 0:
                    s = "恐怖";
                    break;
                case 1:
                    s = "丑陋";
                    break;
                case 2:
                    s = "平平无奇";
                    break;
                case 3:
                    s = "出众";
                    break;
                case 4:
                    s = "绝世";
                    break;
                default:
                    break;
            }

            return s;
        }

        public int GetCharmLevel()
        {
            return charm / 10;
        }

        public string GetCharmString()
        {
            string s = "普通";

            int personality = GetCharmLevel();
            switch (personality)
            {
                case 0:
                    s = "尖酸刻薄";
                    break;
                case 1:
                    s = "呆若木鸡";
                    break;
                case 2:
                    s = "平平无奇";
                    break;
                case 3:
                    s = "善解人意";
                    break;
                case 4:
                    s = "如沐春风";
                    break;
                default:
                    break;
            }

            return s;
        }

        public int GetDispositionLevel()
        {
            return disposition / 10;
        }

        public string GetDispositionString()
        {
            string s = "普通";

            int personality = GetDispositionLevel();
            switch (personality)
            {
                case 0:
                    s = "保守";
                    break;
                case 1:
                    s = "矜持";
                    break;
                case 2:
                    s = "沉稳";
                    break;
                case 3:
                    s = "主动";
                    break;
                case 4:
                    s = "冲动";
                    break;
                default:
                    break;
            }

            return s;
        }

        public int GetStrengthLevel()
        {
            return strength / 10;
        }

        public string GetStrengthString()
        {
            string s = "普通";

            int personality = GetStrengthLevel();
            switch (personality)
            {
                case 0:
                    s = "五劳七伤";
                    break;
                case 1:
                    s = "软弱无力";
                    break;
                case 2:
                    s = "普普通通";
                    break;
                case 3:
                    s = "身强体健";
                    break;
                case 4:
                    s = "精力过人";
                    break;
                default:
                    break;
            }

            return s;
        }

        public int GetFlavourLevel()
        {
            return flavour / 10;
        }

        /// <summary>
        /// Flavour is drawn from 0 to 29, so only levels 0 to 2 occur.
        /// </summary>
        public string GetFlavourString()
        {
            string s = "普通";

            int personality = GetFlavourLevel();
            switch (personality)
            {
                case 0:
                    s = "甜党";
                    break;
                case 1:
                    s = "一般";
                    break;
                case 2:
                    s = "咸党";
                    break;
                default:
                    break;
            }

            return s;
        }

        public string GetFoodLikeString()
        {
            string s1 = "";
            s1 = UIUtil.GetFoodItemRegionName(mostLikeFoodRegion);
            return UIUtil.GetFoodItemCategoryName(mostLikeFoodCategory) + "/" + s1; 
        }

        public string GetFoodDisLikeString()
        {
            string s2 = "";            
            s2 = UIUtil.GetFoodItemRegionName(mostDislkeFoodRegion);
            return UIUtil.GetFoodItemCategoryName(mostDisikeFoodCategory) + "/" + s2;
        }

        public int GetGoodnessLevel()
        {
            return goodness / 10;
        }

        public string GetGoodnessString()
        {
            string s = "普通";

            int personality = GetGoodnessLevel();
            switch (personality)
            {
                case 0:
                    s = "自私";
                    break;
                case 1:
                    s = "偏私";
                    break;
                case 2:
                    s = "中庸";
                    break;
                case 3:
                    s = "公允";
                    break;
                case 4:
                    s = "无我";
                    break;
                default:
                    break;
            }

            return s;
        }

        /// <summary>
        /// This gives a ratio against max_relation. A relation of 250 gives 0.5.
        /// </summary>
        public float GetRelationRatio(int relationShip)
        {
            return 1.0f * relationShip / max_relation;
        }

        public int GetRelationLevel(int relationShip)
        {
            // Integer division puts each 50 points in one level, so relations from 0 to 500 give
            // levels 0 to 10.
            int r = relationShip / 50;
            return r;
        }

        /// <summary>
        /// Each band is 50 wide, so 0 to 149 all show the first label. A relation of 500 gives band
        /// 10, which falls to the default "不渝".
        /// </summary>
        public string GetRelationShipString(int relationShip)
        {
            string s = "不渝";

            int r = relationShip / 50;
            switch (r)
            {
                case 0:
                    s = "陌路";
                    break;
                case 1:
                    s = "陌路";
                    break;
                case 2:
                    s = "陌路";
                    break;
                case 3:
                    s = "冷淡";
                    break;
                case 4:
                    s = "融洽";
                    break;
                case 5:
                    s = "友好";
                    break;
                case 6:
                    s = "喜爱";
                    break;
                case 7:
                    s = "亲密";
                    break;
                case 8:
                    s = "不渝";
                    break;
                default:
                    break;
            }

            return s;
        }

        #endregion






        /// <summary>
        /// Spouse, Mother and Father look up the character by the stored id each time they are
        /// read.
        /// </summary>
        public Character Spouse
        {
            get { return App.Game.World.GetCharacterByID(spouse); }
        }

        public Character Mother
        {
            get { return App.Game.World.GetCharacterByID(mother); }
        }

        public Character Father
        {
            get { return App.Game.World.GetCharacterByID(father); }
        }

        public bool IsJobless
        {
            get
            {
                return this.occupation_category == 13 && this.occupation_level == 5;
            }
        }

        public bool CanBeEmployee
        {
            get
            {
                // True for the jobless pair (13, 5), or when neither value matches it. (13, 2) and
                // (4, 5) give false, and (4, 2) gives true.
                return (this.occupation_category == 13 && this.occupation_level == 5) || (this.occupation_category != 13 && this.occupation_level != 5);
            }
        }

        /// <summary>
        /// Characters followed by the player sort before the others. The order is otherwise
        /// unchanged by this comparer.
        /// </summary>
        public static int CompareFollow(Character c1, Character c2)
        {
            if (c1.bFollowedByPlayer && !c2.bFollowedByPlayer)
            {
                return -1;
            }
            if (!c1.bFollowedByPlayer && c2.bFollowedByPlayer)
            {
                return 1;
            }
            return 0;
        }

        public DishLearned GetDishLearnStatus(int dishId)
        {
            // Returns null when the dish is not learned.
            DishLearned dl = null;
            foreach (DishLearned d in dishesLearned)
            {
                if (d.dishId == dishId)
                {
                    dl = d;
                    break;
                }
            }
            return dl;
        }

        public bool IsDishLearned(int dishId)
        {
            // Same search as GetDishLearnStatus, reduced to a bool.
            bool bLearned = false;
            foreach (DishLearned d in dishesLearned)
            {
                if (d.dishId == dishId)
                {
                    bLearned = true;
                    break;
                }
            }
            return bLearned;
        }
    }
}
