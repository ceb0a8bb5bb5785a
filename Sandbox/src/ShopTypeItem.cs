/*
 * Shows a shop type's name, its description and a background texture loaded from Resources by
 * config ID; a click sends ShopTypeSelectedMsg with that type.
 */
using UnityEngine;

public class ShopTypeItem : MonoBehaviour 
{
    public UILabel lb_Name;
    public UILabel lb_Desc;
    public UISprite sp_Shop;
    public UITexture sp_Bg;
    private int shopType;

    public void Initialize(ShopConfig cfg)
    {
        Texture2D tex = Resources.Load("Textures/shop_" + cfg.id) as Texture2D;
        if (sp_Bg != null)
        {
            sp_Bg.mainTexture = tex;
        }
        lb_Name.text = cfg.Name;
        lb_Desc.text = cfg.Desc;
        shopType = cfg.id;
    }

    public void Selected(int chosenShopType)
    {
    }

    void OnClick()
    {
        // Clicks are ignored while PediaFrame is active, so nothing is selected from there.
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.PediaFrame))
        {
            //if open by pedia, 
            return;
        }
        QuickParamMsg msg = new QuickParamMsg("ShopTypeSelectedMsg");
        msg._int = shopType;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }
}
