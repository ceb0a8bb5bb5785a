/*
 * On click, sends a BtnReturnMsg named BtnChangeHardnessMsg through the GUI message manager.
 */
using UnityEngine;

public class BtnChangeHardness : MonoBehaviour
{
	private void OnClick()
	{
		BtnReturnMsg btnReturnMsg = new BtnReturnMsg("BtnChangeHardnessMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(btnReturnMsg);
	}
}
