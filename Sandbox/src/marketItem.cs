/*
 * Shows one market shop button. Init maps the shop type to a localized name key and an icon. A
 * click sends clickMsgName with the type. Refresh highlights the button whose type matches the
 * selected one.
 */
using UnityEngine;

public class marketItem : MonoBehaviour
{
    public UILabel lb_name;
    public UISprite sp_icon;
    public UISprite sp_bg;

    public string clickMsgName;

    private int marketType;

    public void Init(int type)
    {
        this.marketType = type;
        string nameStr = "";
        string iconStr = "";


        // The labor market branch sets only the name key. A type that matches no branch sets
        // neither the name key nor the icon.
        if (type == Market.ShopType.ingredientShop)
        {
            nameStr = "market_ingredientShop";
            iconStr = "icon_shop_ingredient";
        }
        else if (type == Market.ShopType.bookStore)
        {
            nameStr = "market_bookStore";
            iconStr = "icon_shop_bookStore";
        }
        else if (type == Market.ShopType.grocery)
        {
            nameStr = "market_grocery";
            iconStr = "icon_shop_grocery";
        }
        else if (type == Market.ShopType.laborMarket)
        {
            nameStr = "market_laborMarket";
        }
        else if (type == Market.ShopType.bank)
        {
            nameStr = "market_bank";
            iconStr = "icon_shop_bank";
        }

        sp_icon.spriteName = iconStr;
        lb_name.text = App.StringResCtrl.GetMutiText(nameStr);
    }

    void OnClick()
    {
        // The message name comes from the public clickMsgName field, and the shop type rides in
        // the int slot.
        QuickParamMsg quickMsg = new QuickParamMsg(this.clickMsgName);
        quickMsg._int = this.marketType;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickMsg);
    }

    public void Refresh(int selectedIdx)
    {
        // The selected button gets a dark red tint at 1.2× scale; the others get the tan color at
        // normal scale.
        if (this.marketType == selectedIdx)
        {
            sp_bg.color = new Color(0.7358f, 0.2058f, 0.07289071f);
            sp_bg.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
        }
        else
        {
            sp_bg.color = new Color(0.83f, 0.59f, 0.29f);
            sp_bg.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }


}
