/*
 * A modal message box. ShowMsgBox passes the text and the confirm handler to the wrapper's
 * InitMsgBox before activating, so the box is filled before it shows. The Active, DeActive and
 * handler overrides only call the base class.
 */
using UnityEngine;

public class MsgBoxFrame : GUIFrame
{
	public MsgBoxFrame(int id) : base(id)
	{
		isModal = true;
		haveShowAnimation = true;
	}

	public static void ShowMsgBox(MsgBoxFrame.MsgBoxParam param)
	{
		(App.Game.GUIFrameMgr.GetFrame(GUIFrameID.MsgBoxFrame) as MsgBoxFrame).CallWapperFunction("InitMsgBox", new object[]
		{
			param
		});
		App.Game.GUIFrameMgr.Active(GUIFrameID.MsgBoxFrame);
	}

	public override void Active()
	{
		base.Active();
	}

	public override void DeActive()
	{
		base.DeActive();
	}

	private void HandlerBtnOKMsg(GUIMsg msg)
	{
		if (!base.IsActive)
		{
			return;
		}
	}

	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
	}

	/// <summary>
	/// Carries the message text and the single confirm handler to the wrapper.
	/// </summary>
	public class MsgBoxParam
	{
		public string msg;

		public MsgBoxFrameWrapper.MsgBoxEventHandler handler;
	}
}
