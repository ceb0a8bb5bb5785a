/*
 * Runs a slot-machine round built on the bargain frame. Starting asks for confirmation, checks for
 * a ticket and 100 money, and spends the money through the user data's dataChanged callback. That
 * callback uses a ticket and opens BargainFrame with its result reset to -1.
 * TigerMachineWrapper.Update polls that result and calls DoBuyAfterBargain, which turns it into a
 * payout that can be paid a second time once a rewarded ad closes. Tickets are bought with mana
 * through the same callback pattern.
 */
using UnityEngine;

public class TigerMachineFrame : GUIFrame
{
	public static TigerMachineFrame Instance;
	/// <summary>
	/// Set when the bargain opens and cleared at the end of DoBuyAfterBargain; the wrapper calls
	/// DoBuyAfterBargain only while it is set.
	/// </summary>
	public bool bWaitingForTigerMachineResult = false;
	public int bargainResult = 0;
	/// <summary>
	/// Last payout, kept for the result dialog, the ad offer and the doubled payment.
	/// </summary>
	private int reward;
	public TigerMachineFrame(int id)
		: base(id)
    {
        if (Instance == null)
        {
            Instance = this;
        }
		needBlurScene = false;
		haveShowAnimation = true;
		isModal = false;
		bFadeBeforeActive = false;
    }

	internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseTigerMachineMsg"), HandleBtnCloseMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnStartTigerMachineMsg"), HandleBtnStartMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnAddTicketMsg"), HandleBtnAddTicketMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("OnTigerMachineAdvCloseMsg"), HandleAdvCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseTigerMachineMsg"), HandleBtnCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStartTigerMachineMsg"), HandleBtnStartMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnAddTicketMsg"), HandleBtnAddTicketMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("OnTigerMachineAdvCloseMsg"), HandleAdvCloseMsg);
    }

	private void HandleBtnCloseMsg(GUIMsg msg)
	{
		if (!IsActive)
        {
            return;
        }

		App.Game.GUIFrameMgr.DeActive(GUIFrameID.TigerMachineFrame, false);
    }

	private void HandleBtnAddTicketMsg(GUIMsg msg)
	{
		if (!IsActive)
        {
            return;
        }

		// The mana price depends on whether IAP is enabled, and OnAddMoreTimeConfim computes it
		// the same way, so the dialog and the charge match.
		int cost = App.Game.IsIAPEnabled ? GameConfig.manaCostForTigerMachineTicketIAP : GameConfig.manaCostForTigerMachineTicket;
		UIUtil.ShowCostDialog(App.StringResCtrl.GetMutiText("sys_hint_buyTicket"),App.StringResCtrl.GetMutiText("tigerMachine"),0,cost,
		                      App.StringResCtrl.GetMutiText("confirm"),
		                      App.StringResCtrl.GetMutiText("cancel"),OnAddMoreTimeConfim,null);
	}

	private void OnAddMoreTimeConfim()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int costMana = App.Game.IsIAPEnabled ? GameConfig.manaCostForTigerMachineTicketIAP : GameConfig.manaCostForTigerMachineTicket;
		// Returns without charging or subscribing when CheckEnoughMana fails.
		if(!dataSysUser.CheckEnoughMana(costMana))
		{
			return;
		}
		
		// The ticket is added only in the dataChanged callback, once the server has taken the mana.
		dataSysUser.dataChanged += OnUseManaDone4AddMoreTime;
		dataSysUser.TryUseMana(costMana);
	}

	private void OnUseManaDone4AddMoreTime()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // One ticket per completed purchase, after which the wrapper's labels are refreshed.
        dataSysUser.viewUser.tigerMachineTickets++;
		CallWapperFunction("RefreshUI",null);
	}

	private void HandleBtnStartMsg(GUIMsg msg)
	{
		if (!IsActive)
        {
            return;
        }

		// Separate log codes are written here for a start request, in OnUseMoneyDone4Start for a
		// start that went through, and in OnCancelOrFail for a cancel or failure.
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 862, 0);
		// The reward ad is requested now so it may be loaded by the time the result dialog offers
		// it.
		AdsMgr.instance.TryLoadRewardAd("tigerMachineReward");
		UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_startTigermachine"),OnConfirmStart,OnCancelOrFail);

	}

	private void OnConfirmStart()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The ticket is checked before the money, and either failure is logged as a cancel.
		if(!dataSysUser.CheckTigerMachineTicket(1))
		{
			OnCancelOrFail();
			return;
		}
		if(!dataSysUser.CheckEnoughMoney(100))
		{
			OnCancelOrFail();
			return;
		}
		
		// The ticket is taken and the reels start only in the dataChanged callback, once the server
		// has taken the stake.
		dataSysUser.dataChanged += OnUseMoneyDone4Start;
		dataSysUser.TryUseMoney(100);
	}

	private void OnUseMoneyDone4Start()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		dataSysUser.CostTigerMachineTicket(1);
		
		// Set before BargainFrame opens so the wrapper's polling picks up the result.
		bWaitingForTigerMachineResult = true;
		//开始还价
        BargainFrame.instance.goalId = 0;
        BargainFrame.instance.roleId = GameConfig.tigerMachineBossType;
		// -1 clears any earlier result, since the wrapper waits for a value of 0 or more.
		BargainFrame.instance.result = -1;
        App.Game.GUIFrameMgr.Active(GUIFrameID.BargainFrame);
		
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 8621, 0);
	}

	private void OnCancelOrFail()
	{
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 8622, 0);
	}

	public void DoBuyAfterBargain()
	{
		// Results 0 to 3 pay 0, 100, 200 or 300 money; any other value leaves the message empty
		// and the payout at 0.
		bargainResult = BargainFrame.instance.result;
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.BargainFrame, false);
		
		string result_msg = "";
		reward = 0;
		if(bargainResult == 0)
		{
			result_msg = App.StringResCtrl.GetMutiText("dlg_tm_result1");
			reward = 0;
		}
		else if(bargainResult == 1)
		{
			result_msg = App.StringResCtrl.GetMutiText("dlg_tm_result2");
			reward = 100;
		}
		else if(bargainResult == 2)
		{
			result_msg = App.StringResCtrl.GetMutiText("dlg_tm_result3");
			reward = 200;
		}
		else if(bargainResult == 3)
		{
			result_msg = App.StringResCtrl.GetMutiText("dlg_tm_result4");
			reward = 300;
		}
		
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Daily task progress is counted for every round, whether or not it pays.
		dataSysUser.UpdateDailyTaskStatus(9,1);
		if(reward >0)
		{
			dataSysUser.MakeMoney(reward);
			// tigerMachineTodayRewards feeds the total shown by the wrapper.
			dataSysUser.viewUser.tigerMachineTodayRewards += reward;
		}
		CallWapperFunction("RefreshUI",null);
		UIUtil.ShowNPCDialog(result_msg,GameConfig.tigerMachineBossType,OnConfirmBargainResult,0,true);
		// Cleared last so that the wrapper's next Update does not run this method again.
		bWaitingForTigerMachineResult = false;
	}

	private void OnConfirmBargainResult()
	{
		// The double offer appears only when there is a payout and the ad has loaded; otherwise
		// the labels are just refreshed.
		if(reward > 0)
		{
			if(AdsMgr.instance.IsAdLoaded("tigerMachineReward"))
			{
				UIUtil.ShowCountDownAdvDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_doubleReward"),reward,100),OnConfirmPlayAdv,OnCancelPlayAdv);
			}
			else
			{
				OnCancelPlayAdv();
			}
		}
		else
		{
			CallWapperFunction("RefreshUI",null);
		}
	}
	
	private void OnConfirmPlayAdv()
	{
		AdsMgr.instance.TryShowRewardAd("tigerMachineReward");
	}
	
	private void OnCancelPlayAdv()
	{
		CallWapperFunction("RefreshUI",null);
	}

	private void HandleAdvCloseMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		
		// Runs only while this frame is active when the ad-close message arrives.
		AdvDoubleReward();
	}
	
	private void AdvDoubleReward()
	{
		// The toast shows the doubled total while the same amount is paid again: a 200 payout adds
		// another 200 and the toast shows 400.
		UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_rewardDoubled"),reward*2));
		if(reward >0)
		{
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			dataSysUser.MakeMoney(this.reward);
			dataSysUser.viewUser.tigerMachineTodayRewards += reward;
		}
		CallWapperFunction("RefreshUI",null);
	}

	public override void OnActivated()
	{
		base.OnActivated();
	}
}
