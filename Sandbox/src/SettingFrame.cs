/// <summary>
/// Modal settings screen. Most handlers flip one flag and then redraw through the wrapper's
/// RefreshUI.
/// </summary>
public class SettingFrame : GUIFrame
{
	public SettingFrame(int id) : base(id)
	{
		isModal = true;
		haveShowAnimation = true;
	}

	/// <summary>
	/// Each opening redraws the wrapper so every toggle shows the current setting values. It also
	/// writes a user log entry stamped with the in-game year, month and day.
	/// </summary>
	public override void Active()
	{
		base.Active();
		this.CallWapperFunction("RefreshUI", null);
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 413, 0);
	}

	private void HandleCloseMessage(GUIMsg msg)
	{
		// Handlers are ignored while the frame is inactive, so messages sent to a hidden settings
		// screen change nothing.
		if (!base.IsActive)
		{
			return;
		}
		// The settings are kept with the slot; a loaded slot applies them again.
		SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.SettingsUIFrame, false);
	}

	private void HandleSound(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// Sound and music flags live on the sound manager, while the other toggles below are
		// static GameConfig fields.
		App.SndMgr.SoundEnable = !App.SndMgr.SoundEnable;
		this.CallWapperFunction("RefreshUI", null);
	}

	private void HandleMusic(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		App.SndMgr.MusicEnable = !App.SndMgr.MusicEnable;
		this.CallWapperFunction("RefreshUI", null);
	}

	private void HandleAddIngredient(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// Every toggle handler inverts the current value rather than setting one, so two identical
		// messages leave the setting where it started.
		GameConfig.bAutoFindIngredientDestination = !GameConfig.bAutoFindIngredientDestination;
		this.CallWapperFunction("RefreshUI", null);
	}

	private void HandleHideTakeout(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		GameConfig.bHideTakeoutResult = !GameConfig.bHideTakeoutResult;
		this.CallWapperFunction("RefreshUI", null);
	}

	private void HandleEnergyMode(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		GameConfig.bEnergyMode = !GameConfig.bEnergyMode;
		// The wrapper is redrawn before the frame rate is applied, so the toggle updates even
		// though the rate change comes after it.
		this.CallWapperFunction("RefreshUI", null);
		// Power saving caps the frame rate at 30 and turning it off restores 60.
		if (GameConfig.bEnergyMode)
		{
			// Unity's targetFrameRate takes effect for the following frames.
			UnityEngine.Application.targetFrameRate = 30;
		}
		else
		{
			UnityEngine.Application.targetFrameRate = 60;
		}
	}

	private void HandleHideWeekEnd(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		GameConfig.bHideWeekEnd = !GameConfig.bHideWeekEnd;
		this.CallWapperFunction("RefreshUI", null);
	}

	private void HandleVibrate(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		GameConfig.bVibrate = !GameConfig.bVibrate;
		this.CallWapperFunction("RefreshUI", null);
	}

	private void HandleAutoCloudSave(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// On channel 1 cloud saving is unavailable, so the flag stays as it is.
		if (ThirdPartyLoginMgr.GetInstance().currentChannel == 1)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_CloudSaveNotAvailableForQuest"));
			return;
		}
		// This is reached only on channels other than 1; the wrapper is redrawn only when the flag
		// actually changes.
		GameConfig.bAutoCloudSave = !GameConfig.bAutoCloudSave;
		this.CallWapperFunction("RefreshUI", null);
	}

	private void HandleLogout(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
		// The main UI and this screen are closed before logging out so neither stays on screen
		// during logout; the settings are saved first, as closing the screen saves them.
		SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame, false);
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.SettingsUIFrame, false);
		// Logout starts only after both frames have been deactivated.
		App.LogginMgr.TryLogout();
	}

	/// <summary>
	/// Each message name is hashed with StringToHash, so the names here must match the senders'
	/// strings exactly. UnRegisterHandlers removes each handler with a new delegate for the same
	/// method and target, which C# delegate equality treats as the same handler.
	/// </summary>
	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		// Closing through this message saves the user data for the current slot before the frame
		// is deactivated.
		mgr.RegisterHandler(SysUtil.StringToHash("CloseSettingMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMessage));
		mgr.RegisterHandler(SysUtil.StringToHash("SetMusicMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMusic));
		mgr.RegisterHandler(SysUtil.StringToHash("SetSoundMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleSound));
		mgr.RegisterHandler(SysUtil.StringToHash("SetAddIngreMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleAddIngredient));
		mgr.RegisterHandler(SysUtil.StringToHash("SetHideTakeoutMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleHideTakeout));
		mgr.RegisterHandler(SysUtil.StringToHash("SetVibrateMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleVibrate));
		mgr.RegisterHandler(SysUtil.StringToHash("SetAutoCloudSaveMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleAutoCloudSave));
		mgr.RegisterHandler(SysUtil.StringToHash("SetEnergyModeMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleEnergyMode));
		// The key "SetHideWeenkendMsg" is hashed as written, so the sender must use this exact
		// spelling for the week-end toggle to fire.
		mgr.RegisterHandler(SysUtil.StringToHash("SetHideWeenkendMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleHideWeekEnd));
		mgr.RegisterHandler(SysUtil.StringToHash("TryLogoutMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleLogout));
		mgr.RegisterHandler(SysUtil.StringToHash("CopyUserIdMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCopyUserIdMsg));
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CloseSettingMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCloseMessage));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetMusicMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleMusic));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetSoundMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleSound));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetAddIngreMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleAddIngredient));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetHideTakeoutMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleHideTakeout));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetVibrateMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleVibrate));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetAutoCloudSaveMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleAutoCloudSave));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetEnergyModeMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleEnergyMode));
		mgr.UnRegisterHandler(SysUtil.StringToHash("SetHideWeenkendMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleHideWeekEnd));
		mgr.UnRegisterHandler(SysUtil.StringToHash("TryLogoutMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleLogout));
		mgr.UnRegisterHandler(SysUtil.StringToHash("CopyUserIdMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleCopyUserIdMsg));
	}

	/// <summary>
	/// Unlike the other handlers, this runs even when the frame is inactive.
	/// </summary>
	private void HandleCopyUserIdMsg(GUIMsg msg)
	{
		// The user's charId is written to the system clipboard, and a toast then confirms the
		// copy.
		UnityEngine.GUIUtility.systemCopyBuffer = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).charId;
		UIUtil.ShowToast(App.StringResCtrl.GetMutiText("setting_clipDone"));
	}
}
