/*
 * Defines unlock records carrying a level, functionId, hint flag and type. UnlockFunctions
 * supplies fixed integer ids from 1 to 20 with feature-style names.
 */
using UnityEngine;

public class UnlockConfig 
{
    public int id;
    public string name;
    public int level;
    public int functionId;
    public bool bShowHint;
    public int type;
}

public class UnlockFunctions
{
    /// <summary>
    /// These are const values, so they can appear in switch case labels and are baked into calling
    /// code at compile time.
    /// </summary>
    public const int cafe = 1;
    public const int city = 2;
    public const int takeOut = 3;
    public const int instanceTask = 4;
    public const int operation = 5;
    public const int behavior = 6;
    public const int cellPhone = 7;
    public const int bargin = 8;
    public const int combo = 9;
    public const int events = 10;
    public const int pedia = 11;
    public const int adv2Mana = 12;
    public const int bMana4MoreTime = 13;
    public const int popular = 14;
    public const int beatCustomer = 15;
    public const int chefContest = 16;
    public const int recruit = 17;
    public const int roomDeco = 18;
    public const int dailyTasks = 19;
    public const int useCardItem = 20;
}
