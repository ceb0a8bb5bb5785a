/*
 * Runs the main in-game screen while a BuildState is active. RegisterHandlers binds hashed message
 * names to handlers, and those handlers open other frames, run the market cart, bank and IAP
 * offers, new shops, recruiting, cook training and room decoration. OnActivated may call
 * CheckStatusWhenInitialized, which walks a chain of prompts and falls through to world events and
 * then a cook training offer. Several purchases check funds, attach a callback to
 * user.dataChanged, call a TryUse method, and then grant goods and save inside that callback.
 * Fields such as purchaseItems, totalPrice, newCookTrainObjective and buyCost4IAP carry values
 * from the handler that opens a dialog to the callback its confirm button runs.
 */
using Sandbox;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The constructor assigns the static Instance, so Instance points to the last MainUIFrame built.
/// Code in this class also reaches its own state through it, as in Instance.newShopType and
/// Instance.UpdateTaskBar.
/// </summary>
public class MainUIFrame : GUIFrame
{
    public static bool haveNewItemInBag;
    /// <summary>
    /// Set in the constructor. CheckStatusWhenInitialized, the new-shop flow and
    /// HandleMarketBuyItemMsg read and write through this static rather than through this.
    /// </summary>
    public static MainUIFrame Instance;
    public bool UIExpand;
    /// <summary>
    /// Holds World.Day as of the last OnNewDay call. Nothing else in this class writes it.
    /// </summary>
    public int currentDay;
    public int wishIndexCheckingDetail;
    public bool bWishDetailNewOrCurrent;
    /// <summary>
    /// Cleared in Active and set when the month report opens, so the report can open at most once
    /// per activation of this frame.
    /// </summary>
    private bool bMonthReportPlayed;
    /// <summary>
    /// Holds the shop type picked in HandleShopTypeSelectedMsg. A value of 0 means no type has been
    /// chosen, and HandleConfirmShopTypeMsg refuses to continue in that case. OnConfirmRent,
    /// OpenNewShop and OnUseMoneyDone4NewShop each look up the ShopConfig for this value again, so
    /// it must not change while the rent dialogs are open.
    /// </summary>
    public int newShopType;
    /// <summary>
    /// Toggled on each ShowNextShopLevelInfoMsg and passed to the wrapper, so the panel state flips
    /// with every click.
    /// </summary>
    public bool bCafeBarVisible;
    private PBViewShop selectedShop4Delivery;
    public int currentTaskId;
    /// <summary>
    /// Copied into DailyTaskFrame.Instance.startPageIndex just before that frame opens, which
    /// decides the page it starts on.
    /// </summary>
    public int currentTaskType;
    public Vector3 uiPos_tab_Personal;
    public List<RoleWishConfig> wishes2Choose = new List<RoleWishConfig>();
    /// <summary>
    /// Page that the wrapper's ChangeFrame opens. It defaults to 2 and ResetStartPage restores 2;
    /// the bank and grocery shortcuts set it to 0 together with startMarketIndex before calling
    /// ChangeFrame.
    /// </summary>
    public int startPageIndex = 2;

    /// <summary>
    /// Blur and the show animation are turned off and a resource bar is requested. purchaseItems is
    /// created only here; later code only clears it, so cart contents survive DeActive and Active.
    /// </summary>
    public MainUIFrame(int id)
        : base(id)
    {
        UIExpand = true;
        Instance = this;

        needBlurScene = false;
        this.haveShowAnimation = false;

        this.needResBarType = ENeedResBarType.eNeed;

        // Only OnUseMoneyDone4Buy, OnUseManaDone4DirectBuyItem and OnConfirmSelectShop empty this
        // list; Active does not.
        purchaseItems = new List<Market.goodsItem>();
    }

    /// <summary>
    /// Resets per-activation state: the expanded layout, the month report flag, the selected market
    /// (-1 matches no market predicate unless a Market.ShopType constant equals -1) and the pending
    /// attribute item and its effect flag.
    /// </summary>
    public override void Active()
    {
        base.Active();

        this.NormalState();
        this.bMonthReportPlayed = false;


        selectedMarketType = -1;

        itemId4PlayerAttribute = 0;
        bShouldPlayVfx4ChangeAttribute = false;
    }

    public void ResetStartPage()
    {
        this.startPageIndex = 2;
    }

    public void ResetStartMarket()
    {
        this.startMarketIndex = 0;
    }

    /// <summary>
    /// The prompt chain runs when the shop's reputation has not changed. It also runs when
    /// reputation changed but the next level has no ShopLevelConfig. For example, a level 3 shop
    /// whose reputation differs from reputationBeforeChange skips the chain on this activation if
    /// GetShopLevelConfig(type, 4) returns a config. GetUIPositions is requested in every case.
    /// </summary>
    public override void OnActivated()
    {
        base.OnActivated();
        // Expects the active state to be a BuildState. With any other state the as-cast gives null
        // and reading currentShop throws.
        BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
        if (buildState.currentShop.reputation == buildState.currentShop.reputationBeforeChange)
        {
            CheckStatusWhenInitialized();
        }
        else
        {
            ShopLevelConfig config = App.Game.GDHolder.GetShopLevelConfig(buildState.currentShop.type, buildState.currentShop.level + 1);
            if (config == null)
            {
                CheckStatusWhenInitialized();
            }
        }
        // Runs after the prompt chain, whether or not the chain opened another frame.
        this.CallWapperFunction("GetUIPositions", null);
    }

    /// <summary>
    /// Prompts are checked in a fixed order and each branch returns, so at most one runs per
    /// activation: shop upgrade, month report, negative cash guide, bad-mood guide, the day check,
    /// a finished cook training, daily login, and then world events, or a cooking training offer
    /// when there are none.
    /// </summary>
    public void CheckStatusWhenInitialized()
    {
        // An exception anywhere in the chain is written to the log and also shown in a common
        // dialog with its message and stack trace, rather than propagating out of OnActivated.
        try
        {
            DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

            BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
            // When CheckUpgrade reports true, a TalkingDataGA event records the level and shop
            // name. The upgrade frame replaces this screen only when the level read afterwards is
            // above 1; otherwise the later checks still run.
            if (buildState.currentShop.CheckUpgrade())
            {
                Dictionary<string, object> attr = new Dictionary<string, object>();
                attr.Add("等级", buildState.currentShop.level.ToString());
                attr.Add("餐厅", buildState.currentShop.name);
                TalkingDataGA.OnEvent("餐厅升级 " + Application.version, attr);

                if (buildState.currentShop.level > 1)
                {
                    user.UpdateDailyTaskStatus(11, 1);

                    // The upgrade frame is activated before this frame is deactivated, and the
                    // return ends the chain so no other prompt competes with it.
                    App.Game.GUIFrameMgr.Active(GUIFrameID.CafeUpgradeFrame);
                    App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);

                    return;
                }
            }
            if (user.viewUser.bShouldPlayMonthReport && !bMonthReportPlayed)
            {
                // The report opens once while this screen is up, and stays due in saved data until
                // it is closed.
                bMonthReportPlayed = true;
                App.Game.GUIFrameMgr.Active(GUIFrameID.MonthReportFrame);
                MainUIFrame.Instance.ShowButtons(false);

                return;
            }
            // Only one guide prompt is started per activation. A negative cash balance is checked
            // before the bad-mood guide, and each guide is skipped once IsGuideDone reports it
            // finished.
            if ((user.viewUser.myCompany.cash < 0) && (!App.Game.NewbieGuideMgr.IsGuideDone(52046)))
            {
                App.Game.NewbieGuideMgr.ActiveGuides(52046);
                
                return;
            }

            if (user.IsAnyEmployeeInBadMood() && (!App.Game.NewbieGuideMgr.IsGuideDone(53108)))
            {
                App.Game.NewbieGuideMgr.ActiveGuides(53108);
                
                return;
            }
            // On this exact world date the method returns here, so the cook training, daily login
            // and world event steps below do not run that day.
            if (App.Game.World.Year == 1 && App.Game.World.Month == 12 && App.Game.World.Day == 2)
            {
                if (App.Game.World.Month == 2 && App.Game.World.Day == 2)
                    UIUtil.ShowCommonDialog("您已经游玩了DEMO的所有内容。后续部分可能遭遇很多BUG，开发组[f56b0e]目前无法提供支持[-]，请谅解", Check2ShowEvents);

                return;
            }

            // A cook training that ended while a guide ran (DataSysUser.EndCookTrain) is learned
            // once no guide runs.
            if (!user.viewUser.bInCookTrain && !user.viewUser.bCookTrainResultTriggered && user.viewUser.cookTrainObjective != 0 && !App.Game.NewbieGuideMgr.IsDoingGuide)
            {
                // ShowCookTrainResult checks the same two flags again and sets
                // bCookTrainResultTriggered, so this branch fires once per finished training.
                ShowCookTrainResult();
                return;
            }

            // Opens the event entrance on page 0 for the first activation of a new day.
            // bNewDayLogin is cleared and the user data saved at once, so the cleared flag is
            // stored before any later step.
            if (user.viewUser.bDailyTasks && user.viewUser.bNewDayLogin)
            {
                EventEntranceFrame.Instance.startPageIndex = 0;
                App.Game.GUIFrameMgr.Active(GUIFrameID.EventEntranceFrame);
                user.viewUser.bNewDayLogin = false;
                SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
                return;
            }

            // Reached only when every earlier check passed without returning.
            Check2ShowEvents();
        }
        catch (Exception ee)
        {
            // Reports the exception in a log line and a dialog; nothing in the chain is retried.
            Logger.LogError("OnActivated Exception: " + ee.Message + " " + ee.StackTrace);

            UIUtil.ShowCommonDialog("OnActivated Exception: " + ee.Message + " " + ee.StackTrace, null);
        }
    }

    /// <summary>
    /// With pending world events it opens one event frame; with none it offers a cook training
    /// instead. The list is App.Game.World.currentWorldEvents, shared with other frames.
    /// </summary>
    public void Check2ShowEvents()
    {
        if (App.Game.World.currentWorldEvents.Count > 0)
        {
            //---，在这里特殊处理下，如果有开店此类关乎游戏进度的事件。
            bool bFound = false;
            WorldEventConfig config = null;
            // The first event whose effectType is 9 wins. The break stops the scan, so later
            // matching events stay in the list.
            foreach (WorldEventConfig curConfig in App.Game.World.currentWorldEvents)
            {
                if (curConfig.effectType == 9)
                {
                    bFound = true;
                    config = curConfig;
                    break;
                }
            }

            if (bFound)
            {
                // Only the chosen event is removed before CafeStarResultFrame opens. The other
                // events remain in currentWorldEvents for a later call.
                App.Game.World.currentWorldEvents.Remove(config);
                App.Game.GUIFrameMgr.Active(GUIFrameID.CafeStarResultFrame);
            }
            else
            {
                // When no event has effectType 9, the list is left untouched and WorldEventFrame
                // is opened.
                App.Game.GUIFrameMgr.Active(GUIFrameID.WorldEventFrame);
            }
        }
        else
        {
            // ShowNewCookTrain has its own guards, so reaching it does not mean a training will be
            // offered.
            ShowNewCookTrain();
        }
    }

    public void Check2ActivateNBG()
    {
        this.CallWapperFunction("Check2ActivateNBG", null);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when the key is missing, so the first call opens QueryFrame and
    /// stores 1. Each later call shows the closing dialog, whose confirm runs OnProcessConfirm.
    /// </summary>
    private void OnDemoFinish()
    {
        if (PlayerPrefs.GetInt("queryDone") == 0)
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.QueryFrame);
            PlayerPrefs.SetInt("queryDone", 1);
        }
        else
        {
            UIUtil.ShowCommonDialog("那么，期待您继续关注本作。即将返回启动页", OnProcessConfirm);
        }
    }

    /// <summary>
    /// Clears every data system before releasing the build state. It deactivates only this frame,
    /// pushes a LoginStateParam as the waiting state under id 3, and then switches to state 2 with
    /// a LoadingStateParam naming that same id 3.
    /// </summary>
    private void OnProcessConfirm()
    {
        DataSysFact.Clear(App.Game.DataMgr);

        BuildState curState = App.Game.GameStateMgr.ActiveState as BuildState;
        curState.Release();

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);

        LoginStateParam param = new LoginStateParam();
        App.Game.GameStateMgr.PushWaitingState(3, param);
        App.Game.GameStateMgr.SwitchTo(2,
            new LoadingStateParam("loading", 3, true));
    }

    /// <summary>
    /// Returns false only when the camera's surround state is None or Pause and ChangeViewBegin is
    /// false. Any other surround state, or a view change that has begun, returns true. The CameraAI
    /// must be a NormalCamAI, or the cast gives null.
    /// </summary>
    private bool CamSourounding()
    {
        NormalCamAI ai = App.Game.LogicSceneMgr.Camera.CameraAI as NormalCamAI;
        if (ai.CameraSurroundState == NormalCamAI.SurroundState.None
            || ai.CameraSurroundState == NormalCamAI.SurroundState.Pause)
        {
            if (!ai.ChangeViewBegin)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Re-runs the wrapper's InitFrame.
    /// </summary>
    public void RefreshUI()
    {
        this.CallWapperFunction("InitFrame", null);
    }

    public void SetShopStars()
    {
        this.CallWapperFunction("SetShopStars", null);
    }

    public override void DeActive()
    {
        base.DeActive();
    }

    public void SlideToLeftPage()
    {
        this.CallWapperFunction("SlideToLeftPage", null);
    }

    public void SlideToRightPage()
    {
        this.CallWapperFunction("SlideToRightPage", null);
    }

    public void NormalState()
    {
        this.UIExpand = true;
    }

    #region Handle Button Actions

    /// <summary>
    /// Every message handler below checks IsActive first, so a message that arrives while this
    /// frame is not active is dropped without effect. This one swaps this frame for ChallengeFrame.
    /// </summary>
    private void BtnChallegeMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
        App.Game.GUIFrameMgr.Active(GUIFrameID.ChallengeFrame);
    }

    /// <summary>
    /// The static BattleState fields are set before the one-second timer fires, because
    /// SwithToBattleAfterTime switches state without setting them again. challengeLevels must hold
    /// at least one entry, since index 0 is read.
    /// </summary>
    private void OnChallengeConfirm()
    {
        Debug.Log("goto battle state");

        App.Game.DataMgr.GetDataSys(DataSys.User);
        BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
        BattleState.currentBattleType = BattleState.BattleType.BattleType_Challenge;
        BattleState.currentShop = buildState.currentShop;

        BattleState.challengeInstanceID = App.Game.World.currentWorldEffect.challengeLevels[0];

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
        UIUtil.DarkScreenByScreenAnim();
        // The state switch waits one second on App.TimeClock while the screen goes dark, and this
        // frame is already deactivated by then.
        App.TimeClock.SetTimer(1f, SwithToBattleAfterTime);
    }

    private void OnChallengeCancel()
    {
    }

    /// <summary>
    /// Expects the active state to still be a BuildState when the timer fires.
    /// </summary>
    private void SwithToBattleAfterTime()
    {
        BuildState curState = App.Game.GameStateMgr.ActiveState as BuildState;
        curState.SwitchToBattleState();
    }

    private void BtnSettingMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        App.Game.GUIFrameMgr.Active(GUIFrameID.SettingsUIFrame);
    }

    /// <summary>
    /// Two gates apply before the offer dialog: the feature must be unlocked (bAdv2Mana) and
    /// timesLeftForAdv2Mana must be above 0. Each failure shows its own toast and returns.
    /// </summary>
    private void HandleAdv2ManaMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = (App.Game.DataMgr.GetDataSys(DataSys.User)) as DataSysUser;
        if (!user.viewUser.bAdv2Mana)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_locked"));
            
            return;
        }
        if (user.viewUser.timesLeftForAdv2Mana <= 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreAds2Diamond"));
            
            return;
        }

        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_ads2Diamond"), OnConfirmPlayAdv, null);
    }

    private void OnConfirmPlayAdv()
    {
    }

    /// <summary>
    /// While daily tasks are locked, the toast shows the level from the unlock config with id 19.
    /// Otherwise it opens the event entrance on page 0 and writes a user log entry of type 5 for
    /// today's world date.
    /// </summary>
    private void HandleSignInRewardMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bDailyTasks)
        {
            UnlockConfig funcConfig4DailyTasks = App.Game.GDHolder.GetFunctionUnlock(19);
            UIUtil.ShowToast(string.Format(
                 App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level"), funcConfig4DailyTasks.level));

            return;
        }

        EventEntranceFrame.Instance.startPageIndex = 0;
        App.Game.GUIFrameMgr.Active(GUIFrameID.EventEntranceFrame);

        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 5, 0);
    }

    /// <summary>
    /// The dialog is shown and the log entry of type 7 is written at once, before the player
    /// answers.
    /// </summary>
    private void HandleWebSiteMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        UIUtil.ShowCommonDialog("使用浏览器打开游戏论坛，继续么？", OnConfirmOpenWebSite, null);

        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 7, 0);
    }

    /// <summary>
    /// The daily task frame opens on the page held in currentTaskType.
    /// </summary>
    private void HandleDailyTaskMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DailyTaskFrame.Instance.startPageIndex = this.currentTaskType;
        App.Game.GUIFrameMgr.Active(GUIFrameID.DailyTaskFrame);
    }

    /// <summary>
    /// The online check runs only when not in offline mode. If 30 or more minutes have passed since
    /// HttpSender.timeLastConnection, a relogin dialog replaces the rank request. For example, a
    /// last connection at 10:00 and a clock reading of 10:31 gives 31 minutes, so the dialog is
    /// shown and SendGetRank is not called.
    /// </summary>
    private void HandleShowRankMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        if (!App.Game.bOfflineMode)
        {
            DateTime dateNow = App.TimeClock.Now;
            DateTime timeLastConnection = HttpSender.timeLastConnection;
            
            if (dateNow.Subtract(timeLastConnection).TotalMinutes >= 30)
            {
                UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_reconnect"), OnConfirmRelogin);

                return;
            }
        }

        HttpSender.SendGetRank();
    }

    /// <summary>
    /// The remaining count only fills the text of the dialog; it is not checked here. Confirming
    /// goes to OnConfirmAdv2Mana, which asks AdsMgr for the getDiamond reward ad.
    /// </summary>
    private void HandleClickAdvBtn1Msg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("mf_p3_adv2ManaExplain"),user.viewUser.timesLeftForAdv2Mana),
            OnConfirmAdv2Mana, null);
    }

    private void OnConfirmAdv2Mana()
    {
        AdsMgr.instance.TryShowRewardAd("getDiamond");
    }

    /// <summary>
    /// Shares the daily tasks lock and the unlock config 19 toast with HandleSignInRewardMsg.
    /// </summary>
    private void HandleShowAchieveMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bDailyTasks)
        {
            UnlockConfig funcConfig4DailyTasks = App.Game.GDHolder.GetFunctionUnlock(19);
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level"), funcConfig4DailyTasks.level));
            
            return;
        }


        App.Game.GUIFrameMgr.Active(GUIFrameID.AchievementFrame);
    }

    /// <summary>
    /// Same teardown as OnProcessConfirm, except that DeActiveAll closes every frame rather than
    /// only this one.
    /// </summary>
    private void OnConfirmRelogin()
    {
        DataSysFact.Clear(App.Game.DataMgr);

        BuildState curState = App.Game.GameStateMgr.ActiveState as BuildState;
        curState.Release();

        App.Game.GUIFrameMgr.DeActiveAll();

        LoginStateParam param = new LoginStateParam();
        App.Game.GameStateMgr.PushWaitingState(3, param);
        App.Game.GameStateMgr.SwitchTo(2,
            new LoadingStateParam("loading", 3, true));
    }

    private void OnConfirmOpenWebSite()
    {
    }

    /// <summary>
    /// The message's _int selects the destination. 1 swaps this frame for the shop browser on page
    /// 0. 5, 9 and 10 open the event entrance on pages 3, 1 and 2. 6 opens the pedia, 7 the tips
    /// and 8 swaps this frame for the challenge frame. 11 opens search results with bSearchMode
    /// false. Any other value does nothing. The message must be a QuickParamMsg, or the cast
    /// throws.
    /// </summary>
    private void HandleClickPosterMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        QuickParamMsg msg2 = (QuickParamMsg)msg;
        int curIdx = msg2._int;

        if (curIdx == 1)
        {
            ShopBrowserFrame.Instance.startPageIndex = 0;
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            App.Game.GUIFrameMgr.Active(GUIFrameID.ShopBrowserFrame);

            return;
        }

        
        if (curIdx == 5)
        {
            EventEntranceFrame.Instance.startPageIndex = 3;
            App.Game.GUIFrameMgr.Active(GUIFrameID.EventEntranceFrame);
        }
        else if (curIdx == 6)
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.PediaFrame);
        }
        else if (curIdx == 7)
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.TipsFrame);
        }
        else if (curIdx == 8)
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            App.Game.GUIFrameMgr.Active(GUIFrameID.ChallengeFrame);
        }
        else if (curIdx == 9)
        {
            EventEntranceFrame.Instance.startPageIndex = 1;
            App.Game.GUIFrameMgr.Active(GUIFrameID.EventEntranceFrame);
        }
        else if (curIdx == 10)
        {
            EventEntranceFrame.Instance.startPageIndex = 2;
            App.Game.GUIFrameMgr.Active(GUIFrameID.EventEntranceFrame);
        }
        else if (curIdx == 11)
        {
            SearchResultFrame.Instance.bSearchMode = false;
            App.Game.GUIFrameMgr.Active(GUIFrameID.SearchResultFrame);
        }
    }

    /// <summary>
    /// Closes this frame before opening the quiz contest frame.
    /// </summary>
    private void OnConfirmQuizContest()
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
        App.Game.GUIFrameMgr.Active(GUIFrameID.QuizContestFrame);
    }

    /// <summary>
    /// Two gates apply: timesLeftForAdv2Box must be above 0, and CanPlayRewardAd("getGiftBox") must
    /// allow it. In the Windows editor no ad is shown; the count is decremented, the play time is
    /// stamped in DateTime ticks, and the reward is granted straight away by calling
    /// OnAdvCompletedForBankAdvBox with a null message.
    /// </summary>
    private void HandleClickBankAdvBoxMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if (user.viewUser.timesLeftForAdv2Box <= 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreAds2Diamond"));

            return;
        }

        if (!user.CanPlayRewardAd("getGiftBox"))
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notNow"));

            return;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            user.viewUser.timesLeftForAdv2Box--;
            user.viewUser.lastRewardAd4GiftBoxPlayTick = App.TimeClock.Now.Ticks;

            OnAdvCompletedForBankAdvBox(null);
        }
        else
        {
            // Outside the editor only the ad is requested here. The reward handler is also
            // registered for OnBankGetAdvBoxMsg.
            AdsMgr.instance.TryShowRewardAd("getGiftBox");
        }
    }

    /// <summary>
    /// The reward is granted only while this frame is active. The notification list is cleared
    /// first, so UnlockNotification shows just this box's contents. Each entry has type 5 and level
    /// 1 and is also added to the bag.
    /// </summary>
    private void OnAdvCompletedForBankAdvBox(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        UnlockNotificationFrame.Instance.unlockFunctions.Clear();
        BagItemConfig config = null;

        int foodCount = 1;
        // Each loop runs i from 1 to the count inclusive, so foodCount 1 gives exactly one pass.
        // The food comes from a random travel city's food list.
        for (int i = 1; i < (1 + foodCount); i++)
        {
            UnlockConfig funConfig = new UnlockConfig();
            funConfig.type = 5;

            int randomCity = App.Game.GDHolder.GetRandomTravelCity();
            config = App.Game.GDHolder.GetRandomFoodForTravelCity(randomCity);
            if (config != null)
                funConfig.name = config.Name;
            funConfig.functionId = config.id;
            funConfig.level = 1;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig);
            user.AddBagItem(config.id, 1);
        }

        int cardCount = 1;
        // One extra item with id 117004 is added when the Sandbox.World.Dice(40) roll passes. The
        // box therefore holds two or three entries.
        if (Sandbox.World.Dice(40))
        {
            UnlockConfig funConfig = new UnlockConfig();
            funConfig.type = 5;

            config = App.Game.GDHolder.GetBagItemConfig(117004);
            if (config != null)
                funConfig.name = config.Name;
            funConfig.functionId = config.id;
            funConfig.level = 1;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig);
            user.AddBagItem(config.id, 1);
        }

        for (int i = 1; i < (1 + cardCount); i++)
        {
            UnlockConfig funConfig = new UnlockConfig();
            funConfig.type = 5;

            config = App.Game.GDHolder.GetRandomIngredientTicket();
            if (config != null)
                funConfig.name = config.Name;
            funConfig.functionId = config.id;
            funConfig.level = 1;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig);
            user.AddBagItem(config.id, 1);
        }

        // bPendingReturn is set false before the frame is activated, so the flag is in place when
        // UnlockNotification opens.
        UnlockNotificationFrame.Instance.bPendingReturn = false;
        App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);

        // After the grant it records progress for daily task 21, counts the box in advGiftBoxGot
        // and saves the world and user data, so the bag changes are stored. The wrapper then
        // refreshes the remaining ad counts.
        user.UpdateDailyTaskStatus(21, 1);
        user.viewUser.advGiftBoxGot++;

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

        this.CallWapperFunction("RefreshAdvTimes", null);
    }

    /// <summary>
    /// The price is stored in buyCost4IAP because the confirm callback reads it from there: 50 when
    /// IsIAPEnabled, otherwise 200.
    /// </summary>
    private void HandleClickBankDiamondBoxMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        buyCost4IAP = App.Game.IsIAPEnabled ? 50 : 200;
        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_buyDiamondGiftBox"), buyCost4IAP), OnConfirmDiamondGiftBox, null);
    }

    /// <summary>
    /// The message carries a 1-based position into GetAllIAPItems, so _int 3 reads element 2. A
    /// value outside the list throws. The item's category selects the flow: 1 trades mana for
    /// coins, 2 offers an ad within the remaining ad count, and 3 buys energy unless stamina is
    /// already full.
    /// </summary>
    private void HandleBuyIAPItemMsgMsg(GUIMsg msg)
    {
        if (IsActive == false)
        {
            return;
        }

        QuickParamMsg msg2 = msg as QuickParamMsg;
        int idx = msg2._int - 1;
        buyType4IAP = 0;

        GameDesignHolder.mana2Item config = App.Game.GDHolder.GetAllIAPItems()[idx];
        // Category, coin count and mana price are stored in fields so the confirm callbacks can
        // read them after the dialog closes.
        buyType4IAP = config.category;
        buyCount4IAP = config.coins;
        buyCost4IAP = config.mana;

        if (config.category == 1)
        {
            UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_buyCoin"), buyCost4IAP, buyCount4IAP), OnConfirmBuyCoin, null);
        }
        else if (config.category == 2)
        {
            DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            if (user.viewUser.timesLeftForAdv2Mana <= 0)
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreAds2Diamond"));

                return;
            }

            UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_ads2Diamond"), OnConfirmPlayAdv, null);
        }
        else if (config.category == 3)
        {
            DataSysUser user = ((DataSysUser)(App.Game.DataMgr.GetDataSys(DataSys.User)));
            if (user.IsSteminaFull())
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_energyFull"));
                return;
            }
            UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_buyEnergy"), buyCost4IAP, buyCount4IAP), OnConfirmBuyPower, null);
        }
    }

    /// <summary>
    /// The mana check runs again at confirm time. The handler is attached before TryUseMana, so it
    /// is in place even if dataChanged fires before TryUseMana returns.
    /// </summary>
    private void OnConfirmDiamondGiftBox()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.CheckEnoughMana(buyCost4IAP))
        {
            return;
        }

        user.dataChanged += OnUseManaDone4DiamondGifxBox;
        user.TryUseMana(buyCost4IAP);
    }

    /// <summary>
    /// Grants three travel-city foods, one item with id 114003, two random ingredient tickets and a
    /// random number of cards. Every entry is listed in UnlockNotification and added to the bag,
    /// then the world and user data are saved.
    /// </summary>
    private void OnUseManaDone4DiamondGifxBox()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        UnlockNotificationFrame.Instance.unlockFunctions.Clear();
        BagItemConfig config = null;

        int foodCount = 3;
        for (int i = 1; i < (1 + foodCount); i++)
        {
            UnlockConfig funConfig = new UnlockConfig();
            funConfig.type = 5;

            int randomCity = App.Game.GDHolder.GetRandomTravelCity();
            config = App.Game.GDHolder.GetRandomFoodForTravelCity(randomCity);
            if (config != null)
                funConfig.name = config.Name;
            funConfig.functionId = config.id;
            funConfig.level = 1;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig);
            user.AddBagItem(config.id, 1);
        }

        UnlockConfig funConfig4Book = new UnlockConfig();
        funConfig4Book.type = 5;

        config = App.Game.GDHolder.GetBagItemConfig(114003);
        if (config != null)
            funConfig4Book.name = config.Name;
        funConfig4Book.functionId = config.id;
        funConfig4Book.level = 1;
        UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig4Book);
        user.AddBagItem(config.id, 1);

        int ingredientTicketCount = 2;
        for (int i = 1; i < (1 + ingredientTicketCount); i++)
        {
            UnlockConfig funConfig = new UnlockConfig();
            funConfig.type = 5;

            config = App.Game.GDHolder.GetRandomIngredientTicket();
            if (config != null)
                funConfig.name = config.Name;
            funConfig.functionId = config.id;
            funConfig.level = 1;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig);
            user.AddBagItem(config.id, 1);
        }

        //卡包至少2种SSR，最多3种SSR
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so cardCount
            // is 2 or 3. The box totals 3 + 1 + 2 + cardCount, which is 8 or 9 entries.
            int cardCount = UnityEngine.Random.Range(2, 4);
            for (int i = 1; i < (1 + cardCount); i++)
            {
                UnlockConfig funConfig = new UnlockConfig();
                funConfig.type = 5;

                config = App.Game.GDHolder.GetRandomCard();
                if (config != null)
                    funConfig.name = config.Name;
                funConfig.functionId = config.id;
                funConfig.level = 1;
                UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig);
                user.AddBagItem(config.id, 1);
            }
        }

        UnlockNotificationFrame.Instance.bPendingReturn = false;
        App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    /// <summary>
    /// Unlike the other mana purchases, no dataChanged callback is used. TryMana2Money is called
    /// with the stored cost and coin count, and the toast, reward effect and saves follow straight
    /// after.
    /// </summary>
    private void OnConfirmBuyCoin()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.CheckEnoughMana(buyCost4IAP))
        {
            return;
        }

        user.TryMana2Money(buyCost4IAP, buyCount4IAP);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_exchangeDone"));
        // Plays the reward effect of type 1 for buyCount4IAP at Vector3.zero.
        UIUtil.ShowGetRewardVfx(1, buyCount4IAP, Vector3.zero);

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    /// <summary>
    /// Uses the same check-then-subscribe order as OnConfirmDiamondGiftBox. The energy is added
    /// only in OnUseManaDone4BuyPower.
    /// </summary>
    private void OnConfirmBuyPower()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.CheckEnoughMana(buyCost4IAP))
        {
            return;
        }
        user.dataChanged += OnUseManaDone4BuyPower;
        user.TryUseMana(buyCost4IAP);
    }

    private void OnUseManaDone4BuyPower()
    {
        DataSysUser user = ((DataSysUser)(App.Game.DataMgr.GetDataSys(DataSys.User)));
        // Adds buyCount4IAP stamina, the amount stored when the IAP item was chosen.
        user.IncreaseStemina(buyCount4IAP, false);

        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_exchangeDone"));

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    /// <summary>
    /// The feature must be unlocked (bCellPhone). CheckCanAct returns true for any argument, so an
    /// unlocked phone always swaps this frame for PhoneFrame.
    /// </summary>
    private void HandleCheckPhoneMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bCellPhone)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_locked"));

            return;
        }


        if (CheckCanAct(true))
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            App.Game.GUIFrameMgr.Active(GUIFrameID.PhoneFrame);
        }
    }

    /// <summary>
    /// The message's _int becomes the shop browser's start page, set before the frame opens.
    /// </summary>
    private void HandleShopMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bCafe)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_locked"));

            return;
        }

        if (CheckCanAct(true))
        {
            QuickParamMsg msg2 = (QuickParamMsg)msg;
            ShopBrowserFrame.Instance.startPageIndex = msg2._int;

            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            App.Game.GUIFrameMgr.Active(GUIFrameID.ShopBrowserFrame);
        }
    }

    /// <summary>
    /// Looks up the detail block in city 0 by the current shop's blockID. A missing block is logged
    /// but still stored as null in CityBlockFrame.blockToShowDetail before the mode switch. A user
    /// log entry of type 8 follows.
    /// </summary>
    private void HandleCitysMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }


        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bCity)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_locked"));

            return;
        }

        if (CheckCanAct(true))
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);

            BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
            CityBlock block = App.Game.World.GetCityByID(0).GetBlockByID(buildState.currentShop.blockID);
            if (block == null) Logger.LogError("无法找到city block, id: " +  buildState.currentShop.blockID);
            CityBlockFrame.blockToShowDetail = block;

            this.SwitchToCityMode();

            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 8, 0);
        }
    }

    /// <summary>
    /// Same as HandleCitysMsg, except the block id comes from the message and no user log is
    /// written.
    /// </summary>
    private void HandleGo2CityBlockMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        QuickParamMsg msg2 = (QuickParamMsg)msg;
        CityBlock block = App.Game.World.GetCityByID(0).GetBlockByID(msg2._int);
        if (block == null) Logger.LogError("无法找到city block, id: " + msg2._int);
        CityBlockFrame.blockToShowDetail = block;

        this.SwitchToCityMode();
    }

    /// <summary>
    /// Fades the screen in dark, then starts the state change half a second later on App.TimeClock.
    /// </summary>
    public void SwitchToCityMode()
    {
        App.Game.GUIFrameMgr.FadeInDarkScreen();
        App.TimeClock.SetTimer(0.5f, this.SwithToCityAfterTime);
    }

    /// <summary>
    /// Pushes a BuildStateParam as the waiting state under id 7, then switches to state 2 through a
    /// loading step named cityBlock that targets id 7.
    /// </summary>
    private void SwithToCityAfterTime()
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityMapsFrame);

        BuildStateParam param = new BuildStateParam();
        App.Game.GameStateMgr.PushWaitingState(7, param);
        App.Game.GameStateMgr.SwitchTo(2,
            new LoadingStateParam("cityBlock", 7, true));
    }

    /// <summary>
    /// Returns true whatever bShowHint holds.
    /// </summary>
    private bool CheckCanAct(bool bShowHint = true)
    {
        return true;
    }
    #endregion

    /// <summary>
    /// Each handler is keyed by SysUtil.StringToHash of its exact message name, so case matters:
    /// startRecruitMsg and clickDecoEffectMsg start in lower case. Every pair added here is removed
    /// by the same name and delegate in UnRegisterHandlers.
    /// </summary>
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnSingleAttackMsg"), BtnChallegeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnSettingMsg"), BtnSettingMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnShowBoxesMsg"), ShowBoxes);
        mgr.RegisterHandler(SysUtil.StringToHash("CheckPhoneMsg"), HandleCheckPhoneMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("StartRunShopMsg"), HandleStartRunShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtncheckShopDetailMsg"), HandleShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCitysMsg"), HandleCitysMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("PlayerRoleDetailMsg"), HandlePlayerRoleDetailMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowPediaMsg"), HandleShowPediaMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("Adv2ManaMsg"), HandleAdv2ManaMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SignInRewardMsg"), HandleSignInRewardMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickTaskMsg"), HandleDailyTaskMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowRankMsg"), HandleShowRankMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowAchieveMsg"), HandleShowAchieveMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickAdvBtn1Msg"), HandleClickAdvBtn1Msg);
        mgr.RegisterHandler(SysUtil.StringToHash("OpenDebugToolMsg"), HandleOpenDebugToolMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BuyPowerMsg"), HandleBuyPowerMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BuyCoinMsg"), HandleBuyCoinMsgMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BuyManaMsg"), HandleBuyManaMsgMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("CookTrainMsg"), HandleCookTrainMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnSelectShopMsg"), HandleSelectShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("Go2KitchenMsg"), HandleGo2KitchenMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowNextShopLevelInfoMsg"), HandleShowNextShopLevelInfoMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ViewLearnedDishesMsg"), HandleViewLearnedDishesMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickPlayerAttributeMsg"), HandleClickPlayerAttributeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowBodyOptionsMsg"), HandleShowBodyOptionsMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SelectBodyPartMsg"), HandleSelectBodyPartMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnBagMsg"), HandleBtnBtnMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickMarketMsg"), HandleClickMarketMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("TryNewShopMsg"), HandleTryNewShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("TryNewEmployeeMsg"), HandleTry2SearchNewEmployeeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("startRecruitMsg"), StartRecruitMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ConfirmShopTypeMsg"), HandleConfirmShopTypeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopTypeSelectedMsg"), HandleShopTypeSelectedMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), HandleSelectEmployeeMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketBuyItemMsg"), HandleMarketBuyItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketClickItemMsg"), HandleMarketClickItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketAddToCartMsg"), HandleMarketAddToCartMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketShowCartMsg"), HandleMarketShowCartMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketRemoveCartItemMsg"), HandleMarketRemoveCartItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketAddCartItemCountMsg"), HandleMarketAddCartItemCountMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketMinusCartItemCountMsg"), HandleMarketMinusCartItemCountMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketChangeAddressMsg"), HandleMarketChangeAddressMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShopSelectedMsg"), HandleShopSelectedMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ConfirmShopMsg"), HandleConfirmShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("CancelShopMsg"), HandleCancelShopMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("DirectBuyItemMsg"), HandleDirectBuyItemMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("MarketRefreshMsg"), HandleMarketRefreshMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BuyIAPItemMsg"), HandleBuyIAPItemMsgMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickBankAdvBoxMsg"), HandleClickBankAdvBoxMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("OnBankGetAdvBoxMsg"), OnAdvCompletedForBankAdvBox);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickBankDiamondBoxMsg"), HandleClickBankDiamondBoxMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("OnRecruitByAdvMsg"), OnConfirmSearchingNewEmployeeByAdv);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickPosterMsg"), HandleClickPosterMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickRoomMsg"), HandleClickRoomMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BuyDecoMsg"), HandleBuyDecoMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnRoomMsg"), BtnRoomMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("clickDecoEffectMsg"), clickDecoEffectMsg);
    }

    /// <summary>
    /// Mirrors RegisterHandlers pair for pair. A handler added there without a matching line here
    /// would stay bound to the manager after this frame unregisters.
    /// </summary>
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSingleAttackMsg"), BtnChallegeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSettingMsg"), BtnSettingMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnShowBoxesMsg"), ShowBoxes);
        mgr.UnRegisterHandler(SysUtil.StringToHash("CheckPhoneMsg"), HandleCheckPhoneMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("StartRunShopMsg"), HandleStartRunShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtncheckShopDetailMsg"), HandleShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCitysMsg"), HandleCitysMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("PlayerRoleDetailMsg"), HandlePlayerRoleDetailMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("OpenDebugToolMsg"), HandleOpenDebugToolMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("Adv2ManaMsg"), HandleAdv2ManaMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SignInRewardMsg"), HandleSignInRewardMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickTaskMsg"), HandleDailyTaskMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowRankMsg"), HandleShowRankMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowAchieveMsg"), HandleShowAchieveMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickAdvBtn1Msg"), HandleClickAdvBtn1Msg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowPediaMsg"), HandleShowPediaMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BuyPowerMsg"), HandleBuyPowerMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BuyCoinMsg"), HandleBuyCoinMsgMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BuyManaMsg"), HandleBuyManaMsgMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("CookTrainMsg"), HandleCookTrainMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSelectShopMsg"), HandleSelectShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("Go2KitchenMsg"), HandleGo2KitchenMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowNextShopLevelInfoMsg"), HandleShowNextShopLevelInfoMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ViewLearnedDishesMsg"), HandleViewLearnedDishesMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickPlayerAttributeMsg"), HandleClickPlayerAttributeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowBodyOptionsMsg"), HandleShowBodyOptionsMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SelectBodyPartMsg"), HandleSelectBodyPartMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnBagMsg"), HandleBtnBtnMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickMarketMsg"), HandleClickMarketMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("TryNewShopMsg"), HandleTryNewShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("TryNewEmployeeMsg"), HandleTry2SearchNewEmployeeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("startRecruitMsg"), StartRecruitMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ConfirmShopTypeMsg"), HandleConfirmShopTypeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopTypeSelectedMsg"), HandleShopTypeSelectedMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), HandleSelectEmployeeMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketBuyItemMsg"), HandleMarketBuyItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketClickItemMsg"), HandleMarketClickItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketAddToCartMsg"), HandleMarketAddToCartMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketShowCartMsg"), HandleMarketShowCartMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketRemoveCartItemMsg"), HandleMarketRemoveCartItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketAddCartItemCountMsg"), HandleMarketAddCartItemCountMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketMinusCartItemCountMsg"), HandleMarketMinusCartItemCountMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketChangeAddressMsg"), HandleMarketChangeAddressMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShopSelectedMsg"), HandleShopSelectedMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ConfirmShopMsg"), HandleConfirmShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("CancelShopMsg"), HandleCancelShopMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DirectBuyItemMsg"), HandleDirectBuyItemMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("MarketRefreshMsg"), HandleMarketRefreshMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BuyIAPItemMsg"), HandleBuyIAPItemMsgMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickBankAdvBoxMsg"), HandleClickBankAdvBoxMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("OnBankGetAdvBoxMsg"), OnAdvCompletedForBankAdvBox);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickBankDiamondBoxMsg"), HandleClickBankDiamondBoxMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("OnRecruitByAdvMsg"), OnConfirmSearchingNewEmployeeByAdv);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickPosterMsg"), HandleClickPosterMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickRoomMsg"), HandleClickRoomMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BuyDecoMsg"), HandleBuyDecoMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnRoomMsg"), BtnRoomMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("clickDecoEffectMsg"), clickDecoEffectMsg);
    }

    /// <summary>
    /// Ignored while a newbie guide runs. Otherwise it opens the bank market page through the
    /// wrapper's ChangeFrame, with startPageIndex 0 and startMarketIndex set to the bank.
    /// </summary>
    private void HandleBuyCoinMsgMsg(GUIMsg msg)
    {
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            return;
        }
        this.startPageIndex = 0;
        this.startMarketIndex = Market.ShopType.bank;
        this.CallWapperFunction("ChangeFrame", null);
    }

    /// <summary>
    /// Performs the same steps as HandleBuyCoinMsgMsg and Go2BuyEnergy.
    /// </summary>
    private void HandleBuyPowerMsg(GUIMsg msg)
    {
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            return;
        }
        this.startPageIndex = 0;
        this.startMarketIndex = Market.ShopType.bank;
        this.CallWapperFunction("ChangeFrame", null);
    }

    /// <summary>
    /// The static IAPShopFrame.startPageIndex is 0 when IsIAPEnabled and 1 otherwise, and it is set
    /// before that frame opens.
    /// </summary>
    private void HandleBuyManaMsgMsg(GUIMsg msg)
    {
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            return;
        }

        IAPShopFrame.startPageIndex = App.Game.IsIAPEnabled ? 0 : 1;
        App.Game.GUIFrameMgr.Active(GUIFrameID.IAPShopFrame);
    }

    /// <summary>
    /// Asks the wrapper to refresh the current shop and then its next-level info.
    /// </summary>
    public void RefreshCurrentShop()
    {
        this.CallWapperFunction("RefreshCurrentShop", null);
        this.CallWapperFunction("InitCafeNextLevelInfo", null);
    }

    /// <summary>
    /// Has no IsActive check, unlike the other handlers.
    /// </summary>
    private void HandleOpenDebugToolMsg(GUIMsg msg)
    {
        App.Game.GUIFrameMgr.Active(GUIFrameID.DebugTool);
    }

    /// <summary>
    /// The pedia must be unlocked (bPedia). Opening it writes a user log entry of type 6.
    /// </summary>
    private void HandleShowPediaMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bPedia)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_locked"));

            return;
        }

        App.Game.GUIFrameMgr.Active(GUIFrameID.PediaFrame);

        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 6, 0);
    }

    /// <summary>
    /// Swaps this frame for the player character frame.
    /// </summary>
    private void HandlePlayerRoleDetailMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
        App.Game.GUIFrameMgr.Active(GUIFrameID.PlayerCharacterFrame);
    }

    private void ShowBoxes(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("ShowBoxes", null);
    }

    /// <summary>
    /// Starting a shop day passes through several gates in order. WorldEventFrame must not be open.
    /// An online session must have connected within the last 30 minutes unless a guide runs. Some
    /// stamina must be left. The menu checks must pass. Only then is the Daily battle type set and
    /// InstanceDetail opened.
    /// </summary>
    private void HandleStartRunShopMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.WorldEventFrame))
        {
            return;
        }

        // Same 30-minute rule as HandleShowRankMsg, but skipped while a newbie guide runs.
        if (!App.Game.bOfflineMode && !App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            DateTime dateNow = App.TimeClock.Now;
            DateTime timeLastConnection = HttpSender.timeLastConnection;
            
            if (dateNow.Subtract(timeLastConnection).TotalMinutes >= 30)
            {
                UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_reconnect"), OnConfirmRelogin);

                return;
            }
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.IsAnyStemina())
        {
            // With no stamina left, owning item 114003 or 114004 leads to the use-item dialog.
            // Otherwise, while guide 52113 is not done, one 114003 is granted and the same dialog
            // is shown. After that guide is done, the buy dialog is shown instead.
            if (user.HasBagItem(114003) || user.HasBagItem(114004))
            {
                UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_notEnoughtEnergy_useItem"),
                    Go2UseEnergyItem);
            }
            else if (!App.Game.NewbieGuideMgr.IsGuideDone(52113))
            {
                // The item is added before the dialog, so Go2UseEnergyItem, which starts guide
                // 52113 while that guide is not done, finds it in the bag.
                user.AddBagItem(114003, 1);

                UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_notEnoughtEnergy_useItem"),
                  Go2UseEnergyItem);
            }
            else
            {
                UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_notEnoughtEnergy_buy"),
                  Go2BuyEnergy);
            }

            // None of the stamina branches start the day.
            return;
        }

        int dishId = 0;

        if (CheckCanAct(false))
        {
            BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);

            bool bDishNotOnMenu = false;
            // Only a company with a single shop at level 3 or below is checked for learned dishes
            // that the shop could cook but does not have on its menu.
            if (user.viewUser.myCompany.allShops.Count == 1 && buildState.currentShop.level <= 3)
            {
                // The loop has no break, so dishId ends as the last matching learned dish.
                // OnConfirmDishNotOnMenu and OnConfirmDishNotOnMenuNPCDialogueDone scan again and
                // keep the first match.
                foreach (DishLearned dish in user.viewUser.myRole.dishesLearned)
                {
                    if (buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dish.dishId))
                    {
                        dishId = dish.dishId;
                        bDishNotOnMenu = true;
                    }
                }
            }

            if (bDishNotOnMenu)
            {
                // While a guide runs, an unlisted dish does not stop the day; control falls
                // through to the empty-menu check below.
                if (App.Game.NewbieGuideMgr.IsDoingGuide == false)
                {
                    if (buildState.currentShop.dishesOnMenu.Count == 0)
                    {
                        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_noDishOnMenu"),
                            GameConfig.childhoodFriendPeopleType,
                            OnConfirmGo2Kitchen);
                    }
                    else
                    {
                        DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(dishId);
                        UIUtil.ShowNPCDialog(string.Format(App.StringResCtrl.GetMutiText("dlg_hint_newDishNotOnMenu"), dishConfig.Name),
                            GameConfig.childhoodFriendPeopleType,
                            OnConfirmDishNotOnMenu);
                    }

                    return;
                }
            }
            else
            {
               // For shop type 40004, a menu whose only dish has type 51043 blocks the start with
               // a toast. Because this else-if is chained, the empty-menu dialog below it is
               // reached only when the first condition is false.
               if (buildState.currentShop.dishesOnMenu.Count == 1 && buildState.currentShop.type == 40004)
                {
                    if (buildState.currentShop.dishesOnMenu[0].type == 51043)
                    {
                        UIUtil.ShowToast("呃，烘焙店也不能只卖饮料吧？");

                        return;
                    }
                }
                else if (buildState.currentShop.dishesOnMenu.Count == 0)
                {
                    UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_noDishOnMenu"),
                        GameConfig.childhoodFriendPeopleType,
                        OnConfirmGo2Kitchen);

                    return;
                }
            }

            // Catches an empty menu that slipped past the checks above, such as during a guide.
            // The dialog has no callback here.
            if (buildState.currentShop.dishesOnMenu.Count == 0)
            {
                UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_noDishOnMenu"), GameConfig.childhoodFriendPeopleType, null);
                return;
            }

            // The battle type is set before InstanceDetail opens.
            BattleState.currentBattleType = BattleState.BattleType.BattleType_Daily;

            App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            App.Game.GUIFrameMgr.Active(GUIFrameID.InstanceDetail);
            return;
        }

        UIUtil.ShowCommonDialog("睡上一整天?", OnConfirmSleep, null);
    }

    /// <summary>
    /// Opens the bag once guide 52113 is done; before that, it starts guide 52113 instead.
    /// </summary>
    private void Go2UseEnergyItem()
    {
        if (App.Game.NewbieGuideMgr.IsGuideDone(52113))
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.BagFrame);
        }
        else
        {
            App.Game.NewbieGuideMgr.ActiveGuides(52113);

        }

    }

    /// <summary>
    /// Same bank shortcut as HandleBuyPowerMsg, used as the confirm action of the buy-energy
    /// dialog.
    /// </summary>
    private void Go2BuyEnergy()
    {
        this.startPageIndex = 0;
        this.startMarketIndex = Market.ShopType.bank;
        this.CallWapperFunction("ChangeFrame", null);
    }

    /// <summary>
    /// Finds the first learned dish that is possible but not on the menu, under the same
    /// single-shop, level 3 or below rule. If none matches, dishId stays 0. GetNotOnMenuIngredient
    /// returns an ingredient card id and a mana cost through out. The NPC line is shown only when
    /// both are above 0, and it uses one verb for a cost of 1 and another for any higher cost.
    /// </summary>
    private void OnConfirmDishNotOnMenu()
    {
        int dishId = 0;
        BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (user.viewUser.myCompany.allShops.Count == 1 && buildState.currentShop.level <= 3)
        {
            foreach (DishLearned dish in user.viewUser.myRole.dishesLearned)
            {
                if (buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dish.dishId))
                {
                    dishId = dish.dishId;

                    break;
                }
            }
        }

        DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(dishId);
        if (dishConfig != null)
        {
            int manaCost;
            int dishNotOnMenuIngredientCardId = dishConfig.GetNotOnMenuIngredient(buildState.currentShop, out manaCost);
            if (dishNotOnMenuIngredientCardId > 0 && manaCost > 0)
            {
                IngredientConfig ingredientConfig = App.Game.GDHolder.GetIngredientConfig(dishNotOnMenuIngredientCardId);
                string action = manaCost == 1 ? "购买" : "配置";
                UIUtil.ShowNPCDialog(dishConfig.Name + "需要先" + GameConfig.highLightColorCode + action + ingredientConfig.Name,
                    GameConfig.childhoodFriendPeopleType,
                    OnConfirmDishNotOnMenuNPCDialogueDone);
            }
        }
    }

    /// <summary>
    /// Repeats the scan from OnConfirmDishNotOnMenu, so the same dish and ingredient are picked. A
    /// cost of 1 prepares guide 70001 with InitBuyIngredientlNBG, and any higher cost prepares
    /// 70002 with InitSetIngredientlNBG. The Init call runs before ActiveGuides so the guide starts
    /// with the ingredient id set.
    /// </summary>
    private void OnConfirmDishNotOnMenuNPCDialogueDone()
    {
        BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int dishId = 0;
        if (user.viewUser.myCompany.allShops.Count == 1 && buildState.currentShop.level <= 3)
        {
            foreach (DishLearned dish in user.viewUser.myRole.dishesLearned)
            {
                if (buildState.currentShop.dishesPossbileBySkillButNotOnMenu.Contains(dish.dishId))
                {
                    dishId = dish.dishId;

                    break;
                }
            }
        }

        DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(dishId);
        if (dishConfig != null)
        {
            int manaCost;
            int dishNotOnMenuIngredientCardId = dishConfig.GetNotOnMenuIngredient(buildState.currentShop, out manaCost);
            if (dishNotOnMenuIngredientCardId > 0 && manaCost > 0)
            {
                int idOfNbg = 0;
                if (manaCost == 1)
                {
                    idOfNbg = 70001;
                    App.Game.NewbieGuideMgr.InitBuyIngredientlNBG(dishNotOnMenuIngredientCardId);
                }
                else
                {
                    idOfNbg = 70002;
                    App.Game.NewbieGuideMgr.InitSetIngredientlNBG(dishNotOnMenuIngredientCardId);
                }

                App.Game.NewbieGuideMgr.ActiveGuides(idOfNbg);
            }
        }
    }

    /// <summary>
    /// Does nothing when there is no current shop. A shop under decoration gets a toast. Types
    /// 40003 and 40004 each have their own kitchen frame, which is opened before this frame closes.
    /// Any other type gets a toast instead.
    /// </summary>
    private void OnConfirmGo2Kitchen()
    {
        BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
        if (buildState.currentShop != null)
        {
            if (DataSysShop.IsShopInDecorating(buildState.currentShop))
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_cafeInDecoration"));

                return;
            }
            else if (buildState.currentShop.type == 40003)
            {
                App.Game.GUIFrameMgr.Active(GUIFrameID.ShopKitchenFrame40003);
                App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            }
            else if (buildState.currentShop.type == 40004)
            {
                App.Game.GUIFrameMgr.Active(GUIFrameID.ShopKitchenFrame40004);
                App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame);
            }
            else
            {
                UIUtil.ShowToast("店铺类型" + buildState.currentShop.type + "的厨房UI未制作");
            }
        }
    }

    /// <summary>
    /// Darkens the screen and calls World.TimeElipse before the reload. It then pushes a
    /// BuildStateParam under id 5 and switches to state 2 through a loading step named main.
    /// </summary>
    private void OnConfirmSleep()
    {
        App.Game.GUIFrameMgr.FadeInDarkScreen();
        App.Game.World.TimeElipse();

        BuildStateParam param = new BuildStateParam();
        App.Game.GameStateMgr.PushWaitingState(5, param);
        App.Game.GameStateMgr.SwitchTo(2,
            new LoadingStateParam("main", 5, true));
    }

    public void ShowButtons(bool bShow)
    {
    }

    /// <summary>
    /// Stores the world's current day in currentDay.
    /// </summary>
    public void OnNewDay()
    {
        currentDay = App.Game.World.Day;
    }

    /// <summary>
    /// Runs only when no training is in progress and its result has not been handled. The triggered
    /// flag is set first, so a second call does nothing. The dish is learned only if a DishConfig
    /// exists for cookTrainObjective. The end time is stored in ticks, and ShowNewCookTrain
    /// measures the gap to the next offer from it.
    /// </summary>
    public void ShowCookTrainResult()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if ((!user.viewUser.bInCookTrain) && (!user.viewUser.bCookTrainResultTriggered))
        {
            user.viewUser.bCookTrainResultTriggered = true;
            if (App.Game.GDHolder.GetDishConfig(user.viewUser.cookTrainObjective) != null)
            {
                user.viewUser.LearnDish(user.viewUser.cookTrainObjective);
                user.OnDishLearned(user.viewUser.cookTrainObjective, true);
            }

            DateTime dateNow = App.TimeClock.Now;
            user.viewUser.lastCookTrainEndTick = dateNow.Ticks;

            // Clears any pending offer, then saves the world and user data.
            newCookTrainObjective = 0;
            SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }

    /// <summary>
    /// Applies each employee's finished training once. Only characters whose
    /// specialStatusJustFinished is set and whose latestSpecialStatus is 6 are handled.
    /// currentTrainType selects the outcome, a completion toast reports it, and the flag is cleared
    /// afterwards.
    /// </summary>
    public void ShowManageTrainResult()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        foreach (PBViewEmployee employee in user.viewUser.myCompany.allEmployees)
        {
            Sandbox.Character employeeDetail = App.Game.World.GetCharacterByID(employee.characterId);

            if (employeeDetail != null)
            {

                if (employeeDetail.specialStatusJustFinished && employeeDetail.latestSpecialStatus == 6)
                {
                    string text = "";
                    // 岗位深造
                    if (employeeDetail.currentTrainType == 0)
                    {
                        // The skill config is read before UpgradeManageSkill, so the toast adds 1
                        // to the level it held before the upgrade.
                        SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(employeeDetail.manageSkillInTrainning);

                        employeeDetail.UpgradeManageSkill(employeeDetail.manageSkillInTrainning);

                        text = employeeDetail.GetFullName() + "完成深造：" + skillConfig.Name + " LV." + (skillConfig.level + 1);
                    }
                    //特征参悟
                    else if (employeeDetail.currentTrainType == 1)
                    {
                        bool bFound = false;
                        int newSkillId = 0;
                        int totalTryCount = 0;
                        // Draws ids until one the employee lacks appears. Once totalTryCount
                        // passes 20 the loop ends with id 0, which happens on the 21st attempt
                        // whether or not that attempt found a new id. An id with no SkillConfig
                        // leaves the manageSkills list unchanged and yields the nothing-gained
                        // text.
                        while (!bFound)
                        {
                            newSkillId = employeeDetail.GenerateManangeSkillIDByAttributes(employeeDetail.disposition, employeeDetail.charm, employeeDetail.goodness, 1);
                            if (!employeeDetail.manageSkills.Contains(newSkillId))
                            {
                                bFound = true;
                            }

                            totalTryCount++;
                            if (totalTryCount > 20)
                            {
                                newSkillId = 0;
                                bFound = true;
                            }
                        }

                        SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(newSkillId);
                        if (skillConfig != null)
                        {
                            employeeDetail.manageSkills.Add(newSkillId);

                            text = employeeDetail.GetFullName() + "完成培训，获得了新特征：" + skillConfig.Name;
                        }
                        else
                        {
                            text = employeeDetail.GetFullName() + "完成了培训，但一无所获";
                        }
                    }
                    //改良脾性
                    else if (employeeDetail.currentTrainType > 1 && employeeDetail.currentTrainType < 6)
                    {
                        // Types 2 and 3 raise or lower goodness by 1, and types 4 and 5 raise or
                        // lower disposition by 1.
                        if (employeeDetail.currentTrainType == 2)
                        {
                            employeeDetail.goodness++;

                            text = employeeDetail.GetFullName() + "完成了培训，立场变的更无私了";
                        }
                        else if (employeeDetail.currentTrainType == 3)
                        {
                            employeeDetail.goodness--;

                            text = employeeDetail.GetFullName() + "完成了培训，立场变的更自私了";
                        }
                        else if (employeeDetail.currentTrainType == 4)
                        {
                            employeeDetail.disposition++;

                            text = employeeDetail.GetFullName() + "完成了培训，性格变的更主动了";
                        }
                        else if (employeeDetail.currentTrainType == 5)
                        {
                            employeeDetail.disposition--;

                            text = employeeDetail.GetFullName() + "完成了培训，性格变的更被动了";
                        }

                        //如果出现不符合条件的负面能力，有一定几率去掉
                        int featuresNotMeetConditions = 0;
                        // Looks for the first negative skill whose conditions are no longer met
                        // and passes a Dice(30) roll. The break stops the scan, so at most one
                        // skill is removed per training. The removal happens after the foreach
                        // because changing manageSkills inside the loop would break the
                        // enumeration.
                        foreach (var feature in employeeDetail.manageSkills)
                        {
                            SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(feature);
                            if (skillConfig != null && !skillConfig.bPositive)
                            {
                                if (!employeeDetail.IsSkillMeetConditions(feature) && Sandbox.World.Dice(30))
                                {
                                    featuresNotMeetConditions = feature;

                                    break;
                                }
                            }
                        }

                        if (featuresNotMeetConditions > 0)
                        {
                            employeeDetail.manageSkills.Remove(featuresNotMeetConditions);
                        }
                    }
                    //性格参悟
                    else if (employeeDetail.currentTrainType == 6)
                    {
                        // Sets the chance for a new trait: 30 with no skills, 20 with one and 0
                        // with two or more. The chance is passed to Sandbox.World.Dice, and no
                        // check for a duplicate id is made here.
                        int addPercent = 20;
                        if (employeeDetail.manageSkills.Count >= 2)
                        {
                            addPercent = 0;
                        }
                        else if (employeeDetail.manageSkills.Count == 0)
                        {
                            addPercent = 30;
                        }

                        if (Sandbox.World.Dice(addPercent))
                        {
                            int newSkillId = employeeDetail.GenerateManangeSkillIDByAttributes(employeeDetail.disposition, employeeDetail.charm, employeeDetail.goodness, 1);
                            SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(newSkillId);
                            if (skillConfig != null)
                            {
                                employeeDetail.manageSkills.Add(newSkillId);

                                text = employeeDetail.GetFullName() + "完成培训，获得了新特征：" + skillConfig.Name;
                            }
                            else
                            {
                                text = employeeDetail.GetFullName() + "完成了培训，但一无所获";
                            }
                        }
                        else
                        {
                            text = employeeDetail.GetFullName() + "完成了培训，但一无所获";
                        }
                    }
                    //性格重塑
                    else if (employeeDetail.currentTrainType == 7)
                    {
                        // Resets disposition and goodness to half of their maximums using integer
                        // division, so a maximum of 9 gives 4, and removes every skill.
                        employeeDetail.disposition = Sandbox.Character.max_disposition / 2;
                        employeeDetail.goodness = Sandbox.Character.max_goodness / 2;
                        employeeDetail.manageSkills.Clear();

                        text = employeeDetail.GetFullName() + "完成了培训，性格、立场与特征都发生了重大变化";
                    }

                    // Any other train type leaves text empty, but the flag is still cleared and
                    // the toast still shown.
                    employeeDetail.specialStatusJustFinished = false;

                    UIUtil.ShowCompeleteToast(text);
                }
            }
        }
    }

    /// <summary>
    /// Dish id of the training currently on offer; 0 means no offer. ShowNewCookTrain sets it.
    /// HandleCookTrainMsg, OnTrainHintDialogDone and OnConfirmStartCookTrain read it.
    /// ShowCookTrainResult and ShowNewCookTrain reset it to 0.
    /// </summary>
    public int newCookTrainObjective = 0;
    /// <summary>
    /// A training in progress is reported by name. Otherwise a pending offer is shown with its
    /// length in whole hours, using integer division, so 150 minutes reads as 2 hours. With no
    /// offer pending, the GetDishConfig lookup for 0 decides whether anything is shown.
    /// </summary>
    private void HandleCookTrainMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if (user.viewUser.bInCookTrain)
        {
            DishConfig cf4Train = App.Game.GDHolder.GetDishConfig(user.viewUser.cookTrainObjective);
            UIUtil.ShowToast("正在接受培训：" + GameConfig.highLightColorCode + cf4Train.Name);
            return;
        }

        DishConfig config = App.Game.GDHolder.GetDishConfig(newCookTrainObjective);
        if (config != null)
        {
            int hour = config.GetTrainMinute() / 60;
            UIUtil.ShowCommonDialog(
                "免费的厨艺培训：" + GameConfig.highLightColorCode + config.Name + "[-]，需要耗费 " + GameConfig.highLightColorCode + hour + "小时[-]， 是否参加？",
                OnConfirmStartCookTrain);
        }
    }

    /// <summary>
    /// Reads the training length from the offered dish's config again, starts the training, and
    /// then runs the newbie guide check.
    /// </summary>
    private void OnConfirmStartCookTrain()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int trainMinute = App.Game.GDHolder.GetDishConfig(newCookTrainObjective).GetTrainMinute();
        user.StartNewCookTrain(newCookTrainObjective, trainMinute);
        Check2StartNBGAfterTrainStart();
    }

    /// <summary>
    /// Returns without an offer while a training runs, after an offer has already been made today,
    /// or while UnlockNotification is open. The offer needs both a long enough gap since the last
    /// training ended and a Dice(20) roll, and the guide's special day passes both tests.
    /// </summary>
    public void ShowNewCookTrain()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (user.viewUser.bInCookTrain)
        {
            return;
        }
        if (user.viewUser.bTrainOrAdvAskedToday)
        {
            return;
        }
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.UnlockNotification))
        {
            return;
        }

        newCookTrainObjective = 0;
        DateTime dateNow = App.TimeClock.Now;
        // When no training has ever ended, lastCookTrainEndTick is 0 and the gap is measured from
        // 1 January of year 1, so the time test passes.
        DateTime lastTrainEnd = new DateTime(user.viewUser.lastCookTrainEndTick);
        bool bNewbieDay = App.Game.NewbieGuideMgr.bEnable && (App.Game.World.Year == 1 && App.Game.World.Month == 1 && App.Game.World.Day == 5);
        // The single | does not short-circuit, so Dice(20) is rolled even on the newbie day,
        // though its result does not matter then.
        if ((dateNow.Subtract(lastTrainEnd).TotalMinutes >= GameConfig.minutesBetween2CookTrain | bNewbieDay) && (Sandbox.World.Dice(20) | bNewbieDay))
        {
            List<BagItemConfig> allDishBooks = App.Game.GDHolder.GetAllDishBookConfig();
            List<BagItemConfig> candidates = new List<BagItemConfig>();
            BuildState buildState = (App.Game.GameStateMgr.ActiveState as BuildState);
            PBViewShop shop = null;
            if (buildState != null)
            {
                shop = buildState.currentShop;
            }

            // A book qualifies only when its dish is unlearned and has rareness below 2. Books for
            // the current shop's type pass a Dice(80) roll and books for other types a Dice(10)
            // roll. With no current shop each qualifying book passes on Dice(50).
            foreach (BagItemConfig book in allDishBooks)
            {
                if (!user.IsDishLearned(book.effectParam1))
                {
                    DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(book.effectParam1);
                    if (dishConfig != null && dishConfig.rareness < 2)
                    {
                        if (shop != null)
                        {
                            if (dishConfig.shopID == shop.type)
                            {
                                if (Sandbox.World.Dice(80))
                                {
                                    candidates.Add(book);
                                }
                            }
                            else if (Sandbox.World.Dice(10))
                            {
                                candidates.Add(book);
                            }
                        }
                        else if (Sandbox.World.Dice(50))
                        {
                            candidates.Add(book);
                        }
                    }
                }
            }

            if (candidates.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so every index from 0
                // to Count - 1 can be picked.
                int index = UnityEngine.Random.Range(0, candidates.Count);
                BagItemConfig selectedBook = candidates[index];
                if (selectedBook != null)
                {
                    newCookTrainObjective = selectedBook.effectParam1;
                    // On the newbie day the pick is replaced by dish 52206, but only after at
                    // least one candidate was found.
                    if (bNewbieDay)
                    {
                        newCookTrainObjective = 52206;
                    }

                    DishConfig trainDish = App.Game.GDHolder.GetDishConfig(newCookTrainObjective);
                    string text = "我司正在举行厨艺：" + GameConfig.highLightColorCode + trainDish.Name + "[-]的培训，有兴趣参加么？";
                    // Marks today's offer as made before the dialog, so a later call on the same
                    // day returns early even if the player declines.
                    user.viewUser.bTrainOrAdvAskedToday = true;
                    this.CallWapperFunction("RefreshNewCookTrain", null);
                    UIUtil.ShowNPCDialog(text, GameConfig.foodAssoPeopleType, OnTrainHintDialogDone);
                }
            }
        }
    }

    /// <summary>
    /// Same dialog as HandleCookTrainMsg, but with a cancel action, so declining reaches
    /// OnCancelCookTrain.
    /// </summary>
    private void OnTrainHintDialogDone()
    {
        DishConfig config = App.Game.GDHolder.GetDishConfig(newCookTrainObjective);
        if (config != null)
        {
            int hour = config.GetTrainMinute() / 60;
            UIUtil.ShowCommonDialog(
                "免费的厨艺培训：" + GameConfig.highLightColorCode + config.Name + "[-]，需要耗费" + GameConfig.highLightColorCode + hour + "小时[-]， 是否参加？",
                OnConfirmStartCookTrain, OnCancelCookTrain);
        }
    }

    /// <summary>
    /// Declining still leads to Check2StartNBGAfterTrainStart, so both answers end in the same
    /// guide check.
    /// </summary>
    private void OnCancelCookTrain()
    {
        UIUtil.ShowNPCDialog("不感兴趣么？或许下次吧", GameConfig.foodAssoPeopleType, Check2StartNBGAfterTrainStart);
    }

    /// <summary>
    /// Acts only with guides enabled, on year 1, month 1, day 5, and when no guide is active
    /// (ActiveIndex -1). Guide 52041 runs while bAchievePlayed is false; otherwise guide 52036
    /// runs.
    /// </summary>
    private void Check2StartNBGAfterTrainStart()
    {
        if (App.Game.NewbieGuideMgr.bEnable
            && (App.Game.World.Year == 1 && App.Game.World.Month == 1 && App.Game.World.Day == 5)
            && App.Game.NewbieGuideMgr.ActiveIndex == -1)
        {
            if (!App.Game.NewbieGuideMgr.bAchievePlayed)
            {
                App.Game.NewbieGuideMgr.ActiveGuides(52041);
                return;
            }

            App.Game.NewbieGuideMgr.ActiveGuides(52036);
        }
    }

    private void HandleSelectShopMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
    }

    private void HandleGo2KitchenMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        OnConfirmGo2Kitchen();
    }

    /// <summary>
    /// Flips the flag and passes the new value to the wrapper, so each message toggles the
    /// next-level panel.
    /// </summary>
    private void HandleShowNextShopLevelInfoMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        bCafeBarVisible = !bCafeBarVisible;
        this.CallWapperFunction("ShowCafeNextLevelInfo", bCafeBarVisible);
    }

    private void HandleViewLearnedDishesMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        App.Game.GUIFrameMgr.Active(GUIFrameID.LearnedDishesFrame);
    }

    /// <summary>
    /// The market cart. Prices are summed from it at buy time. OnUseMoneyDone4Buy,
    /// OnUseManaDone4DirectBuyItem and OnConfirmSelectShop each clear it.
    /// </summary>
    public System.Collections.Generic.List<Market.goodsItem> purchaseItems;
    public Market.goodsItem itemInCartToModify;

    /// <summary>
    /// Set from Market.GetShop(selectedMarketType) each time the market activates.
    /// </summary>
    public Market.shopGoods curNonIngredientShop;
    /// <summary>
    /// The shop purchases are delivered to, passed to BuyItems. FindShop sets it to the build
    /// state's current shop, and OnConfirmSelectShop replaces it with the chosen shop.
    /// </summary>
    public PBViewShop curShop;
    /// <summary>
    /// Leaves curShop null when the active state is not a BuildState.
    /// </summary>
    void FindShop()
    {
        curShop = null;
        BuildState buildState= (App.Game.GameStateMgr.ActiveState as BuildState);
        if (buildState != null)
        {
            curShop = buildState.currentShop;
        }
    }
    /// <summary>
    /// Rebuilds goods2Sell for the selected market type. The ingredient shop copies
    /// Market.IngredientGoodsItems into a new list. The book store and the grocery type
    /// (IsDressStore) take freshly refreshed lists, and opening the book store records progress for
    /// daily task 5. Any other type gets an empty list. A leftover bargain wait is cleared as well.
    /// </summary>
    public void OnMarketActivated()
    {
        FindShop();
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        bWaitingForBargainResult = false;

        curNonIngredientShop = App.Game.Market.GetShop(selectedMarketType);

        goods2Sell = new List<Market.goodsItem>();
        if(IsIngredientShop)
        {
            goods2Sell.AddRange(App.Game.Market.IngredientGoodsItems);
        }
        else if (IsbookStore)
        {
            goods2Sell = App.Game.Market.RefreshBookShop();
            user.UpdateDailyTaskStatus(5, 1);
        }
        else if(IsDressStore)
        {
            goods2Sell = App.Game.Market.RefreshDressShop();
        }
    }

    /// <summary>
    /// Replaced by OnMarketActivated and by OnUseManaDone4RefreshMarket. Goods2Sell exposes it
    /// without a setter.
    /// </summary>
    private System.Collections.Generic.List<Market.goodsItem> goods2Sell;
    public System.Collections.Generic.List<Market.goodsItem> Goods2Sell
    {
        get { return goods2Sell; }
    }

    /// <summary>
    /// Reset to -1 in Active. Each Is property below compares it with one Market.ShopType constant;
    /// IsDressStore is true for ShopType.grocery.
    /// </summary>
    public int selectedMarketType = -1;
    public bool IsIngredientShop
    {
        get
        {
            return selectedMarketType == Market.ShopType.ingredientShop;
        }
    }
    public bool IsTemplLabor
    {
        get
        {
            return selectedMarketType == Market.ShopType.laborMarket;
        }
    }
    public bool IsbookStore
    {
        get
        {
            return selectedMarketType == Market.ShopType.bookStore;
        }
    }
    public bool IsDressStore
    {
        get
        {
            return selectedMarketType == Market.ShopType.grocery;
        }
    }
    public bool IsBank
    {
        get
        {
            return selectedMarketType == Market.ShopType.bank;
        }
    }

    /// <summary>
    /// True from OnBarginConfirm until DoBuyAfterBargain or the next OnMarketActivated.
    /// </summary>
    public bool bWaitingForBargainResult = false;
    /// <summary>
    /// Cart total stored by HandleMarketBuyItemMsg. The bargain and buy callbacks read it after
    /// their dialogs close, so it must not change until the purchase finishes.
    /// </summary>
    int totalPrice = 0;
    /// <summary>
    /// Copied from BargainFrame in DoBuyAfterBargain. Each step takes 5% off the price, and values
    /// 0 to 3 each have their own message.
    /// </summary>
    public int bargainResult = 0;
    /// <summary>
    /// Needs a non-empty cart. The total sums GetRealPrice times count, so an item at 30 and two
    /// items at 15 give 60. The funds check uses the full total. With bargaining unlocked and a
    /// total of 50 or more the bargain dialog opens; otherwise DoBuy pays the full total. With a
    /// total of 49 the purchase goes straight to DoBuy.
    /// </summary>
    private void HandleMarketBuyItemMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        if (purchaseItems.Count == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("mf_p1_noItemInCart"));
            return;
        }

        // This local shadows the field; the field is updated from it further down.
        int totalPrice = 0;
        foreach (Market.goodsItem item in purchaseItems)
        {
            totalPrice += (item.GetRealPrice() * item.count);
        }

        // Writes a user log entry of type 863, 864 or 865 depending on the store; other market
        // types write none.
        if (IsbookStore)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 863, 0);
        }
        else if (IsIngredientShop)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 864, 0);
        }
        else if (IsDressStore)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 865, 0);
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int conversationId = 8002;

        this.totalPrice = totalPrice;

        if (!user.CheckEnoughMoney(this.totalPrice))
        {
            return;
        }

        if (user.viewUser.bBargain && totalPrice >= 50)
        {
            UIUtil.ShowNPCDialog(conversationId,
                                 19996,
                                 OnBarginConfirm,
                                 this.totalPrice);
        }
        else
        {
            DoBuy(this.totalPrice);
        }

        Instance.UpdateTaskBar();
    }

    /// <summary>
    /// BargainFrame is given goal 32016, role 0 and a result of -1 before it opens.
    /// </summary>
    private void OnBarginConfirm()
    {
        this.bWaitingForBargainResult = true;

        BargainFrame.instance.goalId = 32016;
        BargainFrame.instance.roleId = 0;
        BargainFrame.instance.result = -1;
        App.Game.GUIFrameMgr.Active(GUIFrameID.BargainFrame);
    }

    /// <summary>
    /// Pays the full stored total without any discount.
    /// </summary>
    private void OnEnemyBuy()
    {
        DoBuy(this.totalPrice);
    }

    private void OnBarginCancel()
    {
        DoBuy(this.totalPrice);
    }

    /// <summary>
    /// Reads the bargain result and closes BargainFrame. The price is floor(total × (1 − result ×
    /// 0.05)): a total of 70 with result 1 gives 66.5 and so 66. A result outside 0 to 3 leaves the
    /// text empty, and a result of -1 raises the price by 5%. The ingredient shop appends a
    /// delivery note.
    /// </summary>
    public void DoBuyAfterBargain()
    {
        this.bargainResult = BargainFrame.instance.result;
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.BargainFrame);


        this.bWaitingForBargainResult = false;

        float rate = (1f - this.bargainResult * 0.05f);
        int discountPrice = Mathf.FloorToInt(this.totalPrice * rate);

        string  text = "";
        if (this.bargainResult == 0)
        {
            text = App.StringResCtrl.GetMutiText("dlg_buy_discount_1");
        }
        else if (this.bargainResult == 1)
        {
            text = App.StringResCtrl.GetMutiText("dlg_buy_discount_2");
        }
        else if (this.bargainResult == 2)
        {
            text = App.StringResCtrl.GetMutiText("dlg_buy_discount_3");
        }
        else if (this.bargainResult == 3)
        {
            text = App.StringResCtrl.GetMutiText("dlg_buy_discount_4");
        }

        text = string.Format(text, discountPrice);

        if (IsIngredientShop)
        {
            text += App.StringResCtrl.GetMutiText("dlg_buy_delivery");
        }

        UIUtil.ShowNPCDialog(text,
                             19996,
                             OnConfirmBargainResult);
    }

    /// <summary>
    /// Recomputes the discount from the same two fields, so the price paid matches the price shown
    /// only if neither field changed while the dialog was open.
    /// </summary>
    private void OnConfirmBargainResult()
    {
        float rate = (1f - this.bargainResult * 0.05f);
        int discountPrice = Mathf.FloorToInt(this.totalPrice * rate);
        DoBuy(discountPrice);
    }

    /// <summary>
    /// The whole cart is bought for price, which may be discounted; curShop and purchaseItems are
    /// read later in the callback, not here.
    /// </summary>
    private void DoBuy(int price)
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The items are handed over only in the dataChanged callback, once the server has taken
        // the money.
        user.dataChanged += OnUseMoneyDone4Buy;
        user.TryUseMoney(price);
    }

    /// <summary>
    /// BuyItems runs before the cart is cleared. Saving is skipped while a newbie guide runs.
    /// </summary>
    private void OnUseMoneyDone4Buy()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        user.BuyItems(curShop, purchaseItems, IsIngredientShop);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyDone"));
        App.SndMgr.Play("snd_buyItem", false);
        purchaseItems.Clear();
        this.CallWapperFunction("RefreshMarketSummary", null);
        if (!App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }


    /// <summary>
    /// Reads the item already placed in BuyItemFrame.instance. Categories 102 to 107 open the
    /// preview frame, and any other category opens BuyItemFrame.
    /// </summary>
    private void HandleMarketClickItemMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        if(BuyItemFrame.instance.item.category == 102 ||
            BuyItemFrame.instance.item.category == 103 ||
            BuyItemFrame.instance.item.category == 104 ||
            BuyItemFrame.instance.item.category == 105 ||
            BuyItemFrame.instance.item.category == 106 ||
            BuyItemFrame.instance.item.category == 107)
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.PreviewBeforeBuyFrame);
        }
        else
        App.Game.GUIFrameMgr.Active(GUIFrameID.BuyItemFrame);
    }

    /// <summary>
    /// The mana cost depends on IsIAPEnabled. OnConfirmRefreshMarket works out the same cost again
    /// rather than storing it.
    /// </summary>
    private void HandleMarketRefreshMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        string format = App.StringResCtrl.GetMutiText("sys_hint_refreshMarket");
        int cost = App.Game.IsIAPEnabled ? GameConfig.manaCostForRefreshStoreIAP : GameConfig.manaCostForRefreshStore;
        UIUtil.ShowCommonDialog(string.Format(format, cost), OnConfirmRefreshMarket);
    }

    private void OnConfirmRefreshMarket()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int cost = App.Game.IsIAPEnabled ? GameConfig.manaCostForRefreshStoreIAP : GameConfig.manaCostForRefreshStore;
        if (!user.CheckEnoughMana(cost))
        {
            return;
        }

        user.dataChanged += OnUseManaDone4RefreshMarket;
        user.TryUseMana(cost);
    }

    /// <summary>
    /// Only the book store and the grocery type are rebuilt, with the refresh flag true. Other
    /// market types keep their list, but the wrapper still refreshes the goods and the refresh
    /// info.
    /// </summary>
    private void OnUseManaDone4RefreshMarket()
    {
        if (IsbookStore)
        {
            goods2Sell = App.Game.Market.RefreshBookShop(true);
        }
        else if (IsDressStore)
        {
            goods2Sell = App.Game.Market.RefreshDressShop(true);
        }

        this.CallWapperFunction("RefreshGoods", null);
        this.CallWapperFunction("ShowGoodRefreshInfo", null);
    }

    /// <summary>
    /// Changing the delivery address needs at least two shops.
    /// </summary>
    private void HandleMarketChangeAddressMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (user.viewUser.myCompany.allShops.Count <= 1)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_only1Cafe"));
            
            return;
        }

        this.CallWapperFunction("ShowShopList", true);
    }

    /// <summary>
    /// A shop picked in the list but not yet confirmed. It becomes curShop only in
    /// OnConfirmSelectShop.
    /// </summary>
    public PBViewShop selectedShop4MarketDelivery; // 当前检视的商店
    /// <summary>
    /// Market page that ChangeFrame opens. ResetStartMarket sets it back to 0.
    /// </summary>
    public int startMarketIndex = 0;
    /// <summary>
    /// On tab 0 the message's _int is matched against each shop's blockID to pick a delivery
    /// candidate; if no shop matches, the earlier choice stays. On tab 1 it opens CheckShopFrame
    /// for the shop on that block. Other tabs do nothing.
    /// </summary>
    private void HandleShopSelectedMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        QuickParamMsg msg2 = msg as QuickParamMsg;
        if (CurrentTabIdx == 0)
        {
            foreach (PBViewShop xShop in user.viewUser.myCompany.allShops)
            {
                if (xShop.blockID == msg2._int)
                {
                    this.selectedShop4MarketDelivery = xShop;

                    break;
                }
            }
        }
        else if (CurrentTabIdx == 1)
        {
            int index2Check = msg2._int;
            CheckShopFrame.Instance.SelectedShop = user.GetShopByBlock(index2Check);
            App.Game.GUIFrameMgr.Active(GUIFrameID.CheckShopFrame);
        } 
    }

    private void HandleConfirmShopMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_changeAdress"), OnConfirmSelectShop, OnCancelSelectShop);
    }

    private void HandleCancelShopMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("ShowShopList", false);
    }

    /// <summary>
    /// Switching the delivery shop empties the cart, so no items stay queued for the previous
    /// address.
    /// </summary>
    private void OnConfirmSelectShop()
    {
        this.curShop = this.selectedShop4MarketDelivery;
        this.purchaseItems.Clear();
        this.CallWapperFunction("RefreshMarketSummary", null);
        this.CallWapperFunction("ShowShopList", false);
        this.CallWapperFunction("RefreshMarketAddress", null);
    }

    private void OnCancelSelectShop()
    {
        this.CallWapperFunction("ShowShopList", false);
    }

    private void HandleMarketRemoveCartItemMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("RemoveCartItem", null);
    }

    private void HandleMarketAddCartItemCountMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("AddCartItemCount", null);
    }

    private void HandleMarketMinusCartItemCountMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("MinusCartItem", null);
    }

    private void HandleMarketAddToCartMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("RefreshMarketUI", true);
    }

    private void HandleMarketShowCartMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("ShowCart", null);
    }

    /// <summary>
    /// Sums money from GetRealPrice and diamonds from price2, each times count. An item priced 20
    /// with price2 1 and count 3 costs 60 money and 3 diamonds. Both balances are checked before
    /// one combined TryUseMoneyAndDiamond call.
    /// </summary>
    private void HandleDirectBuyItemMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

  
        if (purchaseItems.Count == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("mf_p1_noItemInCart"));
            return;
        }

        int totalPrice = 0;
        int totalDiamonds = 0;
        foreach (Market.goodsItem item in purchaseItems)
        {
            int realPrice = item.GetRealPrice();
            totalPrice += (realPrice * item.count);
            totalDiamonds += (item.price2 * item.count);
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.CheckEnoughMoney(totalPrice))
        {
            return;
        }
        if (!user.CheckEnoughMana(totalDiamonds))
        {
            return;
        }
        user.dataChanged += OnUseManaDone4DirectBuyItem;
        user.TryUseMoneyAndDiamond(totalPrice, totalDiamonds);
    }

    /// <summary>
    /// Unlike OnUseMoneyDone4Buy, this callback saves even while a newbie guide runs.
    /// </summary>
    private void OnUseManaDone4DirectBuyItem()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        user.BuyItems(curShop, purchaseItems, IsIngredientShop);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_buyDone"));
        App.SndMgr.Play("snd_buyItem", false);
        purchaseItems.Clear();

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        this.CallWapperFunction("RefreshMarketUI", true);
        this.CallWapperFunction("RefreshMarketSummary", null);
    }

    public void RefreshMarketUI()
    {
        this.CallWapperFunction("RefreshMarketUI", true);
        this.CallWapperFunction("RefreshMarketSummary", null);
    }

    /// <summary>
    /// Collects player-usable, available shop configs the company does not yet own and takes the
    /// first one in dictionary enumeration order. The prerequisite is the shop type one below that
    /// id, owned at level 20 or higher. If the first unowned id is 40004 and the owned 40003 shop
    /// is at level 12, the toast names the 40003 shop and the rent flow does not start.
    /// </summary>
    private void HandleTryNewShopMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        Dictionary<int, ShopConfig> shopConfigDict = App.Game.GDHolder.GetAllShopConfDic();
        List<int> shopIdList = new List<int>();
        foreach (ShopConfig config in shopConfigDict.Values)
        {
            if (config.bPlayerUse && config.bAvailable)
            {
                if (!user.HasCertainCafe(config.id))
                {
                    shopIdList.Add(config.id);
                }
            }
        }

        if (shopIdList.Count > 0)
        {
            int index = shopIdList[0] - 1;
            PBViewShop shop = user.GetShopByType(index);
            // Without the prerequisite shop, its name for the toast comes from the config lookup
            // instead.
            if (shop == null || shop.level < 20)
            {
                // When the prerequisite shop is not owned, its name comes from the shop config.
                string shopName = shop != null ? shop.name : App.Game.GDHolder.GetShopConfig(index).Name;
                UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_newCafeUnlockCondition"), shopName));
                return;
            }
        }
        else
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noNewCafe4Now"));
            return;
        }

        OnPressRent();
    }

    /// <summary>
    /// Shows NPC dialog 8004 from speaker 19993 with the rent from GetNewShopRent. Its confirm
    /// opens the shop type list.
    /// </summary>
    private void OnPressRent()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int newShopRent = user.GetNewShopRent();
        UIUtil.ShowNPCDialog(8004,
                        19993,
                        OnConsiderRent,
                        newShopRent);
    }

    /// <summary>
    /// Needs a type chosen first. Hides the list and shows the monthly rent and the config's
    /// newShopCost before OnConfirmRent.
    /// </summary>
    private void HandleConfirmShopTypeMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        if (Instance.newShopType == 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseCafeTypeFirst"));

            return;
        }

        this.CallWapperFunction("ShowNewShopTypes", false);
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int newShopRent = user.GetNewShopRent();

        ShopConfig config = App.Game.GDHolder.GetShopConfig(Instance.newShopType);
        string text = string.Format("开设新的{0}，除了每月缴纳房租{1}{2}[-]，还需要投入装修资金 {3}{4:0}[-]， 想好了么？",
            config.Name, GameConfig.highLightColorCode, newShopRent.ToString(), GameConfig.highLightColorCode, 
            config.newShopCost.ToString());
        UIUtil.ShowCommonDialog(text, OnConfirmRent);
    }

    private void HandleShopTypeSelectedMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        QuickParamMsg msg2 = (QuickParamMsg)msg;

        int shopType = msg2._int;
        Instance.newShopType = shopType;

        this.CallWapperFunction("RefreshNewShopTypes", shopType);
    }

    private void OnConsiderRent()
    {
        this.CallWapperFunction("ShowNewShopTypes", true);
    }

    /// <summary>
    /// Checks the money against newShopCost before the second NPC dialog (8005), whose confirm runs
    /// OpenNewShop.
    /// </summary>
    private void OnConfirmRent()
    {
        ShopConfig config = App.Game.GDHolder.GetShopConfig(Instance.newShopType);

        if (!((DataSysUser)(App.Game.DataMgr.GetDataSys(DataSys.User))).CheckEnoughMoney(config.newShopCost))
        {
            return;
        }

        UIUtil.ShowNPCDialog(8005, 19993,
            OpenNewShop);
    }

    /// <summary>
    /// 开分店
    /// </summary>
    private void OpenNewShop()
    {
        // Looks up the config for the chosen type again to get newShopCost.
        ShopConfig config = App.Game.GDHolder.GetShopConfig(Instance.newShopType);

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        // The shop is created only in the dataChanged callback, once the server has taken the cost.
        user.dataChanged += OnUseMoneyDone4NewShop;
        user.TryUseMoney(config.newShopCost);
    }

    /// <summary>
    /// Reports achievement progress (6, 1) before the shop is created. It then creates the shop of
    /// the chosen type with its config name, rebuilds the shop list and saves.
    /// </summary>
    private void OnUseMoneyDone4NewShop()
    {
        ShopConfig config = App.Game.GDHolder.GetShopConfig(Instance.newShopType);
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        user.Check2ShowNewAchievementNotification(6, 1);
        user.CreateNewShop(Instance.newShopType, false, config.Name);

        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_newShop"), null);

        this.CallWapperFunction("InitAllShops", null);

        SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    private void HandleClickMarketMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        QuickParamMsg msg2 = (QuickParamMsg)msg;

        this.CallWapperFunction("OnSelectedMarket", msg2._int);
    }

    public void RefreshRedDots()
    {
        this.CallWapperFunction("RefreshRedDots", null);
    }

    /// <summary>
    /// Message 1 maps to item 114001 and 2 to 114002. Any other value leaves the id at 0, and the
    /// dialog shows only if a config exists for it. The id is stored for the confirm callbacks. An
    /// owned item opens its detail frame; otherwise the grocery market page opens.
    /// </summary>
    private void HandleClickPlayerAttributeMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        QuickParamMsg msg2 = (QuickParamMsg)msg;
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int id = 0;
        if (msg2._int == 1)
        {
            id = 114001;
        }
        else if (msg2._int == 2)
        {
            id = 114002;
        }

        BagItemConfig config = App.Game.GDHolder.GetBagItemConfig(id);

        
        if (config != null)
        {
            this.itemId4PlayerAttribute = id;

            bool hasItem = user.HasBagItem(config.id);
            string text = hasItem ? App.StringResCtrl.GetMutiText("sys_hint_useItem4Attribute") : App.StringResCtrl.GetMutiText("sys_hint_useItem4Attribute2Buy");
            text = string.Format(text, config.Name);
            if (hasItem)
            {
                UIUtil.ShowCommonDialog(text, OnConfirmUseItem4PlayerAttribute);
            }
            else
            {
                UIUtil.ShowCommonDialog(text, OnConfirmGo2BuyItem4PlayerAttribute);
            }
        }
    }

    /// <summary>
    /// Reset to 0 in Active. RefreshPlayerInfo needs it above 0 to play the attribute effect.
    /// </summary>
    public int itemId4PlayerAttribute = 0;
    private void OnConfirmUseItem4PlayerAttribute()
    {
        BagItemConfig config = App.Game.GDHolder.GetBagItemConfig(this.itemId4PlayerAttribute);

        BagItemDetailFrame.instance.itemCfg = config;
        App.Game.GUIFrameMgr.Active(GUIFrameID.BagItemDetailFrame);
    }
    /// <summary>
    /// Reset in Active and consumed once by RefreshPlayerInfo.
    /// </summary>
    public bool bShouldPlayVfx4ChangeAttribute = false;
    /// <summary>
    /// Opens the market on page 0 at the grocery type, where HandleClickPlayerAttributeMsg sends a
    /// player who lacks the item.
    /// </summary>
    private void OnConfirmGo2BuyItem4PlayerAttribute()
    {
        this.startPageIndex = 0;
        this.startMarketIndex = Market.ShopType.grocery;
        this.CallWapperFunction("ChangeFrame", null);
    }

    private void HandleShowBodyOptionsMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        QuickParamMsg msg2 = (QuickParamMsg)msg;
        int index = msg2._int;
        this.CallWapperFunction("ShowBodyPart", index);
    }

    private void HandleSelectBodyPartMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        QuickParamMsg msg2 = (QuickParamMsg)msg;
        int index = msg2._int;
        this.CallWapperFunction("SelectBodyPart", index);
    }

    /// <summary>
    /// The effect plays at most once per set flag, because the flag is cleared before the wrapper
    /// is asked to play it.
    /// </summary>
    public void RefreshPlayerInfo()
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("RefreshPlayerInfo", null);

        if (bShouldPlayVfx4ChangeAttribute && itemId4PlayerAttribute > 0)
        {
            bShouldPlayVfx4ChangeAttribute = false;
            this.CallWapperFunction("PendingPlayVfx4ChangeAttribute", null);
        }
    }

    private void HandleBtnBtnMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        App.Game.GUIFrameMgr.Active(GUIFrameID.BagFrame);
    }

    /// <summary>
    /// The message's _int is passed to GetEmployee and the result is placed in CheckEmployeeFrame
    /// before it opens.
    /// </summary>
    private void HandleSelectEmployeeMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        QuickParamMsg msg2 = (QuickParamMsg)msg;
        int index = msg2._int;
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        CheckEmployeeFrame.instance.currentEmployee = user.GetEmployee(index);
        App.Game.GUIFrameMgr.Active(GUIFrameID.CheckEmployeeFrame);
    }

    /// <summary>
    /// Checks in order: room for another employee under GetMaxEmployee, the recruit unlock (config
    /// 17), no search in progress, and no results waiting. Waiting results open SearchResultFrame
    /// in search mode. Otherwise the recruit ad is preloaded and the cost chooser shown.
    /// </summary>
    private void HandleTry2SearchNewEmployeeMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (user.viewUser.GetMaxEmployee() <= user.viewUser.myCompany.allEmployees.Count)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreEmployees"));

            return;
        }

        if (!user.viewUser.bRecruit)
        {
            UnlockConfig funcConfig4Recruit = App.Game.GDHolder.GetFunctionUnlock(17);
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level"), funcConfig4Recruit.level));

            return;
        }

        if (user.viewUser.bInSearchingNewEmployee)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_wait4Applications"));
            return;
        }

        if (user.viewUser.bInSearchingNewEmployeeWaitingResultTriggered)
        {
            SearchResultFrame.Instance.bSearchMode = true;
            App.Game.GUIFrameMgr.Active(GUIFrameID.SearchResultFrame);

            return;
        }

        AdsMgr.instance.TryLoadRewardAd("recruit");
        
        this.CallWapperFunction("ShowRecruitChooseCost", null);
    }

    /// <summary>
    /// Message 1 plays the recruit ad, whose completion arrives as OnRecruitByAdvMsg. Message 2
    /// asks for 500 money. The 500 shown here must match the amount checked and charged in
    /// OnConfirmSearchingNewEmployee.
    /// </summary>
    private void StartRecruitMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }

        QuickParamMsg msg2 = (QuickParamMsg)msg;
        int index = msg2._int;


        this.CallWapperFunction("ShowRecruitChooseCost", null);
        if (index == 1)
        {
            AdsMgr.instance.TryShowRewardAd("recruit");
        }
        else if (index == 2)
        {
            UIUtil.ShowCostDialog(App.StringResCtrl.GetMutiText("sys_hint_buyRecruit"), App.StringResCtrl.GetMutiText("recruit"), 500, 0,
                App.StringResCtrl.GetMutiText("confirm"), App.StringResCtrl.GetMutiText("cancel"), OnConfirmSearchingNewEmployee);
        }
    }

    /// <summary>
    /// Starts the search without any charge and records progress for daily task 10, the same as the
    /// paid path.
    /// </summary>
    private void OnConfirmSearchingNewEmployeeByAdv(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        user.StartSearchNewEmployee(1);

        user.UpdateDailyTaskStatus(10, 1);
    }

    /// <summary>
    /// Checks and charges the same 500 shown in StartRecruitMsg; the search starts only in the
    /// dataChanged callback.
    /// </summary>
    private void OnConfirmSearchingNewEmployee()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.CheckEnoughMoney(500))
        {
            return;
        }
        user.dataChanged += OnUseMoneyDone4SearchingNewEmployee;
        user.TryUseMoney(500);
    }

    private void OnUseMoneyDone4SearchingNewEmployee()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        user.StartSearchNewEmployee(1);

        // A Dice(10) roll offers a bonus item. The search and the task progress do not depend on
        // that roll.
        if (Sandbox.World.Dice(10))
        {
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_hint_foundSth"), 0,
                OnConfirmGetOverTimeCard);
        }

        user.UpdateDailyTaskStatus(10, 1);
    }

    /// <summary>
    /// Grants one item with id 117001 through UnlockNotification. functionId uses the id directly,
    /// so it is set even when no config exists. Only the user data is saved.
    /// </summary>
    private void OnConfirmGetOverTimeCard()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int itemId = 117001;

        UnlockNotificationFrame.Instance.unlockFunctions.Clear();
        UnlockConfig funConfig = new UnlockConfig();
        funConfig.type = 5;

        BagItemConfig config = App.Game.GDHolder.GetBagItemConfig(itemId);
        if (config != null)
            funConfig.name  = config.Name;
        funConfig.functionId = itemId;
        funConfig.level = 1;
        UnlockNotificationFrame.Instance.unlockFunctions.Add(funConfig);

        UnlockNotificationFrame.Instance.bPendingReturn = false;
        App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);

        user.AddBagItem(itemId, 1);

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
    }

    public void RefreshEmployees()
    {
        this.CallWapperFunction("RefreshEmployees", null);
    }

    public void RefreshTopOfPage2()
    {
        this.CallWapperFunction("RefreshTopOfPage2", null);
    }

    /// <summary>
    /// Price, amount and category of the current bank or IAP offer. The opening handlers write
    /// them, and the confirm callbacks read them after the dialog closes.
    /// </summary>
    int buyCost4IAP = 0;
    int buyCount4IAP = 0;
    int buyType4IAP = 0;

    public void ShowBuyDecoBtn(bool bShow)
    {
        this.CallWapperFunction("ShowBuyDecoBtn", bShow);
    }


    /// <summary>
    /// Only reports the unlock level from config 18 while room decoration is locked.
    /// </summary>
    private void HandleClickRoomMsg(GUIMsg msg)
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bRoomDeco)
        {
            UnlockConfig funcConfig4Deco = App.Game.GDHolder.GetFunctionUnlock(18);
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level"), funcConfig4Deco.level));

            return;
        }
    }

    /// <summary>
    /// Needs room decoration unlocked and a next decoration room; a negative index means none is
    /// left. If the player is in a different room, a toast names the next room. From room 0 it also
    /// starts guide 53111 while that guide is not done. Otherwise the price comes from the config
    /// at currentRoomDecoIdx + 1, so index 4 prices config 5.
    /// </summary>
    private void HandleBuyDecoMsg(GUIMsg msg)
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!user.viewUser.bRoomDeco)
        {
            UnlockConfig funcConfig4Deco = App.Game.GDHolder.GetFunctionUnlock(18);
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_functionUnlock4Level"), funcConfig4Deco.level));

            return;
        }


        int nowDecoRoom = RoomDecoMgr.get.GetNextDecoRoom();
        if (nowDecoRoom < 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("mf_noMoreDeco"));
            return;
        }

        if (user.viewUser.currentRoomIdx != nowDecoRoom)
        {
            string roomName = UIUtil.GetRoomName(nowDecoRoom);
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("mf_p5_roomDone"), roomName));

            if (user.viewUser.currentRoomIdx == 0)
            {
                if (!App.Game.NewbieGuideMgr.IsGuideDone(53111))
                {
                    App.Game.NewbieGuideMgr.ActiveGuides(53111);
                }
            }

            return;
        }

        this.CallWapperFunction("HideRoomBar", null);

        int idx = user.viewUser.currentRoomDecoIdx + 1;
        DecoConfig config = App.Game.GDHolder.GetRoomDecoConfig(idx);
        UIUtil.ShowCostDialog(App.StringResCtrl.GetMutiText("sys_hint_buyDeco"), App.StringResCtrl.GetMutiText("cap_buyDeco"),
            config.cost, 0, App.StringResCtrl.GetMutiText("confirm"), App.StringResCtrl.GetMutiText("cancel"), OnConfimBuyDeco);
    }

    /// <summary>
    /// Buys only when IsNextDecoReady2Unlock allows it for the current room. The config is read
    /// again at the same index + 1. A missing config is logged, and a shortfall of money stops the
    /// purchase.
    /// </summary>
    private void OnConfimBuyDeco()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        bool bReady = RoomDecoMgr.get.IsNextDecoReady2Unlock(user.viewUser.currentRoomIdx);
        if (bReady)
        {
            int idx = user.viewUser.currentRoomDecoIdx + 1;
            DecoConfig config = App.Game.GDHolder.GetRoomDecoConfig(idx);
            if (config != null)
            {
                int cost = config.cost;
                if (user.CheckEnoughMoney(cost))
                {
                    // The decoration is unlocked only in the dataChanged callback, once the server
                    // has taken the money.
                    user.dataChanged += OnUseMoneyDone4BuyDeco;
                    user.TryUseMoney(cost);
                }
            }
            else
            {
                Logger.LogError("无法找到装饰品配置：" + idx);
            }
        }
    }

    private void OnUseMoneyDone4BuyDeco()
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The index is advanced before saving. The try block below covers only the visuals, so a
        // failure there does not undo the purchase.
        user.viewUser.bDone_buyRoomDeco = true;
        user.viewUser.currentRoomDecoIdx++;

        user.UpdateDailyTaskStatus(17, 1);

        SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);

        try
        {
            // Failures in showing the new decoration or refreshing its cost and effect appear in a
            // dialog.
            RoomDecoMgr.get.ShowNewDeco();

            this.CallWapperFunction("RefreshNextDecoCost", null);
            this.CallWapperFunction("RefreshRoomEffect", null);
        }
        catch (Exception ee)
        {
            UIUtil.ShowCommonDialog("deco Exception: " + ee.Message + " " + ee.StackTrace, null);
        }
    }

    /// <summary>
    /// Forwards the click to the wrapper's clickDecoEffect.
    /// </summary>
    private void clickDecoEffectMsg(GUIMsg msg)
    {
        this.CallWapperFunction("clickDecoEffect", null);
    }

    /// <summary>
    /// A locked room's toast names the nearest lower unlocked room. The loop steps down until
    /// IsRoomUnlocked returns true, so some lower index must report unlocked; for room 3 with rooms
    /// 0 and 1 unlocked, index 2 is skipped and room 1 is named. An unlocked room is switched to
    /// and stored in currentRoomIdx, which is not saved here.
    /// </summary>
    private void BtnRoomMsg(GUIMsg msg)
    {
        QuickParamMsg msg2 = (QuickParamMsg)msg;

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int idx = msg2._int;
        bool unlocked = RoomDecoMgr.get.IsRoomUnlocked(idx);
        if (!unlocked)
        {
            string roomName = GameConfig.highLightColorCode + UIUtil.GetRoomName(idx) + "[-]";
            int preRoomIdx = idx - 1;
            while (!RoomDecoMgr.get.IsRoomUnlocked(preRoomIdx))
            {
                preRoomIdx--;
            }
            string preRoomName = GameConfig.highLightColorCode + UIUtil.GetRoomName(preRoomIdx) + "[-]";
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("mf_p5_roomLocked"), roomName, preRoomName));
        }
        else
        {
            RoomDecoMgr.get.SwitchRoom(msg2._int);
            user.viewUser.currentRoomIdx = msg2._int;

            this.CallWapperFunction("RefreshNextDecoCost", null);
            this.CallWapperFunction("HideRoomBar", null);
        }
    }

    private void SwitchRoomBarMsg(GUIMsg msg)
    {
        if (this.IsActive == false)
        {
            return;
        }
    }

    public void RefreshResBarBuyBtn()
    {
        this.CallWapperFunction("RefreshResBarBuyBtn", null);
    }

    public void DisableTabs(int tabId)
    {
        this.CallWapperFunction("DisableTabs", tabId);
    }

    public void RecoverTabs()
    {
        this.CallWapperFunction("RecoverTabs", null);
    }

    /// <summary>
    /// Does nothing while this frame is inactive; ShowTaskBar below has the same check.
    /// </summary>
    public void UpdateTaskBar()
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("UpdateTaskBar", null);
    }

    public void ShowTaskBar()
    {
        if (this.IsActive == false)
        {
            return;
        }

        this.CallWapperFunction("ShowTaskBar", null);
    }

    public void RequestRate()
    {
        this.CallWapperFunction("RequestRate", null);
    }
}
