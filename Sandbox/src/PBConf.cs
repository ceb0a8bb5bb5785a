/*
 * Holds every game configuration table as a serializable set of lists and fills them all when it
 * is constructed. The constructor calls one private wrapper per table in a fixed order. Each
 * wrapper hands its list to a JsonLoader method by reference, so the loader can fill the existing
 * list or swap in a new one. One wrapper loads two shop tables, and the game config step passes no
 * list at all. Building an instance therefore performs all of this config loading in one go.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PBConf
{
    /// <summary>
    /// The constructor never sets this, so it stays 0 unless it is assigned after construction.
    /// </summary>
    public int version = 0;
    /// <summary>
    /// Every list field gets an empty list from its initializer, which runs before the constructor
    /// body, so each loader receives a non-null list through its ref argument.
    /// </summary>
    public List<PeopleConfig> peoples = new List<PeopleConfig>();
    public List<IngredientConfig> ingredients = new List<IngredientConfig>();
    public List<EquipmentConfig> equips = new List<EquipmentConfig>();
    public List<DishConfig> dishes = new List<DishConfig>();
    public List<InstanceConfig> instances = new List<InstanceConfig>();
    public List<ShopConfig> shops = new List<ShopConfig>();
    public List<ShopLevelConfig> shopLevels = new List<ShopLevelConfig>();
    public List<SkillConfig> skills = new List<SkillConfig>();
    public List<ClothConfig> clothes = new List<ClothConfig>();
    public List<PBScenarioConf> plots = new List<PBScenarioConf>();
    public List<GuideDetailConf> nbGuideDetails = new List<GuideDetailConf>();
    public List<ObjectLevelConfig> levels = new List<ObjectLevelConfig>();
    public List<randomNamesConfig> names = new List<randomNamesConfig>();
    public List<cityBuildingNameConfig> buildingNames = new List<cityBuildingNameConfig>();
    public List<CustomerSpecialBehaviorConfig> customerBehaviors = new List<CustomerSpecialBehaviorConfig>();
    public List<WorldEventConfig> worldEvents = new List<WorldEventConfig>();
    public List<BagItemConfig> bagItems = new List<BagItemConfig>();
    public List<CareerConfig> careers = new List<CareerConfig>();
    public List<RoleWishConfig> roleWishes = new List<RoleWishConfig>();
    public List<OperationConfig> shopOperations = new List<OperationConfig>();
    public List<ChatQuizConfig> chatQuestions = new List<ChatQuizConfig>();
    public List<UnlockConfig> unlocks = new List<UnlockConfig>();
    public List<QueryConfig> queyQuestions = new List<QueryConfig>();
    public List<GameConfig.FAQItem> faqs = new List<GameConfig.FAQItem>(); 
    public List<AchievementConfig> achievements = new List<AchievementConfig>();
    public List<DailyTaskConfig> dailyTasks = new List<DailyTaskConfig>();
    public List<MainTaskConfig> mainTasks = new List<MainTaskConfig>();
    public List<UIHelpConfig> uiHelps = new List<UIHelpConfig>();
    public List<DecoConfig> decos = new List<DecoConfig>();
    /// <summary>
    /// The loaders run strictly one after another in the order written. An exception from any of
    /// them propagates out of the constructor, so no partly loaded PBConf is handed back.
    /// </summary>
    public PBConf()
    {
        CreateSkills();
        CreatePeople();
        CreateIngredients();
        CreateDishes();
        CreateEquips();
        CreateShops();
        CreateInstances();
        CreateClothes();
        CreateScenario();
        CreateNBGuideDetails();
        CreateLevels();
        CreateNames();
        CreateBuildingNames();
        CreateCustomerBehaviors();
        CreateWorldEvents();
        CreateBagItems();
        CreateCareers();
        LoadRoleWish();
        LoadOperations();
        LoadChatQuiz();
        // Unlike the other steps, this one passes no list, so whatever it loads is not stored in
        // any PBConf field.
        LoadGameCfg();
        LoadUnlock();
        LoadQuery();
        CreateFAQ();
        CreateAchievement();
        CreateDailyTask();
        CreateMainTask();
        LoadUIHelp();
        CreateRoomDecorations();
    }
    private void CreateNBGuideDetails() {
        JsonLoader.loadNBGuideDetails(ref nbGuideDetails);
    }

    private void CreateRoomDecorations()
    {
        JsonLoader.loadRoomDecorations(ref decos);
    }

    private void CreateScenario()
    {
        JsonLoader.loadScenario(ref plots);
    }

    private void CreateSkills()
    {   
        JsonLoader.loadSkills(ref skills);
    }

    private void CreateShops()
    {
        // The shop table is loaded first, then the per-level shop table that shop level-ups are
        // checked against.
        JsonLoader.loadShops(ref shops);
        JsonLoader.loadShopLevels(ref shopLevels);
    }

    private void CreateIngredients()
    {
        JsonLoader.loadIngredients(ref ingredients);
    }

    private void CreateDishes()
    {
        JsonLoader.loadDishes(ref dishes);
    }

    private void CreateLevels()
    {
        JsonLoader.loadObjectLevels(ref levels);
    }

    private void CreateNames()
    {
        JsonLoader.loadRandomNames(ref names);
    }

    private void CreateFAQ()
    {
        JsonLoader.loadFAQ(ref faqs);
    }

    private void CreateAchievement()
    {
        JsonLoader.loadAchievement(ref achievements);
    }

    private void CreateDailyTask()
    {
        JsonLoader.loadDailyTask(ref dailyTasks);
    }

    private void CreateMainTask()
    {
        JsonLoader.loadMainTask(ref mainTasks);
    }

    private void CreateBuildingNames()
    {
        JsonLoader.loadBuildingNames(ref buildingNames);
    }

    private void CreateEquips()
    {
        JsonLoader.loadEquips(ref equips);
    }
    
    private void CreatePeople()
    {
        JsonLoader.loadPeople(ref peoples);
    }

    private void LoadUnlock()
    {
        JsonLoader.loadUnlock(ref unlocks);
    }

    private void CreateInstances()
    {
        JsonLoader.loadInstances(ref instances);
    }

    private void CreateClothes()
    {
        JsonLoader.loadClothes(ref clothes);
    }

    private void CreateCustomerBehaviors()
    {
        JsonLoader.loadCustomerBehaviors(ref customerBehaviors);
    }

    private void CreateWorldEvents()
    {
        JsonLoader.loadWorldEvents(ref worldEvents);
    }

    private void CreateBagItems()
    {
        JsonLoader.loadBagItems(ref bagItems);
    }

    private void CreateCareers()
    {
        JsonLoader.loadCareers(ref careers);
    }

    private void LoadGameCfg()
    {
        JsonLoader.loadGameCfg();
    }

    private void LoadRoleWish()
    {
        JsonLoader.loadRoleWish(ref roleWishes);
    }

    private void LoadOperations()
    {
        JsonLoader.loadOperations(ref shopOperations);
    }

    private void LoadChatQuiz()
    {
        JsonLoader.loadChatQuiz(ref chatQuestions);
    }

    private void LoadQuery()
    {
        JsonLoader.loadQuery(ref queyQuestions);
    }

    private void LoadUIHelp() {
        JsonLoader.LoadUIHelp(ref uiHelps);
    }
}
