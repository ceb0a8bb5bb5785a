/*
 * Fills the kitchen view when it wakes, starting with one price row per dish of the instance
 * chosen in the browser frame. It then adds one row per equipment and per ingredient of the
 * player's shop whose type matches that instance's shop type. Rows are instantiated from prefabs,
 * initialised and parented under their grids.
 */
using UnityEngine;

public class InstanceKitchenWrapper : MonoBehaviour
{
    public GameObject kitchenItemPrefab;
    public UIGrid kitchenItemGrid;

    public GameObject priceItemPrefab;
    public UIGrid priceGrid;

    void Awake()
    {
        // Relies on the browser frame having a selected config; that frame's view-kitchen handler
        // opens the kitchen frame only when one is set.
        foreach (PBViewDish vd in InstancesBrowserFrame.Instance.SelectedInstanceConfig.Dishes)
        {
            AddPriceItem(vd);
        }
        
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        PBViewShop vShopData = null;
        foreach(PBViewShop viewShop in dataUser.viewUser.myCompany.allShops)
        {
            if(viewShop.type == InstancesBrowserFrame.Instance.SelectedInstanceConfig.shopType)
            {
                vShopData = viewShop;
                break;
            }
        }

        // With no matching shop the price rows stay but no kitchen rows are added; when a shop is
        // found, equipment rows come before ingredient rows.
        if (vShopData == null)
            return;

        foreach (PBViewShopEquipment equip in vShopData.equipments)
        {
            EquipmentConfig ec = App.Game.GDHolder.GetEquipConfig(equip.type);
            AddKitchenItem(ec.Name, equip.level, ec.id);
        }

        foreach (PBViewShopIngedient ingredient in vShopData.ingredients)
        {
            IngredientConfig ec = App.Game.GDHolder.GetIngredientConfig(ingredient.type);
            AddKitchenItem(ec.Name, ingredient.level, ec.id);
        }
    }

    void AddPriceItem(PBViewDish vd)
    {
        GameObject priceItemGO = (GameObject)Instantiate(priceItemPrefab);
        priceItemGO.GetComponent<PriceItem>().Init(vd);
        priceItemGO.transform.parent = priceGrid.transform;
    }

    void AddKitchenItem(string name, int level, int id)
    {
        GameObject itemGO = (GameObject)Instantiate(kitchenItemPrefab);
        itemGO.GetComponent<KitchenItem>().Init(name, level, id);
        itemGO.transform.parent = kitchenItemGrid.transform;
    }
}
