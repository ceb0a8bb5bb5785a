/*
 * A clickable command row whose click sends its cmdID as one of three messages, chosen by
 * bChatAnswer and by whether the shop browser frame is open.
 */
using UnityEngine;

public class InteractCmdItem : MonoBehaviour
{
    public UILabel cmdName;
    public int cmdID;
    public UILabel costValue;
    public bool bAvailable = true;
    public bool bChatAnswer;
    public UISprite sp_bg;

    void Start()
    {
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
        {
            costValue.gameObject.SetActive(true);
        }
    }

    void OnClick()
    {
        // Rows marked unavailable ignore clicks and send nothing.
        if (!bAvailable)
        {
            return;
        }

        string command = "DatingDoCmdMsg";

        if (bChatAnswer)
        {
            command = "ChatAnswerMsg";
        }

        // This check runs last, so an open shop browser frame overrides bChatAnswer and the
        // message becomes "DoShopAdvertiseMsg".
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
        {
            command = "DoShopAdvertiseMsg";
        }

        QuickParamMsg quickMsg = new QuickParamMsg(command);
        quickMsg._int = cmdID;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickMsg);
    }

    public void HighLight()
    {
        sp_bg.color = GameConfig.positiveSkillColorCode;
    }

    public void ResetBgColor()
    {
        sp_bg.color = GameConfig.negativeSkillColorCode;
    }
}
