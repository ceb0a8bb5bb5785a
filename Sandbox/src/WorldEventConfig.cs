/*
 * Data record for a world event's trigger condition and effect, each with numeric parameters;
 * [Serializable] lets Unity serialize its public fields.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldEventConfig
{
    public int id;
    public string name;
    public string desc;
    public int triggerCondition;
    public int triggerConditionParam1;
    public int triggerConditionParam2;
    public int triggerConditionParam3;
    public int effectType;
    public int effectParam1;
    public int effectParam2;
    public int effectParam3;
    public int effectParam4;
}
