/*
 * On click, records this cart entry as the one to modify in two frames, then sends a message named
 * msgName.
 */
using UnityEngine;

public class CartItemMsgSender : MonoBehaviour 
{
    public CartItem item;
    public string msgName;

    void OnClick()
    {
        MainUIFrame.Instance.itemInCartToModify = MarketFrame.Instance.itemInCartToModify = item.item;
        
        QuickParamMsg msg = new QuickParamMsg(msgName);
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }
}
