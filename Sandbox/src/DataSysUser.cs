#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using System;
using System.Collections.Generic;
using Sandbox;

/// <summary>
/// 保存了玩家的经营数据
/// 包括：
/// 人物属性（技能，体力，个人形象）
/// 店铺（员工，设备）
/// 菜谱
/// </summary>

public class DataSysUser : DataSys
{
    public static int secToNxtClock = -1;
    
    public PBViewUser viewUser;
    
    /// <summary>
    /// 每次更新服务器数据时确认是否存档与服务器匹配。
    /// </summary>
    public string charId;

    /// <summary>
    /// 如果玩家金钱或者钻石被篡改过，
    /// 读档的时序案例
    /// 1: 首次读档，使用清档的个人信息缓存
    /// 2: 其他页面调用DataSysUser
    /// 3: 页面检测钻石或者金钱不匹配。
    /// 4: 调用dlgYesorNo, dlgok 页面更新钻石金币，客户端显示正确的王的orz
    /// 
    /// 最终成为误判
    /// </summary>
    private bool bShouldMigrate;

    /// <summary>
    /// 钱不够，转成钻石的的那些钱，确认转换时使用
    /// </summary>
    private int notEnoughCoin_mana;
    /// <summary>
    /// 钻不够，转成钱的的那些钻石，确认转换时使用
    /// </summary>
    private int notEnoughCoin_coin;

    private List<SaveSlotInfo> saveSlots = new List<SaveSlotInfo>();

    public DataSysUser(int id)
        : base(id)
    {
        viewUser = new PBViewUser();
        viewUser.myCompany = new PBViewCompany();
    }

    /// <summary>
    /// 第二天（月）刚开始
    /// </summary>
    /// <param name="bNewMonth">如果第二天（月）是某月的开始，则为True</param>
    public void OnUpdateWorld(bool bNewMonth)
    {
        //容错
        if(viewUser.challengeTickets <= 0)
        {
            viewUser.challengeTickets = 1;
        }

        //月初恢复
        if(bNewMonth)
        {
            viewUser.timesOfAdv2GetPoints = 0;
        }
        if(viewUser.tigerMachineTickets <= 0)
        {
            viewUser.tigerMachineTickets = 1;
        }
        viewUser.tigerMachineTodayRewards = 0;
        viewUser.bTrainOrAdvAskedToday = false;

        //处理所有效果的时间
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            List<PBShopEffect> effects2Remove = new List<PBShopEffect>();
            foreach (PBShopEffect effect in shop.effects)
            {
                effect.daysLeft--;
                if (effect.daysLeft <= 0)
                {
                    effects2Remove.Add(effect);
                }
            }
            foreach (PBShopEffect effect in effects2Remove)
            {
                shop.effects.Remove(effect);
            }
        }

        if(viewUser.dayLeft4NextBuffAdv > 0)
        {
            viewUser.dayLeft4NextBuffAdv--;
        }
        if(viewUser.dayLeft4NextBagItemAdv > 0)
        {
            viewUser.dayLeft4NextBagItemAdv--;
        }

        CalcOfflineShopIncome();

        //自动备份
        if(GameConfig.bAutoCloudSave)
        {
            viewUser.daysSinceLastAutoCloudSave++;
        }
    }

    /// <summary>
    /// 由玩家操作的Shop
    /// </summary>
    public void SetShopRunByPlayer(int shopId)
    {
        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            if (shop.id == shopId)
            {
                shop.bPlayerOperatingNow = true;
                shop.bPlayerOperatedCurMonth = true;
                bs.currentShop = shop;
                bs.RefreshShopView();
            }
            else
            {
                shop.bPlayerOperatingNow = false;
            }
        }
        viewUser.myCompany.currentShopIdx = shopId;

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    /// <summary>
    /// 计算离线时，有设置经营模式的店铺获得的金额
    /// </summary>
    private void CalcOfflineShopIncome()
    {
        if (App.Game.World.Year == 1 && App.Game.World.Month == 1 && App.Game.World.Day == 1)
        {
            return;
        }
        string debugInfo = "";
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            if (!shop.bPlayerOperatingNow)
            {
                shop.lastDayIncome = 0;
                shop.lastDayDebt = 0;

                if (shop.HasEmployee())
                {
                    //计算30分钟的客流
                    float oneTimeCustomerFlow = GetShopCustomerFlow(shop.id, 1f);
                    float totalTime = GameConfig.totalTimeForDailyMode;

                    //For C2:经理管理时间
                    int timeAdd = 0;
                    foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
                    {
                        if (slot.employee != null 
                            && slot.employee.CanWork() 
                            && slot.employee.GetMoodLevel() >= 1)
                        {
                            PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                            if (slot.employee.characterId == 0)
                            {
                                peopleConfig = viewUser.myRole;
                            }

                            if (peopleConfig == null)
                            {
                                Logger.LogError("错误！找不到雇员信息");
                                continue;
                            }
                            for (int j = 0; j < peopleConfig.skills.Count; j++)
                            {
                                int skillId = peopleConfig.skills[j];
                                int learnedLevel = slot.employee.skillLevel[j];
                                SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, learnedLevel);
                                if (skillConfig != null
                                    && skillConfig.effectType == GameConfig.ManageSkillEffectType.levelTime)
                                {
                                    timeAdd += (int)skillConfig.effectParam1;
                                }
                            }
                        }
                    }
                    //不能低于0!
                    totalTime = Mathf.Max(0f, totalTime + timeAdd);

                    int customerCountInOneTime = Mathf.FloorToInt(totalTime * oneTimeCustomerFlow);

                    int additionalCustomer = 0;
                    foreach (PBShopEffect effect in shop.effects)
                    {
                        if (effect.effectType == 2)
                        {
                            additionalCustomer += (int)effect.param1;
                        }
                    }
                    customerCountInOneTime = Mathf.Max(0, customerCountInOneTime + additionalCustomer);

                    //For C4:经理加来
                    int managerAddedCustomer = 0;
                    foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
                    {
                        if (slot.employee != null
                            && slot.employee.CanWork()
                            && slot.employee.GetMoodLevel() >= 1)
                        {
                            PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                            if (slot.employee.characterId == 0)
                            {
                                peopleConfig = viewUser.myRole;
                            }

                            if (peopleConfig == null)
                            {
                                Logger.LogError("错误！找不到雇员信息");
                                continue;
                            }
                            for (int j = 0; j < peopleConfig.skills.Count; j++)
                            {
                                int skillId = peopleConfig.skills[j];
                                int learnedLevel = slot.employee.skillLevel[j];
                                SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, learnedLevel);
                                if (skillConfig != null
                                    && skillConfig.effectType == GameConfig.ManageSkillEffectType.addtionalCustomer)
                                {
                                    managerAddedCustomer += (int)skillConfig.effectParam1;
                                }
                            }
                        }
                    }
                    customerCountInOneTime = Mathf.Max(0, customerCountInOneTime + managerAddedCustomer);
                    customerCountInOneTime = Mathf.Min(50, customerCountInOneTime);

                    Logger.LogYellow("店铺的客流数据 "+customerCountInOneTime);
                    float timeIntervalBetweenCustomer = totalTime / customerCountInOneTime;

                    float timeShowup = 0f;

                    int customerIdx = 0;
                    int dishNum = 0;

                    List<InstanceConfig.CustomerOccurance> customers = new List<InstanceConfig.CustomerOccurance>();

                    List<PBViewDish> theDishMenu = new List<PBViewDish>();
                    theDishMenu.AddRange(shop.dishesOnMenu);

                    for (customerIdx = 0; customerIdx < customerCountInOneTime; customerIdx++)
                    {
                        InstanceConfig.CustomerOccurance co = new InstanceConfig.CustomerOccurance();

                        PeopleConfig pc = App.Game.GDHolder.GetRandomCustmerConfig();
                        co.customerID = pc.id;

                        //随机点单
                        List<BattleMgr.DishWish> theWish = new List<BattleMgr.DishWish>();
                        foreach (PBViewDish pv in theDishMenu)
                        {
                            BattleMgr.DishWish dw = new BattleMgr.DishWish();
                            dw.wish = 100;
                            dw.dishID = pv.type;
                            dw.wish += UnityEngine.Random.Range(1, 10);
                            if (dw.wish > 0)
                            {
                                theWish.Add(dw);
                            }
                        }

                        //对心愿进行排序
                        theWish.Sort(BattleMgr.DishWish.CompareWish);

                        int outtimeNumber = 1;
                        if (Sandbox.World.Dice(30))
                        {
                            outtimeNumber = 2;
                        }
                        else if (Sandbox.World.Dice(10))
                        {
                            outtimeNumber = 3;
                        }

                        if(theWish.Count == 0)
                        {
                            outtimeNumber = 0;
                        }
                        else
                        {
                            co.dishWishType = theWish[0].wishDesc;
                        }

                        //经理技能：额外点单
                        int extraDishCount = 0;
                        foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
                        {
                            if (slot.employee != null
                                && slot.employee.CanWork()
                                && slot.employee.GetMoodLevel() >= 1)
                            {
                                PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                                if (slot.employee.characterId == 0)
                                {
                                    peopleConfig = viewUser.myRole;
                                }

                                if (peopleConfig == null)
                                {
                                    Logger.LogError("错误！找不到雇员信息");
                                    continue;
                                }
                                for (int j = 0; j < peopleConfig.skills.Count; j++)
                                {
                                    int skillId = peopleConfig.skills[j];
                                    int learnedLevel = slot.employee.skillLevel[j];
                                    SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, learnedLevel);
                                    if (skillConfig != null
                                        && skillConfig.effectType == GameConfig.ManageSkillEffectType.additionalDishOrder
                                        && Sandbox.World.Dice((int)(skillConfig.effectParam1 * 100f)))
                                    {
                                        extraDishCount += (int)skillConfig.effectParam2;
                                        if (extraDishCount > 0)
                                        {
                                            co.dishWishType = 10;
                                        }
                                        else
                                        {
                                            co.dishWishType = 11;
                                        }
                                    }
                                }
                            }
                        }
                        outtimeNumber = Mathf.Min(3, outtimeNumber + extraDishCount);
                        outtimeNumber = Mathf.Max(0, outtimeNumber);
                        if (outtimeNumber > theWish.Count)
                        {
                            outtimeNumber = theWish.Count;
                        }

                        for(int tt=0; tt< outtimeNumber; tt++)
                        {
                            BattleMgr.DishWish dw = theWish[tt];
                            co.dishesWanted.Add(dw.dishID);
                        }

                        co.timeShowup = timeShowup;
                        timeShowup += timeIntervalBetweenCustomer;

                        if(theWish.Count > 0)
                        {
                            if (Sandbox.World.Dice(App.Game.World.currentWorldEffect.customerSpecialBehaviorPossibilityThreshold))
                            {
                                co.specialBehavior = GetRandomCustomerBehaviorID();
                                if (!viewUser.bCustomerBehavior)
                                {
                                    co.specialBehavior = 0;
                                }
                                if (dishNum > 2)
                                {
                                    //mission 14限制
                                    co.specialBehavior = 1;
                                }
                                if (co.specialBehavior == 5 && co.dishesWanted.Count == 1)
                                {
                                    co.specialBehavior = 0;
                                }
                                else if(co.specialBehavior == 6 && co.dishesWanted.Count > 1)
                                {
                                    for(int ss = co.dishesWanted.Count - 1; ss >= 1; ss--)
                                    {
                                        co.dishesWanted.RemoveAt(ss);
                                    }
                                }else if (co.specialBehavior == 7)
                                {
                                    co.dishesWanted.Clear();
                                    int numberNot = GetRandomDishNotOnMenu(shop);
                                    co.dishesWanted.Add(numberNot);
                                    dishNum++;
                                }
                            }
                            else
                            {
                                co.specialBehavior = 0;
                                if(viewUser.bTakeoutOrder 
                                    && Sandbox.World.Dice(App.Game.World.currentWorldEffect.customerIsTakeOutOrderPossibility))
                                {
                                    co.specialBehavior = 99;
                                }
                            }
                        }

                        //For 大食：特殊行为
                        foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
                        {
                            if (slot.employee != null 
                                && slot.employee.CanWork() 
                                && slot.employee.GetMoodLevel() >= 1)
                            {
                                PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                                if (slot.employee.characterId == 0)
                                {
                                    peopleConfig = viewUser.myRole;
                                }

                                if (peopleConfig == null)
                                {
                                    Logger.LogError("错误！找不到雇员信息");
                                    continue;
                                }
                                for (int j = 0; j < peopleConfig.skills.Count; j++)
                                {
                                    int skillId = peopleConfig.skills[j];
                                    int learnedLevel = slot.employee.skillLevel[j];
                                    SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, learnedLevel);
                                    if (skillConfig != null)
                                    {
                                        if (skillConfig.effectType == GameConfig.ManageSkillEffectType.noSpecialCustomer)
                                        {
                                            int unwantedBehavior = (int)skillConfig.effectParam1;
                                            if (co.specialBehavior == unwantedBehavior)
                                            {
                                                co.specialBehavior = 0;
                                            }
                                        }
                                        else if (skillConfig.effectType == GameConfig.ManageSkillEffectType.specialCustomer)
                                        {
                                            int possibilityThreshold = (int)(skillConfig.effectParam1 * 100);
                                            if (co.specialBehavior == 0 && Sandbox.World.Dice(possibilityThreshold))
                                            {
                                                int wantedBehavior = (int)skillConfig.effectParam2;
                                                co.specialBehavior = wantedBehavior;
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        customers.Add(co);

                    }//for the number of request of dishes

                    int totalMoney = 0;
                    int orderCnt = 0;
                    foreach (InstanceConfig.CustomerOccurance co in customers)
                    {
                        int cost = 0;
                        foreach (int dish in co.dishesWanted)
                        {
                            int dishPrice = GetDishPrice(dish, shop);
                            cost += dishPrice;
                        }
                        totalMoney += cost;
                        orderCnt++;
                    }

                    float debtRatio = UnityEngine.Random.Range(0.4f, 0.6f);
                    int theDebt = Mathf.FloorToInt(totalMoney * debtRatio);
                    shop.lastDayIncome = totalMoney;
                    shop.lastDayDebt = theDebt;
                    //加个浮动20%
                    shop.lastDayIncome = Mathf.FloorToInt((1f - UnityEngine.Random.Range(-0.2f, 0.2f)) * shop.lastDayIncome);
                    shop.lastDayDebt = Mathf.FloorToInt((1f - UnityEngine.Random.Range(-0.2f, 0.2f)) * shop.lastDayDebt);

                    //离线收入直接增加金钱。
                    TryAddMoney(shop.lastDayIncome, GameConfig.CoinWay.cw_shopRunByNPC);
                    shop.thisMonthIncome += shop.lastDayIncome;
                    shop.IncreaseTotalIncome(shop.lastDayIncome);
                    shop.thisMonthDebt += shop.lastDayDebt;

                    PBShopStatics incomeStatics = new PBShopStatics();
                    incomeStatics.category = 1;
                    incomeStatics.parm1 = App.Game.World.lastDate_year;
                    incomeStatics.parm2 = App.Game.World.lastDate_month;
                    incomeStatics.parm3 = App.Game.World.lastDate_day;
                    incomeStatics.data = shop.lastDayIncome;
                    shop.incomeStatics.Add(incomeStatics);

                    PBShopStatics debtStatics = new PBShopStatics();
                    debtStatics.category = 3;
                    debtStatics.parm1 = App.Game.World.lastDate_year;
                    debtStatics.parm2 = App.Game.World.lastDate_month;
                    debtStatics.parm3 = App.Game.World.lastDate_day;
                    debtStatics.data = shop.lastDayDebt;
                    shop.billStatics.Add(debtStatics);

                    //For C7:获得点数概率增加
                    int shopManagerCount = 0;
                    foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
                    {
                        if (slot.employee != null 
                            && slot.employee.CanWork() 
                            && slot.employee.GetMoodLevel() >= 1)
                        {
                            shopManagerCount++;
                            PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                            if (slot.employee.characterId == 0)
                            {
                                peopleConfig = viewUser.myRole;
                            }

                            if (peopleConfig == null)
                            {
                                Logger.LogError("错误！找不到雇员信息");
                                continue;
                            }
                            for (int j = 0; j < peopleConfig.skills.Count; j++)
                            {
                                int skillId = peopleConfig.skills[j];
                                int learnedLevel = slot.employee.skillLevel[j];
                                SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, learnedLevel);
                                if (skillConfig != null
                                    && skillConfig.effectType == GameConfig.ManageSkillEffectType.taskHelper)
                                {
                                    shopManagerCount += 1;
                                }
                            }
                        }
                    }

                    //获取点数的概率
                    int pointsProba = 40 + shopManagerCount * 10;

                    int historicalMaxStar = 0;
                    foreach (int star in shop.starHistory)
                    {
                        if (star > historicalMaxStar)
                        {
                            historicalMaxStar = star;
                        }
                    }
                    int maxPointsEarn = historicalMaxStar * 5;
                    if (maxPointsEarn > 15)
                    {
                        maxPointsEarn = 15;
                    }
                    debugInfo += shop.name + ":获得点数概率" + pointsProba + "% ";
                    
                    if (Sandbox.World.Dice(pointsProba))
                    {
                        if (shop.pointsCurMonth < maxPointsEarn)
                        {
                            UpdateShopPointsCurMonth(shop, 1);
                            debugInfo += ", 获得！";
                        }
                        else
                        {
                            debugInfo += ", 超过历史星级！";
                        }
                    }
                    else
                    {
                        debugInfo += ", 未获得！";
                    }
                    debugInfo += "\n";

                    Logger.LogYellow(shop.name+" 收入：" + shop.lastDayIncome);
                }
            }
        }//each shop
    }

    public void UpdateShopPointsCurMonth(PBViewShop shop, int point)
    {
        shop.pointsCurMonth += point;

        if (shop.bPlayerOperatingNow)
        {
            UpdateDailyTaskStatus((int)GameConfig.DailyTaskType.dailyInstanceTaskDone, 1);
        }
    }


    public int GetDishPrice(int dishType, PBViewShop shop)
    {
        int price = 0;
        foreach (PBViewDish dish in shop.dishesOnMenu)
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
    /// 获得目前再买一家店铺，需要的房租
    /// </summary>
    public int GetNewShopRent()
    {
        return viewUser.myCompany.allShops.Count * GameConfig.buildingBaseRent;
    }

    #region basic
    /// <summary>
    /// 客流计算
    /// </summary>
    /// <returns>1/次</returns>
    public float GetShopCustomerFlow(int shopId, float randomCoef, bool bConsiderSkill = true)
    {
        PBViewShop shop = GetShop(shopId);
        float basicFlow = 1f * GameConfig.customerFlow_basic;
        float r = shop.reputation > GameConfig.customerFlow_reputationThreshold ? GameConfig.customerFlow_reputationThreshold : (shop.reputation);
        float reputationCoef = GameConfig.customerFlow_reputationMax * Mathf.Sqrt(Mathf.Sqrt(r / GameConfig.customerFlow_reputationThreshold));
        float starCoef = shop.stars * GameConfig.customerFlow_starCoef + 0.03f;

        ShopConfig shopConfig = App.Game.GDHolder.GetShopConfig(shop.type);
        basicFlow += shopConfig.basicCustomerFlow;

        //技能数值
        float skillEffect4ExtraCustomer = 0;
        if(bConsiderSkill)
        {
            foreach (PBShopEffect effect in shop.effects)
            {
                if (effect.effectType == 1)
                {
                    skillEffect4ExtraCustomer += effect.param1;
                }
            }
        }

        float skillEffectCoef = 1f + skillEffect4ExtraCustomer;

        //客流计算2：效果
        float skillEffect4Add = 0;
        if(bConsiderSkill)
        { 
            foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
            {
                if (slot.employee != null
                    && slot.employee.CanWork()
                    && slot.employee.GetMoodLevel() >= 1)
                {
                    PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                    if (slot.employee.characterId == 0)
                    {
                        peopleConfig = viewUser.myRole;
                    }

                    if (peopleConfig == null)
                    {
                        Logger.LogError("错误！找不到雇员信息");
                        continue;
                    }

                    for (int j = 0; j < peopleConfig.skills.Count; j++)
                    {
                        int skillId = peopleConfig.skills[j];
                        int learnedLevel = slot.employee.skillLevel[j];
                        SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, learnedLevel);
                        if (skillConfig != null)
                        {
                            if (skillConfig.effectType == GameConfig.ManageSkillEffectType.customerFlow)
                            {
                                skillEffect4Add += skillConfig.effectParam1;
                            }
                        }
                    }
                }
            }
        }
        
        skillEffectCoef = Mathf.Max(0f, skillEffectCoef);

        float customerFlow = (basicFlow + reputationCoef + starCoef + skillEffect4Add) * skillEffectCoef;
        if(bConsiderSkill)
        {
            customerFlow += App.Game.World.currentWorldEffect.additionalCustomerFlow;
        }

        customerFlow = Mathf.Max(0f, customerFlow);
        customerFlow *= randomCoef;

        return customerFlow;
    }

    public float GetCustomerFlowRandomCoef(int shopId)
    {
        float sf = GetShopCustomerFlow(shopId, 1f, bConsiderSkill: false);
        float min = 0.8f;
        float max = 1.2f;
        int c = Mathf.FloorToInt(sf * (GameConfig.totalTimeForDailyMode + GetInstanceTimeFromStrength()));

        if (c < 10)
        {
            min = 0.9f;
            max = 1.5f;
        }
        else if (c > 35)
        {
            min = 0.9f;
            max = 1.0f;
        }
        else if (c > 25)
        {
            min = 0.9f;
            max = 1.1f;
        }
            
        return UnityEngine.Random.Range(min, max);
    }

    #endregion

    #region 服务器时间
    public DateTime serverDt;

    /// <summary>
    /// 每秒的时间计算
    /// </summary>
    public void UpdataPerSec(int Delta)
    {
        //没有状态机，无法运行。
        if (App.Game.GameStateMgr.ActiveState as LoginState != null ||
            App.Game.GameStateMgr.ActiveState as BootState != null)
        {
            return;
        }

        if (secToNxtClock > 0)
            secToNxtClock--;

        if (secToNxtClock == 0)
        {
            secToNxtClock--;
        }

        if (viewUser.bInCookTrain)
        {
            if (CheckCookTrainCompleted())
            {
                EndCookTrain();
            }
        }

        if (viewUser.bInSearchingNewEmployee)
        {
            if (CheckSearchNewEmployeeCompleted())
            {
                EndSearchNewEmployee();
            }
        }
        else if (viewUser.bInSearchingNewEmployeeWaitingResultTriggered)
        {
            if (CheckSearchNewEmployeeResultExpired())
            {
                SearchNewEmployeeResultExpire();
            }
        }


        RecoveryStemina();
    }

    public void UpdatePerMin(int minute)
    {
    }


    /// <summary>
    /// 获取制作某菜谱的烹饪器具
    /// </summary>
    /// <returns></returns>
    public List<int> GetEquipmentUsedForDish(DishConfig dc)
    {
        List<int> ret = new List<int>();
        foreach (var step in dc.steps)
        {
            int ingredientId = step.ingredientID;
            int equipmentId = step.equipmentID;
            if(ingredientId == 0 && equipmentId == 0)
            {
                continue;
            }

            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(ingredientId);

            //半成品
            if (ic != null && ic.kind == 4)
            {
                DishConfig semiDish = App.Game.GDHolder.GetSemiDishConfig(ingredientId);
                ret.AddRange(GetEquipmentUsedForDish(semiDish));
            }
            else
            {
                //equipment
                if(equipmentId == 0)
                {
                    continue;
                }
                if (!ret.Contains(equipmentId))
                {
                    ret.Add(equipmentId);
                }
            }
        }
        return ret;
    }

    public List<int> GetIngredientUsedForDish(DishConfig dc)
    {
        List<int> ret = new List<int>();
        foreach (var step in dc.steps)
        {
            int ingredientId = step.ingredientID;
            if(ingredientId == 0)
            {
                continue;
            }
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(ingredientId);
            //半成品
            if (ic.kind == 4)
            {
                DishConfig semiDish = App.Game.GDHolder.GetSemiDishConfig(ingredientId);
                ret.AddRange(GetIngredientUsedForDish(semiDish));
            }
            else
            {
                //ingredient
                if (!ret.Contains(ingredientId))
                {
                    ret.Add(ingredientId);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// 是否可以制作本菜谱
    /// </summary>
    public bool IsIngredientAndEquipmentReadyForDish(DishConfig dc, PBViewShop shop)
    {
        bool bRet = true;
        foreach (var step in dc.steps)
        {
            int ingredientId = step.ingredientID;
            int equipment = step.equipmentID;

            bool bIngredient = DataSysShop.ShopIngredientReady(ingredientId, shop);
            bool bEquipment = DataSysShop.ShopGotEquipment(equipment, shop);
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(ingredientId);
            if (!bIngredient)
            {
                if (ic == null)
                {
                    Logger.LogError("找不到原料 " + ingredientId);
                }
                else
                { 
                    //半成品
                    if (ic.kind == 4)
                    {
                        DishConfig semiDish = App.Game.GDHolder.GetSemiDishConfig(ingredientId);
                        if (semiDish == null)
                        {
                            Logger.LogError("半成品原料" + ingredientId + " 对应的菜品没有配置");
                        }
                        
                        //现在cafe有这个材料了，但是菜谱要做的话，要继续去找是不是菜做齐了
                        bIngredient = IsIngredientAndEquipmentReadyForDish(semiDish, shop);
                    }
                }
            }

            //对于非半成品材料，要求对应的柜子上有这个材料
            if (bIngredient && ic != null)
            {
                if (ic.kind == 1
                    || ic.kind == 2
                    || ic.kind == 3)
                {
                    PBViewShopIngedient shopIngredient = DataSysShop.GetShopIngredient(ingredientId, shop);
                    if(shopIngredient.slotID <= 0)
                    {
                        bIngredient = false;
                    }
                }
            }
            
            if (!bIngredient || !bEquipment)
            {
                bRet = false;
                break;
            }
        }
        return bRet;
    }

    public int GetDishBasePrice(DishConfig dc)
    {        
        int p = 0;

        PBViewShop shop = null;
        foreach (PBViewShop s in viewUser.myCompany.allShops)
        {
            if(s.type == dc.shopID)
            {
                shop = s;
                break;
            }
        }
        if(shop != null)
        {
            int ingredientPrice = dc.GetIngredientPriceForShop(shop);
            int equipmentPrice = dc.GetEquipmentPrice();
            ObjectLevelConfig olcLevel1 = App.Game.GDHolder.GetObjectLevelConfig(dc.id, 1);
            p = ingredientPrice * 2 + equipmentPrice + olcLevel1.basePrice;
        }
        else
        {
            p = dc.GetDishOriginalPrice();
        }

        return p;
    }

    public int GetDishIngredientCost(DishConfig dc)
    {
        int originalMaterialCost = 0;
        List<int> materialUsed = App.Game.GDHolder.GetDishIngredients(dc.id, false);

        foreach (int material in materialUsed)
        {
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(material);
            if (ic.kind == 1
                || ic.kind == 2
                || ic.kind == 3)
            {
                switch (material)
                {
                    case 32034:
                        continue;
                    case 32039:
                        continue;
                    default:
                        break;
                }
                ObjectLevelConfig olcLevel1 = App.Game.GDHolder.GetObjectLevelConfig(material, 1);
                originalMaterialCost += olcLevel1.basePrice;
            }
        }
        return originalMaterialCost;
    }

    public List<int> GetDishPlayerLearnedForShop(int shopId)
    {
        List<int> learnedList = new List<int>();
        foreach (DishLearned dl in viewUser.myRole.dishesLearned)
        {
            DishConfig dc = App.Game.GDHolder.GetDishConfig(dl.dishId);
            if (dc != null && !dc.bSemiProduct && dc.shopID == shopId)
            {
                if (!dl.bSealed)
                {
                    learnedList.Add(dl.dishId);
                }
            }
        }
        return learnedList;
    }

    public int GetRandomDishPlayerLearned()
    {
        List<int> allLearned = new List<int>();
        foreach (DishLearned dl in viewUser.myRole.dishesLearned)
        {
            DishConfig dc = App.Game.GDHolder.GetDishConfig(dl.dishId);
            if (dc.GetRandomIngredient() > 0)
            {
                allLearned.Add(dl.dishId);
            }
        }
        int rIndex = UnityEngine.Random.Range(0, allLearned.Count);
        return allLearned[rIndex];
    }

    /// <summary>
    /// 刷新该Cafe可制作的菜单（验证材料充足与否）{PBDish}
    /// </summary>
    /// <param name="shop">Shop.</param>
    public bool RefreshShopMenu(PBViewShop shop)
    {
        if (shop == null)
        {
            return false;
        }
        List<PBViewDish> theDishOnSaleToday = new List<PBViewDish>();

        List<int> playerLearned = GetDishPlayerLearnedForShop(shop.type);
        List<int> newList = new List<int>();
        foreach (int did in playerLearned)
        {
            DishConfig dc = App.Game.GDHolder.GetDishConfig(did);
            if (dc != null && dc.shopID == shop.type && !dc.bSemiProduct)
            {
                bool bReady = IsIngredientAndEquipmentReadyForDish(dc, shop);
                if (!bReady)
                {
                    Logger.Log("制作" + dc.name + "的条件不满足");
                    continue;
                }

                PBViewDish dish = new PBViewDish();
                dish.type = dc.id;
                dish.price = GetDishBasePrice(dc);

                //for 大食店 price + level
                dish.price += shop.stars;

                //for 做菜技术
                DishLearned dl = viewUser.GetDishLearnStatus(dc.id);
                if (dl != null)
                {
                    int levelForDishMake = GameConfig.GetDishProficencyLevel(dl.proficiency);
                    dish.price += levelForDishMake;

                    //For C3：做菜种类加许愿
                    levelForDishMake = GetDishLevelModifierByEmployee(dc.id);
                    dish.price += levelForDishMake;

                }

                dish.bNew = true;
                theDishOnSaleToday.Add(dish);
                newList.Add(dc.id);
            }
        }
        //copy flags first
        foreach (PBViewDish dish in shop.dishesOnMenu)
        {
            for (int i=0; i< theDishOnSaleToday.Count; i++)
            {
                var x = theDishOnSaleToday[i];
                if (x.type == dish.type)
                {
                    dish.bNew = false;
                    x.bNew = false;
                    break;
                }
            }
        }

        //detct new dish
        bool bNewDishAppeared = false;
        if(shop.dishesOnMenu.Count != theDishOnSaleToday.Count)
        {
            bNewDishAppeared = true;
        }

        if (!bNewDishAppeared)
        {
            List<int> playerLearned2 = new List<int>();
            foreach(var x in theDishOnSaleToday)
            {
                playerLearned2.Add(x.type);
            }
            foreach(var x in shop.dishesOnMenu)
            {
                if(!playerLearned2.Contains(x.type))
                {
                    bNewDishAppeared = true;
                    break;
                }
            }
        }

        shop.dishesOnMenu.Clear();
        shop.dishesOnMenu.AddRange(theDishOnSaleToday);

        //refresh sk not on menus:
        if(shop.dishesPossbileBySkillButNotOnMenu == null)
        {
            shop.dishesPossbileBySkillButNotOnMenu = new List<int>();
        }
        shop.dishesPossbileBySkillButNotOnMenu.Clear();
        foreach (int did in playerLearned)
        {
            if (!newList.Contains(did))
            {
                shop.dishesPossbileBySkillButNotOnMenu.Add(did);
            }
        }

        //refresh comletely not on menus
        if(shop.dishesNotOnMenu == null)
        {
            shop.dishesNotOnMenu = new List<int>();
        }
        shop.dishesNotOnMenu.Clear();
        List<DishConfig> theList = App.Game.GDHolder.GetDishesByShop(shop.type);
        foreach (DishConfig dc in theList)
        {
            int theDishId = dc.id;
            if (!newList.Contains(theDishId))
            {
                shop.dishesNotOnMenu.Add(theDishId);
            }
        }

        //log员工修改
        bool bManagerChangedMenu = false;
        foreach (PBViewDish dish in shop.dishesOnMenu)
        {
            if(dish.bNew == true)
            {
                bManagerChangedMenu = true;
                break;
            }
        }

        if (bManagerChangedMenu || bNewDishAppeared)
        {
            viewUser.bForceRegenerateInstance = true;

            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }

        shop.dishesOnMenu.Sort(PBViewDish.CompareWish);

        if(App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
        {
            ShopBrowserFrame.Instance.CheckNewDish();
        }

        bool toReturn = bManagerChangedMenu && bNewDishAppeared;

        if (bManagerChangedMenu && bNewDishAppeared)
        {
            UpdateDailyTaskStatus((int)GameConfig.DailyTaskType.newDishOnMenu, 1);
        }

        return toReturn;
    }

    #endregion

    #region temporary
    //得到一个掌厨没做出来的菜品
    public int GetRandomDishNotOnMenu(PBViewShop shop)
    { 
        int ret = 0;
        int theIndex = -1;
        //1. 体现SK的
        if (shop.dishesPossbileBySkillButNotOnMenu.Count > 0)
        {
            theIndex = UnityEngine.Random.Range(0, shop.dishesPossbileBySkillButNotOnMenu.Count);
            ret = shop.dishesPossbileBySkillButNotOnMenu[theIndex];
        }
        //2. 本来就不能做的
        else if (shop.dishesNotOnMenu.Count > 0)
        {
            theIndex = UnityEngine.Random.Range(0, shop.dishesNotOnMenu.Count);
            ret = shop.dishesNotOnMenu[theIndex];
        }
        //3. 全部菜品都会酿了。
        else
        {
            theIndex = UnityEngine.Random.Range(0, shop.dishesOnMenu.Count);
            ret = shop.dishesOnMenu[theIndex].type;
        }
        return ret;
    }


    //月末总结
    public void OnMonthPassed()
    {
        int totalRent = 0;

        //1. rent, debt
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            totalRent += shop.rent;
            totalRent += shop.thisMonthDebt;
            shop.thisMonthIncome = 0;
            shop.thisMonthDebt = 0;

            shop.pointsLastMonth = shop.pointsCurMonth;
            shop.pointsCurMonth = 0;

        }

        UpdateCafeStarsPerMonth();

        int totalSalary = GetCompanyTotalSalary();
        

        totalRent += totalSalary;
        
        TryUseMoney(totalRent);

        //刷新所有员工休假记录
        foreach (PBViewEmployee ve in viewUser.myCompany.allEmployees)
        {
            if(ve.bSuspend)
            {
                ve.suspendedMonthes += 1;
            }
        }

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);

    }

    /// <summary>
    /// 获得本Company员工总工资
    /// </summary>
    /// <returns></returns>
    public int GetCompanyTotalSalary()
    {
        int totalSalary = 0;
        foreach (PBViewEmployee ve in viewUser.myCompany.allEmployees)
        {
            if(ve.bSuspend && ve.suspendedMonthes >0)
            {
                //do nothing
            }
            else
            {
                totalSalary += ve.current_salary;
            }
        }
        return totalSalary;
    }
    #endregion

    #region 体力
    public bool IsAnyStemina()
    {
        return viewUser.stemina > 0;
    }
    public bool CostStemina(int cost = 1)
    {
        if (viewUser.stemina - cost < 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notEnoughtEnergy"));
            return false;
        }

        //恢复计时逻辑
        if (viewUser.stemina == GetMaxStemina())
        {
            DateTime now = App.TimeClock.Now;
            viewUser.steminaRecoveryStartTick = now.Ticks;
        }

        viewUser.stemina -= cost;
        RefreshResBar();
        return true;
    }

    public bool IsSteminaFull()
    {
        return viewUser.stemina >= GetMaxStemina();
    }

    public void RecoveryStemina()
    {
        if (IsSteminaFull())
        {
            if(App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
            {
                steminaRecoverString = App.StringResCtrl.GetMutiText("mf_p5_full");
            }

            return;
        }

        DateTime now = App.TimeClock.Now;
        
        DateTime t0 = new DateTime(viewUser.steminaRecoveryStartTick);
        TimeSpan ts1 = now.Subtract(t0);

        int totalMinutes = (int)ts1.TotalMinutes;
        int recovery = Mathf.FloorToInt((float)totalMinutes / 60 * viewUser.steminaRecoveryPerHour);
        if (recovery > 0)
        {
            IncreaseStemina(recovery, true);
            viewUser.steminaRecoveryStartTick = now.Ticks;

            RefreshResBar();
        }
        else
        {
            if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
            {
                int secLeft = Mathf.FloorToInt((60f / viewUser.steminaRecoveryPerHour - (float)ts1.TotalMinutes) * 60);

                TimeSpan ts = new TimeSpan(0, 0, secLeft);
                
                string mf_p5_recoveryTimeLeft = App.StringResCtrl.GetMutiText("mf_p5_recoveryTimeLeft");

                steminaRecoverString = string.Format(mf_p5_recoveryTimeLeft, ts.ToString(@"mm\:ss"));
            }

        }
    }

    private string steminaRecoverString;
    public string SteminaRecoverString
    {
        get
        {
            return steminaRecoverString;
        }
    }

    public void IncreaseStemina(int delta = 1, bool bLimitMax = true)
    {
        viewUser.stemina += delta;
        if (bLimitMax)
        {
            if(viewUser.stemina > GetMaxStemina())
            { 
                viewUser.stemina = GetMaxStemina();
            }
        }

        RefreshResBar();
    }
    #endregion

    #region 莲花指数
    /// <summary>
    /// 返回所有Cafe中最高的星级
    /// </summary>
    public int GetMaxCafeStar()
    {
        int rd = 0;
        foreach (PBViewShop cafe in viewUser.myCompany.allShops)
        {
            if (cafe.stars > rd)
            {
                rd = cafe.stars;
            }
        }
        return rd;
    }

    /// <summary>
    /// 返回所有Cafe几个月中最高的星级
    /// </summary>
    public int GetMaxCafeStarHistory()
    {
        int rd = 0;
        foreach (PBViewShop cafe in viewUser.myCompany.allShops)
        {
            foreach (int star in cafe.starHistory)
            {
                if (star > rd)
                {
                    rd = star;
                }
            }
        }
        return rd;
    }

    /// <summary>
    /// 是否拥有某种类型的Cafe
    /// </summary>
    public bool HasCertainCafe(int type)
    {
        bool bRet = false;
        foreach (PBViewShop cafe in viewUser.myCompany.allShops)
        {
            if (cafe.type == type)
            {
                bRet = true;
                break;
            }
        }
        return bRet;
    }

    /// <summary>
    /// 按类型获取Cafe
    /// </summary>
    public PBViewShop GetCafe(int type)
    {
        PBViewShop toReturn = null;
        foreach (PBViewShop cafe in viewUser.myCompany.allShops)
        {
            if (cafe.type == type)
            {
                toReturn = cafe;
                break;
            }
        }
        return toReturn;
    }
    #endregion

    #region 背包
    public void AddBagItem(Market.goodsItem item)
    {

        BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(item.type);
        if(bic == null)
        {
            UIUtil.ShowCommonDialog("错误！试图添加不存在的背包物品：" + item.type);
            return;
        }

        if(bic != null)
        {
            if(bic.IsRegoinalFood())
            {
                RecordNewFoodGot(item.type);
            }
        }

        viewUser.AddItemInBag(item.type, item.count);
    }
    
    public void AddBagItem(int type, int count)
    {
        BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(type);
        if (bic == null)
        {
            UIUtil.ShowCommonDialog("错误！试图添加不存在的背包物品：" + type);
            return;
        }

        if(bic != null)
        {
            if(bic.IsRegoinalFood())
            {
                RecordNewFoodGot(type);
            }
        }
        viewUser.AddItemInBag(type, count);
    }
    
    public void RemoveItemInBag(int itemId, int count = 1)
    {
        viewUser.RemoveItemInBag(itemId, count);
    }
    
    public bool HasBagItem(int itemId)
    {
        return viewUser.HasItemInBag(itemId);
    }
    #endregion

    #region 员工
    public bool IsPlayerEmployee(int id)
    {
        bool bRet = false;

        foreach (PBViewEmployee item in viewUser.myCompany.allEmployees)
        {
            if (id == item.characterId)
            {
                bRet = true;
            }
        }

        return bRet;
    }

    public PBViewEmployee GetEmployee(int characterId)
    {
        foreach (PBViewEmployee item in viewUser.myCompany.allEmployees)
        {
            if (characterId == item.characterId)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 雇佣时的工资
    /// </summary>
    public int CalcSalaryWhenEmploy(int id)
    {
        int theSalary = 300;
        Sandbox.Character c = App.Game.World.GetCharacterByID(id);
        if (c != null)
        {
            theSalary = 300 + (c.occupation_level - 1) * 200;
            foreach (int sk in c.manageSkills)
            {
                if (App.Game.GDHolder.GetSkillConfig(sk).bPositive)
                {
                    theSalary += 300;
                }
            }
        }
        return theSalary;
    }


    /// <summary>
    /// 1 厌恶工作中的状态 2：适应工作状态 3：喜欢工作状态
    /// </summary>
    public int GetEmployeeCondition(int id)
    {
        int retValue = 0;

        Sandbox.Character c = App.Game.World.GetCharacterByID(id);
        if (c != null)
        {
            int goodnessLevel = c.GetGoodnessLevel();
            if (goodnessLevel == 2)
            {
                retValue = 1;
            }
            else if (goodnessLevel < 2)
            {
                retValue = 2;
            }
            else
            {
                retValue = 3;
            }
        }
        return retValue;
    }
    #endregion

    #region Company
    public bool IsAnyEmployeeInBadMood()
    {
        bool bRet = false;
        foreach (PBViewEmployee ve in viewUser.myCompany.allEmployees)
        {
            if (ve.characterId > 0 && ve.GetMoodLevel() == 1)
            {
                bRet = true;
                break;
            }
        }
        return bRet;
    }

    public bool EmploySomeone(int id, int salary)
    {
        if (IsPlayerEmployee(id))
        {
            //already exist!
            return false;
        }

        PBViewEmployee ve = new PBViewEmployee();
        ve.characterId = id;
        ve.shopId = -1;
        ve.current_moral = 100;
        ve.current_salary = salary;
        ve.maxMood = GameConfig.defaultMaxMood;
        ve.curMood = ve.maxMood;

        PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(id);
        if (id == 0)
        {
            pc = viewUser.myRole;
        }
        else
        {
            //NPC，设置其名字
            ve.eName = pc.name;
        }

        if (pc.skills.Count > 0)
        {
            for (int i = 0; i < pc.skills.Count; i++)
            {
                ve.skillLevel.Add(1);
            }
        }

        Check2ShowNewAchievementNotification((int)GameConfig.AchievementType.recruit, 1);

        viewUser.myCompany.allEmployees.Add(ve);

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

        return true;
    }

    //全新员工，从体验员工列表中添加
    public bool EmployTemp(int id, int wage, int shopId)
    {
        bool retValue = false;
        if (CheckEnoughMoney(wage))
        {
            if (!IsPlayerEmployee(id))
            {
                // The worker is added only in the dataChanged callback, once the server has taken
                // the wage.
                dataChanged += () => OnUseMoneyDone4EmployTemp(id, wage, shopId);
                //扣钱
                TryUseMoney(wage);
                retValue = true;
            }
            else
            {
                //already exist
                retValue = false;
            }
        }
        else
        {
            retValue = false;
        }

        return retValue;
    }

    private void OnUseMoneyDone4EmployTemp(int id, int wage, int shopId)
    {
        PBViewEmployee ve = new PBViewEmployee();
        ve.characterId = id;
        ve.shopId = shopId;
        ve.current_moral = 100;
        ve.current_salary = 0;
        ve.wage = wage;
        ve.temp = true;
        ve.workingLimit = GameConfig.tempLaborWorkingDays;

        Check2ShowNewAchievementNotification((int)GameConfig.AchievementType.recruit, 1);

        viewUser.myCompany.allEmployees.Add(ve);
    }

    private void RemoveEmployeeFromShop(int shopId, int characterId)
    {
        PBViewShop shop = GetShop(shopId);
        if(shop != null)
        {
            for (int i = 0; i < shop.employeeSlots.Count; i++)
            {
                PBShopEmployeeSlot curSlot = shop.employeeSlots[i];
                if(curSlot.employee != null && curSlot.employee.characterId == characterId)
                {
                    curSlot.employee.shopId = -1;
                    curSlot.employee = null;
                    break;
                }
            }
        }
    }

    public bool FireSomeOne(int id)
    {
        //locate to the target one
        PBViewEmployee ve = null;
        foreach (PBViewEmployee item in viewUser.myCompany.allEmployees)
        {
            if (id == item.characterId)
            {
                ve = item;
                break;
            }
        }

        if(ve == null)
        {
            return false;
        }

        RemoveEmployeeFromShop(ve.shopId, ve.characterId);
        viewUser.myCompany.allEmployees.Remove(ve);

        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        bs.RefreshShopView();
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

        return true;
    }

    public void SuspendEmployee(PBViewEmployee ve)
    {
        RemoveEmployeeFromShop(ve.shopId, ve.characterId);

        ve.bSuspend = true;
        ve.suspendedMonthes = 0;

        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        bs.RefreshShopView();

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public void RecoverEmployee(PBViewEmployee ve)
    {
        ve.bSuspend = false;

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public void EmployeeResign(int characterId)
    {
        List<PBViewEmployee> toRemove = new List<PBViewEmployee>();
        foreach (PBViewEmployee item in viewUser.myCompany.allEmployees)
        {
            if (characterId == item.characterId)
            {
                if (item.shopId >= 0)
                {
                    if (GetShop(item.shopId) != null)
                    {
                        RemoveEmployeeFromShop(item.shopId, item.characterId);
                    }
                }

                toRemove.Add(item);
            }
        }

        foreach (PBViewEmployee r in toRemove)
        {
            viewUser.myCompany.allEmployees.Remove(r);
            App.Game.World.RemoveTempCharacter(r.characterId);
        }
    }

    public bool AssignEmployee2Shop(int characterId, int shopId, int idx)
    {
        PBViewEmployee allocatedEmployee = GetEmployee(characterId);
        if (allocatedEmployee.shopId == shopId)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyWorkHere"));
            return false;
        }
        if (allocatedEmployee.shopId >= 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyWorkOtherCafe"));
            return false;
        }

        PBViewShop shop = GetShop(shopId);
        if (idx > 0 && idx <= 3)
        {
            shop.employeeSlots[idx - 1].employee = allocatedEmployee;
        }
        else
        {
            UIUtil.ShowToast("无效的员工栏位");
            return false;
        }

        allocatedEmployee.shopId = shopId;

        //员工加入，该餐厅的菜单改变。。
        RefreshShopMenu(shop);
        viewUser.bForceRegenerateInstance = true;

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

        return true;
    }

    public void DismissEmployeeFromShop(int characterId, int shopId, int idx)
    {
        if (IsPlayerEmployee(characterId))
        {
            PBViewEmployee allocatedEmployee = GetEmployee(characterId);
            GetShop(shopId).employeeSlots[idx - 1].employee = null;
            allocatedEmployee.shopId = -1;

            viewUser.bForceRegenerateInstance = true;
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }

    public void CloseShop(PBViewShop shop)
    {
        //1. 解雇该餐厅的工人
        foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
        {
            if (slot.employee != null)
            {
                DismissEmployeeFromShop(slot.employee.characterId, shop.id, slot.slotID);
            }
        }

        //2. making space avaiable in city
        CityBuilding building = App.Game.World.GetBuilding(shop.cityID, shop.blockID, shop.buildingID);
        if (building != null)
        {
            building.bPlayerShop = false;
            building.bIdleForPlayerUse = true;
            building.name = "空闲";
        }

        //4 close payment
        int totalRentForToday = shop.rent;
        int totalDebtForToday = shop.thisMonthDebt;
        int totalCost = totalRentForToday + totalDebtForToday;
        TryUseMoney(totalCost);

        //remember to set the current idx=0, and refresh the BuildState

        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        if (bs.currentShop == shop)
        {
            //switch to the first available shop
            PBViewShop firstShop = (viewUser.myCompany.allShops[0] == shop && viewUser.myCompany.allShops.Count > 1)
                ? viewUser.myCompany.allShops[1]
                : viewUser.myCompany.allShops[0];
            viewUser.myCompany.currentShopIdx = 0;
            bs.currentShop = firstShop;
            firstShop.bPlayerOperatingNow = true;
        }

        //last remove the shop itself
        viewUser.myCompany.allShops.Remove(shop);
    }
    #endregion

    /*
     * 刷新状态栏的资源信息
     * 
     */
    private void RefreshResBar()
    {
        if (App.Game.GameStateMgr.ActiveState.ID == GameStateID.Build)
        {
            GameObject uiRoot = GameObject.Find("UI Root");
            if(uiRoot != null)
            {
                ResBar[] resBars = uiRoot.GetComponentsInChildren<ResBar>(true);
                foreach (ResBar bar in resBars)
                {
                    bar.Refresh();
                }
            }
        }
    }

    #region BASIC Game Logic

    /// <summary>
    /// 工作员工做菜时间
    /// </summary>
    public float GetInstanceTimeRatio()
    {
        float playerExtraCookRatio = 1f + ((float)viewUser.myRole.strength - 24.5f) / (49);
        return playerExtraCookRatio;
    }
    public int GetInstanceTimeFromStrength()
    {
        //***for customerFlow, use strength
        return viewUser.myRole.strength * 2;
    }

    public int GetExtraReputationFromCharm()
    {
        return (viewUser.myRole.charm - 20);
    }

    /// <summary>
    /// 经营店铺对象写成函数，减少重复代码
    /// </summary>
    /// <returns>The shop.</returns>
    /// <param name="id">The shop id.</param>
    public PBViewShop GetShop(int id)
    {
        PBViewShop toReturn = null;
        foreach (PBViewShop sh in viewUser.myCompany.allShops)
        {
            if (sh.id == id)
            {
                toReturn = sh;
                break;
            }
        }
        return toReturn;
    }

    public PBViewShop GetShopByBlock(int id)
    {
        PBViewShop toReturn = null;
        foreach (PBViewShop sh in viewUser.myCompany.allShops)
        {
            if (sh.blockID == id)
            {
                toReturn = sh;
                break;
            }
        }
        return toReturn;
    }

    public PBViewShop GetShopByType(int type)
    {
        PBViewShop toReturn = null;
        foreach (PBViewShop sh in viewUser.myCompany.allShops)
        {
            if (sh.type == type)
            {
                toReturn = sh;
                break;
            }
        }
        return toReturn;
    }

    /// <summary>
    /// for c3: 经营点菜品产量。
    /// </summary>
    /// <returns>The dish level modifier by employee.</returns>
    /// <param name="dishId">Dish identifier.</param>
    public int GetDishLevelModifierByEmployee(int dishId)
    {
        int levelForDishMake = 0;
        DishConfig dc = App.Game.GDHolder.GetDishConfig(dishId);
        PBViewShop sh = GetShopByType(dc.shopID);
        if (sh == null)
        {
            return 0;
        }
        foreach (PBShopEmployeeSlot slot in sh.employeeSlots)
        {
            if (slot.employee != null 
                && slot.employee.CanWork() 
                )
            {
                PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                if (slot.employee.characterId == 0)
                {
                    peopleConfig = viewUser.myRole;
                }

                if (peopleConfig == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                for (int j = 0; j < peopleConfig.skills.Count; j++)
                {
                    int skillId = peopleConfig.skills[j];
                    int learnedLevel = slot.employee.skillLevel[j];
                    SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, learnedLevel);
                    if (skillConfig != null
                        && skillConfig.effectType == GameConfig.ManageSkillEffectType.DishCategoryExpertise
                        && skillConfig.effectParam1 == dc.category)
                    {
                        levelForDishMake = (int)skillConfig.effectParam2;
                        break;
                    }
                }
            }
        }
        return levelForDishMake;
    }

    public int GetPlayerCafeLevelForGuide()
    {
        int v = 0;
        foreach (PBViewShop sh in viewUser.myCompany.allShops)
        {
            v += sh.level;
        }
        return v;
    }

    #endregion

    #region skill
    public bool IsSkillLearned(int id)
    {
        return false;
    }

    public void OnSkillLearned(int id)
    {
        //update food menu
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            RefreshShopMenu(shop);
        }

        List<int> dishes = App.Game.GDHolder.GetSkillConfig(id).dishes;

        //以后如果出现新SK只能做1个菜，其他2个要授权的，可以在这里进行修改，只抽取showNotification=1的菜
        foreach (int i in dishes)
        {
            UnlockConfig u2 = new UnlockConfig();
            DishConfig dc1 = App.Game.GDHolder.GetDishConfig(i);

            u2.type = (int)UnlockType.dish;
            u2.name = dc1.Name;
            u2.functionId = i;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(u2);
        }

        UnlockNotificationFrame.Instance.bPendingReturn = false;

        App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);
    }

    public void OnDishLearned(int id, bool bShowNotification=true)
    {
        //update food menu
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            RefreshShopMenu(shop);
        }

        if (bShowNotification)
        {
            UnlockConfig u2 = new UnlockConfig();
            DishConfig dc1 = App.Game.GDHolder.GetDishConfig(id);

            u2.type = (int)UnlockType.dish;
            u2.name = dc1.Name;
            u2.functionId = id;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(u2);

            UnlockNotificationFrame.Instance.bPendingReturn = false;

            App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);
        }

        UpdateDailyTaskStatus((int)GameConfig.DailyTaskType.newDishLearned, 1);
    }

    public void OnDishLearned(List<int> ids, bool bShowNotification = true)
    {
        //update food menu
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            RefreshShopMenu(shop);
        }

        if (bShowNotification)
        {
            foreach (int id in ids)
            {
                UnlockConfig u2 = new UnlockConfig();
                DishConfig dc1 = App.Game.GDHolder.GetDishConfig(id);

                u2.type = (int)UnlockType.dish;
                u2.name = dc1.Name;
                u2.functionId = id;
                UnlockNotificationFrame.Instance.unlockFunctions.Add(u2);
            }

            UnlockNotificationFrame.Instance.bPendingReturn = false;

            App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);
        }

        UpdateDailyTaskStatus((int)GameConfig.DailyTaskType.newDishLearned, ids.Count);
    }

    #endregion

    #region notification

    public void OnGetNewItem(int id, int count=1)
    {
        UnlockConfig u2 = new UnlockConfig();

        u2.type = (int)UnlockType.item;
        BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(id);
        if (bic != null)
        {
            u2.name = bic.Name;
        }
        u2.functionId = id;
        u2.level = count;
        UnlockNotificationFrame.Instance.unlockFunctions.Add(u2);

        UnlockNotificationFrame.Instance.bPendingReturn = false;

        App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);
    }

    #endregion

    #region 会员卡技术之类的用钱之外的魔将
    public void IncreaseDishProficency(int dishId, int delta = 1, bool bRefreshPrice = false)
    {
        int old = 0;
        foreach (DishLearned id in viewUser.myRole.dishesLearned)
        {
            int level = GameConfig.GetDishProficencyLevel(id.proficiency);
            if (level > old)
            {
                old = level;
            }
        }


        int before = 0;
        int after = 0;
        foreach (DishLearned dl in viewUser.myRole.dishesLearned)
        {
            if (dl.dishId == dishId)
            {
                before = GameConfig.GetDishProficencyLevel(dl.proficiency);

                if (dl.proficiency >= GameConfig.dishProficencyThreshold[4])
                {
                    break;
                }
                dl.proficiency += delta;

                after = GameConfig.GetDishProficencyLevel(dl.proficiency);

                break;
            }
        }


        int newLevel = 0;
        foreach (DishLearned id in viewUser.myRole.dishesLearned)
        {
            int level = GameConfig.GetDishProficencyLevel(id.proficiency);
            if (level > newLevel)
            {
                newLevel = level;
            }
        }
        if (newLevel > old)
        {
            Check2ShowNewAchievementNotification((int)GameConfig.AchievementType.maxProficencyLevel, 1);
        }


        if (bRefreshPrice)
        {
            foreach (PBViewShop shop in viewUser.myCompany.allShops)
            {
                RefreshShopMenu(shop);
            }
        }

        if(after > before)
        {
            UpdateDailyTaskStatus((int)GameConfig.DailyTaskType.dishProficencyLevelUp, 1);
        }
    }
    #endregion

    #region money

    public void MakeMoney(int delta)
    {
        viewUser.myCompany.cash += delta;
        RefreshResBar();

        //约定，一切写死的regular savepoint都不放这儿了。
    }

    public bool CheckEnoughMoney(int cost)
    {
        bool bRet = true;
        return bRet;
    }

    private void OnConfirmMana2CoinForBuyItem()
    {
        TryMana2Money(notEnoughCoin_mana, notEnoughCoin_coin);
    }

    public void CostMoney(int cost)
    {
        viewUser.myCompany.cash -= cost;
        RefreshResBar();

        //约定，一切写死的regular savepoint都不放这儿了。
    }

    //货币使用修改
    public void SetMoneyDelta(int delta)
    {
        viewUser.moneyDelta2Confirm = delta;
    }
    public void TryAddMoney(int delta , int wayId)
    {
        SetMoneyDelta(delta);
        HttpSender.AddMoney(delta, wayId);
    }
    public void TryUseMoney(int delta)
    {
        SetMoneyDelta(-1*delta);
        HttpSender.AddMoney(delta, 213);
    }
    public void OnChangeMoneyDone(int totalMoney)
    {
        int beforeMoney = (int)viewUser.myCompany.cash;
        int delta = viewUser.moneyDelta2Confirm;

        viewUser.myCompany.cash = totalMoney;

        RefreshResBar();

        if (App.Game.GameStateMgr.ActiveState.ID == GameStateID.Build)
        {
            if (viewUser.moneyDelta2Confirm > 0)
            {
                UIUtil.PlayPendingRewardVfx();
            }
        }

        DoAndClearAllDataChangeEvent();
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }
    public void TryUseMoneyAndDiamond(int deltaMoney,int deltaDiamond)
    {
        SetMoneyDelta(-1 * deltaMoney);
        SetManaDelta(-1 * deltaDiamond);
        HttpSender.UseMoneyAndDiamond(deltaMoney, deltaDiamond);
    }
    public void OnChangeMoneyAndDiamondDone(int totalMoney,int totalDiamond)
    {
        int beforeMoney = (int)viewUser.myCompany.cash;
        int deltaMoney = viewUser.moneyDelta2Confirm;

        int beforeDiamond = viewUser.mana;
        int deltaDiamond = viewUser.manaDelta2Confirm;


        viewUser.mana = totalDiamond;//钻石
        viewUser.myCompany.cash = totalMoney;//金币


        RefreshResBar();

        
        DoAndClearAllDataChangeEvent();

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public void TryMana2Money(int diamond, int money)
    {
        SetManaDelta(-1 * diamond);
        SetMoneyDelta(money);
        HttpSender.Diamond2Money(diamond);
    }
    public void OnExchangeMoneyDone(int totalDiamond,int totalMoney)
    {
        viewUser.myCompany.cash = totalMoney;
        viewUser.mana = totalDiamond;
        RefreshResBar();
        if (viewUser.moneyDelta2Confirm > 0)
        {
            UIUtil.PlayPendingRewardVfx();

        }
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }


    #endregion

    #region mana

    public void MakeMana(int delta)
    {
        viewUser.mana += delta;
        RefreshResBar();

        /*
         The save for user and world should be implemented in the frame coll-backs. shouldn't be here. 
         */
        
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public void SetManaDelta(int delta)
    {
        viewUser.manaDelta2Confirm = delta;
    }
    public void TryAddMana(int delta ,int wayId)
    {
        SetManaDelta(delta);
        HttpSender.AddDiamond(delta, wayId);
    }


    public void TryUseMana(int delta)
    {
        SetManaDelta(-1*delta);
        HttpSender.AddDiamond(delta, 213);
    }

    public void OnChangeManaDone(int totalMana)
    {
        int before = viewUser.mana;
        int delta = viewUser.manaDelta2Confirm;

        viewUser.mana = totalMana;
        
        RefreshResBar();

        if (App.Game.GameStateMgr.ActiveState.ID == GameStateID.Build)
        {
            if (viewUser.manaDelta2Confirm > 0)
            {
                UIUtil.PlayPendingRewardVfx();
            }
        }


        DoAndClearAllDataChangeEvent();

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }
    public delegate void OnDataChangeServerBack();
    public event OnDataChangeServerBack dataChanged;

    public void DoAndClearAllDataChangeEvent()
    {
        if (dataChanged != null)
        {
            dataChanged();

            Delegate[] delegates = dataChanged.GetInvocationList();

            foreach (Delegate del in delegates)
            {
                System.Object obj = del.GetType().GetProperty("Method").GetValue(del, null);
                System.Console.WriteLine((string)obj.GetType().GetProperty("Name").GetValue(obj, null));

                dataChanged -= del as OnDataChangeServerBack;
            }
        }
    }
    public void ClearAllDataChangeEvent()
    {
        if (dataChanged != null)
        {
            Delegate[] delegates = dataChanged.GetInvocationList();

            foreach (Delegate del in delegates)
            {
                System.Object obj = del.GetType().GetProperty("Method").GetValue(del, null);
                System.Console.WriteLine((string)obj.GetType().GetProperty("Name").GetValue(obj, null));

                dataChanged -= del as OnDataChangeServerBack;
            }
        }
    }

    public bool CheckEnoughMana(int cost)
    {
        return true;
    }

    public void CostMana(int cost)
    {
        viewUser.mana -= cost;
        RefreshResBar();

        //约定，一切写死的regular savepoint都不放这儿了。
    }
    #endregion

    #region CafeSetting

    public void ChangeReputation(PBViewShop shop, int delta)
    {
        int historicalHighestReputation = 0;
        foreach (PBViewShop sp in viewUser.myCompany.allShops)
        {
            if (sp.reputation > historicalHighestReputation)
            {
                historicalHighestReputation = sp.reputation;
            }
        }
        if (shop.reputation + delta > historicalHighestReputation)
        {
            Check2ShowNewAchievementNotification((int)GameConfig.AchievementType.maxReputation, delta);
        }




        shop.reputation += delta;
        Logger.Log("增加口碑"+delta);
        if (shop.reputation < 0)
        {
            shop.reputation = 0;
        }
        int maxReputation = App.Game.GDHolder.GetShopMaxReputation(shop.type);
        if (shop.reputation > maxReputation)
        {
            shop.reputation = maxReputation;
        }

        if (App.Game.GameStateMgr.IsBattleState())
        {
            BattleState.Instance.MyStatics.OnReputationChange(delta);
        }
    }

    public bool BuyNewEquipment(int equipId, PBViewShop shop)
    {
        ObjectLevelConfig olc = App.Game.GDHolder.GetObjectLevelConfig(equipId, 1);
        if (olc == null)
        {
            Logger.LogError("无法找到物品配置 " + equipId);
            return false;
        }
        if (shop.level < olc.shopLevel)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_needCafeLevel"), olc.shopLevel));
            return false;
        }
        if (!CheckEnoughMoney(olc.upgradeCost))
        {
            return false;
        }
        // The equipment is added only in the dataChanged callback, once the server has taken the
        // money; a caller refreshes its view in a callback of its own, added after this one.
        dataChanged += () => OnUseMoneyDone4BuyNewEquipment(equipId, shop);
        TryUseMoney(olc.upgradeCost);
        return true;
    }

    private void OnUseMoneyDone4BuyNewEquipment(int equipId, PBViewShop shop)
    {
        PBViewShopEquipment shopEquip = new PBViewShopEquipment();
        shopEquip.type = equipId;
        shopEquip.level = 1;
        shop.equipments.Add(shopEquip);

        UpdateDailyTaskStatus((int)GameConfig.DailyTaskType.upgradeEquipment, 1);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyDone"));
    }
    /// <summary>
    /// 这个方法与升级菜单脱钩，因为升级菜单有动画，不方便抽取出来写，不写进datasys.cs了。
    /// 在目前的建筑模式，雇员面板打开买设备的情况下，等到升级菜单关闭回调保存；若玩家切换了店铺，则会出现设备升级在了老店铺其他设备上的情况。
    /// 修复原理：改写参数。影响面：ChefStatePromote（这个方法需要反向修正）
    /// </summary>
    /// <returns><c>true</c>, if the equipment can be upgraded, <c>false</c> otherwise.</returns>
    /// <param name="equipId">设备类型.</param>
    /// <param name="nextLv">判定升级条件.</param>
    public bool CanUpgradeEquipment(int equipId, int nextLv, PBViewShop shop)
    {
        ObjectLevelConfig olc = App.Game.GDHolder.GetObjectLevelConfig(equipId, nextLv);
        if (olc == null)
        {
            Logger.LogError("无法找到物品配置 " + equipId);
            return false;
        }
        if (shop.level < olc.shopLevel)
        {
            return false;
        }
        if (viewUser.myCompany.cash < olc.upgradeCost)
        {
            return false;
        }
        return true;
    }

    public bool UpgradeEquipment(int equipId, int nextLv, PBViewShop shop)
    {
        ObjectLevelConfig olc = App.Game.GDHolder.GetObjectLevelConfig(equipId, nextLv);
        if (olc == null)
        {
            Logger.LogError("无法找到物品配置 " + equipId);
            return false;
        }


        if (shop.level < olc.shopLevel)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_needCafeLevel"), olc.shopLevel));
            return false;
        }

        if(!CheckEnoughMoney(olc.upgradeCost))
        {
            return false;
        }
        // The level is raised only in the dataChanged callback, once the server has taken the
        // money; a caller refreshes its view in a callback of its own, added after this one.
        dataChanged += () => OnUseMoneyDone4UpgradeEquipment(equipId, olc, shop);
        TryUseMoney(olc.upgradeCost);
        return true;
    }

    private void OnUseMoneyDone4UpgradeEquipment(int equipId, ObjectLevelConfig olc, PBViewShop shop)
    {
        if (equipId == GameConfig.storageObjectId)
        {
            shop.storageLv += 1;
            shop.storageGridsCount = olc.objectCount;
            shop.storageCapacity = olc.basePrice;
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_upgrageDone"));

        }
        else
        {
            foreach (PBViewShopEquipment pve in shop.equipments)
            {
                if (pve.type == equipId)
                {
                    pve.level += 1;

                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_upgrageDone"));

                    if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.World.Year == 1 && App.Game.World.Month == 1)
                    {
                        App.Game.NewbieGuideMgr.NextStep();
                    }
                    break;
                }
            }
        }

        UpdateDailyTaskStatus((int)GameConfig.DailyTaskType.upgradeEquipment, 1);
    }

    public void BuyItems(PBViewShop shop, List<Market.goodsItem> items, bool bIngredient = true, bool removeInMarket = true)
    {

        if (removeInMarket)
        {
            foreach (Market.goodsItem item in items)
            {
                foreach (Market.goodsItem goods in (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame) ? MarketFrame.Instance.Goods2Sell : MainUIFrame.Instance.Goods2Sell))
                {
                    if (goods.category == item.category
                        && goods.type == item.type
                        && goods.level == item.level)
                    {
                        goods.count -= item.count;
                    }
                }
            }
        }

        if (bIngredient)
        {
            foreach (Market.goodsItem item in items)
            {
                bool bExist = false;
                for (int k = 0; k < shop.ingredients.Count; k++)
                {
                    PBViewShopIngedient pve = shop.ingredients[k];
                    if (pve.type == item.type && pve.level == item.level)
                    {
                        bExist = true;

                        pve.count += (byte)item.count;

                        //统计功能
                        viewUser.RecordIngredientBought(pve.type, item.count);
                    }
                }

                if (!bExist)
                {
                    PBViewShopIngedient pve = new PBViewShopIngedient();
                    pve.type = item.type;
                    pve.level = (byte)item.level;
                    pve.count = (byte)item.count;
                    shop.ingredients.Add(pve);

                    //统计功能
                    viewUser.RecordIngredientBought(pve.type, item.count);
                }
            }
        }
        else
        {
            foreach (Market.goodsItem item in items)
            {
                AddBagItem(item);
            }
        }
    }

    public bool IsOneStorageLeft(PBViewShop shop)
    {
        int remain = 0;
        for (int i = 0; i < shop.ingredients.Count; i++)
        {
            var ing = shop.ingredients[i];
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig((ing.type));
            if (ic.kind > 0 && ing.count > 0)
            {
                remain++;
            }
        }
        return remain == 1;
    }

    public void DiscardStorageItem(PBViewShop shop, int ingredient2Discard)
    {
        int toRemove = -1;
        for (int k = 0; k < shop.ingredients.Count; k++)
        {
            PBViewShopIngedient pve = shop.ingredients[k];
            if (pve.type == ingredient2Discard)
            {
                toRemove = k;
            }
        }

        if (toRemove >= 0)
        {
            shop.ingredients.RemoveAt(toRemove);
        }

        RefreshShopMenu(shop);
    }

    public void UpdateCafeStarsPerMonth()
    {
        int historicalHighestCafeStar = 0;
        int currentCafeStar = 0;

        foreach (PBViewShop cafe in viewUser.myCompany.allShops)
        {
            foreach (int star in cafe.starHistory)
            {
                if (star > historicalHighestCafeStar)
                {
                    historicalHighestCafeStar = star;
                }
            }

            DecideCafeStar(cafe);
            RefreshShopMenu(cafe);

            foreach (int star in cafe.starHistory)
            {
                if (star > historicalHighestCafeStar)
                {
                    currentCafeStar = star;
                }
            }
            if (currentCafeStar > historicalHighestCafeStar)
            {
                viewUser.bNewHighestCafeStar = true;
            }

            cafe.bPlayerOperatedCurMonth = cafe.bPlayerOperatingNow;
        }
        
        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    private void DecideCafeStar(PBViewShop cafe)
    {
        int currentStar = cafe.stars;
        int nextStar = currentStar;
        int threshold1 = GameConfig.shopStarThreshold1;
        int threshold2 = GameConfig.shopStarThreshold2;
        int threshold3 = GameConfig.shopStarThreshold3;
        if (currentStar == 0)
        {
            if (cafe.pointsLastMonth >= threshold1)
            {
                nextStar += 1;
            }
        }
        else if (currentStar == 1)
        {
            if (cafe.pointsLastMonth >= threshold2)
            {
                nextStar += 1;
            }
            else if (cafe.pointsLastMonth < threshold1)
            {
                nextStar -= 1;
            }
        }
        else if (currentStar == 2)
        {
            if (cafe.pointsLastMonth >= threshold3)
            {
                nextStar += 1;
            }
            else if (cafe.pointsLastMonth < threshold2)
            {
                nextStar -= 1;
            }
        }
        else if (currentStar == 3)
        {
            if (cafe.pointsLastMonth >= threshold3)
            {
                nextStar += 1;
            }
            else
            {
                nextStar -= 1;
            }
        }
        else if (currentStar == 4)
        {
            if (cafe.pointsLastMonth >= threshold3)
            {
                nextStar += 1;
            }
            else
            {
                nextStar -= 1;
            }
        }
        else if (currentStar == 5)
        {
            if (cafe.pointsLastMonth < threshold3)
            {
                nextStar -= 1;
            }
        }


        if (cafe.bPlayerOperatedCurMonth
            || cafe.bPlayerOperatingNow
            )
        {
            cafe.starHistory.Add(currentStar);
            cafe.stars = nextStar;
        }
        else
        {
            cafe.stars = currentStar;
            cafe.starHistory.Add(currentStar);
        }

    }

    public int StarNeeded2Up(PBViewShop cafe)
    {
        int currentStar = cafe.stars;
        int curPointsThisMonth = cafe.pointsCurMonth;
        int threshold1 = GameConfig.shopStarThreshold1;
        int threshold2 = GameConfig.shopStarThreshold2;
        int threshold3 = GameConfig.shopStarThreshold3;
        int toRet = 0;
        if (currentStar == 0)
        {
            if (curPointsThisMonth < threshold1)
            {
                toRet = threshold1 - curPointsThisMonth;
            }
        }
        else if (currentStar == 1)
        {
            if (curPointsThisMonth < threshold2)
            {
                toRet = threshold2 - curPointsThisMonth;
            }
        }
        else if (currentStar == 2)
        {
            if (curPointsThisMonth < threshold3)
            {
                toRet = threshold3 - curPointsThisMonth;
            }
        }
        else if (currentStar == 3)
        {
            if (curPointsThisMonth < threshold3)
            {
                toRet = threshold3 - curPointsThisMonth;
            }
        }
        else if (currentStar == 4)
        {
            if (curPointsThisMonth < threshold3)
            {
                toRet = threshold3 - curPointsThisMonth;
            }
        }
        else if (currentStar == 5)
        {
            if (curPointsThisMonth < threshold3)
            {
                toRet = threshold3 - curPointsThisMonth;
            }
        }

        return toRet;
    }

    #endregion

    #region 对战

    public bool CheckChallengeTicket(int cost = 1)
    {
        if (viewUser.challengeTickets < cost)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notEnoughTicket"));

            return false;
        }
        return true;
    }
    public void CostChallengeTicket(int cost = 1)
    {
        viewUser.challengeTickets -= cost;
    }

    public bool CheckTigerMachineTicket(int cost = 1)
    {
        if (viewUser.tigerMachineTickets < cost)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notEnoughTicket"));

            return false;
        }
        return true;
    }

    public void CostTigerMachineTicket(int cost = 1)
    {
        viewUser.tigerMachineTickets -= cost;
    }
    #endregion

    #region 菜品类型
    /// <summary>
    /// 是否已经探索了该菜
    /// </summary>
    public bool IsDishLearned(int type)
    {
        return viewUser.IsDishLearned(type);
    }

    /// <summary>
    /// 获得新获得的点菜类型
    /// </summary>
    /// <param name="category">指定分类，-1为所有分类</param>
    public List<int> GetNewlyLearnedDishes(int category = -1)
    {
        List<int> toRet = new List<int>();
        foreach (DishLearned id in viewUser.myRole.dishesLearned)
        {
            if (id.bNew)
            {
                if (category < 0)
                {
                    toRet.Add(id.dishId);
                }
                else
                {
                    DishConfig dc = App.Game.GDHolder.GetDishConfig(id.dishId);
                    if (dc != null && dc.category == category)
                    {
                        toRet.Add(id.dishId);
                    }
                }
            }
        }
        return toRet;
    }
    /// <summary>
    /// 将新获得的菜品标记为已查看
    /// </summary>
    /// <param name="category">指定分类，-1为所有分类</param>
    public void MarkNewlyLearnedDishes(int category = -1)
    {
        foreach (DishLearned id in viewUser.myRole.dishesLearned)
        {
            if (id.bNew)
            {
                if (category < 0)
                {
                    id.bNew = false;
                }
                else
                {
                    DishConfig dc = App.Game.GDHolder.GetDishConfig(id.dishId);
                    if (dc != null && dc.category == category)
                    {
                        id.bNew = false;
                    }
                }
            }
        }
    }

    #endregion

    #region mission14相关的吃菜数量
    public bool CanStudyDishBook(int dishBookId)
    {
        BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(dishBookId);
        DishConfig dc = App.Game.GDHolder.GetDishConfig(bic.effectParam1);
        int totalCookScore = GetTotalCookScore();
        int catScore = GetCategoryCookScore(dc.category);
        bool bRet = true;
        if (bic.effectParam3 == 0)
        {
            if (totalCookScore < bic.effectParam2)
            {
                bRet = false;
            }
        }
        else
        {
            if (totalCookScore < bic.effectParam2)
            {
                bRet = false;
            }
            if (catScore < bic.effectParam3)
            {
                bRet = false;
            }
        }
        return bRet;
    }

    public string GetDishBookRequirementDishNames(BagItemConfig bookCfg)
    {
        string dishNames = "";
        DishConfig dcBook = App.Game.GDHolder.GetDishConfig(bookCfg.effectParam1);
        int totalScore = GetTotalCookScore();
        int catScore = GetCategoryCookScore(dcBook.category);
        if (bookCfg.effectParam3 > 0 && catScore < bookCfg.effectParam3)
        {
            List<BagItemConfig> bookCfgByCat = App.Game.GDHolder.GetAllDishBookConfig(dcBook.category);
            //拼接菜名
            for (int i = 0; i < bookCfgByCat.Count; i++)
            {
                BagItemConfig bic = bookCfgByCat[i];
                if (bic.effectParam3 <= catScore)
                {
                    DishConfig dcCur = App.Game.GDHolder.GetDishConfig(bic.effectParam1);
                    dishNames += dcCur.Name;
                    if (i < bookCfgByCat.Count - 1)
                    {
                        dishNames += "、";
                    }
                }
            }
        }
        return dishNames;

    }

    #endregion

    #region 功能开放表

    public void UnlockAllFunctionalities()
    {
        viewUser.bCafe = true;
        viewUser.bCity = true;

        viewUser.bCellPhone = true;
        viewUser.bPedia = true;

        viewUser.bOperation = true;

        viewUser.bCustomerBehavior = true;
        viewUser.bTakeoutOrder = true;
        viewUser.bWorldEvent = true;
        viewUser.bGoalReward = true;

        viewUser.bPlayerWish = false;

        viewUser.bCombo = true;
        viewUser.bBargain = true;

        viewUser.bAdv2Mana = true;
        viewUser.bMana4MoreTime = true;

        viewUser.bBeatCustomer = true;
        viewUser.bChefContest = true;

        //还能新开
        viewUser.bRecruit = true;
        viewUser.bRoomDeco = true;


        //python数据表配置的时候没配这个，一律默认开启。
        viewUser.bDailyTasks = true;

        viewUser.bUseCardItem = true;

    }

    public int GetCafeLevel4FunctionalityOpen()
    {
        int level = 0;
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            level += shop.level;
        }
        return level;
    }

    /// <summary>
    /// 根据店铺等级开启功能表，并解锁顾客行为
    /// </summary>
    public void CheckGameFunctionalities()
    {
        List<UnlockConfig> allUnlock = App.Game.GDHolder.GetAllUnlockInfo();
        List<UnlockConfig> willUnlock = new List<UnlockConfig>();
        int level = GetCafeLevel4FunctionalityOpen();

        foreach (UnlockConfig u in allUnlock)
        {
            if (u.level <= level)
            {
                willUnlock.Add(u);
            }
        }
        foreach (UnlockConfig u in willUnlock)
        {
            if (u != null)
            {
                switch (u.functionId)
                {
                    //就是说它可能会重复开很多次
                    case (int)UnlockFunctions.cafe:
                        if (viewUser.bCafe == false)
                        {
                            viewUser.bCafe = true;
                        }
                        break;
                    case (int)UnlockFunctions.city:
                        if (viewUser.bCity == false)
                        {
                            viewUser.bCity = true;
                        }
                        break;
                    case (int)UnlockFunctions.pedia:
                        if (viewUser.bPedia == false)
                        {
                            viewUser.bPedia = true;
                        }
                        break;
                    case (int)UnlockFunctions.takeOut:
                        if (viewUser.bTakeoutOrder == false)
                        {
                            viewUser.bTakeoutOrder = true;
                        }
                        break;
                    case (int)UnlockFunctions.instanceTask:
                        if (viewUser.bGoalReward == false)
                        {
                            viewUser.bGoalReward = true;
                        }
                        break;
                    case (int)UnlockFunctions.operation:
                        if (viewUser.bOperation == false)
                        {
                            viewUser.bOperation = true;
                        }
                        break;
                    case (int)UnlockFunctions.behavior:
                        if (viewUser.bCustomerBehavior == false)
                        {
                            viewUser.bCustomerBehavior = true;
                        }
                        break;
                    case (int)UnlockFunctions.cellPhone:
                        if (viewUser.bCellPhone == false)
                        {
                            viewUser.bCellPhone = true;
                        }
                        break;
                    case (int)UnlockFunctions.bargin:
                        if (viewUser.bBargain == false)
                        {
                            viewUser.bBargain = true;
                        }
                        break;
                    case (int)UnlockFunctions.combo:
                        if (viewUser.bCombo == false)
                        {
                            viewUser.bCombo = true;
                        }
                        break;
                    case (int)UnlockFunctions.events:
                        if (viewUser.bWorldEvent == false)
                        {
                            viewUser.bWorldEvent = true;
                        }
                        break;
                    case (int)UnlockFunctions.popular:
                        if (viewUser.bPopular == false)
                        {
                            viewUser.bPopular = true;
                        }
                        break;
                    case (int)UnlockFunctions.adv2Mana:
                        if (viewUser.bAdv2Mana == false)
                        {
                            viewUser.bAdv2Mana = true;
                        }
                        break;
                    case (int)UnlockFunctions.bMana4MoreTime:
                        if (viewUser.bMana4MoreTime == false)
                        {
                            viewUser.bMana4MoreTime = true;
                        }
                        break;
                    case (int)UnlockFunctions.beatCustomer:
                        if (viewUser.bBeatCustomer == false)
                        {
                            viewUser.bBeatCustomer = true;
                        }
                        break;
                    case (int)UnlockFunctions.chefContest:
                        if (viewUser.bChefContest == false)
                        {
                            viewUser.bChefContest = true;
                        }
                        break;

                    case (int)UnlockFunctions.recruit:
                        if (viewUser.bRecruit == false)
                        {
                            viewUser.bRecruit = true;
                        }
                        break;
                    case (int)UnlockFunctions.roomDeco:
                        if (viewUser.bRoomDeco == false)
                        {
                            viewUser.bRoomDeco = true;
                        }
                        break;

                    //控制任务显示条是否显示
                    case (int)UnlockFunctions.dailyTasks:
                        if (viewUser.bDailyTasks == false)
                        {
                            viewUser.bDailyTasks = true;
                        }
                        break;

                    //现在起，无法禁用CardItemFrame了。但是UI顶部右边那个按钮还需要这个权限
                    case (int)UnlockFunctions.useCardItem:
                        if (viewUser.bUseCardItem == false)
                        {
                            viewUser.bUseCardItem = true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        List<CustomerSpecialBehaviorConfig> toRet = App.Game.GDHolder.GetAllCustomerBehaviorCfg();
        for (int i = 0; i < toRet.Count; i++)
        {
            CustomerSpecialBehaviorConfig cg = toRet[i];
            if (!viewUser.customerBehaviorUnlock.ContainsKey(cg.id))
            {
                viewUser.customerBehaviorUnlock.Add(cg.id, false);
            }
            else
            {
                bool bCurUnlock = false;
                viewUser.customerBehaviorUnlock.TryGetValue(cg.id, out bCurUnlock);
                if (!bCurUnlock)
                {
                    if (cg.level > 0 && cg.level <= level)
                    {
                        viewUser.customerBehaviorUnlock[cg.id] = true;
                        viewUser.customerBehaviorJustUnlock = cg.id;
                        Logger.LogYellow("顾客行为" + cg.name + "解锁");
                    }
                }
            }
        }
    }

    public int GetRandomCustomerBehaviorID()
    {
        List<int> allUnlockBehavir = new List<int>();
        foreach (int key in viewUser.customerBehaviorUnlock.Keys)
        {
            if (viewUser.customerBehaviorUnlock[key] == true)
            {
                allUnlockBehavir.Add(key);
            }
        }
        int toRet = 0;
        if (allUnlockBehavir.Count > 0)
        {
            int rdIndex = UnityEngine.Random.Range(0, allUnlockBehavir.Count);
            toRet = allUnlockBehavir[rdIndex];
        }

        return toRet;
    }

    #endregion

    #region 达人秀

    public bool IsChefContestWon(int peopleId)
    {
        return viewUser.chefContestProgress.Contains(peopleId);
    }

    public void SetChefContestProgress(int peopleId)
    {
        if (!viewUser.chefContestProgress.Contains(peopleId))
        {
            viewUser.chefContestProgress.Add(peopleId);

            PeopleConfig pc = App.Game.GDHolder.GetPeopleConfig(peopleId);
            int level = pc.quality;

            List<Reward> allRewards = ChefContestFrame.Instance.rewards;
            UnlockNotificationFrame.Instance.unlockFunctions.Clear();
            foreach (Reward r in allRewards)
            {
                UnlockConfig u2 = new UnlockConfig();

                u2.type = (int)UnlockType.item;
                BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(r.rewardType);
                if (bic != null)
                {
                    u2.name = bic.Name;
                }
                u2.functionId = r.rewardType;
                u2.level = r.rewardCount;
                UnlockNotificationFrame.Instance.unlockFunctions.Add(u2);
                AddBagItem(r.rewardType, r.rewardCount);
            }
            //禁用快速返回。
            UnlockNotificationFrame.Instance.bPendingReturn = false;

            App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);

        }

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    #endregion

    #region phone 没有用
    public void AddPhoneMsg(int fromId, int year, int month, int day, string content)
    {
        PBShopMessage msg = new PBShopMessage();
        msg.year = year;
        msg.month = month;
        msg.day = day;
        msg.characterId = fromId;
        msg.content = content;
    }
    #endregion

    #region date switch buffer orz
    /// <summary>
    /// 解决一直开APP的人，没有显示广告的问题
    /// 这个方法理论上应该在程序最小化切换的时候，但是因为总觉得Unity不一定确定那两个方法是否会在不同平台调用，就继续应用了。
    /// </summary>
    public void UpdateLastGamingDate()
    {
        System.DateTime curTime = App.TimeClock.Now;
        int curYear = curTime.Year;
        int curMonth = curTime.Month;
        int curDay = curTime.Day;

        int yearDelta = curYear - viewUser.lastGamingYear;
        int monthDelta = curMonth - viewUser.lastGamingMonth;
        int dayDelta = curDay - viewUser.lastGamingDay;
        if (yearDelta > 0 || monthDelta >0 || dayDelta > 0)
        {
            viewUser.timesLeftForAdv2Mana = GameConfig.maxTimesAdv2ManaPerDay;
            viewUser.timesLeftForAdv2Box = GameConfig.maxTimesAdv2GiftBoxPerDay;
            ResetDailyTaskStatus();

            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }

        viewUser.lastGamingYear = curTime.Year;
        viewUser.lastGamingMonth = curTime.Month;
        viewUser.lastGamingDay = curTime.Day;
    }  
    #endregion

    #region 村长和旅行者做菜的持续时间
    /// <summary>
    /// 网络初始化第一次回来后，如果外部准备不完毕，则有可能导致第0帧执行很卡（loading），不推荐从这里返回。
    /// </summary>
    /// <param name="dishId"></param>
    /// <param name="duration"></param>
    public void StartNewCookTrain(int dishId, int duration)
    {
        if (viewUser.bInCookTrain)
        {
            return;
        }

        viewUser.bInCookTrain = true;
        viewUser.bCookTrainResultTriggered = false;

        DateTime now = App.TimeClock.Now;
        viewUser.cookTrainStartTick = now.Ticks;

        viewUser.cookTrainObjective = dishId;
        viewUser.cookTrainTotalMinutes = duration;

        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_startTraining"));
        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public bool CheckCookTrainCompleted()
    {
        if (!viewUser.bInCookTrain)
        {
            return false;
        }

        bool bRet = false;
        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(viewUser.cookTrainStartTick);
        TimeSpan ts1 = now.Subtract(t0);

        int minPassed = (int)ts1.TotalMinutes;
        if (minPassed >= viewUser.cookTrainTotalMinutes)
        {
            bRet = true;
        }

        return bRet;
    }

    public void EndCookTrain()
    {
        //结束的结果，还是要等玩家返回经营页面这种。
        viewUser.bInCookTrain = false;
        
        //适应在新手引导时还禁用的问题
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) && !App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            MainUIFrame.Instance.ShowCookTrainResult();
        }
        else
        {
            viewUser.bCookTrainResultTriggered = false;
        }

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public string GetCookTrainTimeLeft()
    {
        if (!viewUser.bInCookTrain)
        {
            return string.Empty;
        }

        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(viewUser.cookTrainStartTick);
        TimeSpan ts1 = now.Subtract(t0);
        TimeSpan ts2 = new TimeSpan(0, viewUser.cookTrainTotalMinutes, 0);
        ts2 = ts2.Subtract(ts1);

        return ts2.ToString(@"hh\:mm\:ss");
    }
    #endregion

    #region 海王的骑士

    public void StartSearchNewEmployee(int duration)
    {
        if (viewUser.bInSearchingNewEmployee)
        {
            return;
        }

        viewUser.bInSearchingNewEmployee = true;
        viewUser.bInSearchingNewEmployeeWaitingResultTriggered = false;
        
        DateTime now = App.TimeClock.Now;
        viewUser.searchingNewEmployeeStartTick = now.Ticks;
        
        viewUser.searchingNewEmployeeTotalMinutes = duration;

        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_startRecruit"));
        viewUser.bDone_recruit = true;

        viewUser.searchNewEmployeeResult.Clear();


        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public bool CheckSearchNewEmployeeCompleted()
    {
        if (!viewUser.bInSearchingNewEmployee)
        {
            return false;
        }
        
        bool bRet = false;
        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(viewUser.searchingNewEmployeeStartTick);
        TimeSpan ts1 = now.Subtract(t0);

        int minPassed = (int)ts1.TotalMinutes;
        if (minPassed >= viewUser.searchingNewEmployeeTotalMinutes)
        {
            bRet = true;
        }
        return bRet;
    }
    /// <summary>
    /// 如果因为第一次加载show出来了，但是因未保存快速切后台，导致找到的员工没刷新且第一次加载后又无法在 BuildState::BuildState() 构造函数那边判定了，为什么呢，因为我们好像有好几个加载状态，并不总是复位。(但是marketRefresh较小，问题较小)。
    /// 上面的描述主要为了解决对话框问题。但是，也需要多次判定。这个地方多放一个判定即可。
    /// </summary>
    /// <returns></returns>
    public bool CheckSearchNewEmployeeResultExpired()
    {
        if (!viewUser.bInSearchingNewEmployeeWaitingResultTriggered)
        {
            return false;
        }

        bool bRet = false;
        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(viewUser.lastSearchingNewEmployeeEndTick);
        TimeSpan ts1 = now.Subtract(t0);

        int minPassed = (int)ts1.TotalMinutes;
        if (minPassed >= 5)
        {
            bRet = true;
        }
        return bRet;
    }

    public void EndSearchNewEmployee()
    {
        //结束的结果，还是要等玩家返回经营页面这种。
        viewUser.bInSearchingNewEmployee = false;
        viewUser.bInSearchingNewEmployeeWaitingResultTriggered = true;

        DateTime now = App.TimeClock.Now;
        viewUser.lastSearchingNewEmployeeEndTick = now.Ticks;
        
        viewUser.searchNewEmployeeResult = App.Game.Market.RefreshLaborShop(true);
        
        UIUtil.ShowToast(string.Format( App.StringResCtrl.GetMutiText("sys_hint_gotApplications") , viewUser.searchNewEmployeeResult.Count));
        
        if (!(App.Game.GameStateMgr.ActiveState is BattleState))
        {
            SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }


    }

    public void SearchNewEmployeeResultExpire()
    {
        viewUser.bInSearchingNewEmployeeWaitingResultTriggered = false;
        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public string GetSearchNewEmployeeTimeLeft()
    {
        if (!viewUser.bInSearchingNewEmployee)
        {
            return string.Empty;
        }

        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(viewUser.searchingNewEmployeeStartTick);
        TimeSpan ts1 = now.Subtract(t0);
        TimeSpan ts2 = new TimeSpan(0, viewUser.searchingNewEmployeeTotalMinutes, 0);
        ts2 = ts2.Subtract(ts1);

        return ts2.ToString(@"hh\:mm\:ss");
    }

    public string GetSearchNewEmployeeResultTimeLeft()
    {
        if (!viewUser.bInSearchingNewEmployeeWaitingResultTriggered)
        {
            return "已过期";
        }
        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(viewUser.lastSearchingNewEmployeeEndTick);
        TimeSpan ts1 = now.Subtract(t0);
        TimeSpan ts2 = new TimeSpan(0, 5, 0);
        ts2 = ts2.Subtract(ts1);

        return ts2.ToString(@"hh\:mm\:ss");
    }


    #endregion

    #region 记录吃吃喝喝
    public int GetTotalCookScore()
    {
        return viewUser.myRole.GetTotalCookScore();
    }
    public int GetCategoryCookScore(int category)
    {
        //记录分数由小到大
        //每道菜的分数：
        //    参考entertainment.py

        return viewUser.myRole.GetCategoryCookScore(category);
    }
    public int GetDishCookScore(int dishId, int proficency = 0)
    {
        //记录分数由小到大
        //每道菜的分数：
        //    参考entertainment.py
        DishConfig dc = App.Game.GDHolder.GetDishConfig(dishId);
        return dc.GetDishCookScore(0);
    }


    public void RecordNewFoodEaten(int id)
    {
        if (!viewUser.dishTypeEaten.Contains(id))
        {
            viewUser.dishTypeEaten.Add(id);
        }
    }
    public int GetNumberOfFoodTypeEaten()
    {
        return viewUser.dishTypeEaten.Count;
    }

    public void RecordNewFoodGot(int id)
    {
        if (!viewUser.dishTypeGot.Contains(id))
        {
            viewUser.dishTypeGot.Add(id);
            if (App.Game.GameStateMgr.IsBuildState())
            {
                UIUtil.ShowCompeleteToast(App.StringResCtrl.GetMutiText("sys_hint_newFoodFound"));
            }
        }
    }
    public bool IsFoodGot(int id)
    {
        return viewUser.dishTypeGot.Contains(id);
    }

    public void GotDailyTaskReward(DailyTaskConfig info)
    {
        if (!viewUser.dailyTaskDone.Contains(info.id))
        {
            viewUser.dailyTaskDone.Add(info.id);
        }
    }

    public bool IsDailyTaskRewardGot(DailyTaskConfig info)
    {
        return viewUser.dailyTaskDone.Contains(info.id);
    }

    public int GetDailyTaskNumberReady2GetReward()
    {
        int toRet = 0;

        List<DailyTaskConfig> allDailyTask = App.Game.GDHolder.GetAllDailyTask();

        foreach (int dt in viewUser.curDailyTasks)
        {
            DailyTaskConfig info = App.Game.GDHolder.GetDailyTask(dt);
            if (info != null)
            {
                if (!IsDailyTaskRewardGot(info))
                {
                    if (GetDailyTaskStatus(info) >= info.count)
                    {
                        toRet++;
                    }
                }
            }
        }

        return toRet;
    }


    public List<MainTaskConfig> GetCurrentMainTasks()
    {
        List<MainTaskConfig> toRet = new List<MainTaskConfig>();
        int curFunctionality = GetCafeLevel4FunctionalityOpen();
        List<MainTaskConfig> matcs = App.Game.GDHolder.GetAllMainTasks();
        foreach (MainTaskConfig mtc in matcs)
        {
            if (mtc.bOpen && !viewUser.mainTaskRewardGot.Contains(mtc.id))
            {
                bool prevTaskOk = mtc.prevId > 0 ? viewUser.mainTaskRewardGot.Contains(mtc.prevId) : true;
                if (((curFunctionality >= mtc.level || mtc.level == 0)) && prevTaskOk)
                {
                    toRet.Add(mtc);
                }
            }
        }
        return toRet;
    }

    public bool IsMainTaskDone(MainTaskConfig cfg)
    {
        return IsAchievementDone(cfg.category, cfg.param, cfg.count);
    }

    public bool IsMainTaskRewardGot(int id)
    {
        return viewUser.mainTaskRewardGot.Contains(id);
    }

    public void GotMainTaskReward(MainTaskConfig info)
    {
        if (!viewUser.mainTaskRewardGot.Contains(info.id))
        {
            viewUser.mainTaskRewardGot.Add(info.id);
        }
    }

    /// <summary>
    /// 获取某个每日任务类型的进度
    /// </summary>
    /// <param name="taskCfg"></param>
    /// <returns></returns>
    public int GetDailyTaskStatus(DailyTaskConfig taskCfg)
    {
        int toRet = 0;
        viewUser.dailyTaskStatus.TryGetValue(taskCfg.category, out toRet);
        return toRet;
    }

    public void UpdateDailyTaskStatus(int taskType, int data)
    {
        int temp = 0;
        viewUser.dailyTaskStatus.TryGetValue(taskType, out temp);
        temp += data;
        viewUser.dailyTaskStatus[taskType] = temp;

        MainUIFrame.Instance.UpdateTaskBar();
    }

    public bool IsDailyTaskReady2GetReward(DailyTaskConfig cfg)
    {
        return GetDailyTaskStatus(cfg) >= cfg.count;
    }

    public void ResetDailyTaskStatus()
    {

        viewUser.dailyTaskStatus.Clear();
        for (int i = 1; i < 22; i++)
        {
            viewUser.dailyTaskStatus.Add(i, 0);
        }

        List<DailyTaskConfig> avaible = App.Game.GDHolder.GetAvailableDailyTask();

        viewUser.curDailyTasks.Clear();
        while (viewUser.curDailyTasks.Count < 5)
        {
            int rd = UnityEngine.Random.Range(0, avaible.Count);
            DailyTaskConfig dtc = avaible[rd];

            //有限制的任务如果不符合条件就不允许添加
            if (dtc.category == (int)GameConfig.DailyTaskType.advGiftBox
                || dtc.category == (int)GameConfig.DailyTaskType.recuit)
            {
                if (viewUser.myCompany.allEmployees.Count <= 1)
                {
                    continue;
                }
            }
            if (dtc.category == (int)GameConfig.DailyTaskType.eatFood && GetCafeLevel4FunctionalityOpen() >= 50)
            {
                continue;
            }

            if (!viewUser.curDailyTasks.Contains(dtc.id))
            {
                viewUser.curDailyTasks.Add(dtc.id);
            }
        }

        viewUser.dailyTaskDone.Clear();
        viewUser.dailyTaskGrandRewardGot = false;

    }
    #endregion

    #region achievement
    public void GotAchievementReward(AchievementConfig info)
    {
        if (!viewUser.achievementDone.Contains(info.id))
        {
            viewUser.achievementDone.Add(info.id);
        }
    }

    public bool IsAchievementRewardGot(AchievementConfig info)
    {
        return viewUser.achievementDone.Contains(info.id);
    }

    public int GetAchievementNumberReady2GetReward()
    {
        int toRet = 0;
        List<AchievementConfig> all = App.Game.GDHolder.GetAllAchievement();

        foreach (AchievementConfig info in all)
        {
            if (!IsAchievementRewardGot(info))
            {
                if (GetAchievementStatus(info) >= info.count)
                {
                    toRet++;
                }
            }
        }
        return toRet;
    }

    public int GetAchievementNumberReady2GetRewardByTab(int tab)
    {
        int toRet = 0;
        List<AchievementConfig> all = App.Game.GDHolder.GetAllAchievement();

        foreach (AchievementConfig info in all)
        {
            if (!IsAchievementRewardGot(info))
            {
                if (info.tab == tab)
                {
                    if (GetAchievementStatus(info) >= info.count)
                    {
                        toRet++;
                    }
                }
            }
        }

        return toRet;
    }

    public void Check2ShowNewAchievementNotification(int ahType, int delta, int param = 0)
    {
        List<AchievementConfig> all = App.Game.GDHolder.GetAllAchievement();

        AchievementConfig toShow = null;
        foreach (AchievementConfig info in all)
        {
            if (info.category != ahType)
            {
                continue;
            }
            if (info.param != param)
            {
                continue;
            }
            if (!IsAchievementRewardGot(info))
            {
                int cur = GetAchievementStatus(info);

                bool bOldValueNotReady = cur < info.count;
                bool bNewValueReady = (cur + delta >= info.count);

                if (bOldValueNotReady && bNewValueReady)
                {
                    toShow = info;
                    break;
                }
            }
        }

        if (toShow != null)
        {
            if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.CreatePlayerAvatarFrame))
            {
                UIUtil.ShowCompeleteToast(App.StringResCtrl.GetMutiText("sys_hint_achievementDone") + toShow.Name);
            }
        }
    }

    public bool IsAchievementDone(int category, int param, int count)
    {
        return GetAchievementStatus(category, param) >= count;
    }

    public int GetAchievementStatus(AchievementConfig info)
    {
        return GetAchievementStatus(info.category, info.param);
    }

    public int GetAchievementStatus(int category, int param)
    {
        int temp = 0;
        switch (category)
        {
            case 1:
                {
                    foreach (PBViewShop cafe in viewUser.myCompany.allShops)
                    {
                        temp += cafe.totalIncome;
                    }
                }
                break;
            case 2:
                {
                    int highest = 0;
                    foreach (PBViewShop cafe in viewUser.myCompany.allShops)
                    {
                        if (cafe.highestDayIncome > highest)
                        {
                            highest = cafe.highestDayIncome;
                        }
                    }
                    temp = highest;
                }
                break;
            case 3:
                {
                    temp = GetTotalCookScore();
                }
                break;
            case 4:
                {
                    int maxLevel = 0;
                    foreach (DishLearned dl in viewUser.myRole.dishesLearned)
                    {
                        int level = GameConfig.GetDishProficencyLevel(dl.proficiency);
                        if (level > maxLevel)
                        {
                            maxLevel = level;
                        }
                    }
                    temp = maxLevel;
                }
                break;
            case 5:
                {
                    int historicalHighestCafeStar = 0;

                    foreach (PBViewShop cafe in viewUser.myCompany.allShops)
                    {
                        foreach (int star in cafe.starHistory)
                        {
                            if (star > historicalHighestCafeStar)
                            {
                                historicalHighestCafeStar = star;
                            }
                        }
                    }

                    temp = historicalHighestCafeStar;
                }
                break;
            case 6:
                {
                    temp = viewUser.myCompany.allShops.Count;
                }
                break;
            case 7:
                {
                    int max = 0;
                    foreach (PBViewShop cafe in viewUser.myCompany.allShops)
                    {
                        if (cafe.highestDayCombo > max)
                        {
                            max = cafe.highestDayCombo;
                        }
                    }
                    temp = max;
                }
                break;
            case 8:
                {
                    int max = 0;
                    foreach (PBViewShop cafe in viewUser.myCompany.allShops)
                    {
                        if (cafe.reputation > max)
                        {
                            max = cafe.reputation;
                        }
                    }
                    temp = max;
                }
                break;
            case 9:
                {
                    temp = viewUser.myCompany.allEmployees.Count;
                }
                break;
            case 10:
                {
                    temp = GetNumberOfLearnedDishCategory(param);
                }
                break;

            case 13:
                {
                    temp = GetNumberOfFoodTypeEaten();
                }
                break;

            case 20:
                {
                    temp = viewUser.advGiftBoxGot;
                }
                break;

            case 21:
                {
                    temp = GetNumberOfIngredientBought(param);
                }
                break;

            case 22:
                {
                    //1:已上架 0：未上架
                    temp = IsIngredientApplied(param) ? 1 : 0;
                    break;
                }
            case 23:
                {
                    temp = GetLevelOfEquipment(param);
                }
                break;

            case 24:
                {
                    temp = GetNumberOfItemUsed(param);
                    break;
                }

            case 25:
                {
                    temp = GetLevelOfLearnedDish(param);
                    break;
                }

            case 26:
                {
                    temp = (IsChefContestWon(param)) ? 1 : 0;
                    break;
                }
            case 27:
                {
                    temp = 0;
                    PBViewShop shop = GetShopByType(param);
                    if (shop != null)
                    {
                        temp = shop.level;
                    }
                    break;
                }
            case 28:
                {
                    PBViewShop shop = GetShopByType(param);
                    temp = (shop == null) ? 0 : shop.stars;
                    break;
                }

            case 30:
                {
                    temp = (viewUser.bDone_chefContest)  ? 1 : 0;
                    break;
                }
            case 31:
                {
                    temp = (int)RoomDecoMgr.get.GetDecoPercent(param);
                    break;
                }
            case 32:
                {
                    temp = (viewUser.bDone_recruit) ? 1 : 0;
                    break;
                }
            case 33:
                {
                    temp = (viewUser.bDone_buyRoomDeco) ? 1 : 0;
                    break;
                }
            case 34:
                {
                    temp = (viewUser.bDone_dishTutorial) ? 1 : 0;
                    break;
                }

            default:
                break;

        }
        return temp;
    }

    public int GetAvailableSignInReward()
    {
        int ret = 0;
        for (int i = 1; i <= 7; i++)
        {
            bool b = false;
            viewUser.signinRewardGotStatus.TryGetValue(i, out b);
            bool bSystemOK = viewUser.signInDays >= i;

            if (!b && bSystemOK)
            {
                ret++;
            }
        }
        return ret;
    }

    //category=10
    public int GetNumberOfLearnedDishCategory(int category)
    {
        int toRet = 0;
        foreach (DishLearned dl in viewUser.myRole.dishesLearned)
        {
            DishConfig dc = App.Game.GDHolder.GetDishConfig(dl.dishId);
            if (dc != null && dc.category == category)
            {
                toRet++;
            }
        }
        return toRet;
    }

    //category = 12;
    public int GetMaxLevelOfLearnedDish()
    {
        int toRet = 0;
        foreach (DishLearned dl in viewUser.myRole.dishesLearned)
        {
            int curdlLevel = GameConfig.GetDishProficencyLevel(dl.proficiency);
            if (curdlLevel > toRet)
            {
                toRet = curdlLevel;
            }
        }
        return toRet;
    }

    //category = 25;
    public int GetLevelOfLearnedDish(int dishId)
    {
        int toRet = 0;
        foreach (DishLearned dl in viewUser.myRole.dishesLearned)
        {
            if (dishId == dl.dishId)
            {
                toRet = GameConfig.GetDishProficencyLevel(dl.proficiency);
                break;
            }
        }

        return toRet;
    }

    //category = 24;
    public int GetNumberOfItemUsed(int itemId)
    {
        if (viewUser.itemUsed.ContainsKey(itemId))
        {
            return viewUser.itemUsed[itemId];
        }

        return 0;
    }

    //category = 21;
    public int GetNumberOfIngredientBought(int ingredientId)
    {
        int toRet = 0;
        if (viewUser.ingredientBought.ContainsKey(ingredientId))
        {
            toRet = viewUser.ingredientBought[ingredientId];
        }
        return toRet;
    }

    //category = 22;
    public bool IsIngredientApplied(int ingredientId)
    {
        bool bRet = false;
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            if (shop.IsIngredientReady(shop, ingredientId))
            {
                bRet = true;
                break;
            }
        }
        return bRet;
    }

    //category = 23;
    public int GetLevelOfEquipment(int equipmentId)
    {
        int toRet = 0;
        EquipmentConfig ec = App.Game.GDHolder.GetEquipConfig(equipmentId);
        if (ec == null)
        {
            return 0;
        }
        int shopId = ec.shopID;
        foreach (PBViewShop shop in viewUser.myCompany.allShops)
        {
            if (shop.type == shopId)
            {
                toRet = shop.HasEquipment(equipmentId);
            }
        }

        return toRet;
    }

    public bool IsPlayerFriendOrLover(int charId)
    {
        return false;
    }
    #endregion

    #region stemina

    public int GetMaxStemina()
    {
        return GameConfig.maxStenima + viewUser.additionalMaxStemina;
    }


    #endregion

    #region 价值17万的代码啊

    public PBViewShop CreateNewShop(int shopType, bool selfOwned, string name)
    {
        PBViewShop sh = new PBViewShop();

        /////////////////
        //create new shop
        /////////////////  
        sh.yearFounded = App.Game.World.Year;
        sh.monthFounded = App.Game.World.Month;
        sh.dayFounded = App.Game.World.Day;

        sh.name = name;
        sh.type = shopType;
        sh.InitEmployeeSlots();

        sh.bSelfOwned = selfOwned;
        sh.reputation = 0;
        sh.customerQueueCount = 1;
        sh.maxWaitTimeForFood = GameConfig.customerBasicWaitDuration;
        sh.maxWaitTimeInQueue = GameConfig.customerBasicWaitDurationInQueue;

        if (sh.bSelfOwned)
        {
            sh.rent = 0;

            OperationConfig opc = App.Game.GDHolder.GetShopOperationConfig(5);
            sh.AddEffect(opc, 10);
        }
        else
        {
            sh.rent = GetNewShopRent();

            OperationConfig opc = App.Game.GDHolder.GetShopOperationConfig(6);
            sh.AddEffect(opc, 5);

            //刚开始，不要显示任何页面。
            sh.bInDecoration = true;
        }

        sh.storageLv = 1;
        ObjectLevelConfig olcRepo = App.Game.GDHolder.GetObjectLevelConfig(GameConfig.storageObjectId, sh.storageLv);
        sh.storageCapacity = olcRepo.basePrice;
        sh.storageGridsCount = olcRepo.objectCount;


        ShopConfig shc = App.Game.GDHolder.GetShopConfig(shopType);
        for (int i = 0; i < shc.initialEquipments.Count; i++)
        {
            int equipId = shc.initialEquipments[i];
            PBViewShopEquipment sp = new PBViewShopEquipment();
            sp.type = equipId;
            sp.level = 1;
            sh.equipments.Add(sp);
        }

        for (int i = 0; i < shc.initialIngredients.Count; i++)
        {
            int ingredientId = shc.initialIngredients[i];
            int slotId = shc.initialIngredientsSlotId[i];

            PBViewShopIngedient pig = new PBViewShopIngedient();
            pig.type = ingredientId;
            pig.level = 1;

            //对于半成品，记载为0个
            IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(ingredientId);
            pig.count = (byte)(ic.kind == 4 ? 0 : sh.storageCapacity);
            pig.slotID = (sbyte)slotId;
            sh.ingredients.Add(pig);
        }

        foreach (int theRecipe in App.Game.GDHolder.GetShopLevelConfig(shopType, 1).newRecipes)
        {
            viewUser.LearnDish(theRecipe);
        }

        int newShopId = 0;
        foreach (PBViewShop existingShop in viewUser.myCompany.allShops)
        {
            if (existingShop.id >= newShopId)
            {
                newShopId = existingShop.id + 1;
            }
        }
        sh.id = newShopId;
        sh.blockID = sh.id + 1;

        viewUser.myCompany.allShops.Add(sh);

        sh.CheckUpgrade();

        if (viewUser.myCompany.allShops.Count == 1)
        {
            WorldEventConfig eventConfig = new WorldEventConfig();
            eventConfig.effectType = (int)GameConfig.WorldEventType.diaglog;
            eventConfig.effectParam1 = 6001;
            App.Game.World.currentWorldEvents.Add(eventConfig);
        }

        return sh;


    }

    public string GetNewRewardAdTimeLeft(string adName)
    {
        long theTick = 0;

        if (adName == "getDiamond")
        {
            theTick = viewUser.lastRewardAd4DiamondPlayTick;
        }
        else if (adName == "getGiftBox")
        {
            theTick = viewUser.lastRewardAd4GiftBoxPlayTick;
        }

        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(theTick);
        TimeSpan ts1 = now.Subtract(t0);
        TimeSpan ts2 = new TimeSpan(0, 2, 0);
        ts2 = ts2.Subtract(ts1);

        return ts2.ToString(@"mm\:ss");
    }

    public bool CanPlayRewardAd(string adName)
    {
        bool bRet = false;

        long theTick = 0;

        if (adName == "getDiamond")
        {
            theTick = viewUser.lastRewardAd4DiamondPlayTick;
        }
        else if (adName == "getGiftBox")
        {
            theTick = viewUser.lastRewardAd4GiftBoxPlayTick;
        }

        DateTime now = App.TimeClock.Now;
        DateTime t0 = new DateTime(theTick);
        TimeSpan ts1 = now.Subtract(t0);

        int minPassed = (int)ts1.TotalMinutes;
        if (minPassed >= 2)
        {
            bRet = true;
        }

        return bRet;
    }
    
    /// <summary>
    /// 负责更新签到的状态
    /// </summary>
    /// <param name="dt"></param>
    public void UpdateServerDateTime(System.DateTime dt)
    {
        serverDt = dt;

        System.DateTime pre = new DateTime(viewUser.lastCheckYear, viewUser.lastCheckMonth, viewUser.lastCheckDay);
        TimeSpan ts1 = serverDt - pre;
        int days2Now = (int)ts1.TotalDays;

        //如果最新的时间等于旧时间
        if (days2Now == 0)
        {
            return;
        }

        viewUser.lastCheckYear = dt.Year;
        viewUser.lastCheckMonth = dt.Month;
        viewUser.lastCheckDay = dt.Day;

        System.DateTime signIn = new DateTime(viewUser.signInYear, viewUser.signInMonth, viewUser.signInDay);
        ts1 = serverDt - signIn;
        days2Now = (int)ts1.TotalDays;

        viewUser.bNewDayLogin = days2Now > 0;

        if (days2Now > 1)
        {
            viewUser.signInDays = 1;
            viewUser.signinRewardGotStatus.Clear();
        }
        else if (days2Now == 1)
        {
            /*
             * 系统就是这样设计的
             * 新玩家一开始是凌晨的话，就会被算成已经签到了1天。
             */
            if (viewUser.bNewSaveFirstDay)
            {
                viewUser.signInDays = 1;
                viewUser.signinRewardGotStatus.Clear();
            }
            else
            {
                viewUser.signInDays += 1;
            }
        }

        if(days2Now > 0 && World.Dice(30))
        {
            WorldEventConfig eventConfig = new WorldEventConfig();
            eventConfig.effectType = (int)GameConfig.WorldEventType.travelGift;
            int trCity = App.Game.GDHolder.GetRandomTravelCity();
            BagItemConfig bic = App.Game.GDHolder.GetRandomFoodForTravelCity(trCity);
            eventConfig.effectParam1 = 3103;
            eventConfig.effectParam2 = GameConfig.childhoodFriendPeopleType;
            eventConfig.effectParam3 = trCity;
            eventConfig.effectParam4 = bic.id;
            App.Game.World.currentWorldEvents.Add(eventConfig);
        }

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
    }

    public class SaveSlotInfo
    {
        public int charIndex;
        public string charName;
        public int mana;
        public int coin;
        public string charId;
        public bool bHasBin;

    }

    /// <summary>
    /// 负责与金币钻石相关的存档是否过期的标志位
    /// </summary>
    public bool ShouldMigrate
    {
        get
        {
            return bShouldMigrate;
        }

        set
        {
            bShouldMigrate = value;
        }
    }

    #endregion
}
