/*
 * On click, reports the object's name to the newbie guide, then sends a message named msgname with
 * msgData as its integer.
 */
using UnityEngine;

public class QuickIntMsgItem : MonoBehaviour
{

    public string msgname = "";
    public int msgData;
  
    void OnClick()
    {
        App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);
        QuickParamMsg msg = new QuickParamMsg(msgname);
        msg._int = msgData;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }
}
