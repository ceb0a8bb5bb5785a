/*
 * Sends BtnMultiPlayerAttackMsg with "attack", the button's difficulty and which player it belongs
 * to when clicked.
 */
using UnityEngine;

public class BtnMultiPlayersAttackItem : MonoBehaviour
{
	public int difficulty;

	public bool bPlayer1 = true;

	private void OnClick()
	{
		QuickParamMsg quickParamMsg = new QuickParamMsg("BtnMultiPlayerAttackMsg");
		quickParamMsg._string = "attack";
		quickParamMsg._int = this.difficulty;
		// bPlayer1 defaults to true, so buttons meant for the other player must clear it in the
		// inspector.
		quickParamMsg._bool = this.bPlayer1;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}
}
