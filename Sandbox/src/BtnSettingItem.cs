/*
 * Logs the click and sends a BtnReturnMsg named BtnSettingMsg.
 */
using UnityEngine;

public class BtnSettingItem : MonoBehaviour
{
	private void OnClick()
	{
		Debug.Log("setting btn clicked");
		BtnReturnMsg btnReturnMsg = new BtnReturnMsg("BtnSettingMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(btnReturnMsg);
	}
}
