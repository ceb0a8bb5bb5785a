/*
 * Shows one market goods entry: icon, name, price, remaining stock and a price-change badge, all
 * drawn from a Market.goodsItem in Initialized. A click checks season and stock, then hands the
 * item and cart count to BuyItemFrame and sends "MarketClickItemMsg" with the item type. The stock
 * shown is the item's count minus what is already in the cart.
 */
using UnityEngine;

public class marketGoodsItem : MonoBehaviour
{
    public UISprite sp_bg;
    public UISprite icon;
    public UILabel itemName;
    public GameObject cost2Group;
    public UILabel price1;
    public UILabel price2;
    public GameObject cost1Group;
    public UILabel price;
    public UILabel count;
    public GameObject learnedHintGo;
    public UISprite sp_discountBg;
    public UILabel lb_discount;

    /// <summary>
    /// Stored by Initialized and read by OnClick, so Initialized has to run before any click.
    /// </summary>
    Market.goodsItem item;
    private int countInCart;

    public void Initialized(Market.goodsItem item, int countInCart = 0)
    {
        NGUIAtlas atlas;

        // Category 0 is an ingredient, drawn from its ingredient atlas. Every other category uses
        // the Custom atlas, with the bag item's icon or a fallback chosen by category.
        if (item.category == 0)
        {
            icon.spriteName = "Ingredient_" + item.type;
            atlas = UIUtil.GetAtlasForIngredient(item.type);
        }
        else
        {
            atlas = Resources.Load("Atlas/Custom", typeof(NGUIAtlas)) as NGUIAtlas;
            BagItemConfig bagItem = App.Game.GDHolder.GetBagItemConfig(item.type);

            if (bagItem != null)
            {
                icon.spriteName = bagItem.IconSpriteName;
            }
            else
            {
                // Fallback icons: categories 101, 102, 105 and 107 get the book icon, 103, 104 and
                // 106 get the gift icon, and anything else gets the dish icon.
                if (item.category == 102 || item.category == 101 || item.category == 105)
                {
                    icon.spriteName = "icon_item_book";
                }
                else if (item.category == 103 || item.category == 104)
                {
                    icon.spriteName = "icon_item_gift";
                }
                else if (item.category == 106)
                {
                    icon.spriteName = "icon_item_gift";
                }
                else if (item.category == 107)
                {
                    icon.spriteName = "icon_item_book";
                }
                else
                {
                    icon.spriteName = "icon_item_dish";
                }
            }
        }

        // Any nonzero modifier shows the badge. Above zero, it is tinted red and says the price
        // went up; below zero, it is tinted blue and says the price went down. Zero leaves the
        // badge and background as they were.
        if (Mathf.Abs(item.priceModifier) > 0)
        {
            sp_discountBg.gameObject.SetActive(true);
            if (item.priceModifier > 0)
            {
                lb_discount.text = App.StringResCtrl.GetMutiText("price_up");
                sp_discountBg.color = Color.red;
                sp_bg.color = new Color(1, 0.78f, 0.78f);
            }
            else
            {
                lb_discount.text = App.StringResCtrl.GetMutiText("price_down");
                sp_discountBg.color = Color.white;
                sp_bg.color = new Color(0.78f, 0.78f, 1f);
            }
        }

        // For category 102, the learned hint turns on when the dish given by the bag item's
        // effectParam1 is already learned.
        if (item.category == 102)
        {
            DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            BagItemConfig bagItem = App.Game.GDHolder.GetBagItemConfig(item.type);

            if (bagItem != null && user.viewUser.IsDishLearned(bagItem.effectParam1))
            {
                learnedHintGo.SetActive(true);
            }
        }

        UISpriteData spriteData = atlas.GetSprite(icon.spriteName);

        if (spriteData != null)
        {
            icon.atlas = atlas;

            // Scales the icon to a height of 100 and keeps the aspect. For example, a 150×200
            // sprite gives a ratio of 0.5 and a size of 75×100.
            float ratio = 100f / spriteData.height;

            icon.width = Mathf.FloorToInt(spriteData.width * ratio);
            icon.height = Mathf.FloorToInt(spriteData.height * ratio);
        }

        // Ingredient config is tried first. Otherwise the bag item config gives the name, when
        // there is one.
        IngredientConfig ic = App.Game.GDHolder.GetIngredientConfig(item.type);

        if (ic != null)
        {
            itemName.text = ic.Name;
            // The game object is renamed too. OnClick passes this name to the newbie guide check.
            this.gameObject.name = ic.name;
        }
        else
        {
            BagItemConfig bagItem = App.Game.GDHolder.GetBagItemConfig(item.type);
            if (bagItem != null)
            {
                itemName.text = bagItem.Name;
                this.gameObject.name = bagItem.Name;
            }
        }

        // With two cost types, both raw prices are shown; otherwise a single price comes from
        // GetRealPrice.
        if (item.costType1 > 0 && item.costType2 > 0)
        {
            cost1Group.SetActive(false);
            cost2Group.SetActive(true);
            price1.text = "" + item.price1;
            price2.text = "" + item.price2;
        }
        else
        {
            cost1Group.SetActive(true);
            cost2Group.SetActive(false);
            price.text = "" + item.GetRealPrice();
        }

        // For example, a count of 10 with 3 already in the cart shows X7.
        count.text = "X" + (item.count - countInCart);

        this.item = item;
        this.countInCart = countInCart;
    }

    void OnClick()
    {
        App.Game.NewbieGuideMgr.CheckNewBieGuide(this.gameObject.name);

        // An ingredient missing from the current world effect's list is refused only when it is
        // seasonal, and the toast names its season.
        if (item.category == 0 && !App.Game.World.currentWorldEffect.availableIngredients.Contains(item.type))
        {
            IngredientConfig config = App.Game.GDHolder.GetIngredientConfig(item.type);
            if (config.season > 0)
            {
                UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_seasonIngredientHint"), UIUtil.GetSeasonString(config.season)));
                return;
            }
        }

        // When nothing is left beyond what is in the cart, a toast shows and the click stops.
        if (item.count - countInCart <= 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_noStock"));
            return;
        }

        // BuyItemFrame receives the item and the cart count before the message is sent.
        BuyItemFrame.instance.item = this.item;
        BuyItemFrame.instance.countToBuy = countInCart;

        QuickParamMsg quickMsg = new QuickParamMsg("MarketClickItemMsg");
        quickMsg._int = item.type;

        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickMsg);
    }
}
