/*
 * Logs the click and sends a BtnReturnMsg named BtnQuitBattleMsg.
 */
using UnityEngine;

public class BtnQuitBattleItem : MonoBehaviour
{
	private void OnClick()
	{
		Debug.Log("return btn clicked");
		BtnReturnMsg btnReturnMsg = new BtnReturnMsg("BtnQuitBattleMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(btnReturnMsg);
	}
}
