/*
 * Logs the click and sends the plain BtnReturnMsg to the GUI manager.
 */
using UnityEngine;

public class BtnReturnItem : MonoBehaviour
{
	private void OnClick()
	{
		Debug.Log("return btn clicked");
		BtnReturnMsg btnReturnMsg = new BtnReturnMsg("BtnReturnMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(btnReturnMsg);
	}
}
