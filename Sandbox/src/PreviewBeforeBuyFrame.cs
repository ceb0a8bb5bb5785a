/*
 * Confirms a one-unit purchase of the item selected in BuyItemFrame and completes it once the user
 * data system reports the spend. The confirm handler copies that item and checks both currencies.
 * It then subscribes OnUseManaDone4DirectBuyItem to the user's dataChanged event and requests the
 * spend. That callback buys the item into MainUIFrame's current shop, closes this frame, refreshes
 * whichever market view is open, and saves. A separate handler fills CheckDishDetailFrame and then
 * opens the dish detail frame.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class PreviewBeforeBuyFrame : GUIFrame
{
    public static PreviewBeforeBuyFrame instance;

    public Market.goodsItem item;

    /// <summary>
    /// The first frame constructed becomes the shared instance, and later ones leave it unchanged.
    /// The frame is modal and opens with no blur and no show animation.
    /// </summary>
    public PreviewBeforeBuyFrame(int id) : base(id)
    {
        if(instance == null)
            instance = this;

        needBlurScene = false;
        haveShowAnimation = false;
        isModal = true;
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("buyItemConfirmMsg"), HandleBuyItemConfirmMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("buyItemCancelMsg"), HandleBuyItemCancelMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("showDishDetaillMsg"), HandleShowDishDetaillMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("buyItemConfirmMsg"), HandleBuyItemConfirmMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("buyItemCancelMsg"), HandleBuyItemCancelMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("showDishDetaillMsg"), HandleShowDishDetaillMsg);
    }

    void HandleBuyItemConfirmMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // Purchases go through from the market tab or from a city store (MarketFrame).
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) || App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame))
        {
            // The copy is a new goodsItem with count forced to 1, so the cost below is exactly one
            // unit price. For example, price1 50 and price2 2 charge 50 and 2.
            item = new Market.goodsItem();
            item.category = BuyItemFrame.instance.item.category;
            item.type = BuyItemFrame.instance.item.type;
            item.level = BuyItemFrame.instance.item.level;
            item.price1 = BuyItemFrame.instance.item.price1;
            item.price2 = BuyItemFrame.instance.item.price2;
            item.count = 1;

            int totalCost1 = item.price1;
            int totalCost2 = item.price2;

            DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            //先尝试花金币
            if(!user.CheckEnoughMoney(totalCost1))
            {
                return;
            }
            //再尝试花魔钻
            if(!user.CheckEnoughMana(totalCost2))
            {
                return;
            }
            // The handler is attached before the spend call so it is in place when that call
            // raises dataChanged. The purchase itself only happens inside that callback.
            user.dataChanged += OnUseManaDone4DirectBuyItem;
            user.TryUseMoneyAndDiamond(totalCost1, totalCost2);
        }
    }

    void OnUseManaDone4DirectBuyItem()
    {
        //我的资源
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        List<Market.goodsItem> buyItemList = new List<Market.goodsItem>();
        buyItemList.Add(this.item);
        // The copied item goes into MainUIFrame's current shop, even when the purchase started
        // from MarketFrame.
        user.BuyItems(MainUIFrame.Instance.curShop, buyItemList, false, true);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyDone"));
        App.SndMgr.Play("snd_buyItem", false, 1.0f, false);
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.PreviewBeforeBuyFrame, false);
        // Refreshes MarketFrame's view if it is open and the main UI's market otherwise, then
        // saves world and user data to the current slot.
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame))
            MarketFrame.Instance.CallWapperFunction("RefreshUI", true);
        else
            MainUIFrame.Instance.RefreshMarketUI();
        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    void HandleBuyItemCancelMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.PreviewBeforeBuyFrame, false);
    }

    void HandleShowDishDetaillMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        QuickParamMsg paramMsg = msg as QuickParamMsg;
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The dish id arrives in the message's _int. Learn status and config are set on
        // CheckDishDetailFrame before activating it, so that frame has them when it opens.
        CheckDishDetailFrame.instance.learnStatus = dataSys.viewUser.GetDishLearnStatus(paramMsg._int);

        DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(paramMsg._int);
        CheckDishDetailFrame.instance.dishCfg = dishCfg;

        App.Game.GUIFrameMgr.Active(GUIFrameID.ShopCheckDishDetail);
    }
}
