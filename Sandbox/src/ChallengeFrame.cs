/*
 * Lets the player start a challenge battle or buy an extra challenge ticket with mana, reacting to
 * button messages only while the frame is active. Starting a challenge runs a chain of checks
 * before anything is spent: every dish the level's customers want must be on the current shop's
 * menu, a ticket must be available, and the player must own a shop of the level's type. Only then
 * does it spend one ticket and set the static BattleState fields. It then darkens the screen and
 * switches to the battle state on a timer. Buying a ticket shows a cost dialogue and grants the
 * ticket only through the dataChanged callback after mana is used. Activation hides the main UI
 * buttons and deactivation restores them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//MVC GUIFrame
public class ChallengeFrame : GUIFrame
{
    /// <summary>
    /// Unlike the other frames, this one plays its show animation. It is not modal and does not
    /// fade before activating.
    /// </summary>
    public ChallengeFrame(int id) : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
        isModal = false;
        bFadeBeforeActive = false;
    }

    #region FrameEvents
    public override void Active()
    {
        base.Active();
        
        // Buttons are hidden only when the main frame is already active, and DeActive restores
        // them under the same check.
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.ShowButtons(false);
        }
    }

    public override void DeActive()
    {
		base.DeActive();

        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.ShowButtons(true);
        }
    }
    #endregion

    #region MsgFunctions
    #endregion

    #region MsgHandlers
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        // Each message registered here is unregistered below with the same hash and handler, so
        // adding a message needs both.
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseChallengeFrameMsg"),
                            new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("BtnStartChallengeMsg"),
                            new GUIMsgMgr.GUIMsgHandler(HandleBtnStartMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("BtnAddTicketMsg"),
                            new GUIMsgMgr.GUIMsgHandler(HandleBtnAddTicketMsg));
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseChallengeFrameMsg"),
                              new GUIMsgMgr.GUIMsgHandler(HandleBtnCloseMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStartChallengeMsg"),
                              new GUIMsgMgr.GUIMsgHandler(HandleBtnStartMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnAddTicketMsg"),
                              new GUIMsgMgr.GUIMsgHandler(HandleBtnAddTicketMsg));
    }

    private void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        
        // The main frame is activated here directly, because DeActive restores buttons only if
        // that frame is already active.
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ChallengeFrame);
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
    }

    private void HandleBtnAddTicketMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // The ticket price depends on whether IAP is enabled, and the confirm handler must use the
        // same choice so the dialogue matches the charge.
        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForChallengeTicketIAP : GameConfig.manaCostForChallengeTicket;
        UIUtil.ShowCostDialog(App.StringResCtrl.GetMutiText("sys_hint_buyTicket"), App.StringResCtrl.GetMutiText("challenge"), 0, manaCost, 
            App.StringResCtrl.GetMutiText("confirm"), 
            App.StringResCtrl.GetMutiText("cancel"), OnAddMoreTimeConfim);
    }

    /// <summary>
    /// Runs when the cost dialogue is confirmed. If CheckEnoughMana fails, it returns before
    /// subscribing, so no ticket can be granted.
    /// </summary>
    private void OnAddMoreTimeConfim()
    {
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForChallengeTicketIAP : GameConfig.manaCostForChallengeTicket;
        if (!dataSys.CheckEnoughMana(manaCost))
        {
            return;
        }

        // The handler is subscribed before the call and DataSysUser clears the handlers after the
        // first dataChanged, so the ticket is granted once, after the mana is actually used.
        dataSys.dataChanged += OnUseManaDone4AddMoreTime;
        dataSys.TryUseMana(manaCost);
    }

    /// <summary>
    /// Adds exactly one ticket per confirmed purchase and asks the wrapper to redraw the ticket
    /// count.
    /// </summary>
    void OnUseManaDone4AddMoreTime()
    {
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        ++dataSys.viewUser.challengeTickets;
        CallWapperFunction("RefreshUI");
    }

    private void HandleBtnStartMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        //check have enough dish on menu
        List<int> needDishes = new List<int>();
        // Only the first challenge level is checked and started.
        InstanceConfig ilCfg = App.Game.GDHolder.GetInstanceConfig(App.Game.World.currentWorldEffect.challengeLevels[0]);
        // Gathers each distinct dish wanted by any customer of the level. For example, two
        // customers both wanting dish 5 add it only once.
        foreach(InstanceConfig.CustomerOccurance co in ilCfg.customers)
        {
            foreach(int dishType in co.dishesWanted)
            {
                if(!needDishes.Contains(dishType))
                {
                    needDishes.Add(dishType);
                }
            }
        }
        // Assumes the build state is active. Otherwise bs is null and the menu check below throws.
        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        string dishName = "";
        bool bOnMenu = true;
        // Stops at the first required dish missing from the current shop's menu and names it in
        // the toast.
        foreach(int dishType in needDishes)
        {
            bool bFind = false;
            foreach(PBViewDish pbDish in bs.currentShop.dishesOnMenu)
            {
                if (pbDish.type == dishType)
                {
                    bFind = true;
                }
            }
            if(!bFind)
            {
                dishName = App.Game.GDHolder.GetDishConfig(dishType).Name;
                bOnMenu = false;
                break;
            }
        }
        if(!bOnMenu)
        {
            UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_mustOnMenu"), dishName));
            return;
        }

        // Without a ticket the challenge does not start, and the attempt is only logged.
        if (!dataSys.CheckChallengeTicket(1))
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 121);
            return;
        }

        // BattleState is configured through static fields, so their values persist until the next
        // battle overwrites them.
        BattleState.currentBattleType = BattleState.BattleType.BattleType_Challenge;
        PBViewShop currentShop = null;
        // Takes the first owned shop whose type matches the level's shop type. This can be a
        // different shop from the build state's current shop whose menu was checked above.
        foreach (PBViewShop pbshop in dataSys.viewUser.myCompany.allShops)
        {
            if (pbshop.type == ilCfg.shopType)
            {
                currentShop = pbshop;
                break;
            }
        }
        if (currentShop != null)
        {
            // The ticket is spent only once a matching shop is found, so the error branch below
            // costs the player nothing.
            dataSys.CostChallengeTicket(1);
            BattleState.currentShop = currentShop;
            BattleState.challengeInstanceID = App.Game.World.currentWorldEffect.challengeLevels[0];
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.ChallengeFrame);
            // 屏幕变黑
            UIUtil.DarkScreenByScreenAnim();
            // Waits 1 second so the screen darkening can play before the battle state starts.
            App.TimeClock.SetTimer(1f , SwithToBattleAfterTime);

            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 12);
        }
        else
        {
            // In this branch no ticket is spent, nothing is logged to UserLogMgr and the frame
            // stays open.
            Logger.LogError("挑战关卡" + App.Game.World.currentWorldEffect.challengeLevels[0] + "对应的店铺类型，玩家还未拥有");
        }
    }

    /// <summary>
    /// Runs from the timer set above and expects the build state to still be active when it fires.
    /// </summary>
    void SwithToBattleAfterTime()
    {
        BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
        bs.SwitchToBattleState();
    }
    
    #endregion
}
