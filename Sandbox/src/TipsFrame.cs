/*
 * Tips panel frame that handles the close, previous and next messages, closing itself or passing
 * paging by name to TipsWrapper.
 */
using UnityEngine;

public class TipsFrame : GUIFrame
{
	/// <summary>
	/// Zero-based index of the current tip; it is static, so it keeps its value between openings
	/// and is shared with TipsWrapper.
	/// </summary>
	public static int tipIdx = 0;
	public TipsFrame(int id) : base(id)
	{
		needBlurScene = false;
		haveShowAnimation = true;
		bFadeBeforeActive = false;
		needResBarType = ENeedResBarType.eNotNeed;
	}

	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers (mgr);
		// Each handler ignores its message while the frame is inactive.
		mgr.RegisterHandler (SysUtil.StringToHash ("CloseTipsMsg"), HandleCloseTipsMsg);
		mgr.RegisterHandler (SysUtil.StringToHash ("PrevTipMsg"), HandlePrevTipMsg);
		mgr.RegisterHandler (SysUtil.StringToHash ("NextTipMsg"), HandleNextTipMsg);
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers (mgr);
		mgr.UnRegisterHandler (SysUtil.StringToHash ("CloseTipsMsg"), HandleCloseTipsMsg);
		mgr.UnRegisterHandler (SysUtil.StringToHash ("PrevTipMsg"), HandlePrevTipMsg);
		mgr.UnRegisterHandler (SysUtil.StringToHash ("NextTipMsg"), HandleNextTipMsg);
	}

	
	private void HandleCloseTipsMsg(GUIMsg msg)
	{
		if(!IsActive)
		{
			return;
		}
		
		App.Game.GUIFrameMgr.DeActive (GUIFrameID.TipsFrame, false);
	}

	private void HandlePrevTipMsg(GUIMsg msg)
	{
		if(!IsActive)
		{
			return;
		}
		
		// Paging and label changes happen in TipsWrapper, reached by method name.
		CallWapperFunction("ShowPrevTip",null);
	}

	private void HandleNextTipMsg(GUIMsg msg)
	{
		if(!IsActive)
		{
			return;
		}
		
		CallWapperFunction("ShowNextTip",null);
	}
}
