/*
 * Shop entry for a purchase pack. Init shows coins, mana, caption and an icon by category: 1 shows
 * coin and 3 shows power, while other categories keep the current sprite. A click sends
 * BuyIAPItemMsg with the pack type.
 */
using UnityEngine;

public class IAPItem : MonoBehaviour {

	public UILabel lb_caption;
	public UILabel lb_coin;
	public UILabel lb_mana;
	public UISprite sp_icon;
	public int type;

	public void Init(GameDesignHolder.mana2Item item)
	{
		this.type = item.type;
		this.lb_coin.text = item.coins + "";
		this.lb_mana.text = item.mana + "";
		this.lb_caption.text = item.caption;
		if (item.category == 1)
		{
			this.sp_icon.spriteName = "coin";
		}
		else if(item.category == 3)
		{
			this.sp_icon.spriteName = "power";
		}
	}

	void OnClick()
	{
		QuickParamMsg paramMsg = new QuickParamMsg("BuyIAPItemMsg");
		paramMsg._int = type;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);
	}
}
