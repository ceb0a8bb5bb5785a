/*
 * Updates its label from the battle's pause state, then sends BtnPauseMsg.
 */
using UnityEngine;

public class BtnPauseItem : MonoBehaviour
{
	public UILabel label;

	private void OnClick()
	{
		BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
		if (battleState != null)
		{
			// The state is read before the message goes out: a paused battle shows "||", a running
			// one "|>". The label is skipped outside BattleState, but the message is still sent.
			if (battleState.IsPause())
			{
				this.label.text = "||";
			}
			else
			{
				this.label.text = "|>";
			}
		}
		QuickParamMsg quickParamMsg = new QuickParamMsg("BtnPauseMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}
}
