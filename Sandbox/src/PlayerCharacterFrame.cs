/*
 * Runs the player character screen by reacting to GUI messages. RegisterHandlers binds each
 * message-name hash to a handler, and UnRegisterHandlers removes the same pairs. Most handlers
 * pass an integer payload to the frame's UI script through CallWapperFunction and write a user log
 * entry stamped with the world date. The bag handlers share selectedBagItemId: a bag click stores
 * the id, and a later use message reads it, consumes the item and resets the id to 0. Closing the
 * frame may save user data, and exiting clears the data systems and goes through loading to
 * character selection.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayerCharacterFrame : GUIFrame
{
    /// <summary>
    /// Set only by the first frame built; any later instance leaves it unchanged.
    /// </summary>
    public static PlayerCharacterFrame Instance;

    /// <summary>
    /// Written by HandleClickBagItemMsg and read by HandleUseItemMsg. It is reset to 0 after an
    /// item is consumed, so a use message sent before any new click looks up item 0.
    /// </summary>
    private int selectedBagItemId;
    /// <summary>
    /// Holds the last value received with ShowBodyOptionsMsg.
    /// </summary>
    private int bodyPartType2Change;

    /// <summary>
    /// Sets the frame as non-modal, with no show animation and no fade before activation. It asks
    /// for the resource bar and hides the help button.
    /// </summary>
    public PlayerCharacterFrame(int id) : base(id)
    {
        if(Instance == null) {
            Instance = this;
        }

        this.isModal = false;
        this.haveShowAnimation = false;
        this.bFadeBeforeActive = false;
        this.needResBarType = ENeedResBarType.eNeed;
        this.needHelpBtn = false;
    }

    public override void Active()
    {
        base.Active();
        // A log entry is written on every activation, stamped with the current world year, month
        // and day.
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 4);
    }

    public override void DeActive()
    {
        base.DeActive();
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        // Each message name is hashed here. UnRegisterHandlers must hash the same string and pass
        // the same method, so a new message needs a line in both methods.
        mgr.RegisterHandler(SysUtil.StringToHash("ClosePlayerCharacterMsg"), HandleCloseMessage);
        mgr.RegisterHandler(SysUtil.StringToHash("ExitGameMsg"), HandleExitGameMessage);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowParameteMeaningsMsg"), HandleParameterMessage);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), HandleClickSkillMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickSkillTypeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickBagItemTypeMsg"), HandleClickBagItemTypeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("PlayerShowMoreSkillHintMsg"), HandleMoreSkillMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickBagItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("UseItemMsg"), HandleUseItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), HandleSelectEmployeeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("RefreshEmployeesMsg"), HandleRefreshEmployeesMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MakeupModeMsg"), HandleMakeupModeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowBodyOptionsMsg"), HandleShowBodyOptionsMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SelectBodyPartMsg"), HandleSelectBodyPartMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowHow2AddNewMsg"), HandleShowHow2AddNewMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowHow2GetMoreCookScoreMsg"), HandleShowHow2GetMoreCookScoreMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("CloudSaveMsg"), HandleCloudSaveMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ShopSelectedMsg"), HandleShopSelectedMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        // Mirrors RegisterHandlers entry for entry, so that no handler stays bound after the frame
        // releases the manager.
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClosePlayerCharacterMsg"), HandleCloseMessage);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ExitGameMsg"), HandleExitGameMessage);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowParameteMeaningsMsg"), HandleParameterMessage);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), HandleClickSkillMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickSkillTypeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickBagItemTypeMsg"), HandleClickBagItemTypeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("PlayerShowMoreSkillHintMsg"), HandleMoreSkillMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleClickBagItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("UseItemMsg"), HandleUseItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), HandleSelectEmployeeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("RefreshEmployeesMsg"), HandleRefreshEmployeesMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MakeupModeMsg"), HandleMakeupModeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowBodyOptionsMsg"), HandleShowBodyOptionsMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SelectBodyPartMsg"), HandleSelectBodyPartMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowHow2AddNewMsg"), HandleShowHow2AddNewMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowHow2GetMoreCookScoreMsg"), HandleShowHow2GetMoreCookScoreMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("CloudSaveMsg"), HandleCloudSaveMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopSelectedMsg"), HandleShopSelectedMsg);
    }

    private void HandleCloseMessage(GUIMsg msg)
    {
        // Every handler in this frame begins with this guard, so a message that arrives while the
        // frame is inactive does nothing.
        if (!this.IsActive ) {
            return;
        }
        // This frame is deactivated before the main UI frame is activated.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.PlayerCharacterFrame);
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);

        // && binds tighter than ||, so the test reads (Year 1 and Month above 1) or Year above 1.
        // With the newbie guide on, Year 1 Month 1 skips the save, while Year 1 Month 2 or Year 2
        // Month 1 saves. With the guide off, the data is always saved.
        bool bNeedSave = false;
        if (!App.Game.NewbieGuideMgr.bEnable)
        {
            bNeedSave = true;
        }
        else if (App.Game.World.Year == 1 && App.Game.World.Month > 1 || App.Game.World.Year > 1)
        {
            bNeedSave = true;
        }

        if (bNeedSave)
        {
            //保存个人信息
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }

    private void HandleShowHow2AddNewMsg(GUIMsg msg)
    {
        if (!this.IsActive ) {
            return;
        }
        // Opens an NPC dialog by its numeric id with no extra options, then logs the request.
        UIUtil.ShowNPCDialog(8009, 0, null);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 421);
    }

    private void HandleShowHow2GetMoreCookScoreMsg(GUIMsg msg)
    {
        if (!this.IsActive ) {
            return;
        }
        // Uses the same flow as HandleShowHow2AddNewMsg with a different dialog id; the log code
        // is the same as in that handler.
        UIUtil.ShowNPCDialog(8020, 0, null);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 421);
    }

    private void HandleParameterMessage(GUIMsg msg)
    {
        if (!this.IsActive ) {
            return;
        }
        UIUtil.ShowNPCDialog(8010, 0, null);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 415);
    }

    private void HandleMakeupModeMsg(GUIMsg msg)
    {
             if(!this.IsActive) {
            return;
        }
        // CallWapperFunction calls the named function in the frame's UI script, passing an
        // optional argument, here none.
        CallWapperFunction("EnableMakeupMode", null);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 411);
    }

    private void HandleShowBodyOptionsMsg(GUIMsg msg)
    {
             if(!this.IsActive) {
            return;
        }
        // The integer payload selects which body part's options the script shows.
        int val = (msg as QuickParamMsg)._int;
        // Stored before the script is called, so the field holds the part type even if the script
        // call does not return normally.
        bodyPartType2Change = val;
        CallWapperFunction("ShowBodyPart", val);
    }
    private void HandleSelectBodyPartMsg(GUIMsg msg)
    {
        if(!this.IsActive) {
            return;
        }
        // The payload is passed unchanged as the chosen option for the part that is showing.
        int val = (msg as QuickParamMsg)._int;
        CallWapperFunction("SelectBodyPart", val);
    }

    private void HandleClickSkillMsg(GUIMsg msg)
    {
             if(!this.IsActive) {
            return;
        }
        QuickParamMsg param2 = msg as QuickParamMsg;
        // The skill id from the message is forwarded for the script to display.
        CallWapperFunction("ShowSkillInfo", param2._int);
    }

    private void HandleClickSkillTypeMsg(GUIMsg msg)
    {
        if(!this.IsActive) {
            return;
        }
        QuickParamMsg param2 = msg as QuickParamMsg;
        // The skill type from the payload is forwarded to the script.
        CallWapperFunction("OnSelectedSkillType", param2._int);
    }

    private void HandleClickBagItemTypeMsg(GUIMsg msg)
    {
             if(!this.IsActive) {
            return;
        }
        QuickParamMsg param2 = msg as QuickParamMsg;
        // The bag category from the payload is forwarded so the script can filter the bag.
        CallWapperFunction("OnSelectedBagItemType", param2._int);
    }

    private void HandleMoreSkillMsg(GUIMsg msg)
    {
        if(!this.IsActive) {
            return;
        }
        CallWapperFunction("ShowMoreSkill", null);
    }

    private void HandleClickBagItemMsg(GUIMsg msg)
    {
             if(!this.IsActive) {
            return;
        }
        QuickParamMsg param2 = msg as QuickParamMsg;
        // Saved first, because HandleUseItemMsg takes the item id from this field, not from its
        // own message.
        this.selectedBagItemId = param2._int;
        // The script marks the selection before it shows the item's details.
        this.CallWapperFunction("OnBagItemSelected", param2._int);
        CallWapperFunction("ShowBagItemInfo", param2._int);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 431);
    }

    private void HandleUseItemMsg(GUIMsg msg)
    {
             if(!this.IsActive) {
            return;
        }

        // A missing config ends the handler before any log entry or data access.
        BagItemConfig itemConfig = App.Game.GDHolder.GetBagItemConfig(this.selectedBagItemId);
        if(itemConfig == null)
            return;
        // The use attempt is logged as soon as the config is found, even if the item then cannot
        // be used.
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 432);
        DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Only three category values have behaviour. Any other category ends the handler after the
        // log entry, and the item is kept.
        if (itemConfig.category == 102)
        {
            
            //学习新菜谱
            if (dataSysUser.IsDishLearned(itemConfig.effectParam1))
            {
                // A dish that is already learned leaves the item in the bag and only shows a
                // toast.
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyLearned"));
                return;
            }
            else
            {
                // The dish config provides the category whose score is checked below.
                DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(itemConfig.effectParam1);
                int totalCookScore = dataSysUser.GetTotalCookScore();
                int categoryScore = dataSysUser.GetCategoryCookScore(dishConfig.category);

                // effectParam2 is the required total cook score and effectParam3 the required
                // category score. With effectParam2 = 50 and a total of 40, the total-score
                // message is shown even if the category score is also short. With a total of 60,
                // effectParam3 = 20 and a category score of 10, the category message is shown.
                if (totalCookScore < itemConfig.effectParam2 || categoryScore < itemConfig.effectParam3)
                {
                    //显示不能学习的原因
                    string reason = "";
                    if (totalCookScore < itemConfig.effectParam2)
                    {
                        // The text carries the dish name and the required and current totals. The
                        // highlight color code opens a colored span, and "[-]" closes it.
                        reason = "学习" + dishConfig.Name + "需要" + GameConfig.highLightColorCode + "厨艺总分：" + itemConfig.effectParam2 +", 目前只有"+ totalCookScore + "分" +"[-], 先学习其他菜谱，或者提高已经掌握菜品的造诣吧";
                    }
                    else
                    {
                        // Names the dishes the item lists as requirements, so the message can
                        // point the player to them.
                        string requirementDishNames = dataSysUser.GetDishBookRequirementDishNames(itemConfig);
                        reason = "学习" + GameConfig.highLightColorCode + dishConfig.Name + "[-]需要" + GameConfig.highLightColorCode + UIUtil.GetDishCategoryName(dishConfig.category) + "评分：" + itemConfig.effectParam3 + ", 目前只有" + categoryScore + "分" + "[-], 先学习" + GameConfig.highLightColorCode + requirementDishNames + "[-]吧";                        
                    }
                    UIUtil.ShowNPCDialog(reason);
                    return;
                }

                // The dish is learned on the user view, then the data system is told of it, and
                // only after that is a single copy removed from the bag.
                dataSysUser.viewUser.LearnDish(itemConfig.effectParam1);
                dataSysUser.OnDishLearned(itemConfig.effectParam1);
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_studayDone"));
                dataSysUser.RemoveItemInBag(selectedBagItemId, 1);
                // Clearing the selection keeps a second use message from acting on an item that
                // may no longer be there.
                selectedBagItemId = 0;
                // The bag is marked for reset, rebuilt, and then its info panel is hidden, in that
                // order.
                CallWapperFunction("NeedResetBagItems", null);
                CallWapperFunction("InitBag", null);
                CallWapperFunction("HideBagItemInfo", null);                
            }
        }
        else if (itemConfig.category == 104)
        {
            {
                // Filled by ChangeAttribute through its out parameter.
                bool bRequirementNotMeet = false;
                // Gives four outcomes. Success with the flag false shows the happened dialog.
                // Success with the flag true shows the first not-needed dialog. Failure with the
                // flag true shows the second not-needed dialog. Failure with the flag false shows
                // the can't-use toast. The item is consumed only on success.
                if(dataSysUser.viewUser.ChangeAttribute(itemConfig.effectParam1, itemConfig.effectParam2, out bRequirementNotMeet))
                {
                    dataSysUser.RemoveItemInBag(selectedBagItemId, 1);
                    selectedBagItemId = 0;
                    CallWapperFunction("NeedResetBagItems", null);
                    CallWapperFunction("InitBag", null);
                    CallWapperFunction("HideBagItemInfo", null);

                    if (!bRequirementNotMeet){
                        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_somethingHappened"), dataSysUser.viewUser.myRole.id);
                    }
                    else
                    {
                        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_notNeededAnyMore1"), dataSysUser.viewUser.myRole.id);
                    }

                    // A Level change forces the user instance to be regenerated and saves at once,
                    // without waiting for the frame to close.
                    if (itemConfig.effectParam1 == (int)DataSysUser.EUserAttribute.Level)
                    {
                        //立即保存
                        dataSysUser.viewUser.bForceRegenerateInstance = true;
                        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
                    }
                }
                else
                {
                    if (bRequirementNotMeet)
                    {
                        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_notNeededAnyMore2"), dataSysUser.viewUser.myRole.id);
                    }
                    else
                    {
                        // The item stays in the bag and the selection is kept.
                        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantUseForNow"));
                    }
                }
            }
        }
        else if(itemConfig.category == 106)
        {
            //作为天赋技能
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantUseForNow"));
        }
    }

    private void HandleExitGameMessage(GUIMsg msg)
    {
        if(!this.IsActive) {
            return;
        }
        // The exit path clears every data system held by the data manager before it tears down the
        // build state.
        Logger.Log("退出游戏");
        DataSysFact.Clear(App.Game.DataMgr);
        (App.Game.GameStateMgr.ActiveState as BuildState).Release();
        // The frame is closed before the state change.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.PlayerCharacterFrame);   
        // Character select is queued as the waiting state first, and the switch to Loading is then
        // told to target it.
        App.Game.GameStateMgr.PushWaitingState(GameStateID.CharSelect, new LoginStateParam());
        App.Game.GameStateMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("loading", GameStateID.CharSelect, true));
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 414);
    }

    private void HandleCloudSaveMsg(GUIMsg msg)
    {
        if (!this.IsActive)
        {
            return;
        }

        // Channel 1 only gets the toast. The handler returns before the save and before the log
        // entry.
        if (ThirdPartyLoginMgr.GetInstance().currentChannel == 1)
        {
            //不支持阿里游戏区
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_CloudSaveNotAvailableForQuest"));
            return;
        }

        // In offline mode no cloud save happens, but the request is still logged.
        if (!App.Game.bOfflineMode)
        {
            SaveLoadMgr.SaveOnCloud(App.Game.currentSaveSlotId);
        }
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 416);
    }

    /// <summary>
    /// Saves the current slot to the cloud directly, without the channel check or the offline check
    /// that HandleCloudSaveMsg applies.
    /// </summary>
    private void DoCloudSave()
    {
        SaveLoadMgr.SaveOnCloud(App.Game.currentSaveSlotId);
    }

    private void HandleShopSelectedMsg(GUIMsg msg)
    {
        if (!this.IsActive)
        {
            return;
        }

        // The payload is a block value that the user data maps to a shop.
        int param = (msg as QuickParamMsg)._int;
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;         
        // The shop is set on the shop frame's singleton before that frame is activated, so it is
        // in place when the frame opens.
        CheckShopFrame.Instance.SelectedShop = dataUser.GetShopByBlock(param);
        App.Game.GUIFrameMgr.Active(GUIFrameID.CheckShopFrame);
    }

    private void HandleSelectEmployeeMsg(GUIMsg msg)
    {
        if(!this.IsActive) {
            return;
        }

        QuickParamMsg param = msg as QuickParamMsg;
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // As with shops, the employee is set on the employee frame before it is activated; the
        // payload is passed to GetEmployee.
        CheckEmployeeFrame.instance.currentEmployee = dataUser.GetEmployee(param._int);
        App.Game.GUIFrameMgr.Active(GUIFrameID.CheckEmployeeFrame);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 451);
    }

    private void HandleRefreshEmployeesMsg(GUIMsg msg)
    {
        if(!this.IsActive) {
            return;
        }
        // Asks the script to redraw the employee list.
        CallWapperFunction("RefreshEmployees", null);
    }

    /// <summary>
    /// Can be called from outside the message system, and does nothing while the frame is inactive.
    /// </summary>
    public void RefreshCompany()
    {
        if(!this.IsActive) {
            return;
        }
        CallWapperFunction("InitCompany", null);
    }

    public override void OnActivated()
    {
        base.OnActivated();

        // Only while the newbie guide is running in world Year 1 Month 1 does opening this frame
        // tell the script to move on to its pending guide step.
        if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.World.Year == 1 && App.Game.World.Month == 1)
        {
            CallWapperFunction("PendingDoNextNBStep", null);

            return;
        }
    }
}
