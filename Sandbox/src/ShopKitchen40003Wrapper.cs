/*
 * Drives a shop's kitchen screen: which ingredient sits in each tea, fruit and misc slot, the
 * level of each piece of equipment, and the current menu with prices. Every method reads the
 * active BuildState's currentShop, so the game must be in that state. A click shows one of three
 * bottom panels (brief, ingredient choices, equipment info), and the clicked slot is kept in
 * currentSelectedSlot. Equipment picks are handed to ShopKitchenFrame.Instance, which performs the
 * buy or upgrade. Ingredient picks write straight into the shop data, then rebuild the price list
 * and save.
 */
using System;
using System.Collections.Generic;
using Sandbox;
using UnityEngine;

public class ShopKitchen40003Wrapper : MonoBehaviour {
	public KitchenSlotItem[] teaSlots;
	public KitchenSlotItem[] miscSlots;
	public KitchenSlotItem[] fruitSlots;

	public KitchenSlotItem teapotSlot;
	public KitchenSlotItem iceMakerSlot;
	public KitchenSlotItem blenderSlot;
	public KitchenSlotItem juiceMakerSlot;
	public KitchenSlotItem ovenSlot;
	public KitchenSlotItem icecreamMakerSlot;
	public KitchenSlotItem glassesSlot;
	public UnityEngine.Transform bottomBriefTrans;
	public UnityEngine.Transform bottomAvailableIngredientList;

	public UnityEngine.Transform bottomEquipInfoTrans;
	public UILabel bottonEquipTitle;
	public UILabel bottonEquipUpgradeInfo1;
	public UILabel bottonEquipUpgradeInfo2;
	public UILabel bottonEquipUpgradeInfo3;
	public GameObject bottomEquipUpgradeBtn;

	public GameObject ingredient2ChoosePrefab;
	public UIGrid ingredient2ChooseGrid;
	public UILabel lb_equipmentUpgrade;

	public UIWidget priceGroup;
	public UIGrid priceListGrid;
	public GameObject priceListPrefab;

	/// <summary>
	/// Set once the iOS screen offset has been applied to priceGroup, so repeated RefreshPriceList
	/// calls do not shift it again.
	/// </summary>
	bool bPosiotnHandled = false;

	/// <summary>
	/// Working copy of the shop's dishesOnMenu, refilled on every RefreshPriceList.
	/// </summary>
	private List<PBViewDish> dishes = new List<PBViewDish>();
	private ResBar resBar;

	bool bShowCurrentMenu = true;
	public UILabel currentMenuContentLabel;

	public UIGrid availableDishGrid;
	public GameObject availableDishPrefab;
	public UIWidget selectedDishDetailGroup;
	public UILabel lb_requiredEquipments;
	public UILabel lb_requiredIngredients;

	/// <summary>
	/// The slot that is highlighted now; methods call UnSelect on it before replacing it, so only
	/// one slot is highlighted at a time.
	/// </summary>
	protected KitchenSlotItem currentSelectedSlot = null;
	/// <summary>
	/// Kind of the last ingredient slot clicked (1 tea, 2 fruit, anything else misc), used by
	/// OnSelectNewIngredient to find the array holding an ingredient's old slot.
	/// </summary>
	protected int currentSelectedSlotType = 0;

	/// <summary>
	/// Choice items created for the ingredient panel; they are destroyed on the next
	/// ingredient-slot click.
	/// </summary>
	protected List<UnityEngine.Transform> ingredientList = new List<Transform>();

	void Start() {
		DoStart ();
	}

	protected void DoStart()
	{
		// The brief panel is shown first; the other two panels stay hidden until a slot is
		// clicked.
		bottomBriefTrans.gameObject.SetActive (true);
		bottomAvailableIngredientList.gameObject.SetActive (false);
		bottomEquipInfoTrans.gameObject.SetActive (false);

		InitIngredients (true);
		InitAvailableDishes (true);
	}

	/// <summary>
	/// Pushes the current shop's slot assignments and equipment levels into the UI. With bStart
	/// true it first resets five equipment slots to not-bought, so a level applied afterwards wins.
	/// Callers after a purchase pass false so that reset is skipped.
	/// </summary>
	public void InitIngredients(bool bStart = true)
	{
		BuildState bs = (App.Game.GameStateMgr.ActiveState as BuildState);
		// ic.slotID is 1-based and 0 means not placed, so slotID 3 of a kind-1 ingredient
		// refreshes teaSlots[2]. Kinds other than 1, 2 and 3 are not shown.
		foreach (var ic in bs.currentShop.ingredients) {
			if (ic.slotID > 0) {
				IngredientConfig config = App.Game.GDHolder.GetIngredientConfig (ic.type);
				if (config != null) {
					if (config.kind == 1) {
						teaSlots [ic.slotID-1].RefreshUI (ic.type, ic.count);
					} else if (config.kind == 2) {
						fruitSlots [ic.slotID-1].RefreshUI (ic.type, ic.count);
					}
					if (config.kind == 3) {
						miscSlots [ic.slotID-1].RefreshUI (ic.type, ic.count);
					}
				}
			}
		}

		// Only five equipment types are reset here; oven and ice-cream maker keep whatever state
		// the slots already have.
		if (bStart) {
			EquipmentConfig config;
			config = App.Game.GDHolder.GetEquipConfig (22001);
			teapotSlot.ResetEquipToNotBought (config.Name, config.id);
			config = App.Game.GDHolder.GetEquipConfig (22002);
			juiceMakerSlot.ResetEquipToNotBought (config.Name, config.id);
			config = App.Game.GDHolder.GetEquipConfig (22003);
			blenderSlot.ResetEquipToNotBought (config.Name, config.id);
			config = App.Game.GDHolder.GetEquipConfig (22004);
			iceMakerSlot.ResetEquipToNotBought (config.Name, config.id);
			config = App.Game.GDHolder.GetEquipConfig (22005);
			glassesSlot.ResetEquipToNotBought (config.Name, config.id);
		}

		// Each equipment entry is matched by the same id that ResetEquipToNotBought used for its
		// slot above. Only the teapot and juice maker switch sprite groups. A level outside 1 to 3
		// leaves their groups as they were.
		foreach (var eq in bs.currentShop.equipments) {
			if (eq.type == 22001) { // 萃茶机
				teapotSlot.SetEquipLevel (eq.level, bStart);
				if (eq.level == 1) {
					teapotSlot.spriteGroupForLv1.SetActive (true);
					teapotSlot.spriteGroupForLv2.SetActive (false);
					teapotSlot.spriteGroupForLv3.SetActive (false);
				} else if (eq.level == 2) {
					teapotSlot.spriteGroupForLv1.SetActive (false);
					teapotSlot.spriteGroupForLv2.SetActive (true);
					teapotSlot.spriteGroupForLv3.SetActive (false);
				} else if (eq.level == 3) {
					teapotSlot.spriteGroupForLv1.SetActive (false);
					teapotSlot.spriteGroupForLv2.SetActive (false);
					teapotSlot.spriteGroupForLv3.SetActive (true);
				}
			}
			else if (eq.type == 22002) { // 榨汁机
				juiceMakerSlot.SetEquipLevel (eq.level, bStart);
				if (eq.level == 1) {
					juiceMakerSlot.spriteGroupForLv1.SetActive (true);
					juiceMakerSlot.spriteGroupForLv2.SetActive (false);
					juiceMakerSlot.spriteGroupForLv3.SetActive (false);
				} else if (eq.level == 2) {
					juiceMakerSlot.spriteGroupForLv1.SetActive (false);
					juiceMakerSlot.spriteGroupForLv2.SetActive (true);
					juiceMakerSlot.spriteGroupForLv3.SetActive (false);
				} else if (eq.level == 3) {
					juiceMakerSlot.spriteGroupForLv1.SetActive (false);
					juiceMakerSlot.spriteGroupForLv2.SetActive (false);
					juiceMakerSlot.spriteGroupForLv3.SetActive (true);
				}
			}
			if (eq.type == 22003) { // 搅拌机
				blenderSlot.SetEquipLevel (eq.level, bStart);
			}
			if (eq.type == 22004) { // 碎冰机
				iceMakerSlot.SetEquipLevel (eq.level, bStart);
			}
			if (eq.type == 22005) { // 高脚杯
				glassesSlot.SetEquipLevel (eq.level, bStart);
			}
		}

		// Ends by returning to the brief panel with no slot selected, so after a purchase the
		// screen does not stay on the equipment panel.
		OnClickAtISpace ();
		RefreshPriceList ();
	}

	/// <summary>
	/// 点击器具按钮，按下，做UI显示
	/// </summary>
	/// <param name="slotID"></param>
	public void OnClickAtEquipment(int slotID)
	{
		// Maps the clicked button to a slot and equipment id. The order is not numeric: slot 3 is
		// the ice maker (22004) and slot 4 the blender (22003). An unknown slotID leaves
		// equipmentId at 0.
		if (currentSelectedSlot != null) {
			currentSelectedSlot.UnSelect ();
		}

		int equipmentId = 0;

		if (slotID == 1) {
			currentSelectedSlot = teapotSlot;
			equipmentId = 22001; // 茶壶
		}
		else if (slotID == 2) {
			currentSelectedSlot = juiceMakerSlot;
			equipmentId = 22002; // 榨汁机
		}
		else if (slotID == 3) {
			currentSelectedSlot = iceMakerSlot;
			equipmentId = 22004; // 碎冰机
		}
		else if (slotID == 4) {
			currentSelectedSlot = blenderSlot;
			equipmentId = 22003; // 搅拌机
		}
		else if (slotID == 5) {
			currentSelectedSlot = ovenSlot;
			equipmentId = 22007;
		}
		else if (slotID == 6) {
			currentSelectedSlot = icecreamMakerSlot;
			equipmentId = 22006; // 冰激凌机
		}
		else if (slotID == 7) {
			currentSelectedSlot = glassesSlot;
			equipmentId = 22005; // 高脚杯
		}

		bottomBriefTrans.gameObject.SetActive (false);
		bottomAvailableIngredientList.gameObject.SetActive (false);
		bottomEquipInfoTrans.gameObject.SetActive (true);

		// equipment Info
		PBViewShopEquipment viewEquipment = null;
		foreach (var eq in (App.Game.GameStateMgr.ActiveState as BuildState).currentShop.equipments) {
			if (eq.type == equipmentId) {
				viewEquipment = eq;
				break;
			}
		}
		// A null selectedViewEquipment tells the frame that the equipment is not owned, so its
		// upgrade handler takes the buy path instead.
		ShopKitchenFrame.Instance.selectedViewEquipment = viewEquipment;
		var config = App.Game.GDHolder.GetEquipConfig (equipmentId);
		int upgradeLevel;
		if (viewEquipment != null) {
			bottonEquipTitle.text = config.Name + UIUtil.GetLevelString(viewEquipment.level);
			// Owned equipment at level 2 looks up the level-3 config; equipment not owned looks up
			// level 1, the purchase level. A null level config means there is no next level.
			upgradeLevel = viewEquipment.level + 1;
		} else {
			bottonEquipTitle.text = config.Name;
			upgradeLevel = 1;
		}
		var config1 = App.Game.GDHolder.GetObjectLevelConfig (equipmentId, upgradeLevel);
		if (config1 != null) {
			bottonEquipUpgradeInfo2.gameObject.SetActive(true);

			if (viewEquipment != null) {
				ObjectLevelConfig config0 = App.Game.GDHolder.GetObjectLevelConfig (viewEquipment.type, viewEquipment.level);

				bottonEquipUpgradeInfo1.text = GameConfig.commonTextColorCode + "升级到 等级" +
					GameConfig.highLightColorCode + upgradeLevel + " [-]" +
					"需要餐厅等级 " + GameConfig.highLightColorCode + config1.shopLevel + "[-]";
				bottonEquipUpgradeInfo2.text = GameConfig.commonTextColorCode +
					GameConfig.highLightColorCode + config1.upgradeCost + "[-]";
				bottomEquipUpgradeBtn.SetActive (true);

				// bottonEquipUpgradeInfo3
				if (config0.objectCount != config1.objectCount) {
					bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode + "设备数量 " +
						GameConfig.highLightColorCode + config0.objectCount + "->" + config1.objectCount + "[-]";
				}
				if (config0.outputCount != config1.outputCount) {
					bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode + "制作份数" +
						GameConfig.highLightColorCode + config0.outputCount + "->" + config1.outputCount + "[-]";
				}
				if (config0.productionStepTime != config1.productionStepTime) {
					bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode + "制作时间 " +
						GameConfig.highLightColorCode + config0.productionStepTime + "->" + config1.productionStepTime + "[-]";
				}

				lb_equipmentUpgrade.text = "升级";
			} else {
				bottonEquipUpgradeInfo1.text = GameConfig.commonTextColorCode + "购买" +
					GameConfig.highLightColorCode + upgradeLevel + " [-]" +
					"需要餐厅等级 " + GameConfig.highLightColorCode + config1.shopLevel + "[-]";
				bottonEquipUpgradeInfo2.text = GameConfig.commonTextColorCode +
					GameConfig.highLightColorCode + config1.upgradeCost + "[-]";
				bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode +
					App.StringResCtrl.GetMutiText(config.desc) +
					"[-]";
				// Only the buy branch sets newEquipmentToBuy; the upgrade path relies on
				// selectedViewEquipment instead.
				ShopKitchenFrame.Instance.newEquipmentToBuy = equipmentId;
				bottomEquipUpgradeBtn.SetActive(true);

				lb_equipmentUpgrade.text = "购买";
			}
		} else {
			bottonEquipUpgradeInfo1.text = "[333333]已经达到最高等级";
			bottonEquipUpgradeInfo2.gameObject.SetActive(false);
			bottonEquipUpgradeInfo3.text = "";
			bottomEquipUpgradeBtn.SetActive (false);
		}
	}

	public void OnClickAtIngredientSlot (int slotID)
	{
		// Destroy only takes effect later in the frame, so children are detached first; otherwise
		// Reposition would still lay out the items being removed.
		ingredient2ChooseGrid.transform.DetachChildren ();

		foreach (UnityEngine.Transform tr in ingredientList) {
			GameObject.Destroy (tr.gameObject);
		}
		ingredientList.Clear ();

		bottomBriefTrans.gameObject.SetActive (false);
		bottomAvailableIngredientList.gameObject.SetActive (true);
		bottomEquipInfoTrans.gameObject.SetActive (false);

		UnityEngine.Transform parent = ingredient2ChooseGrid.transform.parent;
		UIScrollView scrollView = parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition ();
		var adjustToPosition = parent.localPosition;
		// After the reset, the scroll view is moved by the negated parent x offset so the list
		// starts at the left edge again.
		scrollView.MoveRelative (new Vector3 (-1 * adjustToPosition.x, 0, 0));

		// slotID packs kind and position as kind*10 + (index+1). For example, 23 gives kind 2 and
		// index 2, which is fruitSlots[2]. Any kind other than 1 or 2 selects from miscSlots.
		int kind = slotID / 10;
		int index = slotID % 10 - 1;
		Logger.Log ("slot kind " + kind + ", index " + index);

		if (currentSelectedSlot != null) {
			currentSelectedSlot.UnSelect ();
		}
		if (kind == 1) {
			currentSelectedSlot = teaSlots [index];
		} else if (kind == 2) {
			currentSelectedSlot = fruitSlots [index];
		} else {
			currentSelectedSlot = miscSlots [index];
		}
		currentSelectedSlotType = kind;

		// Clearing both equipment fields keeps the frame's upgrade handler from acting while an
		// ingredient slot is selected.
		ShopKitchenFrame.Instance.selectedViewEquipment = null;
		ShopKitchenFrame.Instance.newEquipmentToBuy = 0;

		// refresh slot(chose slot)

		foreach (var ic in (App.Game.GameStateMgr.ActiveState as BuildState).currentShop.ingredients) {
			// Every ingredient of this kind is listed, including ones already placed in other
			// slots. Picking one of those moves it here.
			IngredientConfig config = App.Game.GDHolder.GetIngredientConfig (ic.type);
			if (config.kind == kind) {
				AddChooseIngredientItem (config, ic);
			}
		}

		// clear
		AddChooseIngredientItem (null, null);

		ingredient2ChooseGrid.Reposition ();
	}

	protected void AddChooseIngredientItem(IngredientConfig config, PBViewShopIngedient ing)
	{
		GameObject newItem = GameObject.Instantiate (ingredient2ChoosePrefab);
		// The item is placed under the grid; ingredient2ChooseGrid.Reposition in the caller does
		// the final layout.
		newItem.transform.parent = ingredient2ChooseGrid.transform;
		newItem.transform.localScale = new Vector3 (1, 1, 1);
		newItem.transform.localPosition = Vector3.zero;
		Ingredient2ChooseItem item = newItem.GetComponent<Ingredient2ChooseItem> ();
		item.Init (config, ing);
		ingredientList.Add (item.transform);
	}

	/// <summary>
	/// 点击背景使 bottomBrief 显示
	/// </summary>
	public void OnClickAtISpace() {
		bottomBriefTrans.gameObject.SetActive (true);

		InitAvailableDishes (false);
		selectedDishDetailGroup.gameObject.SetActive (false);

		bottomAvailableIngredientList.gameObject.SetActive (false);
		bottomEquipInfoTrans.gameObject.SetActive (false);

		if (currentSelectedSlot != null) {
			currentSelectedSlot.UnSelect ();
			currentSelectedSlot = null;
			ShopKitchenFrame.Instance.selectedViewEquipment = null;
		}
	}

	public void OnSelectNewIngredient(int newIngredientTyp)
	{
		// With no slot selected, a pick is ignored.
		if (currentSelectedSlot == null)
			return;
		
		// Same packing as OnClickAtIngredientSlot: slotId / 10 is the kind and slotId % 10 the
		// 1-based position.
		int slotKind = currentSelectedSlot.slotId / 10;

		BuildState bs = (App.Game.GameStateMgr.ActiveState as BuildState);
		DataSysUser data = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;

		// First frees the selected position: any ingredient of the same kind placed there gets
		// slotID 0.
		foreach (var ic in bs.currentShop.ingredients) {
			if (App.Game.GDHolder.GetIngredientConfig (ic.type).kind == slotKind) {
				var slotID = currentSelectedSlot.slotId % 10;
				if (ic.slotID == slotID) {
					ic.slotID = 0;
				}
			}
		}

		if (newIngredientTyp > 0) {
			foreach (var ic in bs.currentShop.ingredients) {
				if (ic.type == newIngredientTyp) {
					// If the new ingredient already sat elsewhere, that slot is blanked before it
					// moves. For example, with selected slotId 12 and the ingredient in tea slot
					// 3, teaSlots[2] is cleared and its slotID becomes 2.
					if (ic.slotID > 0) {
						int oldIndex = ic.slotID - 1;
						if (currentSelectedSlotType == 1) {
							teaSlots [oldIndex].RefreshUI (0 , 0);
						} else if (currentSelectedSlotType == 2) {
							fruitSlots [oldIndex].RefreshUI (0 , 0);
						} else {
							miscSlots [oldIndex].RefreshUI (0 , 0);
						}
					}
					ic.slotID = (sbyte)(currentSelectedSlot.slotId % 10);
					currentSelectedSlot.RefreshUI (newIngredientTyp, ic.count);
				}
			}
		} else {
			// A type of 0 or less only empties the slot; the freeing loop above already unassigned
			// its ingredient.
			currentSelectedSlot.RefreshUI (0 , 0);
		}

		PBViewShop playerShop = bs.currentShop;
		// The menu is recomputed from the new slot contents; a toast appears only when
		// RefreshShopMenu reports a change.
		if (data.RefreshShopMenu (playerShop)) {
			UIUtil.ShowToast (App.StringResCtrl.GetMutiText ("sys_hint_menuRefreshed"));
		}
		RefreshPriceList ();
		// Saving is skipped while the newbie guide runs.
		if (!App.Game.NewbieGuideMgr.IsDoingGuide)
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
	}

	private void RefreshPriceList()
	{
		if (UIUtil.IsIOSBangScreen () && !bPosiotnHandled) {
			// Subtracting 50 from both anchors moves the whole price group down by 50 units
			// without changing its height.
			priceGroup.topAnchor.absolute -= 50;
			priceGroup.bottomAnchor.absolute -= 50;
			bPosiotnHandled = true;
		}

		bShowCurrentMenu = true;

		BuildState bs = (App.Game.GameStateMgr.ActiveState as BuildState);
		PBViewShop playerShop = bs.currentShop;

		dishes.Clear ();
		dishes.AddRange (playerShop.dishesOnMenu);

		// clear priceListGrid children
		for (int i = 0; i < priceListGrid.transform.childCount; i++) {
			Destroy (priceListGrid.transform.GetChild (i).gameObject);
		}
		priceListGrid.transform.DetachChildren ();
		priceListGrid.Reposition();
		UIScrollView scrollView = priceListGrid.transform.parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition ();
		// A header is added whenever the category differs from the previous dish's, so the list
		// expects dishes grouped by category. For example, categories 1,1,2,1 produce headers 1,
		// 2, 1. With the start value 0, a first dish of category 0 gets no header.
		int tempLastCategory = 0;
		for (int i = 0; i < dishes.Count; i++) {
			var vd = dishes [i];
			DishConfig dc = App.Game.GDHolder.GetDishConfig (vd.type);

			if (tempLastCategory != dc.category) {
				tempLastCategory = dc.category;
				AddPriceCategoryItem (tempLastCategory);
			}

			AddPriceItem (vd);
			// Rendering a dish in the price list clears its new flag.
			vd.bNew = false;
		}
		priceListGrid.Reposition ();

		// 类别太少时，居中显示
		Vector2 panelViewSize = NGUITools.FindInParents<UIPanel> (priceListGrid.gameObject).GetViewSize();
		// Whenever the grid is vertical with a top pivot, it is placed at half the panel's view
		// height minus 30. A view height of 600 gives y = 270.
		if (priceListGrid.arrangement == UIGrid.Arrangement.Vertical && priceListGrid.pivot == UIWidget.Pivot.Top) {
			Vector3 priceListGridPosition = priceListGrid.transform.localPosition;
			float priceListGridY = panelViewSize.y * 0.5f - 30.0f;

			priceListGrid.transform.localPosition = new Vector3 (priceListGridPosition.x, priceListGridY, priceListGridPosition.z);
		}
		scrollView.ResetPosition ();
	}

	private void AddPriceItem(PBViewDish vd)
	{
		GameObject newItem = GameObject.Instantiate (priceListPrefab);
		// Dish rows and category headers share one prefab and differ only in which PriceItem.Init
		// is called.
		PriceItem priceItem = newItem.GetComponent<PriceItem> ();
		priceItem.Init (vd);
		newItem.transform.parent = priceListGrid.transform;
		newItem.transform.localScale = new Vector3 (1, 1, 1);
		newItem.name = "dish" + vd.type;
	}

	private void AddPriceCategoryItem(int category)
	{
		GameObject newItem = GameObject.Instantiate (priceListPrefab);
		PriceItem priceItem = newItem.GetComponent<PriceItem> ();
		string name = UIUtil.GetDishCategoryName (category, true);
		priceItem.Init (name);
		newItem.transform.parent = priceListGrid.transform;
		newItem.transform.localScale = new Vector3 (1, 1, 1);
		newItem.name = "category" + category;
	}

	private void InitAvailableDishes(bool bNew = false)
	{
		BuildState bs = (App.Game.GameStateMgr.ActiveState as BuildState);
		DataSysUser userData = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;

		// The grid is disabled while its children change, and enabled again at the end so it lays
		// them out once.
		availableDishGrid.enabled = false;

		if (bNew) {
			// clear
			for (int i = 0; i < availableDishGrid.transform.childCount; i++) {
				Destroy (availableDishGrid.transform.GetChild (i).gameObject);
			}
			availableDishGrid.transform.DetachChildren ();

			List<DishConfig> availableDishesList = new List<DishConfig>();
			// Lists only learned dishes whose shopID matches this shop's type. A dish counts as on
			// the menu unless it is in dishesPossbileBySkillButNotOnMenu.
			foreach (var dl in userData.viewUser.myRole.dishesLearned) {
				DishConfig dc = App.Game.GDHolder.GetDishConfig (dl.dishId);
				if (bs.currentShop.type == dc.shopID) {
					availableDishesList.Add (dc);
				}
			}
			availableDishesList.Sort (DishConfig.CompareOnMenu);

			foreach (var dc in availableDishesList) {
                bool bOnMenu = !bs.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dc.id);
				AddAvailableDishItem (dc, bOnMenu);
			}
		} else {
			// Without bNew, the existing items are kept and only their on-menu state is refreshed.
			List<AvailableDishItem> availableItems = new List<AvailableDishItem>();
			// set
			for (int i = 0; i < availableDishGrid.transform.childCount; i++) {
				var item = availableDishGrid.transform.GetChild (i).GetComponent<AvailableDishItem> ();
				bool bOnMenu = !bs.currentShop.dishesPossbileBySkillButNotOnMenu.Contains (item.Cfg.id);
				item.Init (item.Cfg, bOnMenu);

				availableItems.Add (item);
			}

			// Detaching and re-parenting in sorted order makes the grid's child order follow
			// AvailableDishItem.CompareOnMenu.
			availableDishGrid.transform.DetachChildren ();

			// reposition
			availableItems.Sort (AvailableDishItem.CompareOnMenu);

			foreach (var ic in availableItems) {
				ic.transform.parent = availableDishGrid.transform;
			}
		}

		availableDishGrid.enabled = true;
	}

	protected void AddAvailableDishItem(DishConfig dc, bool bOnMenu)
	{
		GameObject newItem = GameObject.Instantiate (availableDishPrefab);
		newItem.transform.parent = availableDishGrid.transform;
		newItem.transform.localScale = new Vector3 (1, 1, 1);
		newItem.transform.localPosition = Vector3.zero;
		newItem.name = "AvailableDishItem_" + dc.id;
		newItem.GetComponent<AvailableDishItem> ().Init (dc, bOnMenu);
	}

	private void OnSelectDish()
	{
		// Shows the detail panel for ShopKitchenFrame.Instance.selectedDishId. For an unknown dish
		// id, the labels keep their previous text.
		if (!selectedDishDetailGroup.gameObject.activeSelf) {
			selectedDishDetailGroup.gameObject.SetActive (true);
		}

		int dishId = ShopKitchenFrame.Instance.selectedDishId;
		DishConfig dc = App.Game.GDHolder.GetDishConfig (dishId);
		if (dc != null) {
			lb_requiredEquipments.text = GameConfig.commonTextColorCode + dc.GetEquipmentString (true) + "[-]";

			lb_requiredIngredients.text = GameConfig.commonTextColorCode + dc.GetIngredientsString (true) + "[-]";
		}
	}

	protected void PendingDoNextNBStep()
	{
	}

	protected void DoNextNBStep()
	{
		App.Game.NewbieGuideMgr.NextStep ();
	}
}
