/*
 * Holds one ingredient's settings as public fields; the Name property looks up display text by id
 * instead of returning the name field.
 */
using System.Collections.Generic;

public class IngredientConfig
{
    public int id;
    public string name;
    public string Name {
        get {
            // The lookup key is built from id, for example id 12 gives "ingredients_12".
            return App.StringResCtrl.GetMutiText("ingredients_" + id);
        }
    }

    public int kind;
    //kind的取值：0 无需进货，1-3 进货的食材（占货架），4 半成品
    public class IngredientKind { public const int kind_none = 0; public const int kind_semi = 4; }
    public const int TYPE_MEAT = 1, TYPE_SEAFOOD = 2, TYPE_OTHER = 3;
    public int slotID;
    public bool bStarter;
    public int starterEquipment;
    public bool bAutoAddToProduction;
    public int spicy;
    public int season;
    /// <summary>
    /// Both lists start empty, so a new instance never holds them as null.
    /// </summary>
    public List<int> slotTypeForShops = new List<int>();
    public List<int> shopsForSlotType = new List<int>();
    public int shopID;
    public bool bOpen;
    public bool bCanDiscard;
    public string desc;
}
