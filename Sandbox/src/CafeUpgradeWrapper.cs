/*
 * Builds the level-up screen from CafeUpgradeFrame.Instance.unlockFunctions, creating one
 * UnlockRecipe2Learn item per entry in a grid. The frame calls the methods here by name to show
 * the close button, reveal ad buttons on items not yet clicked, mark an ad-learned dish and fly
 * all items to the main UI's personal tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Inst] *_CLASSNAME
/// </summary>
public class CafeUpgradeWrapper : MonoBehaviour
{

	public UIGrid itemGrid;
	public GameObject itemPrefab;
	public UILabel caption;
	public UILabel newLevel;
	public GameObject closeBtnGo;
	private List<UnlockRecipe2Learn> items2Learn;

    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

	void Start ()
	{
        InitLocalizationLabels();
        App.SndMgr.Play("snd_upgrade");

        Init();
    }

    void Init()
    {
        items2Learn = new List<UnlockRecipe2Learn>();
        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        newLevel.text = bs.currentShop.level + "";
        caption.text = bs.currentShop.name + App.StringResCtrl.GetMutiText("cafeUpgrade_detail");
        // The grid is disabled while items are added and enabled once all are parented.
        itemGrid.enabled = false;
        foreach (UnlockConfig cfg in CafeUpgradeFrame.Instance.unlockFunctions)
        {
            AddItem(cfg);
        }
        itemGrid.enabled = true;
    }
	
	void AddItem(UnlockConfig cfg)
	{
		GameObject itemGo = GameObject.Instantiate(itemPrefab) as GameObject;
		itemGo.transform.parent = this.itemGrid.transform;
		itemGo.transform.localScale = new Vector3(1, 1, 1);
		UnlockRecipe2Learn comp = itemGo.GetComponent<UnlockRecipe2Learn>();
		comp.Init(cfg);
        this.items2Learn.Add(comp);
	}

    public void ShowCloseBtn()
    {
        this.closeBtnGo.SetActive(true);
    }

    void showAdvButtons()
    {
        foreach (UnlockRecipe2Learn ur2l in items2Learn)
        {
            // Items already chosen are skipped, leaving ad buttons only on remaining options.
            if (!CafeUpgradeFrame.Instance.clickedItems.Contains(ur2l.DishId))
            {
                ur2l.ShowAdvButton();
            }
        }
    }

    void ShowLearnedMark(int dishId)
    {
        foreach (UnlockRecipe2Learn ur2l in items2Learn)
        {
            if (ur2l.DishId == dishId)
            {
                ur2l.ShowDishIcon();
                // Stops at the first item with that dish id.
                break;
            }
        }
    }

    void PlayNewRecipeItemsFly()
    {

        List<Transform> itemTransList = new List<Transform>();
        // Children are copied first because DetachChildren empties the grid's child list.
        for(int i = 0;i < this.itemGrid.transform.childCount ;i++)
        {
            Transform child = this.itemGrid.transform.GetChild(i);
            itemTransList.Add(child);
        }
        this.itemGrid.transform.DetachChildren();

        for (int i = 0; i < itemTransList.Count; i++)
        {
            UIUtil.FlyUIElement2Pos(itemTransList[i].GetComponent<UIWidget>(), MainUIFrame.Instance.uiPos_tab_Personal);
        }
    }
}
