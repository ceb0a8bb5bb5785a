/*
 * Builds the scrolling price list for the shop selected in ShopBrowserFrame, with one row per dish
 * on its menu and a category header row before each run of dishes of the same category. Header and
 * dish rows share one prefab, set up either with a header name or with a dish. RefreshUI is the
 * entry point and rebuilds the list from scratch each time.
 */
using UnityEngine;
using System.Collections.Generic;
using Sandbox;

public class ShopMenuWrapper : MonoBehaviour
{
    public UIGrid priceListGrid;
    public GameObject priceListPrefab;

    private List<PBViewDish> dishes = new List<PBViewDish>();

    private void Awake()
    {
        
    }

    private void RefreshUI()
    {
        InitPriceList();
    }

    private void InitPriceList()
    {
        PBViewShop vs = ShopBrowserFrame.Instance.SelectedShop;
        // Destroy is deferred to the end of the frame, so childCount stays constant in this loop;
        // DetachChildren then removes the old rows before new ones are added.
        for (int i = 0; i < priceListGrid.transform.childCount; i++)
        {
            GameObject.Destroy(priceListGrid.transform.GetChild(i).gameObject);
        }
        priceListGrid.transform.DetachChildren();
        dishes.Clear();
        dishes.AddRange(vs.dishesOnMenu);
        // A header is inserted whenever the category changes, so dishes must come grouped:
        // categories [1,1,2] give header 1, two dishes, header 2, one dish. Starting at 0 means a
        // leading category 0 dish gets no header.
        int lastCategory = 0;
        for (int i = 0; i < dishes.Count; i++)
        {
            PBViewDish pbd = dishes[i];
            DishConfig dc = App.Game.GDHolder.GetDishConfig(pbd.type);
            if(lastCategory!=dc.category)
            {
                lastCategory = dc.category;
                AddPriceCategoryItem(lastCategory);
            }
            AddPriceItem(pbd);
        }

        priceListGrid.Reposition();

        Vector2 viewSize = NGUITools.FindInParents<UIPanel>(priceListGrid.gameObject).GetViewSize();
        // For a top-pivoted vertical grid, moves the grid to the top edge of the panel: a view
        // height of 600 puts it at y 300.
        if (priceListGrid.arrangement == UIGrid.Arrangement.Vertical 
            && priceListGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 labelPos = priceListGrid.transform.localPosition;
            float posY = viewSize.y * 0.5f + 0f;
            priceListGrid.transform.localPosition = new Vector3(labelPos.x, posY, labelPos.z);
        }
    }

    private void AddPriceItem(PBViewDish vd)
    {
        GameObject go = (GameObject)GameObject.Instantiate(priceListPrefab);
        go.GetComponent<PriceItem>().Init(vd);
        go.transform.parent = priceListGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        // Only dish rows get this collider offset; header rows keep the prefab's collider.
        go.GetComponent<BoxCollider>().center = new Vector3(50, 0, 0);
    }

    private void AddPriceCategoryItem(int category)
    {
        GameObject go = (GameObject)GameObject.Instantiate(priceListPrefab);
        PriceItem pi = go.GetComponent<PriceItem>();
        string name = UIUtil.GetDishCategoryName(category, true);
        pi.Init(name);
        go.transform.parent = priceListGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
    }

    private void PendingDoNextNBStep()
    {
    }

    private void DoNextNBStep()
    {
        App.Game.NewbieGuideMgr.NextStep();
    }
}
