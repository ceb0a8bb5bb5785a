/*
 * Drives the cafe star result screen from game data, while its wrapper draws it. Active hides the
 * main UI buttons and DeActive restores them and rechecks events. Closing compares each player
 * shop's current stars with the last entry of its star history and picks an NPC dialog from the
 * overall trend. When that dialog ends, OnDialogComplete either chains a second dialog for a new
 * best cafe star or closes the frame. Both routes refresh the main UI shop stars. Button messages
 * reach the handlers through hashed names that RegisterHandlers and UnRegisterHandlers must keep
 * in step.
 */
using UnityEngine;

//MVC GUIFrame
public class CafeStarResultFrame : GUIFrame
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently built frame.
    /// </summary>
    public static CafeStarResultFrame Instance;
    public CafeStarResultFrame(int id) : base(id) 
    {
        needBlurScene = false;
        haveShowAnimation = false;
		needResBarType = ENeedResBarType.eNotNeed;
        Instance = this;
    }

    public override void Active()
    {
        base.Active();
        // The main UI may be inactive while this frame opens. Its buttons are only touched when it
        // is active.
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) )
        {
            MainUIFrame.Instance.ShowButtons(false);
            MainUIFrame.Instance.ShowTaskBar();
        }
    }

	public override void DeActive()
	{
		base.DeActive();
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame) )
        {
            MainUIFrame.Instance.ShowButtons(true);
            MainUIFrame.Instance.Check2ShowEvents();
            MainUIFrame.Instance.ShowTaskBar();
        }
	}

    #region MsgHandlers

	private void HandlerBtnCloseMsg(GUIMsg msg)
	{
        // Messages arrive through the shared manager even while the frame is hidden, so inactive
        // frames ignore them.
        if (!IsActive)
        {
            return;
        }
        
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The three flags start true, and each shop with a nonzero change clears the ones it
		// contradicts. With no shops, or only unchanged shops, noChanges stays true.
		bool better = true;
		bool worse = true;
		bool noChanges = true;
		
		foreach (var shop in dataSys.viewUser.myCompany.allShops)
		{
			int change = 0;
			// The last history entry is the previous star count, so every shop's starHistory must
			// hold at least one entry. Example: stars 4, last history 3, change +1, which clears
			// worse and noChanges.
			change = shop.stars - shop.starHistory[shop.starHistory.Count - 1];
			if(change > 0)
			{
				worse = false;
                noChanges = false;
			}
			else if(change < 0)
			{
				better = false;
                noChanges = false;
			}
		}
		if(dataSys.viewUser.bNewHighestCafeStar)
		{
			UIUtil.ShowCompeleteToast(App.StringResCtrl.GetMutiText("sys_hint_achievementStarDone"));
			// The flag is cleared after the toast so it shows once per new record.
			dataSys.viewUser.bNewHighestCafeStar = false;
		}

		int dlgId = 0;
        // Example: changes +1 and 0 leave better true, giving 9006. Changes +1 and -1 clear both
        // trend flags, giving 9009.
        if (noChanges)
        {
            dlgId = 9011;
        }
        else
        {
            if (worse)
            {
                dlgId = 9007;
            }
            else if (better)
            {
                dlgId = 9006;
            }
            else
            {
                dlgId = 9009;
            }
        }


        UIUtil.ShowNPCDialog(dlgId, 0, new CommonDlg.ProcessConfirm(OnDialogComplete));
	}

    private void OnDialogComplete()
    {
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		int prev = dataSys.GetMaxCafeStarHistory();
		int cur = dataSys.GetMaxCafeStar();
        if(cur > prev)
        {
            // The dialog id is offset by the new maximum. For example, cur 3 gives 9103. The frame
            // closes only after that dialog finishes.
            UIUtil.ShowNPCDialog(9100 + cur, 0, new CommonDlg.ProcessConfirm(OnStarIncreaseDialogComplete));
        }
		else
		{
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.CafeStarResultFrame);
            MainUIFrame.Instance.SetShopStars();

		}
    }

	private void OnStarIncreaseDialogComplete()
	{
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CafeStarResultFrame);
        MainUIFrame.Instance.SetShopStars();
        MainUIFrame.Instance.RequestRate();
 	}

    private void HandleSpeedUpDialogMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        // Passes the name of the wrapper's SpeedUpDialog method, which steps the dialog or reveals
        // the result.
        CallWapperFunction("SpeedUpDialog");
    }

    #endregion

    #region

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandlerBtnCloseMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("EvtSpeedUpDialogMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandleSpeedUpDialogMsg));
        mgr.RegisterHandler(SysUtil.StringToHash("BtnStarsHelpMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandleShowStarsHelpMsg));
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        // A new delegate for the same method on the same instance compares equal, so it removes
        // the one registered earlier.
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandlerBtnCloseMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("EvtSpeedUpDialogMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandleSpeedUpDialogMsg));
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnStarsHelpMsg"),
            new GUIMsgMgr.GUIMsgHandler(HandleShowStarsHelpMsg));
    }

	private void HandleShowStarsHelpMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		
		CallWapperFunction("ShowStarsHelp");
		// Logs the help view with the in-game date.
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 215, 0);
	}
    #endregion
}
