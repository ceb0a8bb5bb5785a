/*
 * Drives a three-tab encyclopedia panel built on NGUI, with a shop tab, a regional food tab and an
 * FAQ tab chosen through the toggles in choosetoggles. Start localizes the fixed labels and sets
 * the first toggle. Later toggle changes reach changeType, which records the tab in openType and
 * calls RefreshPage to show that page, build its content and write a usage log. The shop and food
 * tabs are built once, guarded by bShopInitialized and bFoodInitialized, and afterwards only their
 * item lists are rebuilt by OnSelectedShopType, OnSelectedDishCategoryFilter or
 * OnSelectedFoodRegion; the FAQ tab is rebuilt on every visit. Most list fills follow the same
 * steps: clear the grid, instantiate one prefab per config entry, then pin the grid to the top of
 * its clipping panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PediaFrameWrapper : MonoBehaviour
{
	public UISprite[] chooseSprite;

	public UILabel[] chooseLabel;

	public UIWidget[] tagPages;

	/// <summary>
	/// Index of the visible tab: 0 for shops, 1 for food, 2 for FAQ, matching both the cases in
	/// RefreshPage and the order of choosetoggles.
	/// </summary>
	private int openType = 0;

	public UIGrid itemsGrid;

	public GameObject itemPrefab;

	public UIGrid shopGrid;

	public GameObject shopPrefab;

	public UIGrid dishGrid;

	public GameObject dishPrefab;

	public UIGrid shopTypeGrid;

	public UIGrid shopDishesGrid;

	public GameObject shopTypePrefab;

	public GameObject shopDishesCategoryPrefab;

	public GameObject shopDishesPrefab;

	/// <summary>
	/// Set on the first build of the shop tab and never cleared here, so later visits reuse the
	/// existing shop list and selection.
	/// </summary>
	public bool bShopInitialized;

	public List<UIToggle> choosetoggles = new List<UIToggle>();

	/// <summary>
	/// True until InitFrame has set the starting toggle values, so that changeType ignores the
	/// change events those assignments raise.
	/// </summary>
	private bool initializingToggle = true;

	/// <summary>
	/// Active and inactive tint pair used by ActiveToggle and DeactiveAllToggles; changeType uses
	/// its own colour literals instead.
	/// </summary>
	private Color togglenormal = new Color(124f / 255f, 159f / 255f, 244f / 255f, 1f);

	private Color toggledark = new Color(128f / 255f, 128f / 255f, 128f / 255f, 1f);

	public ShopTypeItem selectedShopDetail;

	/// <summary>
	/// All dishes returned for the selected shop, closed ones included; every place that displays
	/// them filters on bOpen again.
	/// </summary>
	private List<DishConfig> allPossibleDishes = new List<DishConfig>();

	public GameObject dishCategoryFilterGroup;

	public UIGrid dishCategoryFilterGrid;

	public GameObject dishCategoryItemPrefab;

	public UILabel possibleDishes;

	public UILabel dishHardnessHint;

	/// <summary>
	/// Filter choices for the selected shop: 0 comes first and stands for every category, followed
	/// by each distinct category of its open dishes in first-seen order.
	/// </summary>
	private List<int> selectedShopTypeDishCategories = new List<int>();

	/// <summary>
	/// Starts at 0, and OnSelectedShopType ignores a request equal to the stored value, so a
	/// request for 0 before any other selection builds nothing.
	/// </summary>
	private int selectedShopType = 0;

	public UIGrid foodRegionGrid;

	public UIGrid foodGrid;

	public GameObject foodRegionPrefab;

	public GameObject foodPrefab;

	public bool bFoodInitialized = false;

	/// <summary>
	/// Starts at 0, so the request for region 1 in InitFood always passes the equality check in
	/// OnSelectedFoodRegion on the first visit.
	/// </summary>
	private int selectedFoodRegion;

	public UIGrid faqGrid;

	public GameObject faqPrefab;

	public GameObject faqDetailGroup;

	public UILabel faqDetailQuestion;

	public UILabel faqDetailAnswer;

	public UILabel[] lb_localizations;

	private void InitLocalizationLabels()
	{
		for (int i = 0; i < lb_localizations.Length; i++)
		{
			// The label's authored text serves as the lookup key and is replaced by its
			// translation, so running this twice would look up translated text as a key; Start
			// runs it once.
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	private void Start()
	{
		InitLocalizationLabels();
		InitFrame();
	}

	private void InitFrame()
	{
		choosetoggles[0].value = true;
		choosetoggles[1].value = false;
		choosetoggles[2].value = false;
		// Cleared only after all three values are assigned, so the events fired by those
		// assignments neither recolour sprites nor build a page.
		initializingToggle = false;
	}

	public void changeType()
	{
		if (!initializingToggle)
		{
			// The same handler receives both the toggle that turned on and the one that turned
			// off, and tells them apart by the current value.
			if (UIToggle.current.value)
			{
				// The toggle's position in choosetoggles doubles as the tab index and as the index
				// into chooseSprite.
				int toggleIndex = choosetoggles.IndexOf(UIToggle.current);
				openType = toggleIndex;
				chooseSprite[toggleIndex].color = new Color(0.7358f, 0.2058f, 0.07289071f);
				chooseSprite[toggleIndex].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
				RefreshPage();
			}
			else
			{
				// A toggle that just turned off gets its sprite back at normal colour and scale;
				// openType is left to the toggle that turned on.
				int toggleIndex = choosetoggles.IndexOf(UIToggle.current);
				chooseSprite[toggleIndex].color = new Color(0.83f, 0.59f, 0.29f);
				chooseSprite[toggleIndex].transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
	}

	private void ActiveToggle(int idx)
	{
		DeactiveAllToggles();
		choosetoggles[idx].value = true;
		chooseSprite[idx].color = togglenormal;
		chooseLabel[idx].color = togglenormal;
		openType = idx;
		RefreshPage();
	}

	private void DeactiveAllToggles()
	{
		// The count of three is fixed, so choosetoggles, chooseSprite and chooseLabel must each
		// hold at least three entries.
		for (int i = 0; i < 3; i++)
		{
			choosetoggles[i].value = false;
			chooseSprite[i].color = toggledark;
			chooseLabel[i].color = toggledark;
		}
	}

	private void RefreshPage()
	{
		switch (openType)
		{
		case 0:
			// Exactly one page is active at a time; the other two are hidden before the visible
			// one is filled.
			tagPages[0].gameObject.SetActive(value: true);
			tagPages[1].gameObject.SetActive(value: false);
			tagPages[2].gameObject.SetActive(value: false);
			InitShopNew();
			// A log entry is written on every visit, even when the page is already built, stamped
			// with the current in-game year, month and day and a code that differs per tab.
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 62, 0);
			break;
		case 1:
			tagPages[0].gameObject.SetActive(value: false);
			tagPages[1].gameObject.SetActive(value: true);
			tagPages[2].gameObject.SetActive(value: false);
			InitFood();
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 65, 0);
			break;
		case 2:
			tagPages[0].gameObject.SetActive(value: false);
			tagPages[1].gameObject.SetActive(value: false);
			tagPages[2].gameObject.SetActive(value: true);
			InitFAQ();
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 64, 0);
			break;
		}
	}

	private void InitAllIngredients()
	{
		// Any existing child means the grid was filled before, so the list is built only once and
		// never refreshed.
		if (itemsGrid.transform.childCount > 0)
		{
			return;
		}
		foreach (IngredientConfig value in App.Game.GDHolder.GetAllIngredientConfDic().Values)
		{
			// Ingredients of kind 4 and closed ones are skipped.
			if (value.kind != 4 && value.bOpen)
			{
				AddItem(value.Name, value.id, 1);
			}
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(itemsGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		if (itemsGrid.arrangement == UIGrid.Arrangement.Horizontal && itemsGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = itemsGrid.transform.localPosition;
			// This places the first row half a cell below the top of the clip area. For example, a
			// view height of 600, a cell height of 100 and a clip y of 0 give 300 - 50 + 0 = 250.
			float y = viewSize.y * 0.5f - itemsGrid.cellHeight * 0.5f + baseClipRegion.y;
			itemsGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
	}

	private void InitAllShops()
	{
		if (shopGrid.transform.childCount > 0)
		{
			return;
		}
		foreach (ShopConfig value in App.Game.GDHolder.GetAllShopConfDic().Values)
		{
			if (value.bPlayerUse)
			{
				AddItem(value.Name, value.id, 2);
			}
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(shopGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		_ = uIPanel.baseClipRegion;
		if (shopGrid.arrangement == UIGrid.Arrangement.Vertical && shopGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = shopGrid.transform.localPosition;
			// Uses a fixed 60 instead of half a cell height, and the clip region's y is read but
			// not added.
			float y = viewSize.y * 0.5f - 60f;
			shopGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
	}

	private void InitAllDishes()
	{
		if (dishGrid.transform.childCount > 0)
		{
			return;
		}
		foreach (DishConfig value in App.Game.GDHolder.GetAllDishConfDic().Values)
		{
			// Only finished, open dishes are listed; semi-products are left out.
			if (!value.bSemiProduct && value.bOpen)
			{
				AddItem(value.Name, value.id, 3);
			}
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(dishGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		if (dishGrid.arrangement == UIGrid.Arrangement.Horizontal && dishGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = dishGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - dishGrid.cellHeight * 0.5f + baseClipRegion.y;
			dishGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
	}

	/// <summary>
	/// The type code picks both the prefab and the grid: 1 puts an ingredient in itemsGrid, 2 a
	/// shop in shopGrid, and 3 a dish in dishGrid. Any other code creates nothing.
	/// </summary>
	private void AddItem(string name, int id, int type)
	{
		GameObject gameObject = null;
		if (type == 1)
		{
			gameObject = UnityEngine.Object.Instantiate(itemPrefab);
			gameObject.transform.parent = itemsGrid.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = Vector3.zero;
		}
		else if (type == 2)
		{
			gameObject = UnityEngine.Object.Instantiate(shopPrefab);
			gameObject.transform.parent = shopGrid.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = Vector3.zero;
			ShopTypeItem shopTypeItem = gameObject.GetComponent<ShopTypeItem>();
			ShopConfig shopConfig = App.Game.GDHolder.GetShopConfig(id);
			shopTypeItem.Initialize(shopConfig);
		}
		else if (type == 3)
		{
			gameObject = UnityEngine.Object.Instantiate(dishPrefab);
			gameObject.transform.parent = dishGrid.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = Vector3.zero;
		}
		// Shop entries were already set up through ShopTypeItem, so only ingredient and dish
		// entries go through PediaItem.
		if (gameObject != null && type != 2)
		{
			gameObject.GetComponent<PediaItem>().Initialized(id, type);
		}
	}

	private void InitFAQ()
	{
		for (int i = 0; i < faqGrid.transform.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so the old children would otherwise
			// still be counted when Reposition runs and the new items are added.
			UnityEngine.Object.Destroy(faqGrid.transform.GetChild(i).gameObject);
		}
		// Detaching the children empties the grid at once, so the following Reposition lays out
		// only the new entries.
		faqGrid.transform.DetachChildren();
		faqGrid.Reposition();
		foreach (GameConfig.FAQItem allFAQ in App.Game.GDHolder.GetAllFAQ())
		{
			AddFAQItem(allFAQ);
		}
		faqGrid.Reposition();
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(faqGrid.gameObject).GetViewSize();
		if (faqGrid.arrangement == UIGrid.Arrangement.Vertical && faqGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = faqGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - 60f;
			faqGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
	}

	private void AddFAQItem(GameConfig.FAQItem item)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(faqPrefab);
		gameObject.transform.parent = faqGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.GetComponent<FAQScrollItem>().Init(item);
	}

	private void ShowFAQDetail(int id)
	{
		GameConfig.FAQItem fAQDetail = App.Game.GDHolder.GetFAQDetail(id);
		// An unknown id returns null, and in that case the detail group stays as it was.
		if (fAQDetail != null)
		{
			faqDetailGroup.SetActive(value: true);
			// The answer is wrapped in the shared colour code and closed with the NGUI "[-]" tag,
			// so the colour does not spread into later text.
			faqDetailAnswer.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText(fAQDetail.answer) + "[-]";
			faqDetailQuestion.text = App.StringResCtrl.GetMutiText(fAQDetail.question);
		}
	}

	private void HideFAQDetail()
	{
		faqDetailGroup.SetActive(value: false);
	}

	private void InitShopNew()
	{
		App.Game.DataMgr.GetDataSys(DataSys.User);
		// The shop tab is built only once. Returning to it keeps the previous selection, but
		// GetDataSys(DataSys.User) still runs on every visit.
		if (bShopInitialized)
		{
			return;
		}
		bShopInitialized = true;
		int firstShopType = -1;
		foreach (ShopConfig shopConfig in App.Game.GDHolder.GetAllShopConfDic().Values)
		{
			if (shopConfig.bPlayerUse)
			{
				// The first player-usable shop in the dictionary becomes the default selection. If
				// no shop is usable, firstShopType stays -1.
				if (firstShopType < 0)
				{
					firstShopType = shopConfig.id;
				}
				string name = shopConfig.Name;
				GameObject obj = UnityEngine.Object.Instantiate(shopTypePrefab);
				obj.transform.parent = shopTypeGrid.transform;
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				obj.transform.localPosition = new Vector3(0f, 0f, 0f);
				obj.GetComponent<DishSkillTypeItem>().Init(name, shopConfig.id, 0);
			}
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(shopTypeGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		// Unlike the other grids, only the pivot is checked here, and the result is shifted 5
		// units further up.
		if (shopTypeGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = shopTypeGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - shopTypeGrid.cellHeight * 0.5f + baseClipRegion.y - 5f;
			shopTypeGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		// Picks the default shop. With no usable shop it receives -1, which still differs from the
		// initial 0 and so runs the rebuild.
		OnSelectedShopType(firstShopType);
		shopTypeGrid.Reposition();
	}

	private void OnSelectedShopType(int shopType)
	{
		if (selectedShopType != shopType)
		{
			selectedShopType = shopType;
			// Any active category filter label is reset, because the new shop gets a fresh
			// category list below.
			possibleDishes.text = App.StringResCtrl.GetMutiText("pedia_filter");
			for (int i = 0; i < shopTypeGrid.transform.childCount; i++)
			{
				// Each shop button is told the new selection so it can update its own highlighted
				// state.
				shopTypeGrid.transform.GetChild(i).GetComponent<DishSkillTypeItem>().Refresh(shopType, 0);
			}
			ShopConfig shopConfig = App.Game.GDHolder.GetShopConfig(shopType);
			selectedShopDetail.Initialize(shopConfig);
			// The grid stays disabled while its children are replaced and is re-enabled after the
			// rebuild at the end.
			shopDishesGrid.enabled = false;
			for (int j = 0; j < shopDishesGrid.transform.childCount; j++)
			{
				UnityEngine.Object.Destroy(shopDishesGrid.transform.GetChild(j).gameObject);
			}
			shopDishesGrid.transform.DetachChildren();
			allPossibleDishes = App.Game.GDHolder.GetDishesByShop(shopType);
			selectedShopTypeDishCategories.Clear();
			selectedShopTypeDishCategories.Add(0);
			// lastCategory skips the Contains scan when consecutive dishes share a category, and
			// Contains catches repeats that are not adjacent. For example, categories 2, 2, 3, 2
			// give the list 0, 2, 3.
			int lastCategory = 0;
			foreach (DishConfig allPossibleDish in allPossibleDishes)
			{
				if (!allPossibleDish.bOpen)
				{
					continue;
				}
				if (lastCategory != allPossibleDish.category)
				{
					lastCategory = allPossibleDish.category;
					if (!selectedShopTypeDishCategories.Contains(lastCategory))
					{
						selectedShopTypeDishCategories.Add(lastCategory);
					}
				}
				// The unfiltered view keeps the order from GetDishesByShop; only the filtered view
				// below sorts by requirement.
				GameObject obj = UnityEngine.Object.Instantiate(shopDishesPrefab);
				obj.transform.parent = shopDishesGrid.transform;
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				obj.transform.localPosition = new Vector3(0f, 0f, 0f);
				obj.GetComponent<PediaItem>().Initialized(allPossibleDish.id, 3);
			}
			UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(shopDishesGrid.gameObject);
			Vector2 viewSize = uIPanel.GetViewSize();
			Vector4 baseClipRegion = uIPanel.baseClipRegion;
			if (shopDishesGrid.arrangement == UIGrid.Arrangement.Horizontal && shopDishesGrid.pivot == UIWidget.Pivot.Top)
			{
				Vector3 localPosition = shopDishesGrid.transform.localPosition;
				float y = viewSize.y * 0.5f - shopDishesGrid.cellHeight * 0.5f + baseClipRegion.y;
				shopDishesGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
			}
			uIPanel.ResetClipOffset(-55f);
			shopDishesGrid.enabled = true;
		}
	}

	private void OnSelectedDishCategoryFilter(int category)
	{
		// ShowDishCategoryFilter toggles visibility, so calling it while the choice list is open
		// closes it once a category is picked.
		ShowDishCategoryFilter();
		if (category > 0)
		{
			possibleDishes.text = UIUtil.GetDishCategoryName(category, bDash: false);
			dishHardnessHint.gameObject.SetActive(value: true);
		}
		else
		{
			// Category 0 means every category: the label shows the all text and the hardness hint
			// is hidden.
			possibleDishes.text = "全部";
			dishHardnessHint.gameObject.SetActive(value: false);
		}
		shopDishesGrid.enabled = false;
		for (int i = 0; i < shopDishesGrid.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(shopDishesGrid.transform.GetChild(i).gameObject);
		}
		shopDishesGrid.transform.DetachChildren();
		List<DishConfig> list = new List<DishConfig>();
		foreach (DishConfig allPossibleDish in allPossibleDishes)
		{
			// An exact category match or a category of 0 lets an open dish through, so 0 shows all
			// open dishes of the shop.
			if (allPossibleDish.bOpen && (allPossibleDish.category == category || category == 0))
			{
				list.Add(allPossibleDish);
			}
		}
		// Sorted with DishConfig.CompareRequirement before the items are created, so the grid
		// shows them in that order.
		list.Sort(DishConfig.CompareRequirement);
		foreach (DishConfig item in list)
		{
			GameObject obj = UnityEngine.Object.Instantiate(shopDishesPrefab);
			obj.transform.parent = shopDishesGrid.transform;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.transform.localPosition = new Vector3(0f, 0f, 0f);
			obj.GetComponent<PediaItem>().Initialized(item.id, 3);
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(shopDishesGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		if (shopDishesGrid.arrangement == UIGrid.Arrangement.Horizontal && shopDishesGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = shopDishesGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - shopDishesGrid.cellHeight * 0.5f + baseClipRegion.y;
			shopDishesGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		// Uses a different clip offset from the unfiltered view in OnSelectedShopType.
		uIPanel.ResetClipOffset(-85f);
		shopDishesGrid.enabled = true;
	}

	private void HideDishCategoryFilter()
	{
		dishCategoryFilterGroup.SetActive(value: false);
	}

	private void ShowDishCategoryFilter()
	{
		// Each call flips the group. When the group closes the method returns at once; when it
		// opens, the entries are rebuilt from the current shop's categories.
		bool bShow = !dishCategoryFilterGroup.activeSelf;
		dishCategoryFilterGroup.SetActive(bShow);
		if (!bShow)
		{
			return;
		}
		dishCategoryFilterGrid.enabled = false;
		for (int i = 0; i < dishCategoryFilterGrid.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(dishCategoryFilterGrid.transform.GetChild(i).gameObject);
		}
		dishCategoryFilterGrid.transform.DetachChildren();
		foreach (int selectedShopTypeDishCategory in selectedShopTypeDishCategories)
		{
			GameObject obj = UnityEngine.Object.Instantiate(dishCategoryItemPrefab);
			obj.transform.parent = dishCategoryFilterGrid.transform;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.transform.localPosition = new Vector3(0f, 0f, 0f);
			CityMapBlockItem categoryItem = obj.GetComponent<CityMapBlockItem>();
			if (selectedShopTypeDishCategory > 0)
			{
				categoryItem.SetNameText(UIUtil.GetDishCategoryName(selectedShopTypeDishCategory, bDash: false));
			}
			else
			{
				categoryItem.SetNameText("全部");
			}
			// The category number is stored on the entry's message data, with 0 for the all entry.
			categoryItem.msg.msgData = selectedShopTypeDishCategory;
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(dishCategoryFilterGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		if (dishCategoryFilterGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = dishCategoryFilterGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - shopTypeGrid.cellHeight * 0.5f + baseClipRegion.y - 5f;
			dishCategoryFilterGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		dishCategoryFilterGrid.enabled = true;
	}

	private void InitFood()
	{
		App.Game.DataMgr.GetDataSys(DataSys.User);
		// Like the shop tab, the region list is built only once, while GetDataSys still runs on
		// every visit.
		if (bFoodInitialized)
		{
			return;
		}
		bFoodInitialized = true;
		foreach (int key in App.Game.GDHolder.GetRegionalFoodDic().Keys)
		{
			// One region button is created for each key of the regional food dictionary, in the
			// dictionary's order.
			string foodItemRegionName = UIUtil.GetFoodItemRegionName(key);
			GameObject obj = UnityEngine.Object.Instantiate(foodRegionPrefab);
			obj.transform.parent = foodRegionGrid.transform;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.transform.localPosition = new Vector3(0f, 0f, 0f);
			obj.GetComponent<DishSkillTypeItem>().Init(foodItemRegionName, key, 0);
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(foodRegionGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		if (foodRegionGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = foodRegionGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - foodRegionGrid.cellHeight * 0.5f + baseClipRegion.y - 5f;
			foodRegionGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		// Region 1 is the default selection on the first build.
		OnSelectedFoodRegion(1);
		foodRegionGrid.Reposition();
	}

	private void OnSelectedFoodRegion(int regionType)
	{
		// Choosing the region that is already shown does nothing, which leaves the existing food
		// grid in place.
		if (selectedFoodRegion == regionType)
		{
			return;
		}
		selectedFoodRegion = regionType;
		for (int i = 0; i < foodRegionGrid.transform.childCount; i++)
		{
			foodRegionGrid.transform.GetChild(i).GetComponent<DishSkillTypeItem>().Refresh(regionType, 0);
		}
		foodGrid.enabled = false;
		for (int j = 0; j < foodGrid.transform.childCount; j++)
		{
			UnityEngine.Object.Destroy(foodGrid.transform.GetChild(j).gameObject);
		}
		foodGrid.transform.DetachChildren();
		Dictionary<int, List<BagItemConfig>> regionalFoodDic = App.Game.GDHolder.GetRegionalFoodDic();
		// Only the key equal to regionType passes, so an id missing from the dictionary leaves the
		// food grid empty.
		foreach (int key in regionalFoodDic.Keys)
		{
			if (key != regionType)
			{
				continue;
			}
			List<BagItemConfig> value = new List<BagItemConfig>();
			// TryGetValue replaces the empty list with the stored one for this key.
			regionalFoodDic.TryGetValue(key, out value);
			foreach (BagItemConfig item in value)
			{
				GameObject obj = UnityEngine.Object.Instantiate(foodPrefab);
				obj.transform.parent = foodGrid.transform;
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				obj.transform.localPosition = new Vector3(0f, 0f, 0f);
				obj.GetComponent<BagItem>().Initialize(item);
			}
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(foodGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		if (foodGrid.arrangement == UIGrid.Arrangement.Horizontal && foodGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = foodGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - foodGrid.cellHeight * 0.5f + baseClipRegion.y;
			foodGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		// The food list resets its clip offset to 0, unlike the negative offsets used by the shop
		// dish lists.
		uIPanel.ResetClipOffset(0f);
		foodGrid.enabled = true;
	}
}
