/*
 * Keeps a cache of shop views keyed by shop id, plus static queries that read one shop's
 * ingredients, equipment, effects, employee slots and menu. UpdateShop inserts or overwrites an
 * entry by id, while DelShop and ClearAllShops remove entries. The static helpers use only the
 * shop passed in, and some also look up ingredient or shop-operation config through
 * App.Game.GDHolder. Most helpers scan a list in order and stop at the first entry whose type
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;

//shop management
public class DataSysShop : DataSys
{
    //*******接口*********变量
    public Dictionary<int, PBViewShop> shopDic = new Dictionary<int, PBViewShop>();

    //*******接口*********函数
    public DataSysShop(int id) : base(id)
    {
    }

    public void UpdataPerSec(int Delta)
    {

    }
    //更新单个店铺信息
    public void UpdateShop(PBViewShop shop)
    {
        // A view whose id is already cached replaces the old entry wholesale; fields are not
        // merged.
        if (shopDic.ContainsKey(shop.id))
        {
            shopDic[shop.id] = shop;
        }
        else
        {
            shopDic.Add(shop.id, shop);
        }
    }
    public void DelShop(PBViewShop shop)
    {
        // Removal uses the id only, and an id that is not cached leaves the dictionary unchanged.
        shopDic.Remove(shop.id);
    }
    public void ClearAllShops()
    {
        shopDic.Clear();
    }

    public static bool ShopGotIngredient(int type, PBViewShop shop)
    {
        bool gotIt = false;
        // A non-positive type is treated as no requirement, so the check passes without scanning.
        if (type <= 0)
        {
            return true;
        }
        foreach (var v in shop.ingredients)
        {
            if (v.type == type)
            {
                // Here a slotID of zero or more counts as held, but ShopIngredientReady needs
                // slotID above zero and count above zero, so slot 0 is held but not ready.
                if (v.slotID >= 0)
                {
                    gotIt = true;
                    break;
                }
            }
        }
        return gotIt;
    }

    public static bool ShopIngredientReady(int type, PBViewShop shop)
    {
        bool gotIt = false;
        if (type <= 0)
        {
            return true;
        }
        foreach (var v in shop.ingredients)
        {
            if (v.type == type)
            {
                if (v.slotID > 0 && v.count > 0)
                {
                    gotIt = true;
                    break;
                }
            }
        }

        // If no entry is ready, an ingredient whose config kind is 0 still counts as ready, even
        // when the shop lacks it.
        if (!gotIt)
        {
            if (App.Game.GDHolder.GetIngredientConfig(type).kind == 0)
            {
                gotIt = true;
            }
        }
        return gotIt;
    }

    public static PBViewShopIngedient GetShopIngredient(int type, PBViewShop shop)
    {
        PBViewShopIngedient ingredient = null;
        // Unlike the bool helpers, a non-positive type or no match gives null, so callers must
        // check the result.
        if (type <= 0)
        {
            return ingredient;
        }
        foreach (var v in shop.ingredients)
        {
            if (v.type == type)
            {
                ingredient = v;
                break;
            }
        }
        return ingredient;
    }

    public static bool ShopGotEquipment(int type, PBViewShop shop)
    {
        bool gotIt = false;
        if (type <= 0)
        {
            return true;
        }
        foreach (var v in shop.equipments)
        {
            if (v.type == type)
            {
                gotIt = true;
                break;
            }
        }
        return gotIt;
    }

    public static bool IsShopIngredientUsedUp(PBViewShop shop, int ingredientId)
    {
        bool isUsedUp = false;
        for (int i = 0; i < shop.ingredients.Count; i++)
        {
            PBViewShopIngedient ingredient = shop.ingredients[i];
            if (ingredient.type == ingredientId)
            {
                // A count below zero is also reset to 0 on the shop's own entry. Only the first
                // matching entry is checked, and an ingredient the shop lacks gives false.
                if (ingredient.count <= 0) 
                {
                    ingredient.count = 0;
                    isUsedUp = true;
                }
                break;
            }
        }

        return isUsedUp;
    }

    public static int GetShopIdleStorageGrid(PBViewShop shop)
    {
        int capacity = shop.storageGridsCount;
        int usedCapacity = 0;
        foreach (var v in shop.ingredients)
        {
            IngredientConfig config = App.Game.GDHolder.GetIngredientConfig(v.type);
            // Only kinds 1, 2 and 3 take a storage grid, one grid per entry whatever its count;
            // for example, 5 grids and 3 such entries leave 2 idle.
            if (config.kind == 1 || config.kind == 2 || config.kind == 3)
            {
                usedCapacity++;
            }
        }
        // Overuse is logged and reported as 0 idle grids instead of a negative number.
        if (usedCapacity > capacity)
        {
            Logger.LogError("店铺货架超出！请检查");
            capacity = 0;
        }
        else
        {
            capacity = capacity - usedCapacity;
        }
        
        return capacity;
    }

    public static bool IsShopInDecorating(PBViewShop shop)
    {
        if (shop == null) return false;
        bool isInDecorating = false;
        foreach (var effect in shop.effects)
        {
             // An effect whose operation config id is 6 marks decorating; ShopDecorationDaysLeft
             // uses the same test and returns 0 when no such effect exists.
             if (App.Game.GDHolder.GetShopOperationConfig(effect.effectId).id == 6)
            {
                isInDecorating = true;
                break;
            }
        }

        return isInDecorating;
    }

    public static int ShopDecorationDaysLeft(PBViewShop shop)
    {
        int daysLeft = 0;
        foreach (var effect in shop.effects)
        {
            if (App.Game.GDHolder.GetShopOperationConfig(effect.effectId).id == 6)
            {
                daysLeft = effect.daysLeft;
                break;
            }
        }

        return daysLeft;
    }

    public static int GetShopTotalSalary(PBViewShop shop)
    {
        int salary = 0;
        for (int i = 0; i < shop.employeeSlots.Count; i++)
        {
            PBShopEmployeeSlot slot = shop.employeeSlots[i];
            // Empty slots add nothing to the total.
            if (slot.employee != null)
            { 
                salary += slot.employee.current_salary;
            }
        }

        return salary;
    }

    public static bool IsDishOnMenu(PBViewShop shop, int dishId)
    {
        bool isOnMenu = false;
        foreach (var dish in shop.dishesOnMenu)
        {
            if (dish.type == dishId)
            {
                isOnMenu = true;
                break;
            }
        }
        return isOnMenu;
    }

    public static int GetShopStorageLeftForIngridient(PBViewShop shop, int ingridient)
    {
        int usedup = 0;
        foreach (var v in shop.ingredients)
        {
            if (v.type == ingridient)
            {
                usedup = v.count;
                break;
            }
        }
        // Subtracts this ingredient's count from the shop-wide storageCapacity; with capacity 50
        // and count 20 the result is 30, and an ingredient the shop lacks leaves the full 50.
        return shop.storageCapacity - usedup;
    }

    public static int GetMostExpensiveDishOnMenu(PBViewShop shop)
    {
        int dishId = 0;
        int max_price = 0;
        foreach (var v in shop.dishesOnMenu)
        {
            int price = v.price;
            // The strict comparison keeps the first dish on ties, and a menu with no positive
            // price gives 0.
            if (price > max_price)
            {
                max_price = price;
                dishId = v.type;
            }
        }

        return dishId;
    }

    public static int GetMostCheapDishOnMenu(PBViewShop shop)
    {
        int dishId = 0;
        // With 999 as the starting bound, dishes priced 999 or more are never picked; for prices
        // 30, 20, 20 the first dish priced 20 is returned.
        int min_price = 999;
        foreach (var v in shop.dishesOnMenu)
        {
            if (v.price < min_price)
            {
                min_price = v.price;
                dishId = v.type;
            }
        }

        return dishId;
    }
}
