/*
 * Plain data record for one city building name row, split into preName and surName.
 */
using UnityEngine;

public class cityBuildingNameConfig
{
    public int id;
    public int category;
    public string preName;
    public string surName;
    public string desc;
    public int shopType;
}
