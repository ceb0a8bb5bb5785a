/*
 * Holds the ranking screen's shared state: the daily income ranking list that RankFrameWrapper
 * reads through the static Instance, which each construction overwrites. Opening the screen writes
 * a user log entry, and the close-button message deactivates the screen.
 */
using System.Collections.Generic;

public class RankFrame : GUIFrame
{
	public static RankFrame Instance;

	public List<DailyInstanceRecord> daiyIncomeRanks = new List<DailyInstanceRecord>();

	public RankFrame(int id) : base(id)
	{
		RankFrame.Instance = this;
		needBlurScene = false;
		base.haveShowAnimation = true;
		bFadeBeforeActive = false;
		needResBarType = ENeedResBarType.eNotNeed;
	}

	public override void Active()
	{
		base.Active();
		UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 71, 0);
	}

	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseRankMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnCloseRankMsg));
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseRankMsg"), new GUIMsgMgr.GUIMsgHandler(this.HandleBtnCloseRankMsg));
	}

	private void HandleBtnCloseRankMsg(GUIMsg msg)
	{
		// Close messages that arrive while the frame is inactive are ignored.
		if (!base.IsActive)
		{
			return;
		}
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.RankFrame, false);
	}
}
