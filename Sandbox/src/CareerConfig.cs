/*
 * Plain data record for one career row: category, level, text fields and three lists of ids.
 */
using System.Collections.Generic;

public class CareerConfig
{
    public int id;
    public int category;
    public int level;
    public string c_name;
    public string l_name;
    public string c_desc;
    public string l_desc;
    public List<int> socialCmds;
    public List<int> skills;
    public List<int> preferredBuildingType;
}
