/*
 * Builds every row once, in Start, from ShopBrowserFrame's selected shop. Each header and each
 * dish gets its own copy of foodItemPrefab under foodGrid, and the grid is repositioned only after
 * all rows exist.
 */
using UnityEngine;

/// <summary>
/// Lists the browsed shop's menu by category, a header row before each category, as the price
/// list does.
/// </summary>
public class ShopCreateItemWrapper : MonoBehaviour
{
    public UIGrid foodGrid;
    public GameObject foodItemPrefab;
    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    void Start()
    {
        InitLocalizationLabels();
        // A header is added on each change of category, not once per category, so a menu ordered
        // 1,1,2,1 gets three headers; starting at 0 means a first dish of category 0 gets no
        // header.
        int currentCategory = 0;
        foreach (PBViewDish vd in ShopBrowserFrame.Instance.SelectedShop.dishesOnMenu)
        {
            DishConfig dc = App.Game.GDHolder.GetDishConfig(vd.type);
            if (currentCategory != dc.category)
            {
                currentCategory = dc.category;
                AddItem("category" + currentCategory).Init(UIUtil.GetDishCategoryName(currentCategory, true));
            }
            AddItem("dish" + vd.type).Init(vd);
        }
        foodGrid.Reposition();
    }

    ShopCreateFoodItem AddItem(string name)
    {
        GameObject go = Instantiate(foodItemPrefab);
        go.name = name;
        go.transform.parent = foodGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        return go.GetComponent<ShopCreateFoodItem>();
    }
}
