/*
 * Connects battle events to the battle screen's view layer. Message handlers are subscribed in
 * RegisterHandlers under the StringToHash of a message name. Each handler returns early unless the
 * frame is active, then calls CallWapperFunction with a view function name, sometimes passing a
 * value taken from a QuickParamMsg. Battle code calls the public methods to push state the same
 * way: queue counts, combos and goal stars. bReady2Go is cleared each time the frame is activated
 * and set by the ready2Go message; while it is false, the pause button does nothing.
 */
using UnityEngine;

/// <summary>
/// Barista Battle UIFrame
/// </summary>
public class BattleUIFrame : GUIFrame
{
    // 用于外部访问当前UIFrame实体的属性
    public static BattleUIFrame Instance;

    // 已完成战斗相关准备工作, 可以执行战斗逻辑
    public bool bReady2Go;

    public Vector3 takeOutBarPos;
    public Vector3 coinIconPos;

    /// <summary>
    /// Every construction overwrites the static Instance, so Instance refers to the most recently
    /// built frame.
    /// </summary>
    public BattleUIFrame(int id)
        :base(id)
    {
        needBlurScene = false; // 不需要模糊当前Scene
        haveShowAnimation = false;
        Instance = this;        // 全局变量指向当前实例
    }

    /// <summary>
    /// Activating the frame always resets bReady2Go. Pausing stays blocked until a fresh ready2Go
    /// message arrives for this activation.
    /// </summary>
    public override void Active()
    {
        base.Active();
        bReady2Go = false;
    }

    /// <summary>
    /// Like the other forwarding methods, this has no IsActive check of its own. Any guard depends
    /// on the caller or on CallWapperFunction.
    /// </summary>
    public void FadeIn()
    {
        CallWapperFunction("FadeIn");
    }
    public void ShowTakeoutHint()
    {
        CallWapperFunction("ShowTakeoutHint");
    }

    private void HandlerBtnQuitBattleMsg(GUIMsg msg)
    {
        BattleMgr.Instance.EndBattleInAdvance();
    }

    private void HandlerBtnPauseMsg(GUIMsg msg)
    {
        // Handlers stay subscribed while the frame is inactive, so each one checks IsActive before
        // doing anything.
        if (!IsActive)
        {
            return;
        }

        //新手引导中不允许暂停游戏
        if (App.Game.NewbieGuideMgr.IsDoingGuide || !bReady2Go)
        {
            //do nothing;
            return;
        }

        // This is reached only when the frame is active, no newbie guide is running and the
        // ready2Go message has already been handled.
        CallWapperFunction("ShowMenuDialog");
    }

    private void HandlerBtnContinueBattleMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        CallWapperFunction("ContinueBattle");
    }

    private void HandlerBattleCloseMenuMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        CallWapperFunction("CloseMenu");
    }

    private void HandlerBtnPriceListBattleMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // In training battles the price-list button is ignored.
        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Train)
        {
            return;
        }

        CallWapperFunction("ShowPriceList");
    }

    private void HandleEarnMoneyMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // The payload travels in QuickParamMsg._int. The sender must send that message type for
        // the value to be read.
        QuickParamMsg qpMsg = msg as QuickParamMsg;

        CallWapperFunction("RefreshMoney", qpMsg._int);
    }

    private void HandleEarnReputationMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        QuickParamMsg qpMsg = msg as QuickParamMsg;

        CallWapperFunction("RefreshReputation", qpMsg._int);
    }

    private void HandleComboRewardMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // Uses the same view function as the reputation message, so a combo reward is shown
        // through the reputation display.
        QuickParamMsg qpMsg = msg as QuickParamMsg;

        CallWapperFunction("RefreshReputation", qpMsg._int);
    }

    void HandleEarnReputation(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        QuickParamMsg qpMsg = msg as QuickParamMsg;

        CallWapperFunction("RefreshReputation", qpMsg._int);
    }

    /// <summary>
    /// 再来一局
    /// </summary>
    private void HandlerBtnRestartBattleMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        // Reloads the currently active scene by name, then switches the game state to Battle.
        UnityEngine.SceneManagement.SceneManager.LoadScene(
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        App.Game.GameStateMgr.SwitchTo(GameStateID.Battle);
    }

    private void HandleEndTutorialMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // The tutorial ends only if the player confirms the dialog. Passing null for the second
        // callback means cancelling simply closes the dialog.
        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_endTutorial"),
                                EndTutorial, null);
    }

    private void EndTutorial()
    {
        BattleMgr.Instance.FinishTutorial();
    }

    /// <summary>
    /// Message keys are hashes of the names. Each name and handler pair must match the one in
    /// UnRegisterHandlers exactly, or the handler will not be removed.
    /// </summary>
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        //订阅消息
        mgr.RegisterHandler(SysUtil.StringToHash("BtnQuitBattleMsg"), HandlerBtnQuitBattleMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnPauseMsg"), HandlerBtnPauseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnContinueBattleMsg"), HandlerBtnContinueBattleMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnBattleCloseMenuMsg"), HandlerBattleCloseMenuMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnRestartBattleMsg"), HandlerBtnRestartBattleMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnBattlePriceListMsg"),HandlerBtnPriceListBattleMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BattleEarnMoneyMsg"),HandleEarnMoneyMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BattleEarnReputationMsg"), HandleEarnReputationMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BattleComboRewardMsg"), HandleComboRewardMsg);
        // This message sets bReady2Go and hides the start-of-battle info. Until it arrives,
        // HandlerBtnPauseMsg ignores pause presses.
        mgr.RegisterHandler(SysUtil.StringToHash("ready2Go"), HandleReadyMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ChangeQueueCountMsg"), ChangeQueueCount);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickOnBeatBtnMsg"), ClickOnBeatBtn);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowSpecialMsg"), ShowSpecialMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("EndTutorialMsg"), HandleEndTutorialMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnSettingMsg"), BtnSettingMsg);
    }

    /// <summary>
    /// Mirrors RegisterHandlers in the same order, using the same hashed names and handler
    /// delegates.
    /// </summary>
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        //取消订阅消息
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnQuitBattleMsg"), HandlerBtnQuitBattleMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnPauseMsg"), HandlerBtnPauseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnContinueBattleMsg"), HandlerBtnContinueBattleMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnBattleCloseMenuMsg"), HandlerBattleCloseMenuMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnRestartBattleMsg"), HandlerBtnRestartBattleMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnBattlePriceListMsg"), HandlerBtnPriceListBattleMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BattleEarnMoneyMsg"), HandleEarnMoneyMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BattleEarnReputationMsg"), HandleEarnReputationMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BattleComboRewardMsg"), HandleComboRewardMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ready2Go"), HandleReadyMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ChangeQueueCountMsg"), ChangeQueueCount);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickOnBeatBtnMsg"), ClickOnBeatBtn);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowSpecialMsg"), ShowSpecialMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("EndTutorialMsg"), HandleEndTutorialMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSettingMsg"), BtnSettingMsg);
    }

    private void BtnSettingMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // Opens the settings frame through the frame manager. This frame stays in whatever state
        // it was in.
        App.Game.GUIFrameMgr.Active(GUIFrameID.SettingsUIFrame);
    }

    public void OnQueueCountChange(int queueCount)
    {
        CallWapperFunction("OnQueueCountChange", queueCount);
    }

    /// <param name="queueID"> 队列id </param>
    /// <param name="customerInQueue"> 队列中的人数 </param>
    /// <param name="firstCustomerID"> 队列中第一个人的id </param>
    public void OnCustomerInQueueChange(int queueID,
        int customerInQueue, int firstCustomerID)
    {

        // Packs the three values into the view's queue info struct, so RefreshQueue receives them
        // as one argument.
        BattleUIFrameWrapper.CustomerQueueInfo info =
            new BattleUIFrameWrapper.CustomerQueueInfo();
        info.queueId = queueID;
        info.count = customerInQueue;
        info.firstCustomerID = firstCustomerID;

        CallWapperFunction("RefreshQueue", info);
    }

    public void OnCustomersInTakeOutQueueChange(int customerInQueue)
    {
    }

    public void ShowGoalStar(int index)
    {
        CallWapperFunction("ShowGoalStar", index);
    }

    private void HandleReadyMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // The flag is set before the start info is hidden, so pausing is allowed from this point
        // on.
        bReady2Go = true;
        CallWapperFunction("HideInfoAtStart");
    }

    private void ChangeQueueCount(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        // The customer queue count is capped at 3. For example, with a count of 3, the check 3 + 1
        // > 3 is true, so a toast is shown and no confirmation dialog opens.
        if (BattleMgr.Instance.CustomerQueueCount + 1 > 3)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreQueue"));
            return;
        }
        UIUtil.ShowCommonDialog(
            App.StringResCtrl.GetMutiText("sys_hint_addQueue"),
            OnConfirmChangeQueueCount,null);
    }

    /// <summary>
    /// Runs only after the player confirms the add-queue dialog. It reads the current count from
    /// BattleMgr.
    /// </summary>
    void OnConfirmChangeQueueCount()
    {
        int curQueueCount = BattleMgr.Instance.CustomerQueueCount;

        curQueueCount++;

        // Wraps the count back to 1 if the increment goes past 3. Coming from ChangeQueueCount, a
        // count of 2 becomes 3 and is applied unchanged.
        if (curQueueCount > 3)
        {
            curQueueCount = 1;
        }

        // The view is updated with the new count first, and only then is BattleMgr given the same
        // value.
        OnQueueCountChange(curQueueCount);

        BattleMgr.Instance.CustomerQueueCount = curQueueCount;

        //埋点记录-队列变化
        UserLogMgr.Instance.CreateLog(
            App.Game.World.Year, App.Game.World.Month, App.Game.World.Day,
            UserLogMgr.LogType.QueueChange);
    }

	public void StartShowTakeOutComplete()
	{
        // When GameConfig.bHideTakeoutResult is set, the takeout completion group is never shown.
        if (!GameConfig.bHideTakeoutResult)
        {
            CallWapperFunction("ShowWaiMaiCompleteGroup");
        }
	}


    public void ShowCombo(int count)
    {
        CallWapperFunction("ShowCombo", count);
    }

    public void HideCombo()
    {
        CallWapperFunction("HideCombo");
    }

    public void UpdateComboTimer(float value)
    {
        CallWapperFunction("UpdateComboTimer", value);
    }

    private void ClickOnBeatBtn(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        // Each click flips beat-customer mode. The toast text is then chosen from the new value,
        // so it describes the mode just entered or just left.
        BattleMgr.Instance.bBeatCustomerMode = !BattleMgr.Instance.bBeatCustomerMode;

        string str = "";
        if (BattleMgr.Instance.bBeatCustomerMode)
        {
            str = App.StringResCtrl.GetMutiText("enterBeatMode");
        }
        else
        {
            str = App.StringResCtrl.GetMutiText("quitBeatMode");
        }
        UIUtil.ShowToast(str);

        // The view refreshes the beat button after the mode has been flipped, so it sees the new
        // state.
        CallWapperFunction("RefreshBeatBtn");

        //埋点记录
        UserLogMgr.Instance.CreateLog(
            App.Game.World.Year, App.Game.World.Month, App.Game.World.Day,
            UserLogMgr.LogType.BeatClick);
    }

    private void ShowSpecialMsg (GUIMsg _msg)
    {
        if (!IsActive)
        {
            return;
        }
        QuickParamMsg qpMsg = _msg  as QuickParamMsg;

        // Passes the string payload of QuickParamMsg to the view function named "ShowSpeicalMsg",
        // spelled as shown. The view must expose a function with that exact name.
        CallWapperFunction("ShowSpeicalMsg", qpMsg._string);
    }

    public void Check2HideGuideHint(Transform t)
    {
        // Hands the Transform to the view, which decides whether the guide hint should be hidden
        // for it.
        CallWapperFunction("Check2HideGuideHint", t);
    }

    public void ForceHideGuideVFX()
    {
        CallWapperFunction("HideGuideVFX");
    }
}
