/*
 * Models the serializable state of one shop together with its supporting records: effects,
 * employee slots, statistics, messages, equipment and ingredients. PBViewShop keeps these lists
 * and offers helpers that look up, add to or total them, mostly by linear scans in list order.
 * Employee totals rely on each employee's CanWork and mood-scaled stats, and MaxWaitTimeForFood
 * builds on the charm total. CheckUpgrade compares reputation with the next level's config and
 * raises the level by at most one per call. It then passes newly unlocked dishes to the user data
 * and fills the upgrade frame's unlock list. Comparers let callers sort shops, statistics and
 * messages with List.Sort.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ShopInstanceStatus
{
    public string instanceName;
    public byte stars;
    public bool checker1Completed;
    public bool checker2Completed;
    public bool checker3Completed;

    public ShopInstanceStatus()
    {
    }
}

[Serializable]
public class PBShopEffect
{
    public byte effectId;
    public byte effectType;
    public float param1;
    /// <summary>
    /// Stored as a byte, so the remaining day count is limited to 0 to 255.
    /// </summary>
    public byte daysLeft;
    //effectType 2: param1 more customers a day
    public enum EffectType { FlowRate = 2 }

    public PBShopEffect()
    {
    }
}

[Serializable]
public class PBShopEmployeeSlot
{
    public byte slotID;
    /// <summary>
    /// NonSerialized keeps the standard serializer from writing this employee, while the
    /// OdinSerialize attribute has the Odin serializer write it instead.
    /// </summary>
    [NonSerialized]
    [OdinSerializer.OdinSerialize]
    public PBViewEmployee employee;

    public PBShopEmployeeSlot()
    {
    }
}

[Serializable]
public class PBShopStatics
{
    /// <summary>
    /// 1=收入 2=菜品 3=账单 4=毒啊
    /// </summary>
    public int category;
    public int parm1;
    public int parm2;
    public int parm3;//day
    public int parm4;

    public int data;

    /// <summary>
    /// Sorts by data, highest first. Equal entries return 0, and List.Sort is not stable, so their
    /// relative order can change.
    /// </summary>
    public static int CompareCount(PBShopStatics a, PBShopStatics b)
    {
        if (a.data < b.data)
            return 1;
        else if (a.data > b.data)
            return -1;
        else
            return 0;
    }

    public static int CompareDay(PBShopStatics a, PBShopStatics b)
    {
        if (a.parm3 < b.parm3)
            return -1;
        else if (a.parm3 > b.parm3)
            return 1;
        else
            return 0;
    }
}

[Serializable]
public class PBShopMessage
{
    public int year;
    public int month;
    public int day;
    public int characterId;
    public string content;
    public bool bRead;

    /// <summary>
    /// Both dates go through Date.DaysOf2Dates. A positive difference puts a before b, a negative
    /// one puts it after, and the same day returns 0.
    /// </summary>
    public static int CompareDate(PBShopMessage a, PBShopMessage b)//a比b新返回-1
    {
        Sandbox.Date aDate = new Sandbox.Date(a.year, a.month, a.day);
        Sandbox.Date bDate = new Sandbox.Date(b.year, b.month, b.day);
        int delta = Sandbox.Date.DaysOf2Dates(aDate, bDate);
        if (delta < 0)
            return 1;
        if (delta > 0)
            return -1;
        return 0;
    }
}

[Serializable]
public class PBViewShop
{
    public int id;
    public string name;
    public int type;//协议上字段名为“category”为商铺大类的类型（1=咖啡店，2=小点，3=饭桌，4=快餐，5=素食，6=下午茶，7=Pub）
    public bool npcShop;
    public int level;
    public int cityID;
    public int blockID;
    public int buildingID;
    public bool bInDecoration;
    public int maxWaitTimeForFood;
    public int maxWaitTimeInQueue;

    // 状态参数,每月重算
    public int lastDayIncome;
    public int thisMonthIncome;
    public int totalIncome;
    public int lastDayIncomeDeltaBySkill;

    //账单
    public int lastDayDebt;
    public int thisMonthDebt;

    public int reputation;
    public int reputationBeforeChange;
    public bool bSelfOwned;
    public int rent;
    public bool bPlayerOperatingNow;
    public bool bPlayerOperatedCurMonth;

    public int lastAdvMonth;
    public int lastAdvDay;
    public int lastAdvYear;//若都为0表示仍未开业广告

    public int customerQueueCount;//来的人数

    public int stars;//几星

    public int pointsLastMonth;
    public int pointsCurMonth;

    public int highestDayIncome;
    public int highestMonthIncome;
    public int highestYearIncome;
    public int highestDayReputation;
    public int highestDayCombo;

    public List<PBShopEmployeeSlot> employeeSlots = new List<PBShopEmployeeSlot>();

    public List<PBViewShopEquipment> equipments = new List<PBViewShopEquipment>();
    public List<PBViewShopIngedient> ingredients = new List<PBViewShopIngedient>();
    public List<PBViewDish> dishesOnMenu = new List<PBViewDish>();
    public List<int> dishesPossbileBySkillButNotOnMenu = new List<int>();
    public List<int> dishesNotOnMenu = new List<int>();

    /// <summary>
    /// The id, effect type and days are all cast to byte, so in an unchecked context values above
    /// 255 wrap; e.g. 300 days becomes 44.
    /// </summary>
    public void AddEffect(OperationConfig op_cfg, int days = 1)
    {
        PBShopEffect effect = new PBShopEffect();
        effect.effectId = (byte)op_cfg.id;
        effect.effectType = (byte)op_cfg.effectType;
        effect.param1 = op_cfg.effectValue;
        effect.daysLeft = (byte)days;

        // The effect is appended without looking for an existing entry with the same id, so
        // applying an operation twice leaves two effects.
        effects.Add(effect);
    }

    public List<ShopInstanceStatus> instanceHistory = new List<ShopInstanceStatus>();
    public List<PBShopEffect> effects = new List<PBShopEffect>();

    /// <summary>
    /// True as soon as any slot holds an employee, whether or not that employee can work.
    /// </summary>
    public bool HasEmployee()
    {
        bool ret = false;
        foreach (var item in employeeSlots)
        {
            if (item.employee != null)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Scans the ingredients of the shop passed in, which need not be this instance. A stocked
    /// entry needs a matching type, a slot ID above 0 and a count above 0. Failing that, an
    /// ingredient whose config kind is 0 still counts as ready.
    /// </summary>
    public bool IsIngredientReady(PBViewShop shop, int ingredientId)
    {
        bool ret = false;
        foreach (var si in shop.ingredients)
        {
            if (si.type == ingredientId && si.slotID > 0 && si.count > 0)
            {
                ret = true;
                break;
            }
        }

        if (!ret)
        {
            IngredientConfig icfg = App.Game.GDHolder.GetIngredientConfig(ingredientId);
            if (icfg.kind == 0) //普通食材
                ret = true;
        }

        return ret;
    }

    /// <summary>
    /// IDs of 0 or below are ignored. A new entry is created with slotID left at 0, so
    /// IsIngredientReady does not treat it as stocked until it gets a slot.
    /// </summary>
    public void AddIngredient(int ingredientId, int count = 1)
    {
        if (ingredientId <= 0)
            return;

        for (int i = 0; i < ingredients.Count; i++)
        {
            if (ingredients[i].type == ingredientId)
            {
                int tmp = ingredients[i].count + count;
                // The sum is cast to byte, so in an unchecked context totals above 255 wrap; e.g.
                // 250 + 10 stores 4.
                ingredients[i].count = (byte)tmp;
                return;
            }
        }

        //没有找到要创建
        PBViewShopIngedient ing = new PBViewShopIngedient();
        ing.type = ingredientId;
        ing.count = (byte)count;
        ingredients.Add(ing);
    }

    /// <summary>
    /// Returns the character ID in the first occupied slot in list order, or 0 when every slot is
    /// empty.
    /// </summary>
    public int GetFirstEmployeeID()
    {
        int ret = 0;
        foreach (var slot in employeeSlots)
        {
            if (slot.employee != null)
            {
                ret = slot.employee.characterId;
                break;
            }
        }

        return ret;
    }

    public int GetSalary()
    {
        int ret = 0;
        foreach (var slot in employeeSlots)
        {
            if (slot.employee != null)
            {
                // Salary is skipped only while an employee is suspended and still has suspension
                // months left. For example, bSuspend true with suspendedMonthes 0 is still paid.
                if (!slot.employee.bSuspend || slot.employee.suspendedMonthes <= 0)
                {
                    ret += slot.employee.current_salary;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Replaces a null list and seeds an empty one with three vacant slots numbered 1 to 3. A list
    /// that already holds slots is left untouched.
    /// </summary>
    public void InitEmployeeSlots()
    {
        if (employeeSlots == null)
            employeeSlots = new List<PBShopEmployeeSlot>();

        if (employeeSlots.Count == 0)
        {
            PBShopEmployeeSlot ese = new PBShopEmployeeSlot();
            ese.slotID = 1;
            ese.employee = null;
            employeeSlots.Add(ese);

            ese = new PBShopEmployeeSlot();
            ese.slotID = 2;
            ese.employee = null;
            employeeSlots.Add(ese);

            ese = new PBShopEmployeeSlot();
            ese.slotID = 3;
            ese.employee = null;
            employeeSlots.Add(ese);
        }
    }

    /// <summary>
    /// Dish statistics are keyed by dish ID in parm1 under category 2. A repeated dish adds count
    /// to data instead of creating a second entry.
    /// </summary>
    public void AddDishStatic(int dishId, int count)
    {
        bool bFound = false;
        foreach (var item in dishStatics)
        {
            if (item.parm1 == dishId)
            {
                item.data += count;
                bFound = true;
                break;
            }
        }

        if (!bFound)
        {
            PBShopStatics pss = new PBShopStatics();
            pss.category = 2;
            pss.parm1 = dishId;
            pss.data = count;
            dishStatics.Add(pss);
        }
    }

    public void IncreaseTotalIncome(int delta)
    {
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).Check2ShowNewAchievementNotification(1, delta, 0);
        totalIncome += delta;
    }

    public List<PBShopStatics> incomeStatics = new List<PBShopStatics>();
    public List<PBShopStatics> dishStatics = new List<PBShopStatics>();
    public List<PBShopStatics> billStatics = new List<PBShopStatics>();

    public List<PBShopMessage> customerMsgList = new List<PBShopMessage>();

    public int storageLv = 1;
    public int storageGridsCount = 5;
    public int storageCapacity = 10;
    public List<int> starHistory = new List<int>();

    public int yearFounded = 1; //该咖啡厅成立日期，1，1，1
    public int monthFounded = 1;
    public int dayFounded = 1;

    public bool GotEquipment(int type)
    {
        bool ret = false;
        foreach (var item in equipments)
        {
            if (item.type == type)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the level of the first equipment of this type. A result of 0 therefore means either
    /// no such equipment or one at level 0; GotEquipment gives the plain presence test.
    /// </summary>
    public int HasEquipment(int type)
    {
        int ret = 0;
        foreach (var item in equipments)
        {
            if (item.type == type)
            {
                ret = item.level;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Matches on type alone and ignores count and slot, unlike IsIngredientReady.
    /// </summary>
    public bool HasIngredient(int type)
    {
        foreach (var item in ingredients)
        {
            if (item.type == type)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckUpgrade()
    {
        int nextLevel = level + 1;
        // Looks up the config for the level above the current one. When none exists the shop stays
        // as it is and the method returns false.
        ShopLevelConfig slc = App.Game.GDHolder.GetShopLevelConfig(type, nextLevel);
        if (slc == null)
            return false;

        // At most one level is gained per call. For example, level 2 with reputation 500 and a
        // level-3 requirement of 400 moves to 3, and only a further call can check level 4.
        if (reputation >= slc.exp)
        {
            level++;

            if (slc.newRecipes.Count > 0)
            {
                DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

                List<int> newDishes = new List<int>();
                foreach (var item in slc.newRecipes)
                {
                    // Only recipes the user has not learned yet are collected for OnDishLearned
                    // and the unlock list.
                    if (!ds.viewUser.IsDishLearned(item))
                    {
                        newDishes.Add(item);
                    }
                }

                if (newDishes.Count > 0)
                {
                    // The upgrade frame's unlock list is cleared and rebuilt only when the new
                    // level is above 1. Each entry has type 2 and carries the dish's ID and name.
                    if (level > 1) {
                        CafeUpgradeFrame.Instance.unlockFunctions.Clear();
                        foreach (var item in newDishes) {
                            UnlockConfig newUnlock = new UnlockConfig();
                            DishConfig dConfig = App.Game.GDHolder.GetDishConfig(item);

                            newUnlock.type = 2;
                            newUnlock.name = dConfig.Name;
                            newUnlock.functionId = item;

                            CafeUpgradeFrame.Instance.unlockFunctions.Add(newUnlock);
                        }
                    }

                    ds.OnDishLearned(newDishes, false);
                }
            }

            // While the newbie guide is enabled, every level-up also triggers a recheck of game
            // functionalities.
            if (App.Game.NewbieGuideMgr.bEnable)
            {
                DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                ds.CheckGameFunctionalities();
            }
            return true;
        }

        return false;
    }

    public int GetEmployeeTotalStrength()
    {
        int totalStrength = 0;
        for (int i = 0; i < employeeSlots.Count; i++)
        {
            PBShopEmployeeSlot slot = employeeSlots[i];
            // Counts only employees who can work and whose mood level is at least 1, so an
            // employee at mood 10 or below adds nothing.
            if (slot.employee != null && slot.employee.CanWork() && slot.employee.GetMoodLevel() >= 1)
            {
                totalStrength += slot.employee.GetRealStrength();
            }
        }
        return totalStrength;
    }

    public int GetEmployeeTotalCharm()
    {
        int totalCharm = 0;

        for (int i = 0; i < employeeSlots.Count; i++)
        {
            PBShopEmployeeSlot slot = employeeSlots[i];
            if (slot.employee != null && slot.employee.CanWork() && slot.employee.GetMoodLevel() >= 1)
            {
                totalCharm += slot.employee.GetRealCharm();
            }
        }
        return totalCharm;
    }

    public int MaxWaitTimeForFood
    {
        get
        {
            // Integer division drops the remainder; e.g. a base of 20 with total charm 57 gives 20
            // + 5 = 25.
            return maxWaitTimeForFood + GetEmployeeTotalCharm() / 10;
        }
    }

    /// <summary>
    /// Player shops report their stars field, while NPC shops take the value from their shop
    /// config's newShopCost.
    /// </summary>
    public int GetStarForResult()
    {
        int star = 0;
        if (!npcShop)
        {
            star = stars;
        }
        else
        {
            ShopConfig sc = App.Game.GDHolder.GetShopConfig(type);
            star = sc.newShopCost;
        }

        return star;
    }

    /// <summary>
    /// Sorts by that star value, highest first.
    /// </summary>
    public static int CompareStar(PBViewShop a, PBViewShop b)
    {
        int aStar = a.GetStarForResult();
        int bStar = b.GetStarForResult();

        if (aStar < bStar)
            return 1;
        else if (aStar > bStar)
            return -1;
        else
            return 0;
    }
}

[Serializable]
public class PBViewShopEquipment
{
    public byte id;
    public int type;
    public byte level;

    public PBViewShopEquipment()
    {
    }
}

[Serializable]
public class PBViewShopIngedient
{
    public int type;
    public byte level;
    public byte count;
    public sbyte slotID;

    public PBViewShopIngedient()
    {
    }
}
