/*
 * Shows the details of CheckShopFrame.Instance.SelectedShop: founding date, best star rating,
 * type, and the name with its decoration or level suffix. It also shows income and debt figures,
 * rent or ownership, who runs the shop, a star badge and an employee grid. The frame calls
 * RefreshShopDetail on activation and ShowModifyName and UpdateShopName during renaming.
 * OnInputComplete writes the edited name back into the frame's newShopName. Every method reads the
 * selected shop, so it must be set before any of them runs.
 */
using UnityEngine;
using System;
using Sandbox;

public class CheckShopWrapper : MonoBehaviour 
{
    public UILabel selectedShop_name;
	public UILabel selectedShop_reputation;
	public UILabel selectedShop_date;
	public UILabel selectedShop_type;
	public UILabel selectedShop_maxStar;
	public UILabel selectedShop_lastDayIncome;
	public UILabel selectedShop_lastMonthIncome;
	public UILabel selectedShop_totalIncome;
	public UILabel selectedShop_lastDayDebt;
	public UILabel selectedShop_thisMonthDebt;
	public UILabel selectedShop_rent;
	public UILabel selectedShop_salary;
	public UILabel runByWhoLabel;

    public UILabel lb_highestIncomePerDay;
    public UILabel lb_highestReputationPerDay;

    public GameObject[] starsGroup;

	public UILabel starPoints;
	public UILabel starPointsLastMonth;

	public UIGrid allEmployeeGrid;
	public GameObject employeeItemPrefab;

	public GameObject modifyNameGroup;
	public UIInput modifyNameInput;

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
    }

	void RefreshShopDetail()
	{
		selectedShop_date.text = UIUtil.GetDateTimeString(CheckShopFrame.Instance.SelectedShop.yearFounded,
			                                                  CheckShopFrame.Instance.SelectedShop.monthFounded,
			                                                  CheckShopFrame.Instance.SelectedShop.dayFounded);
		
		// Takes the highest value in starHistory, starting from 0, so an empty history shows 0;
		// for example, a history of 1, 3, 2 shows 3.
		int maxStar = 0;
		foreach (int s in CheckShopFrame.Instance.SelectedShop.starHistory)
		{
			if (s > maxStar)
				maxStar = s;
		}

		selectedShop_maxStar.text = maxStar + "";
		ShopConfig csc = App.Game.GDHolder.GetShopConfig(CheckShopFrame.Instance.SelectedShop.type);
		selectedShop_type.text = csc.Name;

		if (DataSysShop.IsShopInDecorating(CheckShopFrame.Instance.SelectedShop))
		{
			// While the shop is being decorated, the title shows days left instead of the level.
			selectedShop_name.text = CheckShopFrame.Instance.SelectedShop.name + " 装修中，剩余" +
			                         DataSysShop.ShopDecorationDaysLeft(CheckShopFrame.Instance.SelectedShop) + "天";
		}
		else
		{
		    selectedShop_name.text = CheckShopFrame.Instance.SelectedShop.name + "  LV." + CheckShopFrame.Instance.SelectedShop.level;
		}

		selectedShop_reputation.text = CheckShopFrame.Instance.SelectedShop.reputation + "";
		starPoints.text = CheckShopFrame.Instance.SelectedShop.pointsCurMonth + "";
		starPointsLastMonth.text = CheckShopFrame.Instance.SelectedShop.pointsLastMonth + "";
		selectedShop_lastDayIncome.text = CheckShopFrame.Instance.SelectedShop.lastDayIncome + "";
		selectedShop_lastMonthIncome.text = CheckShopFrame.Instance.SelectedShop.thisMonthIncome + "";
		selectedShop_totalIncome.text = CheckShopFrame.Instance.SelectedShop.totalIncome + "";
		selectedShop_lastDayDebt.text = CheckShopFrame.Instance.SelectedShop.lastDayDebt + "";
		selectedShop_thisMonthDebt.text = CheckShopFrame.Instance.SelectedShop.thisMonthDebt + "";
		selectedShop_salary.text = CheckShopFrame.Instance.SelectedShop.GetSalary () + "";

        lb_highestIncomePerDay.text = CheckShopFrame.Instance.SelectedShop.highestDayIncome + "";
        lb_highestReputationPerDay.text = CheckShopFrame.Instance.SelectedShop.highestDayReputation + "";

		// Owned premises show a highlighted label in place of the rent figure.
		if (CheckShopFrame.Instance.SelectedShop.bSelfOwned)
		{
			selectedShop_rent.text = GameConfig.highLightColorCode + "自有房屋" + "[-]";
		}
		else
		{
			selectedShop_rent.text = GameConfig.commonTextColorCode + CheckShopFrame.Instance.SelectedShop.rent + "[-]";
		}

		BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
		// Compares by reference with the shop the active BuildState is running; only that shop is
		// labelled as player-run.
		if (bs.currentShop == CheckShopFrame.Instance.SelectedShop)
		{
			runByWhoLabel.text = GameConfig.highLightColorCode + "自营餐厅" + "[-]";
		}
		else
		{
			runByWhoLabel.text = GameConfig.commonTextColorCode + "委托经营" + "[-]";
		}

        // All badges are hidden first, then the one indexed by star count is shown. For example, 2
        // stars with five groups shows element 2, and a count at or past the array length shows
        // none.
        for (int i = 0; i < starsGroup.Length; i++)
            starsGroup[i].SetActive(false);

        if (CheckShopFrame.Instance.SelectedShop.stars < starsGroup.Length)
            starsGroup[CheckShopFrame.Instance.SelectedShop.stars].SetActive(true);

        InitAllEmployees();
	}
	
	private void InitAllEmployees()
	{
		DataSysUser du = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;

		// The grid stays disabled while its children are rebuilt and is re-enabled at the end.
		allEmployeeGrid.enabled = false;
		
		// Destory all child items.
		for (int i =0; i < allEmployeeGrid.transform.childCount; i++)
		{			
			// Destroy only takes effect at the end of the frame, so the old items are also
			// detached below to keep them out of the grid's children before new items are added.
			UnityEngine.Object.Destroy(allEmployeeGrid.transform.GetChild(i).gameObject);
		}
		
		// Detach child items.
		allEmployeeGrid.transform.DetachChildren();

		foreach (PBShopEmployeeSlot es in CheckShopFrame.Instance.SelectedShop.employeeSlots)
		{
			if (es.employee == null)
				continue;
			
			PeopleConfig npc = App.Game.GDHolder.GetPeopleConfig(es.employee.characterId);
			// Character id 0 stands for the player's own role, which replaces the config lookup.
			if (es.employee.characterId == 0)
				npc = du.viewUser.myRole;
			
			if (npc == null)
				continue;
			
			AddEmployeeItem(npc, allEmployeeGrid);
		}

		UIPanel curPanel = NGUITools.FindInParents<UIPanel>(allEmployeeGrid.gameObject);
		
		Vector2 size = curPanel.GetViewSize();
		Vector4 clip = curPanel.baseClipRegion;

		if (allEmployeeGrid.arrangement == UIGrid.Arrangement.Horizontal && allEmployeeGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 position = allEmployeeGrid.transform.localPosition;
			// For horizontal grids pivoted at the top, this aligns the first row with the top of
			// the panel's view; for example, view height 400, cell height 100 and clip y 0 give y
			// = 150.
			float topPos = size.y * 0.5f - allEmployeeGrid.cellHeight * 0.5f + clip.y;
			allEmployeeGrid.transform.localPosition = new Vector3(position.x, topPos, position.z);
		}
		
		allEmployeeGrid.enabled = true;
	}
	
	void AddEmployeeItem(PeopleConfig npc, UIGrid grid)
	{	
		GameObject go = (GameObject)GameObject.Instantiate(employeeItemPrefab);
		
		CityBlockNPCBasicInfoItem item = go.GetComponent<CityBlockNPCBasicInfoItem>();
		item.Init(npc);
		
		go.transform.parent = grid.transform;
		// Setting transform.parent keeps the world scale, so local scale is reset to 1 to match
		// the grid.
		go.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	void ShowModifyName()
	{
		// Toggles the rename panel; when it opens, the input is filled with the shop's saved name.
		modifyNameGroup.SetActive(!modifyNameGroup.activeSelf);
		if (modifyNameGroup.activeSelf)
			modifyNameInput.value = CheckShopFrame.Instance.SelectedShop.name;
	}

	void UpdateShopName()
	{
		// Shows only the new name, without the level or decoration suffix that RefreshShopDetail
		// adds.
		selectedShop_name.text = CheckShopFrame.Instance.newShopName;
	}

	public void OnInputComplete()
	{
		// Names are capped at five characters. A seven-character entry gets a notice and keeps its
		// first five characters, which become the pending name.
		if (modifyNameInput.value.Length > 5)
		{
			UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_tooManyLetters"), 5));
			modifyNameInput.value = modifyNameInput.value.Substring(0,5);
			CheckShopFrame.Instance.newShopName = modifyNameInput.value;
			return;
		}
		
		CheckShopFrame.Instance.newShopName = modifyNameInput.value;
	}
}
