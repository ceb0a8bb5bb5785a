/*
 * Holds one level of an object, with upgrade cost, price, production step and output, and its
 * shop; Name fetches localized text.
 */
using UnityEngine;

public class ObjectLevelConfig {
    public int id;
    public int objectID;
    public int level;
    public int upgradeCost;
    public string name;
    public int objectCount;
    public int basePrice;
    public int productionStepID;
    public float productionStepTime;
    public int outputCount;
    public int shopID;
    public int shopLevel;

    public string Name
    {
        get
        {
            // The key uses id, this level row's own id, not objectID, so each level row can carry
            // its own text.
            return App.StringResCtrl.GetMutiText("obj_"+id);
        }
    }
}
