/*
 * Drives a tabbed browser screen for the shop held in ShopBrowserFrame.Instance.SelectedShop,
 * reading its values from that shop, the user data system and the game config holder and turning
 * them into NGUI labels, grids and prefab rows. Start localizes fixed labels, sets the tab toggles
 * from startPageIndex and draws the info page; after that, each toggle change goes through
 * changeType into RefreshPage, which for tabs 0 to 3 shows one tagPages entry, logs the visit and
 * rebuilds that tab's content. Most list builders follow one pattern: destroy and detach the old
 * children, instantiate prefabs under the grid, then move the grid so its top edge sits at the top
 * of its scroll panel. The openType field and the initializingToggle flag are the state shared
 * between the toggle handler and the page switcher.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopBrowserWrapper : MonoBehaviour
{
	public UILabel caption;
	public UILabel selectedShop_reputation;
	public UILabel selectedShop_manager;
	public UILabel selectedShop_lastDayIncome;
	public UILabel selectedShop_lastMonthIncome;
	public UILabel selectedShop_totalIncome;
	public UILabel selectedShop_lastDayDebt;
	public UILabel selectedShop_thisMonthDebt;
	public UILabel selectedShop_rent;
	public UILabel selectedShop_salary;
	public UILabel runByWhoLabel;
	public UILabel selectedShop_customerFlowl;
    public UILabel lb_shop_waitTimeForFood, lb_shop_waitTimeInQueue;
	
	public GameObject effectsGroup;
	public UILabel noneEffectLabel;
	public UIGrid effectsGrid;
	public GameObject effectItemPrefab;
	
	public GameObject[] starsGroup;
	public UILabel starPoints, starPointsLastMonth, starEstimation;
	
	public UILabel lb_highestIncomePerDay, lb_highestReputationPerDay;
	public EmployeeInfoItem managerItem, chefItem;
	public GameObject starsHelpGroup;
	public UISlider cafeExpSlider;
	public UILabel cafeLevel, cafeExp2NextLevel, cafeExp2NextLevelDetail;
	public UILabel lb_customerQueueCount;
	
	/// <summary>
	/// Panel that ShowAdjustQueue shows or hides; its count label is written by ShowAdjustQueue and
	/// AdjustQueue.
	/// </summary>
	public GameObject adjustCustomerQueueGroupGo;
	public UILabel lb_adjustCustomerQueueCount;
	
	/// <summary>
	/// Expected to hold at least five toggles in tab order, because InitFrame and ResetPage write
	/// indices 0 to 4 directly.
	/// </summary>
	public List<UIToggle> choosetoggles = new List<UIToggle>();
	/// <summary>
	/// Cleared once by InitFrame and not set back anywhere in this class.
	/// </summary>
	private bool initializingToggle = true;
	
	List<ShopBrowseItem> shopItems = new List<ShopBrowseItem>();
	/// <summary>
	/// Tracks the effect rows that RefreshShopDetail created, so the next refresh destroys exactly
	/// those; its count also decides whether noneEffectLabel shows.
	/// </summary>
	List<UnityEngine.Transform> effectTranstList = new List<Transform>();
	
	public GameObject checkEmployeeGroup;
	public UIGrid shopEmployeeGrid;
	public UIGrid allEmployeeGrid;
	public GameObject employeeItemPrefab;
	
	public GameObject chooseEmployeeGroup;
	public GameObject employeeInfoPrefab;
	public GameObject[] employeeSlots;
	public GameObject selectedEmployeeGO;
	public UILabel selectedEmployeeName;
	public UILabel selectedEmployeeSkill;
	public UILabel selectedEmployeeJob;
	public roleImageNGUINew selectedEmployeeAvatar;
	public GameObject selectedEmployeeDialogGroup;
	public UILabel selectedEmployeeDialog;
	public UILabel totalSalary;
	public UILabel skillEffectLabe;
	public UILabel employeeEffectLabel;
	
	public UIGrid allSkillEffectGrid;
	public GameObject skillEffectPrefab;
	public UILabel noAssignedEmployeeHint, noEmployeeHint;
	
	public UIWidget[] tagPages;
	public UISprite[] chooseSprite;
	
	public UILabel[] chooseLabel;
	public UISprite sp_tagBg;
	/// <summary>
	/// Index of the tab that RefreshPage draws, with 0 being the info page; it is set by
	/// changeType, ResetPage and ChangePage.
	/// </summary>
	private int openType = 0; 
    public UISprite backBtnSprite;
	
	public UIGrid priceListGrid;
	public GameObject priceListPrefab;
	public QuickMsgItem showMenuMsg;
	public UILabel showMenuLabel;
	public UILabel currentMenuContentLabel;
	public RedDotItem newDishRedDot;
	public TopDishItem[] topDishes;
	/// <summary>
	/// Working copy of the shop's dishesOnMenu, cleared and refilled each time InitPriceList runs.
	/// </summary>
	private List<PBViewDish> dishes = new List<PBViewDish>();
	/// <summary>
	/// True while the price list shows the shop's current menu and false while it shows every open
	/// dish for the shop type; SwitchMenu flips it and InitPriceList forces it back to true.
	/// </summary>
	private bool bShowCurrentMenu = true;
	
	public UIGrid msgItemGrid;
	public GameObject msgItemPrefab;
	
	public UILabel effectLabel;
	public GameObject cmdGroup;
	public GameObject cmdItemPrefab;
	public UIGrid cmdListGrid;
	public UILabel storageLvLabel;
	public UILabel storageGridLabel;
	public UILabel storageCapacityLabel;
	public UIGrid storageGrid;
	public GameObject storageListPrefab;
	private List<UnityEngine.Transform> storageTranstList = new List<Transform>();
	private List<UnityEngine.Transform> cmdTranstList = new List<Transform>();
	
	public GameObject helpGroupGo;
	public UIPanel helpContentPanel;
	public UIGrid helpItemsGrid;
	public GameObject helpItemPrefab;
	public TweenScale helpGroupTs;
	
	public GameObject skillEffectGroupForInfo;
	public UIGrid allSkillEffectGridForInfo;
	public GameObject skillEffectPrefabForInfo;

    /// <summary>
    /// Labels whose scene text holds a string key; InitLocalizationLabels replaces each key with
    /// its localized text.
    /// </summary>
    public UILabel[] lb_localizations;
    private void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
			// The label's own text is the lookup key and is overwritten by the result, so this
			// must run only once per label.
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }
	// Use this for initialization
    void Awake ()
    {
		// Hides the speech bubble before the first frame; RefreshSelectedEmployeeForAssignment
		// shows it and ShowChooseEmployee hides it again.
		selectedEmployeeDialogGroup.SetActive(false);
	}

	void Start()
    {
        // Only info page content is built here, whatever startPageIndex is, because changeType
        // skips its work while initializingToggle is still set during InitFrame.
        InitLocalizationLabels();
		InitFrame();
		RefreshShopDetail();

        // On devices with a home bar, the tab sprites, back button and tab background are pushed
        // down by adding 20 to their top anchors.
        if (UIUtil.IsIOSHomeBar()) {
			for (int i = 0; i < chooseSprite.Length; i++) {
				chooseSprite[i].topAnchor.absolute += 20;
			}
			backBtnSprite.topAnchor.absolute += 20;
			sp_tagBg.topAnchor.absolute += 20;
		}
	}
	
	/// <summary>
	/// Turns on the one toggle that matches startPageIndex; a value outside 0 to 4 leaves all five
	/// off.
	/// </summary>
	void InitFrame() {
		choosetoggles[0].value = ShopBrowserFrame.Instance.startPageIndex == 0 ? true:false;
		choosetoggles[1].value = ShopBrowserFrame.Instance.startPageIndex == 1 ? true:false;
		choosetoggles[2].value = ShopBrowserFrame.Instance.startPageIndex == 2 ? true:false;
		choosetoggles[3].value = ShopBrowserFrame.Instance.startPageIndex == 3 ? true:false;
		choosetoggles[4].value = ShopBrowserFrame.Instance.startPageIndex == 4 ? true:false;
		initializingToggle = false;
	}
	
	/// <summary>
	/// Handles the tab toggles' change events and reads the changed toggle from UIToggle.current; a
	/// toggle turning on selects its page, and one turning off only restores its idle look.
	/// </summary>
	public void changeType()
    {
		// While the selected shop is being decorated, no tab switch is handled and the toggle
		// state is left as NGUI set it.
		if (DataSysShop.IsShopInDecorating(ShopBrowserFrame.Instance.SelectedShop)) {
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cafeInDecoration"));
			return;
		}
		// Until InitFrame has finished, toggle changes only record state, so only the Start path
		// loads the first page.
		if (!initializingToggle) {
			if (UIToggle.current.value) {
				// The toggle index doubles as the page index, so choosetoggles, chooseLabel,
				// chooseSprite and tagPages must share the same order.
				int idx = choosetoggles.IndexOf(UIToggle.current);
				openType = idx;
				ShopBrowserFrame.Instance.CurrentTabIdx = openType;
				// The selected tab gets a shaking label and a red sprite tint; the else branch
				// resets the label to no effect and the sprite to a light tint.
				chooseLabel[idx].animEffectStyle = UILabel.AnimEffect.Shake;
				chooseSprite[idx].color = new Color(212f / 255f, 81f / 255f, 81f / 255f);
				RefreshPage();
			}
			else {
				int idx = choosetoggles.IndexOf(UIToggle.current);
				chooseLabel[idx].animEffectStyle = UILabel.AnimEffect.None;
				chooseSprite[idx].color = new Color(1f, 205f / 255f, 177f / 255f);
			}
		}
	}
	
	/**复位tab*/
	void ResetPage() {
		// Returns to the info tab: every tab sprite gets the common sprite name, the first gets
		// the current one, then RefreshPage redraws page 0.
		openType = 0;
		choosetoggles[0].value = true;
		choosetoggles[1].value = false;
		choosetoggles[2].value = false;
		choosetoggles[3].value = false;
		choosetoggles[4].value = false;
		for (int i = 0; i < chooseSprite.Length; i++) {
			chooseSprite[i].spriteName = "ui_tab_common";
		}
		chooseSprite[0].spriteName = "ui_tab_current";
		RefreshPage();
	}
	
	/**切到指定页签*/
	void ChangePage(int idx) {
		// Only openType and the page content change here; toggle states and tab visuals are left
		// as they are.
		openType = idx;
		RefreshPage();
	}
	
	/**根据当前页签刷新页面*/
	void RefreshPage() {
		// Each case activates one page, hides the other four, logs the visit with the world date
		// and then builds that page. Case 4 leaves the pages as they are and only shows a toast,
		// and any other openType does nothing.
		switch (openType) {
		case 0:
			tagPages[0].gameObject.SetActive(true);
			tagPages[1].gameObject.SetActive(false);
			tagPages[2].gameObject.SetActive(false);
			tagPages[3].gameObject.SetActive(false);
			tagPages[4].gameObject.SetActive(false);
			UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,21,0);
			RefreshShopDetail();
			break;
		case 1:
			tagPages[0].gameObject.SetActive(false);
			tagPages[1].gameObject.SetActive(true);
			tagPages[2].gameObject.SetActive(false);
			tagPages[3].gameObject.SetActive(false);
			tagPages[4].gameObject.SetActive(false);
			UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,22,0);
			InitPriceList();
			break;
		case 2:
			tagPages[0].gameObject.SetActive(false);
			tagPages[1].gameObject.SetActive(false);
			tagPages[2].gameObject.SetActive(true);
			tagPages[3].gameObject.SetActive(false);
			tagPages[4].gameObject.SetActive(false);
			UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,23,0);
			InitStorage();
			break;
		case 3:
			tagPages[0].gameObject.SetActive(false);
			tagPages[1].gameObject.SetActive(false);
			tagPages[2].gameObject.SetActive(false);
			tagPages[3].gameObject.SetActive(true);
			tagPages[4].gameObject.SetActive(false);
			UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,24,0);
			ShowEmployees();
			break;
		case 4:
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_functionNotAvailable"));
			break;
		}		
	}

	/**显示指定的shop详情，直接在wrapper内刷新内容*/
	void RefreshShopDetail()
	{
        // Rebuilds the info page from the selected shop: text fields, star estimate, level
        // progress, salary total, effect rows and star group, ending with the skill list from
        // InitEmployeeSkillsForInfo.
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		caption.text = ShopBrowserFrame.Instance.SelectedShop.name;
		// Numbers are turned into text by concatenating them with an empty string.
		selectedShop_reputation.text = "" + ShopBrowserFrame.Instance.SelectedShop.reputation;
		starPoints.text = "" + ShopBrowserFrame.Instance.SelectedShop.pointsCurMonth;
		starPointsLastMonth.text = "" + ShopBrowserFrame.Instance.SelectedShop.pointsLastMonth;

		string strInfomation = "";
		// Both texts use the same needed value; only the format string changes once the shop has
		// five stars.
		int needReputation = user.StarNeeded2Up(ShopBrowserFrame.Instance.SelectedShop);
		if (ShopBrowserFrame.Instance.SelectedShop.stars < 5)
		{
			strInfomation = App.StringResCtrl.GetMutiText("shop_p1_starEstimation1");
			strInfomation = string.Format(strInfomation, needReputation);
		}
		else
		{
			strInfomation = App.StringResCtrl.GetMutiText("shop_p1_starEstimation2");
			strInfomation = string.Format(strInfomation, needReputation);
		}
		starEstimation.text = strInfomation;
		
		selectedShop_lastDayIncome.text = ""+ShopBrowserFrame.Instance.SelectedShop.lastDayIncome;
        // Shows the current month's income.
        selectedShop_lastMonthIncome.text = "" + ShopBrowserFrame.Instance.SelectedShop.thisMonthIncome;
		selectedShop_totalIncome.text = "" + ShopBrowserFrame.Instance.SelectedShop.totalIncome;
		selectedShop_lastDayDebt.text = "" + ShopBrowserFrame.Instance.SelectedShop.lastDayDebt;
		selectedShop_thisMonthDebt.text = "" + ShopBrowserFrame.Instance.SelectedShop.thisMonthDebt;
		
		// Formatted to two decimals; for example, 3.456 shows as 3.46.
		float baseFlow = user.GetShopCustomerFlow(ShopBrowserFrame.Instance.SelectedShop.id,1,true);
		selectedShop_customerFlowl.text = App.StringResCtrl.GetMutiText("shop_p1_baseFlow") + baseFlow.ToString("f2");
		lb_highestIncomePerDay.text = "" + ShopBrowserFrame.Instance.SelectedShop.highestDayIncome;
		
		// cfg holds the shop's current level and curCfg holds level + 1; their exp values are used
		// as reputation thresholds.
		ShopLevelConfig cfg = App.Game.GDHolder.GetShopLevelConfig(ShopBrowserFrame.Instance.SelectedShop.type,ShopBrowserFrame.Instance.SelectedShop.level);
		ShopLevelConfig curCfg = App.Game.GDHolder.GetShopLevelConfig(ShopBrowserFrame.Instance.SelectedShop.type,ShopBrowserFrame.Instance.SelectedShop.level + 1);
		// A missing config for level + 1 is treated as the top level, so the bar is shown full
		// with a max label.
		if (curCfg != null)
		{
			// Progress is measured from the current level's threshold: with a threshold of 100,
			// the next at 250 and reputation 160, the bar shows 60/150, a value of 0.4.
			int exp = ShopBrowserFrame.Instance.SelectedShop.reputation - cfg.exp;
			int exp2 = curCfg.exp - cfg.exp;
			int level = ShopBrowserFrame.Instance.SelectedShop.level+1;
			strInfomation = App.StringResCtrl.GetMutiText("shop_p1_upgradeRequirement");
			cafeExp2NextLevelDetail.text = string.Format(strInfomation, level);
			cafeExp2NextLevel.text = exp + "/" + exp2;
			// The 1.0f factor makes the division floating point; integer division would leave the
			// bar at 0 until the level is reached.
			cafeExpSlider.value = 1.0f * exp / exp2;

		}
		else
		{
			cafeExp2NextLevelDetail.text = App.StringResCtrl.GetMutiText("mf_p3_maxCafeLevel");
			cafeExp2NextLevel.text = "MAX";
			cafeExpSlider.value = 1;
		}
		cafeLevel.text = "" + ShopBrowserFrame.Instance.SelectedShop.level;
		// Self-owned shops show a fixed localized text instead of a rent figure.
		if (ShopBrowserFrame.Instance.SelectedShop.bSelfOwned)
			selectedShop_rent.text = App.StringResCtrl.GetMutiText("shop_p1_selfOwned");
		else
			selectedShop_rent.text = "" + ShopBrowserFrame.Instance.SelectedShop.rent;

        // Each wait time is followed by a localized seconds suffix.
        lb_shop_waitTimeForFood.text = ShopBrowserFrame.Instance.SelectedShop.MaxWaitTimeForFood + App.StringResCtrl.GetMutiText("mf_second");
        lb_shop_waitTimeInQueue.text = ShopBrowserFrame.Instance.SelectedShop.maxWaitTimeInQueue + App.StringResCtrl.GetMutiText("mf_second");


		// Counts every filled slot and adds up its current salary; empty slots add nothing.
		int totalSalary = 0;
		int employeeCount = 0;
		bool bSkilled = false;
		PBViewShop shop = ShopBrowserFrame.Instance.SelectedShop;
		foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
		{
			if (slot.employee != null)
			{
				// When no config exists for characterId, only id 0 falls back to the player's own
				// role, whose skills are then read like any employee's.
				PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
				if (people == null)
					if (slot.employee.characterId == 0)// 如果还没有招聘，玩家自己算一个员工
						people = user.viewUser.myRole;
				totalSalary += slot.employee.current_salary;
				++employeeCount;

				if (people.skills.Count > 0)
					if (!bSkilled)
						bSkilled = true;
            }
		}
		strInfomation = App.StringResCtrl.GetMutiText("shop_p1_salaryTotal");
		// The format receives total salary first and employee count second, the reverse of the
		// staff tab's shop_p4_totalSalary call.
		strInfomation = string.Format(strInfomation, totalSalary, employeeCount);
		selectedShop_salary.text = strInfomation;
		
		//显示被谁运营
		if ((App.Game.GameStateMgr.ActiveState as BuildState).currentShop == ShopBrowserFrame.Instance.SelectedShop)
			runByWhoLabel.text = GameConfig.highLightColorCode + App.StringResCtrl.GetMutiText("shopRunByPlayer");
		else
			runByWhoLabel.text = GameConfig.highLightColorCode + App.StringResCtrl.GetMutiText("shopRunByNPC");
		
		// The queue count label is refreshed along with the rest of the page.
		RefreshQueueCount();
		
		// Items are detached before Destroy takes effect at frame end, so Reposition below lays
		// out only the new items.
		effectsGrid.transform.DetachChildren();
		foreach (UnityEngine.Transform trans in effectTranstList)
		{
			UnityEngine.Object.Destroy(trans.gameObject);
		}
		effectTranstList.Clear();
		
		foreach(PBShopEffect effect in ShopBrowserFrame.Instance.SelectedShop.effects)
		{
			// Each active effect row joins the operation's name with a localized text carrying the
			// days left and the effect description.
			OperationConfig operationConfig = App.Game.GDHolder.GetShopOperationConfig(effect.effectId);
			string str = operationConfig.Name;
			string effectStr = UIUtil.GetOperaionEffectString(operationConfig);
			
			strInfomation = App.StringResCtrl.GetMutiText("shop_p1_dayzLeft");
			strInfomation = string.Format(strInfomation, effect.daysLeft, effectStr);
			str += strInfomation;
			
			GameObject go = UnityEngine.Object.Instantiate(effectItemPrefab) as GameObject;
			go.GetComponent<ShopEffectDetailItem>().cmdName.text = str;
			// The parent is set before scale and position so both are local to the grid; scale is
			// reset to one because reparenting keeps world scale.
			go.transform.parent = effectsGrid.transform;
			go.transform.localScale = new Vector3(1,1,1);
			go.transform.localPosition = Vector3.zero;
			
			effectTranstList.Add(go.transform);
		}
		
		// Reposition lays out the new rows before the grid itself is moved to the panel top below.
		effectsGrid.Reposition();
		
		noneEffectLabel.enabled = effectTranstList.Count == 0;
		
		//此时 可视范围的size应该发生了变化
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(effectsGrid.gameObject).GetViewSize();
		
		//自动顶部对齐
		if (effectsGrid.arrangement == UIGrid.Arrangement.Vertical && effectsGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = effectsGrid.transform.localPosition;
			// Places the first cell's centre half a cell below the panel's top edge; for a 400
			// high view and 60 high cells this gives y = 170.
			float newTopY = viewSize.y * 0.5f - effectsGrid.cellHeight * 0.5f;
			effectsGrid.transform.localPosition = new Vector3(pos.x, newTopY, pos.z);
		}
		
		// All groups are hidden first, so a drop in stars does not leave the old group visible.
		for (int i = 0; i < starsGroup.Length; ++i)
		{
			starsGroup[i].SetActive(false);
		}
		// The star index is used directly as an array index, so starsGroup[0] is the zero-star
		// group; counts at or beyond the array length show no group.
		if (ShopBrowserFrame.Instance.SelectedShop.stars < starsGroup.Length)
			starsGroup[ShopBrowserFrame.Instance.SelectedShop.stars].SetActive(true);

		InitEmployeeSkillsForInfo();
	}
	
	/// <summary>
	/// Builder for the staff tab: it shows the employee group and the effects grid, then rebuilds
	/// the slot view through RefreshEmployees.
	/// </summary>
	void ShowEmployees()
	{
		checkEmployeeGroup.SetActive(true);
		effectsGrid.gameObject.SetActive(true);
		// The group was just activated, so this branch always runs and the manager display below
		// is not reached.
		if(checkEmployeeGroup.activeSelf)
		{
			RefreshEmployees();
		}
		else
		{
			int managerID = ShopBrowserFrame.Instance.SelectedShop.GetFirstEmployeeID();
			if(managerID > 0)
			{
				Sandbox.Character managerChar =  App.Game.World.GetCharacterByID(managerID);
				managerItem.charInfo = managerChar;
				managerItem.name.text = managerChar.GetFullName();
				managerItem.roleImg.SetBodyParts(managerChar.bodyParam,managerChar.gender,"",0);
				managerItem.roleImg.gameObject.SetActive(true);
			}
			else
			{
				managerItem.charInfo = null;
				managerItem.name.text = App.StringResCtrl.GetMutiText("none");
				managerItem.roleImg.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Walks the slots twice. The first pass fills or clears each slot item and adds up salary and
	/// count; the second lists every skill of every assigned employee in allSkillEffectGrid.
	/// </summary>
	void RefreshEmployees()
	{
		int totalSalary = 0;
		bool bSkilled = false;
        bool bHaveEmployee = false;
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		PBViewShop shop = ShopBrowserFrame.Instance.SelectedShop;
		int count = 0;
		foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
		{
			if (slot.employee != null)
			{
				PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
				if (people == null)
					if (slot.employee.characterId == 0)// 如果还没有招聘，玩家自己算一个员工
						people = userData.viewUser.myRole;

				// Each filled slot updates its own slot widget and each empty slot loses its
				// widget below, so the slot row mirrors employeeSlots after a refresh.
				AddEmployeeItem(people,(int)slot.slotID);
				totalSalary += slot.employee.current_salary;
				++count;

				if (people.skills.Count > 0)
					if (!bSkilled)
						bSkilled = true;
                bHaveEmployee = true;
            }
            else
            {
    			// Removes the item for an empty slot; if no item is present, nothing happens.
    			DestoryEmployeeItem(slot.slotID);
    		}
		}
		string strInfomation = App.StringResCtrl.GetMutiText("shop_p4_totalSalary");
		// Count comes first here and salary second; for example, two employees paid 300 and 500
		// give (2, 800).
		strInfomation = string.Format(strInfomation, count, totalSalary);
		this.totalSalary.text = strInfomation;
		// The skill heading shows only when at least one assigned employee has a skill.
		skillEffectLabe.enabled = bSkilled;
		
		if (bHaveEmployee)
		{
			strInfomation = App.StringResCtrl.GetMutiText("shop_p4_employeeEffect1");
			// The totals come from the shop's own helpers, not from the slot loop above.
			int totalPersu = shop.GetEmployeeTotalStrength();
			int totalCharm = shop.GetEmployeeTotalCharm();
			
			// Totals are shown in tenths with integer division: a strength of 47 shows as 4.
			int  peosu = totalPersu / 10;
			int peoCharm = totalCharm / 10;
			strInfomation = string.Format(strInfomation, peosu, peoCharm);
			employeeEffectLabel.text = strInfomation;
		}
		else
		{
			strInfomation = App.StringResCtrl.GetMutiText("shop_p4_employeeEffect2");
			employeeEffectLabel.text = strInfomation;
		}
		
		// The grid is disabled while rebuilding so it does not reposition during the change and is
		// re-enabled once the top is aligned.
		allSkillEffectGrid.enabled = false;
		// Destroy is deferred to the end of the frame, so childCount does not shrink inside this
		// loop and every old child is reached by index.
		for(int i=0;i<allSkillEffectGrid.transform.childCount;i++)
		{
			GameObject.Destroy(allSkillEffectGrid.transform.GetChild(i).gameObject);
		}
		allSkillEffectGrid.transform.DetachChildren();

		foreach (PBShopEmployeeSlot slot in shop.employeeSlots)
		{
			if (slot.employee != null)
			{
				PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
				if (people == null)
					if (slot.employee.characterId == 0)// 如果还没有招聘，玩家自己算一个员工
						people = userData.viewUser.myRole;

				for (int i = 0; i < people.skills.Count; ++i)
				{
					int peopleSkillID = people.skills[i];
					// skillLevel is read by the same index as people.skills, so both lists must
					// have the same order and length.
					int skillLevel = slot.employee.skillLevel[i];
					SkillConfig configSkill = App.Game.GDHolder.GetSkillConfig(peopleSkillID,skillLevel);
					AddEmployeeManageSkillItem(configSkill);
				}
			}
		}
		// Checked after the old items were detached, so childCount counts only the new skill rows;
		// with no skills at all, the hint shows.
		noAssignedEmployeeHint.gameObject.SetActive(allSkillEffectGrid.transform.childCount == 0);
		
		UIPanel mPanel = NGUITools.FindInParents<UIPanel>(allSkillEffectGrid.gameObject);
		Vector2 viewSize = mPanel.GetViewSize();
		Vector4 clip = mPanel.baseClipRegion;
		if (allSkillEffectGrid.arrangement == UIGrid.Arrangement.Vertical && allSkillEffectGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = allSkillEffectGrid.transform.localPosition;
			// Adds the clip offset because this panel's clip region may not be centred on its
			// origin.
			float newTopY = viewSize.y * 0.5f - allSkillEffectGrid.cellHeight * 0.5f + clip.y;
			allSkillEffectGrid.transform.localPosition = new Vector3(pos.x, newTopY, pos.z);
		}
		allSkillEffectGrid.enabled = true;
	}
	
	/// <summary>
	/// Adds one row under allSkillEffectGrid; a null config still leaves a blank row, because the
	/// prefab is created before the check.
	/// </summary>
	void AddEmployeeManageSkillItem(SkillConfig cfg)
	{
		GameObject go = UnityEngine.Object.Instantiate(skillEffectPrefab) as GameObject;
		go.transform.parent = allSkillEffectGrid.transform;
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.localPosition = Vector3.zero;
		if (cfg != null)
		{
			string str = cfg.Name + ": " + UIUtil.GetManageSkillEffect(cfg);
			LabelItem li = go.GetComponent<LabelItem>();
			
			Color color;
			// The text colour follows the skill's positive flag.
			if (cfg.bPositive)
				color = GameConfig.positiveSkillColorCode;
			else
				color = GameConfig.negativeSkillColorCode;
			
			li.Init(str, color);
		}
	}
	
	/// <summary>
	/// Fills the selected-employee panel for ShopBrowserFrame.Instance.selectedEmployeeId: avatar,
	/// name, skill names joined by slashes, and the name of a shop that employs the person.
	/// </summary>
	private void RefreshSelectedEmployeeForAssignment()
	{
		selectedEmployeeAvatar.gameObject.SetActive(true);
		selectedEmployeeDialogGroup.SetActive(true);
		
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		
		// selectedEmployeeId is used as a people config id; only 0 falls back to the player's role
		// when no config exists.
		PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(ShopBrowserFrame.Instance.selectedEmployeeId);
		if (people == null)
			if (ShopBrowserFrame.Instance.selectedEmployeeId == 0)// 如果还没有招聘，玩家自己算一个员工
				people = user.viewUser.myRole;
		
		selectedEmployeeGO.SetActive(true);
		
		// The employee record is looked up by the config id, which is also the characterId stored
		// in shop slots.
		PBViewEmployee employee = user.GetEmployee(people.id);
		selectedEmployeeAvatar.SetBodyParts(people.bodyParam,people.gender,"",0);
		selectedEmployeeName.text = people.Name;
		
		string skillDesc = "";
		// Skill names are joined by " / " between entries, so skills A and B give "A / B"; a skill
		// with no config adds neither a name nor a separator.
		for (int i = 0; i < people.skills.Count; ++i)
		{
			int skillID = people.skills[i];
			// Levels come from the employee record by the same index as people.skills.
			int level = employee.skillLevel[i];
			SkillConfig skill = App.Game.GDHolder.GetSkillConfig(skillID,level);
			if(skill != null)
			{
				skillDesc += skill.Name;
				if (people.skills.Count > 1 && i < people.skills.Count - 1)
					skillDesc += " / ";
			}
		}
		selectedEmployeeSkill.text = skillDesc;
		
		// The fixed default text stays when no shop slot holds this employee.
		string jobStr = "未分配工作";
		// Scans every slot of every company shop, comparing each slot's characterId with the
		// config id.
		foreach(PBViewShop viewShop in user.viewUser.myCompany.allShops)
		{
			for (int i = 0; i < viewShop.employeeSlots.Count; ++i)
			{
				PBShopEmployeeSlot slot = viewShop.employeeSlots[i];
				if (slot.employee != null)
				{
					if (slot.employee.characterId == people.id)
					{
						jobStr = viewShop.name;
						// The break leaves only the slot loop; the search goes on through the
						// remaining shops, so the last matching shop wins.
						break;
					}
				}
			}
		}
		selectedEmployeeJob.text = jobStr;
	}
	
	private void AddEmployeeItem(PeopleConfig c,int slotID)
	{
		// Slot ids start at 1 and map to employeeSlots[slotID - 1]; an existing item is reused
		// instead of adding a second child.
		if (employeeSlots[slotID-1].transform.childCount > 0)
        {
			EmployeeItem employeeItem = employeeSlots[slotID-1].transform.GetChild(0).GetComponent<EmployeeItem>();
			employeeItem.Init(c,slotID);
			return;
		}
		// A new item is created only when the slot holder is empty.
		GameObject go = UnityEngine.Object.Instantiate(employeeInfoPrefab) as GameObject;
		go.transform.parent = employeeSlots[slotID-1].transform;
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.localPosition = Vector3.zero;

		EmployeeItem item = go.GetComponent<EmployeeItem>();
		item.Init(c,slotID);
	}
	
	/// <summary>
	/// Removes the single item under the holder for slotID, using the same slotID - 1 mapping; an
	/// empty holder is left alone.
	/// </summary>
	private void DestoryEmployeeItem(int slotID)
	{
		if (employeeSlots[slotID - 1].transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(employeeSlots[slotID - 1].transform.GetChild(0).gameObject);
		}
	}
	
	private void ShowChooseEmployee(int slotId)
	{
		// Each call toggles the chooser; the list is rebuilt only when it opens.
		chooseEmployeeGroup.SetActive(!chooseEmployeeGroup.activeSelf);
		if(chooseEmployeeGroup.activeSelf)
		{
			// Opening the chooser clears the selected-employee panel, so no earlier choice shows
			// until RefreshSelectedEmployeeForAssignment runs again.
			selectedEmployeeAvatar.gameObject.SetActive(false);
			selectedEmployeeDialogGroup.SetActive(false);
			selectedEmployeeName.text = "";
			selectedEmployeeSkill.text = "";
			selectedEmployeeJob.text = "";
			selectedEmployeeGO.SetActive(false);
			
			// The grid is disabled during the rebuild and re-enabled after the top alignment, as
			// in RefreshEmployees.
			allEmployeeGrid.enabled = false;
			for(int i=0;i<allEmployeeGrid.transform.childCount;i++)
			{
				GameObject.Destroy(allEmployeeGrid.transform.GetChild(i).gameObject);
			}
			allEmployeeGrid.transform.DetachChildren();
			
			DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			
			// Only employees whose CanWork returns true get an entry.
			for (int i = 0; i < user.viewUser.myCompany.allEmployees.Count; ++i)
			{
				PBViewEmployee employee = user.viewUser.myCompany.allEmployees[i];
				if (employee.CanWork())
				{
					// Names are numbered from the company list index plus one, so gaps remain
					// where an employee cannot work.
					AddEmployeeItem(employee,allEmployeeGrid,i+1);
				}
			}
			noEmployeeHint.gameObject.SetActive(allEmployeeGrid.transform.childCount == 0);
			
			UIPanel mPanel = NGUITools.FindInParents<UIPanel>(allEmployeeGrid.gameObject);
			Vector2 viewSize = mPanel.GetViewSize();
			Vector4 clip = mPanel.baseClipRegion;
			if(allEmployeeGrid.arrangement == UIGrid.Arrangement.Vertical && allEmployeeGrid.pivot == UIWidget.Pivot.Top)
			{
				Vector3 pos = allEmployeeGrid.transform.localPosition;
				// Same top alignment as the skill grid: with a 300-high view, 80-high cells and a
				// clip offset of 10, the grid sits at y = 150 - 40 + 10 = 120.
				float newTopY = viewSize.y * 0.5f - allEmployeeGrid.cellHeight * 0.5f + clip.y;
				allEmployeeGrid.transform.localPosition = new Vector3(pos.x,newTopY,pos.z);
			}
			allEmployeeGrid.enabled = true;
		}
	}
	
	/// <summary>
	/// Creates one chooser row, names it from idx and parents it to the given grid; only scale is
	/// reset here, not local position.
	/// </summary>
	private void AddEmployeeItem(PBViewEmployee npc, UIGrid grid, int idx)
	{
		GameObject go = UnityEngine.Object.Instantiate(employeeItemPrefab) as GameObject;
		go.name = "employee_" + idx;
		go.GetComponent<CityBlockNPCBasicInfoItem>().Init(npc,true,false);
		go.transform.parent = grid.transform;
		go.transform.localScale = new Vector3(1,1,1);
	}
	
	/**A promotion has begun: the info page is drawn again, the new promotion among its rows.*/
	void ShowAdvEffect(int effectType)
	{
		RefreshShopDetail();
	}
	
	private void ShowStarsHelp()
	{
		// Toggles the star help and gives the effects grid the opposite state, so one of the two
		// is visible at a time.
		starsHelpGroup.SetActive(!starsHelpGroup.activeSelf);
		effectsGrid.gameObject.SetActive(!starsHelpGroup.activeSelf);
	}
	
	private void SwitchMenu()
	{
		// The flag is flipped first, then the list matching the new state is built and the two
		// labels are set to match it.
		bShowCurrentMenu = !bShowCurrentMenu;
		if (bShowCurrentMenu)
		{
			showMenuLabel.text = "显示所有可能菜品";
			currentMenuContentLabel.text = "当前菜单";
			InitPriceList();
		}
		else
		{
			InitAllPossibleList();
			currentMenuContentLabel.text = "所有可能菜品";
			showMenuLabel.text = "显示当前提供菜品";
		}
	}
	
	/**初始化价目单*/
	private void InitPriceList() {
		// Opening the price list always returns the menu toggle to the current-menu state.
		bShowCurrentMenu = true;
		PBViewShop shop = ShopBrowserFrame.Instance.SelectedShop;
		dishes.Clear();
		dishes.AddRange(shop.dishesOnMenu);
		
		// Old rows are destroyed and detached, then Reposition and ResetPosition run on the
		// emptied grid before new rows are added.
		for (int i = 0; i < priceListGrid.transform.childCount; ++i)
		{
			UnityEngine.Object.Destroy(priceListGrid.transform.GetChild(i).gameObject);
		}
		priceListGrid.transform.DetachChildren();
		priceListGrid.Reposition();
		
		UIScrollView scrollView = priceListGrid.transform.parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
		// Starts at 0, so the first dish always gets a header unless its category is 0.
		int currentCategory = 0;
		
		for (int i = 0; i < dishes.Count; ++i) 
		{
			PBViewDish vd = dishes[i];
			// Each dish's category comes from its DishConfig, looked up by vd.type.
			DishConfig dc = App.Game.GDHolder.GetDishConfig(vd.type);
			// A category header is added whenever the category changes, so dishes are expected in
			// category order; a category starting again later gets a second header.
			if (currentCategory != dc.category) {
				currentCategory = dc.category;
				AddPriceCategoryItem(currentCategory);
			}
			AddPriceItem(vd);
			// Listing a dish clears its new flag, so the new-dish marker counts only dishes not
			// yet shown here.
			vd.bNew = false;
		}
		priceListGrid.Reposition();
		
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(priceListGrid.gameObject).GetViewSize();
		if (priceListGrid.arrangement == UIGrid.Arrangement.Vertical && priceListGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = priceListGrid.transform.localPosition;
			// Unlike the skill and storage grids, the offset here is a fixed 30 units rather than
			// half a cell; a 500-high view gives y = 220.
			float newTopY = viewSize.y * 0.5f - 30f;
			priceListGrid.transform.localPosition = new Vector3(pos.x,newTopY,pos.z);
		}
		// ResetPosition is called again after the grid has moved.
		scrollView.ResetPosition();
		
		List<PBShopStatics> statics = shop.dishStatics;
		// Sorts the shop's own statistics list in place, which changes its order for every other
		// reader.
		statics.Sort(PBShopStatics.CompareCount);
		// Fills each top-dish slot by rank from the sorted list; slots past the end of the list
		// get an empty entry.
		for (int i = 0; i < topDishes.Length; ++i)
		{
			if (i < statics.Count)
			{
				PBShopStatics sta = statics[i];
				// Best sellers are only shown when their count is over 100; lower counts and
				// missing ranks show an empty entry as (0, 0).
				if (sta.data > 100)
				    topDishes[i].Init(sta.parm1, sta.data);
				else
					topDishes[i].Init(0, 0);
			}
			else
			{
				topDishes[i].Init(0, 0);
			}
		}
	}
	
	/// <summary>
	/// Dish rows and category headers share one prefab; calling PriceItem.Init with a dish or with
	/// a string selects which kind the row shows.
	/// </summary>
	private void AddPriceItem(PBViewDish vd)
	{
		GameObject go = UnityEngine.Object.Instantiate(priceListPrefab) as GameObject;
		go.GetComponent<PriceItem>().Init(vd);
		go.transform.parent = priceListGrid.transform;
		go.transform.localScale = new Vector3(1,1,1);
	}
	private void AddPriceCategoryItem(int category)
	{
		GameObject go = UnityEngine.Object.Instantiate(priceListPrefab) as GameObject;
		PriceItem pi = go.GetComponent<PriceItem>();
		string str = UIUtil.GetDishCategoryName(category, true);
		
		pi.Init(str);
		go.transform.parent = priceListGrid.transform;
		go.transform.localScale = new Vector3(1,1,1);
	}
	
	/// <summary>
	/// Lists every open dish that the config holder returns for this shop's type, grouped under
	/// category headers as in InitPriceList, but without touching bNew or the top dishes.
	/// </summary>
	private void InitAllPossibleList()
	{
		Logger.LogYellow("显示全部可用菜品");
		List<DishConfig> dcs = App.Game.GDHolder.GetDishesByShop(ShopBrowserFrame.Instance.SelectedShop.type);

		for (int i = 0; i < priceListGrid.transform.childCount; ++i)
		{
			UnityEngine.Object.Destroy(priceListGrid.transform.GetChild(i).gameObject);
		}
		priceListGrid.transform.DetachChildren();
		priceListGrid.Reposition();
		
		UIScrollView scrollView = priceListGrid.transform.parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
		int currentCategory = 0;
		
		for (int i = 0; i < dcs.Count; ++i) 
		{
			DishConfig dc = dcs[i];
			// Only dishes with bOpen set appear in the full list.
			if (dc.bOpen)
			{
				if (currentCategory != dc.category) {
					currentCategory = dc.category;
					AddPriceCategoryItem(currentCategory);
				}
				AddPossibleDishItem(dc);
			}
		}
		priceListGrid.Reposition();
		
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(priceListGrid.gameObject).GetViewSize();
		if (priceListGrid.arrangement == UIGrid.Arrangement.Vertical && priceListGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = priceListGrid.transform.localPosition;
			float newTopY = viewSize.y * 0.5f - 30f;
			priceListGrid.transform.localPosition = new Vector3(pos.x,newTopY,pos.z);
		}
		scrollView.ResetPosition();
	}
	/// <summary>
	/// Builds the row from the DishConfig rather than from a PBViewDish.
	/// </summary>
	private void AddPossibleDishItem(DishConfig dc)
	{
		GameObject go = UnityEngine.Object.Instantiate(priceListPrefab) as GameObject;
		go.GetComponent<PriceItem>().Init(dc);
		go.transform.parent = priceListGrid.transform;
		go.transform.localScale = new Vector3(1,1,1);
	}
	
	private void ShowNewDishIndicator(int count)
	{
		// The red dot item recomputes its own number through RefreshNumber.
		newDishRedDot.RefreshNumber();
	}
	
	/**初始化客户消息列表*/
	private void InitCustomerMsg() {
		// The grid stays disabled while rows are rebuilt and is re-enabled after the top
		// alignment.
		msgItemGrid.enabled = false;
		for(int i=0;i<msgItemGrid.transform.childCount;i++)
		{
			GameObject.Destroy(msgItemGrid.transform.GetChild(i).gameObject);
		}
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		
		List<PBShopMessage> customerMsgList = new List<PBShopMessage>();
		foreach( PBShopMessage msg in ShopBrowserFrame.Instance.SelectedShop.customerMsgList)
		{
			Sandbox.Date today = new Sandbox.Date(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day);
			Sandbox.Date msgDate = new Sandbox.Date(msg.year,msg.month,msg.day);
			// Only messages from fewer than 60 days back are kept.
			if (Sandbox.Date.DaysOf2Dates(today,msgDate) < 60)
				customerMsgList.Add(msg);
		}
		
		// Sorted with PBShopMessage.CompareDate before rows are added, so row order follows that
		// comparer.
		customerMsgList.Sort(PBShopMessage.CompareDate);
		foreach( PBShopMessage msg in customerMsgList)
		{
			Sandbox.Character friend =  App.Game.World.GetCharacterByID(msg.characterId);
			Sandbox.Date msgDate = new Sandbox.Date(msg.year,msg.month,msg.day);
			// The row caption is the sender's full name, two spaces, then a days-ago text for the
			// message date.
			string strInfomation = friend.GetFullName() + "  " + App.Game.World.GetDaysBeforeString(msgDate);
			AddMsgItem(friend,msg.content,strInfomation,true);
		}
		
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(msgItemGrid.gameObject).GetViewSize();
		if (msgItemGrid.arrangement == UIGrid.Arrangement.Vertical && msgItemGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = msgItemGrid.transform.localPosition;
			// A fixed 100-unit offset from the panel's half height; a 600-high view puts the grid
			// at y = 200.
			float newTopY = viewSize.y * 0.5f - 100f;
			msgItemGrid.transform.localPosition = new Vector3(pos.x,newTopY,pos.z);
		}
		msgItemGrid.enabled = true;
	}
	
	private void AddMsgItem(Sandbox.Character c,string content, string time, bool bLeft)
	{
		// Builds one chat row under msgItemGrid; InitCustomerMsg passes true for bLeft on every
		// row.
		GameObject go = UnityEngine.Object.Instantiate(msgItemPrefab) as GameObject;
		go.transform.parent = msgItemGrid.transform;
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.localPosition = Vector3.zero;
		go.GetComponent<FirendChatItem>().Init(c,content,time,bLeft,true);
	}
	
	private void InitStorage()
	{
		// Builder for the storage tab: level label, shelf and capacity labels from the object
		// level config, then one row per listed ingredient.
		storageGrid.enabled = false;
        for (int i = 0; i < storageGrid.transform.childCount; ++i)
        {
            UnityEngine.Object.Destroy(storageGrid.transform.GetChild(i).gameObject);
        }
        storageGrid.transform.DetachChildren();

        storageLvLabel.text = App.StringResCtrl.GetMutiText("shop_p3_level") + ShopBrowserFrame.Instance.SelectedShop.storageLv;

        // Looked up by the storage object id and the shop's storage level; when no config exists,
        // the shelf and capacity labels keep their previous text.
        ObjectLevelConfig olc = App.Game.GDHolder.GetObjectLevelConfig(GameConfig.storageObjectId, ShopBrowserFrame.Instance.SelectedShop.storageLv);
        if (olc != null)
        {
            string midStr = App.StringResCtrl.GetMutiText("shop_p3_shelfCount") + olc.objectCount;
            // The idle shelf count comes from DataSysShop and is shown in parentheses after the
            // total.
            midStr += "(" + App.StringResCtrl.GetMutiText("shop_p3_idle") + ": " + DataSysShop.GetShopIdleStorageGrid(ShopBrowserFrame.Instance.SelectedShop) +")";
            storageGridLabel.text = midStr;
            // The capacity text is read from the config's basePrice field.
            storageCapacityLabel.text = App.StringResCtrl.GetMutiText("shop_p3_capacity") + olc.basePrice;
        }
		
		foreach (PBViewShopIngedient ing in ShopBrowserFrame.Instance.SelectedShop.ingredients)
		{
			IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(ing.type);
			// Only ingredients of kind 1, 2 or 3 are listed in storage.
			if(ic.kind == 1 || ic.kind == 2 || ic.kind == 3)
			{
				GameObject go = UnityEngine.Object.Instantiate(storageListPrefab) as GameObject;
				go.transform.parent = storageGrid.transform;
				go.transform.localScale = new Vector3(1, 1, 1);
				go.transform.localPosition = Vector3.zero;
				// Each row receives the ingredient type, its count and the shop's storageCapacity.
				go.GetComponent<StorageItem>().Initialized(ing.type, ing.count, ShopBrowserFrame.Instance.SelectedShop.storageCapacity);
			}
		}
		
		//此时 可视范围的size应该发生了变化
		UIPanel mPanel = NGUITools.FindInParents<UIPanel>(storageGrid.gameObject);
		Vector2 viewSize = mPanel.GetViewSize();
		Vector4 clip = mPanel.baseClipRegion;
		//自动顶部对齐
		if (storageGrid.arrangement == UIGrid.Arrangement.Vertical && storageGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = storageGrid.transform.localPosition;
			float newTopY = viewSize.y * 0.5f - storageGrid.cellHeight * 0.5f + clip.y;
			storageGrid.transform.localPosition = new Vector3(pos.x,newTopY,pos.z);
		}
		storageGrid.enabled = true;
	}
	
	/**显示调整排队队伍界面*/
	private void ShowAdjustQueue(bool bShow)
	{
		// Shows or hides the adjust panel and, either way, seeds its label with the shop's current
		// queue count.
		adjustCustomerQueueGroupGo.SetActive(bShow);
		lb_adjustCustomerQueueCount.text = "" + ShopBrowserFrame.Instance.SelectedShop.customerQueueCount;
	}
	
	/**排队人数变更*/
	private void AdjustQueue(int count)
	{
		// Only the panel's label changes here; the shop's queue count is not written.
		lb_adjustCustomerQueueCount.text = "" + count;
	}
	
	/**刷新当前排队人数*/
	private void RefreshQueueCount()
	{
		// A fixed prefix is followed by customerQueueCount.
		lb_customerQueueCount.text = "排队队伍：" + ShopBrowserFrame.Instance.SelectedShop.customerQueueCount;
	}
	
	// 显示Npc特殊技能对店铺的影响
	private void InitEmployeeSkillsForInfo()
	{
		// Info-page skill list: hidden when the shop has no employee, otherwise rebuilt from every
		// assigned employee's skills through the int overload of AddEmployeeManageSkillItem.
		DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Skills are read from the selected shop shown on this screen.
		if (ShopBrowserFrame.Instance.SelectedShop.HasEmployee() == false)
		{
			skillEffectGroupForInfo.SetActive(false);
			return;
		}
		skillEffectGroupForInfo.SetActive(true);
		// The grid stays disabled while old rows are destroyed and new ones are added, and is
		// re-enabled after the alignment below.
		allSkillEffectGridForInfo.enabled = false;
		for(int i=0;i<allSkillEffectGridForInfo.transform.childCount;i++)
		{
			GameObject.Destroy(allSkillEffectGridForInfo.transform.GetChild(i).gameObject);
		}
		allSkillEffectGridForInfo.transform.DetachChildren();

		foreach (PBShopEmployeeSlot slot in ShopBrowserFrame.Instance.SelectedShop.employeeSlots)
		{
			if (slot.employee != null)
			{
				PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
				// Here characterId 0 always maps to the player's role, even when a config exists
				// for that id.
				if (slot.employee.characterId == 0)
					people = userData.viewUser.myRole;
				if (people == null)
				{
					// A slot whose people entry stays null is logged and skipped, so the rest of
					// the list still builds.
					Logger.LogError("错误！找不到雇员信息");
				}
				else
				{
					for (int i = 0; i < people.skills.Count; ++i)
					{
						int peopleSkillID = people.skills[i];
						int skillLevel = slot.employee.skillLevel[i];
						SkillConfig configSkill = App.Game.GDHolder.GetSkillConfig(peopleSkillID,skillLevel);
						// The skill is looked up again by id alone, so the display may differ from
						// the levelled config found above; a null config is skipped.
						if (configSkill != null)
							AddEmployeeManageSkillItem(configSkill.id);
					}
				}			
			}
		}
		UIPanel mPanel = NGUITools.FindInParents<UIPanel>(allSkillEffectGridForInfo.gameObject);
		Vector2 viewSize = mPanel.GetViewSize();
		Vector4 clip = mPanel.baseClipRegion;
		if (allSkillEffectGridForInfo.arrangement == UIGrid.Arrangement.Vertical && allSkillEffectGridForInfo.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = allSkillEffectGridForInfo.transform.localPosition;
			float newTopY = viewSize.y * 0.5f - allSkillEffectGridForInfo.cellHeight * 0.5f + clip.y;
			allSkillEffectGridForInfo.transform.localPosition = new Vector3(pos.x,newTopY,pos.z);
		}
		allSkillEffectGridForInfo.enabled = true;
	}
	
	/// <summary>
	/// Same row layout as the SkillConfig overload, but under allSkillEffectGridForInfo and from
	/// its own prefab.
	/// </summary>
	private void AddEmployeeManageSkillItem(int skillId)
	{
		GameObject go = UnityEngine.Object.Instantiate(skillEffectPrefabForInfo) as GameObject;
		go.transform.parent = allSkillEffectGridForInfo.transform;
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.localPosition = Vector3.zero;
		
		// A null config leaves the blank prefab row in the grid.
		SkillConfig cfg = App.Game.GDHolder.GetSkillConfig(skillId);
		if (cfg != null)
		{
			string str = cfg.Name + ": " + UIUtil.GetManageSkillEffect(cfg);
			LabelItem li = go.GetComponent<LabelItem>();
			
			Color color;
			if (cfg.bPositive)
				color = GameConfig.positiveSkillColorCode;
			else
				color = GameConfig.negativeSkillColorCode;
			
			li.Init(str, color);
		}
	}
	
	void PendingDoNextNBStep()
	{
		
	}	
	
	/// <summary>
	/// Moves the newbie guide on by one step.
	/// </summary>
	void DoNextNBStep()
	{
		App.Game.NewbieGuideMgr.NextStep();
	}
}
