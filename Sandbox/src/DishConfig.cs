/*
 * Holds one dish recipe as data: a category, figures used for pricing and rareness, and an ordered
 * list of ProductionSteps, each naming an ingredient, a piece of equipment or a gesture. Most
 * query methods walk the steps in list order. When a step's ingredient is of the semi kind, they
 * go one level down into the matching semi-dish config from App.Game.GDHolder, so results list the
 * ingredients and equipment inside it rather than the semi item. Shop-aware methods take the shop
 * from the active BuildState, or else from BattleMgr.Instance.CurrentShop, and ask DataSysShop
 * whether items are owned or ready. CalcRareness must run after steps and rarenessModifier are
 * filled, because training time and cook score are both derived from rareness.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DishConfig
{
    public int id;
    public string name;

    /// <summary>
    /// Category codes compared against the category field; they are static fields, not constants,
    /// so they cannot serve as switch case labels.
    /// </summary>
    public static class DishCategory
    {
        public static int dish_tea = 1;
        public static int dish_fruitTea = 2;
        public static int dish_juice = 3;
        public static int dish_cheeseTea = 4;
        public static int dish_Sorbet = 5;
        public static int dish_milkShake = 6;
        public static int dish_milkTea = 7;
        public static int dish_speical = 8;
        public static int dish_localTea = 9;
        public static int dish_dessert = 10;
    }

    /// <summary>
    /// Holds a DishCategory code; CompareWish sorts dishes on this value in ascending order.
    /// </summary>
    public int category;

    public bool bTotalTimeLimit;

    public float minTotalTime;

    public float maxTotalTime;

    public bool bDragIntoContainerToComplete;

    public int orderPossibility;

    public bool bSemiProduct;

    public int ingredientForSemiProduct;

    public int shopID;

    public bool bHot;

    public string desc;

    public bool bMakeByNPC;

    public bool bOpen;

    /// <summary>
    /// Written by CalcRareness; GetTrainMinute multiplies it by 60 and GetDishCookScore by 10.
    /// </summary>
    public int rareness;

    /// <summary>
    /// Set by CalcRareness only when GDHolder finds a skill for this dish; otherwise it keeps
    /// whatever value it already had.
    /// </summary>
    public int skillId;

    /// <summary>
    /// Added to the counted ingredients in CalcRareness, so it can raise or lower the final
    /// rareness.
    /// </summary>
    public int rarenessModifier;

    public int unlock4ShopLevel;

    /// <summary>
    /// One entry of a recipe. An ingredientID or equipmentID of 0 or less means the step has none;
    /// the lookup methods test for values above zero, while CalcRareness tests for nonzero.
    /// </summary>
    public class ProductionStep
    {
        public int ingredientID;

        public int equipmentID;

        public int gestureID;

        public int order;

        public List<int> possibleOrders = new List<int>();

        public bool bTimeLimit;

        public float maxTime;

        public bool bAutoNextStep;

        public bool bCanSkip;

        public bool bIgnoreOrder;

        public float timeModifier = 1f;
    }

    /// <summary>
    /// Ordered recipe. The stepId taken by the GetStep* methods is the 1-based position in this
    /// list, so stepId 1 means steps[0].
    /// </summary>
    public List<ProductionStep> steps = new List<ProductionStep>();

    /// <summary>
    /// Localized name looked up under the key "dish_" followed by the id, e.g. id 12 gives
    /// "dish_12"; the name field is not read here.
    /// </summary>
    public string Name
    {
        get
        {
            return App.StringResCtrl.GetMutiText("dish_" + this.id);
        }
    }
    /// <summary>
    /// Rareness is the number of steps whose ingredient config has kind 1, 2, 3 or 4, plus
    /// rarenessModifier. E.g. three steps of which two have such kinds, with a modifier of 1, give
    /// rareness 3.
    /// </summary>
    public void CalcRareness()
    {
        int semiCount = 0;
        foreach (var step in this.steps)
        {
            if (step.ingredientID != 0)
            {
                // A step whose ingredient has no config is simply not counted.
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config != null)
                {
                    if (config.kind == 1 || config.kind == 2 || config.kind == 3 || config.kind == 4)
                    {
                        semiCount++;
                    }
                }
            }
        }
        this.rareness = semiCount + this.rarenessModifier;
        // The skill lookup receives this object after rareness has been assigned, so it sees the
        // new value if it reads it.
        var skillConfig = App.Game.GDHolder.GetSkillForDish(this);
        if (skillConfig != null)
        {
            skillId = skillConfig.id;
        }
    }

    /// <summary>
    /// Returns the ingredient ID of the 1-based step stepId when that ingredient is of the semi
    /// kind, else 0. A stepId of 0, a negative one or one past the end matches no index and also
    /// yields 0; e.g. stepId 2 inspects steps[1].
    /// </summary>
    public int GetStepSemiIngredient(int stepId)
    {
        int result = 0;
        for (int i = 0; i < this.steps.Count; i++)
        {
            if (i + 1 == stepId)
            {
                var step = this.steps[i];
                if (step.ingredientID > 0)
                {
                    var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                    if (config.kind != IngredientConfig.IngredientKind.kind_none)
                    {
                        if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                        {
                            result = step.ingredientID;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// For the 1-based step stepId, returns the step's own ingredient ID, or, for a semi
    /// ingredient, an ingredient taken from the semi-dish's steps. Returns 0 when no step matches,
    /// the step has no ingredient, or its kind is kind_none.
    /// </summary>
    public int GetStepIngredient(int stepId)
    {
        int result = 0;
        for (int i = 0; i < this.steps.Count; i++)
        {
            if (i + 1 == stepId)
            {
                var step = this.steps[i];
                if (step.ingredientID > 0)
                {
                    var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                    if (config.kind != IngredientConfig.IngredientKind.kind_none)
                    {

                        if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                        {
                            var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                            // Only one level is followed, and every semi step with an ingredient
                            // overwrites result, so the last such ingredient in the semi-dish is
                            // returned.
                            for (int j = 0; j < semiConfig.steps.Count; j++)
                            {
                                var semiStep = semiConfig.steps[j];
                                if (semiStep.ingredientID > 0)
                                {
                                    var ingredientConfig = App.Game.GDHolder.GetIngredientConfig(semiStep.ingredientID);
                                    result = semiStep.ingredientID;
                                }
                            }
                        }
                        else
                        {
                            result = step.ingredientID;
                        }
                    }

                }

            }
        }
        return result;
    }
    /// <summary>
    /// Prefers the step's own equipment. Only when it has none and its ingredient is semi does it
    /// take the last equipment ID among the semi-dish's steps. Otherwise it returns 0.
    /// </summary>
    public int GetStepEquipment(int stepId)
    {
        int result = 0;
        for (int i = 0; i < this.steps.Count; i++)
        {
            if (i + 1 == stepId)
            {
                var step = this.steps[i];
                if (step.equipmentID > 0)
                {
                    result = step.equipmentID;

                }
                else
                {
                    if (step.ingredientID > 0)
                    {
                        var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                        if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                        {
                            var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                            for (int j = 0; j < semiConfig.steps.Count; j++)
                            {
                                var semiStep = semiConfig.steps[j];
                                if (semiStep.equipmentID > 0)
                                {
                                    result = semiStep.equipmentID;
                                }
                            }
                        }
                    }
                }

            }

        }
        return result;
    }
    /// <summary>
    /// Flattens the recipe into ingredient IDs in step order, keeping duplicates and replacing each
    /// semi ingredient by the ingredient IDs of its semi-dish steps. With bKindZero true,
    /// ingredients of kind_none are added as well.
    /// </summary>
    public List<int> GetIngredients(bool bKindZero = false)
    {
        List<int> result = new List<int>();
        var state = App.Game.GameStateMgr.ActiveState as BuildState;
        PBViewShop targetShop;
        if (state != null)
        {
            targetShop = state.currentShop;
        }
        else
        {
            targetShop = BattleMgr.Instance.CurrentShop;
        }
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (bKindZero || config.kind != IngredientConfig.IngredientKind.kind_none)
                {
                    // The semi item itself is not added. IDs inside the semi-dish are added as
                    // they are, without a second level of expansion even if they are semi again.
                    if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                    {
                        var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                        for (int j = 0; j < semiConfig.steps.Count; j++)
                        {
                            var semiStep = semiConfig.steps[j];
                            if (semiStep.ingredientID > 0)
                            {
                                var ingredientConfig = App.Game.GDHolder.GetIngredientConfig(semiStep.ingredientID);

                                result.Add(semiStep.ingredientID);


                            }
                        }
                    }
                    else
                    {
                        result.Add(step.ingredientID);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Scans the same flattened ingredients in order and stops at the first problem: status 1 with
    /// the ID when the shop does not have it, status 2 with the ID when it has it but it is not
    /// ready. Returns 0 with status 0 when every ingredient passes or the recipe is empty.
    /// </summary>
    public int GetNotOnMenuIngredient(PBViewShop viewShop, out int status)
    {
        status = 0;
        int result = 0;
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind != IngredientConfig.IngredientKind.kind_none)
                {
                    if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                    {
                        var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                        for (int j = 0; j < semiConfig.steps.Count; j++)
                        {
                            var semiStep = semiConfig.steps[j];
                            if (semiStep.ingredientID > 0)
                            {
                                var ingredientConfig = App.Game.GDHolder.GetIngredientConfig(semiStep.ingredientID);
                                // Both checks run before branching; readiness only decides the
                                // outcome when the ingredient is owned.
                                bool bGotIt = DataSysShop.ShopGotIngredient(semiStep.ingredientID, viewShop);
                                bool bMenu = DataSysShop.ShopIngredientReady(semiStep.ingredientID, viewShop);
                                if (!bGotIt)
                                {
                                    status = 1;
                                    result = ingredientConfig.id;
                                    return result;
                                }
                                else if (bGotIt && !bMenu)
                                {
                                    status = 2;
                                    result = ingredientConfig.id;
                                    return result;
                                }
                            }
                        }
                    }
                    else
                    {
                        bool bGotIt = DataSysShop.ShopGotIngredient(step.ingredientID, viewShop);
                        bool bMenu = DataSysShop.ShopIngredientReady(step.ingredientID, viewShop);
                        if (!bGotIt)
                        {
                            status = 1;
                            result = config.id;
                            return result;
                        }
                        else if (bGotIt && !bMenu)
                        {
                            status = 2;
                            result = config.id;
                            return result;
                        }
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Builds one line per flattened ingredient, each ending in a newline, so an empty recipe gives
    /// an empty string. With bDetail, the same two checks as GetNotOnMenuIngredient append a
    /// highlighted marker: one text for not owned, another for owned but not ready.
    /// </summary>
    public string GetIngredientsString(bool bDetail = false)
    {
        string result = "";

        // The shop comes from the build state when that state is active, otherwise from the battle
        // manager's current shop.
        var state = App.Game.GameStateMgr.ActiveState as BuildState;
        PBViewShop targetShop = null;
        if (state != null)
        {
            targetShop = state.currentShop;
        }
        else
        {
            targetShop = BattleMgr.Instance.CurrentShop;
        }
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind != IngredientConfig.IngredientKind.kind_none)
                {
                    if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                    {
                        var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                        for (int j = 0; j < semiConfig.steps.Count; j++)
                        {
                            var semiStep = semiConfig.steps[j];
                            if (semiStep.ingredientID > 0)
                            {
                                var ingredientConfig = App.Game.GDHolder.GetIngredientConfig(semiStep.ingredientID);
                                if (bDetail)
                                {
                                    bool bGotIt = DataSysShop.ShopGotIngredient(semiStep.ingredientID, targetShop);
                                    bool bMenu = DataSysShop.ShopIngredientReady(semiStep.ingredientID, targetShop);
                                    string extraStr = "";
                                    if (!bGotIt)
                                    {
                                        extraStr = GameConfig.highLightColorCode + "(未购买)" + "[-]";
                                    }
                                    else if (bGotIt && !bMenu)
                                    {
                                        extraStr = GameConfig.highLightColorCode + "(未配置)" + "[-]";
                                    }
                                    result += ingredientConfig.Name + extraStr + "\n";

                                }
                                else
                                {
                                    result += ingredientConfig.Name + "\n";
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bDetail)
                        {
                            bool bGotIt = DataSysShop.ShopGotIngredient(step.ingredientID, targetShop);
                            bool bMenu = DataSysShop.ShopIngredientReady(step.ingredientID, targetShop);
                            string extraStr = "";
                            if (!bGotIt)
                            {
                                extraStr = GameConfig.highLightColorCode + "(未购买)" + "[-]";
                            }
                            else if (bGotIt && !bMenu)
                            {
                                extraStr = GameConfig.highLightColorCode + "(未配置)" + "[-]";
                            }
                            result += config.Name + extraStr + "\n";
                        }
                        else
                        {
                            result += config.Name + "\n";
                        }
                    }

                }
            }
        }
        return result;
    }
    /// <summary>
    /// Gathers equipment IDs from the steps and, one level down, from semi-dish steps, keeping only
    /// the first occurrence of each, then writes one localized name per line. With bDetail,
    /// equipment the target shop lacks gets a highlighted marker.
    /// </summary>
    public string GetEquipmentString(bool bDetail = false)
    {
        string result = "";
        List<int> equipmentList = new List<int>();
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.equipmentID > 0)
            {
                // The Contains check keeps the list distinct while preserving first-seen order.
                if (!equipmentList.Contains(step.equipmentID))
                {
                    equipmentList.Add(step.equipmentID);
                }
            }
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                {
                    var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                    for (int j = 0; j < semiConfig.steps.Count; j++)
                    {
                        var semiStep = semiConfig.steps[j];
                        if (semiStep.equipmentID > 0)
                        {
                            if (!equipmentList.Contains(semiStep.equipmentID))
                            {
                                equipmentList.Add(semiStep.equipmentID);
                            }
                        }
                    }
                }
            }
        }

        // The shop is resolved after collection and is only read when bDetail is true.
        var state = App.Game.GameStateMgr.ActiveState as BuildState;
        PBViewShop targetShop = null;
        if (state != null)
        {
            targetShop = state.currentShop;
        }
        else
        {
            targetShop = BattleMgr.Instance.CurrentShop;
        }

        // Names appear in first-seen order; within one step, the step's own equipment comes before
        // that of its semi-dish.
        foreach (var equipId in equipmentList)
        {
            if (bDetail)
            {
                string missStr = DataSysShop.ShopGotEquipment(equipId, targetShop) ? "" : (GameConfig.highLightColorCode + "(缺)" + "[-]");
                result += App.Game.GDHolder.GetEquipConfig(equipId).Name + missStr + "\n";
            }
            else
            {
                result += App.Game.GDHolder.GetEquipConfig(equipId).Name + "\n";
            }

        }
        return result;
    }

    /// <summary>
    /// Uses the same distinct collection as GetEquipmentString, then keeps only equipment whose
    /// level-1 object config has a productionStepTime above zero.
    /// </summary>
    public List<int> GetTimeConsumptionEquipment()
    {
        List<int> equipmentList = new List<int>();
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.equipmentID > 0)
            {
                if (!equipmentList.Contains(step.equipmentID))
                {
                    equipmentList.Add(step.equipmentID);
                }
            }
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                {
                    var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                    for (int j = 0; j < semiConfig.steps.Count; j++)
                    {
                        var semiStep = semiConfig.steps[j];
                        if (semiStep.equipmentID > 0)
                        {
                            if (!equipmentList.Contains(semiStep.equipmentID))
                            {
                                equipmentList.Add(semiStep.equipmentID);
                            }
                        }
                    }
                }
            }
        }

        List<int> finalList = new List<int>();
        foreach (var equipId in equipmentList)
        {
            // Only level 1 is checked, whatever level a shop holds the equipment at.
            if (App.Game.GDHolder.GetObjectLevelConfig(equipId, 1).productionStepTime > 0f)
            {
                finalList.Add(equipId);
            }

        }
        return finalList;
    }
    /// <summary>
    /// Counts what GetTimeConsumptionEquipment would return, using the same collection and filter
    /// but without building the final list.
    /// </summary>
    public int GetTimeConsumptionEquipmentCount()
    {
        List<int> equipmentList = new List<int>();
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.equipmentID > 0)
            {
                if (!equipmentList.Contains(step.equipmentID))
                {
                    equipmentList.Add(step.equipmentID);
                }
            }
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                {
                    var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                    for (int j = 0; j < semiConfig.steps.Count; j++)
                    {
                        var semiStep = semiConfig.steps[j];
                        if (semiStep.equipmentID > 0)
                        {
                            if (!equipmentList.Contains(semiStep.equipmentID))
                            {
                                equipmentList.Add(semiStep.equipmentID);
                            }
                        }
                    }
                }
            }
        }

        int result = 0;
        foreach (var equipId in equipmentList)
        {
            if (App.Game.GDHolder.GetObjectLevelConfig(equipId, 1).productionStepTime > 0f)
            {
                result++;
            }

        }
        return result;
    }

    /// <summary>
    /// Unlike the other equipment methods, repeats are not removed, so equipment used in several
    /// steps is counted each time. Each config found adds its contribution, and each positive
    /// contribution also adds a growing bonus of 0, 1, 2 and so on. E.g. contributions 5, 0, 3, 4
    /// give 5+0, 0, 3+1, 4+2, a total of 15.
    /// </summary>
    public int GetEquipmentPrice()
    {
        int result = 0;
        List<int> equipmentList = new List<int>();
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.equipmentID > 0)
            {
                equipmentList.Add(step.equipmentID);
            }
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                {
                    var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                    for (int j = 0; j < semiConfig.steps.Count; j++)
                    {
                        var semiStep = semiConfig.steps[j];
                        if (semiStep.equipmentID > 0)
                        {
                            equipmentList.Add(semiStep.equipmentID);
                        }
                    }
                }
            }
        }
        int bonus = 0;
        for (int i = 0; i < equipmentList.Count; i++)
        {
            var id = equipmentList[i];
            var ec = App.Game.GDHolder.GetEquipConfig(id);
            // An ID with no config adds nothing and does not advance the bonus.
            if (ec != null)
            {
                result += ec.contribution;

                if (ec.contribution > 0)
                {
                    result += bonus;
                    bonus++;
                }

            }
        }
        return result;
    }

    /// <summary>
    /// Sums the level-1 basePrice of every flattened ingredient, duplicates included; an ingredient
    /// with no level config adds nothing.
    /// </summary>
    public int GetIngredientPrice()
    {
        int result = 0;
        List<IngredientConfig> ingredientList = new List<IngredientConfig>();
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind != IngredientConfig.IngredientKind.kind_none)
                {
                    if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                    {
                        var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                        for (int j = 0; j < semiConfig.steps.Count; j++)
                        {
                            var semiStep = semiConfig.steps[j];
                            if (semiStep.ingredientID > 0)
                            {
                                var ingredientConfig = App.Game.GDHolder.GetIngredientConfig(semiStep.ingredientID);
                                ingredientList.Add(ingredientConfig);
                            }
                        }
                    }
                    else
                    {
                        ingredientList.Add(config);
                    }
                }
            }
        }
        foreach (var ic in ingredientList)
        {
            // The price is always taken at level 1, independent of any shop.
            var objectLevelConfig = App.Game.GDHolder.GetObjectLevelConfig(ic.id, 1);
            if (objectLevelConfig != null)
            {
                result += objectLevelConfig.basePrice;
            }

        }
        return result;
    }

    /// <summary>
    /// Like GetIngredientPrice, but prices each ingredient at the level the given shop holds it.
    /// </summary>
    public int GetIngredientPriceForShop(PBViewShop shop)
    {
        int result = 0;
        List<IngredientConfig> ingredientList = new List<IngredientConfig>();
        for (int i = 0; i < this.steps.Count; i++)
        {
            var step = this.steps[i];
            if (step.ingredientID > 0)
            {
                var config = App.Game.GDHolder.GetIngredientConfig(step.ingredientID);
                if (config.kind != IngredientConfig.IngredientKind.kind_none)
                {
                    if (config.kind == IngredientConfig.IngredientKind.kind_semi)
                    {
                        var semiConfig = App.Game.GDHolder.GetSemiDishConfig(step.ingredientID);
                        for (int j = 0; j < semiConfig.steps.Count; j++)
                        {
                            var semiStep = semiConfig.steps[j];
                            if (semiStep.ingredientID > 0)
                            {
                                var ingredientConfig = App.Game.GDHolder.GetIngredientConfig(semiStep.ingredientID);
                                ingredientList.Add(ingredientConfig);
                            }
                        }
                    }
                    else
                    {
                        ingredientList.Add(config);
                    }
                }
            }
        }
        foreach (var ic in ingredientList)
        {
            var viewShopIngredient = DataSysShop.GetShopIngredient(ic.id, shop);
            // Level 1 is used when DataSysShop has no record of the ingredient for this shop.
            int lvl = 1;
            if (viewShopIngredient != null)
            {
                lvl = viewShopIngredient.level;

            }
            var objectLevelConfig = App.Game.GDHolder.GetObjectLevelConfig(ic.id, lvl);
            if (objectLevelConfig != null)
            {
                result += objectLevelConfig.basePrice;
            }

        }
        return result;
    }

    /// <summary>
    /// Ingredient cost counts twice and all prices are taken at level 1. E.g. ingredients 10,
    /// equipment 7 and a dish base price of 20 give 10*2+7+20 = 47.
    /// </summary>
    public int GetDishOriginalPrice()
    {
        int ingredientprice = this.GetIngredientPrice();
        int equipmentPrice = this.GetEquipmentPrice();
        var dishObjConfig = App.Game.GDHolder.GetObjectLevelConfig(this.id, 1);
        return ingredientprice * 2 + equipmentPrice + dishObjConfig.basePrice;
    }
    /// <summary>
    /// Picks uniformly from GDHolder.GetDishIngredients(id, false). Unity's integer Random.Range
    /// excludes its upper bound, so the index stays inside the list. Returns 0 when the list is
    /// empty.
    /// </summary>
    public int GetRandomIngredient()
    {
        int result = 0;
        List<int> kind3_4Ingredients = App.Game.GDHolder.GetDishIngredients(this.id, false);
        if (kind3_4Ingredients.Count > 0)
        {
            int rand_index = UnityEngine.Random.Range(0, kind3_4Ingredients.Count);
            result = kind3_4Ingredients[rand_index];
        }
        return result;
    }

    /// <summary>
    /// Becomes true at the first ingredient from GetDishIngredients(id, false) that the world
    /// reports unavailable; an empty list gives false.
    /// </summary>
    public bool IsAnyIngredientNotAvailable()
    {
        bool result = false;
        foreach (var ingredentid in App.Game.GDHolder.GetDishIngredients(this.id, false))
        {
            if (!App.Game.World.IsIngredientAvailable(ingredentid))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Comparison for sorting by category in ascending order. Equal categories return 0, and
    /// List.Sort is unstable, so such dishes keep no guaranteed relative order.
    /// </summary>
    public static int CompareWish(DishConfig dc1, DishConfig dc2)
    {
        if (dc1.category < dc2.category)
        {
            return -1;
        }
        else if (dc1.category > dc2.category)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Orders dishes by effectParam3 of each one's dish-book entry, in ascending order.
    /// </summary>
    public static int CompareRequirement(DishConfig dc1, DishConfig dc2)
    {
        var dbc1 = App.Game.GDHolder.GetDishBookByDish(dc1.id);
        var dbc2 = App.Game.GDHolder.GetDishBookByDish(dc2.id);
        if (dbc1.effectParam3 < dbc2.effectParam3)
        {
            return -1;
        }
        else if (dbc1.effectParam3 > dbc2.effectParam3)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A dish not found in the current shop's dishesPossbileBySkillButNotOnMenu compares as
    /// greater, so an ascending sort puts listed dishes first. The active state is cast to
    /// BuildState and used directly, so this comparer only works while a BuildState is active.
    /// </summary>
    public static int CompareOnMenu(DishConfig dc1, DishConfig dc2)
    {
        var state = App.Game.GameStateMgr.ActiveState as BuildState;

        // bc1 and bc2 are true when the dish is absent from the list.
        var bc1 = !state.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dc1.id);
        var bc2 = !state.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dc2.id);
        if (bc1 && !bc2)
        {
            return 1;
        }
        else if (bc2 && !bc1)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// One hour per point of rareness, e.g. rareness 3 gives 180 minutes.
    /// </summary>
    public int GetTrainMinute()
    {
        var factor = this.rareness;
        return factor * 60;
    }

    /// <summary>
    /// Score is rareness times 10 plus the proficiency level times 5, with GameConfig mapping raw
    /// proficiency to a level. E.g. rareness 3 at level 2 gives 40.
    /// </summary>
    public int GetDishCookScore(int proficency = 0)
    {
        var factor = this.rareness;
        var score = factor * 10;
        var level = GameConfig.GetDishProficencyLevel(proficency);
        return score + level * 5;
    }
    /// <summary>
    /// Builds "semi_" followed by a 32-character code. Each step adds four characters: from its
    /// ingredient ID minus a fixed offset if it has one, else from its equipment ID minus another
    /// offset. Steps with neither are skipped.
    /// </summary>
    public string GetFinalSemiName()
    {
        // Pre-filled with '0', so a short recipe leaves trailing zeros; e.g. two contributing
        // steps fill 8 characters and 24 zeros follow.
        char[] semiID = new char[32];
        int i = 0;
        for (i = 0; i < 32; i++)
        {
            semiID[i] = '0';
        }
        // writePos advances only for steps that wrote, so skipped steps leave no gap in the code.
        int writePos = 0;

        for (i = 0; i < steps.Count; i++)
        {
            ProductionStep ps = steps[i];
            if (ps.ingredientID > 0)
            {
                // The ingredient takes precedence when a step has both an ingredient and
                // equipment.
                char[] chs = SysUtil.GetFourDigitsString(ps.ingredientID - 30000).ToCharArray();
                for (int j = 0; j < 4; j++)
                {
                    semiID[j + writePos] = chs[j];
                }
                writePos += 4;
                continue;
            }
            else if (ps.equipmentID > 0)
            {
                char[] chs = SysUtil.GetFourDigitsString(ps.equipmentID - 20000).ToCharArray();
                for (int j = 0; j < 4; j++)
                {
                    semiID[j + writePos] = chs[j];
                }
                writePos += 4;
                continue;
            }


        }
        string noneDigitsStr = new string(semiID);
        return "semi_" + noneDigitsStr;
    }
};

/// <summary>
/// Plain equipment data; DishConfig.GetEquipmentPrice reads contribution, and DishConfig's string
/// methods read Name.
/// </summary>
public class EquipmentConfig
{
    public int id;
    public string name;
    /// <summary>
    /// Unlike DishCategory's static fields, these codes are const, so they can be used as switch
    /// case labels.
    /// </summary>
    public class EquipmentType
    {
        public const int main_queue_1 = 1;
        public const int main_queue_2 = 2;
        public const int additional_queue_1 = 3;
        public const int additional_queue_2 = 4;
        public const int additional_queue_3 = 5;
    };
    public bool bDragIntoContainerToComplete;

    public bool bAutoProductDish;

    public bool bProductionTakeNoTime;

    public bool bHeater;

    public List<int> autoProductIngredients = new List<int>();

    public List<int> dishIDs = new List<int>();

    public float pbarOffsetX;

    public float pbarOffsetY;

    public bool bOutputInSelf;

    public int workingAnimFrames;

    public float workingAnimInterval;

    public bool bMainQueue;

    public int shopID;
    /// <summary>
    /// Summed by DishConfig.GetEquipmentPrice; a positive value also adds that method's increasing
    /// bonus.
    /// </summary>
    public int contribution;

    public bool bTransferProduct;
    public bool bTranferOnce;
    public bool bAcceptProduct;

    public bool bContainer;
    public bool bCollider;
    public string desc;

    /// <summary>
    /// Localized name looked up under the key "equip_" followed by the id.
    /// </summary>
    public string Name
    {
        get
        {
            return App.StringResCtrl.GetMutiText("equip_" + this.id);
        }
    }
    /// <summary>
    /// Empty virtual hook; it only does something in a subclass that overrides it.
    /// </summary>
    public virtual void Initialize() { }
}
