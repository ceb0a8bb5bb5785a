/*
 * Runs an event screen with four pages: a seven-day sign-in reward cycle, a "tiger machine" paid
 * with a ticket and 100 coins, a chef contest against a chain of opponents, and a quiz contest
 * entry. GUI messages bound in RegisterHandlers route to the handlers, and most of those do
 * nothing while the frame is inactive. Currency changes go through DataSysUser Try* calls.
 * Callbacks subscribed to dataChanged just before each call finish the step. Pages are redrawn by
 * calling named wrapper functions such as "InitPage2". Active rebuilds the reward table and
 * opponent list, and fields such as reward and chefContest_selectedPeopleId carry state between a
 * handler and its later dialog callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

	public class EventEntranceFrame : GUIFrame
	{
		public EventEntranceFrame(int id) : base(id)
		{
			// Only the first constructed frame becomes Instance; later instances leave the static
			// untouched.
			if (EventEntranceFrame.Instance == null)
			{
				EventEntranceFrame.Instance = this;
			}
			this.needBlurScene = false;
			this.haveShowAnimation = false;
			this.bFadeBeforeActive = false;
			this.needResBarType = ENeedResBarType.eNeed;
			this.needHelpBtn = false;
		}

		/// <summary>
		/// The reward table and opponent list are rebuilt on every activation, so the IAP flag, the
		/// favorite food and the current shop are read fresh each time the screen opens.
		/// </summary>
		public override void Active()
		{
			base.Active();
			this.InitSignInReward();
			this.InitChefContestPeople();
			MainUIFrame.Instance.ShowTaskBar();
		}

		public override void DeActive()
		{
			base.DeActive();
			MainUIFrame.Instance.ShowTaskBar();
		}

		/// <summary>
		/// Message names are hashed with StringToHash; UnRegisterHandlers must list the same name
		/// and method pairs so no handler stays bound after the frame is torn down.
		/// </summary>
		internal override void RegisterHandlers(GUIMsgMgr mgr)
		{
			base.RegisterHandlers(mgr);
			mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseEventMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnCloseMsg));
			mgr.RegisterHandler(SysUtil.StringToHash("BtnStartTigerMachineMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnStartMsg));
			mgr.RegisterHandler(SysUtil.StringToHash("BtnAddTicketMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnAddTicketMsg));
			mgr.RegisterHandler(SysUtil.StringToHash("OnTigerMachineAdvCloseMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleAdvCloseMsg));
			mgr.RegisterHandler(SysUtil.StringToHash("GetSignInRewardMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleGetSignInRewardMsg));
			mgr.RegisterHandler(SysUtil.StringToHash("TryStartContestMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleTryStartChefContestMsg));
			mgr.RegisterHandler(SysUtil.StringToHash("SelectOtherMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleChefContestSelectOtherMsg));
			mgr.RegisterHandler(SysUtil.StringToHash("ClickJoinQuizContestMsg"), new GUIMsgMgr.GUIMsgHandler(this.ClickJoinQuizContestMsg));
		}

		internal override void UnRegisterHandlers(GUIMsgMgr mgr)
		{
			base.UnRegisterHandlers(mgr);
			mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseEventMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnCloseMsg));
			mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStartTigerMachineMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnStartMsg));
			mgr.UnRegisterHandler(SysUtil.StringToHash("BtnAddTicketMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnAddTicketMsg));
			mgr.UnRegisterHandler(SysUtil.StringToHash("OnTigerMachineAdvCloseMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleAdvCloseMsg));
			mgr.UnRegisterHandler(SysUtil.StringToHash("GetSignInRewardMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleGetSignInRewardMsg));
			mgr.UnRegisterHandler(SysUtil.StringToHash("TryStartContestMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleTryStartChefContestMsg));
			mgr.UnRegisterHandler(SysUtil.StringToHash("SelectOtherMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleChefContestSelectOtherMsg));
			mgr.UnRegisterHandler(SysUtil.StringToHash("ClickJoinQuizContestMsg"), new GUIMsgMgr.GUIMsgHandler(this.ClickJoinQuizContestMsg));
		}

		private void HandleBtnCloseMsg(GUIMsg msg)
		{
			// Messages arriving while the frame is hidden are ignored.
			if (!this.IsActive)
			{
				return;
			}
			App.Game.GUIFrameMgr.DeActive(GUIFrameID.EventEntranceFrame, false);
		}

		/// <summary>
		/// Builds seven entries for days 1 to 6 plus day 0, which is the slot that signInDays % 7
		/// yields on the 7th, 14th and later days. Type 1 pays coins, type 2 pays mana, and any
		/// other positive type is used as a bag item id. The IAP flag only changes the mana
		/// amounts: 10 and 20 with IAP, 50 and 50 without.
		/// </summary>
		internal void InitSignInReward()
		{
			this.rewards.Clear();
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			if (App.Game.IsIAPEnabled)
			{
				EventEntranceFrame.Reward item = new EventEntranceFrame.Reward();
				item.day = 1;
				item.type = 2;
				item.count = 10;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 2;
				item.type = 114003;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 3;
				item.type = 115001;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 4;
				item.type = 117001;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 5;
				item.type = 115002;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 6;
				// The day 6 item depends on the player's favorite food as it is at activation
				// time.
				item.type = dataSysUser.viewUser.myRole.favoriteFood;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 0;
				item.type = 2;
				item.count = 20;
				this.rewards.Add(item);
			}
			else
			{
				EventEntranceFrame.Reward item = new EventEntranceFrame.Reward();
				item.day = 1;
				item.type = 2;
				item.count = 50;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 2;
				item.type = 114003;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 3;
				item.type = 115001;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 4;
				item.type = 117001;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 5;
				item.type = 115002;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 6;
				item.type = dataSysUser.viewUser.myRole.favoriteFood;
				item.count = 1;
				this.rewards.Add(item);
				item = new EventEntranceFrame.Reward();
				item.day = 0;
				item.type = 2;
				item.count = 50;
				this.rewards.Add(item);
			}
		}

		/// <summary>
		/// Claims are tracked per absolute signInDays value, while the reward is chosen by
		/// signInDays % 7. For example, 9 days gives cycle day 2 and one item 114003 on the bag
		/// path. 7 days gives cycle day 0 and mana, 20 with IAP or 50 without.
		/// </summary>
		private void HandleGetSignInRewardMsg(GUIMsg msg)
		{
			if (!this.IsActive)
			{
				return;
			}
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			int signInDays = dataSysUser.viewUser.signInDays;
			bool bAlreadyGot;
			// A missing key leaves bAlreadyGot false, so a day with no entry yet counts as not yet
			// claimed.
			dataSysUser.viewUser.signinRewardGotStatus.TryGetValue(signInDays, out bAlreadyGot);
			if (bAlreadyGot)
			{
				UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_alreadyGot"));
				return;
			}
			// The server date is stored as the sign-in date before the reward is granted.
			dataSysUser.viewUser.signInYear = dataSysUser.serverDt.Year;
			dataSysUser.viewUser.signInMonth = dataSysUser.serverDt.Month;
			dataSysUser.viewUser.signInDay = dataSysUser.serverDt.Day;
			dataSysUser.viewUser.bNewSaveFirstDay = false;
			EventEntranceFrame.Reward reward = null;
			int cycleDay = signInDays % 7;
			string text = "";
            // The table holds days 0 to 6, so each non-negative signInDays finds an entry; the
            // loop stops at the first match.
            for (int i = 0; i < this.rewards.Count; i++)
            {
                text = text + "day:" + this.rewards[i].day + "\n";
                if (this.rewards[i].day == cycleDay)
                {
                    reward = this.rewards[i];
					break;
				}
			}
			// The day is marked claimed before any reward is paid, so a second press is stopped by
			// the check above even while a mana or money change is still pending.
			if (dataSysUser.viewUser.signinRewardGotStatus.ContainsKey(signInDays))
			{
				dataSysUser.viewUser.signinRewardGotStatus[signInDays] = true;
			}
			else
			{
				dataSysUser.viewUser.signinRewardGotStatus.Add(signInDays, true);
			}
            // Coin and mana rewards complete in dataChanged callbacks that play the effect,
            // refresh page 1 and close the frame; bag items complete inline below.
            if (reward.type == 1)
			{
				// Subscribing before the Try call lets the callback see the change the call
				// reports.
				dataSysUser.dataChanged += this.OnAddMoneyDone4SignInReward;
				dataSysUser.TryAddMoney(reward.count, GameConfig.CoinWay.cw_signIn);
			}
			else if (reward.type == 2)
			{
				dataSysUser.dataChanged += this.OnAddManaDone4SignInReward;
				dataSysUser.TryAddMana(reward.count, GameConfig.ManaWay.mw_signIn);
			}
			else if (reward.type > 0)
			{
				// The notification list is cleared so the popup shows only this item.
				UnlockNotificationFrame.Instance.unlockFunctions.Clear();
				UnlockConfig unlockConfig = new UnlockConfig();
				unlockConfig.type = 5;
				BagItemConfig bagItemConfig = App.Game.GDHolder.GetBagItemConfig(reward.type);
				if (bagItemConfig != null)
				{
					unlockConfig.name = bagItemConfig.Name;
				}
				unlockConfig.functionId = reward.type;
				unlockConfig.level = 1;
				UnlockNotificationFrame.Instance.unlockFunctions.Add(unlockConfig);
				// bPendingReturn is set to false on the notification frame before it is activated.
				UnlockNotificationFrame.Instance.bPendingReturn = false;
				App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);
				// The notification is shown even when no item config exists, but the item is added
				// to the bag only when it does.
				if (bagItemConfig != null)
				{
					dataSysUser.AddBagItem(reward.type, reward.count);
				}
				base.CallWapperFunction("RefreshPage1", null);
				// This path writes world and user data itself, slot taken from currentSaveSlotId.
				SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
				SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
				App.Game.GUIFrameMgr.DeActive(GUIFrameID.EventEntranceFrame, false);
			}
		}

		/// <summary>
		/// The handler does not change signInDays, so this remainder names the same slot that was
		/// just claimed and the effect plays on it.
		/// </summary>
		private void OnAddManaDone4SignInReward()
		{
			int cycleDay = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.signInDays % 7;
			base.CallWapperFunction("GetSignInRewardVfx", cycleDay);
			base.CallWapperFunction("RefreshPage1", null);
			App.Game.GUIFrameMgr.DeActive(GUIFrameID.EventEntranceFrame, false);
		}

		private void OnAddMoneyDone4SignInReward()
		{
			int cycleDay = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.signInDays % 7;
			base.CallWapperFunction("GetSignInRewardVfx", cycleDay);
			base.CallWapperFunction("RefreshPage1", null);
			App.Game.GUIFrameMgr.DeActive(GUIFrameID.EventEntranceFrame, false);
		}

		private void HandleBtnAddTicketMsg(GUIMsg msg)
		{
			if (!this.IsActive)
			{
				return;
			}
			// The same IAP-dependent cost is computed again in OnAddMoreTimeConfim; the two must
			// stay in step so the price shown is the price charged.
			int ticketCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForTigerMachineTicketIAP : GameConfig.manaCostForTigerMachineTicket;
			UIUtil.ShowCostDialog(App.StringResCtrl.GetMutiText("sys_hint_buyTicket"), App.StringResCtrl.GetMutiText("tigerMachine"), 0, ticketCost, App.StringResCtrl.GetMutiText("confirm"), App.StringResCtrl.GetMutiText("cancel"), new CommonDlg.ProcessConfirm(this.OnAddMoreTimeConfim), null);
		}

		private void OnAddMoreTimeConfim()
		{
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			int ticketCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForTigerMachineTicketIAP : GameConfig.manaCostForTigerMachineTicket;
			// With too little mana the purchase stops here without subscribing to dataChanged.
			if (!dataSysUser.CheckEnoughMana(ticketCost))
			{
				return;
			}
			dataSysUser.dataChanged += this.OnUseManaDone4AddMoreTime;
			dataSysUser.TryUseMana(ticketCost);
		}

		/// <summary>
		/// The ticket is granted only after the mana spend is reported, then page 2 is redrawn to
		/// show the new count.
		/// </summary>
		private void OnUseManaDone4AddMoreTime()
		{
			(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.tigerMachineTickets++;
			base.CallWapperFunction("InitPage2", null);
		}

		private void HandleBtnStartMsg(GUIMsg msg)
		{
			if (!this.IsActive)
			{
				return;
			}
			// Log code 862 marks the start request; the reward ad is preloaded so it may be ready
			// when the result dialog offers doubling.
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 862, 0);
			AdsMgr.instance.TryLoadRewardAd("tigerMachineReward");
			UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_startTigermachine"), new CommonDlg.ProcessConfirm(this.OnConfirmStart), new CommonDlg.ProcessCancel(this.OnCancelOrFail));
		}

		/// <summary>
		/// A spin needs one ticket and 100 coins. Both are checked before anything is spent, and
		/// either failure is logged through OnCancelOrFail.
		/// </summary>
		private void OnConfirmStart()
		{
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			if (!dataSysUser.CheckTigerMachineTicket(1))
			{
				this.OnCancelOrFail();
				return;
			}
			if (!dataSysUser.CheckEnoughMoney(100))
			{
				this.OnCancelOrFail();
				return;
			}
			// The ticket is taken and the reels start only in the dataChanged callback, once the
			// server has taken the stake.
			dataSysUser.dataChanged += this.OnUseMoneyDone4Start;
			dataSysUser.TryUseMoney(100);
		}

		/// <summary>
		/// The ticket is taken only after the coins. BargainFrame is set up with goal 0 and the
		/// machine's boss role, and its result is reset to -1, outside the 0 to 3 range that
		/// DoBuyAfterBargain maps. Log code 8621 marks a started spin.
		/// </summary>
		private void OnUseMoneyDone4Start()
		{
			(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).CostTigerMachineTicket(1);
			this.bWaitingForTigerMachineResult = true;
			BargainFrame.instance.goalId = 0;
			BargainFrame.instance.roleId = GameConfig.tigerMachineBossType;
			BargainFrame.instance.result = -1;
			App.Game.GUIFrameMgr.Active(GUIFrameID.BargainFrame);
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 8621, 0);
		}

		private void OnCancelOrFail()
		{
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 8622, 0);
		}

		/// <summary>
		/// Maps the bargain result to a coin prize: 0 gives 0, 1 gives 100, 2 gives 200 and 3 gives
		/// 300. Any other value leaves the prize at 0 and the dialog text empty. Daily task 9
		/// advances by one whatever the outcome. For example, result 2 adds 200 coins and 200 to
		/// tigerMachineTodayRewards. The waiting flag is cleared only after the result dialog is
		/// shown.
		/// </summary>
		public void DoBuyAfterBargain()
		{
			this.bargainResult = BargainFrame.instance.result;
			App.Game.GUIFrameMgr.DeActive(GUIFrameID.BargainFrame, false);
			string text = "";
			// Resetting the prize keeps a stale value from an earlier spin from being paid again
			// or doubled by the ad path.
			this.reward = 0;
			if (this.bargainResult == 0)
			{
				text = App.StringResCtrl.GetMutiText("dlg_tm_result1");
				this.reward = 0;
			}
			else if (this.bargainResult == 1)
			{
				text = App.StringResCtrl.GetMutiText("dlg_tm_result2");
				this.reward = 100;
			}
			else if (this.bargainResult == 2)
			{
				text = App.StringResCtrl.GetMutiText("dlg_tm_result3");
				this.reward = 200;
			}
			else if (this.bargainResult == 3)
			{
				text = App.StringResCtrl.GetMutiText("dlg_tm_result4");
				this.reward = 300;
			}
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			dataSysUser.UpdateDailyTaskStatus(9, 1);
			if (this.reward > 0)
			{
				dataSysUser.TryAddMoney(this.reward, GameConfig.CoinWay.cw_tigerMachine);
				dataSysUser.viewUser.tigerMachineTodayRewards += this.reward;
			}
			base.CallWapperFunction("InitPage2", null);
			UIUtil.ShowNPCDialog(text, GameConfig.tigerMachineBossType, new CommonDlg.ProcessConfirm(this.OnConfirmBargainResult), 0, true);
			this.bWaitingForTigerMachineResult = false;
		}

		/// <summary>
		/// The doubling offer appears only for a nonzero prize with the ad already loaded;
		/// otherwise page 2 is simply redrawn.
		/// </summary>
		private void OnConfirmBargainResult()
		{
			if (this.reward > 0)
			{
				if (AdsMgr.instance.IsAdLoaded("tigerMachineReward"))
				{
					UIUtil.ShowCountDownAdvDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_doubleReward"), this.reward, 100), new CommonDlg.ProcessConfirm(this.OnConfirmPlayAdv), new CommonDlg.ProcessCancel(this.OnCancelPlayAdv));
				}
				else
				{
					this.OnCancelPlayAdv();
				}
			}
			else
			{
				base.CallWapperFunction("InitPage2", null);
			}
		}

		private void OnConfirmPlayAdv()
		{
			AdsMgr.instance.TryShowRewardAd("tigerMachineReward");
		}

		private void OnCancelPlayAdv()
		{
			base.CallWapperFunction("InitPage2", null);
		}

		/// <summary>
		/// Arrives when the reward ad closes and pays the prize a second time.
		/// </summary>
		private void HandleAdvCloseMsg(GUIMsg msg)
		{
			if (!this.IsActive)
			{
				return;
			}
			this.AdvDoubleReward();
		}

		/// <summary>
		/// Paying reward once more makes the total twice the prize. For example, after winning 200
		/// the ad adds another 200 and the toast reads 400. The toast is shown even when the prize
		/// is 0, but no coins are added then.
		/// </summary>
		private void AdvDoubleReward()
		{
			UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_rewardDoubled"), this.reward * 2));
			if (this.reward > 0)
			{
				DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
				dataSysUser.TryAddMoney(this.reward, GameConfig.CoinWay.cw_tigerMachine);
				dataSysUser.viewUser.tigerMachineTodayRewards += this.reward;
			}
			base.CallWapperFunction("InitPage2", null);
		}

		/// <summary>
		/// Opponents depend on the current shop type: 40003 gets people 18001 to 18005, 40004 gets
		/// 18011 to 18015, and any other type leaves the list empty. The selection resets to 0,
		/// meaning none chosen.
		/// </summary>
		private void InitChefContestPeople()
		{
			// The active game state must be a BuildState; with the `as` cast any other state
			// yields null and the member access throws.
			int type = (App.Game.GameStateMgr.ActiveState as BuildState).currentShop.type;
			this.chefContest_others.Clear();
			if (type == 40003)
			{
				PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(18001);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18002);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18003);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18004);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18005);
				this.chefContest_others.Add(peopleConfig);
			}
			else if (type == 40004)
			{
				PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(18011);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18012);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18013);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18014);
				this.chefContest_others.Add(peopleConfig);
				peopleConfig = App.Game.GDHolder.GetPeopleConfig(18015);
				this.chefContest_others.Add(peopleConfig);
			}
			this.chefContest_selectedPeopleId = 0;
		}

		private void HandleChefContestSelectOtherMsg(GUIMsg msg)
		{
			if (!this.IsActive)
			{
				return;
			}
			// The message carries the chosen people id in _int.
			this.chefContest_selectedPeopleId = (msg as QuickParamMsg)._int;
			base.CallWapperFunction("ChefContestOnSelectPeople", null);
		}

		/// <summary>
		/// An already beaten opponent leads to a rematch prompt. Otherwise the opponent with id one
		/// lower must have been beaten, or must have no config, which marks the start of the chain.
		/// For example, choosing 18003 requires a win over 18002. A locked opponent gets a dialog
		/// with no follow-up.
		/// </summary>
		private void HandleTryStartChefContestMsg(GUIMsg msg)
		{
			if (!this.IsActive)
			{
				return;
			}
			if (this.chefContest_selectedPeopleId == 0)
			{
				UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseOpponentFirst"));
				return;
			}
			PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(this.chefContest_selectedPeopleId);
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			if (dataSysUser.IsChefContestWon(peopleConfig.id))
			{
				UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_chefContest_chooseOppoent1"), peopleConfig.id, new CommonDlg.ProcessConfirm(this.AskIfContest1), 0, true);
				return;
			}
			int id = peopleConfig.id - 1;
			PeopleConfig previousOpponent = App.Game.GDHolder.GetPeopleConfig(id);
			bool bUnlocked = false;
			if (previousOpponent != null)
			{
				if (dataSysUser.IsChefContestWon(previousOpponent.id))
				{
					bUnlocked = true;
				}
			}
			else
			{
				bUnlocked = true;
			}
			if (bUnlocked)
			{
				UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_chefContest_chooseOppoent2"), peopleConfig.id, new CommonDlg.ProcessConfirm(this.AskIfContest2), 0, true);
				return;
			}
			UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_chefContest_chooseOppoent3"), peopleConfig.id, null, 0, true);
		}

		/// <summary>
		/// Follows the dialog for an unlocked, unbeaten opponent; the selection is re-read here
		/// because it may have changed while the dialog was open.
		/// </summary>
		private void AskIfContest2()
		{
			PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(this.chefContest_selectedPeopleId);
			UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_chefContest_start_1"), peopleConfig.Name), new CommonDlg.ProcessConfirm(this.OnConfirmStartContest), null);
		}

		/// <summary>
		/// Follows the dialog for an opponent already beaten.
		/// </summary>
		private void AskIfContest1()
		{
			PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(this.chefContest_selectedPeopleId);
			UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_chefContest_start_2"), peopleConfig.Name), new CommonDlg.ProcessConfirm(this.OnConfirmStartContest), null);
		}

		/// <summary>
		/// The opponent must be set on ChefContestFrame before that frame is activated.
		/// </summary>
		private void OnConfirmStartContest()
		{
			ChefContestFrame.Instance.other = App.Game.GDHolder.GetPeopleConfig(this.chefContest_selectedPeopleId);
			App.Game.GUIFrameMgr.Active(GUIFrameID.ChefContestFrame);
		}

		/// <summary>
		/// Redraws page 3 after a contest, for example to show a new win.
		/// </summary>
		public void RefreshChefContest()
		{
			base.CallWapperFunction("InitPage3", null);
		}

		private void ClickJoinQuizContestMsg(GUIMsg msg)
		{
			UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_startQuizContest"), new CommonDlg.ProcessConfirm(this.OnConfirmQuizContest), null);
		}

		private void OnConfirmQuizContest()
		{
			App.Game.GUIFrameMgr.Active(GUIFrameID.QuizContestFrame);
		}

		/// <summary>
		/// Redraws page 4 after the quiz contest closes.
		/// </summary>
		public void OnQuizContestQuit()
		{
			base.CallWapperFunction("InitPage4", null);
		}

		public static EventEntranceFrame Instance;

		/// <summary>
		/// Rebuilt on every Active by InitSignInReward.
		/// </summary>
		public List<EventEntranceFrame.Reward> rewards = new List<EventEntranceFrame.Reward>();

		public int startPageIndex;

		/// <summary>
		/// True from paying for a spin until DoBuyAfterBargain handles the result.
		/// </summary>
		public bool bWaitingForTigerMachineResult;

		public int bargainResult;

		/// <summary>
		/// Coin prize of the last spin, kept for the ad doubling step.
		/// </summary>
		private int reward;

		public List<PeopleConfig> chefContest_others = new List<PeopleConfig>();

		/// <summary>
		/// 0 means no opponent selected.
		/// </summary>
		public int chefContest_selectedPeopleId;

		/// <summary>
		/// One sign-in slot: day is the cycle slot from 0 to 6, type is 1 for coins, 2 for mana or
		/// a bag item id, and count is the amount.
		/// </summary>
		public class Reward
		{
			public Reward()
			{
			}

			public int day;

			public int type;

			public int count;
		}
	}
