/*
 * Stores the outcome of one day's run as plain public fields with no logic: character and shop
 * details, founding date, duration, customer count, income, and a list pairing each dish type with
 * a count.
 */
using System.Collections.Generic;

public class DailyInstanceRecord
{
    public class DishStatics
    {
        public int type;
        public short count;
    }
    public short income;
    public byte slotId;
    public string charName;
    public rolePartsNew.BodyPartParam body;
    public byte gender;
    public byte strength;
    public byte stars;
    public int shopType;
    public string shopName;
    public short reputation;
    public byte yearFounded;
    public byte monthFounded;
    public byte dayFounded;
    public short duration;
    public byte customerCount;
    public string date; 
    public bool bWeekEnd;
    public string populars;
    public List<DishStatics> dishesDone;
}
