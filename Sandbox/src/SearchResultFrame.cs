/*
 * Handles the search result screen's messages: closing it, showing skill details and hiring a
 * listed person. Hiring runs in steps that share people2Hire. HandleHireMsg checks the limits and
 * asks for confirmation, then OnConfirmHire spends mana. OnUseManaDone4Hire runs on the user
 * data's dataChanged event, or directly when the cost is not positive, and it employs the person,
 * shows a dialog and refreshes the wrapper.
 */
using System;

public class SearchResultFrame : GUIFrame
{
	public static SearchResultFrame Instance;

	private int people2Hire;

	public int currentSkillId;

	public bool bSearchMode;

	public SearchResultFrame(int id) : base(id)
	{
		// Only the first frame constructed becomes Instance.
		if (SearchResultFrame.Instance == null)
		{
			SearchResultFrame.Instance = this;
		}
		needBlurScene = false;
		base.haveShowAnimation = true;
	}

	public override void Active()
	{
		base.Active();
	}

	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseSearchResultMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("HireMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleHireMsg));
		mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleClickSkillMsg));
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseSearchResultMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("HireMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleHireMsg));
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleClickSkillMsg));
	}

	private void HandleCloseMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// Employees are refreshed on the main UI before closing, so any new hires appear there.
		MainUIFrame.Instance.RefreshEmployees();
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.SearchResultFrame, false);
	}

	private void HandleClickSkillMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		QuickParamMsg quickParamMsg = msg as QuickParamMsg;
		// The skill id is kept for the wrapper to read, and the message's bool is passed through
		// to ShowSkillInfo.
		this.currentSkillId = quickParamMsg._int;
		this.CallWapperFunction("ShowSkillInfo", quickParamMsg._bool);
	}

	private void HandleHireMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// In search mode, hiring is refused until the viewUser flag for a triggered search result
		// is set.
		if (this.bSearchMode && !dataSysUser.viewUser.bInSearchingNewEmployeeWaitingResultTriggered)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_recruit_finish"));
			return;
		}
		if (dataSysUser.viewUser.GetMaxEmployee() <= dataSysUser.viewUser.myCompany.allEmployees.Count)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noMoreEmployees"));
			return;
		}
		this.people2Hire = (msg as QuickParamMsg)._int;
		PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(this.people2Hire);
		// Hire cost is 500 per quality point, so quality 3 costs 1500; OnConfirmHire recomputes it
		// the same way.
		int hireCost = peopleConfig.quality * 500;
		UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_confirm_hire"), peopleConfig.Name, peopleConfig.baseSalary, hireCost), new CommonDlg.ProcessConfirm(this.OnConfirmHire), null);
	}

	private void OnConfirmHire()
	{
		PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(this.people2Hire);
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		int hireCost = peopleConfig.quality * 500;
		if (hireCost > 0)
		{
			// If there is not enough mana, the flow stops here and no handler is subscribed.
			if (!dataSysUser.CheckEnoughMana(hireCost))
			{
				return;
			}
			dataSysUser.dataChanged += this.OnUseManaDone4Hire;
			dataSysUser.TryUseMana(hireCost);
		}
		else
		{
			this.OnUseManaDone4Hire();
		}
	}

	private void OnUseManaDone4Hire()
	{
		PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(this.people2Hire);
		if (!(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).EmploySomeone(this.people2Hire, peopleConfig.baseSalary))
		{
			Logger.LogError("雇佣出错！");
			return;
		}
		UIUtil.ShowNPCDialog(9302, this.people2Hire, null, 0, true);
		this.Refresh();
	}

	public void Refresh()
	{
		this.CallWapperFunction("Refresh", null);
	}
}
