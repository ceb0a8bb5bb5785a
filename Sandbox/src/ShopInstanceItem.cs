/*
 * On click, gives the detail frame this row's instance name and the first matching entry of the
 * selected shop's instance history, then opens that frame.
 */
using UnityEngine;

public class ShopInstanceItem : MonoBehaviour 
{
    public UILabel instanceName;
    public UILabel stars;

    void OnClick()
    {
        //show diner & dish detail

        ShopInstanceDetailFrame.Instance.instanceName = instanceName.text;
        // When no name matches, instanceStatus keeps whatever value the detail frame held before.
        foreach (ShopInstanceStatus instance in ShopBrowserFrame.Instance.SelectedShop.instanceHistory)
        {
            if (instance.instanceName == instanceName.text)
            {
                ShopInstanceDetailFrame.Instance.instanceStatus = instance;
                break;
            }
        }

        App.Game.GUIFrameMgr.Active(GUIFrameID.ShopInstanceDetailFrame);
    }
}
