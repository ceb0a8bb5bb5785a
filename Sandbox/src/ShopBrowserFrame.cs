using UnityEngine;
using System;
using System.Collections.Generic;

#if !DATA_EXPORTER

public class ShopBrowserFrame : GUIFrame
{
    public static ShopBrowserFrame Instance;
    public int startPageIndex = 0;
    PBViewShop currentSelectedShop;
    int currentSelectShopIdx;
    int storageBuyAllTotalPrice = 0;
    int selectedEmployeeSlotIdx;
    int curQueueCount;

    public int selectedEmployeeId;
    
    public OperationConfig selectedOperationCfg;
    
    public ShopBrowserFrame(int id)
        : base(id)
    {
        if (Instance == null)
        {
            Instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        bFadeBeforeActive = false;
        needResBarType = ENeedResBarType.eNeed;
        needHelpBtn = false;
    }
   
    public override void Active()
    {
        base.Active();
        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
        SelectedShop = state.currentShop;
        curQueueCount = SelectedShop.customerQueueCount;
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 2, 0);
    }

    public override void DeActive()
    {
        base.DeActive();
        startPageIndex = 0;

        bool bNeedSave = false;
        if (!App.Game.NewbieGuideMgr.bEnable)
        {
            bNeedSave = true;
        } else if (App.Game.World.Year == 1 && App.Game.World.Month > 1
            || App.Game.World.Year > 1)
        {
            bNeedSave = true;
        }
        if (bNeedSave)
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnSelectShopMsg"), HandleBtnSelectShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnGotoShopMsg"), HandleGotoShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnStarsHelpMsg"), HandleShowStarsHelpMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnViewShopKitchenMsg"), HandleBtnViewShopKitchenMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseShopMsg"), HandleBtnCloseShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCheckShopHistoryMsg"), HandleBtnCheckShopHistoryMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnStartShopHistoricInstanceMsg"), HandleBtnStartShopHistoricInstanceMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnShopCreateItemMsg"), HandleBtnShopCreateItemMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ShowShopManagerMsg"), HandleShowShopEmployeesMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowChooseEmployeeMsg"), HandleShowChooseEmployeeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), HandleSelectEmployeeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("DecideAssignEmployeeMsg"), HandleDecideAssignEmployee2ShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("DismissEmployeeMsg"), HandleDismissEmployeeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopShowNPCDetailMsg"), HandleShowEmployeeDetailMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("DoShopAdvertiseMsg"), HandleBtnDoShopAdvertiseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopTry2CreateItem"), HandleTry2CreateCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopGo2MarketMsg"), HandleGo2MarketMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopUpgradeStorageMsg"), HandleUpgradeStorageMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopBuyAllFullMsg"), HandleBuyAllFullMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("DiscardStorageMsg"), HandleDiscardStorageMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopSwitchMenuMsg"), HandleSwitchMenuMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnAdjustQueueCountMsg"), HandleAdjustQueueCountMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("queuePlusMsg"), HandleQueuePlusMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("queueMinusMsg"), HandleQueueMinusMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("adjustQueueCancelMsg"), HandleAdjustQueueCancelMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("adjustQueueConfirmMsg"), HandleAdjustQueueConfirmMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ShowHow2AddNewMsg"), HandleShowHow2AddNewMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ShowHow2GetEmployeeMsg"), HandleShowHow2GetEmployeeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowWhatIsTopMsg"), HandleShowWhatIsTopMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnMonthStaticsMsg"), HandleShowMonthStaticsMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnMonthDebtStaticsMsg"), HandleShowMonthDebtStaticsMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ShowWhatsBillMsg"), HandleShowWhatsBillMsg);
    }
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSelectShopMsg"), HandleBtnSelectShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnGotoShopMsg"), HandleGotoShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStarsHelpMsg"), HandleShowStarsHelpMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnViewShopKitchenMsg"), HandleBtnViewShopKitchenMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseShopMsg"), HandleBtnCloseShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCheckShopHistoryMsg"), HandleBtnCheckShopHistoryMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStartShopHistoricInstanceMsg"), HandleBtnStartShopHistoricInstanceMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShopCreateItemMsg"), HandleBtnShopCreateItemMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowShopManagerMsg"), HandleShowShopEmployeesMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowChooseEmployeeMsg"), HandleShowChooseEmployeeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), HandleSelectEmployeeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DecideAssignEmployeeMsg"), HandleDecideAssignEmployee2ShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DismissEmployeeMsg"), HandleDismissEmployeeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopShowNPCDetailMsg"), HandleShowEmployeeDetailMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DoShopAdvertiseMsg"), HandleBtnDoShopAdvertiseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopTry2CreateItem"), HandleTry2CreateCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopGo2MarketMsg"), HandleGo2MarketMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopUpgradeStorageMsg"), HandleUpgradeStorageMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopBuyAllFullMsg"), HandleBuyAllFullMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DiscardStorageMsg"), HandleDiscardStorageMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopSwitchMenuMsg"), HandleSwitchMenuMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnAdjustQueueCountMsg"), HandleAdjustQueueCountMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("queuePlusMsg"), HandleQueuePlusMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("queueMinusMsg"), HandleQueueMinusMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("adjustQueueCancelMsg"), HandleAdjustQueueCancelMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("adjustQueueConfirmMsg"), HandleAdjustQueueConfirmMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowHow2AddNewMsg"), HandleShowHow2AddNewMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowHow2GetEmployeeMsg"), HandleShowHow2GetEmployeeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowWhatIsTopMsg"), HandleShowWhatIsTopMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnMonthStaticsMsg"), HandleShowMonthStaticsMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnMonthDebtStaticsMsg"), HandleShowMonthDebtStaticsMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowWhatsBillMsg"), HandleShowWhatsBillMsg);
    }

    void HandleAdjustQueueCountMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CallWapperFunction("ShowAdjustQueue", true);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 213, 0);
    }

    void HandleShowWhatsBillMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        UIUtil.ShowNPCDialog(8018, 0, null);
    }

    void HandleShowHow2AddNewMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        UIUtil.ShowNPCDialog(8008, 0, null);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 223, 0);
    }

    void HandleShowHow2GetEmployeeMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        UIUtil.ShowNPCDialog(8011, 0, null);
    }

    void HandleShowWhatIsTopMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        UIUtil.ShowNPCDialog(8014, 0, null);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 222, 0);
    }

    void HandleShowMonthStaticsMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CommonStaticsFrame.instance.caption = "本月收入统计";
        CommonStaticsFrame.instance.datas.Clear();

        var staticsDatas = ShopBrowserFrame.Instance.SelectedShop.incomeStatics;
        staticsDatas.Sort(PBShopStatics.CompareDay);
        foreach (var pbStaticsData in staticsDatas)
        {
            if (pbStaticsData.parm1 == App.Game.World.Year && pbStaticsData.parm2 == App.Game.World.Month)
            {
                CommonStaticsGroup.ItemInfo itemInfo = new CommonStaticsGroup.ItemInfo();

                itemInfo.data = pbStaticsData.data;
                itemInfo.nameIdx = pbStaticsData.parm3;
                itemInfo.name = "D" + pbStaticsData.parm3;

                CommonStaticsFrame.instance.datas.Add(itemInfo);
            }

        }


        for (int i = 0; i < 15; ++i)
        {
            bool bExist = false;
            foreach (var itemInfo in CommonStaticsFrame.instance.datas)
            {
                if (itemInfo.nameIdx == i + 1)
                {
                    bExist = true;
                    break;
                }
            }
            if (!bExist)
            {
                CommonStaticsGroup.ItemInfo itemInfo = new CommonStaticsGroup.ItemInfo();
                itemInfo.data = 0;
                itemInfo.nameIdx = i + 1;
                itemInfo.name = "D" + itemInfo.nameIdx;
                CommonStaticsFrame.instance.datas.Insert(i, itemInfo);
            }
        }

        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 216, 0);
        App.Game.GUIFrameMgr.Active(GUIFrameID.CommonStaticsFrame);
    }

    void HandleShowMonthDebtStaticsMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        CommonStaticsFrame.instance.caption = "本月账单统计";
        CommonStaticsFrame.instance.datas.Clear();

        var staticsDatas = ShopBrowserFrame.Instance.SelectedShop.billStatics;
        staticsDatas.Sort(PBShopStatics.CompareDay);
        foreach (var pbStaticsData in staticsDatas)
        {
            if (pbStaticsData.parm1 == App.Game.World.Year && pbStaticsData.parm2 == App.Game.World.Month)
            {
                CommonStaticsGroup.ItemInfo itemInfo = new CommonStaticsGroup.ItemInfo();

                itemInfo.data = pbStaticsData.data;
                itemInfo.nameIdx = pbStaticsData.parm3;
                itemInfo.name = "D" + pbStaticsData.parm3;

                CommonStaticsFrame.instance.datas.Add(itemInfo);
            }

        }


        for (int i = 0; i < 15; ++i)
        {
            bool bExist = false;
            foreach (var itemInfo in CommonStaticsFrame.instance.datas)
            {
                if (itemInfo.nameIdx == i + 1)
                {
                    bExist = true;
                    break;
                }
            }
            if (!bExist)
            {
                CommonStaticsGroup.ItemInfo itemInfo = new CommonStaticsGroup.ItemInfo();
                itemInfo.data = 0;
                itemInfo.nameIdx = i + 1;
                itemInfo.name = "D" + itemInfo.nameIdx;
                CommonStaticsFrame.instance.datas.Insert(i, itemInfo);
            }
        }


        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 216, 0);
        App.Game.GUIFrameMgr.Active(GUIFrameID.CommonStaticsFrame);
    }

    void HandleQueuePlusMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        curQueueCount++;
        if (curQueueCount > 3)
        {
            curQueueCount = 3;
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreQueue"));
        }
        CallWapperFunction("AdjustQueue", curQueueCount);
    }

    void HandleQueueMinusMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        curQueueCount--;
        if (curQueueCount < 1)
        {
            curQueueCount = 1;
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_oneQueueAtLeast"));
        }
        CallWapperFunction("AdjustQueue", curQueueCount);

    }

    void HandleAdjustQueueCancelMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CallWapperFunction("ShowAdjustQueue", false);
    }

    void HandleAdjustQueueConfirmMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        SelectedShop.customerQueueCount = curQueueCount;
        CallWapperFunction("ShowAdjustQueue", false);
        CallWapperFunction("RefreshQueueCount");
    }
    
    void HandleShowShopEmployeesMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 212, 0);
        QuickParamMsg msgData = msg as QuickParamMsg;
        CallWapperFunction("ChangePage", msgData._int);
    }

    void HandleShowChooseEmployeeMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        selectedEmployeeId = -1;
        QuickParamMsg msgData = msg as QuickParamMsg;
        selectedEmployeeSlotIdx = msgData._int;
        CallWapperFunction("ShowChooseEmployee", msgData._int);
    }

    void HandleSelectEmployeeMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        QuickParamMsg msgData = msg as QuickParamMsg;
        selectedEmployeeId = msgData._int;
        CallWapperFunction("RefreshSelectedEmployeeForAssignment");
    }

    void HandleDecideAssignEmployee2ShopMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        if (selectedEmployeeId < 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseEmployeeFirst"));
            return;
        }
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        PeopleConfig emp = App.Game.GDHolder.GetPeopleConfig(Instance.selectedEmployeeId);
        if (emp == null && Instance.selectedEmployeeId == 0)
        {
            emp = userData.viewUser.myRole;
        }
        if (userData.AssignEmployee2Shop(emp.id, Instance.SelectedShop.id, selectedEmployeeSlotIdx))
        {
            UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_staffIn"), OnAssignEmployee2Shop);
        }
    }

    void HandleDiscardStorageMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        QuickParamMsg msgData = msg as QuickParamMsg;
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        userData.DiscardStorageItem(Instance.SelectedShop, msgData._int);
        CallWapperFunction("InitStorage");
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    void OnAssignEmployee2Shop()
    {
        CallWapperFunction("ShowChooseEmployee", 0);
        CallWapperFunction("RefreshEmployees");
        (App.Game.GameStateMgr.ActiveState as BuildState).RefreshShopView();
    }

    void HandleDismissEmployeeMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        QuickParamMsg msgData = msg as QuickParamMsg;
        selectedEmployeeSlotIdx = msgData._int;
        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_staffOut"), OnDismissEmployee);
    }

    void HandleShowEmployeeDetailMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        QuickParamMsg msgData = msg as QuickParamMsg;
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        CheckEmployeeFrame.instance.currentEmployee = userData.GetEmployee(msgData._int);
        App.Game.GUIFrameMgr.Active(GUIFrameID.CheckEmployeeFrame);
    }

    void OnDismissEmployee()
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int characterId = Instance.SelectedShop.employeeSlots[selectedEmployeeSlotIdx - 1].employee.characterId;
        userData.DismissEmployeeFromShop(characterId, Instance.SelectedShop.id, selectedEmployeeSlotIdx);
        (App.Game.GameStateMgr.ActiveState as BuildState).RefreshShopView();
        CallWapperFunction("RefreshEmployees");
    }

    public void RefreshEmployees()
    {
        CallWapperFunction("RefreshEmployees");
    }
    
    void HandleBtnShopCreateItemMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        App.Game.GUIFrameMgr.Active(GUIFrameID.ShopCreateItemFrame);
    }

    void HandleBtnSelectShopMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        QuickParamMsg msgData = msg as QuickParamMsg;
        int shopid = msgData._int;
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        SelectedShop = userData.viewUser.myCompany.allShops[shopid];
        currentSelectShopIdx = shopid;
        if (SelectedShop == null)
        {
            Logger.LogError("错误！无法找到店铺，编号" + SelectedShop);
        }
        CallWapperFunction("OnShopSelected", shopid);
    }

    void HandleShowStarsHelpMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CallWapperFunction("ShowStarsHelp");
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 215, 0);
    }

    void HandleGotoShopMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        if (DataSysShop.IsShopInDecorating(Instance.SelectedShop))
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cafeInDecoration"));
            return;
        }
        
        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;

        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        foreach (var shop in userData.viewUser.myCompany.allShops)
        {
            shop.bPlayerOperatingNow = false;
        }
        SelectedShop.bPlayerOperatingNow = true;

        if (state.currentShop != SelectedShop)
        {
            state.currentShop = SelectedShop;
            userData.viewUser.myCompany.currentShopIdx = currentSelectShopIdx;
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopBrowserFrame, false);
            App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
            MainUIFrame.Instance.ShowButtons(true);
            MainUIFrame.Instance.RefreshCurrentShop();
        }

        UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_runBySelfDone"), state.currentShop.name));
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 214, 0);
    }

    void HandleBtnStartShopHistoricInstanceMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (userData.CostStemina(1))
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopHistoryFrame, false);
            string instanceName = (msg as QuickParamMsg)._string;
            int shopId = Instance.SelectedShop.id;
            Logger.Log("开启历史关卡 " + shopId + " : " + instanceName);
            BattleState.currentBattleType = BattleState.BattleType.BattleType_Daily_ReEnter;
            BattleState.currentShop = Instance.SelectedShop;
            BattleState.dailyReEnterInstance_name = instanceName;
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopBrowserFrame, false);
            UIUtil.DarkScreenByScreenAnim();
            App.TimeClock.SetTimer(1f, SwithToBattleAfterTime); 
        }
    }

    void SwithToBattleAfterTime()
    {
        (App.Game.GameStateMgr.ActiveState as BuildState).SwitchToBattleState();
    }

    void HandleBtnViewShopKitchenMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        if (DataSysShop.IsShopInDecorating(Instance.SelectedShop))
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cafeInDecoration"));
            return;
        }

        if (SelectedShop != null)
        {
            if (SelectedShop.type == 40003)
            {
                App.Game.GUIFrameMgr.Active(GUIFrameID.ShopKitchenFrame40003);
                UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 211, 0);
            }
            else  if (SelectedShop.type == 40004)
            {
                App.Game.GUIFrameMgr.Active(GUIFrameID.ShopKitchenFrame40004);
            } else
            {  
                UIUtil.ShowToast("店铺类型" + SelectedShop.type + "的厨房UI未制作");
                return;
            }
        }
    }


    void HandleBtnCloseShopMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        SelectedShop = null;
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopBrowserFrame, false);
        if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.InstanceDetail))
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
        }
    }

    void HandleGo2MarketMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.InstanceDetail))
        {
            App.Game.GUIFrameMgr.StoreFrame();
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopBrowserFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.PhoneFrame);
    }

    void HandleUpgradeStorageMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        UpgradeObjFrame.instance.SetObjectInfo(GameConfig.storageObjectId, Instance.SelectedShop.storageLv);
        App.Game.GUIFrameMgr.Active(GUIFrameID.UpragdeObjFrame);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 231, 0);
    }

    void HandleBuyAllFullMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        int totalNeededCost = 0;
        int storageNow = Instance.SelectedShop.storageCapacity;
        foreach (var bag in Instance.SelectedShop.ingredients)
        {
            IngredientConfig ingredientCfg = App.Game.GDHolder.GetIngredientConfig(bag.type);
            if (App.Game.World.IsIngredientAvailable(ingredientCfg.id))
            {
                if (ingredientCfg.kind == 1
                    || ingredientCfg.kind == 2
                    || ingredientCfg.kind == 3)
                {
                    if (bag.count < storageNow)
                    {
                        int needCount = storageNow - bag.count;
                        ObjectLevelConfig foodLevelCfg = App.Game.GDHolder.GetObjectLevelConfig(bag.type, bag.level);
                        Market.goodsItem foodItemDataByQualityIncrease = App.Game.Market.GetIngredientItem(bag.type, bag.level);
                        int oneFoodPrice = foodItemDataByQualityIncrease.GetRealPrice();
                        int totalFoodPrice = needCount * oneFoodPrice;
                        totalNeededCost += totalFoodPrice;
                    }

                }
            }

        }
        if (totalNeededCost == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyStorage2Full_notNeeded"));
            return;
        }
        else if ((App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myCompany.cash < totalNeededCost)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_buyStorage2Full_notEnoughCoin"), totalNeededCost));
            return;
        }
        storageBuyAllTotalPrice = totalNeededCost;
        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_buyStorage2Full"), totalNeededCost), OnBuyAllFullConfim, OnBuyAllFullCancel);
    }

    void OnBuyAllFullConfim()
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The storage is filled only in the dataChanged callback, once the server has taken the money.
        userData.dataChanged += OnUseMoneyDone4BuyAllFull;
        userData.TryUseMoney(storageBuyAllTotalPrice);
    }

    void OnUseMoneyDone4BuyAllFull()
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int storageNow = Instance.SelectedShop.storageCapacity;
        foreach (var bag in Instance.SelectedShop.ingredients)
        {
            IngredientConfig ingredientCfg = App.Game.GDHolder.GetIngredientConfig(bag.type);
            if (App.Game.World.IsIngredientAvailable(ingredientCfg.id))
            {
                if (ingredientCfg.kind == 1
                    || ingredientCfg.kind == 2
                    || ingredientCfg.kind == 3)
                {
                    if (bag.count < storageNow)
                    {
                        int needCount = storageNow - bag.count;
                        userData.viewUser.RecordIngredientBought(bag.type, needCount);
                        bag.count = (byte)storageNow;
                    }

                }
            }

        }
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 232, 0);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_ingredientFull"));
        CallWapperFunction("InitStorage");
        QuickParamMsg msg = new QuickParamMsg("RefreshStorageMsg");
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }

    void OnBuyAllFullCancel()
    {
    }

    void HandleBtnCheckShopHistoryMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        App.Game.GUIFrameMgr.Active(GUIFrameID.ShopHistoryFrame);
    }

    void HandleSwitchMenuMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CallWapperFunction("SwitchMenu");
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 221, 0);
    }

    public void RefreshShopDetail()
    {
        CallWapperFunction("RefreshShopDetail");
    }

    public bool IsShopOperationDone()
    {
        if (Instance.SelectedShop.lastAdvDay == App.Game.World.Day
            && Instance.SelectedShop.lastAdvMonth == App.Game.World.Month
            && Instance.SelectedShop.lastAdvYear == App.Game.World.Year)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void HandleBtnDoShopAdvertiseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        if (IsShopOperationDone())
        {
            UIUtil.ShowToast("今天已经做过了哦");
            return;
        }
        int operationCfgId = (msg as QuickParamMsg)._int;
        var cfg = App.Game.GDHolder.GetShopOperationConfig(operationCfgId);
        selectedOperationCfg = cfg;
        UIUtil.ShowCommonDialog(GameConfig.highLightColorCode + cfg.Name + "[-]会" + cfg.desc + ", 花费钻石" + GameConfig.highLightColorCode + cfg.costValue + "[-], 确定执行么？", OnShopOperationConfirm, OnShopOperationCancel);
    }

    void OnShopOperationConfirm()
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!userData.CheckEnoughMana(selectedOperationCfg.costValue))
        {
            return;
        }
        userData.dataChanged += OnUseManaDone4Operation;
        userData.TryUseMana(selectedOperationCfg.costValue);
    }

    void OnUseManaDone4Operation()
    {
        Instance.SelectedShop.AddEffect(selectedOperationCfg, 1);
        CallWapperFunction("ShowAdvEffect", selectedOperationCfg.effectType);
        if (selectedOperationCfg.effectType == 1)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 241, 0);
        }
        else if (selectedOperationCfg.effectType == 2)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 242, 0);
        }
        else if (selectedOperationCfg.effectType == 3)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 243, 0);
        }
        else if (selectedOperationCfg.effectType == 4)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 244, 0);
        }

        Instance.SelectedShop.lastAdvDay = App.Game.World.Day;
        Instance.SelectedShop.lastAdvMonth = App.Game.World.Month;
        Instance.SelectedShop.lastAdvYear = App.Game.World.Year;

        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.InstanceDetail))
        {
            QuickParamMsg msg = new QuickParamMsg("RefreshUIMsg");
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
        }
    }

    void OnShopOperationCancel()
    {
    }

    void HandleTry2CreateCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        int dishId = (msg as QuickParamMsg)._int;
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(dishId);
        List<int> costList = new List<int>();
        bool needFail = false;
        int failIngredId = 0;
        foreach (var oriIngred in cfg.steps)
        {
            if (oriIngred.ingredientID > 0)
            {
                if (App.Game.GDHolder.GetIngredientConfig(oriIngred.ingredientID).kind == 4)
                {
                    DishConfig dish = App.Game.GDHolder.GetSemiDishConfig(oriIngred.ingredientID);
                    for (int j = 0; j < dish.steps.Count; j++)
                    {
                        DishConfig.ProductionStep step = dish.steps[j];
                        if (step.ingredientID > 0)
                        {
                            costList.Add(step.ingredientID);
                            if (IsIngredientUsedUp(step.ingredientID))
                            {
                                needFail = true;
                                failIngredId = step.ingredientID;
                            }
                        }

                    }
                }
                else
                {
                    costList.Add(oriIngred.ingredientID);
                    if (IsIngredientUsedUp(oriIngred.ingredientID))
                    {
                        needFail = true;
                        failIngredId = oriIngred.ingredientID;
                    }

                }

            }
        }
        if (needFail)
        {
            IngredientConfig cfg2 = App.Game.GDHolder.GetIngredientConfig(failIngredId);
            UIUtil.ShowToast("缺少原料 " + cfg2.Name);
            return;
        }
        foreach (int item2CostId in costList)
        {
            CostIngredient(item2CostId);
        }
        int bagItemId = App.Game.GDHolder.GetBagItemIdByParam(dishId);
        ((DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User)).viewUser.AddItemInBag(bagItemId, 1);
        UIUtil.ShowToast("做好了1个 " + cfg.Name);
    }

    bool IsIngredientUsedUp(int ingredientID)
    {
        if (ingredientID == 32038)
            return false;
        bool isUsedUp = false;
        for (int i = 0; i < Instance.SelectedShop.ingredients.Count; i++)
        {
            PBViewShopIngedient ingredient = Instance.SelectedShop.ingredients[i];
            if (ingredient.type == ingredientID)
            {
                if (ingredient.count > 0)
                {
                    break;
                }
                else
                {
                    ingredient.count = 0;
                    isUsedUp = true;
                    break;
                }
            }
        }
        return isUsedUp;
    }

    void CostIngredient(int ingredientID)
    {
        if (ingredientID == 32038)
            return;
        for (int i = 0; i < Instance.SelectedShop.ingredients.Count; i++)
        {
            PBViewShopIngedient ingredient = Instance.SelectedShop.ingredients[i];
            if (ingredient.type == ingredientID)
            {
                ingredient.count -= 1;
                break;
            }
        }
    }

    public void RefreshStoragePage()
    {
        CallWapperFunction("InitStorage");
    }

    public void CheckNewDish()
    {
        int newDishCount = 0;
        foreach (PBViewDish dish in Instance.SelectedShop.dishesOnMenu)
        {
            if (dish.bNew)
            {
                newDishCount++;
            }
        }
        CallWapperFunction("ShowNewDishIndicator", newDishCount);
    }

    public PBViewShop SelectedShop
    {
        get { return currentSelectedShop; }
        set { currentSelectedShop = value; }
    }

    public override void OnActivated()
    {
        base.OnActivated();
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            CallWapperFunction("PendingDoNextNBStep");
        }
    }
}

#endif
