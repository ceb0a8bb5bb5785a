/*
 * Data record for one special customer behavior: wait-time, pay, relation-value and other-customer
 * modifiers, plus unlock date, level and dialogue.
 */
using UnityEngine;

public class CustomerSpecialBehaviorConfig {
    public int id;
    public string name;
    public float waitTimeModifier;
    public float payModifier;
    public float relationValueModifier;
    public float otherCustomersModifier;
    public float timeParam;
    public int special;
    public int career;
    public int unlockMonth;
    public int unlockDay;
    public int level;
    public string dialogue;
}
