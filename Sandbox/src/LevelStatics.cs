/*
 * Gathers the statistics of one level. The constructor hooks BattleMgr's start, finish and
 * new-customer events. The Add...Statics methods hook each equipment, ingredient and dish as the
 * caller registers it, so anything not registered is never counted. Event handlers tally into
 * lists with one entry per config id, found by linear search, while burned dishes, discarded
 * dishes and reputation are plain counters. The getters total or look up these tallies, and
 * GetTotalPay also applies the income skills of working employees in the current shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelStatics
{
    private BattleMgr battleManager;
    /// <summary>
    /// One CustomerStatics per customer added during the level; the served, angry and pay totals
    /// are summed from these.
    /// </summary>
    private List<CustomerStatics> customers  = new List<CustomerStatics>();
    private int dishesBurned = 0;
    private int dishesDiscarded = 0;
    private int reputation = 0;

    public LevelStatics (BattleMgr manager)
    {
        manager.OnStart += OnStart;
        manager.OnFinish += OnFinish;
        manager.OnAddCustomer += OnAddCustomer;

        dishesBurned = 0;
        dishesDiscarded = 0;
        reputation = 0;
    }

    public void AddEquipmentStatics(Equipment e)
    {
        // Each burn event adds one to dishesBurned; the equipment itself is not recorded.
        e.OnProductBurned += OnProductBurned;
    }

    public void AddIngredientStatics(Ingredient ing)
    {
        ing.OnIngredientUsed += OnAddIngredient;
    }


    //统计菜的情况
    public void AddDishStatics(Dish d)
    {
        d.OnDishCompleted += OnDishCompleted;
    }

    public void AddEquipUseStatics(Equipment e) {
        e.OnEquipmentUsed += OnUseEquipment;
    }

    public void AddBillStatics(Ingredient ing){
        ing.OnNewBill += OnAddBill;
    }

    void OnStart() 
    {
    }

    void OnFinish() 
    {
    }

    private void OnProductBurned()
    {
        dishesBurned += 1;
    }

    /// <summary>
    /// Called directly rather than through an event; delta may be negative.
    /// </summary>
    public void OnReputationChange(int delta){
        reputation += delta;
    }

    public void OnDishDiscarded()
    {
        dishesDiscarded += 1;
    }

    private void OnAddCustomer(Customer c) 
    {
        CustomerStatics s = new CustomerStatics(c);
        customers.Add(s);
    }

    /// <summary>
    /// The first event for an ingredient id adds a new IngredientStatics entry, and later events
    /// add 1 to that entry's Count.
    /// </summary>
    private void OnAddIngredient(Ingredient ing, int count = 1) {

        bool contains = false;
        for (int i = 0; i < ingredients.Count; i ++) {
            if (ingredients[i].Type == ing.Config.id) {
                contains = true;
                ingredients[i].Count += 1;
                break;
            }
        }
        if (!contains) {
            IngredientStatics staticalItem = new IngredientStatics(ing.Config.id);
            ingredients.Add(staticalItem);
        }
    } 


    private void OnUseEquipment(Equipment e) {
        bool contains = false;
        for (int i = 0; i < equipments.Count; i ++) {
            if (equipments[i].Type == e.Config.id) {
                contains = true;
                equipments[i].Count += 1;
                break;
            }
        }
        if (!contains) {
            // Equipment use reuses IngredientStatics as a plain id-and-count record, keyed by the
            // equipment's config id.
            IngredientStatics staticalItem = new IngredientStatics(e.Config.id);
            equipments.Add(staticalItem);
        }
    }

    private void OnAddBill(Ingredient ing, int count) {
        bool contains = false;
        for (int i = 0; i < bills.Count; i ++) {
            if (bills[i].Type == ing.Config.id) {
                contains = true;
                // Once the entry exists, each later bill adds its own count to it.
                bills[i].Count += count;
                break;
            }
        }
        if (!contains) {
            IngredientBillStatics staticalItem = new IngredientBillStatics(ing.Config.id, count);
            bills.Add(staticalItem);
        }
    }

    private void OnDishCompleted(Dish d) 
    {
        bool contains = false;
        for (int i = 0; i < dishes.Count; i ++) {
            // Dishes are matched by config id; a new type gets its entry from DishStatics(d).
            if (dishes[i].DishType == d.Config.id) {
                contains = true;
                dishes[i].DishCount += 1;
                break;
            }
        }
        if (!contains) {
            DishStatics staticalItem = new DishStatics(d);
            dishes.Add(staticalItem);
        }
    }

    // 直接添加
    public void AddDishCompletedDirectly (Dish d)
    {
        // Counts a dish the same way as a completion event, for dishes not registered through
        // AddDishStatics.
        OnDishCompleted (d);
    }

    private List<DishStatics> dishes = new List<DishStatics>();
    private List<IngredientStatics> ingredients = new List<IngredientStatics>();
    private List<IngredientStatics> equipments = new List<IngredientStatics>();
    private List<ComboStatics> combos = new List<ComboStatics>();

    private List<IngredientBillStatics> bills = new List<IngredientBillStatics>();
    
    public void Clear()
    {
        // Only the customer list is emptied. The dish, ingredient, equipment, bill and combo
        // tallies and the counters keep their values.
        customers.Clear();
    }

    public int GetCustomerServed()
    {
        int customerServed = 0;
        foreach (CustomerStatics cs in customers)
        {
            customerServed += cs.CustomersGetServed;
        }
        return customerServed;
    }

    public int GetSpecialCustomerServed(int behavior)
    {
        int customerServed = 0;
        foreach (CustomerStatics cs in customers)
        {
            // Customers with any other Behavior value add nothing.
            if (cs.Behavior == behavior)
            {
                customerServed += cs.CustomersGetServed;
            }
        }
        return customerServed;
    }

    public int GetDishesBurned()
    {
        return dishesBurned;
    }

    public int GetDishDiscarded()
    {
        return dishesDiscarded;
    }

    public int GetReputation() {
        return reputation;
    }

    public int GetCustomerAngry()
    {
        int angry = 0;
        foreach (CustomerStatics cs in customers)
        {
            angry += cs.CustomersGetAngry;
        }
        return angry;
    }

	public int GetTotalPay()
    {
        int totalPay = 0;
        foreach (CustomerStatics cs in customers)
        {
			totalPay += cs.PaidMoney;
        }

        //考虑员工政治素养的影响
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        float incomeDelta = 0f;
        float positiveIncomeDelta = 0f;
        bool isNoCorruption = false;

        // Only employees that can work and have a mood level of 1 or more contribute skills.
        foreach (PBShopEmployeeSlot slot in BattleMgr.Instance.CurrentShop.employeeSlots)
        {
            if (slot.employee != null && slot.employee.CanWork())
            {              
                if (slot.employee.GetMoodLevel() >= 1)
                {
                    PeopleConfig config = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                    // Character id 0 stands for the player's own role, whose config comes from the
                    // user data rather than the game data holder.
                    if (slot.employee.characterId == 0)
                        config = dataSys.viewUser.myRole;

                    for (int i = 0; i < config.skills.Count; i++)
                    {
                        int skillType = config.skills[i];
                        // skills and skillLevel are parallel by index, so skillLevel needs at
                        // least as many entries as config.skills.
                        int skillLevel = slot.employee.skillLevel[i];
                        SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillType, skillLevel);

                        if (skillConfig != null && skillConfig.effectType == GameConfig.ManageSkillEffectType.incomeDelta)
                        {
                            // effectParam1 acts as a fraction of the pay. Positive values are also
                            // summed separately for the noCorruption case.
                            incomeDelta += skillConfig.effectParam1;
                            if (skillConfig.effectParam1 > 0)
                                positiveIncomeDelta += skillConfig.effectParam1;
                        }
                        else if (skillConfig != null && skillConfig.effectType == GameConfig.ManageSkillEffectType.noCorruption)
                        {
                            isNoCorruption = true;
                        }
                    }
                }
            }
        }

        // Any noCorruption skill cancels the negative income change; only positiveIncomeDelta
        // is applied then.
        if (isNoCorruption)
            incomeDelta = positiveIncomeDelta;
        if (Mathf.Abs(incomeDelta) > 0)
        {
            // The cast truncates toward zero. Example: pay 1000 with skills of 0.1 and -0.15 gives
            // -0.05 and a total of 950; with noCorruption only the 0.1 applies, giving 1100. Pay
            // 333 at 0.1 gives 33.3, which truncates to 33.
            int delta = (int)(totalPay * incomeDelta);
            totalPay += delta;
        }
        return totalPay;
    }

    public int GetDishCompletedByType(int type)
    {
        int usedCount = 0;
        for (int i = 0; i < dishes.Count; i ++) {
            if (dishes[i].DishType == type) {
                // Returns 0 for a type that was never completed.
                usedCount = dishes[i].DishCount;
                break;
            }
        }
        return usedCount;
    }

    public List<DishStatics> GetDishStatics() {
        // Returns the live list, so a caller's changes alter these statistics.
        return dishes;
    }

    public int GetIngredientUsedByType(int type) {
        int usedCount = 0;
        for (int i = 0; i < ingredients.Count; i ++) {
            if (ingredients[i].Type == type) {
                usedCount = ingredients[i].Count;
                break;
            }
        }
        return usedCount;
    }

    public List<IngredientStatics> GetIngredientStatics() {
        return ingredients;
    }

    public List<IngredientBillStatics> GeBillStatics() {
        return bills;
    }

    public int GetEquipmentUsedByType(int type) {
        int usedCount = 0;
        for (int i = 0; i < equipments.Count; i ++) {
            if (equipments[i].Type == type) {
                usedCount = equipments[i].Count;
                break;
            }
        }
        return usedCount;
    }

    public void AddCombo(int count) {
        // Each call records one combo of the given length.
        ComboStatics staticsItem = new ComboStatics();
        staticsItem.Count = count;

        combos.Add(staticsItem);
    }

    public int GetComboTimes() {
        // The number of combos recorded, not their total length.
        return combos.Count;
    }

    public int GetMaxComboCount() {
        // Stays 0 when no combo was recorded.
        int result = 0;
        foreach (ComboStatics item in combos) {
            if (item.Count > result) {
                result = item.Count;
            }
        }
        return result;
    }
    
}
