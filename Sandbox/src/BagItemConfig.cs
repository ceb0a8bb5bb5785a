/*
 * Holds one bag item's table row and derives display data from it: localized name, description and
 * effect text through App.StringResCtrl, a cost that switches to the IAP price fields when
 * App.Game.IsIAPEnabled, a scaled value for regional items, and an icon sprite name picked from
 * category and effectParam1. Each getter reads live game state on every call, so its result can
 * change while the object stays the same.
 */
using UnityEngine;

public class BagItemConfig
{
    public int id;
    public int category;
    public string name;
    public string desc;
    public int value;
    public int basePrice;
    public int param;
    public int shopType;
    public int region;
    public int cityId;
    public string cityName;
    public int effectParam1; //物品的效果参数1
    public int effectParam2; //物品的效果参数2
    public int effectParam3; //物品的效果参数3

    public int costType1;
    public int costCount1;
    public int costType2;
    public int costCount2;

    public string effect;

    //点金手激活后的价格1
    public int costCount1ForIAP;

    //点金手激活后的价格2
    public int costCount2ForIAP;

    /// <summary>
    /// Any positive region counts as regional; zero and negative values do not.
    /// </summary>
    public bool IsRegoinalFood()
    {
        if (this.region > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scales value up by effectParam1 percent and floors the result: value 100 with effectParam1
    /// 50 gives 100 * 1.5 = 150. A negative effectParam1 lowers the value instead.
    /// </summary>
    public int GetRegionalFoodEffectValue()
    {
        return Mathf.FloorToInt(this.value * (this.effectParam1 * 0.01f + 1));
    }

    public string Name
    {
        // The display name comes from the key "bagItem_" plus id, so the name field plays no part
        // here; id 12 looks up "bagItem_12".
        get { return App.StringResCtrl.GetMutiText("bagItem_" + this.id); }
    }

    public string Desc
    {
        // Unlike Name, desc and effect hold the lookup keys themselves.
        get { return App.StringResCtrl.GetMutiText(this.desc); }
    }
    public string Effect
    {
        get { return App.StringResCtrl.GetMutiText(this.effect); }
    }
    //是否是食物， 制作时需要的食物
    public bool IsFood
    {
        get
        {
            // Every category below 100 counts, including zero and negatives, while IconSpriteName
            // gives food-category sprites only to 1 through 8.
            return category < 100;
        }
    }

    public bool IsCardForInstance
    {
        get
        {
            return this.category == 107;
        }

    }

    public int CostCount1
    {
        get
        {
            // The flag is read on each access, so the same item reports a different price once it
            // changes.
            if (App.Game.IsIAPEnabled)
            {
                return costCount1ForIAP;
            }
            return this.costCount1;
        }
    }

    public int CostCount2
    {
        get
        {
            if (App.Game.IsIAPEnabled)
            {
                return this.costCount2ForIAP;
            }
            return this.costCount2;
        }
    }

    public string IconSpriteName
    {
        get
        {
            // Stays empty when no branch assigns it, which happens for category 103 with an
            // effectParam1 other than 0, 7, 8 or 9.
            string gSpriteName = "";

            //普通商品
            if (category == 101 || category == 102)
            {
                gSpriteName = "icon_item_recipe";
            }
            //服装
            else if (category == 103)
            {
                if (effectParam1 == 0)
                {
                    gSpriteName = "icon_item_cloth";
                }
                else if (effectParam1 == 8)
                {
                    gSpriteName = "icon_item_hat";
                }
                else if (effectParam1 == 9)
                {
                    gSpriteName = "icon_item_earings";
                }
                else if (effectParam1 == 7)
                {
                    gSpriteName = "icon_item_glasses";
                }
            }
            //道具
            else if (category == 104)
            {
                if (effectParam1 == 1)
                {
                    gSpriteName = "icon_item_yoga";
                }
                else if (effectParam1 == 2)
                {
                    gSpriteName = "icon_item_swiftNest";
                }
                else
                {
                    gSpriteName = "icon_item_engeryDrink";
                }
            }
            //课程本
            else if (category == 105)
            {
                gSpriteName = "icon_item_lesson";
            }
            //优惠券
            else if (category == 106)
            {
                gSpriteName = "icon_item_voucher";
            }
            //各象限卡牌
            else if (category == 107)
            {
                // Default card sprite, kept when effectParam1 is outside 1 to 7.
                gSpriteName = "icon_card";
                switch (this.effectParam1)
                {
                    //效率x1
                    case 1:
                        gSpriteName = "icon_item_overtime";
                        break;
                    //品质x1
                    case 2:
                        gSpriteName = "icon_item_menu_add";
                        break;
                    //怪味x1
                    case 3:
                        gSpriteName = "icon_item_menu_minus";
                        break;
                    //倍速
                    case 4:
                        gSpriteName = "icon_item_speed";
                        break;
                    //百品
                    case 5:
                        gSpriteName = "icon_item_overheat";
                        break;
                    //我欲风流
                    case 6:
                        gSpriteName = "icon_item_music";
                        break;
                    //送餐
                    case 7:
                        gSpriteName = "icon_item_delivery";
                        break;
                    default:
                        break;
                }
            }
            //小票
            else if (category == 108)
            {
                gSpriteName = "icon_contract";
            }
            //配菜
            else if (category > 0 && category < 9)
            {
                // Reached only after categories 101 to 108 fail, so this covers 1 through 8;
                // category 3, for example, gives "foodCategory_3".
                gSpriteName = "foodCategory_" + category;
            }
            //成品
            else
            {
                // Catches every remaining category: zero, negatives, 9 through 100 and anything
                // above 108.
                gSpriteName = "icon_item_dish" ;
            }

            return gSpriteName;
        }
    }
}
