/*
 * Runs the employee detail panel's logic. The GUI message manager delivers button messages to the
 * handlers registered in RegisterHandlers, and each handler returns unless the frame is active.
 * Most actions open a confirm dialog, and its callback does the work. Costs go through
 * DataSysUser: the callback checks the balance, subscribes to dataChanged, then calls TryUseMana
 * or TryUseMoney. The actual change (rename, skill upgrade, command 1 mood gain) happens in the
 * dataChanged handler. The viewed employee lives in currentEmployee, which CheckEmployeeWrapper
 * reads through the static instance, and screen updates are requested by naming wrapper methods in
 * CallWapperFunction.
 */
using System;
using UnityEngine;

public class CheckEmployeeFrame : GUIFrame
{
    /// <summary>
    /// Set only by the first constructed frame; later constructions leave it pointing at that one,
    /// and both the wrapper and several handlers here read state through it.
    /// </summary>
    public static CheckEmployeeFrame instance = null;

    public CheckEmployeeFrame(int id) : base(id)
    {
        if (instance == null)
        {
            instance = this;
        }
        this.needBlurScene = false;
        haveShowAnimation = false;
    }

    /// <summary>
    /// Must be assigned before Active, which reads its name; characterId 0 stands for the player's
    /// own role, as the fire, suspend and detail code treat it.
    /// </summary>
    public PBViewEmployee currentEmployee;
    public int currentSkillId = 0;
    /// <summary>
    /// Position of the clicked skill within the employee's skill list, passed to UpgradeSkill; it
    /// arrives in the float slot of the click message.
    /// </summary>
    private int currentSkillIdxOfPeople = 0;
    /// <summary>
    /// Command number 1 to 4 picked from the command list; DoCmd branches on it.
    /// </summary>
    private int currentCmd = 0;
    /// <summary>
    /// Pending rename text, written by the wrapper's OnInputComplete and compared with eName on
    /// confirm.
    /// </summary>
    public string newName;

    public override void Active()
    {
        base.Active();
        // Seeding the pending name means confirming without editing reaches the no-change toast.
        newName = currentEmployee.eName;
    }

    /// <summary>
    /// After closing, refreshes the employee lists that may show this employee: the shop browser if
    /// it is open, and the main UI only when its tab index 1 is showing. Last, it refreshes the
    /// shop view of the active game state, which is expected to be a BuildState.
    /// </summary>
    public override void DeActive()
    {
        base.DeActive();
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
        {
            ShopBrowserFrame.Instance.RefreshEmployees();
        }
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) && MainUIFrame.Instance.CurrentTabIdx == 1)
        {
            MainUIFrame.Instance.RefreshEmployees();
        }

        (App.Game.GameStateMgr.ActiveState as BuildState).RefreshShopView();
    }

    /// <summary>
    /// Each message name is hashed with SysUtil.StringToHash; UnRegisterHandlers removes the same
    /// name and handler pairs, so the two lists have to be edited together.
    /// </summary>
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseEmployeeMsg"), HandleCloseMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), HandleClickSkillMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("FireEmployeeMsg"), HandleFireEmployeeMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("SuspendEmployeeMsg"), HandleSuspendEmployeeMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("CmdMsg"), HandleShowCmdMsg);

        // This message carries the chosen command number and goes to HandleDoCmdMsg, not to an
        // employee selection.
        mgr.RegisterHandler(SysUtil.StringToHash("ClickEmployeeMsg"), HandleDoCmdMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnChangeEmployeeNameMsg"), HandleBtnChangeNameMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnConfirmEmployeeNameMsg"), HandleBtnConfirmNameMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCancelEmployeeNameMsg"), BtnCancelNameMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseEmployeeMsg"), HandleCloseMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), HandleClickSkillMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("FireEmployeeMsg"), HandleFireEmployeeMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("SuspendEmployeeMsg"), HandleSuspendEmployeeMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("CmdMsg"), HandleShowCmdMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickEmployeeMsg"), HandleDoCmdMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnChangeEmployeeNameMsg"), HandleBtnChangeNameMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnConfirmEmployeeNameMsg"), HandleBtnConfirmNameMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCancelEmployeeNameMsg"), BtnCancelNameMsg);
    }

    private void HandleBtnChangeNameMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        CallWapperFunction("ShowModifyName");
    }

    /// <summary>
    /// Cancel calls the same toggle as the change button, so it closes the rename group while it is
    /// open.
    /// </summary>
    private void BtnCancelNameMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        CallWapperFunction("ShowModifyName");
    }

    private void HandleBtnConfirmNameMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }

        // Equal names stop here with a toast before any cost is shown.
        if (newName == currentEmployee.eName)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_changeNameNoChange"));
            return;
        }
        string str = App.StringResCtrl.GetMutiText("sys_hint_costOfChangeName");
        // The price depends on whether in-app purchases are enabled; OnConfirmModifyName
        // recomputes it the same way, so both lines must change together.
        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForModifyNameIAP : GameConfig.manaCostForModifyName;
        str = string.Format(str, manaCost);
        UIUtil.ShowCommonDialog(str, OnConfirmModifyName);
    }

    private void OnConfirmModifyName()
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForModifyNameIAP : GameConfig.manaCostForModifyName;

        // With too little mana the method returns without subscribing or spending.
        if (!dataUser.CheckEnoughMana(manaCost))
        {
            return;
        }

        // The rename is applied only after the data system reports a change.
        dataUser.dataChanged += OnUseManaDone4ModifyName;

        dataUser.TryUseMana(manaCost);
    }

    private void OnUseManaDone4ModifyName()
    {
        // Runs from dataChanged after the mana is spent. Toggling ShowModifyName closes the rename
        // group opened earlier, then the name label is redrawn and user data saved.
        currentEmployee.eName = this.newName;
        CallWapperFunction("ShowModifyName");
        CallWapperFunction("UpdateName");
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("banner_modified"));
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    private void HandleClickSkillMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        QuickParamMsg qp = msg as QuickParamMsg;
        // _int carries the skill config id and _float the index of that skill on the employee.
        this.currentSkillId = (int)qp._int;
        this.currentSkillIdxOfPeople = (int)qp._float;

        SkillConfig currentSkillConfig = App.Game.GDHolder.GetSkillConfig(instance.currentSkillId);
        // A next level exists only if a config of the same skill type at level + 1 is found;
        // otherwise a cannot-upgrade toast is shown.
        int nextLevel = currentSkillConfig.level + 1;
        SkillConfig nextSkillConfig = App.Game.GDHolder.GetSkillConfig(currentSkillConfig.type, nextLevel);
        if (nextSkillConfig != null)
        {
            // The upgrade price is the current level times 100; for example, a level 2 skill costs
            // 200 to reach level 3. OnConfirmUpgradeSkill recomputes this from currentSkillId and
            // charges it as mana.
            int cost = currentSkillConfig.level * 100;
            string msgText = App.StringResCtrl.GetMutiText("sys_hint_buyUpgrade");
            msgText = string.Format(msgText, currentSkillConfig.Name, nextLevel, UIUtil.GetManageSkillEffect(nextSkillConfig));

            UIUtil.ShowCostDialog(msgText
                                          , App.StringResCtrl.GetMutiText("upgrade")
                                          , 0
                                          , cost
                                          , App.StringResCtrl.GetMutiText("confirm")
                                          , App.StringResCtrl.GetMutiText("cancel")
                                          , OnConfirmUpgradeSkill
                                         );
        }
        else
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_skillCantUpgrade"));
        }
    }

    private void OnConfirmUpgradeSkill()
    {
        int cost = App.Game.GDHolder.GetSkillConfig(instance.currentSkillId).level * 100;
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if (!dataUser.CheckEnoughMana(cost))
        {
            return;
        }

        dataUser.dataChanged += OnUseManaDone4UpgradeSkill;

        dataUser.TryUseMana(cost);
    }

    /// <summary>
    /// Counts one daily training task, upgrades the skill at the stored index to one above the
    /// config level of currentSkillId, then has the wrapper refresh the skill items in place.
    /// </summary>
    private void OnUseManaDone4UpgradeSkill()
    {
        // 由于这里屏幕上无需直接刷新金币，这里直接取数据
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        dataUser.UpdateDailyTaskStatus(GameConfig.DailyTaskType.employeeTranined, 1);

        int nextLevel = App.Game.GDHolder.GetSkillConfig(instance.currentSkillId).level + 1;
        currentEmployee.UpgradeSkill(currentSkillIdxOfPeople, nextLevel);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_upgrageDone"));

        CallWapperFunction("RefreshSkills");
    }

    private void HandleCloseMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CheckEmployeeFrame);
    }

    private void HandleFireEmployeeMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        // The player's own role has characterId 0 and cannot be fired.
        int peopleId = instance.currentEmployee.characterId;


        if (peopleId == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantFireSelf"));
            return;
        }

        PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(peopleId);

        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_fire"), people.Name), OnConfirmFire);
    }

    private void HandleSuspendEmployeeMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }

        // The player's own role cannot be suspended.
        if (instance.currentEmployee.characterId == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantSuspendSelf"));
            return;
        }

        int peopleId = instance.currentEmployee.characterId;
        PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(peopleId);
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (peopleId == 0)
        {
            people = dataUser.viewUser.myRole;
        }

        // Stops with a logged error if no config is found for the character.
        if (people == null)
        {
            Logger.LogError("无法找到指定的角色信息");
            return;
        }

        // The same button toggles: a suspended employee is offered recovery, and an active one is
        // offered suspension.
        if (currentEmployee.bSuspend)
        {
            UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_recoverJobHint"), people.Name), OnConfirmRecoverJob);
        }
        else
        {
            UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_suspendJobHint"), people.Name), OnConfirmSuspendJob);
        }
    }
    /// <summary>
    /// Both confirm callbacks change the employee through DataSysUser, then have the wrapper redraw
    /// the detail view so the banner and suspend-button label update.
    /// </summary>
    private void OnConfirmSuspendJob()
    {
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).SuspendEmployee(currentEmployee);
        this.CallWapperFunction("RefreshEmployeeDetail");
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_suspendJobDone"));
    }
    private void OnConfirmRecoverJob()
    {
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).RecoverEmployee(currentEmployee);
        this.CallWapperFunction("RefreshEmployeeDetail");
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_recoverJobDone"));
    }

    private void OnConfirmFire()
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        // Id, temp flag and name are read before FireSomeOne runs, so they reflect the state
        // before firing.
        int peopleId = instance.currentEmployee.characterId;
        PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(peopleId);
        bool isTemp = currentEmployee.temp;
        string employeeName = people.Name;
        // Only a successful fire closes the frame; temporary staff get a toast with their name,
        // and others get an NPC dialog.
        if (dataUser.FireSomeOne(instance.currentEmployee.characterId))
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.CheckEmployeeFrame);
            if (isTemp)
            {
                UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_fireDone"), employeeName));
            }
            else
            {
                UIUtil.ShowNPCDialog(9301, instance.currentEmployee.characterId, null);
            }

            MainUIFrame.Instance.RefreshEmployees();
        }
    }

    private void HandleShowCmdMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        // Employees who cannot work right now get a toast instead of the command list.
        if (!currentEmployee.CanWork())
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_vocationNotNow"));
            return;
        }
        CallWapperFunction("ShowCmdFilter");
    }

    private void HandleDoCmdMsg(GUIMsg msg)
    {
        if (!IsActive) { return; }
        // Toggling here closes the command list that was open for the click.
        CallWapperFunction("ShowCmdFilter");
        QuickParamMsg qp = msg as QuickParamMsg;
        this.currentCmd = (int)qp._int;

        // The description key is built from the command number; for example, command 3 reads
        // ui_ve_cmdDesc_3. DoCmd runs only if the dialog is confirmed.
        string info = App.StringResCtrl.GetMutiText("ui_ve_cmdDesc_" + currentCmd);
        UIUtil.ShowCommonDialog(info, DoCmd);
    }

    private void DoCmd()
    {
        // Commands are refused for the player's own role, reusing the cannot-fire-self text.
        if (currentEmployee.characterId == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantFireSelf"));
            return;
        }

        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        // Command 1 costs 100 money; the mood gain and result dialog wait for dataChanged in
        // OnUseCoinDone4Cmd1.
        if (currentCmd == 1)
        {
            if (!dataUser.CheckEnoughMoney(100))
            {
                return;
            }

            dataUser.dataChanged += OnUseCoinDone4Cmd1;

            dataUser.TryUseMoney(100);
        }
        else if (currentCmd == 2)
        {
            // Command 2 raises salary by 100 and max mood by 5, then applies a mood change of
            // 999999.
            currentEmployee.ChangeSalary(100);
            currentEmployee.IncreaseMaxMood(5);
            currentEmployee.ChangeMood(999999);
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("ui_ve_cmd_resultDlg_2"), currentEmployee.characterId, CmdDone2);
        }
        else if (currentCmd == 3)
        {
            // Command 3 adds 20 mood only if StartVocation with the travel status succeeds.
            if (currentEmployee.StartVocation(GameConfig.StatusTravel))
            {
                currentEmployee.ChangeMood(20);
                UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("ui_ve_cmd_resultDlg_3"), currentEmployee.characterId, CmdDone3);
            }
        }
        else if (currentCmd == 4)
        {
            // Command 4 works once per day per employee, guarded by bDoneCmd4Today.
            if (currentEmployee.bDoneCmd4Today)
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cantDoMoreToday"));
                return;
            }
            int resultType = 2;
            int moodAddend = 0;
            // The first roll uses the player's charm; on success, mood rises by 3 to 7, because
            // Unity's integer Random.Range excludes its upper bound. Otherwise a second roll with
            // 20 gives a loss of 3 to 7, and if both fail the outcome is neutral. resultType picks
            // the dialog key, e.g. 3 reads ui_ve_cmd_resultDlg_4_3.
            if (Sandbox.World.Dice(dataUser.viewUser.myRole.charm))
            {
                resultType = 1;
                moodAddend = UnityEngine.Random.Range(3, 8);
                UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("ui_ve_cmd_resultDlg_4_" + resultType), currentEmployee.characterId, CmdDone41);
            }
            else if (Sandbox.World.Dice(20))
            {
                resultType = 3;
                moodAddend = -1 * UnityEngine.Random.Range(3, 8);
                UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("ui_ve_cmd_resultDlg_4_" + resultType), currentEmployee.characterId, CmdDone43);
            }
            else
            {
                resultType = 2;
                moodAddend = 0;
                UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("ui_ve_cmd_resultDlg_4_" + resultType), currentEmployee.characterId, CmdDone42);
            }

            if (Mathf.Abs(moodAddend) > 0)
            {
                currentEmployee.ChangeMood(moodAddend);
            }

            // The flag is set whatever the outcome, so a retry the same day hits the toast.
            currentEmployee.bDoneCmd4Today = true;
        }

        // 需求3.7：雇佣员工一位，与他对话。
        dataUser.UpdateDailyTaskStatus(GameConfig.DailyTaskType.employeeCmd, 1);

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        CallWapperFunction("RefreshEmployeeDetail");
    }

    private void OnUseCoinDone4Cmd1()
    {
        currentEmployee.ChangeMood(10);
        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("ui_ve_cmd_resultDlg_1"), currentEmployee.characterId, CmdDone1);
    }
    /// <summary>
    /// Each CmdDone callback runs after its NPC dialog and shows the employee's name followed by
    /// the result text for that outcome; CmdDone42 shows the neutral result text without a name.
    /// </summary>
    private void CmdDone1()
    {
        UIUtil.ShowCommonDialog(App.Game.GDHolder.GetPeopleConfig(currentEmployee.characterId).Name + App.StringResCtrl.GetMutiText("ui_ve_cmd_result_1"));
    }
    private void CmdDone2()
    {
        UIUtil.ShowCommonDialog(App.Game.GDHolder.GetPeopleConfig(currentEmployee.characterId).Name + App.StringResCtrl.GetMutiText("ui_ve_cmd_result_2"));
    }
    private void CmdDone3()
    {
        UIUtil.ShowCommonDialog(App.Game.GDHolder.GetPeopleConfig(currentEmployee.characterId).Name + App.StringResCtrl.GetMutiText("ui_ve_cmd_result_3"));
    }
    private void CmdDone41()
    {
        UIUtil.ShowCommonDialog(App.Game.GDHolder.GetPeopleConfig(currentEmployee.characterId).Name + App.StringResCtrl.GetMutiText("ui_ve_cmd_result_4_1"));
    }
    private void CmdDone42()
    {
        PeopleConfig config = App.Game.GDHolder.GetPeopleConfig(currentEmployee.characterId);
        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("ui_ve_cmd_result_4_2"));
    }
    private void CmdDone43()
    {
        UIUtil.ShowCommonDialog(App.Game.GDHolder.GetPeopleConfig(currentEmployee.characterId).Name + App.StringResCtrl.GetMutiText("ui_ve_cmd_result_4_3"));
    }
}
