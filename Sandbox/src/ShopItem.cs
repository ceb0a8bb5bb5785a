/*
 * Shop row with two setups. For an existing shop, a click highlights the row among its siblings
 * and sends ShopSelectedMsg with the shop's block ID. For a shop type not yet opened, no shop is
 * stored, so a click sends TryNewShopMsg instead.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour 
{
    public UILabel lb_Name;
    public UILabel lb_Desc;
    public UISprite spt_bg;
    public GameObject[] stars;
    public UILabel lb_cityBlock;

    private PBViewShop shop;


    public void Initialize(PBViewShop vs, bool bDetail = false)
    {
        if (bDetail)
        {
            lb_cityBlock.text = "LV " + vs.level;
            lb_Name.text = vs.name;
            if (vs.stars > 0)
            {
                // The star count maps to a zero-based object index: 3 stars turns on stars[2], and
                // 0 stars turns none on.
                int starIdx = vs.stars - 1;
                stars[starIdx].SetActive(true);
            }
            
        }
        else
        {
            lb_Name.text = vs.name;
        }
        shop = vs;
        
    }

    private bool bNewShopLocked = true;//for new shop, 
    public void Initialize(int shopType , bool bUnlock = false)
    {
        ShopConfig cfg = App.Game.GDHolder.GetShopConfig(shopType);
        lb_Name.text = cfg.Name;
        lb_cityBlock.text = bUnlock ? "可开设" : "未解锁"; ;
        bNewShopLocked = !bUnlock;
    }

    void OnClick()
    {
        QuickParamMsg msg = null;
        // Only the shop-type setup leaves shop null, so that path asks to open a new shop instead.
        if (shop == null)
        {
            msg = new QuickParamMsg("TryNewShopMsg");
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
            return;
        }

        // The loop also clears this item's own highlight, so OnSelected must come after it.
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            ShopItem si = transform.parent.GetChild(i).GetComponent<ShopItem>();
            if (si != null)
            {
                si.OnDeselected();
            }
        }

        OnSelected();

        msg = new QuickParamMsg("ShopSelectedMsg");
        msg._int = shop.blockID;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }

    public void OnSelected()
    {
        spt_bg.color = Color.yellow;
    }

    public void OnDeselected()
    {
        spt_bg.color = Color.white;
    }
}
