/*
 * On click, sends a BtnReturnMsg named BtnShowBoxesMsg.
 */
using UnityEngine;

public class BtnShowBoxes : MonoBehaviour
{
	private void OnClick()
	{
		BtnReturnMsg btnReturnMsg = new BtnReturnMsg("BtnShowBoxesMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(btnReturnMsg);
	}
}
