/*
 * Renders one row of a dish price list in one of three modes, chosen by which Init overload runs.
 * The modes are a menu dish with its price and any popularity or proficiency and star bonus, a
 * category header, or a browsed shop's dish with its sold count, base price and profit. The vd and
 * cfg fields record which dish the row stands for, and OnClick opens the dish detail frame for
 * whichever is set. OnEnable schedules AdjustPosForCatergoryName, which treats rows with a hidden
 * dash as headers and shifts them right once.
 */
using UnityEngine;
using System.Collections.Generic;
using Sandbox;

public class PriceItem : MonoBehaviour
{
  
    public UILabel itemName;
    public UILabel price;
    public UILabel dash;

    /// <summary>
    /// Set by the PBViewDish overload and cleared by the DishConfig one. OnClick prefers it over
    /// cfg.
    /// </summary>
    PBViewDish vd;
    public GameObject changePriceBtn;
    public UILabel newOne;
    public UILabel lb_detail;

    /// <summary>
    /// Set only by the DishConfig overload. OnClick falls back to it when vd is null.
    /// </summary>
    DishConfig cfg;
    /// <summary>
    /// Guards the one-time 50-unit shift, so repeated enables don't move a row further right.
    /// </summary>
    bool bPosAdjusted;
    public void ShowItemName(bool bShow)
    {
        itemName.enabled = bShow;
    }
    public void Init(PBViewDish vd)
    {
        DishConfig cfg = App.Game.GDHolder.GetDishConfig(vd.type);
        itemName.text = cfg.Name;
        price.text = "$" + vd.price;

        if (changePriceBtn != null)
        {
            lb_detail.text = App.StringResCtrl.GetMutiText("mf_p3_detail");
        }

        DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;

        Sandbox.DishLearned dl = dsUser.viewUser.GetDishLearnStatus(vd.type);

        // 计算受流行度的影响 270
        float popularPercent = 0.0f;
        // Popularity takes precedence over the bonus branch. A popular dish's text is replaced
        // with the raised price: price 20 with popularPercent 0.25 shows $25, and no proficiency
        // or star bonus is appended.
        if (App.Game.World.IsDishPopular(vd.type, out popularPercent))
        {
            int popularIncPrice = Mathf.FloorToInt(vd.price * (1.0f + popularPercent));
            price.text = "$" + popularIncPrice + " (流行)";
            price.color = new Color(1.0f, 0.34f, 0.34f);
        }
        else if (dl != null)
        {
            // The bonus is the proficiency level plus the shop's star count. Stars come from the
            // build state's current shop, or from the battle instance's shop when not building.
            // For example, level 2 with 1 star appends +3 after the base price.
            int baseInc = GameConfig.GetDishProficencyLevel(dl.proficiency);

            int starInc = 0;

            if (buildState != null)
                starInc = buildState.currentShop.stars;
            else
                starInc = BattleMgr.Instance.CurInstance.curShop.stars;

            // The bonus text is appended only when at least one of the two parts is positive.
            if (baseInc > 0 || starInc > 0)
            {
                int priceInc = baseInc + starInc;
                price.text += " (" + GameConfig.highLightColorCode + "+" + priceInc + "[-])";   // 访问或建设
            }
        }
        this.vd = vd;

        if (newOne != null)
        {
            newOne.enabled = vd.bNew; 
        }

        // 战斗状态下， 不允许玩家改价格
        if ( buildState == null && changePriceBtn != null && App.Game.GameStateMgr.ActiveState as BattleState != null)
        {
            changePriceBtn.SetActive(false);
        }
        
    }

    public void Init(string catergoryName)
    {
        // The size grows relative to its current value, so running this overload twice on the same
        // label adds 10.
        itemName.fontSize += 5;
        itemName.color = Color.white;
        itemName.effectStyle = UILabel.Effect.Outline8;
        itemName.effectColor = new Color(0.1f, 0.1f, 0.1f);
        if (newOne != null)
        {
            newOne.enabled = false;
        }
        itemName.alignment = NGUIText.Alignment.Center;
        // Hiding the dash is what AdjustPosForCatergoryName checks to decide that a row is a
        // header.
        dash.gameObject.SetActive(false);
        price.gameObject.SetActive(false);
        itemName.text = catergoryName;

        if (changePriceBtn != null)
        {
            changePriceBtn.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Deferred by 0.05 seconds, so an Init called right after the object is enabled has
        // already hidden the dash when the check runs.
        Invoke("AdjustPosForCatergoryName", 0.05f);
    }

    void AdjustPosForCatergoryName()
    {
         // This check also matches rows set up by the DishConfig overload, which hides the dash
         // too.
         if (!dash.gameObject.activeSelf)
        {
            if (!bPosAdjusted)
            {
                Vector3 oldPos = transform.localPosition;
                transform.localPosition = new Vector3(oldPos.x + 50, oldPos.y, oldPos.z);
                bPosAdjusted = true;
            }
            ShowItemName(true);
        }
    }

    public void Init(DishConfig dc)
    {
        bool bIsLearned = IsDishLearned(dc.id);
        bool bIsOnMenu = IsDishOnMenu(dc.id);

        price.color = new Color(1.0f, 0.34f, 0.34f);
        itemName.transform.localPosition = new Vector3(-150f, 0, 0);
        itemName.width = 250;
        itemName.alignment = NGUIText.Alignment.Left;

        // 计算售卖总额
        List<PBShopStatics> dishStatics = ShopBrowserFrame.Instance.SelectedShop.dishStatics;
        int dishSellAmount = 0;
        foreach (var ds in dishStatics)
        {
            if (ds.parm1 == dc.id)
            {
                dishSellAmount = ds.data;
                break;
            }
        }

        itemName.text = dc.Name + "("+ App.StringResCtrl.GetMutiText("shop_sold") + dishSellAmount + ")" ;

        price.width = 200;
        price.transform.localPosition = new Vector3(100f, 0, 0);
        price.alignment = NGUIText.Alignment.Left;

         //1 Dish的价格 - Dish所有Ingredient的价格 -> 利润

        DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Profit is the base price minus the ingredient cost, shown as "$base/ profit". A base of
        // 30 with a cost of 12 gives "$30/ 18", and a profit can be negative.
        int dishBasePrice = dsUser.GetDishBasePrice(dc);
        int ingredientsCost = dsUser.GetDishIngredientCost(dc);
        int dishProfit = dishBasePrice - ingredientsCost;
        price.text = "$" + dishBasePrice + "/ " + dishProfit;


        // Learned but not on the menu gets the first reason. Not learned gets the second reason
        // whether or not the dish is on the menu. Learned and on the menu gets none.
        if (bIsLearned && !bIsOnMenu)
        {
            price.text += " " + App.StringResCtrl.GetMutiText("dish_notReadyReason1");
        }
        else 
        {
            price.text += bIsLearned ? "" :  " "+ App.StringResCtrl.GetMutiText("dish_notReadyReason2");
        }
 
        // Clearing vd makes OnClick use cfg for this row.
        vd = null;
        cfg = dc;
        this.newOne.enabled = false;
        this.dash.gameObject.SetActive(false);
        // This overload does not null-check newOne or changePriceBtn, so both must be assigned on
        // rows set up this way.
        this.changePriceBtn.SetActive(false);
    }

    bool IsDishLearned (int type)
    {
         DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
         return user.IsDishLearned(type);
    }

    bool IsDishOnMenu (int type)
    {
        // Linear scan of the selected shop's menu, matching the dish type; the scan stops at the
        // first match.
        List<PBViewDish> dishes = ShopBrowserFrame.Instance.SelectedShop.dishesOnMenu;
        bool bOnMenu = false;
        foreach (PBViewDish vd in dishes)
        {
            if (vd.type == type)
            {
                bOnMenu = true;
                break;
            }
        }
        return bOnMenu;
    }

    void OnClick()
    {
        GameState gs = App.Game.GameStateMgr.ActiveState;

        // A row that only ran the header overload has neither vd nor cfg, so id stays 0 and the
        // click is ignored.
        int id = 0;
        if (vd != null)
            id = vd.type;
        else if (cfg != null)
            id = cfg.id;
        
        if (id == 0)
            return;

        Logger.Log("click on " + itemName.text);
        CheckDishDetailFrame.instance.dishCfg = App.Game.GDHolder.GetDishConfig(id);
        DataSysUser dsUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        CheckDishDetailFrame.instance.learnStatus = dsUser.viewUser.GetDishLearnStatus(id);
        App.Game.GUIFrameMgr.Active(GUIFrameID.ShopCheckDishDetail);

        // The newbie guide is checked with this object's name after the detail frame opens.
        App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);
    }
}
