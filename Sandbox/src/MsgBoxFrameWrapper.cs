using UnityEngine;

public class MsgBoxFrameWrapper : GUIFrameWrapper
{
	public delegate void MsgBoxEventHandler();

	public UILabel text;

	public event MsgBoxEventHandler OnConfirm;

	private void InitMsgBox(MsgBoxFrame.MsgBoxParam param)
	{
		this.text.text = param.msg;
		// Handlers from an earlier message box are cleared, so only this box's handler runs on
		// confirm.
		this.OnConfirm = null;
		this.AddDelegate(param.handler);
	}

	public void AddDelegate(MsgBoxEventHandler handler)
	{
		this.OnConfirm += handler;
	}

	public void OnConfirmButtonClicked()
	{
		// The frame is deactivated before the handlers run, so a handler can open a new message
		// box.
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.MsgBoxFrame, false);
		if (this.OnConfirm != null)
		{
			this.OnConfirm();
		}
	}
}
