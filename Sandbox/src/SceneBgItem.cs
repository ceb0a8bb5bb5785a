/*
 * Sends a "ChangeSceneIDMsg" GUI message carrying sceneID as its integer when the item is clicked.
 */
using UnityEngine;
using Sandbox;

public class SceneBgItem : MonoBehaviour
{
    public int sceneID = 0;
    public UILabel sceneName;

    void OnClick()
    {
        QuickParamMsg msg = new QuickParamMsg("ChangeSceneIDMsg");
        msg._int = sceneID;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }
}
