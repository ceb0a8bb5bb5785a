/*
 * Shows a stored ingredient's icon, its name and count, and a full banner at capacity. A click
 * asks for confirmation; on confirm, it sends DiscardStorageMsg with the ingredient ID unless the
 * selected shop has only one storage left.
 */
using UnityEngine;

/// <summary>
/// storage infomation item in storage frame
/// </summary>
public class StorageItem : MonoBehaviour 
{
    public UISprite icon;
    public UILabel itemName;
    public UISprite sp_banner;
    public UILabel lb_bannerText;

    private int contentId;
    private string itemNameStr;

    public void Initialized(int id, int count , int maxCount)
    {
        string str_spriteName = "Ingredient_";
        // The banner shows when count reaches or passes maxCount, for example 10 of 10.
        if (count >= maxCount)
        {
            sp_banner.gameObject.SetActive(true);
            lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_full");
        }

        NGUIAtlas na = UIUtil.GetAtlasForIngredient(id);
        contentId = id;
        str_spriteName = "Ingredient_";
        icon.atlas = na;
        icon.spriteName = str_spriteName + id;       
        UISpriteData sd = na.GetSprite(icon.spriteName);

        if (sd != null)
        {
            // Scales to a height of 100 whatever the width: a 50 by 200 sprite becomes 25 by 100.
            float s = 100f / sd.height;
            icon.width = Mathf.FloorToInt(sd.width * s);
            icon.height = Mathf.FloorToInt(sd.height * s);
        }

        IngredientConfig cfg = App.Game.GDHolder.GetIngredientConfig(id);
        itemName.text = cfg.Name + " X" + count;
        itemNameStr = cfg.Name;
    }

    void OnClick()
    {
        //discard this ingredient
        UIUtil.ShowCommonDialog(
            string.Format(App.StringResCtrl.GetMutiText("sys_hint_discard"), itemNameStr),
            OnConfirmDiscardGrid,
            null);
    }

    /// <summary>
    /// The last-storage check runs when the player confirms, not on click, so the shop's state at
    /// that moment decides.
    /// </summary>
    void OnConfirmDiscardGrid()
    {
        //can not discard last storage in this shop
        if ((App.Game.DataMgr.GetDataSys(DataSys.User)as DataSysUser).IsOneStorageLeft(ShopBrowserFrame.Instance.SelectedShop))
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_discard_dont"));
            return;
        }


        QuickParamMsg param = new QuickParamMsg("DiscardStorageMsg");
        // contentId and itemNameStr come from Initialized, which must run before any click.
        param._int = contentId;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(param);
    }

    
}
