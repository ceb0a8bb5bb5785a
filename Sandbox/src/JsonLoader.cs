/*
 * Loads the static config tables. Every loadX method names one table and hands its caller's list
 * to Load, which parses the whole file as a list of rows and appends them. loadPeople then builds
 * the derived fields of each row. loadGameCfg instead writes each key of one JSON object, through
 * reflection, into the GameConfig static field of the same name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// Reads the config tables for PBConf. Each table is one JSON file under Resources/Data: an array
/// of rows whose keys are the row class's public fields. gameConfig.json is an object whose keys
/// are names of GameConfig static fields.
/// </summary>
public class JsonLoader
{
    /// <summary>
    /// Rows are appended, so rows already in the list stay, and loading a table twice gives each
    /// row twice. The list must exist beforehand. A missing asset leaves asset null, so reading its
    /// text throws.
    /// </summary>
    private static void Load<T>(string table, List<T> list)
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + table);
        list.AddRange(JsonMapper.ToObject<List<T>>(asset.text));
    }

    /// <summary>
    /// The list is passed by ref, but only its contents change; the reference itself is never
    /// replaced.
    /// </summary>
    public static void loadNBGuideDetails(ref List<GuideDetailConf> list) { Load("nbGuideDetails", list); }
    public static void loadRoomDecorations(ref List<DecoConfig> list) { Load("roomDecorations", list); }
    public static void loadScenario(ref List<PBScenarioConf> list) { Load("scenario", list); }
    public static void loadSkills(ref List<SkillConfig> list) { Load("skills", list); }
    public static void loadShops(ref List<ShopConfig> list) { Load("shops", list); }
    public static void loadShopLevels(ref List<ShopLevelConfig> list) { Load("shopLevels", list); }
    public static void loadIngredients(ref List<IngredientConfig> list) { Load("ingredients", list); }
    public static void loadDishes(ref List<DishConfig> list) { Load("dishes", list); }
    public static void loadObjectLevels(ref List<ObjectLevelConfig> list) { Load("objectLevels", list); }
    public static void loadRandomNames(ref List<randomNamesConfig> list) { Load("randomNames", list); }
    public static void loadFAQ(ref List<GameConfig.FAQItem> list) { Load("faq", list); }
    public static void loadAchievement(ref List<AchievementConfig> list) { Load("achievements", list); }
    public static void loadDailyTask(ref List<DailyTaskConfig> list) { Load("dailyTasks", list); }
    public static void loadMainTask(ref List<MainTaskConfig> list) { Load("mainTasks", list); }
    public static void loadBuildingNames(ref List<cityBuildingNameConfig> list) { Load("buildingNames", list); }
    public static void loadEquips(ref List<EquipmentConfig> list) { Load("equips", list); }
    public static void loadUnlock(ref List<UnlockConfig> list) { Load("unlocks", list); }
    public static void loadInstances(ref List<InstanceConfig> list) { Load("instances", list); }
    public static void loadClothes(ref List<ClothConfig> list) { Load("clothes", list); }
    public static void loadCustomerBehaviors(ref List<CustomerSpecialBehaviorConfig> list) { Load("customerBehaviors", list); }
    public static void loadWorldEvents(ref List<WorldEventConfig> list) { Load("worldEvents", list); }
    public static void loadBagItems(ref List<BagItemConfig> list) { Load("bagItems", list); }
    public static void loadCareers(ref List<CareerConfig> list) { Load("careers", list); }
    public static void loadRoleWish(ref List<RoleWishConfig> list) { Load("roleWishes", list); }
    public static void loadOperations(ref List<OperationConfig> list) { Load("operations", list); }
    public static void loadChatQuiz(ref List<ChatQuizConfig> list) { Load("chatQuiz", list); }
    public static void loadQuery(ref List<QueryConfig> list) { Load("query", list); }
    public static void LoadUIHelp(ref List<UIHelpConfig> list) { Load("uiHelp", list); }

    /// <summary>
    /// People rows carry their looks as the flat list rawBodyParts and their dishes as the
    /// parallel lists dishes/dishExps; both are turned into the built fields here.
    /// </summary>
    public static void loadPeople(ref List<PeopleConfig> list)
    {
        Load("people", list);
        // This walks the whole list, so rows that were in it before the load are built again too.
        foreach (PeopleConfig people in list)
        {
            people.InitBodyParam();
            people.InitDishes();
        }
    }

    public static void loadGameCfg()
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/gameConfig");
        JsonData data = JsonMapper.ToObject(asset.text);
        foreach (string key in data.Keys)
        {
            // Private static fields are matched as well. A key with no such field leaves field
            // null, and the SetValue below then throws.
            FieldInfo field = typeof(GameConfig).GetField(key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            JsonData value = data[key];
            if (value.IsArray)
            {
                // Arrays are written back to JSON text and mapped onto the field's declared type.
                field.SetValue(null, JsonMapper.ToObject(value.ToJson(), field.FieldType));
            }
            else
            {
                // Other values go through Convert.ChangeType. A string is used as its text and
                // anything else as its JSON text, so 12 becomes "12" and then the int 12, and true
                // becomes "true" and then the bool. The invariant culture makes "0.5" read with a
                // dot whatever the device locale.
                field.SetValue(null, Convert.ChangeType(value.IsString ? (string)value : value.ToJson(), field.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }
}
