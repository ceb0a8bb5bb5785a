/*
 * Describes one skill: its level, type, availability flags, an effect with up to three parameters
 * and a dish list, and three condition slots. Each slot is a type, an operator and a parameter.
 * Name and EffectDesc look up localized text by type, not by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillConfig
{
    public int id;

    public string name;
    public int level;
    public int type;
    public bool bAvailable;
    public bool bPlayerCanLearn;
    public int shopType;

    public int effectType;
    public bool effectOk;

    public bool bPositive;
    public float effectParam1;
    public float effectParam2;
    public float effectParam3;
    public List<int> dishes = new List<int>();

    public string effectDesc;

    public int condition1Type;
    public int condition1Operator;
    public int condition1Param;

    public int condition2Type;
    public int condition2Operator;
    public int condition2Param;

    public int condition3Type;
    public int condition3Operator;
    public int condition3Param;

    public string Name
    {
        get
        {
            // Because the key uses type, every skill row sharing a type shows the same name. For
            // example, two rows with different levels but type 3 both read "skill_3".
            return App.StringResCtrl.GetMutiText("skill_"+this.type);
        }
    }

    public string EffectDesc
    {
        get
        {
            return App.StringResCtrl.GetMutiText("skillDesc_"+this.type);
        }
    }
}
