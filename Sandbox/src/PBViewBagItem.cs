/*
 * Serializable bag entry: item ID, category, level and stack count.
 */
using System;

[Serializable]
public class PBViewBagItem
{
    public int itemID;
    public int itemCategory;
    public int level;
    public int count;
}
