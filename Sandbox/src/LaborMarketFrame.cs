/*
 * Runs a labor market screen with two tabs: tab 0 hires temporary applicants and tab 1 trains
 * existing employees. Handlers are bound to hashed message names, return early while the frame is
 * inactive, and redraw by calling wrapper functions by name. Paid actions share one pattern: check
 * the balance, subscribe a completion callback to DataSysUser.dataChanged, then call TryUseMana or
 * EmployTemp, and let the callback apply the result. A handler stores the chosen applicant,
 * character, train type or skill in a field, and the later confirm or callback reads that field
 * when it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Sandbox;

public class LaborMarketFrame : GUIFrame {
	/// <summary>
	/// Only the first constructed frame is stored; later instances leave it unchanged. Active and
	/// the paid refresh read shopBuilding through Instance, not through this.
	/// </summary>
	public static LaborMarketFrame Instance;
	/// <summary>
	/// Must be set before Active, because the applicant list is built from this building.
	/// </summary>
	public CityBuilding shopBuilding;
	/// <summary>
	/// 0 sends employee selection to applicant choice; any other value sends it to training.
	/// </summary>
	public int currentTab = 0;
	/// <summary>
	/// 0 means a skill upgrade through HandleClickSkillMsg; 1 to 7 are the training kinds checked
	/// in HandleConfirmChooseExistingEmployeeMsg.
	/// </summary>
	public int currentTrainType = 0;
	/// <summary>
	/// Applicants are matched to characters by goodsItem.type, which is compared with a character
	/// ID.
	/// </summary>
	List<Market.goodsItem> tempLabors = new List<Market.goodsItem>();
	public int selectedEmployeeId;
	/// <summary>
	/// Held across the hire dialog and cleared after a paid refresh or a completed hire.
	/// </summary>
	private Market.goodsItem selectedApplicant;
	/// <summary>
	/// Character ID captured when the hire dialog opens, and read by OnConfirmHire.
	/// </summary>
	private int char2Hire;
	/// <summary>
	/// The clicked skill's current-level config; null when the skill is unknown or already at its
	/// top level.
	/// </summary>
	private SkillConfig skill2Upgrade;

	public LaborMarketFrame(int id):base(id) {
		if(Instance == null) {
			Instance = this;
		}
		isModal = false;
		haveShowAnimation = false;
		bFadeBeforeActive = true;
		needResBarType = ENeedResBarType.eNeed;
	}
	public override void Active ()
	{
		base.Active();
		// Each activation fetches the applicant list again, passing false; the paid refresh passes
		// true. An active newbie guide is moved on one step.
		tempLabors = App.Game.Market.RefreshLaborShop(Instance.shopBuilding, false);
		if(App.Game.NewbieGuideMgr.IsDoingGuide) {
			App.Game.NewbieGuideMgr.NextStep();
		}
	}
	public override void DeActive ()
	{
		base.DeActive();
	}

	internal override void RegisterHandlers (GUIMsgMgr mgr)
	{
		base.RegisterHandlers (mgr);
		// Each message name is hashed with SysUtil.StringToHash. UnRegisterHandlers must hash the
		// same names with the same methods, so a new message needs a matching line in both.
		mgr.RegisterHandler(SysUtil.StringToHash("CloseLaborMarketMsg"), new GUIMsgMgr.GUIMsgHandler(HandleCloseMessage));
		mgr.RegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleSelectEmployeeMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("RefreshEmployeesMsg"), new GUIMsgMgr.GUIMsgHandler(HandleRefreshEmployeesMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("HireTempLaborMsg"), new GUIMsgMgr.GUIMsgHandler(HandleHireTempLaborMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("RefreshTempLaborMsg"), new GUIMsgMgr.GUIMsgHandler(HandleRefreshTempLaborMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("ClickTrainBtnMsg"), new GUIMsgMgr.GUIMsgHandler(HandleClickTrainBtnMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("CloseChooseExistingEmployeeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleCloseChooseExistingEmployeeMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("ConfirmChooseExistingEmployeeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleConfirmChooseExistingEmployeeMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), new GUIMsgMgr.GUIMsgHandler(HandleClickSkillMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("ClickTrainTypeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleClickTrainTypeMsg));
	}

	internal override void UnRegisterHandlers (GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers (mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CloseLaborMarketMsg"), new GUIMsgMgr.GUIMsgHandler(HandleCloseMessage));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SelectEmployeeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleSelectEmployeeMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("RefreshEmployeesMsg"), new GUIMsgMgr.GUIMsgHandler(HandleRefreshEmployeesMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("HireTempLaborMsg"), new GUIMsgMgr.GUIMsgHandler(HandleHireTempLaborMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("RefreshTempLaborMsg"), new GUIMsgMgr.GUIMsgHandler(HandleRefreshTempLaborMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickTrainBtnMsg"), new GUIMsgMgr.GUIMsgHandler(HandleClickTrainBtnMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("CloseChooseExistingEmployeeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleCloseChooseExistingEmployeeMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("ConfirmChooseExistingEmployeeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleConfirmChooseExistingEmployeeMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), new GUIMsgMgr.GUIMsgHandler(HandleClickSkillMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickTrainTypeMsg"), new GUIMsgMgr.GUIMsgHandler(HandleClickTrainTypeMsg));
	}

	#region HandleMessage
	private void HandleCloseMessage (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.LaborMarketFrame, false);
		App.Game.GUIFrameMgr.Active(GUIFrameID.CityBlockFrame);
	}

	void HandleRefreshTempLaborMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		// Confirming the dialog calls OnConfirmRefreshTempLabor; cancelling changes nothing.
		UIUtil.ShowCommonDialog("是否花费" + GameConfig.highLightColorCode + GameConfig.manaCostForRefreshTempLabor + "钻石[-]刷新求职者？", OnConfirmRefreshTempLabor);
	}

	void OnConfirmRefreshTempLabor() {
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Too few diamonds ends here without subscribing to dataChanged.
		if(!dataSys.CheckEnoughMana(GameConfig.manaCostForRefreshTempLabor)){
			return;
		}
		// The applicants are replaced only in the dataChanged callback, once the server has taken
		// the diamonds.
		dataSys.dataChanged += OnUseManaDone4RefreshTempLabor;
		dataSys.TryUseMana(GameConfig.manaCostForRefreshTempLabor);
	}

	void OnUseManaDone4RefreshTempLabor() {
		// The selection is cleared along with the list it came from.
		selectedApplicant = null;
		tempLabors = App.Game.Market.RefreshLaborShop(Instance.shopBuilding, true);
		CallWapperFunction("RefreshEmployees", null);
	}

	void HandleSelectEmployeeMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		// Any tab other than 0 treats the selection as a training choice.
		if(currentTab == 0) {
			OnSelectEmployeeForTempLabour(msg);
		}else{
			OnSelectEmployeeForTrain(msg);
		}
	}

	private void OnSelectEmployeeForTempLabour(GUIMsg msg) {
		QuickParamMsg qmsg = msg as QuickParamMsg;
		App.Game.DataMgr.GetDataSys(DataSys.User);
		Market.goodsItem selected = null;
		// The loop does not break, so if several items share the type, the last one wins. With no
		// match, the previous selection stays.
		foreach(Market.goodsItem item in tempLabors) {
			if(item.type == qmsg._int) {
				selected = item;
			}
		}
		if(selected != null) {
			selectedApplicant = selected;
		}
	}

	void HandleRefreshEmployeesMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		CallWapperFunction("RefreshEmployees", null);
	}

	void HandleHireTempLaborMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		QuickParamMsg qmsg = msg as QuickParamMsg;
		// The message's integer is a character ID.
		Sandbox.Character character = App.Game.World.GetCharacterByID(qmsg._int);
		// This log entry is written for every hire message, before any checks, so declined or
		// mismatched hires are logged too.
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, UserLogMgr.LogType.TEMP_LABOUR, 0);
		// The dialog opens only when the messaged character is the selected applicant. For
		// example, a selected item with type 12 matches only a message carrying 12.
		if(character != null && selectedApplicant != null && character.characterID == selectedApplicant.type) {
			char2Hire = qmsg._int;
			UIUtil.ShowCommonDialog("雇佣 " + character.GetFullName() + " 需要立即支付工资" + GameConfig.highLightColorCode + selectedApplicant.price1 + "[-], 确定么?", OnConfirmHire);
		}
	}

	void OnConfirmHire() {
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The hire runs only if the money check passes and EmployTemp succeeds, and completes in the
		// dataChanged callback once the server has taken the wage. On failure or a refusal the
		// applicant stays listed and selected.
		if(dataSys.CheckEnoughMoney(selectedApplicant.price1) && dataSys.EmployTemp(char2Hire, selectedApplicant.price1, -1)) {
			dataSys.dataChanged += OnUseMoneyDone4Hire;
		}
	}

	void OnUseMoneyDone4Hire() {
		// Once the wage is paid, the applicant is removed from the list, the selection is cleared,
		// the list is redrawn and a hire log entry is added.
		UIUtil.ShowNPCDialog(8006, selectedApplicant.type, null, 0, true);
		tempLabors.Remove(selectedApplicant);
		selectedApplicant = null;
		CallWapperFunction("RefreshEmployees", null);
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, UserLogMgr.LogType.TEMP_LABOUR_HIRE, 0);
	}
	// 培训师傅们
	void HandleClickTrainBtnMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		if(currentTrainType == 6) {
			CallWapperFunction("OnClickTrainBtn", null);
		}else{
			CallWapperFunction("OnClickTrainBtn", null);
		}
	}

	void OnSelectEmployeeForTrain(GUIMsg msg) {
		QuickParamMsg qmsg = msg as QuickParamMsg;
		// Stores the chosen employee for later training confirms and passes the ID to the
		// wrapper's redraw.
		selectedEmployeeId = qmsg._int;
		Sandbox.Character character = App.Game.World.GetCharacterByID(selectedEmployeeId);
		CallWapperFunction("RefreshSelectedEmployeeForAssignment", qmsg._int);
	}
	void HandleCloseChooseExistingEmployeeMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		// Closing the chooser redraws the current train type and the train button without changing
		// any state.
		CallWapperFunction("RefreshCurrentTrainType", currentTrainType);
		CallWapperFunction("OnClickTrainBtn", null);
	}
	void HandleConfirmChooseExistingEmployeeMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		// Checks run only on tab 1 with a train type above 0; other cases go straight to the
		// redraw below.
		if(currentTab == 1 && currentTrainType > 0) {
			Sandbox.Character character = App.Game.World.GetCharacterByID(selectedEmployeeId);
			// Characters that cannot move, or whose specialStatus is 6, are refused with a toast
			// naming their current status.
			if(!character.CanMove() || character.specialStatus == 6) {
				UIUtil.ShowToast("此人正在" + UIUtil.GetCharacterStatusString(character, false) + ",不可参加培训");
				return;
			}
			if(currentTrainType == 1) {
				// 基本技能培训师
				if(character.manageSkills.Count > 0) {
					UIUtil.ShowToast("本培训只针对没有特征的平庸人士");
					return;
				}else{
					// Training types here use fixed GameConfig costs, while skill upgrades scale
					// with the skill level.
					int manaCost = GameConfig.manaCoefForTrain;
					int day = GameConfig.dayCoefForTrain;
					UIUtil.ShowCommonDialog("进行培训 , 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmStartTrain);
				}
			}else if(currentTrainType == 2) {
				// Types 2 and 4 refuse a character already at the maximum goodness or disposition;
				// types 3 and 5 refuse one at zero.
				if(character.goodness == Sandbox.Character.max_goodness) {
					UIUtil.ShowToast("此人已经达到最高境界，无需参加此培训");
					return;
				}else{
					int manaCost = GameConfig.manaCoefForTrain;
					int day = GameConfig.dayCoefForTrain;
					UIUtil.ShowCommonDialog("进行培训 , 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmStartTrain);
				}
			}else if(currentTrainType == 3) {
				if(character.goodness == 0) {
					UIUtil.ShowToast("此人已经达到最高境界，无需参加此培训");
					return;
				}else{
					int manaCost = GameConfig.manaCoefForTrain;
					int day = GameConfig.dayCoefForTrain;
					UIUtil.ShowCommonDialog("进行培训 , 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmStartTrain);
				}
			}else if(currentTrainType == 4) {
				if(character.disposition == Sandbox.Character.max_disposition) {
					UIUtil.ShowToast("此人已经达到最高境界，无需参加此培训");
					return;
				}else{
					int manaCost = GameConfig.manaCoefForTrain;
					int day = GameConfig.dayCoefForTrain;
					UIUtil.ShowCommonDialog("进行培训 , 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmStartTrain);
				}
			}else if(currentTrainType == 5) {
				if(character.disposition == 0) {
					UIUtil.ShowToast("此人已经达到最高境界，无需参加此培训");
					return;
				}else{
					int manaCost = GameConfig.manaCoefForTrain;
					int day = GameConfig.dayCoefForTrain;
					UIUtil.ShowCommonDialog("进行培训 , 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmStartTrain);
				}
			}else if(currentTrainType == 6) {
				// 附加技能培训师
				if(character.manageSkills.Count > 1) {
					UIUtil.ShowToast("本培训只针对特征数量小于2的人士");
					return;
				}else{
					int manaCost = GameConfig.manaCoefForTrain;
					int day = GameConfig.dayCoefForTrain;
					UIUtil.ShowCommonDialog("进行培训 , 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmStartTrain);
				}
			}else if(currentTrainType == 7){
				// Type 7 has no eligibility check.
				int manaCost = GameConfig.manaCoefForTrain;
				int day = GameConfig.dayCoefForTrain;
				UIUtil.ShowCommonDialog("进行培训 , 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmStartTrain);
			}

		}
		// Toast refusals return before this point, so only the dialog path and the skipped cases
		// redraw here.
		CallWapperFunction("RefreshCurrentTrainType", currentTrainType);
		CallWapperFunction("OnClickTrainBtn", null);

	}
	// 培训
	void OnConfirmStartTrain () {
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Types 1 and 2 through 7 do the same work: the training starts and counts toward daily
		// task 6 in the dataChanged callback, once the server has taken the diamonds. A type
		// outside 1 to 7 spends nothing but still counts toward daily task 6 below.
		if(currentTrainType == 1) {
			// 基本技能培训师
			int manaCost = GameConfig.manaCoefForTrain;
			if(!dataSys.CheckEnoughMana(manaCost)) {
				return;
			}
			dataSys.dataChanged += OnUseManaDone4StartTrain;
			dataSys.TryUseMana(manaCost);
			return;
		}else if(currentTrainType > 1 && currentTrainType < 8) {
			int manaCost = GameConfig.manaCoefForTrain;
			if(!dataSys.CheckEnoughMana(manaCost)) {
				return;
			}
			dataSys.dataChanged += OnUseManaDone4StartTrain;
			dataSys.TryUseMana(manaCost);
			return;
		}
		dataSys.UpdateDailyTaskStatus(6, 1);
		CallWapperFunction("RefreshCurrentTrainType", currentTrainType);
	}

	void OnUseManaDone4StartTrain () {
		// The employee is looked up by selectedEmployeeId when the callback fires, not when the
		// dialog opened.
		Sandbox.Character character = App.Game.World.GetCharacterByID(selectedEmployeeId);
		// Training lasts dayCoefForTrain days, and the train type is recorded on the character.
		character.StartSpecialStatus(Sandbox.SpecialStatusType.trainning, GameConfig.dayCoefForTrain);
		character.currentTrainType = currentTrainType;
		(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).UpdateDailyTaskStatus(6, 1);
		CallWapperFunction("RefreshCurrentTrainType", currentTrainType);
	}
	// 升级附加值
	void HandleClickSkillMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		// Skill upgrades are handled only on tab 1 with no train type chosen.
		if(currentTab == 1 && currentTrainType == 0) {
			Sandbox.Character character = App.Game.World.GetCharacterByID(selectedEmployeeId);
			if(!character.CanMove() || character.specialStatus == 6) {
				UIUtil.ShowToast("此人正在" + UIUtil.GetCharacterStatusString(character, false) + ",不可参加培训");
				return;
			}
			QuickParamMsg qmsg = msg as QuickParamMsg;
			// 附加技能
			SkillConfig config = App.Game.GDHolder.GetSkillConfig(qmsg._int);
			// Cleared before the lookup, so an unknown or maxed skill leaves nothing for a later
			// confirm.
			skill2Upgrade = null;
			if(config != null) {
				// The next level is found by type and level+1; if none exists, a top-level toast
				// is shown. Costs scale by the current level: with level 2, dayCoef 3 and manaCoef
				// 10, the upgrade takes 6 days and 20 diamonds.
				SkillConfig configNext = App.Game.GDHolder.GetSkillConfig(config.type, config.level+1);
				if(configNext != null) {
					skill2Upgrade = config;
					int day = config.level * GameConfig.dayCoefForTrain;
					int manaCost = config.level * GameConfig.manaCoefForTrain;
					UIUtil.ShowCommonDialog("深造" + config.name + "至 LV" + configNext.level + ", 需要花费钻石" + manaCost + "，并耗时" + day + "天，继续么？", OnConfirmUpgradeSkill);
				}else{
					UIUtil.ShowToast("已经达到最高等级");
				}
			}
		}
	}
	// 升级附加能力
	void OnConfirmUpgradeSkill () {
		// Recomputed from skill2Upgrade in the same way, so it matches the figure shown in the
		// dialog.
		int manaCost = skill2Upgrade.level * GameConfig.manaCoefForTrain;

		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if(!dataSys.CheckEnoughMana(manaCost)) {
			return;
		}
		// The training starts only in the dataChanged callback, once the server has taken the
		// diamonds.
		dataSys.dataChanged += OnUseManaDone4UpgradeSkill;
		dataSys.TryUseMana(manaCost);
	}

	void OnUseManaDone4UpgradeSkill () {
		int day = skill2Upgrade.level * GameConfig.dayCoefForTrain;
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		Sandbox.Character character = App.Game.World.GetCharacterByID(selectedEmployeeId);
		// A missing character skips the training start, but the daily task is still updated.
		if(character != null) {
			character.StartSpecialStatus(Sandbox.SpecialStatusType.trainning, day);
			// The current-level config ID is stored as the skill in training.
			character.manageSkillInTrainning = skill2Upgrade.id;
			character.currentTrainType = currentTrainType;
		}
		dataSys.UpdateDailyTaskStatus(6, 1);
		CallWapperFunction("OnClickTrainBtn", null);
		CallWapperFunction("RefreshCurrentTrainType", currentTrainType);
	}
	void HandleClickTrainTypeMsg (GUIMsg msg)
	{
		if(!IsActive) {
			return;
		}
		QuickParamMsg qmsg = msg as QuickParamMsg;
		// Setting 0 here turns skill clicks into upgrade requests in HandleClickSkillMsg.
		currentTrainType = qmsg._int;
		CallWapperFunction("OnSelectedTrainType", qmsg._int);
	}



	#endregion

	/// <summary>
	/// Returns the field itself, so callers see removals made after a hire.
	/// </summary>
	public List<Market.goodsItem> TempLabors {
		get { return tempLabors; }
	}

}
