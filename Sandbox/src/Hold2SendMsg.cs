/*
 * Forwards press and release: each sends msgName with msgData and the pressed flag, then tells the
 * newbie guide this object's name.
 */
using UnityEngine;

public class Hold2SendMsg : MonoBehaviour
{
	public string msgName;
	public int msgData;

	void OnPress(bool pressed)
	{

		QuickParamMsg paramMsg = new QuickParamMsg(msgName);
		paramMsg._int = msgData;
		paramMsg._bool = pressed;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);
		App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);


	}
}
