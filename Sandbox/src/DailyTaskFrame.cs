/// <summary>
/// Runs the daily task window as a GUI frame; its constructor sets display options and publishes
/// the first instance in the static Instance field. Each activation picks the grand reward for the
/// server's weekday and adds a zero-status entry for any available task category the saved user
/// lacks. Handlers for closing, per-task rewards, the grand reward and tab clicks are registered
/// and removed in pairs. Claiming the grand reward marks it as got, shows it in the unlock
/// notification frame, adds the item to the bag, saves the current slot and asks the wrapper to
/// redraw the reward.
/// </summary>
public class DailyTaskFrame : GUIFrame
{
    public static DailyTaskFrame Instance;
    public int startPageIndex = 0;
    public bool bGrandRewardReady2Get;
    /// <summary>
    /// Item id of today's grand reward; the initial value is replaced by CalcGrandRewardType on
    /// each Active.
    /// </summary>
    public int grandRewardType = 111156;  //最终大奖
    /// <summary>
    /// Indexed by System.DayOfWeek, where Sunday is 0 and Saturday 6: Sunday maps to the first
    /// entry and Saturday to the last, and the seven entries cover every day.
    /// </summary>
    private int[] grandRewardList = new int[7]{ 117001, 117004,
        114003, 117001, 117004, 114003, 117002
    };
    public DailyTaskFrame(int id)
        : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
        bFadeBeforeActive = false;
        needResBarType = ENeedResBarType.eNotNeed;
        // Only the first constructed frame becomes Instance; later ones leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public override void Active()
    {
        base.Active();
        // Recomputed on every activation, so a window opened after the server date changes shows
        // the new day's reward.
        CalcGrandRewardType();

        //确认一遍本人是否已经拥有这些任务了，防止更新老存档之后因为加了新的类型，却没有发现
        var dailyTasks = App.Game.GDHolder.GetAllDailyTask();
        var ud = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        foreach(var task in dailyTasks)
        {
            // Only available tasks whose category is missing get an entry, starting at status 0;
            // categories already present keep their progress.
            if(task.IsAvailable() && (!ud.viewUser.dailyTaskStatus.ContainsKey((int)task.category)))
            {
                ud.viewUser.dailyTaskStatus.Add((int)task.category, 0);
            }
        }
    }
    /// <summary>
    /// 日常任务未开启提示
    /// </summary>
    void ClickTaskTabs(GUIMsg msg)
    {
        // Tab 1 needs no unlock check; any other tab while bDailyTasks is false shows a toast
        // naming the unlock level from the function unlock config.
        if ((msg as QuickParamMsg)._int == 1)
            return;

        var ud = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!ud.viewUser.bDailyTasks)
        {
            UnlockConfig tipText = App.Game.GDHolder.GetFunctionUnlock(UnlockFunctions.dailyTasks);
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level"), tipText.level));
            return;
        }
    }

    void CalcGrandRewardType()
    {
        // Uses the user data's server time rather than the device clock.
        int weekDay = (int)((App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).serverDt.DayOfWeek);
        grandRewardType = grandRewardList[weekDay];
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseDailyTaskMsg"), HandleBtnCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("GetRewardMsg"), HandleGetRewardMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("TryGrandRewardMsg"), HandleTryGrandRewardMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickTaskTabs"), ClickTaskTabs);
    }
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        // Removes the same handlers RegisterHandlers added, so the two lists must stay in step.
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseDailyTaskMsg"), HandleBtnCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("GetRewardMsg"), HandleGetRewardMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("TryGrandRewardMsg"), HandleTryGrandRewardMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickTaskTabs"), ClickTaskTabs);
    }

    void HandleTryGrandRewardMsg(GUIMsg msg)
    {
        var ud = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if (!ud.viewUser.dailyTaskGrandRewardGot)
        {
            // A claim needs both that the reward has not been taken and that bGrandRewardReady2Get
            // is set; otherwise a toast names the condition that failed.
            if (bGrandRewardReady2Get)
            {
                ud.viewUser.dailyTaskGrandRewardGot = true;

                // The notification list is cleared so only this reward is shown, and
                // bPendingReturn is set false before the frame is activated.
                UnlockNotificationFrame.Instance.unlockFunctions.Clear();

                UnlockConfig Exclusiveskillbook = new UnlockConfig();
                Exclusiveskillbook.type = UnlockType.item;


                BagItemConfig bgc = App.Game.GDHolder.GetBagItemConfig(grandRewardType);
                // Without a config, the notification keeps UnlockConfig's default name.
                if (bgc != null)
                    Exclusiveskillbook.name = bgc.Name;

                Exclusiveskillbook.functionId = grandRewardType;
                Exclusiveskillbook.level = 1;
                UnlockNotificationFrame.Instance.unlockFunctions.Add(Exclusiveskillbook);
                UnlockNotificationFrame.Instance.bPendingReturn = false;
                App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);

                // The item is added and the slot saved after the notification opens; because the
                // got flag was set first, the saved data already records the claim.
                ud.AddBagItem(grandRewardType, 1);
                SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

                CallWapperFunction("RefreshGrandReward");
            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_needAllTaskDone"));
            }
        }
        else
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyGot"));
        }
    }

    void HandleBtnCloseMsg(GUIMsg msg)
    {
        // Ignored while the window is inactive; otherwise the main UI's top area is refreshed, its
        // red dots only if the main frame is active, and then this frame is closed.
        if (!IsActive)
        {
            return;
        }
        MainUIFrame.Instance.RefreshTopOfPage2();
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.RefreshRedDots();
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.DailyTaskFrame);
    }

    /// <summary>
    /// 领取单个任务奖励消息
    /// </summary>
    void HandleGetRewardMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
    }
}
