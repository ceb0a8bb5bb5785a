using UnityEngine;

/// <summary>
/// Row in the shop's create-food list: either a dish with its price or a centered category header.
/// </summary>
public class ShopCreateFoodItem : MonoBehaviour 
{
    public UILabel itemName;
    public UILabel price;
    public UILabel dash;//just for disabling
    private PBViewDish vd;//if vd is null, this item is used as group name
    private bool posAdjusted;

    public GameObject changePriceBtn;

    public void Init(PBViewDish vd)
    {
        // Only the dish-row overload sets vd, so OnClick ignores header rows.
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(vd.type);
        itemName.text = cfg.Name;
        price.text = "$" + vd.price;
        this.vd = vd;
    }

    /// <param name="catergoryName">if vd is null, this item is used as group name, catergoryName is the name of the current group. </param>
    public void Init(string catergoryName) 
    {
        // Header styling grows the font on every call, so calling this twice on one row enlarges
        // it twice.
        itemName.fontSize += 5;
        itemName.color = Color.white;
        itemName.effectStyle = UILabel.Effect.Outline8;
        itemName.effectColor = new Color(0.1f, 0.1f, 0.1f);

        itemName.alignment = NGUIText.Alignment.Center;
        dash.gameObject.SetActive(false);
        price.gameObject.SetActive(false);

        itemName.text = catergoryName;
        if (changePriceBtn != null)
        {
            changePriceBtn.SetActive(false);
        }
    }
    void OnEnable() {
        // The delayed call runs on every enable, but a header row is shifted only once.
        Invoke("AdjustPosForCatergoryName", 0.1f);//ifadjust immediately , it will not take effect, unknown reason.
    }
    /// <summary>
    /// Adjust the position to the center of the coloum when asking for the whole line for the catergory name
    /// </summary>
    void AdjustPosForCatergoryName() {
        // A hidden dash marks a header row; dish rows keep their position.
        if (!posAdjusted && !dash.gameObject.activeSelf) {
            Vector3 pos = transform.localPosition;
            transform.localPosition = new Vector3(pos.x + 50, pos.y, pos.z);//center
            posAdjusted = true;
        }
    }

    void OnClick()
    {
        if (vd == null)
        {
            return;
        }
        Logger.Log("click on " + itemName.text);

        ShopBrowserFrame sbf = ShopBrowserFrame.Instance;
        // Sends a message only when this dish type is already on the selected shop's menu;
        // otherwise a click does nothing.
        foreach (PBViewDish dish in sbf.SelectedShop.dishesOnMenu)
        {
            if (dish.type == vd.type)
            {
                //if there is already a dish on list, send msg to just add one on cart
                QuickParamMsg msg = new QuickParamMsg("ShopTry2CreateItem");
                msg._int = dish.type;
                App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
                return;
            }
        }

        
    }

    
}
