/*
 * Runs the shop screen: it fills a list of goods for the current shop building, keeps the player's
 * cart, and turns a checkout into a currency charge followed by an item grant. Active picks the
 * delivery shop and the goods list, and it branches on the shop-type properties, which read
 * shopBuilding through the static Instance. Incoming GUI messages reach the handlers registered in
 * RegisterHandlers, and most of them only forward to script functions through CallWapperFunction.
 * A purchase subscribes a callback to the user data system's dataChanged event and then asks it to
 * spend money and/or mana. The items are granted inside that callback. A cart paid in money alone
 * can first go through a bargain frame, whose result lowers the price by 5% per level.
 */
using System;
using System.Collections.Generic;
using Sandbox;
using UnityEngine;

public class MarketFrame : GUIFrame
{
	/// <summary>
	/// Only the first frame built becomes Instance. The Is* properties read Instance.shopBuilding,
	/// not this frame's own field, so both must refer to the same frame.
	/// </summary>
	public MarketFrame(int id) : base(id)
	{
		if (MarketFrame.Instance == null)
		{
			MarketFrame.Instance = this;
		}
		this.purchaseItems = new List<Market.goodsItem>();
		this.needBlurScene = false;
		this.haveShowAnimation = false;
		this.bFadeBeforeActive = true;
		this.needResBarType = ENeedResBarType.eNeed;
	}

	/// <summary>
	/// Sets curShop, the delivery shop for purchases. While in BuildState, that state's currentShop
	/// wins. Otherwise, when a city block is selected, it takes the company shop on that block. If
	/// none is on that block, it takes the shop on block 1, as long as that shop was met before the
	/// loop ended. With neither a BuildState nor a selected block, curShop stays null.
	/// </summary>
	private void FindShop()
	{
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		this.curShop = null;
		if (buildState != null)
		{
			this.curShop = buildState.currentShop;
			return;
		}
		if (CityBlockFrame.blockToShowDetail != null)
		{
			PBViewShop fallbackShop = null;
			foreach (PBViewShop pbviewShop in (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myCompany.allShops)
			{
				if (pbviewShop.blockID == 1)
				{
					fallbackShop = pbviewShop;
				}
				if (pbviewShop.blockID == CityBlockFrame.blockToShowDetail.blockID)
				{
					this.curShop = pbviewShop;
					break;
				}
			}
			if (this.curShop == null)
			{
				this.curShop = fallbackShop;
			}
		}
	}

	/// <summary>
	/// shopBuilding must be assigned before activation, because every Is* check below dereferences
	/// it. The checks run in a fixed order and the first match decides the goods list. If none
	/// matches, goods2Sell stays an empty list.
	/// </summary>
	public override void Active()
	{
		base.Active();
		this.FindShop();
		// Ingredient stock is refreshed for the current season on every activation, whatever the
		// shop type.
		int curSeason = App.Game.World.GetCurrentSeason();
		App.Game.Market.RefreshIngredientGoods(curSeason);
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		this.bWaitingForBargainResult = false;
		this.curNonIngredientShop = App.Game.Market.GetShop(this.shopBuilding);
		this.goods2Sell = new List<Market.goodsItem>();
		if (this.IsIngredientShop)
		{
			// Ingredient goods are copied into the new list. The other branches instead keep the
			// list that the Market refresh call returns.
			this.goods2Sell.AddRange(App.Game.Market.IngredientGoodsItems);
			return;
		}
		if (this.IsCafe)
		{
			this.goods2Sell = App.Game.Market.RefreshShop(MarketFrame.Instance.shopBuilding);
			return;
		}
		if (this.IsTemplLabor)
		{
			this.goods2Sell = App.Game.Market.RefreshLaborShop(MarketFrame.Instance.shopBuilding, false);
			return;
		}
		if (this.IsbookStore)
		{
			this.goods2Sell = App.Game.Market.RefreshBookShop(MarketFrame.Instance.shopBuilding, false);
			// Only a book store visit updates the daily task here.
			dataSysUser.UpdateDailyTaskStatus(5, 1);
			return;
		}
		if (this.IsDressStore)
		{
			this.goods2Sell = App.Game.Market.RefreshDressShop(MarketFrame.Instance.shopBuilding, false);
		}
	}

	public override void OnActivated()
	{
		base.OnActivated();
		// The greeting dialog is skipped while a newbie guide is running.
		if (!App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			UIUtil.ShowNPCDialog(8001, this.shopBuilding.owner, new CommonDlg.ProcessConfirm(this.OnNPCDialogConfirm1), this.shopBuilding.shopType, true);
		}
	}

	private void OnNPCDialogConfirm1()
	{
	}

	private void OnNPCDialogConfirm2()
	{
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.MarketFrame, false);
	}

	/// <summary>
	/// Each message name is hashed to an id and bound to a handler. UnRegisterHandlers removes the
	/// same pairs, so any new message must be added to both methods.
	/// </summary>
	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseMarketMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMarketMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketBuyItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketBuyItemMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketClickItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketClickItemMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketAddToCartMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketAddToCartMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketShowCartMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketShowCartMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketRemoveCartItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketRemoveCartItemMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketAddCartItemCountMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketAddCartItemCountMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketMinusCartItemCountMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketMinusCartItemCountMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketChangeAddressMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketChangeAddressMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("ShopSelectedMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleShopSelectedMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("ConfirmShopMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleConfirmShopMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("CancelShopMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCancelShopMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("DirectBuyItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleDirectBuyItemMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("MarketRefreshMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketRefreshMsg));
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseMarketMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMarketMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketBuyItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketBuyItemMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketClickItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketClickItemMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketAddToCartMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketAddToCartMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketShowCartMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketShowCartMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketRemoveCartItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketRemoveCartItemMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketAddCartItemCountMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketAddCartItemCountMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketMinusCartItemCountMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketMinusCartItemCountMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketChangeAddressMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketChangeAddressMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShopSelectedMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleShopSelectedMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("ConfirmShopMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleConfirmShopMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("CancelShopMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCancelShopMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("DirectBuyItemMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleDirectBuyItemMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("MarketRefreshMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMarketRefreshMsg));
	}

	private void HandleMarketRefreshMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// The confirm text is formatted with the mana cost, and nothing is spent until the player
		// confirms.
		UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_refreshMarket"), GameConfig.manaCostForRefreshStore), new CommonDlg.ProcessConfirm(this.OnConfirmRefreshMarket), null);
	}

	private void OnConfirmRefreshMarket()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if (!dataSysUser.CheckEnoughMana(GameConfig.manaCostForRefreshStore))
		{
			return;
		}
		// The stock is rerolled once the server has taken the diamonds, as on the market tab.
		dataSysUser.dataChanged += this.OnUseManaDone4RefreshMarket;
		dataSysUser.TryUseMana(GameConfig.manaCostForRefreshStore);
	}

	private void OnUseManaDone4RefreshMarket()
	{
		// Only book and dress stores are rerolled here, with the forced flag true. Other shop
		// types keep their list but still get the two UI refresh calls.
		if (this.IsbookStore)
		{
			this.goods2Sell = App.Game.Market.RefreshBookShop(MarketFrame.Instance.shopBuilding, true);
		}
		else if (this.IsDressStore)
		{
			this.goods2Sell = App.Game.Market.RefreshDressShop(MarketFrame.Instance.shopBuilding, true);
		}
		base.CallWapperFunction("RefreshGoods", null);
		base.CallWapperFunction("ShowGoodRefreshInfo", null);
	}

	private void HandleMarketChangeAddressMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// With one shop or fewer there is no other address to choose, so the player gets a toast
		// instead of the list.
		if ((App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myCompany.allShops.Count <= 1)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_only1Cafe"));
			return;
		}
		base.CallWapperFunction("ShowShopList", true);
	}

	private void HandleShopSelectedMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The message's _int carries a block ID. If no shop has that block, selectedShop keeps its
		// earlier value, which may be null.
		QuickParamMsg quickParamMsg = msg as QuickParamMsg;
		foreach (PBViewShop pbviewShop in dataSysUser.viewUser.myCompany.allShops)
		{
			if (pbviewShop.blockID == quickParamMsg._int)
			{
				this.selectedShop = pbviewShop;
				break;
			}
		}
	}

	private void HandleConfirmShopMsg(GUIMsg msg)
	{
		// This handler has no IsActive check, but OnConfirmSelectShop checks IsActive before
		// anything changes.
		UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_changeAdress"), new CommonDlg.ProcessConfirm(this.OnConfirmSelectShop), new CommonDlg.ProcessCancel(this.OnCancelSelectShop));
	}

	private void HandleCancelShopMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		base.CallWapperFunction("ShowShopList", false);
	}

	private void OnConfirmSelectShop()
	{
		if (!base.IsActive)
		{
			return;
		}
		// Switching the delivery shop empties the cart, then refreshes the summary, closes the
		// list and refreshes the shown address, in that order.
		this.curShop = this.selectedShop;
		this.purchaseItems.Clear();
		base.CallWapperFunction("RefreshSummary", null);
		base.CallWapperFunction("ShowShopList", false);
		base.CallWapperFunction("RefreshAddress", null);
	}

	private void OnCancelSelectShop()
	{
		base.CallWapperFunction("ShowShopList", false);
	}

	private void HandleCloseMarketMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// The frame is deactivated first and the cart is emptied afterwards, so a reopened market
		// starts with no items.
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.MarketFrame, false);
		this.purchaseItems.Clear();
	}

	private void HandleMarketRemoveCartItemMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		base.CallWapperFunction("RemoveCartItem", null);
	}

	private void HandleMarketAddCartItemCountMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		base.CallWapperFunction("AddCartItemCount", null);
	}

	private void HandleMarketMinusCartItemCountMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		base.CallWapperFunction("MinusCartItem", null);
	}

	private void HandleMarketAddToCartMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// The true argument is passed straight to the script's RefreshUI.
		base.CallWapperFunction("RefreshUI", true);
	}

	private void HandleMarketShowCartMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		base.CallWapperFunction("ShowCart", null);
	}

	private void HandleDirectBuyItemMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		if (this.purchaseItems.Count == 0)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("mf_p1_noItemInCart"));
			return;
		}
		// totalMoney is the total in money (price1) and totalMana is the total in mana (price2), each price
		// multiplied by its count. Both balances are checked before either one is spent.
		int totalMoney = 0;
		int totalMana = 0;
		foreach (Market.goodsItem goodsItem in this.purchaseItems)
		{
			// Example: two items at price1 30, price2 0 and count 2, plus one item at price1 0,
			// price2 5 and count 1, give totalMoney 60 and totalMana 5.
			int price = goodsItem.price1;
			totalMoney += price * goodsItem.count;
			totalMana += goodsItem.price2 * goodsItem.count;
		}
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if (!dataSysUser.CheckEnoughMoney(totalMoney))
		{
			return;
		}
		if (!dataSysUser.CheckEnoughMana(totalMana))
		{
			return;
		}
		// The goods are handed over only in the dataChanged callback, once the server has taken
		// both currencies in one change.
		dataSysUser.dataChanged += this.OnUseManaDone4DirectBuyItem;
		dataSysUser.TryUseMoneyAndDiamond(totalMoney, totalMana);
	}

	private void OnUseManaDone4DirectBuyItem()
	{
		(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).BuyItems(this.curShop, this.purchaseItems, this.IsIngredientShop, true);
		UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyDone"));
		App.SndMgr.Play("snd_buyItem", false, 1f, false);
		this.purchaseItems.Clear();
		base.CallWapperFunction("RefreshUI", true);
		base.CallWapperFunction("RefreshSummary", null);
	}

	private void HandleMarketBuyItemMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		if (this.purchaseItems.Count == 0)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("mf_p1_noItemInCart"));
			return;
		}
		// This checkout totals only price1 times count. Mana prices are ignored here and the
		// charge is money only.
		int cartTotal = 0;
		foreach (Market.goodsItem goodsItem in this.purchaseItems)
		{
			cartTotal += goodsItem.price1 * goodsItem.count;
		}
		// One log entry is written per checkout, keyed by the first matching shop type, before the
		// money check. A checkout that fails the check is still logged.
		if (this.IsbookStore)
		{
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 863, 0);
		}
		else if (this.IsCafe)
		{
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 866, 0);
		}
		else if (this.IsIngredientShop)
		{
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 864, 0);
		}
		else if (this.IsDressStore)
		{
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 865, 0);
		}
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		int bargainScenarioId = 8002;
		// totalPrice is kept in a field because the bargain callbacks run later and price the
		// purchase from it.
		this.totalPrice = cartTotal;
		if (!dataSysUser.CheckEnoughMoney(this.totalPrice))
		{
			return;
		}
		// A bargain is offered only when the user's bBargain flag is set and the total is at least
		// 10. A total of 9, for example, is bought at full price at once.
		if (dataSysUser.viewUser.bBargain && this.totalPrice >= 10)
		{
			UIUtil.ShowNPCDialog(bargainScenarioId, this.shopBuilding.owner, new CommonDlg.ProcessConfirm(this.OnBarginConfirm), this.totalPrice, true);
			return;
		}
		this.DoBuy(this.totalPrice);
	}

	private void OnBarginConfirm()
	{
		// The BargainFrame is primed with result -1 before it opens. Whatever the bargain frame
		// writes into result, DoBuyAfterBargain later reads it.
		this.bWaitingForBargainResult = true;
		BargainFrame.instance.goalId = 32016;
		BargainFrame.instance.roleId = this.shopBuilding.owner;
		BargainFrame.instance.result = -1;
		App.Game.GUIFrameMgr.Active(GUIFrameID.BargainFrame);
	}

	private void OnEnemyBuy()
	{
		this.DoBuy(this.totalPrice);
	}

	private void OnBarginCancel()
	{
		this.DoBuy(this.totalPrice);
	}

	/// <summary>
	/// Public so that the bargain flow can finish the purchase. It closes the bargain frame and
	/// clears the waiting flag before showing the NPC's answer.
	/// </summary>
	public void DoBuyAfterBargain()
	{
		this.bargainResult = BargainFrame.instance.result;
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.BargainFrame, false);
		this.bWaitingForBargainResult = false;
		// Each bargain level removes 5% and the result is floored. Example: totalPrice 137 with
		// result 2 gives a factor of 0.9, and 137 × 0.9 = 123.3 floors to 123. With result 0 the
		// price stays 137.
		float discountFactor = 1f - (float)this.bargainResult * 0.05f;
		int discountedPrice = Mathf.FloorToInt((float)this.totalPrice * discountFactor);
		string npcText = "";
		// Results 0 to 3 each get their own NPC line, with the price shown in the highlight colour
		// and closed by the [-] tag.
		if (this.bargainResult == 0)
		{
			npcText = "没法给你折扣哦！实际付款 " + GameConfig.highLightColorCode + discountedPrice + "[-].";
		}
		else if (this.bargainResult == 1)
		{
			npcText = "好啦， " + GameConfig.highLightColorCode + discountedPrice + "[-] 卖给你.";
		}
		else if (this.bargainResult == 2)
		{
			npcText = "厉害，收你 " + GameConfig.highLightColorCode + discountedPrice + "[-] 元算了.";
		}
		else if (this.bargainResult == 3)
		{
			npcText = "服了你啦，" + GameConfig.highLightColorCode + discountedPrice + "[-] 拿走吧.";
		}
		if (this.IsIngredientShop)
		{
			npcText += " 货物马上配送";
		}
		UIUtil.ShowNPCDialog(npcText, this.shopBuilding.owner, new CommonDlg.ProcessConfirm(this.OnConfirmBargainResult), 0, true);
	}

	private void OnConfirmBargainResult()
	{
		// The price is worked out again from the stored bargainResult and totalPrice. It matches
		// the shown amount only if neither field changed while the dialog was open.
		float discountFactor = 1f - (float)this.bargainResult * 0.05f;
		int price = Mathf.FloorToInt((float)this.totalPrice * discountFactor);
		this.DoBuy(price);
	}

	private void DoBuy(int price)
	{
		// price is charged as money only. The cart's own prices are not read again here.
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The items are handed over only in the dataChanged callback, once the server has taken
		// the money.
		dataSysUser.dataChanged += this.OnUseMoneyDone4Buy;
		dataSysUser.TryUseMoney(price);
	}

	private void OnUseMoneyDone4Buy()
	{
		(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).BuyItems(this.curShop, this.purchaseItems, this.IsIngredientShop, true);
		UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyDone"));
		App.SndMgr.Play("snd_buyItem", false, 1f, false);
		this.purchaseItems.Clear();
		base.CallWapperFunction("RefreshSummary", null);
	}

	private void HandleMarketClickItemMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// BuyItemFrame.instance.item must already hold the clicked item. Categories 102 to 105
		// open the preview frame and every other category opens the buy frame.
		if (BuyItemFrame.instance.item.category == 102 || BuyItemFrame.instance.item.category == 103 || BuyItemFrame.instance.item.category == 104 || BuyItemFrame.instance.item.category == 105)
		{
			App.Game.GUIFrameMgr.Active(GUIFrameID.PreviewBeforeBuyFrame);
			return;
		}
		App.Game.GUIFrameMgr.Active(GUIFrameID.BuyItemFrame);
	}

	public List<Market.goodsItem> Goods2Sell
	{
		get
		{
			return this.goods2Sell;
		}
	}

	public bool IsIngredientShop
	{
		get
		{
			// The ingredient shop is picked out by shopType, while the other shop kinds are picked
			// out by buildingType.
			return MarketFrame.Instance.shopBuilding.shopType == 41009;
		}
	}

	public bool IsCafe
	{
		get
		{
			return CityBuilding.IsCafe(MarketFrame.Instance.shopBuilding.buildingType);
		}
	}

	public bool IsTemplLabor
	{
		get
		{
			return MarketFrame.Instance.shopBuilding.buildingType == CityBuildingType.giantShop;
		}
	}

	public bool IsbookStore
	{
		get
		{
			return MarketFrame.Instance.shopBuilding.buildingType == CityBuildingType.library;
		}
	}

	public bool IsDressStore
	{
		get
		{
			return MarketFrame.Instance.shopBuilding.buildingType == CityBuildingType.itemShop;
		}
	}

	/// <summary>
	/// Assigned once in the constructor and used by the shop-type properties and the Market refresh
	/// calls.
	/// </summary>
	public static MarketFrame Instance;

	public CityBuilding shopBuilding;

	/// <summary>
	/// The cart. It is emptied after each completed purchase, when the market is closed and when
	/// the delivery shop changes.
	/// </summary>
	public List<Market.goodsItem> purchaseItems;

	public Market.goodsItem itemInCartToModify;

	public Market.shopGoods curNonIngredientShop;

	/// <summary>
	/// The shop that bought items are handed to. It can be null if FindShop matched nothing.
	/// </summary>
	public PBViewShop curShop;

	public bool bWaitingForBargainResult;

	private int totalPrice;

	/// <summary>
	/// The bargain level read from BargainFrame. Each level is worth a 5% discount.
	/// </summary>
	public int bargainResult;

	/// <summary>
	/// Holds the shop picked in the list until the player confirms the address change.
	/// </summary>
	private PBViewShop selectedShop;

	private List<Market.goodsItem> goods2Sell;
}
