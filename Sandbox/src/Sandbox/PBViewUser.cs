/*
 * Holds one player's saved state and the rules that change parts of it. Plain fields are left to
 * the standard serializer, while dictionaries, the role, the company and the employee-search
 * results are marked [NonSerialized][OdinSerialize] so that only Odin handles them. The methods
 * read and change myRole (dishes, strength, charm, skills) and myCompany (shops, employees).
 * Achievement checks, stamina changes and shop-menu refreshes go through the DataSysUser reached
 * via App.Game. CheckMemberParameters replaces null collections and fills defaults after loading;
 * RecordIngredientBought and RemoveItemInBag index their dictionaries without null checks and
 * depend on that or on the field initializers.
 */
using System;
using System.Collections.Generic;
using OdinSerializer;
using UnityEngine;

namespace Sandbox
{
    [Serializable]
    public class PBViewUser
    {
        public int  id;
        public int  exp;
        public int  level;
        public string name;
        public int  stemina;
        public int additionalMaxStemina;
        public int mood;   //[0,100] 两个临界值，没有惩罚，最佳状态，有惩罚，体验-10%，并且触发情绪变化、失踪

        /// <summary>
        /// The dish methods, ChangeAttribute, CheckMemberParameters and GetMaxEmployee dereference
        /// this and myCompany without null checks.
        /// </summary>
        [NonSerialized][OdinSerialize] public PeopleConfig myRole;
        public float steminaRecoveryPerHour = 2.0f;  // erning float point number is required for precious calculation
        /// <summary>
        /// ChangeAttribute clamps myRole.strength to these bounds and myRole.charm to the charm
        /// bounds below, both 0 to 49 inclusive.
        /// </summary>
        public const int min_strenght = 0;
        public const int max_strenght = 49;
        public const int min_charm = 0;
        public const int max_charm = 49;
        
        [NonSerialized][OdinSerialize] public PBViewCompany myCompany;

        public int currentRoomDecoIdx;
        public int currentRoomIdx;
        public int mana;
        public int manaDelta2Confirm; //在本地强制修改PB值用，通过公车宝箱
        public int moneyDelta2Confirm; //在本地强制修改PB值用，通过公车宝箱
        /// <summary>
        /// Maps item id to count. RemoveItemInBag deletes a key once its count falls to zero or
        /// below, so HasItemInBag tests only for the key.
        /// </summary>
        [NonSerialized][OdinSerialize] public Dictionary<int, int> itemsInBag = new Dictionary<int, int>();
        public int grandGoal;
        public bool bNeed2PlayDialogue;
        public int dialogId2Play;
        public bool bGuideEnabled;
        public int challengeTickets;
        public int tigerMachineTickets;
        public int tigerMachineTodayRewards;

        public bool bCafe;
        public bool bCity;
        public bool bCellPhone;
        public bool bPedia;
        public bool bOperation;
        
        public bool bCustomerBehavior;
        public bool bTakeoutOrder;
        public bool bWorldEvent;
        public bool bGoalReward;
        public bool bPlayerWish;
        public bool bCombo;
        public bool bBargain;
        public bool bAdv2Mana;
        public bool bMana4MoreTime;
        public bool bPopular;
        public bool bBeatCustomer;
        public bool bChefContest;
        public bool bRecruit;
        public bool bRoomDeco;
        
        public bool bDailyTasks;
        public bool bUseCardItem;
        
        public int  customerBehaviorJustUnlock;
        public List<int> chefContestProgress = new List<int>();

        public int  childhoodFriendId;
        public int  foodAssoStuffId;
        public int  tigerMachineBossId;
        public bool bTrainOrAdvAskedToday;
        public int  lastChatQuizIdx;
        [NonSerialized][OdinSerialize] public Dictionary<int, int> ingredientBought = new Dictionary<int, int>();
        /// <summary>
        /// RemoveItemInBag adds the requested count here even when the item was not in the bag.
        /// </summary>
        [NonSerialized][OdinSerialize] public Dictionary<int, int> itemUsed        = new Dictionary<int, int>();

        [NonSerialized][OdinSerialize] public Dictionary<int, bool> customerBehaviorUnlock = new Dictionary<int, bool>();
        [NonSerialized][OdinSerialize] public Dictionary<int, bool> NBGStatusDic = new Dictionary<int, bool>();
        
        public bool bAutoFindIngredientDestination = true;

        public bool bSoundOff;
        public bool bMusicOff;
        public bool bHideTakeoutResult;
        public bool bEnegryMode;
        public bool bHideWeekEnd;
        public bool bVibrate = true; // on by default, as GameConfig.bVibrate is
        public bool bAutoCloudSave;
        public int  autoCloudSaveDays;
        public int  daysSinceLastAutoCloudSave;
        
        public bool bNewDayLogin;
        public int timesLeftForAdv2Mana;
        public int timesLeftForAdv2Box;
        public int advGiftBoxGot;
        
        public int lastGamingYear;
        public int lastGamingMonth;
        public int lastGamingDay;
        
        public int saveSlotMainVersion;
        public int saveSlotSubVersion;
        public int saveSlotMinorVersion;
        
        public List<int> dishTypeEaten = new List<int>();
        public List<int> dishTypeGot = new List<int>();
        public int dayLeft4NextBuffAdv;
        public int dayLeft4NextBagItemAdv;

        public long lastRewardAd4DiamondPlayTick;
        public long lastRewardAd4GiftBoxPlayTick;
        public long steminaRecoveryStartTick;
        public long cookTrainStartTick;
        public bool bInCookTrain;
        public int cookTrainObjective;
        public int cookTrainTotalMinutes;
        public bool bCookTrainResultTriggered;
        public long lastCookTrainEndTick;
        public int timesOfAdv2GetPoints;
        
        public List<int> achievementDone = new List<int>();
        public List<int> mainTaskRewardGot = new List<int>();
        public bool dailyTaskGrandRewardGot;
        public bool bShouldPlayMonthReport;
        public bool bNewHighestCafeStar;
        
        public bool bInSearchingNewEmployee;
        public bool bInSearchingNewEmployeeWaitingResultTriggered;
        public long searchingNewEmployeeStartTick;
        public int  searchingNewEmployeeTotalMinutes;
        public long lastSearchingNewEmployeeEndTick;
        [NonSerialized][OdinSerialize] public List<Market.goodsItem> searchNewEmployeeResult = new List<Market.goodsItem>();
        
        public List<int> dailyTaskDone   = new List<int>();
        [NonSerialized][OdinSerialize] public Dictionary<int, int> dailyTaskStatus = new Dictionary<int, int>();
        public List<int> curDailyTasks   = new List<int>();

        [NonSerialized][OdinSerialize] public Dictionary<int, bool> signinRewardGotStatus = new Dictionary<int, bool>();
        public int      signInYear;
        public int      signInMonth;
        public int      signInDay;
        public int      signInDays;
        
        public bool bDone_recruit;
        public bool bDone_buyRoomDeco;
        public bool bDone_chefContest;
        public bool bDone_dishTutorial;
        
        public bool     bNewSaveFirstDay;
        public int      lastCheckYear;
        public int      lastCheckMonth;
        public int      lastCheckDay;

        public bool bForceRegenerateInstance;

        public DishLearned GetDishLearnStatus(int dishId)
        {
            return myRole.GetDishLearnStatus(dishId);
        }

        /// <summary>
        /// Scans linearly and matches on dishId alone, so a sealed dish still counts as learned.
        /// </summary>
        public bool IsDishLearned(int dishId)
        {
            bool bRet = false;

            foreach (DishLearned dl in myRole.dishesLearned)
            {
                if (dl.dishId == dishId)
                {
                    bRet = true;
                    break;
                }
            }

            return bRet;
        }

        /// <summary>
        /// A dish already in the list returns false with no side effects. Otherwise it is appended
        /// with proficiency 0, marked new and unsealed, and true is returned.
        /// </summary>
        public bool LearnDish(int dishId)
        {
            foreach (DishLearned dl in myRole.dishesLearned)
            {
                if (dl.dishId == dishId)
                {
                    return false;
                }
            }
            
            // Without a game instance the dish is still learned, but the achievement checks are
            // skipped. The cook score is read before the new entry is added.
            if (App.Game != null)
            {
                var dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as global::DataSysUser;
                int skillLevel = dsUser.GetDishCookScore(dishId);
                dsUser.Check2ShowNewAchievementNotification(3, skillLevel);
                
                DishConfig cfg = App.Game.GDHolder.GetDishConfig(dishId);
                dsUser.Check2ShowNewAchievementNotification(10, 1, cfg.category);
            }

            var dl2 = new DishLearned();
            dl2.dishId = dishId;
            dl2.proficiency = 0;
            dl2.bNew = true;
            dl2.bSealed = false;
            myRole.dishesLearned.Add(dl2);

            return true;
        }

        /// <summary>
        /// Does nothing for an unlearned dish. Otherwise it seals the first matching entry and asks
        /// DataSysUser to rebuild every shop's menu. Unlike LearnDish, it requires App.Game to be
        /// set.
        /// </summary>
        public void SealDish(int dishId)
        {
            if (!IsDishLearned(dishId))
            {
                return;
            }

            foreach (DishLearned dl in myRole.dishesLearned)
            {
                if (dl.dishId == dishId)
                {
                    dl.bSealed = true;

                    var dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as global::DataSysUser;
                    foreach (var shop in myCompany.allShops)
                    {
                        dsUser.RefreshShopMenu(shop);
                    }
                    break;
                }
            }
        }        

        /// <summary>
        /// An existing entry grows only while its current count is at most 255. For example, 255
        /// plus 10 gives 265, and later adds are ignored because 265 &gt; 255. A new entry takes
        /// count as given.
        /// </summary>
        public void AddItemInBag(int itemId, int count = 1)
        {
            if (itemsInBag.ContainsKey(itemId))
            {
                if(itemsInBag[itemId]<=255)
                    itemsInBag[itemId] += count;
            }
            else
            {
                itemsInBag.Add(itemId, count);
            }
        }

        /// <summary>
        /// For example, 3 in the bag minus 5 gives -2, so the key is removed. itemUsed then records
        /// 5, not the 3 actually held.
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

            if (!itemUsed.ContainsKey(itemId))
            {
                itemUsed.Add(itemId, count);
            }
            else
            {
                itemUsed[itemId] += count;
            }
            
        }

        public bool HasItemInBag(int itemId)
        {
            return itemsInBag.ContainsKey(itemId);
        }

        /// <summary>
        /// Returns 0 for an item that is absent.
        /// </summary>
        public int GetItemInBagCount(int itemId)
        {
            if (itemsInBag.ContainsKey(itemId))
            {
                return itemsInBag[itemId];
            }
            return 0;
        }
        
        /// <summary>
        /// Keeps a running total per ingredient, starting a new entry at the first count.
        /// </summary>
        public void RecordIngredientBought(int ingredientId, int count)
        {
            if (!ingredientBought.ContainsKey(ingredientId))
            {
                ingredientBought.Add(ingredientId, count);
            }
            else
            {
                ingredientBought[ingredientId] += count;
            }
        }

        // type = 1 charm, 2 speed, 3 stemina
        // 返回的bMax判断是否到达属性上线, true:返回true 可能不成功计数 ; false : 不成功计数.
        public bool ChangeAttribute(int type, int delta, out bool bMax)
        {
            bool bChanged = false;
            bMax = false;
            // If the value is already at its maximum, the method returns false, sets bMax and
            // changes nothing. Otherwise the sum is clamped. For example, strength 45 with delta
            // 10 becomes 49, with bMax true and a return of true. Strength 3 with delta -10
            // becomes 0. Type 3 hands delta to IncreaseStemina and always reports a change. Any
            // other type returns false.
            if (type == 2)
            {
                if (myRole.strength == max_strenght)
                {
                    bMax = true;
                    return false;
                }

                int newSpeed =  myRole.strength + delta;
                if (newSpeed > max_strenght)
                {
                    newSpeed = max_strenght;
                    bMax = true;
                }

                if (newSpeed < min_strenght)
                {
                    newSpeed = min_strenght;
                }

                myRole.strength = newSpeed;
                bChanged = true;
            }
            else if (type == 1)
            {
                if (myRole.charm == max_charm)
                {
                    bMax = true;
                    return false;
                }

                int newCharm =  myRole.charm + delta;
                if (newCharm > max_charm)
                {
                    newCharm = max_charm;
                    bMax = true;
                }

                if (newCharm < min_charm)
                {
                    newCharm = min_charm;
                }

                myRole.charm = newCharm;
                bChanged = true;
            }
            else if(type == 3)  //Using IncreaseStemina() to take over
            {
                
                var dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as global::DataSysUser;
                dsUser.IncreaseStemina(delta);
                
                bMax = false;
                bChanged = true;
            }

            return bChanged;
        }

        /// <summary>
        /// Starts from 2 and adds level / 8, with integer division, for each shop. For example,
        /// shops at levels 7, 8 and 17 add 0, 1 and 2, for 5 in total.
        /// </summary>
        public int GetMaxEmployee()
        {
            int maxEmployee = 2;
            foreach (var shop in myCompany.allShops)
            {
                int bonusShop = shop.level / 8;
                maxEmployee += bonusShop;
            }

            return maxEmployee;
        }

        //处理版本更新后，成员数据需要.
        public void CheckMemberParameters()
        {
            // Brings a loaded save up to the current data shape. It replaces null collections,
            // refreshes daily tasks, fills role skills and employee names, and cleans up each
            // shop's ingredients, wait times, founding date and employee slots.
            var       dsUser      = App.Game.DataMgr.GetDataSys(DataSys.User) as global::DataSysUser;
            // A lastCheckYear of zero marks a save that has never been checked. It is seeded from
            // the last gaming date, the sign-in count restarts at 1, and the sign-in reward flags
            // are cleared.
            if (lastCheckYear == 0)
            {
                lastCheckYear = lastGamingYear;
                lastCheckMonth = lastGamingMonth;
                lastCheckDay = lastGamingDay;
                signInDays = 1;
                // This runs before the null check below, so a null dictionary here is skipped and
                // created there.
                signinRewardGotStatus?.Clear();
            }

            if (signinRewardGotStatus == null)
            {
                signinRewardGotStatus = new Dictionary<int, bool>();
            }

            if (chefContestProgress == null)
            {
                chefContestProgress = new List<int>();
            }

            if (curDailyTasks == null)
            {
                curDailyTasks = new List<int>();
            }

            if (mainTaskRewardGot == null)
            {
                mainTaskRewardGot = new List<int>();
            }

            if (dailyTaskStatus == null)
            {
                dailyTaskStatus = new Dictionary<int, int>();
            }
            // An empty task list always triggers a reset. Otherwise a reset runs for each listed
            // task that has no config or is not open.
            if (curDailyTasks.Count == 0)
            {
                //新版本，打开daily tasks功能，成员需要刷新一次日常任务清单
                dsUser.ResetDailyTaskStatus();
            }
            else
            {
                foreach (int taskId in curDailyTasks)
                {
                    DailyTaskConfig dt = App.Game.GDHolder.GetDailyTask(taskId);
                    if (dt == null || !dt.bOpen)
                    {
                        dsUser.ResetDailyTaskStatus();
                    }
                }
            }

            if (ingredientBought == null)
            {
                ingredientBought = new Dictionary<int, int>();
            }

            if (itemUsed == null)
            {
                itemUsed = new Dictionary<int, int>();
            }

            // A role with no skills gets skill 2050, and each employee with characterId 0 gets a
            // level-1 entry appended to skillLevel.
            if (myRole.skills.Count == 0)
            {
                myRole.skills.Add(2050);
                foreach (var employee in myCompany.allEmployees)
                {
                    if (employee.characterId == 0)
                    {
                        employee.skillLevel.Add(1);
                    }
                }
            }

            // Named employees missing eName take the name from their people config. Those with no
            // config keep a null name.
            foreach (var employee in myCompany.allEmployees)
            {
                if (employee.characterId > 0 && employee.eName==null)
                {
                    var cfg = App.Game.GDHolder.GetPeopleConfig(employee.characterId);
                    if (cfg != null)
                    {
                        employee.eName =  cfg.name;
                    }
                }
            }

            int shopId=0;
            foreach (var shop in myCompany.allShops)
            {
                // Removals are collected first because removing from shop.ingredients while
                // enumerating it would throw InvalidOperationException.
                List<PBViewShopIngedient> removeList = new List<PBViewShopIngedient>();
                foreach (var ingredient in shop.ingredients)
                {
                    // Drops ingredients whose type has no config and resets negative slot ids to
                    // 0.
                    if (App.Game.GDHolder.GetIngredientConfig(ingredient.type) == null)
                    {
                        removeList.Add(ingredient);
                    } else if (ingredient.slotID < 0)
                    {
                        ingredient.slotID = 0;  //Fix old bug regarding slotId
                    }
                }

                foreach (var remove in removeList)
                {
                    shop.ingredients.Remove(remove);
                }

                // Raises wait times to the GameConfig minimums but never lowers them.
                if (shop.maxWaitTimeForFood < GameConfig.customerBasicWaitDuration)
                {
                    shop.maxWaitTimeForFood = GameConfig.customerBasicWaitDuration;
                }

                if (shop.maxWaitTimeInQueue < GameConfig.customerBasicWaitDurationInQueue)
                {
                    shop.maxWaitTimeInQueue = GameConfig.customerBasicWaitDurationInQueue;
                }

                if (shop.effects == null)
                {
                    shop.effects = new List<PBShopEffect>();
                }

                if (shop.customerMsgList == null)
                {
                    shop.customerMsgList = new List<PBShopMessage>();
                }

                // A zero year, month or day of founding becomes 1.
                if (shop.yearFounded == 0)
                {
                    shop.yearFounded = 1;
                }

                if (shop.monthFounded == 0)
                {
                    shop.monthFounded = 1;
                }

                if (shop.dayFounded == 0)
                {
                    shop.dayFounded = 1;
                }

                // Only a shop with no slots at all gets the three empty slots 1, 2 and 3. A
                // partial set is left as is.
                if (shop.employeeSlots.Count == 0)
                {
                    PBShopEmployeeSlot            slot = new PBShopEmployeeSlot();
                    slot.slotID = 1;
                    slot.employee = null;
                    shop.employeeSlots.Add(slot);
                    
                    slot = new PBShopEmployeeSlot();
                    slot.slotID = 2;
                    slot.employee = null;
                    shop.employeeSlots.Add(slot);
                    
                    slot = new PBShopEmployeeSlot();
                    slot.slotID = 3;
                    slot.employee = null;
                    shop.employeeSlots.Add(slot);
                }
            shopId++;
            } 
        }
    }
}
