/*
 * Plain data record for one clothing row with gender, age type and index fields.
 */
using UnityEngine;

public class ClothConfig
{
    public int id;
    public string name;
    public int gender;
    public int ageType;
    public int mainIdx;
    public int subIndex;
    public int haveMask;
}
