/*
 * Runs a modal confirmation dialog that adds one goods item to a shopping cart. Active picks the
 * shop and cart: MarketFrame's when that frame is active, otherwise MainUIFrame's. It then asks
 * the wrapper to redraw. The plus, minus and max messages keep countToBuy within stock and, for
 * ingredients, within the shop's storage. Confirm checks the count and the shop type, then DoBuy
 * merges the item into a matching cart line or adds a new one, checks free storage grids, closes
 * the dialog and sends MarketAddToCartMsg. BuyItemWrapper reads item, countToBuy and curShop
 * through the static instance and writes totalCost back.
 */
using UnityEngine;


//商店购买确认面板
public class BuyItemFrame : GUIFrame
{
    /// <summary>
    /// Set only by the first constructor call; frames built later do not replace it.
    /// </summary>
    public static BuyItemFrame instance;
    public Market.goodsItem item;
    public PBViewShop curShop;
    public int countToBuy;
    /// <summary>
    /// Written by BuyItemWrapper.RefreshUI as the real unit price times countToBuy.
    /// </summary>
    public int totalCost;


    public BuyItemFrame(int id)
      : base(id)
    {
        if (instance == null)
        {
            instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        isModal = true;
    }

    void FindShop()
    {
        App.Game.DataMgr.GetDataSys(DataSys.User);

        // A city store (MarketFrame) fills its own cart; the market tab fills MainUIFrame's.
        curShop = App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame) ? MarketFrame.Instance.curShop : MainUIFrame.Instance.curShop;


        // Non-ingredients always start at a count of 1. For ingredients, countToBuy is left as it
        // was when the frame was opened.
        if (item.IsIngredients())
        {
            DataSysShop.GetShopStorageLeftForIngridient(curShop, item.type);
                           
        }
        else
        {
            countToBuy = 1;
        }
    }

    public override void Active()
    {
        // FindShop has to run before RefreshUI so the wrapper reads the current curShop and count.
        base.Active();
        FindShop();
        CallWapperFunction("RefreshUI");
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("buyItemConfirmMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemConfirmMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("buyItemCancelMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemCancelMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("buyItemPlusMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemPlusMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("buyItemMinusMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemMinusMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("buyItemMaxMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemMaxMsg));
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("buyItemConfirmMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemConfirmMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("buyItemCancelMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemCancelMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("buyItemPlusMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemPlusMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("buyItemMinusMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemMinusMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("buyItemMaxMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBuyItemMaxMsg));
    }

    private void HandleBuyItemConfirmMsg(GUIMsg msg)
    {
        // Every handler ignores its message while this frame is not active.
        if (!IsActive)
            return;


        bool bIngredient = item.IsIngredients();

        // A zero count never reaches DoBuy. The toast says the count cannot be zero when an
        // ingredient still has storage left; otherwise it says nothing more can be bought.
        if (countToBuy == 0)
        {
            if (bIngredient && DataSysShop.GetShopStorageLeftForIngridient(curShop, item.type) > 0)
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantBeZero"));
            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantBuyMore"));    
            }
            return;
        }

        if (bIngredient)
        {
            var ingredient = App.Game.GDHolder.GetIngredientConfig(item.type);
            if (ingredient != null)
            {
                // If this shop's type is not listed for the ingredient, a confirmation dialog is
                // shown with DoBuy passed as its callback, and the purchase waits for the player's
                // answer.
                if (!ingredient.shopsForSlotType.Contains(curShop.type))
                {
                    UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_ingredientNotForCafe"),ingredient.name,curShop.name), DoBuy, null);
                    return;
                }
            }

        }
        DoBuy();
    }

    private void DoBuy()
    {
        try
        {
            bool bIngredient = item.IsIngredients();
            // The cart and sale lists are chosen with the same MarketFrame test as FindShop, so
            // both come from the same frame as curShop.
            System.Collections.Generic.List<Market.goodsItem> purchaseItems = App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame) ? MarketFrame.Instance.purchaseItems : MainUIFrame.Instance.purchaseItems;
            System.Collections.Generic.List<Market.goodsItem> goods2Sell = App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame) ? MarketFrame.Instance.Goods2Sell : MainUIFrame.Instance.Goods2Sell;
            //检查一下临时购物车里是否有相同的商品，同类合并，方便操作
            bool foundSameItemsInCart = false;
            foreach (Market.goodsItem g in purchaseItems)
            {
                // Cart lines are matched on category, type and level together.
                if (g.category == item.category && g.type == item.type && g.level == item.level)
                {
                    int _countAvailableInStock = 0;
                    // Stock comes from the last matching sale entry, or 0 when none matches, which
                    // clamps the line to 0. For example, 3 in the cart plus 2 more against a stock
                    // of 4 gives min(5, 4) = 4.
                    foreach (Market.goodsItem pro in goods2Sell)
                    {
                        if (pro.type == item.type && pro.category == item.category && pro.level == item.level)
                        {
                            _countAvailableInStock = pro.count;
                        }
                    }
                    g.count = Mathf.Min(g.count + countToBuy, _countAvailableInStock);     //数量不能超过库存

                    if (bIngredient) //材料
                    {

                        int alreadyIngredientsCount = 0;
                        //计算咖啡馆中已经有的
                        foreach (var ingdient in curShop.ingredients)
                        {
                            if (ingdient.type == instance.item.type)
                            {
                                alreadyIngredientsCount = ingdient.count;
                                break;
                            }
                        }
                        //已有的 + 购物车里总和不超过咖啡馆最大
                        // The dialog started at the count in the cart, so countToBuy is the new total.
                        g.count = Mathf.Min(countToBuy, curShop.storageCapacity - alreadyIngredientsCount);
                    }

                    foundSameItemsInCart = true;
                    break;
                }
            }

            // Counts how many new storage grids the purchase would need: one for this item if it
            // was not merged and the shop lacks it, plus one for each cart line whose type the
            // shop lacks. For example, 2 idle grids, a new unstocked item and two unstocked cart
            // lines need 3, so a toast is shown and the method returns.
            bool bWillOutOfStorage = false;
            if (bIngredient)
            {
                int left = DataSysShop.GetShopIdleStorageGrid(curShop);
                int hopeToUseNew = 0;
                if (!foundSameItemsInCart&&!DataSysShop.ShopGotIngredient(item.type,curShop))
                    hopeToUseNew++;
                //购物车里所有没有的
                foreach (var goods in purchaseItems)
                {
                    if (!DataSysShop.ShopGotIngredient(goods.type, curShop))
                        hopeToUseNew++;
                }

                 bWillOutOfStorage = hopeToUseNew > left;
            }
            
            if (bIngredient)
            {
                if (bWillOutOfStorage)
                {
                    UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_notEnoughStorage1"),curShop.storageGridsCount));
                    return;
                }
            }
           
            if (!foundSameItemsInCart)
            {

                // A new cart line copies the item's identity and costs, but price1 takes
                // GetRealPrice rather than the raw price.
                Market.goodsItem item1 = new Market.goodsItem();
                item1.category = item.category;
                item1.type = item.type;
                item1.level = item.level;
                item1.costType1 = item.costType1;
                item1.price1 = item.GetRealPrice();
                item1.costType2 = item.costType2;
                item1.price2 = item.price2;
                item1.count = countToBuy;
                purchaseItems.Add(item1);
            }

            // The dialog closes before the message is sent, so listeners refresh the cart with
            // this frame already gone.
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BuyItemFrame, false);
            QuickParamMsg qMsg = new QuickParamMsg("MarketAddToCartMsg");
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(qMsg);
        }
        catch (System.Exception e)
        {
            // Any exception is logged and shown to the player with its stack trace instead of
            // propagating.
            Logger.LogError("App Start Exception: " + e.Message + ' ' + e.StackTrace);
            UIUtil.ShowCommonDialog("异常: " + e.Message + ' ' + e.StackTrace, null);
        }
    }


    private void HandleBuyItemCancelMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;


        App.Game.GUIFrameMgr.DeActive(GUIFrameID.BuyItemFrame, false);
    }

    /// <summary>
    /// For an ingredient, the count is first min(capacity, stock) and then cut so owned plus count
    /// stays within capacity. For example, capacity 20, stock 50 and 8 owned give 20, cut to 12.
    /// For other goods, it is the count of the matching entry in curNonIngredientShop, or 0 if
    /// there is none.
    /// </summary>
    private void HandleBuyItemMaxMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;



        int alreadyIngredientsCount = 0;
        bool bIngredient = item.IsIngredients();
        if (bIngredient)
        {
            //计算咖啡馆中已经有的
            foreach (var ingdient in curShop.ingredients)
            {
                if (ingdient.type == item.type)
                {
                    alreadyIngredientsCount = ingdient.count;
                    break;
                }
            }
            countToBuy = Mathf.Min(curShop.storageCapacity,item.count);   //库存
            if (countToBuy + alreadyIngredientsCount > curShop.storageCapacity)      //已有的 + 购物车里总和不超过咖啡馆最大
            {
                countToBuy = curShop.storageCapacity - alreadyIngredientsCount;
            }
        }
        else
        {
            int leftTmp = 0;
            foreach (var goods in (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame) ? MarketFrame.Instance.curNonIngredientShop : MainUIFrame.Instance.curNonIngredientShop).goods)
            {
                if(goods.type == item.type&&goods.category==item.category&&goods.level==item.level)
                {
                    leftTmp = goods.count;
                    break;
                }
            }

            countToBuy = leftTmp; 
        }

        // An ingredient that cannot fit any more gets a toast and no redraw, so the label keeps
        // its previous number while countToBuy is already 0.
        if(countToBuy==0&&bIngredient)
        {
            var ingredient = App.Game.GDHolder.GetIngredientConfig(item.type);
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_cantBuyMoreIngredient"), ingredient.Name));
            return;
        }

        CallWapperFunction("RefreshUI");
    }

    private void HandleBuyItemPlusMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // Adds one, capped first by item.count and then by the shop's storage left for this
        // ingredient when a shop is known.
        int _countCanBuy = Mathf.Min(countToBuy + 1, item.count);     //数量不能超过库存

        App.Game.DataMgr.GetDataSys(DataSys.User);
        if (item.IsIngredients()&&curShop!=null)
        {
            int storageLeftNow = DataSysShop.GetShopStorageLeftForIngridient(curShop, item.type);
            if (_countCanBuy > storageLeftNow)
            {
                _countCanBuy = storageLeftNow;
            }
        }

        countToBuy = _countCanBuy;
        CallWapperFunction("RefreshUI");

    }

    private void HandleBuyItemMinusMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // Subtracts one and never goes below 0; the confirm handler rejects 0.
        countToBuy = Mathf.Max(countToBuy - 1, 0);
        CallWapperFunction("RefreshUI");
    }
}
