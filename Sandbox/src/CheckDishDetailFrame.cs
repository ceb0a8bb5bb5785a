/*
 * Dish detail frame that turns hashed GUI messages into actions: closing, starting a dish
 * tutorial, showing production steps, and a level-up flow that spends books to raise dish
 * proficiency. Handlers read dishCfg and learnStatus, which this class never assigns, so they must
 * be set before messages arrive. The level-up flow runs in order. HandleLevelUpMsg picks the book,
 * counts it in the bag and opens the use panel. The plus, minus and max handlers change
 * itemCount2Use and exp2Use. Confirm asks for approval, and OnConfirmUseItem applies the change
 * and saves. All view work goes through CallWapperFunction by method name.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckDishDetailFrame : GUIFrame
{
    /// <summary>
    /// Static handle that the level-up code goes through. Only the first frame constructed is
    /// stored here.
    /// </summary>
    public static CheckDishDetailFrame instance = null;
    public DishConfig dishCfg = null;
    public Sandbox.DishLearned learnStatus = null;

    /// <summary>
    /// The book whose effectParam1 equals the dish category. Its effectParam2 is the proficiency
    /// one book gives.
    /// </summary>
    public BagItemConfig item2Use = null;
    /// <summary>
    /// Number of books the player chose. The minus handler keeps it at 1 or more, and the plus
    /// handler keeps it at most totalItemCount.
    /// </summary>
    public int itemCount2Use;
    public int totalItemCount = 0;
    public int itemCount4NextLevel = 0;//距离升级所需的道具数
    public int exp2Use = 0;//将使用的专精度
    public int expPerItem = 0;//每本书加的专精度
    string itemName;
    public CheckDishDetailFrame(int id)
        : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
        isModal = false;
        bFadeBeforeActive = false;
        if (instance == null)
        {
            instance = this;
        }
    }

    public override void Active()
    {
        base.Active();

        // Every activation redraws the view, so reopening the frame shows the current proficiency.
        CallWapperFunction("RefreshUI", null);
    }

    //子窗体重载
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        // Each message registered here has a matching removal in UnRegisterHandlers, so both lists
        // must change together. Names are hashed, so they must match the sender's string exactly.
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseCheckDishDetailMsg"), HandleBtnCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("LevelUpMsg"), HandleLevelUpMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("useItemConfirmMsg"), HandleUseItemConfirmMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("useItemCancelMsg"), HandleUseItemCancelMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("useItemPlusMsg"), HandleUseItemPlusMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("useItemMinusMsg"), HandleUseItemMinusMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("useItemMaxMsg"), HandleUseItemMaxMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("StartDishTutorialMsg"), HandleStartDishTutorialMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowDishProductionSteplMsg"), HandleShowDishProductionSteplMsg);
    }
    //子窗体重载
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseCheckDishDetailMsg"), HandleBtnCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("LevelUpMsg"), HandleLevelUpMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("useItemConfirmMsg"), HandleUseItemConfirmMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("useItemCancelMsg"), HandleUseItemCancelMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("useItemPlusMsg"), HandleUseItemPlusMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("useItemMinusMsg"), HandleUseItemMinusMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("useItemMaxMsg"), HandleUseItemMaxMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("StartDishTutorialMsg"), HandleStartDishTutorialMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowDishProductionSteplMsg"), HandleShowDishProductionSteplMsg);
    }

    void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // If the learned-dishes list is open, it is refreshed after closing, so it shows any
        // proficiency raised here.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopCheckDishDetail);
        
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.LearnedDishesFrame))
        {
            LearnedDishesFrame.Instance.Refresh();
        }
    }

    void HandleStartDishTutorialMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        // Any running guide is finished before the dialog appears. Go2TrainMode runs only if the
        // player confirms.
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            App.Game.NewbieGuideMgr.FinishWholeGuides();
        }
        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_StartTutorial"), Go2TrainMode);
    }

    void HandleShowDishProductionSteplMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CallWapperFunction("ShowSteps", null);
    }

    public void Go2TrainMode()
    {
        // The dish id is read before every frame is closed.
        int dishID = dishCfg.id;
        App.Game.GUIFrameMgr.DeActiveAll();
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(dishID);
        // If the dish config is missing, the method returns with every frame already closed.
        if (cfg == null)
        {
            return;
        }
        // Builds a training shop from the dish's own ingredients and equipment, all at level 1,
        // with the dish on the menu at price 0.
        PBViewShop training = new PBViewShop();
        training.type = cfg.shopID;

        // One counter for each slot type from 1 to 3, indexed by type minus 1, so the type must
        // fall in that range. For example, two ingredients of type 2 get slot ids 1 and 2.
        int[] slotCounter = { 1, 1, 1 };//记录每种type的ingredient在shop里的slotId的自动变量，注意初始值为1 
        List<int> dishMaterialIds = App.Game.GDHolder.GetDishIngredients(dishID, true);
        List<int> dishEquipmentIds = App.Game.GDHolder.GetDishEquipments(dishID);
        foreach (int ingredientID in dishMaterialIds)
        {
            IngredientConfig ing = App.Game.GDHolder.GetIngredientConfig(ingredientID);
            if (ing != null)
            {
                PBViewShopIngedient viewIng = new PBViewShopIngedient();
                viewIng.type = ingredientID;
                viewIng.level = 1;
                // Ingredients whose kind is 0 or less keep the default slotID and do not advance
                // any counter.
                if (ing.kind > 0)
                {
                    //slot id 现在和food kind 绑定

                    int slotType = ing.kind;
                    int shopType = training.type;
                    int shopIndex = -1;
                    // If this shop appears in shopsForSlotType, slotTypeForShops at the same index
                    // replaces kind as the slot type. Otherwise kind is used.
                    for (int i = 0; i < ing.shopsForSlotType.Count; ++i)
                    {
                        if (ing.shopsForSlotType[i] == shopType)
                        {
                            shopIndex = i;
                            break;
                        }
                    }

                    int intSlotType = slotType;

                    if (shopIndex >= 0)
                    {
                        intSlotType = ing.slotTypeForShops[shopIndex];
                    }

                    viewIng.slotID = (sbyte)slotCounter[intSlotType - 1];
                    Logger.LogYellow(ing.name + " kind:" + intSlotType + " slotId:" + viewIng.slotID);
                    slotCounter[intSlotType - 1]++;
                }


                training.ingredients.Add(viewIng);
            }
        }
        foreach(int equipID in dishEquipmentIds)
        {
            PBViewShopEquipment viewEquip = new PBViewShopEquipment();
            viewEquip.type = equipID;
            viewEquip.level = 1;
            training.equipments.Add(viewEquip);
        }

        {
            PBViewDish viewDish = new PBViewDish();
            viewDish.type = dishID;
            viewDish.price = 0;
            training.dishesOnMenu.Add(viewDish);
        }

        App.Game.NewbieGuideMgr.InitDishTutorialNBG(dishID);

        // These static fields must be set before the switch, so the battle state starts in
        // training mode with this shop and dish. The switch that follows casts the active state to
        // BuildState.
        BattleState.trainDishID = dishID;
        BattleState.currentShop = training;
        BattleState.challengeInstanceID = 919999;
        BattleState.currentBattleType = BattleState.BattleType.BattleType_Train;
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);

        (App.Game.GameStateMgr.ActiveState as BuildState).SwitchToBattleState();


        DataSysUser mine = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The tutorial is marked done and saved only after the battle state has been entered.
        mine.viewUser.bDone_dishTutorial = true;
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    void HandleLevelUpMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // While a guide runs, level-up is blocked unless the current guide is 53201.
        if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.CurrentNewbieGuideGid != 53201)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_finishCurGuideFirst"));
            return;
        }
        DataSysUser viewMine = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int nextExp = GameConfig.GetNextProficencyLevelValue(GameConfig.GetDishProficencyLevel(CheckDishDetailFrame.instance.learnStatus.proficiency) + 1);
        // A next-level value of 0 or less is treated as maximum proficiency and only shows a
        // toast.
        if (nextExp > 0)
        {
            int totalExp = 0;
            int totalCount = 0;//总的道具数量
            int itemExp = 0;//每本书加的专精度
            instance.item2Use = null;
            // The first book of category 105 whose effectParam1 matches this dish's category is
            // chosen.
            foreach (BagItemConfig cfg in App.Game.GDHolder.GetAllBagItemConfigWithCategory(105))
            {
                if (cfg.effectParam1 == instance.dishCfg.category)
                {
                    instance.item2Use = cfg;
                    break;
                }
            }
            // The bag is scanned for that book. For example, 4 books giving 50 each set totalExp
            // to 200 and itemExp to 50.
            foreach (int itemID in viewMine.viewUser.itemsInBag.Keys)
            {
                int count = viewMine.viewUser.itemsInBag[itemID];
                BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(itemID);
                if (cfg == instance.item2Use)
                {
                    totalExp += cfg.effectParam2 * count;
                    itemExp = cfg.effectParam2;
                    totalCount = count;
                    break;
                }
            }
            // When the books can reach the next level, this is the count needed: 120 missing exp
            // at 50 per book gives ceil(2.4) = 3. Otherwise itemCount4NextLevel keeps its previous
            // value.
            if (instance.learnStatus.proficiency + totalExp >= nextExp)
            {
                int needExp = nextExp - instance.learnStatus.proficiency;
                int needCount = Mathf.CeilToInt(needExp * 1.0f / itemExp);
                itemCount4NextLevel = needCount;
            }

            if (instance.item2Use != null)
            {
                if (totalCount == 0 && !App.Game.NewbieGuideMgr.IsDoingGuide)
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_lack") + GameConfig.highLightColorCode + instance.item2Use.Name + "[-]");
                    return;
                }

                // During a guide with no book, one is added to the bag so the flow can go on.
                if (App.Game.NewbieGuideMgr.IsDoingGuide && totalCount == 0) 
                {
                     //教学期间临时增加
                    viewMine.AddBagItem(115001, 1);
                }

                // The panel opens with one book selected, and exp2Use is derived from that count.
                itemCount2Use = 1;
                totalItemCount = totalCount;
                itemName = instance.item2Use.Name;
                expPerItem = itemExp;
                exp2Use = itemCount2Use * expPerItem;
                CallWapperFunction("ShowUseLevelUpItem", null);
            }
            else
            {
                Logger.LogError("无法找到对应的道具");
            }
        }
        else
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_maxProficiency"));
        }
    }
    void OnConfirmLevelUp()
    {
        DataSysUser viewMine = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        viewMine.IncreaseDishProficency(instance.dishCfg.id, exp2Use);
        viewMine.RemoveItemInBag(instance.item2Use.id, itemCount2Use);
        UIUtil.ShowNPCDialog(string.Format(App.StringResCtrl.GetMutiText("dlg_hint_proficencyRaised"), instance.dishCfg.Name), viewMine.viewUser.myRole.id, LevelUpDialogEnd);
    }

    void LevelUpDialogEnd()
    {
        // Runs after the NPC dialog closes, so the refresh and effect show the new proficiency.
        CallWapperFunction("RefreshUI", null);
        CallWapperFunction("PlayLevelUpEffect", null);
    }

    void HandleUseItemConfirmMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        // exp2Use is recomputed from the current count before the dialog, so what is applied
        // matches the confirmed number.
        exp2Use = itemCount2Use * expPerItem;
        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_useDishBook"), itemCount2Use, itemName), OnConfirmUseItem);
    }
    void OnConfirmUseItem()
    {
        DataSysUser viewMine = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The bag is checked again when the player confirms, since the count was taken when the
        // panel opened. If the bag holds fewer books than chosen, nothing is spent.
        int currentCount = viewMine.viewUser.GetItemInBagCount(item2Use.id);
        if (currentCount < itemCount2Use)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_notEnoughtItem"), currentCount, item2Use.Name));
            return;
        }
        CallWapperFunction("HideUseLevelUpItem", null);
        viewMine.IncreaseDishProficency(instance.dishCfg.id, exp2Use);
        viewMine.RemoveItemInBag(instance.item2Use.id, itemCount2Use);
        UIUtil.ShowNPCDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_useDishBookResult"), instance.dishCfg.Name), viewMine.viewUser.myRole.id, LevelUpDialogEnd);
        // Saved after the proficiency and bag changes, so both are stored together.
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }
    void HandleUseItemCancelMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CallWapperFunction("HideUseLevelUpItem", null);
    }

    void HandleUseItemPlusMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        // Increasing stops once current proficiency plus the planned exp already reaches the
        // maximum level.
        int nextLevel = GameConfig.GetDishProficencyLevel(learnStatus.proficiency + exp2Use);
        if (nextLevel >= GameConfig.GetMaxProficencyLevel())
        {
            return;
        }
        itemCount2Use++;
        if (itemCount2Use > totalItemCount)
        {
            itemCount2Use = totalItemCount;
        }
        exp2Use = itemCount2Use * expPerItem;
        CallWapperFunction("RefreshUseItem", null);
    }
    void HandleUseItemMinusMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // The minus handler never drops below one book, and exp2Use follows the clamped count.
        itemCount2Use--;
        if (itemCount2Use < 1)
        {
            itemCount2Use = 1;
        }
        exp2Use = itemCount2Use * expPerItem;
        CallWapperFunction("RefreshUseItem", null);
    }
    void HandleUseItemMaxMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // The exp still needed to reach the final threshold, turned into whole books and capped by
        // the bag. For example, 1000 − 640 = 360 at 100 per book needs 4, but only 3 are used if
        // the bag holds 3.
        int totalExp = GameConfig.dishProficencyThreshold[GameConfig.dishProficencyThreshold.Length - 1] - learnStatus.proficiency;
        int totalCount = Mathf.CeilToInt(1.0f * totalExp / expPerItem);
        itemCount2Use = Mathf.Min(totalCount, totalItemCount);
        exp2Use = itemCount2Use * expPerItem;
        CallWapperFunction("RefreshUseItem", null);
    }
}
