/*
 * Drives a market screen: it builds one goods row per entry of MarketFrame.Instance.Goods2Sell,
 * shows the cart held in MarketFrame.Instance.purchaseItems, and lets the player pick the shop
 * that ingredients are delivered to. Cart edits act on MarketFrame.Instance.itemInCartToModify,
 * which must be set before AddCartItemCount, MinusCartItem or RemoveCartItem runs. Each edit then
 * re-initializes the matching cart row and the summary text. Goods rows read their cart counts
 * from purchaseItems by type, so RefreshUI re-syncs them after a count changes. Dress and book
 * stores hide the price summary and instead show the days until the next restock, and Update hands
 * a finished bargain back to MarketFrame.
 */
using System.Collections.Generic;
using Sandbox;
using UnityEngine;

public class MarketFrameWrapper : MonoBehaviour
{
	public UILabel lb_ShopName;

	public UIGrid itemsGrid;

	public GameObject itemPrefab;

	public UILabel lb_address;

	public UILabel lb_cart;

	public GameObject cartItemPrefab;

	public GameObject cartGroupGo;

	public GameObject cartSummaryGroupGo;

	public GameObject NoBargainGroupGo;

	public GameObject goodsGroupGo;

	public UIGrid cartGrid;

	public GameObject addressBtnGo;

	public GameObject shopListGo;

	public UIGrid shopListGrid;

	public GameObject shopListItemPrefab;

	public UILabel lb_refresh;

	public GameObject confirmBuyBtnGo;

	public GameObject seasonIngredientHintGo;

	/// <summary>
	/// One ShopItem per company shop, added in the same order as allShops, so the loop index in
	/// ShowShopList also indexes this list.
	/// </summary>
	private List<ShopItem> shopItems = new List<ShopItem>();

	/// <summary>
	/// The shop list is built on its first show only; later shows just activate it.
	/// </summary>
	private bool bShopListInitialized;

	private void Start()
	{
		InitUI();
	}

	/// <summary>
	/// Row i is paired with Goods2Sell[i], matching the order in which RefreshGoods adds rows, and
	/// its count comes from the purchaseItems entry of the same type, or 0 if there is none. Cart
	/// edits pass false, so the cart rows they just updated are not destroyed.
	/// </summary>
	private void RefreshUI(bool bEmptyCart = true)
	{
		for (int i = 0; i < itemsGrid.transform.childCount; i++)
		{
			marketGoodsItem goodsRow = itemsGrid.transform.GetChild(i).gameObject.GetComponent<marketGoodsItem>();
			Market.goodsItem goodsItem = null;
			// There is no break, so if several purchase items share a type, the last one found
			// supplies the count.
			for (int j = 0; j < MarketFrame.Instance.purchaseItems.Count; j++)
			{
				if (MarketFrame.Instance.purchaseItems[j].type == MarketFrame.Instance.Goods2Sell[i].type)
				{
					goodsItem = MarketFrame.Instance.purchaseItems[j];
				}
			}
			int cartCount = 0;
			if (goodsItem != null)
			{
				cartCount = goodsItem.count;
			}
			goodsRow.Initialized(MarketFrame.Instance.Goods2Sell[i], cartCount);
		}
		RefreshSummary();
		if (bEmptyCart && cartGroupGo.activeSelf)
		{
			ClearItemsShownInCart();
		}
		ShowGoodRefreshInfo();
	}

	/// <summary>
	/// The label names only the first cart entry and adds the totals. For example, entries {price1
	/// 30, count 2} and {price1 50, count 1} give totalCount 3 and totalPrice 110.
	/// </summary>
	private void RefreshSummary()
	{
		bool bFirstIsIngredient = false;
		if (MarketFrame.Instance.purchaseItems.Count > 0)
		{
			int totalPrice = 0;
			int totalCount = 0;
			int firstType = -1;
			foreach (Market.goodsItem purchaseItem in MarketFrame.Instance.purchaseItems)
			{
				if (firstType < 0)
				{
					firstType = purchaseItem.type;
				}
				totalPrice += purchaseItem.price1 * purchaseItem.count;
				totalCount += purchaseItem.count;
			}
			string itemName = "";
			// The first type is tried as an ingredient first; if no ingredient config exists, it
			// is read as a bag item.
			IngredientConfig ingredientConfig = App.Game.GDHolder.GetIngredientConfig(firstType);
			if (ingredientConfig != null)
			{
				itemName = ingredientConfig.name;
				bFirstIsIngredient = true;
			}
			else
			{
				itemName = App.Game.GDHolder.GetBagItemConfig(firstType).Name;
			}
			lb_cart.text = "[333333]" + itemName + "等" + totalCount + "件商品　总价[ff0000]" + totalPrice + "[-][-]";
		}
		else
		{
			lb_cart.text = "[333333]您还没有挑选想买的物品[-]";
		}
		// The delivery address is refreshed only when the first entry is an ingredient, since
		// other shops keep the backpack text set in InitUI.
		if (bFirstIsIngredient)
		{
			RefreshAddress();
		}
	}

	private void RefreshAddress()
	{
		// With no delivery shop chosen yet, the label keeps its current text.
		if (MarketFrame.Instance.curShop != null)
		{
			lb_address.text = "[333333]配送至 " + MarketFrame.Instance.curShop.name + " 街区" + MarketFrame.Instance.curShop.blockID + "[-]";
		}
	}

	/// <summary>
	/// Dress and book stores skip the cart summary, address and shop-name setup and go straight to
	/// the goods list. Other shops stop before building rows when Goods2Sell is null.
	/// </summary>
	private void InitUI()
	{
		if (MarketFrame.Instance.IsDressStore || MarketFrame.Instance.IsbookStore)
		{
			cartSummaryGroupGo.SetActive(false);
			NoBargainGroupGo.SetActive(true);
		}
		else
		{
			NoBargainGroupGo.SetActive(false);
			lb_cart.text = "[333333]您还没有挑选想买的物品[-]";
			RefreshAddress();
			lb_ShopName.text = MarketFrame.Instance.shopBuilding.name;
			// Ingredient shops get the delivery-address button and the seasonal hint; other shops
			// say that purchases go to the backpack.
			if (MarketFrame.Instance.IsIngredientShop)
			{
				addressBtnGo.SetActive(true);
				seasonIngredientHintGo.SetActive(true);
			}
			else
			{
				addressBtnGo.SetActive(false);
				lb_address.text = "[333333]购买的道具会放入" + GameConfig.highLightColorCode + "背包[-][-]";
			}
			if (MarketFrame.Instance.Goods2Sell == null)
			{
				Logger.LogError("错误！ 商品列表为null");
				return;
			}
		}
		RefreshGoods();
		ShowGoodRefreshInfo();
	}

	private void RefreshGoods()
	{
		// The grid is disabled while rows are replaced. DetachChildren empties the child list at
		// once, because Destroy only takes effect at the end of the frame, so the new rows are not
		// mixed with the old ones.
		itemsGrid.enabled = false;
		for (int i = 0; i < itemsGrid.transform.childCount; i++)
		{
			Object.Destroy(itemsGrid.transform.GetChild(i).gameObject);
		}
		itemsGrid.transform.DetachChildren();
		foreach (Market.goodsItem item in MarketFrame.Instance.Goods2Sell)
		{
			AddItem(item);
		}
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(itemsGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		// Only for a vertical, top-pivoted grid is the first row aligned to the top of the panel.
		// For example, a view height of 600, a cell height of 100 and a clip y of 0 give y = 300 -
		// 50 + 0 = 250.
		if (itemsGrid.arrangement == UIGrid.Arrangement.Vertical && itemsGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = itemsGrid.transform.localPosition;
			float y = viewSize.y * 0.5f - itemsGrid.cellHeight * 0.5f + baseClipRegion.y;
			itemsGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		itemsGrid.enabled = true;
	}

	/// <summary>
	/// Dress and book stores restock on a 7-day cycle counted from the shop's last refresh date; if
	/// Date.DaysOf2Dates returns 3, the label reads 4. The buy button is hidden for these stores.
	/// </summary>
	private void ShowGoodRefreshInfo()
	{
		if (MarketFrame.Instance.IsDressStore || MarketFrame.Instance.IsbookStore)
		{
			Market.shopGoods curNonIngredientShop = MarketFrame.Instance.curNonIngredientShop;
			Date today = new Date(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day);
			Date lastRefreshDate = new Date(curNonIngredientShop.yearLatestRefresh, curNonIngredientShop.monthLatestRefresh, curNonIngredientShop.dayLatestRefresh);
			int daysToRestock = 7 - Date.DaysOf2Dates(today, lastRefreshDate);
			lb_refresh.text = "老板下次进货：" + daysToRestock + "天后";
			lb_refresh.gameObject.SetActive(true);
			confirmBuyBtnGo.SetActive(false);
		}
		else
		{
			lb_refresh.text = "";
			lb_refresh.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// New rows start with a cart count of 0; RefreshUI fills in the real counts later.
	/// </summary>
	private void AddItem(Market.goodsItem item)
	{
		GameObject gameObject = Object.Instantiate(itemPrefab);
		gameObject.transform.parent = itemsGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.GetComponent<marketGoodsItem>().Initialized(item, 0);
	}

	/// <summary>
	/// Rows are collected before detaching, because DetachChildren changes childCount and indices,
	/// and Destroy alone would leave them under the grid until the frame ends.
	/// </summary>
	private void ClearItemsShownInCart()
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < cartGrid.transform.childCount; i++)
		{
			GameObject gameObject = cartGrid.transform.GetChild(i).gameObject;
			list.Add(gameObject);
		}
		cartGrid.transform.DetachChildren();
		for (int j = 0; j < list.Count; j++)
		{
			Logger.Log("destroy " + list[j].name);
			Object.Destroy(list[j]);
		}
		list.Clear();
	}

	/// <summary>
	/// Toggles between the cart view and the goods view. Opening the cart creates one CartItem row
	/// per purchaseItems entry and top-aligns the grid with the same formula as RefreshGoods, but
	/// without checking the arrangement or pivot.
	/// </summary>
	private void ShowCart()
	{
		if (cartGroupGo.activeSelf)
		{
			ClearItemsShownInCart();
			cartGroupGo.SetActive(false);
			goodsGroupGo.SetActive(true);
			return;
		}
		cartGroupGo.SetActive(true);
		goodsGroupGo.SetActive(false);
		foreach (Market.goodsItem purchaseItem in MarketFrame.Instance.purchaseItems)
		{
			GameObject gameObject = Object.Instantiate(cartItemPrefab);
			gameObject.transform.parent = cartGrid.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			gameObject.GetComponent<CartItem>().Initialized(purchaseItem);
		}
		cartGrid.Reposition();
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(cartGrid.gameObject);
		Vector2 viewSize = uIPanel.GetViewSize();
		Vector4 baseClipRegion = uIPanel.baseClipRegion;
		Vector3 localPosition = cartGrid.transform.localPosition;
		float y = viewSize.y * 0.5f - cartGrid.cellHeight * 0.5f + baseClipRegion.y;
		cartGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
	}

	/// <summary>
	/// Adds one to the count, caps it at the shop's free storage for ingredients, then checks it
	/// against the stock of the Goods2Sell entry with the same category, type and level.
	/// </summary>
	private void AddCartItemCount()
	{
		Logger.Log("AddCartItemCount");
		PBViewShop curShop = MarketFrame.Instance.curShop;
		int newCount = MarketFrame.Instance.itemInCartToModify.count + 1;
		if (MarketFrame.Instance.itemInCartToModify.IsIngredients() && curShop != null)
		{
			int shopStorageLeftForIngridient = DataSysShop.GetShopStorageLeftForIngridient(curShop, MarketFrame.Instance.itemInCartToModify.type);
			if (newCount > shopStorageLeftForIngridient)
			{
				newCount = shopStorageLeftForIngridient;
				UIUtil.ShowToast(curShop.name + "的仓库只能放下这么多了");
			}
		}
		MarketFrame.Instance.itemInCartToModify.count = newCount;
		foreach (Market.goodsItem item in MarketFrame.Instance.Goods2Sell)
		{
			if (item.category == MarketFrame.Instance.itemInCartToModify.category && item.type == MarketFrame.Instance.itemInCartToModify.type && item.level == MarketFrame.Instance.itemInCartToModify.level && MarketFrame.Instance.itemInCartToModify.count > item.count)
			{
				UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_notEnoughStock"), item.count));
				// Over stock, the count is stepped back by one and the method returns before any
				// row or summary refresh.
				MarketFrame.Instance.itemInCartToModify.count--;
				return;
			}
		}
		for (int i = 0; i < cartGrid.transform.childCount; i++)
		{
			CartItem cartRow = cartGrid.transform.GetChild(i).GetComponent<CartItem>();
			if (cartRow.item == MarketFrame.Instance.itemInCartToModify)
			{
				cartRow.Initialized(MarketFrame.Instance.itemInCartToModify);
				break;
			}
		}
		RefreshUI(false);
	}

	/// <summary>
	/// A count already at 0 stays 0, and the method returns with no refresh. An entry at 0 stays in
	/// the cart; only RemoveCartItem takes it out.
	/// </summary>
	private void MinusCartItem()
	{
		Logger.Log("MinusCartItem");
		MarketFrame.Instance.itemInCartToModify.count--;
		if (MarketFrame.Instance.itemInCartToModify.count < 0)
		{
			MarketFrame.Instance.itemInCartToModify.count = 0;
			return;
		}
		for (int i = 0; i < cartGrid.transform.childCount; i++)
		{
			CartItem cartRow = cartGrid.transform.GetChild(i).GetComponent<CartItem>();
			if (cartRow.item == MarketFrame.Instance.itemInCartToModify)
			{
				cartRow.Initialized(MarketFrame.Instance.itemInCartToModify);
				break;
			}
		}
		RefreshUI(false);
	}

	private void RemoveCartItem()
	{
		Logger.Log("RemoveCartItem");
		GameObject gameObject = null;
		for (int i = 0; i < cartGrid.transform.childCount; i++)
		{
			Transform child = cartGrid.transform.GetChild(i);
			if (child.GetComponent<CartItem>().item == MarketFrame.Instance.itemInCartToModify)
			{
				gameObject = child.gameObject;
				break;
			}
		}
		if (gameObject != null)
		{
			// Unparenting before Destroy takes the row out of the grid at once, so the Reposition
			// below no longer counts it.
			gameObject.transform.parent = null;
			Object.Destroy(gameObject);
		}
		// Only the cart and the summary are updated here; goods rows keep their counts until the
		// next RefreshUI.
		MarketFrame.Instance.purchaseItems.Remove(MarketFrame.Instance.itemInCartToModify);
		cartGrid.Reposition();
		RefreshSummary();
	}

	/// <summary>
	/// On the first show, every company shop is listed and the one whose blockID matches
	/// CityBlockFrame.blockToShowDetail becomes curShop. If none matches, row 0 is selected but
	/// curShop is left unchanged.
	/// </summary>
	private void ShowShopList(bool bShow)
	{
		if (bShow && !shopListGo.activeSelf)
		{
			shopListGo.SetActive(true);
			if (!bShopListInitialized)
			{
				bShopListInitialized = true;
				DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
				int selectedIndex = 0;
				for (int i = 0; i < dataSysUser.viewUser.myCompany.allShops.Count; i++)
				{
					PBViewShop pBViewShop = dataSysUser.viewUser.myCompany.allShops[i];
					AddShopItem(pBViewShop);
					if (pBViewShop.blockID == CityBlockFrame.blockToShowDetail.blockID)
					{
						selectedIndex = i;
						MarketFrame.Instance.curShop = pBViewShop;
					}
				}
				Vector2 viewSize = NGUITools.FindInParents<UIPanel>(shopListGrid.gameObject).GetViewSize();
				if (shopListGrid.arrangement == UIGrid.Arrangement.Vertical && shopListGrid.pivot == UIWidget.Pivot.Top)
				{
					Vector3 localPosition = shopListGrid.transform.localPosition;
					// The top row is placed 60 units below the top of the view, for example y =
					// 240 for a view height of 600.
					float y = viewSize.y * 0.5f - 60f;
					shopListGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
				}
				shopListGrid.Reposition();
				// Assumes the company has at least one shop, because shopItems[selectedIndex] would throw on
				// an empty list.
				shopItems[selectedIndex].OnSelected();
				RefreshAddress();
			}
		}
		else if (!bShow && shopListGo.activeSelf)
		{
			shopListGo.SetActive(false);
		}
	}

	/// <summary>
	/// The row is added to shopItems in call order, which keeps the index pairing that ShowShopList
	/// relies on.
	/// </summary>
	private void AddShopItem(PBViewShop shop)
	{
		ShopItem shopItem = Object.Instantiate(shopListItemPrefab).GetComponent<ShopItem>();
		shopItem.Initialize(shop, bDetail: true);
		shopItem.transform.parent = shopListGrid.transform;
		shopItem.transform.localScale = new Vector3(1f, 1f, 1f);
		shopItem.transform.localPosition = Vector3.zero;
		shopItems.Add(shopItem);
	}

	private void Update()
	{
		// Polled every frame; a negative bargain result is treated as not ready yet.
		if (MarketFrame.Instance.bWaitingForBargainResult && BargainFrame.instance.result >= 0)
		{
			MarketFrame.Instance.DoBuyAfterBargain();
		}
	}
}
