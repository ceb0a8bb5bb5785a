/*
 * A non-modal frame for the monthly report. Closing it clears the user's report flag, runs the
 * month-passed step on the user data, and then plays a short dialogue. Once the dialogue ends, or
 * is skipped, the frame hides and the main UI's buttons and pending events come back.
 */
using System;
using Sandbox;
using UnityEngine;

public class MonthReportFrame : GUIFrame
{
	public MonthReportFrame(int id) : base(id)
	{
		needBlurScene = false;
		haveShowAnimation = true;
		isModal = false;
		bFadeBeforeActive = false;
	}

	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnCloseMsg));
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnCloseMsg));
	}

	private void HandleBtnCloseMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Cleared before OnMonthPassed saves, so a closed report does not come back.
		dataSysUser.viewUser.bShouldPlayMonthReport = false;
		dataSysUser.OnMonthPassed();
		// There is no dialogue in month 1 of year 1.
		if (App.Game.World.Year != 1 || App.Game.World.Month != 1)
		{
			// With more than one employee, a random one is picked, since Random.Range with ints
			// excludes the upper bound, and speaks dialogue 9008. A non-positive characterId skips
			// the talk, and with one employee or none the player speaks instead.
			if (dataSysUser.viewUser.myCompany.allEmployees.Count > 1)
			{
				int index = UnityEngine.Random.Range(0, dataSysUser.viewUser.myCompany.allEmployees.Count);
				int characterId = dataSysUser.viewUser.myCompany.allEmployees[index].characterId;
				if (characterId > 0)
				{
					UIUtil.ShowNPCDialog(9008, characterId, new CommonDlg.ProcessConfirm(this.OnAllTalkFinished), 0, true);
				}
				else
				{
					this.OnAllTalkFinished();
				}
			}
			else
			{
				this.ShowPlayerTalk();
			}
		}
		else
		{
			this.OnAllTalkFinished();
		}
	}

	private void ShowPlayerTalk()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		string text = "";
		// Months 1, 4, 7 and 10 have fixed lines; other months choose between two lines with
		// World.Dice(50).
		if (App.Game.World.Month == 1)
		{
			text = App.StringResCtrl.GetMutiText("mrp_dlg_1");
		}
		else if (App.Game.World.Month == 4)
		{
			text = App.StringResCtrl.GetMutiText("mrp_dlg_2");
		}
		else if (App.Game.World.Month == 7)
		{
			text = App.StringResCtrl.GetMutiText("mrp_dlg_3");
		}
		else if (App.Game.World.Month == 10)
		{
			text = App.StringResCtrl.GetMutiText("mrp_dlg_4");
		}
		else if (World.Dice(50))
		{
			text = App.StringResCtrl.GetMutiText("mrp_dlg_5");
		}
		else
		{
			text = App.StringResCtrl.GetMutiText("mrp_dlg_6");
		}
		UIUtil.ShowNPCDialog(text, dataSysUser.viewUser.myRole.id, new CommonDlg.ProcessConfirm(this.OnAllTalkFinished), 0, true);
	}

	/// <summary>
	/// Every path through HandleBtnCloseMsg ends here, directly or as the dialogue's confirm
	/// callback.
	/// </summary>
	private void OnAllTalkFinished()
	{
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.MonthReportFrame, false);
		MainUIFrame.Instance.ShowButtons(true);
		MainUIFrame.Instance.Check2ShowEvents();
	}
}
