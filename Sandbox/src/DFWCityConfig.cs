/*
 * Plain data for one city: id, name, style and starting grid index.
 */
using UnityEngine;

public class DFWCityConfig
{
    public int id;
    public string name;
    public int starterGridIndex;

    public int style;

}
