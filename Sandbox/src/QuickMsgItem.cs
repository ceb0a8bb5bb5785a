/*
 * Sends a parameterless message named msgname on click; the newbie guide is told the object's name
 * only while a guide is in progress.
 */
using UnityEngine;

public class QuickMsgItem : MonoBehaviour {

    public string msgname = "";

    void OnClick()
    {

        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);
        }

        QuickParamMsg msg = new QuickParamMsg(msgname);
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }

}
