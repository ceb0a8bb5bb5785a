/*
 * Plans one shop session: how long it lasts, how patient customers are, which customers arrive
 * when and what they order, and which goal must be met. CreateDailyInstance calls Initialize to
 * bind curShop and snapshot the menu, adjusts patience and length by employee skills, and
 * generates customers through CalcCustomerOccuranceForDailyInstance, which calls CreateCustomer
 * per customer and CalcParameters to summarise the orders; the first-day variant places five
 * customers itself. CalcCheckerForDailyInstance then sets the flat SuccessChecker_1 fields from
 * helper estimates, InitCheckers turns the flat fields into InstancePerformanceCheck lists, and
 * the instance is saved. The Modify methods and AddMoreCustomers change an existing instance, and
 * all of them except AddMoreCustomers save it again. Initialize must run first, because customer
 * creation and the goal helpers read curShop and the dish snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Marked serializable so Unity-style serializers can store its public fields. The private lists
/// below are filled in code by InitCheckers, InitDishes and CalcParameters, and
/// GetRefValue2ForChecker and CalcCustomerOccuranceForDailyInstance recreate the summary
/// collections when they are null.
/// </summary>
[System.Serializable]
public class InstanceConfig
{
    /// <summary>
    /// On daily instances name holds the date string, and the same string becomes the instanceName
    /// of the ShopInstanceStatus added to the shop's history.
    /// </summary>
    public int id;
    public string name;
    /// <summary>
    /// Patience per customer. Daily creation starts from shop.MaxWaitTimeForFood, adds the
    /// truncated effectParam1 of every customerWaitTime skill held by a working employee with mood
    /// level 1 or more, and clamps at 0; ModifyWaitTime adds deltas without a clamp.
    /// </summary>
    public float baseWaitTimeOfCustomer;
    public int shopType;

    /// <summary>
    /// Length of the session. It decides how many customers are generated and how far apart they
    /// arrive, and GetRefValue2ForChecker multiplies equipment output per second by it to estimate
    /// what the kitchen can produce.
    /// </summary>
    public float totalTime;

    /// <summary>
    /// Goal slot: standard is an InstancePerformanceType number, operator comes from
    /// GetCheckerOperator, value1 is the target item id or -1, and value2 is the required amount.
    /// InitCheckers copies these four fields into an InstancePerformanceCheck; a negative standard
    /// leaves the slot empty.
    /// </summary>
    public int SuccessChecker_1_standard;
    public int SuccessChecker_1_operator;
    public int SuccessChecker_1_value1;
    public int SuccessChecker_1_value2;

    /// <summary>
    /// Slots 2 and 3 become checkers only outside the daily, daily re-enter and build states, and
    /// the daily code never writes them.
    /// </summary>
    public int SuccessChecker_2_standard;
    public int SuccessChecker_2_operator;
    public int SuccessChecker_2_value1;
    public int SuccessChecker_2_value2;

    public int SuccessChecker_3_standard;
    public int SuccessChecker_3_operator;
    public int SuccessChecker_3_value1;
    public int SuccessChecker_3_value2;

    /// <summary>
    /// Both daily creators set this standard to -1, and in daily modes InitCheckers returns before
    /// reaching the failure slot.
    /// </summary>
    public int FailureChecker_1_standard;
    public int FailureChecker_1_operator;
    public int FailureChecker_1_value1;
    public int FailureChecker_1_value2;

    /// <summary>
    /// The daily paths store the customer count here as a string.
    /// </summary>
    public string description;
    public int challengeType;
    /// <summary>
    /// Set only by CreateDailyInstance, to the current date string even when bNextDay names the
    /// instance after the next day.
    /// </summary>
    public string date;
    /// <summary>
    /// Built by InitCheckers and read through SuccessCheckers and FailureCheckers; they are null
    /// until InitCheckers has run.
    /// </summary>
    List<InstancePerformanceCheck> success_checkers;
    List<InstancePerformanceCheck> failure_checkers;
    /// <summary>
    /// Menu snapshot taken by InitDishes. CreateCustomer and ModifyDailyInstanceCustomerOrder
    /// choose orders from it, so Initialize must run before any customer is created.
    /// </summary>
    List<PBViewDish> dishes;

    /// <summary>
    /// Customers in creation order. Arrival times start evenly spaced and may then be jittered or
    /// shifted, so the list is not guaranteed to be sorted by timeShowup.
    /// </summary>
    public List<CustomerOccurance> customers = new List<CustomerOccurance>();
    /// <summary>
    /// Copies of the shop's lists taken when a daily instance is built or rebuilt; the lists are
    /// new objects but hold the shop's entries.
    /// </summary>
    public List<PBViewShopEquipment> equipments = new List<PBViewShopEquipment>();
    public List<PBViewShopIngedient> ingredients = new List<PBViewShopIngedient>();

    /// <summary>
    /// Set by Initialize in every battle type except train and daily.
    /// </summary>
    public int viewShopID; // 视图上的商店id
    /// <summary>
    /// Shop the instance was built from. The goal helpers read its stars, menu, equipment and
    /// employees at calculation time rather than the copied lists.
    /// </summary>
    public PBViewShop curShop; // 视图上的商店
    /// <summary>
    /// Created and reseeded in Initialize. It drives the goal draw and the menu-based target picks,
    /// separately from UnityEngine.Random, which the daily paths seed with the date number.
    /// </summary>
    public BattleRandom curRandom = null;
    /// <summary>
    /// Passed to GetShopCustomerFlow. CreateDailyInstance reads it from the user data, and
    /// ModifyDailyInstance reuses the stored value.
    /// </summary>
    public float customerFlowRandomCoef;
    /// <summary>
    /// Goal standard drawn for a daily instance, kept so ModifyDailyInstance and
    /// ModifyDailyInstanceCustomerOrder recompute the same kind of goal.
    /// </summary>
    public int checkerRandomCoef;
    /// <summary>
    /// Caches value1 after the first calculation so recomputing keeps the same target dish,
    /// ingredient or equipment. A value of 0 or less means nothing is cached; the -1 that
    /// targetless standards receive is stored but never reused, so they recompute it each time with
    /// the same result.
    /// </summary>
    public int checkerValue1Coef;
    public int failureChecker;
    /// <summary>
    /// CreateDailyInstance sets 1 when the weekday is 0 or 6, and
    /// CalcCustomerOccuranceForDailyInstance then adds four customers when fewer than 30 were
    /// planned.
    /// </summary>
    public int endStandard;//0是标准目标，1是周末关
    public enum EndStandard { EndStandard_Time = 0 }
    public string popularInfo;

    /// <summary>
    /// The first CalcCheckerForDailyInstance stores its rolled hardness here, so later
    /// recalculations on the same instance reuse it.
    /// </summary>
    public int checkerHardnessCoef = -1;//指定checker的难度，为-1表示不指定，会进行随机

    /// <summary>
    /// Binds the instance to a shop and must run before customers or goals are computed, since it
    /// sets curShop and the dish snapshot. Train battles skip the checkers. Other types also build
    /// checkers from whatever the flat fields hold at that moment; the daily creators overwrite
    /// those by calling InitCheckers again after choosing a goal. Both branches end with a fresh,
    /// reseeded curRandom.
    /// </summary>
    public virtual void Initialize(PBViewShop shop)
    {
        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Train)
        {
            shopType = shop.type;
            curShop = shop;
            InitDishes();

            curRandom = new BattleRandom();
            curRandom.ResetRandomSeed();
        }
        else
        {
            // Daily battles keep the existing viewShopID and shopType.
            if(BattleState.currentBattleType != BattleState.BattleType.BattleType_Daily)
            {
                viewShopID = shop.id;
                shopType = shop.type;
            }
            curShop = shop;
            InitCheckers();
            InitDishes();

            curRandom = new BattleRandom();
            curRandom.ResetRandomSeed();
        }
    }

    /// <summary>
    /// Summary of the current orders, filled by CalcParameters or, for the first-day instance,
    /// inline. It holds the distinct time-consuming equipment the wanted dishes need, the number of
    /// dishes ordered, the sum of their time-consuming steps counted once per order, and how many
    /// customers have each special behaviour. GetRefValue2ForChecker reads these to size goals.
    /// </summary>
    List<int> allTimeConsumingEquipsNeeded4CustomerWish = new List<int>();//顾客点菜中所需的全部耗时操作设备
    int customerWishDishCount = 0;
    int customerWishDishTotalStepsWithEquipment = 0;//顾客点菜中所有菜谱的步骤总和
    Dictionary<int, int> specialCustomerBehevoirs = new Dictionary<int, int>();//特殊顾客次数

    //更改关卡的顾客想要的菜以及通过关卡的条件标准
    //dishId:需要修改点菜可能性的菜id
    //possibilityDelta:修改幅度
    //如果是负数则减少这道菜被点比例 如果是正数则增加这道菜被点比例
    public void ModifyDailyInstanceCustomerOrder(int dishId, int possibilityDelta)
    {
        // Each customer gets a fresh wish list over the dish snapshot. A negative delta leaves the
        // target dish out of that list entirely, so it cannot be chosen again.
        for (int i = 0; i < customers.Count; i++)
        {
            CustomerOccurance occur = customers[i];

            List<BattleMgr.DishWish> dishWishes = new List<BattleMgr.DishWish>();
            string prefixdebug = "点单：";
            for (int j = 0; j < Dishes.Count; j++)
            {
                PBViewDish dish = Dishes[j];
                if (dish.type == dishId && possibilityDelta < 0)
                    continue;
                DishConfig d_cfg = App.Game.GDHolder.GetDishConfig(dish.type);
                BattleMgr.DishWish dw = new BattleMgr.DishWish();
                dw.wish = 100;
                dw.dishID = dish.type;
                // Random.Range with int bounds excludes the upper bound, so the base wish runs
                // from 101 up to 99 + orderPossibility.
                dw.wish += UnityEngine.Random.Range(1, d_cfg.orderPossibility);
                
                // With a delta of 10 the target dish gains 2 to 9 extra points.
                if(dish.type == dishId && possibilityDelta > 0) //增加点单率
                {
                    dw.wish += UnityEngine.Random.Range(2, possibilityDelta);
                }
                
                float waight = 0f;
                // A popular dish gains 11 to 14 points when Dice(70) succeeds.
                bool bPopular = App.Game.World.IsDishPopular(dish.type, out waight);
                if (bPopular && Sandbox.World.Dice(70))
                    dw.wish += 10 + UnityEngine.Random.Range(1, 5);

                // The penalty skips the target dish and popular dishes, so a raised dish share is
                // not undone by its missing ingredients.
                if (d_cfg != null && d_cfg.IsAnyIngredientNotAvailable() && dish.type != dishId && !bPopular && Sandbox.World.Dice(70))//如果食材不足
                {
                    dw.wish -= 10;
                }

                // Dishes whose wish fell to 0 or below are not offered.
                if (dw.wish <= 0)
                    continue;

                dishWishes.Add(dw);
            }

            // After sorting, the code treats the front entries as the strongest wishes; both
            // branches below take entries from index 0 onward.
            dishWishes.Sort(BattleMgr.DishWish.CompareWish);

            // Only customers who ordered the target lose it. dishWishType is reset to 0, and a
            // customer left with nothing gets the first remaining wish, so such a customer keeps
            // one dish whenever any wish survives.
            if(possibilityDelta < 0) //减少一道菜的订单几率
            {
                if (occur.dishesWanted.Contains(dishId))
                {
                    occur.dishesWanted.Remove(dishId);
                    occur.dishWishType = 0;
                    if (occur.dishesWanted.Count == 0 && dishWishes.Count > 0)
                        occur.dishesWanted.Add(dishWishes[0].dishID);
                }
            }
            else if (possibilityDelta > 0) //增加调整的这道菜被点的概率 这里的订单几率选择菜的方式不是按概率随机 而是选择概率最高的N道菜，N为这个顾客原始订单的菜数量，所以这里只能把随机的先清除掉
            {
                // The customer keeps the same number of dishes, now taken from the top of the
                // sorted wishes: a two-dish order becomes the first two wishes, which include the
                // boosted dish only if its extra points lifted it that far. If no wish survives,
                // the order is left empty.
                int count = occur.dishesWanted.Count;
                occur.dishesWanted.Clear();
                if (dishWishes.Count > 0)
                {
                    for (int k = 0; k < count; k++)
                    {
                        BattleMgr.DishWish dw = dishWishes[k];
                        occur.dishesWanted.Add(dw.dishID);
                        if (dw.dishID == dishId)
                            occur.dishWishType = 0;
                    }
                    
                }
            }
            
            // Logs each customer's final order by dish name.
            prefixdebug = "点单：";
            if(occur.dishesWanted.Count > 0)
            {
                for (int k = 0; k < occur.dishesWanted.Count; k++)
                {
                    int dish = occur.dishesWanted[k];
                    DishConfig config = App.Game.GDHolder.GetDishConfig(dish);
                    prefixdebug += config.name + ",";
                }
            }
            Logger.LogYellow(prefixdebug);
        }

        // Recomputed with the stored standard. The cached checkerValue1Coef and
        // checkerHardnessCoef keep the same target item and hardness, so mostly value2 moves.
        CalcCheckerForDailyInstance(checkerRandomCoef);

        failureChecker = 10;
        
        // InitCheckers has to follow the calculation, because it copies the flat SuccessChecker_1
        // fields into the checker list.
        InitCheckers();
        
        SaveLoadMgr.SaveShopInstance(App.Game.currentSaveSlotId, this);
    }

    /// <summary>
    /// Adds delta to the base patience without clamping and saves right away.
    /// </summary>
    public void ModifyWaitTime(int delta)
    {
        baseWaitTimeOfCustomer += delta;
        SaveLoadMgr.SaveShopInstance(App.Game.currentSaveSlotId, this);
    }
    /// <summary>
    /// Extends the session by additionalTime: appends customers spread evenly over the new span,
    /// then jitters arrival times across the whole customer list and saves.
    /// </summary>
    public void ModifyDailyInstanceTime(PBViewShop shop, float additionalTime)
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Seeding with the date number makes the UnityEngine.Random draws that follow repeat for
        // the same date.
        UnityEngine.Random.InitState(App.Game.World.GetDateTimeNumber());
        float customerFlow = dataUser.GetShopCustomerFlow(shop.id, customerFlowRandomCoef, true);
        // For example 20 extra seconds at a flow of 0.5 per second gives 10 customers, one every 2
        // seconds starting at the old totalTime.
        int customerCount = Mathf.FloorToInt(additionalTime * customerFlow); //增加的顾客数量
        float timeShowupCurrent = totalTime;
        float timeInterval = additionalTime / customerCount;
        // The counter starts at 0, so the cap on customers with a behaviour counts only the
        // customers added in this call.
        int countPrevCustomerWithBehavior = 0;//记录在当前已出现的顾客当中属于特殊行为的数量
        for (int i = 0; i < customerCount; i++)
        {
            CustomerOccurance customer = CreateCustomer(i, shop, timeShowupCurrent, countPrevCustomerWithBehavior, out countPrevCustomerWithBehavior);
            customers.Add(customer);
            timeShowupCurrent += timeInterval;
        }
        // totalTime grows only after the new customers have been timed from the old value.
        totalTime += additionalTime;


        int count = customers.Count;
        // The group count is 3 to 6. With 30 customers and 4 groups each group has 7 members,
        // indices 0 to 27 are touched, and the last two customers keep their times.
        int grpcnt = UnityEngine.Random.Range(3, 7);
        int ngrpcnt = count / grpcnt;
        int baseIndex = 0;

        for (int i = 0; i < grpcnt; i++)
        {
            int startIndex = i * ngrpcnt;
            // Each group gets one random anchor. Every other member moves when Dice(50) succeeds,
            // landing up to 0.1 seconds after or before the anchor as a second Dice(50) decides.
            baseIndex = UnityEngine.Random.Range(0, ngrpcnt) + startIndex;
            if (baseIndex >= count)
                baseIndex = count - 1;
            InstanceConfig.CustomerOccurance baseCustomer = customers[baseIndex];
            for (int j = 0; j < ngrpcnt; j++)
            {
                int tempIndex = startIndex + j;
                if (tempIndex >= count)
                    tempIndex = count - 1;
                if (tempIndex != baseIndex)
                {
                    InstanceConfig.CustomerOccurance tempCustomer = customers[tempIndex];
                    //根据基落点和时间造成顾客落点抖动
                    if (Sandbox.World.Dice(50))
                    {
                        if (Sandbox.World.Dice(50))
                            tempCustomer.timeShowup = baseCustomer.timeShowup + UnityEngine.Random.Range(0f, 0.1f);
                        else
                            tempCustomer.timeShowup = baseCustomer.timeShowup - UnityEngine.Random.Range(0f, 0.1f);
                    }
                }
            }
        }

        SaveLoadMgr.SaveShopInstance(App.Game.currentSaveSlotId, this);
    }

    //sandbox中每日模式 复杂的关卡生成方法
    public void ModifyDailyInstance(PBViewShop shop)
    {
        // Rebuilds this instance in place for the current date with the same steps as
        // CreateDailyInstance, reusing the stored customerFlowRandomCoef and checkerRandomCoef. It
        // leaves name, date, popularInfo and endStandard as they are, inserts no first-day
        // customer and adds no shop history entry.
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        
        UnityEngine.Random.InitState(App.Game.World.GetDateTimeNumber());

        //老板属性引起的关卡乘客耐心时间修正

        baseWaitTimeOfCustomer = shop.MaxWaitTimeForFood;

        int addAmount = 0;
        // Only employees who can work and have mood level 1 or more count. characterId 0 uses the
        // player's own role config, and skillLevel is indexed in step with the config's skills
        // list. Example: base patience 20 with skills giving +3 and -25 sums to -2, which the
        // clamp below turns into 0.
        foreach (PBShopEmployeeSlot shopEmp in shop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork() && shopEmp.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int i = 0; i < empCfg.skills.Count; i++)
                {
                    int skillid = empCfg.skills[i];
                    int skillLevel = shopEmp.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.customerWaitTime)
                    {
                        addAmount += (int)skillCfg.effectParam1;
                    }
                }
            }
        }
        baseWaitTimeOfCustomer = Mathf.Max(0, baseWaitTimeOfCustomer + addAmount);

        // Session length is the daily base plus the user's strength bonus plus a tenth of the
        // employees' total strength; levelTime skills then add to it and the sum is clamped at 0.
        totalTime = GameConfig.totalTimeForDailyMode + dataUser.GetInstanceTimeFromStrength();
        totalTime += shop.GetEmployeeTotalStrength()/10;
        
        //老板属性引起的关卡时间修正
        int addTimeAmount = 0;
        foreach (PBShopEmployeeSlot shopEmp in shop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork() && shopEmp.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int i = 0; i < empCfg.skills.Count; i++)
                {
                    int skillid = empCfg.skills[i];
                    int skillLevel = shopEmp.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.levelTime)
                    {
                        addTimeAmount += (int) skillCfg.effectParam1;
                    }
                }
            }
        }
        totalTime = Mathf.Max(0, totalTime + addTimeAmount);

        // With the newbie guide on in the first month of year 1, a day 1 session is fixed at 45
        // seconds, replacing the skill-adjusted length.
        if(App.Game.NewbieGuideMgr.bEnable && App.Game.World.Year == 1 && App.Game.World.Month == 1)
        {
            if (App.Game.World.Day <= 1)
                totalTime = 45;
            else if (App.Game.World.Day < 2)
                totalTime = 60;
        }

        // Regenerates every customer, which also rebuilds the summary fields that the goal
        // calculation below reads.
        CalcCustomerOccuranceForDailyInstance(shop, customerFlowRandomCoef);

        CalcCheckerForDailyInstance(checkerRandomCoef);

        InitCheckers();

        description = "" + customers.Count;
        // Takes fresh copies of the shop's equipment and ingredient lists for this date.
        equipments.Clear();
        equipments.AddRange(shop.equipments);
        ingredients.Clear();
        ingredients.AddRange(shop.ingredients);

        SaveLoadMgr.SaveShopInstance(App.Game.currentSaveSlotId, this);
    }

    /// <summary>
    /// Appends count customers starting at time, spaced by half of addtionalTime / count so they
    /// all arrive in the first half of the added span: count 4 and 20 seconds give arrivals at
    /// time, +2.5, +5 and +7.5. Only the new customers are returned. totalTime, the summary fields
    /// and the save are untouched, and the behaviour cap counts only this batch.
    /// </summary>
    public List<CustomerOccurance> AddMoreCustomers(
        int count, PBViewShop shop, float time, float addtionalTime
    ) {
        // The local list holds only this batch, while this.customers is the instance's full list.
        List<CustomerOccurance> customers = new List<CustomerOccurance>();
        
        int countPrevCustomerWithBehavior = 0;
        float timeInterval = (addtionalTime / count) / 2;
        for (int i = 0; i < count; i++) {
            CustomerOccurance customer = CreateCustomer(i, shop, time, countPrevCustomerWithBehavior, out countPrevCustomerWithBehavior);
            // CreateCustomer moves the first customer of a batch to time 0 when a behaviour was
            // just unlocked; this assignment puts that customer back at its planned time.
            customer.timeShowup = time;
            this.customers.Add(customer);
            customers.Add(customer);
            time += timeInterval;
        }
        
        return customers;
    }

    /// <summary>
    /// [9.29][大迁移]nbg 第一天的大关卡 不能根据obj等级推荐客户性格 此处为一个特定的关卡实例创建
    /// </summary>
    /// <param name="shop"></param>
    public static InstanceConfig CreateNBGFirstDailyInstance(PBViewShop shop)
    {
        // Builds the fixed first-day tutorial instance: five customers at preset times with no
        // special behaviour, a 45-second session and no failure checker, then picks a goal,
        // records a history entry and saves. It neither seeds UnityEngine.Random nor applies
        // employee skills to patience or session length.
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        InstanceConfig newInstance = new InstanceConfig();
        // Initialize comes first because it sets curShop and the dish snapshot that CreateCustomer
        // and the goal helpers read.
        newInstance.Initialize(shop);
        //老板属性引起的关卡乘客耐心时间修正
        newInstance.baseWaitTimeOfCustomer = shop.MaxWaitTimeForFood;
        // -1 keeps InitCheckers from adding a failure checker.
        newInstance.FailureChecker_1_standard = -1;
        newInstance.totalTime = 45;

        // -1 lets the hardness be rolled, and 0 lets value1 be chosen anew.
        newInstance.checkerHardnessCoef = -1;
        newInstance.checkerValue1Coef = 0;

        newInstance.customerFlowRandomCoef = 0.1f;


        int countPrevCustomerWithBehavior = 0;
        int customerCount = 5;
        newInstance.customers.Clear();

        // Arrival time of customer i; the array length matches customerCount.
        float[] leakTimeConfigNBGD1 = new float[] { 5f, 8f, 8f, 8f, 25f };

        newInstance.customerWishDishCount = 0;

        newInstance.allTimeConsumingEquipsNeeded4CustomerWish.Clear();
        newInstance.specialCustomerBehevoirs.Clear();
        for (int i = 0; i < customerCount; i++)
        {
            // These overrides come after CreateCustomer and replace whatever it rolled, including
            // a behaviour taken from customerBehaviorJustUnlock for the first customer. That flag
            // has already been cleared by CreateCustomer, and the customer keeps the arrival time
            // 0 it set.
            CustomerOccurance customer = newInstance.CreateCustomer(i, shop, leakTimeConfigNBGD1[i], countPrevCustomerWithBehavior, out countPrevCustomerWithBehavior);
            customer.dishWishType = 0;
            customer.specialBehavior = 0;

            newInstance.customers.Add(customer);
            // The summary fields are built here instead of by CalcParameters;
            // specialCustomerBehevoirs stays empty because every behaviour was set to 0.
            newInstance.customerWishDishCount += customer.dishesWanted.Count;

            //计算需要的耗时设备
            foreach (var j in customer.dishesWanted)
            {
                DishConfig dish_d = App.Game.GDHolder.GetDishConfig(j);
                if (dish_d == null)
                    continue;

                // Steps are added once per ordered dish, while each equipment id is recorded once.
                newInstance.customerWishDishTotalStepsWithEquipment += dish_d.GetTimeConsumptionEquipmentCount();
                foreach (var k in dish_d.GetTimeConsumptionEquipment())
                {
                    if (!newInstance.allTimeConsumingEquipsNeeded4CustomerWish.Contains(k))
                        newInstance.allTimeConsumingEquipsNeeded4CustomerWish.Add(k);
                }
            }
        }

        newInstance.description = "" + newInstance.customers.Count;

        int randomRange = 6;
        // Draws the goal standard with curRandom between 0 and randomRange - 1.
        newInstance.checkerRandomCoef = newInstance.curRandom.RandomInt(0, randomRange - 1);
        // The first day has no special customers, so standard 5 falls back to the coin goal.
        if (newInstance.checkerRandomCoef == 5 && newInstance.specialCustomerBehevoirs.Keys.Count == 0)
            newInstance.checkerRandomCoef = 0;
        newInstance.CalcCheckerForDailyInstance(newInstance.checkerRandomCoef);   

        newInstance.InitCheckers();

        newInstance.equipments.Clear();
        newInstance.equipments.AddRange(shop.equipments);
        newInstance.ingredients.Clear();
        newInstance.ingredients.AddRange(shop.ingredients);

        // The instance and its history entry are named after the current date.
        string strDate = App.Game.World.GetDateTimeString();
        newInstance.name = strDate;

        // Adds a zero-star history entry to the shop.
        ShopInstanceStatus newStatus = new ShopInstanceStatus();
        newStatus.instanceName = strDate;
        newStatus.stars = 0;
        shop.instanceHistory.Add(newStatus);

        SaveLoadMgr.SaveShopInstance(App.Game.currentSaveSlotId, newInstance);

        return newInstance;
    }
    /// <summary>
    /// [9.17_patch]sandbox中每日模式
    /// </summary>
    /// <param name="shop"></param>
    public static InstanceConfig CreateDailyInstance(PBViewShop shop, bool bNextDay = false)
    {
        // Builds the daily instance for a shop: patience and session length from shop data and
        // employee skills, customers from the shop's flow, a goal drawn with curRandom, then
        // checkers, copied equipment and ingredients, a zero-star history entry and a save.
        // bNextDay changes only the name and the weekday used for the weekend rule; the seed, the
        // date field and the newbie checks use the current date.
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        UnityEngine.Random.InitState(App.Game.World.GetDateTimeNumber());

        InstanceConfig newInstance = new InstanceConfig();
        newInstance.Initialize(shop);

        //老板属性引起的关卡乘客耐心时间修正
        newInstance.baseWaitTimeOfCustomer = shop.MaxWaitTimeForFood;

        //nbg流程面板信息构成
        newInstance.popularInfo = App.Game.World.GetCurrentPopularFullString();
        newInstance.date = App.Game.World.GetDateTimeString();

        // Same patience adjustment as in ModifyDailyInstance: customerWaitTime skills of working
        // employees with mood 1 or more, clamped at 0.
        int addAmount = 0;
        foreach (PBShopEmployeeSlot shopEmp in shop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork() && shopEmp.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int i = 0; i < empCfg.skills.Count; i++)
                {
                    int skillid = empCfg.skills[i];
                    int skillLevel = shopEmp.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.customerWaitTime)
                    {
                        addAmount += (int)skillCfg.effectParam1;
                    }
                }
            }
        }
        newInstance.baseWaitTimeOfCustomer = Mathf.Max(0, newInstance.baseWaitTimeOfCustomer + addAmount);

        newInstance.FailureChecker_1_standard = -1;
        // Same session length as in ModifyDailyInstance: daily base, strength bonus and a tenth of
        // employee strength, then levelTime skills and a clamp at 0.
        newInstance.totalTime = GameConfig.totalTimeForDailyMode + dataUser.GetInstanceTimeFromStrength();
        newInstance.totalTime += shop.GetEmployeeTotalStrength()/10;

        //老板属性引起的关卡时间修正
        int addTimeAmount = 0;
        foreach (PBShopEmployeeSlot shopEmp in shop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork() && shopEmp.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int i = 0; i < empCfg.skills.Count; i++)
                {
                    int skillid = empCfg.skills[i];
                    int skillLevel = shopEmp.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.levelTime)
                    {
                        addTimeAmount += (int)skillCfg.effectParam1;
                    }
                }
            }
        }
        newInstance.totalTime = Mathf.Max(0, newInstance.totalTime + addTimeAmount);

        // In the first month of year 1 with the guide on, day 1 is fixed at 45 seconds and a later
        // Day below 3 at 60 seconds, replacing the skill-adjusted length.
        if (App.Game.NewbieGuideMgr.bEnable && App.Game.World.Year == 1 && App.Game.World.Month == 1)
        {
            if (App.Game.World.Day <= 1)
                newInstance.totalTime = 45;
            else if (App.Game.World.Day < 3)
                newInstance.totalTime = 60;
        }

        string strDate = "";

        if (bNextDay)
            strDate = App.Game.World.GetNextDateTimeString();
        else
            strDate = App.Game.World.GetDateTimeString();       

        newInstance.name = strDate;
        newInstance.endStandard = 0;
        
       // Weekday 0 or 6 marks a weekend level. endStandard has to be set before customers are
       // generated, because the generator adds customers for it.
       int weekday = bNextDay? App.Game.World.WeekDayOfNext : App.Game.World.WeekDay;
        if(weekday == 0 || weekday == 6)
            newInstance.endStandard = 1;

        newInstance.checkerHardnessCoef = -1;
        newInstance.checkerValue1Coef = 0;

        // The flow coefficient is stored on the instance so ModifyDailyInstance can reuse it.
        newInstance.customerFlowRandomCoef = dataUser.GetCustomerFlowRandomCoef(shop.id);

        // Generates customers and the summary fields; the goal drawn below depends on the
        // specialCustomerBehevoirs filled here.
        newInstance.CalcCustomerOccuranceForDailyInstance(shop, newInstance.customerFlowRandomCoef);
        if(App.Game.World.Year == 1 && App.Game.World.Month == 1 && App.Game.NewbieGuideMgr.bEnable && App.Game.World.Day == 1)//新号第一天调整为第一位顾客的出现时间不小于5s进门 以便使用技能栏
        {
            // Every arrival earlier than 5 seconds moves 5 seconds later, so 2.3 becomes 7.3 while
            // an existing 6.0 stays; shifted times can interleave with later ones.
            foreach(var v in newInstance.customers)
            {
                if (v.timeShowup < 5)
                    v.timeShowup += 5;
            }

            // The extra customer is inserted at the front after the summary fields were computed,
            // so customerWishDishCount and the related sums leave it out, while the description
            // below does count it.
            var customer2 = new CustomerOccurance();
            PeopleConfig custmoerCfg2 = App.Game.GDHolder.GetRandomCustmerConfig();
            customer2.customerID = custmoerCfg2.id;
            customer2.dishWishType = 0;
            customer2.dishesWanted.Add(52001);
            customer2.timeShowup = 5;
            customer2.specialBehavior = 0;
            newInstance.customers.Insert(0, customer2);
        }

        newInstance.description = "" + newInstance.customers.Count;

        int randomRange = 6;
        // The goal standard is drawn with curRandom; standard 5 needs at least one special
        // customer, and otherwise the coin goal 0 is used.
        newInstance.checkerRandomCoef = newInstance.curRandom.RandomInt(0, randomRange - 1);
        if (newInstance.checkerRandomCoef == 5 && newInstance.specialCustomerBehevoirs.Keys.Count == 0)
            newInstance.checkerRandomCoef = 0;
        newInstance.CalcCheckerForDailyInstance(newInstance.checkerRandomCoef);

        newInstance.InitCheckers();


        newInstance.equipments.Clear();
        newInstance.equipments.AddRange(shop.equipments);
        newInstance.ingredients.Clear();
        newInstance.ingredients.AddRange(shop.ingredients);

        ShopInstanceStatus newStatus = new ShopInstanceStatus();
        newStatus.instanceName = strDate;
        newStatus.stars = 0;
        shop.instanceHistory.Add(newStatus);

        SaveLoadMgr.SaveShopInstance(App.Game.currentSaveSlotId, newInstance);

        return newInstance;
    }

    /// <summary>
    /// Fills the SuccessChecker_1 fields for a standard: the comparison operator, the target item
    /// cached in checkerValue1Coef, a hardness cached in checkerHardnessCoef, and value2, which
    /// starts from the estimate of GetRefValue2ForChecker and is shifted by hardness. curShop and
    /// the summary fields must be set first.
    /// </summary>
    void CalcCheckerForDailyInstance(int standard)
    {
        Logger.LogYellow($"条件标准 {standard}");

        SuccessChecker_1_standard = standard;
        SuccessChecker_1_operator = GetCheckerOperator(SuccessChecker_1_standard);
        if (checkerValue1Coef <= 0)
        {
            SuccessChecker_1_value1 = GetCheckerAssitValue(SuccessChecker_1_standard);
            checkerValue1Coef = SuccessChecker_1_value1;
        }
        else
            SuccessChecker_1_value1 = checkerValue1Coef;

        int hardness = 0;
        // The return value is hardness times GetCheckerValue2Modifier; the hardness itself comes
        // out through the out parameter.
        int valueBonus = GetCheckerHardnessModifier(SuccessChecker_1_standard, out hardness);

        if (checkerHardnessCoef < 0)//如果没有设置难度，进行一个随机
            checkerHardnessCoef = hardness;
        else
        {
            hardness = checkerHardnessCoef;
            // With a stored hardness the bonus is recomputed from it, the same product
            // GetCheckerHardnessModifier returns for that hardness.
            valueBonus = hardness * GetCheckerValue2Modifier(standard);
        }

        Logger.LogYellow("操作符号 " + SuccessChecker_1_operator);
        Logger.LogYellow("参数1 " + SuccessChecker_1_value1);
        Logger.LogYellow("难度 " + hardness);

        // Operator 4 gives a sign of -1, so for those standards more hardness lowers value2;
        // operator 3 raises it.
        int operatorSign = SuccessChecker_1_operator == 4 ? -1 : 1;

        SuccessChecker_1_value2 = GetRefValue2ForChecker(SuccessChecker_1_standard, SuccessChecker_1_value1);
        Logger.LogYellow("参数2 " + SuccessChecker_1_value2);
        
        // Example with checkerHardnessCount 5, hardness 2 and a coins estimate of 30:
        // CeilToInt(0.33 * 2 / 5 * -1 * 30) is CeilToInt(-3.96) = -3, the coin bonus 2 * 1 adds -2
        // more, so value2 ends at 30 - 5 = 25.
        int v2addition = Mathf.CeilToInt(0.33f * hardness / GameConfig.checkerHardnessCount * operatorSign * SuccessChecker_1_value2);
        v2addition += valueBonus * operatorSign;

        SuccessChecker_1_value2 += v2addition;

        // Shops with no stars get one off the dish, ingredient and customer goals, standards 1, 2
        // and 3.
        if(curShop.stars == 0 && (standard == 1 || standard == 3 || standard == 2))
            SuccessChecker_1_value2--;

        // value2 never goes below 1.
        SuccessChecker_1_value2 = Mathf.Max(1, SuccessChecker_1_value2);

        Logger.LogYellow("参数2 修正后 " + SuccessChecker_1_value2);

        if (SuccessChecker_1_operator == 3 && SuccessChecker_1_value2 == 0)
            Logger.LogError("无效的参数");


    }

    /// <summary>
    /// Estimates how much a goal of this standard should require, from the current orders and the
    /// equipment capacity. It first decides how many dishes and customers the kitchen can handle in
    /// totalTime, then walks the customers in order up to those limits, totals what the standard
    /// measures and discounts it by employee skills. Standards without a branch return 0.
    /// </summary>
    int GetRefValue2ForChecker(int standard, int value1)
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int xrequire = 0;
        var _eqmtypes = new Dictionary<int, int>();
        var _eqmprods = new Dictionary<int, int>();
        int _eqmmaxstepexpectation = 0;

        // Recreates the summary collections and refills them when they are null.
        if (allTimeConsumingEquipsNeeded4CustomerWish == null)
        {
            allTimeConsumingEquipsNeeded4CustomerWish = new List<int>();
            specialCustomerBehevoirs = new Dictionary<int, int>();
            CalcParameters();
        }
        //计算取得的当前店铺的设备提供lotof高速生产
        foreach (PBViewShopEquipment equipRef in curShop.equipments)
        {
            // Only equipment types that some wanted dish needs count, and only when the type's
            // level 1 config has a positive step time. Output per second is objectCount *
            // outputCount / productionStepTime at the current level: 2 * 2 / 4 is 1 per second, or
            // 90 steps over 90 seconds.
            if (allTimeConsumingEquipsNeeded4CustomerWish.Contains(equipRef.type))
            {
                EquipmentConfig equipCfg = App.Game.GDHolder.GetEquipConfig(equipRef.type);
                if (App.Game.GDHolder.GetObjectLevelConfig(equipRef.type, 1).productionStepTime > 0)
                {
                    ObjectLevelConfig lvlCfg = App.Game.GDHolder.GetObjectLevelConfig(equipCfg.id, equipRef.level);
                    float persec = (lvlCfg.objectCount * lvlCfg.outputCount) / lvlCfg.productionStepTime;
                    float inputPec = (lvlCfg.objectCount) / lvlCfg.productionStepTime;
                    int countexpe = Mathf.FloorToInt(persec * totalTime);

                    // Equipment of the same type adds up under one key.
                    _eqmtypes[equipRef.type] = _eqmtypes.ContainsKey(equipRef.type) ? _eqmtypes[equipRef.type] + countexpe : countexpe;
                    int inputC = Mathf.FloorToInt(inputPec * totalTime);
                    _eqmprods[equipRef.type] = _eqmprods.ContainsKey(equipRef.type) ? _eqmprods[equipRef.type] + inputC : inputC;

                    // Capacity across all qualifying equipment, in steps over the whole session.
                    _eqmmaxstepexpectation += countexpe;
                }
            }
        }
        int _dishestobemade = 0;
        int _customertoserve = 0;

        // When capacity exceeds the steps the orders need, every dish and customer counts.
        // Otherwise capacity is cut to 90 percent and converted: 50 steps against 80 needed for 40
        // dishes from 25 customers gives 45 steps at 2 steps per dish, so 22 dishes, and at 1.6
        // dishes per customer CeilToInt(13.75) = 14 customers.
        if (_eqmmaxstepexpectation > customerWishDishTotalStepsWithEquipment)
        {
            _dishestobemade = customerWishDishCount;
            _customertoserve = customers.Count;
        }
        else
        {
            _eqmmaxstepexpectation = Mathf.FloorToInt(_eqmmaxstepexpectation * 0.9f);
            // The steps per dish are computed in floating point. It divides by zero when no dish
            // is wanted.
            float step2dish = (float)customerWishDishTotalStepsWithEquipment / customerWishDishCount;
            _dishestobemade = Mathf.FloorToInt(_eqmmaxstepexpectation / step2dish);

            float c2d = (1f * customerWishDishCount)/customers.Count;
            _customertoserve = Mathf.CeilToInt(_dishestobemade / c2d);
        }

        //老板属性引起的修正
        float amenityBonusReward = 0f;
        // Skill discount: additionalDishOrder contributes effectParam2 and dishOrderIntension
        // effectParam1. Only CanWork is checked here, not the mood level used in the other
        // employee loops.
        foreach (PBShopEmployeeSlot shopEmp in curShop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork())
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int i = 0; i < empCfg.skills.Count; i++)
                {
                    int skillid = empCfg.skills[i];
                    int skillLevel = shopEmp.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.additionalDishOrder || skillCfg.effectType == GameConfig.ManageSkillEffectType.dishOrderIntension)
                    {
                            if (skillCfg.effectType == GameConfig.ManageSkillEffectType.additionalDishOrder)
                                amenityBonusReward += skillCfg.effectParam2;
                            else if (skillCfg.effectType == GameConfig.ManageSkillEffectType.dishOrderIntension)
                                amenityBonusReward += skillCfg.effectParam1;
                    }
                }
            }
        }
        int x = 0;
        int toMakeMaxCount = 0;
        // Coins: walks customers while the index x is not above _customertoserve, counts dishes
        // until _dishestobemade is passed, and adds the menu price of each counted dish. Once the
        // dish limit is passed, each later customer stops at its first dish. The total is scaled
        // by 1 - 0.2 * bonus, so a bonus of 0.5 keeps 90 percent.
        if (standard == 0)
        {
            foreach (var j in customers)
            {
                if (x > _customertoserve)
                    break;

                for (int i = 0; i < j.dishesWanted.Count; i++)
                {
                    int dishid = j.dishesWanted[i];
                    toMakeMaxCount++;
                    if (toMakeMaxCount > _dishestobemade)
                        break;

                    for (int k = 0; k < curShop.dishesOnMenu.Count; k++)
                    {
                        PBViewDish dish = curShop.dishesOnMenu[k];
                        if (dish.type == dishid)
                            xrequire += dish.price;
                    }
                }
                x++;
            }
            xrequire = Mathf.FloorToInt((1 - 0.2f*amenityBonusReward) * xrequire);
        }
        else if (standard == 1)//CheckerName.DISH_COMPLETED
        {
            // Counts how many of the counted dishes are the target dish value1, then scales by 1 -
            // 0.1 * bonus.
            foreach (var j in customers)
            {
                if (x > _customertoserve)
                    break;
                
                for (int i = 0; i < j.dishesWanted.Count; i++)
                {
                    int dishId = j.dishesWanted[i];
                    toMakeMaxCount++;
                    if (toMakeMaxCount > _dishestobemade)
                    {
                        break;
                    }
                    if (dishId == value1)
                    {
                        xrequire++;
                    }
                }
                x++;
            }
            xrequire = Mathf.FloorToInt((1 - 0.1f*amenityBonusReward) * xrequire);
        }
        else if (standard == 2)//CheckerName.INGREDIENT_USED
        {
            // Counts every step that uses ingredient value1 in the counted dishes, plus steps one
            // level inside ingredients of kind 4, which are looked up as semi dishes; the sum is
            // scaled by 1 - 0.1 * bonus.
            foreach (var j in customers)
            {
                if (x > _customertoserve)
                    break;
                for (int i = 0; i < j.dishesWanted.Count; i++)
                {
                    int dishid = j.dishesWanted[i];
                    toMakeMaxCount++;
                    if (toMakeMaxCount > _dishestobemade)
                        break;
                    var dishCfg = App.Game.GDHolder.GetDishConfig(dishid);
                    for (int k = 0; k < dishCfg.steps.Count; k++)
                    {
                        DishConfig.ProductionStep pstep = dishCfg.steps[k];
                        if (pstep.ingredientID == value1)
                            xrequire++;

                        if(pstep.ingredientID > 0 && App.Game.GDHolder.GetIngredientConfig(pstep.ingredientID).kind == 4)
                        {
                            var semidishCfg = App.Game.GDHolder.GetSemiDishConfig(pstep.ingredientID);
                            for(int o = 0; o < semidishCfg.steps.Count; o++)
                            {
                                if (semidishCfg.steps[o].ingredientID == value1)
                                    xrequire++;
                            }
                        }

                    }
                }                
                x++;
            }
            xrequire = Mathf.FloorToInt((1 - 0.1f*amenityBonusReward) * xrequire);
        }
        else if (standard == 3) //CheckerName.CUSTOMER_SERVED
        {
            // The customer goal is the servable customer count, never more than the whole list.
            xrequire = Mathf.Min(_customertoserve,customers.Count);
        }
        else if(standard == 5) //CheckerName.SPECIAL_CUSTOMER_SERVED
        {
            // A value1 that was not added as a key gives 0. CreateDailyInstance avoids standard 5
            // when no special customers exist, but the call from ModifyDailyInstanceCustomerOrder
            // keeps the stored standard.
            specialCustomerBehevoirs.TryGetValue(value1, out xrequire);
        }
        else if(standard == 13)//totalcombo
        {
            // Total combo (13) and max combo (4) use a fixed 7, while standards 8, 9 and 10 use 1.
            xrequire = 7;
        }
        else if (standard == 4)//maxcombo
        {
            xrequire = 7;
        }
        else if (standard == 8)
        {
            xrequire = 1;
        }
        else if(standard == 9)
        {
            xrequire = 1;
        }
        else if(standard == 12)
        {
            // Equipment goal: like the ingredient branch but matches each step's equipmentID
            // against value1, including steps inside kind_semi ingredients, then scales by 1 - 0.1
            // * bonus.
            foreach (var j in customers)
            {
                if (x > _customertoserve)
                    break;
                for (int i = 0; i < j.dishesWanted.Count; i++)
                {
                    int dishid = j.dishesWanted[i];
                    toMakeMaxCount++;
                    if (toMakeMaxCount > _dishestobemade)
                        break;
                    var dishCfg = App.Game.GDHolder.GetDishConfig(dishid);
                    for (int k = 0; k < dishCfg.steps.Count; k++)
                    {
                        DishConfig.ProductionStep pstep = dishCfg.steps[k];
                        if (pstep.equipmentID == value1)
                            xrequire++;

                        if (pstep.ingredientID > 0 && App.Game.GDHolder.GetIngredientConfig(pstep.ingredientID).kind == IngredientConfig.IngredientKind.kind_semi)
                        {
                            var semidishCfg = App.Game.GDHolder.GetSemiDishConfig(pstep.ingredientID);
                            for (int o = 0; o < semidishCfg.steps.Count; o++)
                            {
                                if (semidishCfg.steps[o].equipmentID == value1)
                                    xrequire++;
                            }
                        }

                    }
                }
                x++;
            }
            xrequire = Mathf.FloorToInt((1 - 0.1f*amenityBonusReward) * xrequire);
        }
        else if (standard == 10)
        {
            xrequire = 1;
        }

        Logger.LogYellow("value2: " + xrequire);

        return xrequire;
        
    }

    /// <summary>
    /// Maps a standard to its comparison code: 4 for the goal standards 0 to 5, 12 and 13, and 3
    /// for 8, 9 and 10. Enum.Parse accepts a numeric string even for a value the enum does not
    /// define, so any other number, including 6, 7 and 11, reaches the default case and returns -1.
    /// </summary>
    int GetCheckerOperator(int standard)
    {
        int opera = -1;
        InstancePerformanceType _standard = (InstancePerformanceType)(int)System.Enum.Parse(typeof(InstancePerformanceType), standard.ToString());
        switch (_standard)
        {
            case InstancePerformanceType.IPT_CoinsMade:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_DishCompleted:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_IngedientUsed:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_CustomersServed:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_EquipUsed:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_MaxCombo:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_TotalCombo:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_SpecialCustomerServed:
                opera = 4;
                break;
            case InstancePerformanceType.IPT_AngryCustomers:
                opera = 3;
                break;
            case InstancePerformanceType.IPT_DishesBurned:
                opera = 3;
                break;
            case InstancePerformanceType.IPT_DishDiscard:
                opera = 3;
                break;
            default:
                break;
        }

        return opera;
    }
    /// <summary>
    /// Hardness starts at checkerHardnessCount - 1 - stars, so more stars mean lower hardness. A
    /// working employee with a taskHelper skill adds 1, the result is clamped to 0 through
    /// checkerHardnessCount - 1, and a hardness of 0 becomes 1 when Dice(30) succeeds. With
    /// checkerHardnessCount 5 a 2-star shop gets 2, or 3 with a helper.
    /// </summary>
    int GetCheckerHardnessModifier(int standard, out int hardness)
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int shopBase = curShop.stars;
        hardness = GameConfig.checkerHardnessCount - 1 - shopBase;

        bool bHelper = false;

        foreach (PBShopEmployeeSlot shopEmp in curShop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork())
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int i = 0; i < empCfg.skills.Count; i++)
                {
                    int skillid = empCfg.skills[i];
                    int skillLevel = shopEmp.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.taskHelper)
                    {
                        bHelper = true;
                        // The break leaves only the skill loop; the remaining employees are still
                        // scanned, which cannot change the flag back.
                        break;
                    }
                }
            }
        }

        if(bHelper)
            hardness = hardness + 1;

        if (hardness < 0)
            hardness = 0;

        if (hardness > GameConfig.checkerHardnessCount - 1)
            hardness = GameConfig.checkerHardnessCount - 1;

        if (hardness < 1 && Sandbox.World.Dice(30)) //9.8 同等难度星级的商店通关难度可能会可能会不一样(如果不是最低难度)
            hardness++;

        int valueBonus = GetCheckerValue2Modifier(standard);

        return hardness * valueBonus;
    }
    /// <summary>
    /// Gives 1 for coins, max combo and total combo and 0 for the other listed standards; unlisted
    /// numbers keep the starting 1. A 0 means hardness adds no flat bonus in
    /// CalcCheckerForDailyInstance.
    /// </summary>
    int GetCheckerValue2Modifier(int standard)
    {
        int value2Mod = 1;
        InstancePerformanceType _standard = (InstancePerformanceType)(int)System.Enum.Parse(typeof(InstancePerformanceType), standard.ToString());
        switch (_standard)
        {
            case InstancePerformanceType.IPT_CoinsMade:
                value2Mod = 1;
                break;
            case InstancePerformanceType.IPT_DishCompleted:
                value2Mod = 0;
                break;
            case InstancePerformanceType.IPT_IngedientUsed:
                value2Mod = 0;
                break;
            case InstancePerformanceType.IPT_CustomersServed:
                value2Mod = 0;
                break;
            case InstancePerformanceType.IPT_EquipUsed:
                value2Mod = 0;
                break;
            case InstancePerformanceType.IPT_MaxCombo:
                value2Mod = 1;
                break;
            case InstancePerformanceType.IPT_TotalCombo:
                value2Mod = 1;
                break;
            case InstancePerformanceType.IPT_SpecialCustomerServed:
                value2Mod = 0;
                break;
            case InstancePerformanceType.IPT_AngryCustomers:
                value2Mod = 0;
                break;
            case InstancePerformanceType.IPT_DishesBurned:
                value2Mod = 0;
                break;
            case InstancePerformanceType.IPT_DishDiscard:
                value2Mod = 0;
                break;
            default:
                break;
        }
        return value2Mod;
    }
    //随机checker

    int GetCheckerAssitValue(int standard)
    {
        // Picks the target item for standards that need one and returns -1 for the rest: a random
        // menu dish for dish goals, an ingredient or equipment used by a random menu dish, or a
        // special behaviour present among the customers. The menu picks use curRandom, the
        // behaviour pick UnityEngine.Random.
        int value = -1;
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        InstancePerformanceType _standard = (InstancePerformanceType)(int)System.Enum.Parse(typeof(InstancePerformanceType), standard.ToString());
        switch (_standard)
        {
            case InstancePerformanceType.IPT_DishCompleted: //CheckerName.DISH_COMPLETED
                int dishIndexX = curRandom.RandomInt(0, curShop.dishesOnMenu.Count - 1);
                value = curShop.dishesOnMenu[dishIndexX].type;
                break;
            case InstancePerformanceType.IPT_IngedientUsed: //CheckerName.INGREDIENT_USED
                int dishIndex = curRandom.RandomInt(0, curShop.dishesOnMenu.Count - 1);
                int dishId = curShop.dishesOnMenu[dishIndex].type;
                DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(dishId);
                List<int> ingredientsUsedForDish = dataUser.GetIngredientUsedForDish(dishCfg);
                // If the chosen dish uses no ingredients, value stays -1.
                dishIndex = curRandom.RandomInt(0, ingredientsUsedForDish.Count - 1);
                if (
                    ingredientsUsedForDish.Count > 1
                    && dishIndex == 0 //work around，在食材列表中，第一个总是toast（32038），并且进入的时候已经经过一个流程了，所以顾客订单需要的食材应该剔除掉toast
                    && ingredientsUsedForDish[dishIndex] == 32038
                )
                    dishIndex = 1;
                if(ingredientsUsedForDish.Count > 0)
                    value = ingredientsUsedForDish[dishIndex];
                break;
            case InstancePerformanceType.IPT_EquipUsed: //CheckerName.EQUIP_USED
                int dishIndex2 = curRandom.RandomInt(0, curShop.dishesOnMenu.Count - 1);
                int dishId2 = curShop.dishesOnMenu[dishIndex2].type;
                DishConfig dishCfg2 = App.Game.GDHolder.GetDishConfig(dishId2);
                List<int> equipsUsedForDish = dataUser.GetEquipmentUsedForDish(dishCfg2);
                dishIndex2 = curRandom.RandomInt(0, equipsUsedForDish.Count - 1);
                value = equipsUsedForDish[dishIndex2];
                break;
            case InstancePerformanceType.IPT_SpecialCustomerServed: //CheckerName.SPECIAL_CUSTOMER_SERVED
                // Keys come from specialCustomerBehevoirs, so CalcParameters must have run; any
                // behaviour above 0, takeout 99 included, can be chosen, and with none value stays
                // -1.
                if (specialCustomerBehevoirs.Keys.Count > 0)
                {
                    int keyIndex = UnityEngine.Random.Range(0, specialCustomerBehevoirs.Keys.Count);
                    value = specialCustomerBehevoirs.Keys.ElementAt(keyIndex);
                }
                break;
            case InstancePerformanceType.IPT_CustomersServed: //CheckerName.CUSTOMER_SERVED:
                break;
            case InstancePerformanceType.IPT_MaxCombo:
                break;
            default:

                break;
        }
        return value;
    }

    //9.23_patch
    //baseTime:这个顾客定为在单局的baseTime时刻出现
    //PrevCustomerCountWithBehavior:在生成当前顾客之前，出现过多少特殊行为的顾客
    //customerCountWithBehavior:生成当前顾客之后，出现过多少特殊行为的顾客
    private CustomerOccurance CreateCustomer(
        int i, PBViewShop shop, float time, 
        int PrevCustomerCountWithBehavior, out int customerCountWithBehavior
    ) {
        // Builds one customer arriving at time: a random customer config, an order chosen from
        // weighted dish wishes, employee skill effects on order size and choice, and a possible
        // special behaviour. The out counter returns the running number of customers that kept a
        // rolled behaviour, to be passed back in for the next customer.
        customerCountWithBehavior = PrevCustomerCountWithBehavior;
        
        CustomerOccurance customer = new CustomerOccurance();
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        PeopleConfig custmoerCfg = App.Game.GDHolder.GetRandomCustmerConfig();
        customer.customerID = custmoerCfg.id;

        // Sorts the shop's own dishStatics list in place. Each of its first three entries counts
        // as hot when its data is above 100, and 0 fills the list up to three items otherwise.
        ShopLevelConfig currentLevelCfg = App.Game.GDHolder.GetShopLevelConfig(shop.type, shop.level);
        List<PBShopStatics> lstStatics = shop.dishStatics;
        lstStatics.Sort(PBShopStatics.CompareCount);
        List<int> hotDishWishes = new List<int>();
        for(int x = 0; x < 3; x++)
        {
            if(x < lstStatics.Count && lstStatics.Count > 0)
            {
                PBShopStatics st = lstStatics[x];
                if(st.data > 100)
                    hotDishWishes.Add(st.parm1);
                else
                    hotDishWishes.Add(0);
            }
            else
                hotDishWishes.Add(0);
        }

        List<BattleMgr.DishWish> dishWishes = new List<BattleMgr.DishWish>();
        foreach (PBViewDish dish in Dishes)
        {
            DishConfig d_cfg = App.Game.GDHolder.GetDishConfig(dish.type);
            BattleMgr.DishWish dw = new BattleMgr.DishWish();
            dw.wish = 100;
            dw.dishID = dish.type;

            // Hot dishes get 1 to 9 extra points only when Dice(70) succeeds; other dishes get 1
            // up to 9 + orderPossibility, for example 1 to 14 with orderPossibility 5.
            if(hotDishWishes.Contains(dish.type))
            {
                if(Sandbox.World.Dice(70))
                    dw.wish += UnityEngine.Random.Range(1, 10);
            }
            else
                dw.wish += UnityEngine.Random.Range(1, 10 + d_cfg.orderPossibility);
            
            float waight = 0f;
            bool bPopular = App.Game.World.IsDishPopular(dish.type, out waight);
            if (bPopular && Sandbox.World.Dice(70))
                dw.wish += 10 + UnityEngine.Random.Range(1, 5);
            // A dish missing an ingredient loses 50 points when Dice(70) succeeds, and only wishes
            // above 0 are kept.
            if (d_cfg != null && d_cfg.IsAnyIngredientNotAvailable() && Sandbox.World.Dice(70))//如果食材不足
                dw.wish -= 50;//降低被点菜概率

            if (dw.wish > 0)
                dishWishes.Add(dw);
        }

        // Order size is 2 when Dice(twoDishPossiblity) succeeds, otherwise 3 when
        // Dice(threeDishPossiblity) succeeds, otherwise 1; the three-dish roll happens only after
        // the two-dish roll fails.
        int maxDishWishCount = 1;

        int twoDishPossiblity = currentLevelCfg.twoDishPossiblity;
        int threeDishPossiblity = currentLevelCfg.threeDishPossiblity;

        if (Sandbox.World.Dice(twoDishPossiblity))
            maxDishWishCount = 2;
        else if (Sandbox.World.Dice(threeDishPossiblity))
            maxDishWishCount = 3;

        if (dishWishes.Count == 0)//nbg很可能是因为玩家换了所有菜 导致这个店铺菜都不能做了 此时强行做第一道菜
        {
            // The fallback order is the first dish of the snapshot, and dishWishType keeps its
            // default.
            maxDishWishCount = 1;
            BattleMgr.DishWish dw = new BattleMgr.DishWish();
            dw.wish = 100;
            dw.dishID = dishes[0].type;
            dishWishes.Add(dw);
        }
        else
        {
            dishWishes.Sort(BattleMgr.DishWish.CompareWish);
            // dishWishType starts as the wishDesc of the strongest wish and may be replaced by the
            // skill effects below.
            customer.dishWishType = dishWishes[0].wishDesc;
        }

        //老板属性引起的修正
        int randomAmenityAmount = 0;        
        foreach (PBShopEmployeeSlot shopEmp in shop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork() && shopEmp.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int m = 0; m < empCfg.skills.Count; m++)
                {
                    int skillid = empCfg.skills[m];
                    int skillLevel = shopEmp.employee.skillLevel[m];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    // Each success adds effectParam2 to the extra dish count, and the talk type
                    // follows the sign of the running total, so +1 followed by -2 leaves
                    // orderLess.
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.additionalDishOrder)
                    {
                        if (Sandbox.World.Dice((int)(skillCfg.effectParam1 * 100)))
                        {
                            randomAmenityAmount += (int)skillCfg.effectParam2;
                            if (randomAmenityAmount > 0)
                                customer.dishWishType = GameConfig.CustomerTalkOnOrder.orderMore;
                            else
                                customer.dishWishType = GameConfig.CustomerTalkOnOrder.orderLess;
                        }
                    }
                    else if (skillCfg.effectType == GameConfig.ManageSkillEffectType.dishOrderIntension)
                    {
                        // Overwrites the first wish with the menu's most expensive or cheapest
                        // dish and a wish of 999, so that dish is ordered whenever the order has
                        // at least one dish.
                        if (Sandbox.World.Dice((int)(skillCfg.effectParam1 * 100)))
                        {
                            //parm2是价格高低的强度 为正说明将购入最高价格菜 为负购入最低价格菜
                            if ((int)skillCfg.effectParam2 > 0)//最高价格
                            {
                                int dish = DataSysShop.GetMostExpensiveDishOnMenu(curShop);
                                if (dishWishes.Count > 0)
                                {
                                    dishWishes[0].dishID = dish;
                                    dishWishes[0].wish = 999;
                                    customer.dishWishType = GameConfig.CustomerTalkOnOrder.orderExpensive;
                                }
                            }
                            else//最低价格
                            {
                                int dish = DataSysShop.GetMostCheapDishOnMenu(curShop);
                                if (dishWishes.Count > 0)
                                {
                                    dishWishes[0].dishID = dish;
                                    dishWishes[0].wish = 999;
                                    customer.dishWishType = GameConfig.CustomerTalkOnOrder.orderExpensive;
                                }
                            }
                        }
                    }
                }
            }
        }


        // Final size is base plus extra, capped at 3, floored at 0 and limited to the available
        // wishes: base 2 with +2 gives 3, or 2 when only two wishes exist. A negative extra can
        // bring it to 0, leaving no dish.
        maxDishWishCount = Mathf.Min(3, maxDishWishCount + randomAmenityAmount);
        maxDishWishCount = Mathf.Max(0, maxDishWishCount);

        if (maxDishWishCount > dishWishes.Count)
            maxDishWishCount = dishWishes.Count;

        if (dishWishes.Count > 0)
        {
            for (int j = 0; j < maxDishWishCount; j++)
            {
                BattleMgr.DishWish dw = dishWishes[j];
                customer.dishesWanted.Add(dw.dishID);
            }
        }
        else
        {
            Logger.LogError("顾客点菜出错！");
            customer.dishesWanted.Add(dishes[0].type);
        }

        // The arrival time is set here; the just-unlocked case further down can move it to 0.
        customer.timeShowup = time;

        if (dishWishes.Count > 0)//如果点了菜
        {
            // A behaviour is rolled when Dice succeeds with the world's threshold, and it is
            // zeroed when the user's bCustomerBehavior is off.
            if (Sandbox.World.Dice(App.Game.World.currentWorldEffect.customerSpecialBehaviorPossibilityThreshold))
            {
                customer.specialBehavior = dataUser.GetRandomCustomerBehaviorID();
                if (!dataUser.viewUser.bCustomerBehavior)
                    customer.specialBehavior = 0;

                // Once more than two earlier customers have a behaviour, later rolled behaviours
                // become 1 instead. customerCountWithBehavior counts the customers that keep a
                // rolled behaviour.
                if(customerCountWithBehavior > 2)//如果行为顾客太多了 就不继续显示行为顾客3个以上了
                    customer.specialBehavior = 1;

                // Behaviour 5 needs more than one dish, so single-dish customers lose it;
                // behaviour 6 trims a multi-dish order; behaviour 7 is always cleared. Only a
                // behaviour still above 0 adds to the counter.
                if (customer.specialBehavior == 5 && customer.dishesWanted.Count == 1)
                    customer.specialBehavior = 0;
                else if (customer.specialBehavior == 6 && customer.dishesWanted.Count > 1)
                {
                    // Dishes are removed from the end, leaving only the first dish.
                    for (int m = customer.dishesWanted.Count - 1; m >= 1; m--)
                        customer.dishesWanted.RemoveAt(m);
                }
                else if (customer.specialBehavior == 7)
                {
                    customer.specialBehavior = 0;
                    //打包行为被屏蔽
                }
                if (customer.specialBehavior > 0)
                    customerCountWithBehavior++;
            }
            else
            {
                // A customer without a rolled behaviour can become a takeout order, 99, when the
                // user has takeout enabled and the world's takeout Dice succeeds.
                customer.specialBehavior = 0;
                //外卖
                if(dataUser.viewUser.bTakeoutOrder && Sandbox.World.Dice(App.Game.World.currentWorldEffect.customerIsTakeOutOrderPossibility))
                {
                    customer.specialBehavior = 99;//外卖
                }
            }
        }

        //老板的技能影响顾客的行为
        foreach (PBShopEmployeeSlot shopEmp in shop.employeeSlots)
        {
            // These skill effects run after the counter was updated, so a behaviour added or
            // removed here does not change the cap count. noSpecialCustomer removes one specific
            // behaviour, including one a skill set earlier in this loop, and specialCustomer gives
            // a behaviour to a customer without one.
            if (shopEmp.employee != null && shopEmp.employee.CanWork() && shopEmp.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int m = 0; m < empCfg.skills.Count; m++)
                {
                    int skillid = empCfg.skills[m];
                    int skillLevel = shopEmp.employee.skillLevel[m];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;

                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.noSpecialCustomer)
                    {
                        int effectBehavior = (int) skillCfg.effectParam1;
                        if (customer.specialBehavior == effectBehavior)
                            customer.specialBehavior = 0;
                    }
                    else if (skillCfg.effectType == GameConfig.ManageSkillEffectType.specialCustomer)
                    {
                        int possibility = (int) (skillCfg.effectParam1 * 100);
                        if (customer.specialBehavior == 0 && Sandbox.World.Dice(possibility))
                        {
                            int specialBehavior = (int) skillCfg.effectParam2;
                            customer.specialBehavior = specialBehavior;
                        }
                    }
                }
            }
        }

        string prefixdebug = "点单：";
        if (customer.dishesWanted.Count > 0)
        {
            for (int k = 0; k < customer.dishesWanted.Count; k++)
            {
                int dish = customer.dishesWanted[k];
                DishConfig config = App.Game.GDHolder.GetDishConfig(dish);
                prefixdebug += config.name + ",";
            }
        }
        Logger.LogYellow(prefixdebug);
        
        // For the first customer of a batch a just-unlocked behaviour is applied and the flag
        // cleared, so one customer per unlock gets it. That customer arrives at time 0, its
        // behaviour is neither checked against the user's setting nor counted, and behaviour 5
        // gets a second, different dish from the wish list when one exists.
        if (i == 0 && dataUser.viewUser.customerBehaviorJustUnlock > 0)
        {
            customer.timeShowup = 0;
            customer.specialBehavior = dataUser.viewUser.customerBehaviorJustUnlock;
            dataUser.viewUser.customerBehaviorJustUnlock = 0;
            if (
                customer.specialBehavior == 5
                && customer.dishesWanted.Count == 1
                && dishWishes.Count > 1
            ) {
                foreach (BattleMgr.DishWish d in dishWishes) {
                    if (d.dishID != customer.dishesWanted[0]) {
                        customer.dishesWanted.Add(d.dishID);
                        break;
                    }
                }
            } 
        }

        return customer;
    }

    /// <summary>
    /// Generates the daily customer list and its summary fields from the shop's flow, then may
    /// cluster arrivals. totalTime and endStandard must already be set, since both shape the count
    /// and spacing.
    /// </summary>
    void CalcCustomerOccuranceForDailyInstance(
        PBViewShop shop, float randomCoef
    ) {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        float customerFlow = dataUser.GetShopCustomerFlow(shop.id, randomCoef, true);
        // The count shrinks for sessions longer than half of instanceTimeMax and grows for shorter
        // ones: totalTime 90, flow 0.5 and instanceTimeMax 120 give 45 - 30 * 0.5 * 0.25 = 41.25,
        // so 41 customers.
        int customerCount = Mathf.FloorToInt(totalTime * customerFlow - (totalTime - 0.5f * GameConfig.instanceTimeMax) * customerFlow * 0.25f);

        int addExtraCustomer = 0;
        // FlowRate shop effects add their param1 to the count, which is then clamped at 0.
        foreach (PBShopEffect effect in shop.effects)
        {
            if (effect.effectType == (int) PBShopEffect.EffectType.FlowRate)
                addExtraCustomer += (int)effect.param1;
        }
        customerCount = Mathf.Max(0, customerCount + addExtraCustomer);

        //由老板属性引起的修正
        int addAmount = 0;
        // addtionalCustomer skills of working employees with mood 1 or more add to the count,
        // again clamped at 0.
        foreach (PBShopEmployeeSlot shopEmp in shop.employeeSlots)
        {
            if (shopEmp.employee != null && shopEmp.employee.CanWork()&& shopEmp.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig empCfg = App.Game.GDHolder.GetPeopleConfig(shopEmp.employee.characterId);
                if (shopEmp.employee.characterId == 0)
                    empCfg = dataUser.viewUser.myRole;
                if (empCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int i = 0; i < empCfg.skills.Count; i++)
                {
                    int skillid = empCfg.skills[i];
                    int skillLevel = shopEmp.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillid, skillLevel);
                    if (skillCfg == null)
                        continue;
                    if (skillCfg.effectType == GameConfig.ManageSkillEffectType.addtionalCustomer)
                    {
                            addAmount += (int)skillCfg.effectParam1;
                    }
                }
            }
        }

        customerCount = Mathf.Max(0, customerCount + addAmount);

        if(endStandard == 1)//周末关，增加顾客数量
        {
            // Every branch adds 4, so the weekend bonus applies to any count below 30 and to none
            // from 30 up.
            if (customerCount < 10)
                customerCount += 4;
            else if (customerCount < 20)
                customerCount += 4;
            else if (customerCount < 30)
                customerCount += 4;
        }

        Logger.LogYellow("店铺的客流数据 " + customerCount);
        // Arrivals start at 0 and stop before the last 10 seconds: 41 customers over 90 seconds
        // arrive every 80 / 41, about 1.95 seconds.
        float timeInterval = (totalTime-10)/customerCount;
        float timeShowupCurrent = 0;
        int countPrevCustomerWithBehavior = 0;//记录在当前已出现的顾客当中属于特殊行为的数量;
        // The list and summary fields are reset here because CalcParameters only adds to them.
        customers.Clear();
        customerWishDishCount = 0;
        customerWishDishTotalStepsWithEquipment = 0;

        if(allTimeConsumingEquipsNeeded4CustomerWish == null)
            allTimeConsumingEquipsNeeded4CustomerWish = new List<int>();
        if(specialCustomerBehevoirs == null)
            specialCustomerBehevoirs = new Dictionary<int, int>();
        allTimeConsumingEquipsNeeded4CustomerWish.Clear();
        specialCustomerBehevoirs.Clear();
        for (int i = 0; i < customerCount; i++)
        {
            CustomerOccurance customer = CreateCustomer(i, shop, timeShowupCurrent, countPrevCustomerWithBehavior, out countPrevCustomerWithBehavior);
            customers.Add(customer);
            customerWishDishCount += customer.dishesWanted.Count;

            timeShowupCurrent += timeInterval;
        }

        // With no customers a dialog is shown and the summary fields stay empty, so the goal
        // calculation that follows sees zero dishes.
        if (customers.Count == 0)
        {
            UIUtil.ShowCommonDialog($"错误！顾客总数为零。 基础客流：{customerFlow.ToString("f2")}, 关卡时长：{totalTime}, 附加值：{addAmount}", null);
            return;
        }

        CalcParameters();

        bool shaking = true;

        // The cluster count is drawn from totalTime / 20 up to totalTime / 10 with the upper bound
        // excluded, which is 4 to 8 for 90 seconds.
        int reqMinInterval = Mathf.FloorToInt(totalTime/20f);
        int maxRgCount = Mathf.FloorToInt(totalTime/10f);

        int thredholdRgCount = UnityEngine.Random.Range(reqMinInterval, maxRgCount);

        int customerPerRg = customerCount / thredholdRgCount;

        // Under 10 customers, clustering is dropped when Dice(70) succeeds.
        if (customerCount < 10)
        {
            if(Sandbox.World.Dice(70))
                shaking = false;
        }
        else
        {
            int stepCountCanStart = 0;
            foreach (PBViewShopEquipment equipRef in curShop.equipments)
            {
                EquipmentConfig equipCfg = App.Game.GDHolder.GetEquipConfig(equipRef.type);
                if (App.Game.GDHolder.GetObjectLevelConfig(equipRef.type, 1).productionStepTime > 0)
                {
                    ObjectLevelConfig lvlCfg = App.Game.GDHolder.GetObjectLevelConfig(equipCfg.id, equipRef.level);
                    int stepcnt = Mathf.FloorToInt((lvlCfg.objectCount * lvlCfg.outputCount)/lvlCfg.productionStepTime * totalTime);
                    stepCountCanStart += stepcnt;
                }
            }
            float request = totalTime / thredholdRgCount;
            // Clusters keep being added until totalTime divided by the count before the last
            // increment is 3 or less, and clustering is turned off once a cluster would hold 1
            // customer or fewer. With 90 seconds and 41 customers the count reaches 21 first, and
            // 41 / 21 = 1, so arrivals stay evenly spaced.
            while (request > 3)//9.23_patch, 所有顾客的分布可能会导致集群出现，然后让每个集群保持为1个人，这样就可以均匀分布了
            {
                request = totalTime / thredholdRgCount;
                thredholdRgCount += 1;
                customerPerRg = customerCount / thredholdRgCount;
                if (customerPerRg <= 1)
                {
                    shaking = false;
                    break;
                }
            }
        }
        // Each cluster of customerPerRg consecutive customers gets a random anchor, and every
        // other member moves to within 0.1 seconds of it when Dice(50) succeeds, before or after
        // as a second Dice(50) decides. Customers past thredholdRgCount * customerPerRg keep their
        // times.
        if (shaking)
        {
            int r2 = 0;
            for (int i = 0; i < thredholdRgCount; i++)
            {
                int startIndex = i * customerPerRg;
                r2 = UnityEngine.Random.Range(0, customerPerRg) + startIndex;
                if (r2 >= customerCount)
                    r2 = customerCount - 1;

                InstanceConfig.CustomerOccurance baseCustomer = customers[r2];

                for (int j = 0; j < customerPerRg; j++)
                {
                    int tempIndex = startIndex + j;
                    if (tempIndex >= customerCount)
                        tempIndex = customerCount - 1;

                    if (tempIndex != r2)
                    {
                        InstanceConfig.CustomerOccurance tempCustomer = customers[tempIndex];
                        //根据基落点和时间造成顾客落点抖动
                        if (Sandbox.World.Dice(50))
                        {
                            if (Sandbox.World.Dice(50))
                                tempCustomer.timeShowup = baseCustomer.timeShowup + UnityEngine.Random.Range(0f, 0.1f);
                            else
                                tempCustomer.timeShowup = baseCustomer.timeShowup - UnityEngine.Random.Range(0f, 0.1f);
                        }

                    }
                }
            }
        }
    }

    //9.23_patch
    //计算这个关卡实例的需要参与计算的目标的各个信息值之和成为类型方便了checker生成时的计算
    void CalcParameters()
    {
        // The sums only accumulate and never reset, so callers clear them first.
        if (customers == null || customers.Count == 0)
            return;
        // Each equipment id is added once, steps are added once per ordered dish, and every
        // behaviour above 0, takeout 99 included, is counted per customer. customerWishDishCount
        // is not touched here; the customer generator counts dishes itself.
        foreach (InstanceConfig.CustomerOccurance occur in customers)
        {
            //计算需要的耗时设备
            foreach (int wantDish in occur.dishesWanted)
            {
                DishConfig dish_d = App.Game.GDHolder.GetDishConfig(wantDish);
                if (dish_d != null)
                {
                    customerWishDishTotalStepsWithEquipment += dish_d.GetTimeConsumptionEquipmentCount();
                    foreach (int k in dish_d.GetTimeConsumptionEquipment())
                    {
                        if (!allTimeConsumingEquipsNeeded4CustomerWish.Contains(k))
                            allTimeConsumingEquipsNeeded4CustomerWish.Add(k);
                    }
                }
            }

            //特殊顾客
            if (occur.specialBehavior > 0)
            {
                if (specialCustomerBehevoirs.ContainsKey(occur.specialBehavior))
                    specialCustomerBehevoirs[occur.specialBehavior]++;
                else
                    specialCustomerBehevoirs.Add(occur.specialBehavior, 1);
            }
        }
    }

    public void Print()
    {
        Logger.Log($"level {name}: total time {totalTime} total customer {customers.Count}");
    }
    /// <summary>
    /// Null until InitCheckers has run.
    /// </summary>
    public List<InstancePerformanceCheck> SuccessCheckers
    {
        get
        {
            return success_checkers;
        }
    }
    public List<InstancePerformanceCheck> FailureCheckers
    {
        get
        {
            return failure_checkers;
        }
    }
    /// <summary>
    /// Null until InitDishes has run inside Initialize.
    /// </summary>
    public List<PBViewDish> Dishes
    {
        get
        {
            return dishes;

        }
    }

    /// <summary>
    /// Looks the price up in the dish snapshot, first match wins, and returns 0 for a dish that is
    /// not in it.
    /// </summary>
    public int GetDishPrice(int dishType)
    {
        int price = 0;
        foreach (var dish in this.dishes)
        {
            if (dish.type == dishType)
            {
                price = dish.price;
                break;
            }
        }
        return price;
    }
    /// <summary>
    /// Rebuilds both checker lists from the flat fields, reusing existing lists. The first success
    /// slot is always attempted and shows an error dialog when its standard is negative; in daily,
    /// daily re-enter and build states the method stops there, so slots 2 and 3 and the failure
    /// slot apply only to other battle types.
    /// </summary>
    public void InitCheckers()
    {
        if (success_checkers == null)
        {
            success_checkers = new List<InstancePerformanceCheck>();
        }
        else
        {
            success_checkers.Clear();
        }
        if (failure_checkers == null)
        {
            failure_checkers = new List<InstancePerformanceCheck>();
        }
        else
        {
            failure_checkers.Clear();
        }

        if (SuccessChecker_1_standard >= 0)
        {
            InstancePerformanceCheck c = new InstancePerformanceCheck();
            c.standard = SuccessChecker_1_standard;
            c.comparator = SuccessChecker_1_operator;
            c.value1 = SuccessChecker_1_value1;
            c.value2 = SuccessChecker_1_value2;
            success_checkers.Add(c);
        }
        else
        {
            UIUtil.ShowCommonDialog("初始化关卡条件出错", null);
        }

        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter || App.Game.GameStateMgr.ActiveState is BuildState)//每日模式和经营界面下只使用第一个checker
            return;

        if (SuccessChecker_2_standard >= 0)
        {
            InstancePerformanceCheck c = new InstancePerformanceCheck();
            c.standard = SuccessChecker_2_standard;
            c.comparator = SuccessChecker_2_operator;
            c.value1 = SuccessChecker_2_value1;
            c.value2 = SuccessChecker_2_value2;
            success_checkers.Add(c);
        }

        if (SuccessChecker_3_standard >= 0)
        {
            InstancePerformanceCheck c = new InstancePerformanceCheck();
            c.standard = SuccessChecker_3_standard;
            c.comparator = SuccessChecker_3_operator;
            c.value1 = SuccessChecker_3_value1;
            c.value2 = SuccessChecker_3_value2;
            success_checkers.Add(c);
        }

        if (FailureChecker_1_standard >= 0)
        {
            InstancePerformanceCheck c = new InstancePerformanceCheck();
            c.standard = FailureChecker_1_standard;
            c.comparator = FailureChecker_1_operator;
            c.value1 = FailureChecker_1_value1;
            c.value2 = FailureChecker_1_value2;
            failure_checkers.Add(c);
        }
    }


    /// <summary>
    /// True for standards 8, 9 and 10, the angry-customer, burned and discarded goals, which are
    /// also the ones GetCheckerOperator maps to 3.
    /// </summary>
    public static bool IsSpecialCheckerStanard(int standard)
    {
        bool isSpecial = false;
        InstancePerformanceType _standard = (InstancePerformanceType)(int)System.Enum.Parse(typeof(InstancePerformanceType), standard.ToString());
        if (_standard == InstancePerformanceType.IPT_AngryCustomers || _standard == InstancePerformanceType.IPT_DishesBurned || _standard == InstancePerformanceType.IPT_DishDiscard)
        {
            isSpecial = true;
        }
        
        return isSpecial;
    }
    /// <summary>
    /// Takes a new list holding the menu's current entries, so later additions or removals on the
    /// menu do not reach the instance until this runs again.
    /// </summary>
    void InitDishes()
    {
        dishes = new List<PBViewDish>();
        var shop = curShop;
        dishes.AddRange(shop.dishesOnMenu);
    }
    /// <summary>
    /// One planned customer: who arrives, when, what they order and how they behave. dishWishType
    /// holds a wishDesc or a CustomerTalkOnOrder value, and specialBehavior also takes 99 for
    /// takeout orders.
    /// </summary>
    public class CustomerOccurance
    {
        public int customerID;
        public float timeShowup;

        public int dishWishType;
        public int specialBehavior; //0正常 1耐力 2挑剔 3鉴赏 4知晓 5跟风 6批量 7打包
        public List<int> dishesWanted = new List<int>();
        public float timeWaited;
    }
    /// <summary>
    /// A goal or failure condition that InitCheckers builds from the flat checker fields.
    /// </summary>
    public class InstancePerformanceCheck
    {
        public int standard;//顾客目标类别，比如完成5笔交易
        public int comparator;//运算类型 比如当前完成的交易>=

        public int value1;//比较标准
        public int value2;//目标标准，比如5
    }

    /// <summary>
    /// Member values are implicit, counting from 0, and the checker code handles them as plain
    /// ints: IPT_MaxCombo is 4, IPT_AngryCustomers 8, IPT_EquipUsed 12 and IPT_TotalCombo 13.
    /// Inserting or reordering members changes those numbers and breaks the standards already
    /// stored as ints.
    /// </summary>
    public enum InstancePerformanceType
    {
        IPT_CoinsMade,
        IPT_DishCompleted,
        IPT_IngedientUsed,
        IPT_CustomersServed,

        IPT_MaxCombo,
        IPT_SpecialCustomerServed,
        IPT_SuccessEnd,
        IPT_FailStart,

        IPT_AngryCustomers,
        IPT_DishesBurned,
        IPT_DishDiscard,
        IPT_FailEnd,
        IPT_EquipUsed,
        IPT_TotalCombo,

    }
}
