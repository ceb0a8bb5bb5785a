/*
 * Sends BtnSingleAttackMsg with the string "attack" and this button's difficulty when clicked.
 */
using UnityEngine;

public class BtnAttackItem : MonoBehaviour
{
	public int difficulty;

	private void OnClick()
	{
		QuickParamMsg quickParamMsg = new QuickParamMsg("BtnSingleAttackMsg");
		quickParamMsg._string = "attack";
		quickParamMsg._int = this.difficulty;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}
}
