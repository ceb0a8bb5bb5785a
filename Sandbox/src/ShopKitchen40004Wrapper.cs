/*
 * Drives a kitchen screen for the active BuildState's current shop, made of ingredient slots,
 * equipment slots, a list of learned dishes and a price list of dishes on the menu. Start shows
 * the brief panel, fills the slots from currentShop.ingredients and currentShop.equipments, and
 * builds the dish list. Each click handler switches the bottom area to one of three panels: brief,
 * ingredient chooser or equipment info. Selection is kept here in currentSelectedSlot and
 * currentSelectedSlotType, and shared through ShopKitchenFrame.Instance (selectedViewEquipment,
 * newEquipmentToBuy, selectedDishId). Choosing an ingredient rewrites slot positions in the shop
 * data, refreshes the shop menu and price list, and saves user data.
 */
using System;
using System.Collections.Generic;
using Sandbox;
using UnityEngine;

public class ShopKitchen40004Wrapper : MonoBehaviour
{
	/// <summary>
	/// Indexed by an ingredient's 1-based slotID minus one, so slotID 1 maps to element 0; the same
	/// holds for miscSlots and whippedIngredientSlots.
	/// </summary>
	public KitchenSlotItem[] flourSlots;

	public KitchenSlotItem[] whippedIngredientSlots;

	public KitchenSlotItem[] miscSlots;

	public KitchenSlotItem drinkSlot;

	public KitchenSlotItem blenderSlot;

	public KitchenSlotItem ovenSlot;

	/// <summary>
	/// Only its idleLabel is used here, to show the level of equipment type 22013.
	/// </summary>
	public KitchenSlotItem plateSlots;

	public Transform bottomBriefTrans;

	public Transform bottomAvailableIngredientList;

	public Transform bottomEquipInfoTrans;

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
	/// Scratch copy of currentShop.dishesOnMenu, refilled on every RefreshPriceList call.
	/// </summary>
	private List<PBViewDish> dishes = new List<PBViewDish>();

	private bool bShowCurrentMenu = true;

	/// <summary>
	/// Set once the notch-screen anchor shift has been applied, so repeated price-list refreshes do
	/// not move the group again.
	/// </summary>
	private bool bPosiotnHandled;

	private ResBar resBar;

	public UILabel currentMenuContentLabel;

	public UIGrid availableDishGrid;

	public GameObject availableDishPrefab;

	public UIWidget selectedDishDetailGroup;

	public UILabel lb_requiredEquipments;

	public UILabel lb_requiredIngredients;

	/// <summary>
	/// Tracks the chooser entries spawned by AddChooseIngredientItem so the next slot click can
	/// destroy them.
	/// </summary>
	protected List<Transform> ingredientList = new List<Transform>();

	/// <summary>
	/// The slot currently highlighted; each handler calls UnSelect on it before replacing or
	/// clearing it.
	/// </summary>
	protected KitchenSlotItem currentSelectedSlot = null;

	/// <summary>
	/// Slot kind taken from the tens digit of the clicked slot ID: 1 means flourSlots, 2 means
	/// miscSlots, and any other value means whippedIngredientSlots.
	/// </summary>
	protected int currentSelectedSlotType = 0;


	private void Start()
	{
		DoStart();
	}

	/// <summary>
	/// InitIngredients ends by calling OnClickAtISpace, which re-sorts whatever dish items already
	/// exist. The following InitAvailableDishes(true) call then destroys them and builds the dish
	/// list from learned dishes.
	/// </summary>
	protected void DoStart()
	{
		bottomBriefTrans.gameObject.SetActive(value: true);
		bottomAvailableIngredientList.gameObject.SetActive(value: false);
		bottomEquipInfoTrans.gameObject.SetActive(value: false);
		InitIngredients();
		InitAvailableDishes(bNew: true);
    }

	/// <summary>
	/// bStart is passed through to SetEquipLevel; this method also resets the bottom panels and
	/// rebuilds the price list.
	/// </summary>
	public void InitIngredients(bool bStart = true)
	{
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		foreach (PBViewShopIngedient ingredient in buildState.currentShop.ingredients)
		{
			// A slotID of 0 or less marks an ingredient that is not placed in any slot.
			if (ingredient.slotID <= 0)
			{
				continue;
			}
			IngredientConfig ingredientConfig = App.Game.GDHolder.GetIngredientConfig(ingredient.type);
			if (ingredientConfig == null)
			{
				continue;
			}
			// The effective slot kind starts as config.kind, but is replaced by slotTypeForShops
			// at the index where shopsForSlotType holds this shop's type. For example, with
			// shopsForSlotType [3,5], slotTypeForShops [2,1] and shop type 5, the index is 1 and
			// the kind is 1, which is flour.
			int type = buildState.currentShop.type;
			int shopIndex = -1;
			for (int i = 0; i < ingredientConfig.shopsForSlotType.Count; i++)
			{
				if (ingredientConfig.shopsForSlotType[i] == type)
				{
					shopIndex = i;
					break;
				}
			}
			int slotKind = ingredientConfig.kind;
			if (shopIndex >= 0)
			{
				slotKind = ingredientConfig.slotTypeForShops[shopIndex];
			}
			// Kinds other than 1, 2 and 3 are not shown in any slot.
			if (slotKind == 1)
			{
				flourSlots[ingredient.slotID - 1].RefreshUI(ingredient.type, (int)ingredient.count);
			}
			else if (slotKind == 2)
			{
				miscSlots[ingredient.slotID - 1].RefreshUI(ingredient.type, (int)ingredient.count);
			}
			else if (slotKind == 3)
			{
				whippedIngredientSlots[ingredient.slotID - 1].RefreshUI(ingredient.type , (int)ingredient.count);
			}
		}
		// All three machine slots are first reset to not-bought; the loop below then sets levels
		// only for equipment the shop actually owns.
		EquipmentConfig equipConfig = App.Game.GDHolder.GetEquipConfig(22012);
		drinkSlot.ResetEquipToNotBought(equipConfig.Name, equipConfig.id);
		equipConfig = App.Game.GDHolder.GetEquipConfig(22011);
		ovenSlot.ResetEquipToNotBought(equipConfig.Name, equipConfig.id);
		equipConfig = App.Game.GDHolder.GetEquipConfig(22010);
		blenderSlot.ResetEquipToNotBought(equipConfig.Name, equipConfig.id);
		foreach (PBViewShopEquipment equipment in buildState.currentShop.equipments)
		{
			if (equipment.type == 22012)
			{
				drinkSlot.SetEquipLevel(equipment.level, bStart);
				// Exactly one level sprite group is left active for levels 1 to 3; any other level
				// leaves the groups as they were.
				if (equipment.level == 1)
				{
					drinkSlot.spriteGroupForLv1.SetActive(value: true);
					drinkSlot.spriteGroupForLv2.SetActive(value: false);
					drinkSlot.spriteGroupForLv3.SetActive(value: false);
				}
				else if (equipment.level == 2)
				{
					drinkSlot.spriteGroupForLv1.SetActive(value: false);
					drinkSlot.spriteGroupForLv2.SetActive(value: true);
					drinkSlot.spriteGroupForLv3.SetActive(value: false);
				}
				else if (equipment.level == 3)
				{
					drinkSlot.spriteGroupForLv1.SetActive(value: false);
					drinkSlot.spriteGroupForLv2.SetActive(value: false);
					drinkSlot.spriteGroupForLv3.SetActive(value: true);
				}
			}
			else if (equipment.type == 22010)
			{
				blenderSlot.SetEquipLevel(equipment.level, bStart);
				if (equipment.level == 1)
				{
					blenderSlot.spriteGroupForLv1.SetActive(value: true);
					blenderSlot.spriteGroupForLv2.SetActive(value: false);
					blenderSlot.spriteGroupForLv3.SetActive(value: false);
				}
				else if (equipment.level == 2)
				{
					blenderSlot.spriteGroupForLv1.SetActive(value: false);
					blenderSlot.spriteGroupForLv2.SetActive(value: true);
					blenderSlot.spriteGroupForLv3.SetActive(value: false);
				}
				else if (equipment.level == 3)
				{
					blenderSlot.spriteGroupForLv1.SetActive(value: false);
					blenderSlot.spriteGroupForLv2.SetActive(value: false);
					blenderSlot.spriteGroupForLv3.SetActive(value: true);
				}
			}
			else if (equipment.type == 22011)
			{
				ovenSlot.SetEquipLevel(equipment.level, bStart);
				// The oven has five level sprite groups; as with the other machines, one is shown
				// for levels 1 to 5 and any other level changes nothing.
				if (equipment.level == 1)
				{
					ovenSlot.spriteGroupForLv1.SetActive(value: true);
					ovenSlot.spriteGroupForLv2.SetActive(value: false);
					ovenSlot.spriteGroupForLv3.SetActive(value: false);
					ovenSlot.spriteGroupForLv4.SetActive(value: false);
					ovenSlot.spriteGroupForLv5.SetActive(value: false);
				}
				else if (equipment.level == 2)
				{
					ovenSlot.spriteGroupForLv1.SetActive(value: false);
					ovenSlot.spriteGroupForLv2.SetActive(value: true);
					ovenSlot.spriteGroupForLv3.SetActive(value: false);
					ovenSlot.spriteGroupForLv4.SetActive(value: false);
					ovenSlot.spriteGroupForLv5.SetActive(value: false);
				}
				else if (equipment.level == 3)
				{
					ovenSlot.spriteGroupForLv1.SetActive(value: false);
					ovenSlot.spriteGroupForLv2.SetActive(value: false);
					ovenSlot.spriteGroupForLv3.SetActive(value: true);
					ovenSlot.spriteGroupForLv4.SetActive(value: false);
					ovenSlot.spriteGroupForLv5.SetActive(value: false);
				}
				else if (equipment.level == 4)
				{
					ovenSlot.spriteGroupForLv1.SetActive(value: false);
					ovenSlot.spriteGroupForLv2.SetActive(value: false);
					ovenSlot.spriteGroupForLv3.SetActive(value: false);
					ovenSlot.spriteGroupForLv4.SetActive(value: true);
					ovenSlot.spriteGroupForLv5.SetActive(value: false);
				}
				else if (equipment.level == 5)
				{
					ovenSlot.spriteGroupForLv1.SetActive(value: false);
					ovenSlot.spriteGroupForLv2.SetActive(value: false);
					ovenSlot.spriteGroupForLv3.SetActive(value: false);
					ovenSlot.spriteGroupForLv4.SetActive(value: false);
					ovenSlot.spriteGroupForLv5.SetActive(value: true);
				}
			}
			// A separate if rather than an else-if, so type 22013 only updates the plate label
			// text with its level string.
			if (equipment.type == 22013)
			{
				plateSlots.idleLabel.text = UIUtil.GetLevelString((int)equipment.level);
			}
		}
		OnClickAtISpace();
        RefreshPriceList();
		
    }


	/// <summary>
	/// slotID 1 to 3 select the drink, blender and oven slots. 4 selects equipment type 22013
	/// without changing currentSelectedSlot. Any other value leaves equipmentType at 0.
	/// </summary>
	public void OnClickAtEquipment(int slotID)
	{
		if (currentSelectedSlot != null)
		{
			currentSelectedSlot.UnSelect();
		}
		int equipmentType = 0;
		switch (slotID)
		{
		case 1:
			currentSelectedSlot = drinkSlot;
			equipmentType = 22012;
			break;
		case 2:
			currentSelectedSlot = blenderSlot;
			equipmentType = 22010;
			break;
		case 3:
			currentSelectedSlot = ovenSlot;
			equipmentType = 22011;
			break;
		case 4:
			equipmentType = 22013;
			break;
		}
		bottomBriefTrans.gameObject.SetActive(value: false);
		bottomAvailableIngredientList.gameObject.SetActive(value: false);
		bottomEquipInfoTrans.gameObject.SetActive(value: true);
		PBViewShopEquipment pBViewShopEquipment = null;
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		// The first owned equipment matching the type is used; null means the shop has not bought
		// it.
		foreach (PBViewShopEquipment equipment in buildState.currentShop.equipments)
		{
			if (equipment.type == equipmentType)
			{
				pBViewShopEquipment = equipment;
				break;
			}
		}
		ShopKitchenFrame.Instance.selectedViewEquipment = pBViewShopEquipment;
		EquipmentConfig equipConfig = App.Game.GDHolder.GetEquipConfig(equipmentType);
		int level = 0;
		if (pBViewShopEquipment != null)
		{
			bottonEquipTitle.text = equipConfig.Name + UIUtil.GetLevelString((int)pBViewShopEquipment.level);
			// The panel describes the next level: current level plus one if owned, or level 1 for
			// a purchase. For example, an owned level 2 machine shows level 3 requirements.
			level = pBViewShopEquipment.level + 1;
		}
		else
		{
			bottonEquipTitle.text = equipConfig.Name;
			level = 1;
		}
		ObjectLevelConfig objectLevelConfig = App.Game.GDHolder.GetObjectLevelConfig(equipmentType, level);
		// A missing config for the next level is read as the maximum level, which hides the cost
		// label and the upgrade button.
		if (objectLevelConfig != null)
		{
			bottonEquipUpgradeInfo2.gameObject.SetActive(value: true);
			if (pBViewShopEquipment != null)
			{
				ObjectLevelConfig currentLevelConfig = App.Game.GDHolder.GetObjectLevelConfig(equipmentType, (int)pBViewShopEquipment.level);
				// The strings are colour-coded label text. Each "[-]" closes the colour opened
				// before it.
				bottonEquipUpgradeInfo1.text = GameConfig.commonTextColorCode + "升级到 等级" + 
                    GameConfig.highLightColorCode + level + " [-]需要餐厅等级 " + GameConfig.highLightColorCode + objectLevelConfig.shopLevel + "[-]";
				bottonEquipUpgradeInfo2.text = GameConfig.commonTextColorCode + GameConfig.highLightColorCode + objectLevelConfig.upgradeCost + "[-]";
				bottomEquipUpgradeBtn.SetActive(value: true);
				// The three comparisons between current and next level all write to
				// bottonEquipUpgradeInfo3.
				if (currentLevelConfig.objectCount != objectLevelConfig.objectCount)
				{
					bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode + "设备数量 " + 
                        GameConfig.highLightColorCode + currentLevelConfig.objectCount + "->" + objectLevelConfig.objectCount + "[-]";
				}
				if (currentLevelConfig.outputCount != objectLevelConfig.outputCount)
				{
					bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode + "制作份数" +
                        GameConfig.highLightColorCode + currentLevelConfig.outputCount + "->" + objectLevelConfig.outputCount + "[-]";
				}
				if (currentLevelConfig.productionStepTime != objectLevelConfig.productionStepTime)
				{
					bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode + "制作时间 " +
                        GameConfig.highLightColorCode + currentLevelConfig.productionStepTime + "->" + objectLevelConfig.productionStepTime + "[-]";
				}
				lb_equipmentUpgrade.text = "升级";
			}
			else
			{
				bottonEquipUpgradeInfo1.text = GameConfig.commonTextColorCode + "购买" + 
                    GameConfig.highLightColorCode + level + " [-]需要餐厅等级 " + GameConfig.highLightColorCode + objectLevelConfig.shopLevel + "[-]";
				bottonEquipUpgradeInfo2.text = GameConfig.commonTextColorCode + GameConfig.highLightColorCode + objectLevelConfig.upgradeCost + "[-]";
				bottonEquipUpgradeInfo3.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText(equipConfig.desc) + "[-]";
				// Only the purchase branch sets newEquipmentToBuy; OnClickAtIngredientSlot sets it
				// back to 0.
				ShopKitchenFrame.Instance.newEquipmentToBuy = equipmentType;
				bottomEquipUpgradeBtn.SetActive(value: true);
				lb_equipmentUpgrade.text = "购买";
			}
		}
		else
		{
			bottonEquipUpgradeInfo1.text = "[333333]已经达到最高等级";
			bottonEquipUpgradeInfo2.gameObject.SetActive(value: false);
			bottonEquipUpgradeInfo3.text = "";
			bottomEquipUpgradeBtn.SetActive(value: false);
		}
		// Appended on every path, closing the colour code opened at the start of the text.
		bottonEquipUpgradeInfo1.text += "[-]";
	}

	public void OnClickAtIngredientSlot(int slotID)
	{
		// Children are detached before being destroyed because Unity's Object.Destroy takes effect
		// only at the end of the frame; without detaching, Reposition would still lay out the old
		// entries.
		ingredient2ChooseGrid.transform.DetachChildren();
		foreach (Transform item in ingredientList)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		ingredientList.Clear();
		bottomBriefTrans.gameObject.SetActive(value: false);
		bottomAvailableIngredientList.gameObject.SetActive(value: true);
		bottomEquipInfoTrans.gameObject.SetActive(value: false);
		Transform parent = ingredient2ChooseGrid.transform.parent;
		UIScrollView scrollView = parent.GetComponent<UIScrollView>();
		// After the reset, the scroll view is moved by minus the parent's x offset so the
		// horizontal list starts at its left end.
		scrollView.ResetPosition();
		Vector3 localPosition = parent.localPosition;
		scrollView.MoveRelative(new Vector3(-1f * localPosition.x, 0f, 0f));
		// The slot ID encodes kind in the tens digit and a 1-based position in the units digit.
		// For example, 23 gives kind 2 (miscSlots) and index 2.
		int slotKind = slotID / 10;
		int slotIndex = slotID % 10 - 1;
		Logger.Log("slot kind " + slotKind + ", index " + slotIndex);
		if (currentSelectedSlot != null)
		{
			currentSelectedSlot.UnSelect();
		}
		switch (slotKind)
		{
		case 1:
			currentSelectedSlot = flourSlots[slotIndex];
			break;
		case 2:
			currentSelectedSlot = miscSlots[slotIndex];
			break;
		default:
			currentSelectedSlot = whippedIngredientSlots[slotIndex];
			break;
		}
		currentSelectedSlotType = slotKind;
		// Selecting an ingredient slot clears any pending equipment view or purchase held by
		// ShopKitchenFrame.
		ShopKitchenFrame.Instance.selectedViewEquipment = null;
		ShopKitchenFrame.Instance.newEquipmentToBuy = 0;
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		// Lists every shop ingredient whose effective kind, worked out as in InitIngredients,
		// matches the clicked slot's kind, whether or not it is already placed.
		foreach (PBViewShopIngedient ingredient in buildState.currentShop.ingredients)
		{
			IngredientConfig ingredientConfig = App.Game.GDHolder.GetIngredientConfig(ingredient.type);
			int type = buildState.currentShop.type;
			int shopIndex = -1;
			for (int i = 0; i < ingredientConfig.shopsForSlotType.Count; i++)
			{
				if (ingredientConfig.shopsForSlotType[i] == type)
				{
					shopIndex = i;
					break;
				}
			}
			int ingredientKind = ingredientConfig.kind;
			if (shopIndex >= 0)
			{
				ingredientKind = ingredientConfig.slotTypeForShops[shopIndex];
			}
			if (ingredientKind == slotKind)
			{
				AddChooseIngredientItem(ingredientConfig, ingredient);
			}
		}
		// A final entry built from null config and null data follows the ingredients.
		// OnSelectNewIngredient treats a type of 0 or less as emptying the slot.
		AddChooseIngredientItem(null, null);
		ingredient2ChooseGrid.Reposition();
	}

	/// <summary>
	/// Each entry is parented to the chooser grid with unit scale and zero position, and recorded
	/// in ingredientList for later cleanup.
	/// </summary>
	protected void AddChooseIngredientItem(IngredientConfig config, PBViewShopIngedient ing)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(ingredient2ChoosePrefab);
		gameObject.transform.parent = ingredient2ChooseGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = Vector3.zero;
		Ingredient2ChooseItem chooseItem = gameObject.GetComponent<Ingredient2ChooseItem>();
		chooseItem.Init(config, ing);
		ingredientList.Add(chooseItem.transform);
	}

	/// <summary>
	/// Also used as the reset step at the end of InitIngredients. It re-sorts the existing dish
	/// items rather than rebuilding them, and drops both the slot selection and ShopKitchenFrame's
	/// selected equipment.
	/// </summary>
	public void OnClickAtISpace()
	{
		bottomBriefTrans.gameObject.SetActive(value: true);
		InitAvailableDishes();
		selectedDishDetailGroup.gameObject.SetActive(value: false);
		bottomAvailableIngredientList.gameObject.SetActive(value: false);
		bottomEquipInfoTrans.gameObject.SetActive(value: false);
		if (currentSelectedSlot != null)
		{
			currentSelectedSlot.UnSelect();
			currentSelectedSlot = null;
			ShopKitchenFrame.Instance.selectedViewEquipment = null;
		}
	}


	/// <summary>
	/// Assigns the chosen ingredient type to the selected slot, or empties that slot when the type
	/// is 0 or less.
	/// </summary>
	public void OnSelectNewIngredient(int newIngredientTyp)
	{
		if (currentSelectedSlot == null)
		{
			return;
		}
		// The selected slot's slotId uses the same encoding as the click IDs: kind in the tens
		// digit and 1-based position in the units digit.
		int slotKind = currentSelectedSlot.slotId / 10;
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// First frees the position. Any ingredient of the same kind already at this slot's
		// position has its slotID set to 0.
		foreach (PBViewShopIngedient ingredient in buildState.currentShop.ingredients)
		{
			IngredientConfig ingredientConfig = App.Game.GDHolder.GetIngredientConfig(ingredient.type);
			int type = buildState.currentShop.type;
			int shopIndex = -1;
			for (int i = 0; i < ingredientConfig.shopsForSlotType.Count; i++)
			{
				if (ingredientConfig.shopsForSlotType[i] == type)
				{
					shopIndex = i;
					break;
				}
			}
			int ingredientKind = ingredientConfig.kind;
			if (shopIndex >= 0)
			{
				ingredientKind = ingredientConfig.slotTypeForShops[shopIndex];
			}
			if (ingredientKind == slotKind)
			{
				int slotPosition = currentSelectedSlot.slotId % 10;
				if (ingredient.slotID == slotPosition)
				{
                    ingredient.slotID = 0;
				}
			}
		}
		if (newIngredientTyp > 0)
		{
			foreach (PBViewShopIngedient ingredient2 in buildState.currentShop.ingredients)
			{
				if (ingredient2.type == newIngredientTyp)
				{
					// If the chosen ingredient sits in another slot of this kind, that slot's
					// display is cleared before the ingredient moves. For example, moving a misc
					// ingredient from position 1 to slot 23 clears miscSlots[0] and sets slotID to
					// 3. If it already sat at this position, the loop above has reset it to 0, so
					// nothing is cleared.
					if (ingredient2.slotID > 0)
					{
						int ingredient2_slotId = ingredient2.slotID - 1;
						if (currentSelectedSlotType == 1)
						{
							flourSlots[ingredient2_slotId].RefreshUI(0, 0);
						}
						else if (currentSelectedSlotType == 2)
						{
							miscSlots[ingredient2_slotId].RefreshUI(0, 0);
						}
						else
						{
							whippedIngredientSlots[ingredient2_slotId].RefreshUI(0, 0);
						}
					}
					// The units digit is in the range 0 to 9, so the cast to sbyte cannot
					// overflow.
					ingredient2.slotID = (sbyte)(currentSelectedSlot.slotId % 10);
					currentSelectedSlot.RefreshUI(ingredient2.type, (int)ingredient2.count);
				}
			}
		}
		else
		{
			currentSelectedSlot.RefreshUI(0, 0);
		}
		PBViewShop currentShop = buildState.currentShop;
		// RefreshPriceList reads currentShop.dishesOnMenu, so it follows RefreshShopMenu on the
		// same shop. The save comes last, after the slot changes and the menu refresh.
		dataSysUser.RefreshShopMenu(currentShop);
		RefreshPriceList();
		SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
	}

	private void RefreshPriceList()
	{
		// On notch screens the price group's anchors are moved down by 50 once. The flag stops
		// later calls from shifting it further.
		if (UIUtil.IsIOSBangScreen() && !bPosiotnHandled)
		{
			priceGroup.topAnchor.absolute -= 50;
			priceGroup.bottomAnchor.absolute -= 50;
			bPosiotnHandled = true;
		}
		bShowCurrentMenu = true;
		PBViewShop currentShop = (App.Game.GameStateMgr.ActiveState as BuildState).currentShop;
		dishes.Clear();
		dishes.AddRange(currentShop.dishesOnMenu);
		// Children are destroyed, then detached, so the grid does not lay out objects whose
		// destruction is still pending.
		for (int i = 0; i < priceListGrid.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(priceListGrid.transform.GetChild(i).gameObject);
		}
		priceListGrid.transform.DetachChildren();
		priceListGrid.Reposition();
		UIScrollView scrollView = priceListGrid.transform.parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
		int lastCategory = 0;
		for (int j = 0; j < dishes.Count; j++)
		{
			PBViewDish pBViewDish = dishes[j];
			DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(pBViewDish.type);
			// dishesOnMenu is expected to be grouped by category; a header row is added whenever
			// the category changes, so unsorted dishes would repeat headers. Category 0 never gets
			// a header since lastCategory starts at 0.
			if (lastCategory != dishConfig.category)
			{
				lastCategory = dishConfig.category;
				AddPriceCategoryItem(lastCategory);
			}
			AddPriceItem(pBViewDish);
			// Every dish shown in the price list has its bNew flag cleared.
			pBViewDish.bNew = false;
		}
		priceListGrid.Reposition();
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(priceListGrid.gameObject).GetViewSize();
		// For a top-pivoted vertical grid, y is set to half the panel's view height minus 30. For
		// example, a view height of 600 gives y = 270.
		if (priceListGrid.arrangement == UIGrid.Arrangement.Vertical && priceListGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = priceListGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - 30f;
			priceListGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Dish rows are named "dish" followed by the dish type; category headers use the same prefab
	/// under the name "category" followed by the category number.
	/// </summary>
	private void AddPriceItem(PBViewDish vd)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(priceListPrefab);
		gameObject.GetComponent<PriceItem>().Init(vd);
		gameObject.transform.parent = priceListGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.name = "dish" + vd.type;
	}

	private void AddPriceCategoryItem(int category)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(priceListPrefab);
		PriceItem priceItem = gameObject.GetComponent<PriceItem>();
		string name = UIUtil.GetDishCategoryName(category, true);
		priceItem.Init(name);
		gameObject.transform.parent = priceListGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.name = "category" + category;
	}

	/// <summary>
	/// bNew true rebuilds the items from the learned dishes of this shop's type. False keeps the
	/// existing items, updates their on-menu flag and reorders them.
	/// </summary>
	private void InitAvailableDishes(bool bNew = false)
	{
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The grid is disabled while its children change and re-enabled once the new order is in
		// place.
		availableDishGrid.enabled = false;
		int i;
		if (bNew)
		{
			for (i = 0; i < availableDishGrid.transform.childCount; i++)
			{
				UnityEngine.Object.Destroy(availableDishGrid.transform.GetChild(i).gameObject);
			}
			availableDishGrid.transform.DetachChildren();
			List<DishConfig> list = new List<DishConfig>();
			foreach (Sandbox.DishLearned item in dataSysUser.viewUser.myRole.dishesLearned)
			{
				DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(item.dishId);
				if (buildState.currentShop.type == dishConfig.shopID)
				{
					list.Add(dishConfig);
				}
			}
			list.Sort(DishConfig.CompareOnMenu);
			foreach (DishConfig dishConfig in list)
			{
				// A dish counts as on the menu unless the shop lists it in
				// dishesPossbileBySkillButNotOnMenu.
				bool bOnMenu = !buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dishConfig.id);
				AddAvailableDishItem(dishConfig, bOnMenu);
			}
		}
		else
		{
			List<AvailableDishItem> dishItems = new List<AvailableDishItem>();
			for (i = 0; i < availableDishGrid.transform.childCount; i++)
			{
				AvailableDishItem dishItem = availableDishGrid.transform.GetChild(i).GetComponent<AvailableDishItem>();
				bool bOnMenu = !buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dishItem.Cfg.id);
				dishItem.Init(dishItem.Cfg, bOnMenu);
				dishItems.Add(dishItem);
			}
			// All items are detached, sorted, and then re-parented in sorted order, so their order
			// under the grid follows the sort.
			availableDishGrid.transform.DetachChildren();
			dishItems.Sort(AvailableDishItem.CompareOnMenu);
			foreach (AvailableDishItem dishItem in dishItems)
			{
				dishItem.transform.parent = availableDishGrid.transform;
			}
		}
		availableDishGrid.enabled = true;
	}

	protected void AddAvailableDishItem(DishConfig dc, bool bOnMenu)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(availableDishPrefab);
		gameObject.transform.parent = availableDishGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		AvailableDishItem dishItem = gameObject.GetComponent<AvailableDishItem>();
		dishItem.Init(dc, bOnMenu);
	}

	/// <summary>
	/// Shows the detail group for ShopKitchenFrame.Instance.selectedDishId; if no config is found,
	/// the labels keep their earlier text.
	/// </summary>
	private void OnSelectDish()
	{
		if (!selectedDishDetailGroup.gameObject.activeSelf)
		{
			selectedDishDetailGroup.gameObject.SetActive(value: true);
		}
		int selectedDishId = ShopKitchenFrame.Instance.selectedDishId;
		DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(ShopKitchenFrame.Instance.selectedDishId);
		if (dishConfig != null)
		{
			lb_requiredEquipments.text = GameConfig.commonTextColorCode + dishConfig.GetEquipmentString(true) + "[-]";
			lb_requiredIngredients.text = GameConfig.commonTextColorCode + dishConfig.GetIngredientsString(true) + "[-]";
		}
	}

	protected void PendingDoNextNBStep()
	{
	}

	/// <summary>
	/// Advances the newbie guide by one step through NewbieGuideMgr.
	/// </summary>
	protected void DoNextNBStep()
	{
		App.Game.NewbieGuideMgr.NextStep();
	}
}
