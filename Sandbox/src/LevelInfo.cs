/*
 * Holds the runtime model of one battle level: equipment, ingredients, output containers,
 * semi-products and dishes. Initialize builds most of these from the current shop's data and
 * configs. Static helpers find scene anchors by fixed hierarchy paths under "Background" with
 * GameObject.Find, which returns only active objects. Several group transforms are cached in
 * static fields the first time they are looked up and reused by later calls, including calls from
 * other LevelInfo objects. Most queries are linear scans that return the first match in list or
 * hierarchy order, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelInfo
{

    /// <summary>
    /// Filled by Initialize; its order decides which equipment the first-match searches below
    /// return.
    /// </summary>
    List<Equipment> equipments = new List<Equipment>();
    List<Ingredient> ingredients = new List<Ingredient>();
    List<Container> containers = new List<Container>();
    /// <summary>
    /// Semi-products are added and removed from outside through AddSemiIngedient and
    /// RemoveSemiIngedient, not by Initialize.
    /// </summary>
    List<SemiProductIngredient> semiIngredients = new List<SemiProductIngredient>();
    List<Dish> dishes = new List<Dish>();
    /// <summary>
    /// Static group transforms are filled on first lookup and then reused without another search.
    /// </summary>
    static public Transform customerSlotGroup;
    static public Transform customerQueueSlotGroup;
    public const int maxCustomerSlotCount = 4;
    static public Transform customerStart;
    static public Transform customerExit;
    static public Transform foodSlotGroup;
    static public Transform foodPathGroup;
    public const int maxFoodSlotCount = 4;
    static public Transform equipmentSlotGroup;
    public const int maxEquipmentSlotCount = 4;
    /// <summary>
    /// Found in Initialize and hidden when the user has no takeout orders; TakeOutBox returns it,
    /// or null if it was not found.
    /// </summary>
    private GameObject takeOutBoxGO;
	
	/// <summary>
	/// BattleMgr.Instance.CurrentShop must be set before this runs. For each shop equipment entry
	/// it creates objectCount Equipment objects numbered from 1, so a count of 3 gives instances 1,
	/// 2 and 3. A missing equipment or level config logs an error and returns at once. In that case
	/// ingredients, containers and the takeout box setup are skipped.
	/// </summary>
	public void Initialize()
	{
        Logger.LogBattle("initialize level info");
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        PBViewShop shopInfo = BattleMgr.Instance.CurrentShop;
        ShopConfig cfg = App.Game.GDHolder.GetShopConfig(shopInfo.type);

        {
            foreach (PBViewShopEquipment equipInfo in shopInfo.equipments)
            {
                EquipmentConfig equip = App.Game.GDHolder.GetEquipConfig(equipInfo.type);
                ObjectLevelConfig equipLvConfig  = App.Game.GDHolder.GetObjectLevelConfig(equipInfo.type, equipInfo.level);

                
                
                if (equip == null || equipLvConfig == null)
	            {
                    Logger.LogError("Error! cannot find equip or its level info: " + equipInfo.type + ", lv "+ equipInfo.level);
                    return;
	            }
                
                for (int j = 0; j < equipLvConfig.objectCount; j++)
                {
                    Equipment equipment = new Equipment();
                    equipment.Initialize(equip, equipInfo.level, j+1);
                    equipments.Add(equipment);
                }

            }

            foreach (PBViewShopIngedient ingredientInfo in shopInfo.ingredients)
            {
                Ingredient ingredient = null;
                IngredientConfig config = App.Game.GDHolder.GetIngredientConfig(ingredientInfo.type);
                // Kinds 1 to 3 take their slot from the shop data and are left out when slotID is
                // 0 or less; every other kind uses the fixed slot from its config.
                if (config.kind == 1 || config.kind == 2 || config.kind == 3)
                {
                    if (ingredientInfo.slotID <= 0)
                    {
                        continue;
                    }

                    ingredient = new Ingredient();
                    ingredient.Initialize(config, ingredientInfo.slotID);
                }
                else
                {
                    ingredient = new Ingredient();
                    ingredient.Initialize(config, config.slotID);
                }

                if (ingredient != null)
                {
                    ingredients.Add(ingredient);
                }
            }

            ShopConfig shopCfg = App.Game.GDHolder.GetShopConfig(BattleMgr.Instance.CurrentShop.type);
            if (shopCfg != null)
            {
                // One Container per main output slot, with ids starting at 1 to match the "slot"
                // names FindMainQueueOutputSlot looks up.
                for (int i = 0; i < shopCfg.mainOutputSlotCount; i++)
                {
                    Container container = new Container();
                    container.Initialize(i + 1);
                    containers.Add(container);
                }
            }

            int findResult = 1;
            takeOutBoxGO = GameObject.Find("Background/takeOutScreen");
            // The box is hidden only when it exists and the user's takeout flag is off; otherwise
            // it keeps its scene state.
            if (takeOutBoxGO!=null && !dataSys.viewUser.bTakeoutOrder)
            {
                takeOutBoxGO.SetActive(false);
            }
            if (findResult == 0)
            {
                Logger.LogError("Error! initialize level failed, because shop type " + BattleMgr.Instance.CurInstance.shopType + " is not valid for this player in instance " + BattleMgr.Instance.CurInstance.id);
            }
        }

	}

    /// <summary>
    /// Each equipment must already have its Comp. Clear only hides these bars and leaves every list
    /// intact.
    /// </summary>
    public void HideAllEquipmentPBar()
    {
        foreach (var equ in equipments)
        {
            equ.Comp.HidePBar();
        }
    }
    public void Clear()
    {
        HideAllEquipmentPBar();
    }

    /// <summary>
    /// Returns the first child slot, in hierarchy order, that is not taken, or null when all are
    /// taken. Every child needs a SceneSlot component.
    /// </summary>
    static public SceneSlot FindEmptyCustomerSlot()
    {
        SceneSlot result = null;

        if (customerSlotGroup == null)
        {
            customerSlotGroup = GameObject.Find("Background/CustomerSlots").transform;
        }

        if (customerSlotGroup != null)
        {
            for (int i = 0; i < customerSlotGroup.childCount; i++)
            {
                Transform childTrans = customerSlotGroup.GetChild(i);
                SceneSlot slot = childTrans.GetComponent<SceneSlot>();
                if (!slot.bTaken)
                {
                    result = slot;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Looks under the child "lv" plus queueCount for the child "queue" plus queueId; for example,
    /// queueId 2 and queueCount 3 find "lv3/queue2".
    /// </summary>
    static public SceneSlot GetCustomerQueueSlot(int queueId, int queueCount)
    {
        SceneSlot result = null;

        if (customerQueueSlotGroup == null)
        {
            customerQueueSlotGroup = GameObject.Find("Background/QueueSlots").transform;
        }

        if (customerQueueSlotGroup != null)
        {
            string queLvName = "lv" + queueCount;
            string queName = "queue" + queueId;
            Transform queLvTrans = customerQueueSlotGroup.Find(queLvName);
            for (int i = 0; i < queLvTrans.childCount; i++)
            {
                Transform childTrans = queLvTrans.GetChild(i);
                if (childTrans.name == queName)
                {
                    result = childTrans.GetComponent<SceneSlot>();
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Shares the foodPathGroup cache with FindCustomerPath and returns the first untaken path
    /// slot.
    /// </summary>
    static public SceneSlot FindEmptyCustomerPath()
    {
        SceneSlot result = null;

        if (foodPathGroup == null)
        {
            foodPathGroup = GameObject.Find("Background/CustomerPaths").transform;
        }

        if (foodPathGroup != null)
        {
            for (int i = 0; i < foodPathGroup.childCount; i++)
            {
                Transform childTrans = foodPathGroup.GetChild(i);
                SceneSlot slot = childTrans.GetComponent<SceneSlot>();
                if (!slot.bTaken)
                {
                    result = slot;
                    break;
                }
            }
        }
        return result;
    }


    /// <summary>
    /// With a single instance, returns the first free slot among the first min(childCount,
    /// outputCount) children; 4 children with outputCount 2 check only the first two. With several
    /// instances, each instance owns only the child at SlotID minus 1, so SlotID 3 maps to child
    /// index 2, and it is returned only if free. Any other instance count is logged.
    /// </summary>
    public SceneSlot FindEmptyOutputSlotByEquip(Equipment e)
    {
        SceneSlot result = null;
        Transform findGroup = null;
        if (findGroup == null)
        {
            findGroup = GameObject.Find("Background/OperationArea/Equipment_" + e.Config.id + "/lv" + e.Level + "/Outputs/").transform;
        }

        if (findGroup != null)
        {
            if (e.InstanceCount == 1)
            {
                int count = Mathf.Min(findGroup.childCount, e.LevelConfig.outputCount);
                for (int i = 0; i < count; i++)
                {
                    Transform childTrans = findGroup.GetChild(i);
                    SceneSlot slot = childTrans.GetComponent<SceneSlot>();
                    if (!slot.bTaken)
                    {
                        result = slot;
                        break;
                    }
                }
            }
            else if (e.InstanceCount > 1)
            {
                Transform childTrans = findGroup.GetChild(e.SlotID - 1);
                if (childTrans != null)
                {
                    SceneSlot slot = childTrans.GetComponent<SceneSlot>();
                    if (!slot.bTaken)
                    {
                        result = slot;
                    }
                }
            }
            else
            {
                Logger.LogError("error!");
            }

        }
        return result;
    }



    /// <summary>
    /// Counts free slots among the same first min(childCount, outputCount) children, using the
    /// level config of the first equipment of that type in the list.
    /// </summary>
    public int GetEmptyOutputSlotCountByEquip(int equipId, int level) //某装备空闲货位数
    {
        int count = 0;
        Transform findGroup = null;
        if (findGroup == null)
        {
            findGroup = GameObject.Find("Background/OperationArea/Equipment_" + equipId + "/lv" + level + "/Outputs/").transform;
        }

        if (findGroup != null)
        {
            Equipment e = GetEquipmentByType(equipId);
            int childCount = Mathf.Min(findGroup.childCount, e.LevelConfig.outputCount);
            for (int i = 0; i < childCount; i++)
            {
                Transform childTrans = findGroup.GetChild(i);
                SceneSlot slot = childTrans.GetComponent<SceneSlot>();
                if (!slot.bTaken)
                {
                    count++;
                }
            }

        }
        return count;
    }

    /// <summary>
    /// Searches the group "OutputSlots_" plus equipId for a child named "slot" plus slotIdx. It
    /// logs and returns null when the group is missing, and returns null when no child matches.
    /// </summary>
    static public SceneSlot GetOutputSlotByIdxAndEquip(int slotIdx, int equipId)
    {
        SceneSlot result = null;
        Transform findGroup = null;

        if (findGroup == null)
        {
            GameObject findGo = GameObject.Find("Background/OperationArea/OutputSlots_" + equipId);
            if (findGo == null)
            {
                Logger.LogError("find empty output slot error! invalid output type: " + equipId);
                return null;
            }
            findGroup = findGo.transform;
        }

        if (findGroup != null)
        {
            for (int i = 0; i < findGroup.childCount; i++)
            {
                Transform childTrans = findGroup.GetChild(i);
                string lookFor = "slot" + slotIdx;
                if (childTrans.name.Equals(lookFor))
                {
                    result = childTrans.GetComponent<SceneSlot>();
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Matches the child name exactly, so pathIdx 1 finds only "path1".
    /// </summary>
    static public Transform FindCustomerPath(int pathIdx)
    {
        Transform result = null;

        if (foodPathGroup == null)
        {
            foodPathGroup = GameObject.Find("Background/CustomerPaths").transform;
        }

        if (foodPathGroup != null)
        {
            string lookFor = "path" + pathIdx;
            for (int i = 0; i < foodPathGroup.childCount; i++)
            {
                Transform childTrans = foodPathGroup.GetChild(i);
                if (childTrans.name.Equals(lookFor))
                {
                    result = childTrans;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Matches the child name "slot" plus slotIdx inside the cached customer slot group.
    /// </summary>
    static public Transform FindCustomerSlot(int slotIdx)
    {
        Transform result = null;

        if (customerSlotGroup == null)
        {
            customerSlotGroup = GameObject.Find("Background/CustomerSlots").transform;
        }

        if (customerSlotGroup != null)
        {
            string lookFor = "slot" + slotIdx;
            for (int i = 0; i < customerSlotGroup.childCount; i++)
            {
                Transform childTrans = customerSlotGroup.GetChild(i);
                if (childTrans.name.Equals(lookFor))
                {
                    result = childTrans;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the full path in one string; id 5, level 2 and slot 1 give
    /// "Background/OperationArea/Equipment_5/lv2/Slots/slot1". It is null, with a log, when that
    /// object is absent or inactive.
    /// </summary>
    static public Transform FindEquipmentSlot(int id, int level, int slotIdx)
    {
        string findString = slotIdx.ToString();
        GameObject obj = GameObject.Find("Background/OperationArea/Equipment_" + id + "/lv" + level + "/Slots/slot" + findString);

        if (obj == null)
        {
            Logger.LogError("find equipment slot error! invalid output type: " + id);
            return null;
        }

        return obj.transform;
    }

    /// <summary>
    /// Same path shape as FindEquipmentSlot, but under the equipment level's "Outputs" group.
    /// </summary>
    static public Transform FindEquipmentOutputSlot(int id, int level, int slotIdx)  //找到机器输出的槽。
    {
        string findString = slotIdx.ToString();
        GameObject obj = GameObject.Find("Background/OperationArea/Equipment_" + id + "/lv" + level + "/Outputs/slot" + findString);

        if (obj == null)
        {
            Logger.LogError("find empty output slot error! invalid output type: " + id);
            return null;
        }

        return obj.transform;
    }

    /// <summary>
    /// Main output slots are numbered like the containers Initialize creates, starting at 1.
    /// </summary>
    static public Transform FindMainQueueOutputSlot(int slotIdx)
    {
        string findString = slotIdx.ToString();
        GameObject obj = GameObject.Find("Background/OperationArea/MainOutputs/slot" + findString);

        if (obj == null)
        {
            Logger.LogError("find empty output slot error! slotIdx: " + slotIdx);
            return null;
        }

        return obj.transform;
    }

    /// <summary>
    /// Returns the first container whose component's slot is free, or null; each container must
    /// already have its Comp.
    /// </summary>
    public Container FindIdleMainQueueOutputContainer()
    {
        Container idleContainer = null;
        foreach (var cont in containers)
        {
            if (!cont.Comp.MySlot.bTaken)
            {
                idleContainer = cont;
                break;
            }
        }
        return idleContainer;
    }

    static public Transform FindIngredientSlot(int id, int level, int slotIdx)
    {
        string findString = slotIdx.ToString();
        GameObject obj = GameObject.Find("Background/OperationArea/Ingredient_" + id + "/lv" + level + "/Slots/slot" + findString);

        if (obj == null)
        {
            Logger.LogError("find empty output slot error! invalid output type: " + id);
            return null;
        }

        return obj.transform;
    }

    /// <summary>
    /// Kind 2 searches "fruit" and kind 3 "others"; any other kind falls back to "tea".
    /// </summary>
    static public Transform FindCustomIngredientSlot(int kind, int level, int slotIdx)
    {
        string findString = slotIdx.ToString();
        string searchPath = "tea";
        if (kind == 2)
        {
            searchPath = "fruit";
        }
        else if (kind == 3)
        {
            searchPath = "others";
        }

        GameObject obj = GameObject.Find("Background/OperationArea/IngredientGroup/" + searchPath + "/lv" + level + "/slot" + findString);

        if (obj == null)
        {
            Logger.LogError("find empty output slot error! invalid output kind: " + kind + " lv: " + level + " slot: " + slotIdx);
            return null;
        }

        return obj.transform;
    }

    /// <summary>
    /// Cached after the first successful find; later calls return the same transform.
    /// </summary>
    static public Transform GetCustomerStart()
    {
        if (customerStart == null)
        {
            customerStart = GameObject.Find("Background/Customer_start").transform;
        }
        return customerStart;
    }

    static public Transform GetCustomerExit()
    {
        if (customerExit == null)
        {
            customerExit = GameObject.Find("Background/Customer_exit").transform;
        }
        return customerExit;
    }

    /// <summary>
    /// No duplicate check is made, so adding the same object twice stores it twice.
    /// </summary>
    public void AddSemiIngedient(SemiProductIngredient newOne)
    {
        semiIngredients.Add(newOne);

    }

    /// <summary>
    /// Removes one occurrence; removing an object that is not in the list does nothing.
    /// </summary>
    public void RemoveSemiIngedient(SemiProductIngredient one)
    {
        if (semiIngredients.Contains(one))
        {
            semiIngredients.Remove(one);
        }
    }

    public void AddDish(Dish newOne)
    {

        dishes.Add(newOne);
    }


    /// <summary>
    /// Removes one occurrence; a dish that is not in the list is ignored.
    /// </summary>
    public void RemoveDish(Dish one)
    {
        if (dishes.Contains(one))
        {
            dishes.Remove(one);
        }
    }


    /// <summary>
    /// Returns the first equipment of this type with no current production. Equipment that keeps
    /// output in itself must also hold no output. DoClick uses it for starter ingredients.
    /// </summary>
    public Equipment FindIdleEquipment(int type)
    {
        Equipment result = null;
        for (int i = 0; i < equipments.Count; i++)
        {
            Equipment equip = equipments[i];
            if ((equip.CurProduction == null) && (equip.Config.id == type))
            {
                if ((!equip.Config.bOutputInSelf) || ((equip.Config.bOutputInSelf) && (equip.CountOfOutputInSelf == 0)))
                {
                    result = equip;
                    break;
                }

            }
        }
        return result;
    }

    public List<Equipment> Equipments
    {
        get
        {
            return equipments;
        }
    }

    /// <summary>
    /// Returns the first equipment of the type in list order, whatever its state, or null.
    /// </summary>
    public Equipment GetEquipmentByType( int type)
    {
        Equipment result = null;
        foreach (var equip in equipments)
        {
            if (equip.Config.id == type)
            {
                result = equip;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first equipment whose running production's servable dish is this config;
    /// equipment without a production is skipped.
    /// </summary>
    public Equipment FindProductionOfDish( DishConfig dishCfg)
    {
        Equipment result = null;
        foreach (var equip in equipments)
        {
            if (equip.CurProduction != null)
            {
                if (equip.CurProduction.GetPossibleDishCanServe() == dishCfg)
                {
                    result = equip;
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Among productions that could still yield the dish, picks the one with the fewest possible
    /// dishes; counts 4 and 2 pick the one with 2. The comparison is strict, so ties keep the
    /// earlier equipment, and a production with 100 or more possibilities is never picked.
    /// </summary>
    public Equipment FindEquipOfMostPossibleOfDish(DishConfig dishCfg)
    {
        Equipment result = null;
        List<Production> allProductions = new List<Production>();
        foreach (var equip in equipments)
        {
            if (equip.CurProduction != null)
            {
                if (equip.CurProduction.possibleDishes.Contains(dishCfg))
                {
                    allProductions.Add(equip.CurProduction);
                }
            }
        }

        int maxPossibleCounts = 100;
        foreach (var pro in allProductions)
        {
            if (pro.possibleDishes.Count < maxPossibleCounts)
            {
                maxPossibleCounts = pro.possibleDishes.Count;
                result = pro.CurEquipment;

            }
        }
        return result;
    }

    /// <summary>
    /// The finders below compare Config.id and return the first match in list order, or null when
    /// nothing matches.
    /// </summary>
    public SemiProductIngredient FindSemiIngredient(int ingredientType)
    {
        SemiProductIngredient result = null;
        foreach (var i in semiIngredients)
        {
            if (i.Config.id == ingredientType)
            {
                result = i;
                break;
            }
        }
        return result;
    }
    public Ingredient FindIngredient(int ingredientType)
    {
        Ingredient result = null;
        foreach (var i in ingredients)
        {
            if (i.Config.id == ingredientType)
            {
                result = i;
                break;
            }
        }
        return result;
    }
    public Equipment FindEquipment(int equipType)
    {
        Equipment result = null;
        foreach (var i in equipments)
        {
            if (i.Config.id == equipType)
            {
                result = i;
                break;
            }
        }
        return result;
    }
    public Dish FindDish(int dishType)
    {
        Dish result = null;
        foreach (var i in dishes)
        {
            if (i.Config.id == dishType)
            {
                result = i;
                break;
            }
        }
        return result;
    }
    public GameObject TakeOutBox
    {
        get
        {
            return takeOutBoxGO;
        }
    }
}
