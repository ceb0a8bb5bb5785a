/*
 * Sends a "selectAnswer" GUI message carrying answerId when clicked, but ignores clicks while the
 * attached label's text is empty.
 */
using UnityEngine;

public class QueryAnswerItem : MonoBehaviour
{

    public int answerId = 0;

    private void OnClick()
    {

        if (gameObject.GetComponent<UILabel>().text.Length < 1)
            return;

        QuickParamMsg msg = new QuickParamMsg("selectAnswer");
        msg._int = answerId;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }
}
