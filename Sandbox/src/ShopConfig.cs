/*
 * Holds one shop's setup, including opening cost, starting equipment and ingredients, output slot
 * count and base customer flow. Name and Desc fetch localized text keyed by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopConfig 
{
    public int id;
    public string name;
    public bool bPlayerUse;
    public bool bAvailable;
    public int newShopCost;

    public List<int> initialEquipments = new List<int>();
    public List<int> initialIngredients = new List<int>();
    public List<int> initialIngredientsSlotId = new List<int>();
    public string goodName;
    public int mainOutputSlotCount;
    public float basicCustomerFlow;

    public string Name
    {
        get
        {
            // Returns localized text rather than the name field, so the loaded name is not what is
            // displayed.
            return App.StringResCtrl.GetMutiText("shop_"+id);
        }
    }

    public string Desc
    {
        get
        {
            return App.StringResCtrl.GetMutiText("shopDesc_"+id);
        }
    }
}
