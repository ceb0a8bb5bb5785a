/*
 * ShopInstanceDetailFrame.Active passes "Refresh" with the day's name and status each time the
 * frame opens, and Refresh fills the labels from them. The start button reads the name back from
 * the frame's instanceName and sends it in BtnStartShopHistoricInstanceMsg.
 */
using UnityEngine;

/// <summary>
/// Shows one past business day: its name, stars and which of its three goals were met; the start
/// button replays the day through ShopBrowserFrame.
/// </summary>
public class ShopInstanceDetailWrapper : MonoBehaviour
{
    public UILabel lb_name;
    public UILabel lb_stars;
    public UILabel[] lb_checkers;
    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    void Start()
    {
        InitLocalizationLabels();
    }

    void Refresh(string instanceName, ShopInstanceStatus status)
    {
        lb_name.text = instanceName;
        lb_stars.text = "" + status.stars;
        bool[] completed = { status.checker1Completed, status.checker2Completed, status.checker3Completed };
        // lb_checkers should hold at most three labels, one per goal, since completed has three
        // entries; label i uses key shop_history_checker(i+1), so the first shows the checker1
        // text, a colon, then the done or not-done text.
        for (int i = 0; i < lb_checkers.Length; i++)
        {
            lb_checkers[i].text = App.StringResCtrl.GetMutiText("shop_history_checker" + (i + 1)) + ": "
                + App.StringResCtrl.GetMutiText(completed[i] ? "shop_history_done" : "shop_history_notDone");
        }
    }

    public void OnClickStart()
    {
        QuickParamMsg msg = new QuickParamMsg("BtnStartShopHistoricInstanceMsg");
        msg._string = ShopInstanceDetailFrame.Instance.instanceName;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }

    public void OnClickClose()
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ShopInstanceDetailFrame);
    }
}
