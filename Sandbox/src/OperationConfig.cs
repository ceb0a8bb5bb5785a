/*
 * Defines plain data records for shop levels and shop operations, and integer codes for operation
 * categories. OperationConfig.Name resolves localized text from the record id rather than
 * returning the loaded name field.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShopLevelConfig
{
    public int id;
    public int shopId;
    public int level;
    public int exp;
    public List<int> newRecipes;
    public int rewardCount;
    public int rewardType;
    public int dialogueId;
    public int twoDishPossiblity;
    public int threeDishPossiblity;
}

public class OperationCategory
{
    /// <summary>
    /// These are mutable static fields rather than const, so callers read the current value at
    /// runtime.
    /// </summary>
    public static int yaohe = 1;
    public static int discount = 2;
    public static int give = 3;
    public static int free = 4;
}

public class OperationConfig
{
    public int id;
    public int category;
    public string name;
    public string desc;
    public int costType;
    public int costValue;
    public int effectType;
    public float effectValue;
    public string effectDesc;

    public string Name
    {
        get
        {
            // The text key is built from id alone, so the name field plays no part in what is
            // shown.
            return App.StringResCtrl.GetMutiText("shopBffName_"+ id);
        }
    }
}
