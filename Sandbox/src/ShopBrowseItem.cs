/*
 * Lists one shop in a shop browser. Initialize fills the labels from a PBViewShop and remembers
 * the shop and its block id. OnClick sends "BtnSelectShopMsg" with the shop's block id, so
 * Initialize must run first. Refresh colours the selection sprite by comparing the remembered id
 * with the selected one.
 */
using UnityEngine;
using Sandbox;

public class ShopBrowseItem : MonoBehaviour
{
    public UILabel lb_Name;
    public UILabel lb_Desc;
    public UISprite spt_bg;
    public GameObject[] stars;

    public UILabel lb_cityBlock;

    public UISprite sp_selected;

    PBViewShop shop;


    /// <summary>
    /// Starts at -1, so an uninitialised item matches only a selection index of -1.
    /// </summary>
    int shopIdx = -1;  

    public void Init(string name, int id)
    {
            
     }

     public void Initialize( PBViewShop vs, bool bDetail = false)
    {
        
        if (bDetail)
         {
             lb_cityBlock.text = " 街区" + vs.blockID;
             lb_Name.text = vs.name;
             // Only the star object for the shop's count is activated (stars[1] for 2 stars). Zero
             // stars activates none, and stars activated earlier are not turned off.
             if (vs.stars > 0)
             {
                 int idx = vs.stars - 1;
                 stars[idx].SetActive(true);
             }
         }
         else
         {
             // The compact form appends the block label to the name instead of using lb_cityBlock.
             lb_Name.text = vs.name + " 街区" + vs.blockID;
            
         }

        this.shop = vs;
        this.shopIdx = vs.blockID;
    }

    void OnClick()
    {
        QuickParamMsg msg = new QuickParamMsg("BtnSelectShopMsg");
        msg._int = shop.blockID;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }

    public void Refresh(int selectedShopIdx)
    {
        // The selected shop gets an orange tint; all others get dark grey.
        if (this.shopIdx == selectedShopIdx)
            sp_selected.color = new Color(0.7924f, 0.2488f, 0.085f);
        else
            sp_selected.color = new Color(0.2264f, 0.2264f, 0.2264f);
        
    }
}
