/*
 * Shows the detail panel for one bag item and carries out using it. A caller assigns itemCfg
 * before the frame is activated. Active then sets bInfoOnly from whether the player owns the item
 * and which frame is open, and asks the wrapper to refresh. The use message is routed by item
 * kind: some kinds close this frame and others and open another frame with flags set on it, while
 * others change user data, remove one copy from the bag and save. Ingredient tickets take two
 * steps: UseIngredientTicket checks and asks, and OnConfirmUseIngredientTicket makes the purchase.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 背包物品信息UI界面。
/// </summary>
public class BagItemDetailFrame : GUIFrame
{
    /// <summary>
    /// Holds the first frame constructed; later constructions do not replace it, and other classes
    /// reach this frame through it.
    /// </summary>
    public static BagItemDetailFrame instance;

    /// <summary>
    /// Read by Active and by every use path, including the ticket confirm callback, so it must be
    /// assigned before the frame is activated.
    /// </summary>
    public BagItemConfig itemCfg; // 界面显示的道具物品使用数据配置

    /// <summary>
    /// Recomputed on every Active, starting from true.
    /// </summary>
    public bool bInfoOnly; // 是否仅显示物品信息（用于玩家未获得的情形）

    /// <summary>
    /// Configures a non-modal panel that does not blur the scene and plays a show animation.
    /// </summary>
    public BagItemDetailFrame(int id)
        : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
        isModal = false;
        bFadeBeforeActive = false;

        if (instance == null)
            instance = this; // 保存全局唯一实例指针
    }

    public override void Active()
    {
        base.Active();

        if (itemCfg == null)
        {
            Logger.LogError("没有设置道具物品");
        }

        // Info-only is the default. It is cleared only when the player owns the item and either
        // the bag frame is active or the main UI is active with a positive itemId4PlayerAttribute.
        bInfoOnly = true;
        DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        if (dataSysUser.viewUser.HasItemInBag(itemCfg.id))
        {
            if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.BagFrame))
            {
                bInfoOnly = false;
            }
            else if ((App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
                && (MainUIFrame.Instance.itemId4PlayerAttribute > 0))
            {
                bInfoOnly = false;
            }
        }

        // Refresh is requested after bInfoOnly is final, so anything that reads the flag during
        // the refresh gets this activation's value.
        CallWapperFunction("Refresh", null);
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        // Both messages are keyed by the hash of their name string; UnRegisterHandlers removes the
        // same two hashes.
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseBagItemDetailMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("UseBagItemMsg"), new GUIMsgMgr.GUIMsgHandler(HandleUseBagItemMsg));

    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        // Mirrors RegisterHandlers so both handlers are detached together.
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseBagItemDetailMsg"), new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("UseBagItemMsg"), new GUIMsgMgr.GUIMsgHandler(HandleUseBagItemMsg));

    }

    /// <summary>
    /// Messages that arrive while the frame is inactive are dropped.
    /// </summary>
    void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // Closing also clears itemId4PlayerAttribute, which Active reads to allow use when the
        // panel is opened from the main UI. If it stayed positive, a later opening from the main
        // UI would allow use.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);

        // 这里需要重置数据
        MainUIFrame.Instance.itemId4PlayerAttribute = 0;
    }

    /// <summary>
    /// The first matching branch wins. IsFood and IsCardForInstance are tested before the numeric
    /// category, so an item with either flag never reaches the category branches. A category with
    /// no branch does nothing.
    /// </summary>
    void HandleUseBagItemMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        // Food and instance cards follow the same steps. They close the detail, bag and main UI
        // frames and open InstanceDetail with bShouldOpenBag set; bagMode is 1 here and 2 for
        // cards.
        if (itemCfg.IsFood)
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagFrame, false);
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame, false);

            // The flags are written before InstanceDetail is activated, so they are already in
            // place when it opens.
            InstanceDetailFrame.instance.bShouldOpenBag = true;
            InstanceDetailFrame.instance.bagMode = 1;
            App.Game.GUIFrameMgr.Active(GUIFrameID.InstanceDetail);            
        }
        else if (itemCfg.IsCardForInstance)
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagFrame, false);
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame, false);

            InstanceDetailFrame.instance.bShouldOpenBag = true;
            InstanceDetailFrame.instance.bagMode = 2;
            App.Game.GUIFrameMgr.Active(GUIFrameID.InstanceDetail);  
        }
        else if (itemCfg.category == 102) // 菜谱解锁书
        {
            // An already learned dish stops here with a toast, before any bag or save change, so
            // the book is kept.
            if (dataSysUser.IsDishLearned(itemCfg.effectParam1))
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyLearned"));
                return;
            }

            // One copy is removed first. The dish is then recorded on viewUser and reported
            // through OnDishLearned, and the save below persists all three changes together.
            dataSysUser.RemoveItemInBag(itemCfg.id, 1);

            // 同步解锁菜品
            DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(itemCfg.effectParam1);
            dataSysUser.viewUser.LearnDish(itemCfg.effectParam1);
            dataSysUser.OnDishLearned(itemCfg.effectParam1, true);

            // 提示学会了新菜品
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_studayDone"));
            // Saves to the current slot after every data change in this branch.
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);

            // 刷新当前UI
            MainUIFrame.Instance.RefreshPlayerInfo();
            // Called without an IsActive check on the bag frame.
            BagFrame.Instance.Refresh();
        }
        else if (itemCfg.category == 103) // 换装优惠券
        {
            // Closes the detail and bag frames and shows an NPC dialog as the type in
            // GameConfig.childhoodFriendPeopleType, with no done callback.
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagFrame, false);

            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_changeCloth"),
                                    GameConfig.childhoodFriendPeopleType,
                                    null,
                                    0, true);
        }
        else if (itemCfg.category == 104) // 属性增加道具
        {
            // ChangeAttribute returns success and, through bReachLimit, whether the limit was hit.
            // On success one copy is removed and the save runs. Success at the limit shows the
            // not-needed dialog instead of the effect dialog. On failure nothing is removed or
            // saved: failure at the limit shows a second not-needed dialog, and any other failure
            // only shows a toast.
            bool bReachLimit = false;
            if (dataSysUser.viewUser.ChangeAttribute(itemCfg.effectParam1, itemCfg.effectParam2, out bReachLimit))
            {
                dataSysUser.RemoveItemInBag(itemCfg.id, 1);

                if (!bReachLimit)
                {
                    string dialogTxt = "";
                    // effectParam1 picks the dialog key: 2, 1 and 3 map to effect keys 1, 2 and 3
                    // in that order. For example, effectParam1 = 1 selects
                    // dlg_hint_raiseAttributeEffect2.
                    if (itemCfg.effectParam1 == 2) // 厨力
                        dialogTxt = "dlg_hint_raiseAttributeEffect1";
                    else if (itemCfg.effectParam1 == 1) // 幸运
                        dialogTxt = "dlg_hint_raiseAttributeEffect2";
                    else if (itemCfg.effectParam1 == 3) // 暴力
                        dialogTxt = "dlg_hint_raiseAttributeEffect3";
                    dialogTxt = App.StringResCtrl.GetMutiText(dialogTxt);

                    // Only this dialog has a done callback, so the main UI effect and refresh run
                    // only after a successful, below-limit use.
                    UIUtil.ShowNPCDialog(dialogTxt,
                        dataSysUser.viewUser.myRole.id,
                        OnUseAttributeItemDialogDone,
                        0, true);
                }
                else
                {
                    UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_notNeededAnyMore1"),
                                        dataSysUser.viewUser.myRole.id,
                                        null,
                                        0, true);
                }

                // Attribute 2 also sets bForceRegenerateInstance on any successful use, whether or
                // not the limit was reached.
                if (itemCfg.effectParam1 == 2)
                    dataSysUser.viewUser.bForceRegenerateInstance = true;

                SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
            }
            else
            {
                if (bReachLimit)
                {
                    UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_notNeededAnyMore2"),
                                        dataSysUser.viewUser.myRole.id,
                                        null,
                                        0, true);
                }
                else
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantUseForNow"));
                }
            }

            // The frame closes after every outcome of this branch, including failures.
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);
        }
        else if (itemCfg.category == 105) // 食谱精选稿
        {
            // bShowUpgradeHint is set before LearnedDishesFrame is activated so the flag is in
            // place when that frame opens.
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagFrame, false);            
            LearnedDishesFrame.Instance.bShowUpgradeHint = true; // 进入已学菜谱界面后在适当位置显示tip
            App.Game.GUIFrameMgr.Active(GUIFrameID.LearnedDishesFrame);
        }
        else if (itemCfg.category == 106) // 食材进货券
        {
            // Nothing is bought here. The purchase happens only when the player confirms the
            // dialog this call opens.
            UseIngredientTicket();
        }
    }

    /// <summary>
    /// Runs when the attribute effect dialog closes. It flags the main UI to play the
    /// attribute-change effect, refreshes the player info, and refreshes the bag only while the bag
    /// frame is active.
    /// </summary>
    private void OnUseAttributeItemDialogDone()
    {
        MainUIFrame.Instance.bShouldPlayVfx4ChangeAttribute = true;

        MainUIFrame.Instance.RefreshPlayerInfo();
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.BagFrame))
            BagFrame.Instance.Refresh();
    }

    // 使用食材进货券
    private void UseIngredientTicket()
    {
        // The active game state must be a BuildState; otherwise the cast throws
        // InvalidCastException.
        BuildState buildState = (BuildState)App.Game.GameStateMgr.ActiveState;

        // 检查食材是否符合店铺类型
        IngredientConfig ingredientCfg = App.Game.GDHolder.GetIngredientConfig(itemCfg.effectParam1);
        // The ingredient named by effectParam1 must be allowed for the current shop's type.
        // Otherwise a toast names the ingredient and the shop, and nothing changes.
        if (!ingredientCfg.shopsForSlotType.Contains(buildState.currentShop.type))
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_notSuit4Cafe"),
                                ingredientCfg.Name, buildState.currentShop.name));
            return;
        }


        // 检查食材可用存储单元是否够用
        int idleGrid = DataSysShop.GetShopIdleStorageGrid(buildState.currentShop);
        // An ingredient the shop does not stock yet needs one free storage grid; one it already
        // stocks needs none. For example, idleGrid 0 with the ingredient already stocked gives
        // needGrid 0, and the check passes.
        int needGrid = 0;
        if (!DataSysShop.ShopGotIngredient(ingredientCfg.id, buildState.currentShop))
            ++needGrid;
        if (needGrid > idleGrid)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_upgradeStorage1"),
                                buildState.currentShop.name));
            return;
        }

        // 弹窗说明食材数量是否受库存影响
        string dialogTxt = "";
        int ingredientCount = 0;
        // effectParam2 is the ticket amount. It is capped to the storage left for this ingredient,
        // and the excess is reported as waste. For example, 30 with 20 left shows a dialog for 20
        // and waste 10.
        ingredientCount = itemCfg.effectParam2;

        int storageLeft = DataSysShop.GetShopStorageLeftForIngridient(buildState.currentShop, ingredientCfg.id);
        if (ingredientCount > storageLeft)
        {
            int waste = ingredientCount - storageLeft;
            dialogTxt = App.StringResCtrl.GetMutiText("sys_hint_useIngredientTicket1");
            ingredientCount = storageLeft;
            dialogTxt = string.Format(dialogTxt,
                                      storageLeft,
                                      ingredientCfg.name,
                                      buildState.currentShop.name,
                                      waste);
        }
        else
        {
            dialogTxt = App.StringResCtrl.GetMutiText("sys_hint_useIngredientTicket2");
            dialogTxt = string.Format(dialogTxt,
                                      ingredientCount,
                                      ingredientCfg.name,
                                      buildState.currentShop.name);
        }

        // The dialog has a confirm callback only, so cancelling changes nothing.
        UIUtil.ShowCommonDialog(dialogTxt, OnConfirmUseIngredientTicket, null);
    }

    /// <summary>
    /// Recomputes the capped count instead of reusing the one from UseIngredientTicket, so storage
    /// is read at confirm time. The shop-type and grid checks are not repeated here.
    /// </summary>
    void OnConfirmUseIngredientTicket()
    {
        BuildState buildState = (BuildState)App.Game.GameStateMgr.ActiveState;

        // 确定购买食材数量
        IngredientConfig ingredientCfg = App.Game.GDHolder.GetIngredientConfig(itemCfg.effectParam1);
        int ingredientCount = itemCfg.effectParam2;
        int storageLeft = DataSysShop.GetShopStorageLeftForIngridient(buildState.currentShop, ingredientCfg.id);
        if (ingredientCount > storageLeft)
            ingredientCount = storageLeft;

        // 执行交易
        DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        // A single goods entry at level 1 holding the capped count.
        Market.goodsItem item = new Market.goodsItem();
        item.type = ingredientCfg.id;
        item.level = 1;
        item.count = ingredientCount;

        List<Market.goodsItem> goodsList = new List<Market.goodsItem>();
        goodsList.Add(item);
        dataSysUser.BuyItems(buildState.currentShop, goodsList, true, false); // 进货券购入食材视作无需支付（不计入财报）

        // 将进货券移除背包
        dataSysUser.RemoveItemInBag(itemCfg.id, 1);

        // Closes the panel and then refreshes the bag so the consumed ticket is no longer listed.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.BagItemDetailFrame, false);

        // 刷新UI
        BagFrame.Instance.Refresh();
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cargoDelivered"));
    }
}
