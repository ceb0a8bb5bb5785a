/*
 * Describes one character's appearance, stats, skills and known dishes. After loading,
 * InitBodyParam turns the flat rawBodyParts list into bodyParam, and InitDishes pairs dishes with
 * dishExps into dishesLearned. Only those built forms are Odin-serialized. Dish lookups and cook
 * scores read dishesLearned, with scores coming from dish configs held by App.Game.GDHolder. Name
 * prefers the employee's name when the player employs this character.
 */
using Sandbox;
using System;
using System.Collections.Generic;
using UnityEngine;
using OdinSerializer;
using Random = UnityEngine.Random;

[Serializable]
public class PeopleConfig
{
    public int id;
    public string name;
    /// <summary>
    /// The raw list is skipped by standard serialization and is only read to build bodyParam.
    /// </summary>
    [NonSerialized]
    public List<short> rawBodyParts = new List<short>();
    public string modelName;
    public int gender;
    public int age;
    public int personality;
    
    //Body Part Param
    [NonSerialized] //odin serialize to prevent lose mapping
    [OdinSerialize]
    public rolePartsNew.BodyPartParam bodyParam;

    public List<int> skills = new List<int>();
    public int favoriteFood;
    public List<int> dishes = new List<int>();
    public List<int> dishExps = new List<int>();
    [NonSerialized] //odin serialize to prevent lose mapping
    [OdinSerialize]
    public List<Sandbox.DishLearned> dishesLearned = new List<Sandbox.DishLearned>(); 
    public int baseSalary;
    public int strength;
    public int charm;
    public int quality;
    public List<int> chefContestRewards = new List<int>();
    public int type;

    public int spicy;
    public int ripe;
    
    /// <summary>
    /// Needs at least ten entries in a fixed order: body, eye, eyebrow, face, hair, mouth, nose,
    /// glass, hat, earing. A shorter list throws ArgumentOutOfRangeException. Each call replaces
    /// bodyParam.
    /// </summary>
    public virtual void InitBodyParam()
    {
        bodyParam = new rolePartsNew.BodyPartParam();
        bodyParam.body = rawBodyParts[0];
        bodyParam.eye = rawBodyParts[1];
        bodyParam.eyeBow = rawBodyParts[2];
        bodyParam.face = rawBodyParts[3];
        bodyParam.hair = rawBodyParts[4];
        bodyParam.mouth = rawBodyParts[5];
        bodyParam.nose = rawBodyParts[6];
        bodyParam.glass = rawBodyParts[7];
        bodyParam.hat = rawBodyParts[8];
        bodyParam.earing = rawBodyParts[9];
    }

    /// <summary>
    /// Pairs entries by index, so dishExps must be at least as long as dishes. It appends without
    /// clearing, so calling it again adds duplicates. Example: dishes {5,7} with dishExps {20,0}
    /// adds dish 5 at proficiency 20 and dish 7 at 0.
    /// </summary>
    public virtual void InitDishes()
    {
        for (int i = 0; i < dishes.Count; ++i)
        {
            int dishId = dishes[i];
            int proficiency = dishExps[i];
            DishLearned dish = new DishLearned();
            dish.dishId = dishId;
            dish.proficiency = proficiency;
            dishesLearned.Add(dish);
        }
    }

    public DishLearned GetRandomDish()
    {
        if (dishesLearned.Count == 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes the maximum, so index falls within 0..Count-1.
        int index = Random.Range(0, dishesLearned.Count);
        return dishesLearned[index];
    }

    /// <summary>
    /// Returns the first entry whose dishId matches, or null if the dish is not learned.
    /// </summary>
    public DishLearned GetDishLearnStatus(int dishId)
    {
        DishLearned dish = null;
        foreach (var item in dishesLearned)
        {
            if (item.dishId == dishId)
            {
                dish = item;
                break;
            }
        }
        return dish;
    }

    /// <summary>
    /// Sums each learned dish's score at its own proficiency. With no learned dishes the result is
    /// 0.
    /// </summary>
    public int GetTotalCookScore()
    {
        int score = 0;

        foreach (var item in dishesLearned)
        {
            var dishConfig = App.Game.GDHolder.GetDishConfig(item.dishId);
            score += dishConfig.GetDishCookScore(item.proficiency);
        }

        return score;
    }

    /// <summary>
    /// Like GetTotalCookScore, but adds only dishes whose config category equals the argument.
    /// </summary>
    public int GetCategoryCookScore(int category)
    {
        int score = 0;

        foreach (var item in dishesLearned)
        {
            var dishConfig = App.Game.GDHolder.GetDishConfig(item.dishId);

            if (dishConfig.category == category)
            {
                score += dishConfig.GetDishCookScore(item.proficiency);
            }
        }

        return score;
    }

    public string Name
    {
        get
        {
            var des = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            // An id of 0 skips the employee lookup. If the employee record is missing, the
            // configured name is used instead.
            if (id != 0 && des.IsPlayerEmployee(id)) //is employee
            {
                var emp = des.GetEmployee(id);
                if (emp == null)
                    return name;
                return emp.eName;
            }

            return name;
        }
    }
}
