/*
 * Drives the chapter and instance browser: button messages pick a chapter or an instance, open the
 * kitchen view, start a challenge battle or go back to the entrance frame. The chosen chapter id,
 * instance id and loaded config are kept here and read by other screens through the static
 * Instance and the getters. Display changes go to the wrapper through CallWapperFunction by method
 * name. An instance must be selected before its kitchen can be viewed, since that handler does
 * nothing while the config is null.
 */
using UnityEngine;

public class InstancesBrowserFrame : GUIFrame
{
	public static InstancesBrowserFrame Instance;

	int currentSelectedChapterID;
	int currentSelectedInstanceID;
	
	InstanceConfig currentSelectedInstanceConfig;

	public InstancesBrowserFrame(int id)
		: base(id)
	{
		// Only the first constructed frame becomes the shared Instance; later ones leave it
		// unchanged.
		if(Instance == null)
		{
			Instance = this;
		}
		needBlurScene = false;
		haveShowAnimation = false;
		needResBarType = ENeedResBarType.eNeed;
	}

	public override void Active()
	{
		base.Active();
	}

	void HandleBtnSelectChapterMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;

		QuickParamMsg hintMsg = msg as QuickParamMsg;
		int chapterID = hintMsg._int;

		currentSelectedChapterID = chapterID;

		CallWapperFunction("OnChapterSelected", chapterID);
	}

	void HandleBtnSelectInstanceMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;

		QuickParamMsg hintMsg = msg as QuickParamMsg;
		int instanceID = hintMsg._int;

		// The id is stored before the lookup, so on a missing config the id still changes, the
		// config becomes null and the wrapper is not told.
		currentSelectedInstanceID = instanceID;
		currentSelectedInstanceConfig = App.Game.GDHolder.GetInstanceConfig(instanceID);

        if (currentSelectedInstanceConfig == null)
		{
			Logger.LogError("Error! cannot find config of instance " + instanceID);
			return;
		}

        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        PBViewShop viewShop = dataUser.GetShop(currentSelectedInstanceConfig.viewShopID);
        // The config is initialised with the player's shop before the wrapper runs, so the detail
        // panel reads a prepared config.
        currentSelectedInstanceConfig.Initialize(viewShop);

		CallWapperFunction("OnInstanceSelected", instanceID);
	}

	void HandleBtnStartInstanceMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;
        
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The battle type is set before the switch so the battle state sees challenge mode; the
		// switch itself runs from a one-second timer after the screen darkens.
		BattleState.currentBattleType = BattleState.BattleType.BattleType_Challenge;

		App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceBrowserFrame);

		UIUtil.DarkScreenByScreenAnim();
        App.TimeClock.SetTimer(1f, SwithToBattleAfterTime);
	}

	/// <summary>
	/// Casts the active game state to BuildState when the timer fires.
	/// </summary>
	void SwithToBattleAfterTime()
	{
		(App.Game.GameStateMgr.ActiveState as BuildState).SwitchToBattleState();
	}

	void HandleBtnCloseChaptersMsg(GUIMsg msg)
	{
		if (!IsActive)
			return;

		App.Game.GUIFrameMgr.DeActive(GUIFrameID.InstanceBrowserFrame);
		App.Game.GUIFrameMgr.Active(GUIFrameID.InstanceEntranceFrame);
		
		// Clearing the config makes the view-kitchen handler a no-op until another instance is
		// selected.
		currentSelectedInstanceConfig = null;
	}

    void HandleViewKitchenMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        if (currentSelectedInstanceConfig == null)
            return;

        App.Game.GUIFrameMgr.Active(GUIFrameID.InstanceKitchenFrame);
    }

	override internal void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnSelectChapterMsg"), HandleBtnSelectChapterMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnSelectInstanceMsg"), HandleBtnSelectInstanceMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnStartInstanceMsg"), HandleBtnStartInstanceMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnViewInstanceKitchenMsg"), HandleViewKitchenMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseChaptersMsg"), HandleBtnCloseChaptersMsg);
	}

	override internal void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSelectChapterMsg"), HandleBtnSelectChapterMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnSelectInstanceMsg"), HandleBtnSelectInstanceMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStartInstanceMsg"), HandleBtnStartInstanceMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnViewInstanceKitchenMsg"), HandleViewKitchenMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseChaptersMsg"), HandleBtnCloseChaptersMsg);
	}

	public int SelectedChapterID
	{
		get { return currentSelectedChapterID; }
	}

	public int SelectedInstanceID
	{
		get { return currentSelectedInstanceID; }
	}

	public InstanceConfig SelectedInstanceConfig
	{
		get { return currentSelectedInstanceConfig; }
	}
}
