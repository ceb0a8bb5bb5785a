/*
 * Fills the purchase preview panel once, in Start, from the item currently selected in
 * BuyItemFrame. It looks up the bag item config by the item's type and shows the item name, its
 * icon and the shop price. It then picks a layout by config category. Category 103 shows the
 * player's look beside a copy with one part swapped. Every other category shows the effect group,
 * with text built from the config's Effect and Desc strings and its two effect params. The text is
 * set only here, so it reflects the selection at the moment the panel starts.
 */
using UnityEngine;

public class PreviewBeforeBuyWrapper : MonoBehaviour {
    public UILabel lb_itemInfo;
    public UILabel lb_totalCost1;
    public UILabel lb_totalCost2;

    public roleImageNGUINew oldImage;
    public roleImageNGUINew newImage;
    public GameObject dressPreviewGroup;
    public GameObject effectGroup;
    public UISprite sp_categoryIcon;
    public UILabel lb_effectItemName;
    public UILabel lb_attributeEffect;
    public UILabel lb_effectItemDesc;
    public GameObject dishDetailBtnGo;
    public QuickIntMsgItem dishDetailBtnMsgItem;

    void Start () 
    {
        // With no selected item, every label and group keeps its starting state.
        if(BuyItemFrame.instance.item == null)
            return;

        BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(BuyItemFrame.instance.item.type);
        lb_itemInfo.text = GameConfig.commonTextColorCode + "购买 " + GameConfig.highLightColorCode + cfg.Name + "[-]";
        sp_categoryIcon.enabled = true;
        sp_categoryIcon.spriteName = cfg.IconSpriteName;

        // The price shown is the one the shop asks and PreviewBeforeBuyFrame charges.
        int totalCost1 = BuyItemFrame.instance.item.price1;

        lb_totalCost1.text = GameConfig.highLightColorCode + totalCost1 + "[-]";

        // The second cost comes from the config, not from the shop item. Its label is only
        // switched on when both cost type and count are positive; otherwise its active state stays
        // as set in the scene.
        if(cfg.costType2 > 0 && cfg.CostCount2 > 0)
        {
            lb_totalCost2.gameObject.SetActive(true);
            lb_totalCost2.text = GameConfig.highLightColorCode + cfg.CostCount2 + "[-]";
        }

        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if(cfg.category == 103) // 装备 
        {
            sp_categoryIcon.enabled = false;
            dressPreviewGroup.SetActive(true);
            effectGroup.SetActive(false);
            // oldImage shows the role's current parts, and newImage below shows the same parts
            // with one slot replaced.
            oldImage.SetBodyParts(dataSys.viewUser.myRole.bodyParam , dataSys.viewUser.myRole.gender, "", 0);

            // A separate param object is filled field by field, so the replacement below never
            // changes the role's own bodyParam.
            rolePartsNew.BodyPartParam copyParam = new rolePartsNew.BodyPartParam();
            copyParam.body =  dataSys.viewUser.myRole.bodyParam.body;
            copyParam.face = dataSys.viewUser.myRole.bodyParam.face;
            copyParam.eye = dataSys.viewUser.myRole.bodyParam.eye;
            copyParam.eyeBow = dataSys.viewUser.myRole.bodyParam.eyeBow;
            copyParam.mouth = dataSys.viewUser.myRole.bodyParam.mouth;
            copyParam.nose = dataSys.viewUser.myRole.bodyParam.nose;
            copyParam.hair = dataSys.viewUser.myRole.bodyParam.hair;
            copyParam.glass = dataSys.viewUser.myRole.bodyParam.glass;
            copyParam.hat = dataSys.viewUser.myRole.bodyParam.hat;
            copyParam.earing = dataSys.viewUser.myRole.bodyParam.earing;

            // effectParam1 picks the slot and effectParam2 is the part id. For example, 8 and 12
            // set hat to 12 and leave the other parts matching the role. Any other effectParam1
            // leaves the copy identical to the current look.
            if(cfg.effectParam1 == 0)
            {
                copyParam.body = (short)cfg.effectParam2;
            }
            else if(cfg.effectParam1 == 7)//眼镜
            {
                copyParam.glass = (short)cfg.effectParam2;
            }
            else if(cfg.effectParam1 == 8)//帽子
            {
                copyParam.hat =(short)cfg.effectParam2;
            }
            else if(cfg.effectParam1 == 9)//耳环
            {
                copyParam.earing = (short)cfg.effectParam2;
            }
            newImage.SetBodyParts(copyParam , dataSys.viewUser.myRole.gender, "", 0);
        }
        else if(cfg.category == 102)
        {
            dressPreviewGroup.SetActive(false);
            effectGroup.SetActive(true);
            lb_effectItemName.text = cfg.Name;
            // In this category effectParam1 is a dish id. It supplies the dish name, the base
            // price line and the value carried by the detail button.
            DishConfig dishCfg = App.Game.GDHolder.GetDishConfig(cfg.effectParam1);
            lb_attributeEffect.text = GameConfig.commonTextColorCode + "记载了" + GameConfig.highLightColorCode + dishCfg.Name + "[-]的制作方法[-]";
            int dishPrice = dishCfg.GetDishOriginalPrice();
            lb_attributeEffect.text += "\n" + GameConfig.commonTextColorCode + "菜品基础价格：" + GameConfig.highLightColorCode + dishPrice + "[-][-]";
            dishDetailBtnGo.SetActive(true);
            dishDetailBtnMsgItem.msgData = cfg.effectParam1;
        }
        else if(cfg.category == 106)
        {
            dressPreviewGroup.SetActive(false);
            effectGroup.SetActive(true);
            lb_effectItemName.text = cfg.Name;
            lb_effectItemDesc.text = "[666666]" + cfg.Desc + "[-]";
            // In this category effectParam1 is an ingredient id. Effect is a format string with
            // the ingredient name as {0} and effectParam2 as {1}.
            IngredientConfig ingreCfg = App.Game.GDHolder.GetIngredientConfig(cfg.effectParam1);
            string effectStr = string.Format(cfg.Effect , ingreCfg.Name , cfg.effectParam2);
            lb_attributeEffect.text = GameConfig.commonTextColorCode + effectStr + "[-]";
        }
        else if(cfg.category == 105)//加成
        {
            dressPreviewGroup.SetActive(false);
            effectGroup.SetActive(true);
            lb_effectItemName.text = cfg.Name;
            lb_effectItemDesc.text = "[666666]" + cfg.Desc + "[-]";
            // Here effectParam2 fills {0}, and the dish category name for effectParam1 fills {1}.
            string effectStr = string.Format(cfg.Effect, cfg.effectParam2, UIUtil.GetDishCategoryName(cfg.effectParam1  , false));
            lb_attributeEffect.text = GameConfig.commonTextColorCode + effectStr + "[-]";
        }
        else if(cfg.category == 104)//魔钻
        {
            dressPreviewGroup.SetActive(false);
            effectGroup.SetActive(true);
            lb_effectItemName.text = cfg.Name;
            lb_effectItemDesc.text = "[666666]" + cfg.Desc + "[-]";
            // Only effectParam2 is formatted into Effect.
            string effectStr = string.Format(cfg.Effect, cfg.effectParam2);
            lb_attributeEffect.text = GameConfig.commonTextColorCode + effectStr + "[-]";
        }
        else if(cfg.category == 107)
        {
            dressPreviewGroup.SetActive(false);
            effectGroup.SetActive(true);
            lb_effectItemName.text = cfg.Name;
            string effectDesc = "";
            // effectParam2 selects which shared text fills {0} of the combined prefix-plus-Effect
            // string: 1 gives the specified-dish text and 2 the specified-equip text. Any other
            // value skips formatting, so the string appears as written.
            if(cfg.effectParam2 == 1)
            {
                effectDesc = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + cfg.Effect + "[-]";
                effectDesc = string.Format(effectDesc, App.StringResCtrl.GetMutiText("specified_dish"));
            }
            else if(cfg.effectParam2 == 2)
            {
                effectDesc = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + cfg.Effect + "[-]";
                effectDesc = string.Format(effectDesc, App.StringResCtrl.GetMutiText("specified_equip"));
            }
            else
            {
                effectDesc = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + cfg.Effect + "[-]";
            }
            lb_attributeEffect.text = GameConfig.commonTextColorCode + effectDesc + "[-]";
            lb_effectItemDesc.text = "[666666]" + cfg.Desc + "[-]";
        }
        else
        {
            // Any other category shows Effect and Desc as they are, with no params formatted in.
            dressPreviewGroup.SetActive(false);
            effectGroup.SetActive(true);
            lb_effectItemName.text = cfg.Name;
            lb_attributeEffect.text = GameConfig.commonTextColorCode + cfg.Effect + "[-]";
            lb_effectItemDesc.text = "[666666]" + cfg.Desc + "[-]";
        }
    }
}
