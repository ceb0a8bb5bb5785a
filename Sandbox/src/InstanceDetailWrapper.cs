/*
 * Fills and drives an NGUI detail panel for one instance. It reads its data from the shared
 * InstanceDetailFrame.instance object, the active BuildState's current shop, the user data system
 * and App.Game.GDHolder configs. RefreshUI builds the fixed sections in one pass. The bag and
 * card-target pop-ups are rebuilt from scratch each time they open: old grid children are
 * destroyed and detached, new prefab instances are added, and the grid is re-enabled so NGUI lays
 * them out. Selection state (bagMode, selectedItem, selectedCard, selectedNotConfirmedItemId,
 * cardTargetId, useItemCard) lives in InstanceDetailFrame and is only read here to refresh labels
 * and marks. Text wraps NGUI color codes closed by "[-]" around keys resolved through
 * App.StringResCtrl.GetMutiText.
 */
using UnityEngine;
using System.Collections.Generic;
using Sandbox;
using System;

public class InstanceDetailWrapper : MonoBehaviour
{

    public UILabel instanceName;
    public UILabel flowLabel;
    public UILabel popularLabel;
    public UISprite sp_popular;
    public UILabel operationLabel;
    public UILabel durationLabel;
    public UIGrid conditionGrid;
    public GameObject conditionPrefab;
    public GameObject customerListGroup;
    public UIGrid customerGrid;
    public UILabel storageLabel;
    public UISprite sp_storage;
    public UILabel goalCaptionLabel;
    public GameObject skillEffectGroup;
    public UIGrid allSkillEffectGrid;
    public GameObject skillEffectPrefab;
    public UILabel lb_shop_waitTimeForFood;
    public UILabel lb_shop_waitTimeInQueue;

    public UISprite selectedItemIcon;
    public UILabel lb_selected_card_effect;
	
    // for food and card
    public GameObject bagGroupGO;
    public TweenScale ts_bagPanel;
    public UIGrid bagItemsGrid;
    public GameObject bagItemsPrefab;
    public UILabel lb_emptyBag;
    public UILabel lb_itemEffect;

    // for Card
    public GameObject cardTargetGroupGO;
    public TweenScale ts_cardTargetPanel;
    public UIGrid cardTargetGrid;
    public GameObject cardTargetItemsPrefab;
    public UILabel lb_cardTargetCaption;

    // for Use item card on this instance
    public UILabel[] availableItemCounts;
    public UISprite[] itemChosenMarks;
    public UILabel lb_chosenItemEffect;

    public GameObject itemCardGroupGo;
    public TweenScale ts_itemCardExplain;
    /// <summary>
    /// Holds one label per entry of InstanceDetailFrame.instance.itemCards; these labels are filled
    /// once in Start.
    /// </summary>
    public UILabel[] lbItemCardEffectInExplain;

    public GameObject btn_adv4MoreCustomer;

    /// <summary>
    /// Each label's design-time text is a localization key. InitLocalizationLabels overwrites it
    /// with the translated string, so the key itself is gone after Start.
    /// </summary>
    public UILabel[] lb_localizations;

    #region MonoBehaviour
    /// <summary>
    /// Localizes the static labels, then writes one explanation line per item card into the
    /// item-card explain panel.
    /// </summary>
    void Start()
    {
        InitLocalizationLabels();




        for(int i = 0; i < InstanceDetailFrame.instance.itemCards.Length; i++)
        {
            int id = InstanceDetailFrame.instance.itemCards[i];;
            // c is dereferenced without a null check, so every id in itemCards must have a
            // BagItemConfig.
            BagItemConfig c = App.Game.GDHolder.GetBagItemConfig(id);
            // The key is built from effectParam1. For example, effectParam1 3 gives
            // "bagItemEffect_107_3".
            string tmpText = "bagItemEffect_107_"+ c.effectParam1;
            // When effectParam2 is 2, the localized text is a format string whose {0} receives the
            // localized "specified_equip" phrase. Otherwise the text is shown unformatted after
            // the item name.
            if(c.effectParam2 == 2) // equip
            {
                string tmpText1 = App.StringResCtrl.GetMutiText(tmpText);
                string tmpText2 = App.StringResCtrl.GetMutiText("specified_equip");
                lbItemCardEffectInExplain[i].text = c.Name + ": " + string.Format(tmpText1, tmpText2);
            }else
            {
                lbItemCardEffectInExplain[i].text = c.Name + ": "+ App.StringResCtrl.GetMutiText(tmpText);;
            }
        }
    }

    #endregion

    private void InitLocalizationLabels()
    {
        for(int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    /// <summary>
    /// Runs every section builder in a fixed order inside one try block. An exception in any step
    /// skips the steps after it, is logged with its stack trace and is also shown to the player in
    /// a common dialog.
    /// </summary>
    private void RefreshUI()
    {
        try
        {
            instanceName.text = InstanceDetailFrame.instance.instanceCfg.name + " " + App.Game.World.GetWeekHolidayString(false);
            flowLabel.text = GameConfig.commonTextColorCode + InstanceDetailFrame.instance.instanceCfg.description + "[-]";
            // The int cast drops any fraction, so a totalTime of 90.7 would show as 90 followed by
            // the localized seconds suffix.
            int d = (int)InstanceDetailFrame.instance.instanceCfg.totalTime;
            durationLabel.text = GameConfig.commonTextColorCode+ d + App.StringResCtrl.GetMutiText("mf_second") + "[-]";

            InitCondition();
            InitCustomers();
            InitLowStorage();
            InitOperations();
            InitPopular();
            InitEmployeeSkills();

            InitWaitTime();
            InitCardEffect();
            InitItemCards();

        }catch(Exception e) 
        {   
            Logger.LogError("App Start Exception: " + e.Message + " " + e.StackTrace);
            
            UIUtil.ShowCommonDialog("关卡初始化异常: " + e.Message + " " + e.StackTrace, null);
        }
    }

    /// <summary>
    /// Must run while the active game state is a BuildState, otherwise the cast yields null and
    /// currentShop throws. delta is added to both shop limits before display. For example,
    /// MaxWaitTimeForFood 30 with delta 5 shows "35" plus the seconds suffix.
    /// </summary>
    private void InitWaitTime(int delta = 0)
    {
        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
        int t1 = state.currentShop.MaxWaitTimeForFood + delta;
        int t2 = state.currentShop.maxWaitTimeInQueue + delta;
        lb_shop_waitTimeForFood.text = t1 + App.StringResCtrl.GetMutiText("mf_second") + "[-]";
        lb_shop_waitTimeInQueue.text = t2 + App.StringResCtrl.GetMutiText("mf_second") + "[-]";
    }

    /// <summary>
    /// Only the no-card case is written here. When a card is selected, the label keeps whatever
    /// CloseBag4Card last wrote.
    /// </summary>
    private void InitCardEffect()
    {
        if(InstanceDetailFrame.instance.selectedCard == null)
        {
            lb_selected_card_effect.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("instanceDetail_noSelectedCard")+ "[-]";
        }
    }
    /// <summary>
    /// When the user's bUseCardItem flag is off, the whole item-card group is hidden and no counts
    /// are written.
    /// </summary>
    private void InitItemCards()
    {
        DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if(!userSys.viewUser.bUseCardItem)
        {
            this.itemCardGroupGo.SetActive(false);
            return;
        }

        // Until the guide with this id is done, the user gets one of this bag item if they have
        // none. This runs before the count loop, so if the item is one of itemCards its new count
        // is already displayed.
        if (!App.Game.NewbieGuideMgr.IsGuideDone(52112))
        {
            if( !userSys.HasBagItem(117007))
            {
                userSys.AddBagItem(117007, 1);
            }
        }

        for(int i = 0; i < InstanceDetailFrame.instance.itemCards.Length; i++)
        {
            int itemCardId = InstanceDetailFrame.instance.itemCards[i];

            int count = userSys.viewUser.GetItemInBagCount(itemCardId);

            availableItemCounts[i].text = count + "";
        }
    }

    /// <summary>
    /// Sets the popular text, then points sp_popular at the icon of each effective popular element
    /// in turn. When several elements qualify, the last dish or ingredient processed decides the
    /// icon.
    /// </summary>
    private void InitPopular()
    {
        System.String popularText = App.Game.World.GetCurrentPopular(false);
        popularLabel.text = GameConfig.commonTextColorCode + popularText + "[-]";

        if (App.Game.World.IsAnythingPopular())
        {
            foreach (Popularity pe in App.Game.World.currentWorldEffect.popularElements)
            {
                if (pe.bTakeEffect)
                {
                    // Category 1 treats pe.id as a dish and category 2 as an ingredient. Each
                    // builds the sprite name from a prefix plus the id and looks it up in the
                    // matching atlas.
                    if (pe.category == 1)
                    {
                        DishConfig dic = App.Game.GDHolder.GetDishConfig(pe.id);
                        if (dic != null)
                        {
                            NGUIAtlas dishAtlas = UIUtil.GetAtlasForDish(pe.id);
                            sp_popular.spriteName = "Dish_"+pe.id;               
                            sp_popular.atlas = dishAtlas;                        
                            UISpriteData spData = dishAtlas.GetSprite(sp_popular.spriteName);
                            if(spData != null)
                            {
                                sp_popular.atlas = dishAtlas;
                                float scale = 0;
                                // Fits the sprite into a 60-unit box while keeping its aspect
                                // ratio, so the longer side becomes 60. For example, a 120x80
                                // sprite gets scale 0.5 and a 60x40 widget. FloorToInt rounds
                                // fractional sizes down.
                                if (spData.height > spData.width)
                                {
                                    scale = 60f / spData.height;
                                }
                                else
                                {
                                    scale = 60f / spData.width;
                                }
                                    
                                sp_popular.width = Mathf.FloorToInt(spData.width*scale);
                                sp_popular.height = Mathf.FloorToInt(spData.height*scale);
                            }
                        }
                    }
                    else if (pe.category == 2)
                    {
                        IngredientConfig igc = App.Game.GDHolder.GetIngredientConfig(pe.id);
                        if (igc != null)
                        {
                            NGUIAtlas igAtlas = UIUtil.GetAtlasForIngredient(pe.id);
                            sp_popular.spriteName = "Ingredient_"+pe.id;               
                            sp_popular.atlas = igAtlas;                        
                            UISpriteData spData = igAtlas.GetSprite(sp_popular.spriteName);
                            if(spData != null)
                            {
                                sp_popular.atlas = igAtlas;
                                float scale = 0;
                                if (spData.height > spData.width)
                                {
                                    scale = 60f / spData.height;
                                }
                                else
                                {
                                    scale = 60f / spData.width;
                                }
                                    
                                sp_popular.width = Mathf.FloorToInt(spData.width*scale);
                                sp_popular.height = Mathf.FloorToInt(spData.height*scale);
                            }
                        }
                    }
                    else if (pe.category == 3)
                    {
                        UIUtil.GetDishCategoryName(pe.id, false);
                    }
                }
            }
        }
        else
        {
            // Hides the icon when nothing is popular. No method in this class sets
            // sp_popular.enabled back to true.
            sp_popular.enabled = false;
        }
    }

    /// <summary>
    /// Appends each active shop effect's operation name plus a space to the status prefix. Two
    /// effects give "&lt;status&gt;NameA NameB [-]". With no effects, the localized normal-status
    /// text is appended instead. opc is used without a null check, so each effectId needs an
    /// OperationConfig.
    /// </summary>
    private void InitOperations()
    {
        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
        String txt = App.StringResCtrl.GetMutiText("ui_shopStatus");
        if (state.currentShop.effects.Count > 0)
        {
            foreach (PBShopEffect op in state.currentShop.effects)
            {
                OperationConfig opc = App.Game.GDHolder.GetShopOperationConfig(op.effectId);
                txt = txt + opc.Name + " ";
            }
            txt += "[-]";
        }
        else
        {
            txt += App.StringResCtrl.GetMutiText("ui_status_normal");
        }
        operationLabel.text = txt;
    }

    private void InitCondition()
    {
        // Unity's Destroy only takes effect at the end of the frame. DetachChildren therefore
        // removes the old rows from the transform immediately, and Reposition lays out the
        // now-empty grid before new rows are added.
        for (int i = 0; i < conditionGrid.transform.childCount; i++)
        {
            Destroy(conditionGrid.transform.GetChild(i).gameObject);
        }
        conditionGrid.transform.DetachChildren();
        conditionGrid.Reposition();

        DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // When the user's bGoalReward flag is off, only the goal caption is shown and no condition
        // rows are built.
        if (!userSys.viewUser.bGoalReward)
        {
            goalCaptionLabel.enabled = true;
            return;
        }

        InstanceConfig ic = InstanceDetailFrame.instance.instanceCfg;

        // Success checkers are listed before failure checkers, and every row is created with bPass
        // false.
        for (int i = 0; i < ic.SuccessCheckers.Count; i++)
        {
            InstanceConfig.InstancePerformanceCheck check = ic.SuccessCheckers[i];
            bool bPass = false;
            string conditionDescription = UIUtil.ConvertLevelCondition(check, true);
            AddConditionItem(conditionDescription, bPass, check);
        }
        for (int i = 0; i < ic.FailureCheckers.Count; i++)
        {
            InstanceConfig.InstancePerformanceCheck check = ic.FailureCheckers[i];
            bool bPass = false;
            string conditionDescription =UIUtil.ConvertLevelCondition(check, true);
            AddConditionItem(conditionDescription, bPass, check);
        }
    }

    /// <summary>
    /// Setting transform.parent keeps the world transform. Scale and position are therefore reset
    /// so the new row sits in the grid's local space. The grid is not repositioned here.
    /// </summary>
    private void AddConditionItem(string text, bool bPass, InstanceConfig.InstancePerformanceCheck c)
    {
        GameObject go = UnityEngine.Object.Instantiate(conditionPrefab) as GameObject;
        LevelConditionItem ld = go.GetComponent<LevelConditionItem>();
        ld.Init(bPass, GameConfig.commonTextColorCode + text + "[-]", c);
        go.transform.parent = this.conditionGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = Vector3.zero;
    }

    private void InitCustomers()
    {
        
        // Only hides the customer list group; customerGrid is not filled anywhere in this class.
        customerListGroup.SetActive(false);
    }

    private void InitLowStorage()
    {
        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
        DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        List<int> ids = new List<int>();
        foreach (PBViewShopIngedient sit in state.currentShop.ingredients)
        {
            // An ingredient counts as low when it occupies a slot (slotID > 0) and its count is at
            // or below GameConfig.ingredientWarningThreshold. With a threshold of 5, a slotted
            // ingredient with count 5 is low and one with count 6 is not.
            if (sit.slotID > 0 && sit.count <= GameConfig.ingredientWarningThreshold)
            {
                ids.Add(sit.type);
            }
        }
        if (ids.Count > 0)
        {
            Logger.Log("有原料库存较低！");
            // Besides turning the storage icon red, this stores the current shop as
            // ShopBrowserFrame's selected shop. The collected ids are only used for their count.
            ShopBrowserFrame.Instance.SelectedShop = state.currentShop;
            this.sp_storage.color = Color.red;
            storageLabel.text = GameConfig.commonTextColorCode +App.StringResCtrl.GetMutiText("instanceDetail_lowStorage") + "[-]";
        }
        else
        {
            this.sp_storage.color = Color.white;
            storageLabel.text = GameConfig.commonTextColorCode +App.StringResCtrl.GetMutiText("ui_status_normal") + "[-]";
        }
    }

    private void InitEmployeeSkills()
    {
    }

    /// <summary>
    /// The row is parented under allSkillEffectGrid before the config lookup, so an unknown skillId
    /// still leaves an uninitialized row in the grid. The label color depends on bPositive.
    /// </summary>
    private void AddEmployeeManageSkillItem(Int32 skillId)
    {
        GameObject go = UnityEngine.Object.Instantiate(skillEffectPrefab) as GameObject;
        go.transform.parent = allSkillEffectGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = Vector3.zero;

        SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId);
        if (skillConfig != null)
        {
            string text = skillConfig.Name +  ": " + UIUtil.GetManageSkillEffect(skillConfig);
            LabelItem ue = go.GetComponent<LabelItem>();

            Color c;
            if (skillConfig.bPositive)
            {
                c = GameConfig.positiveSkillColorCode;
            }
            else
            {
                c = GameConfig.negativeSkillColorCode;
            }
            ue.Init(text, c);
        }
    }

    #region function
    /// <summary>
    /// Rebuilds the bag grid for the current bagMode. Mode 1 lists food items and mode 2 lists
    /// cards usable for an instance. Any other mode lists nothing and shows the empty-bag hint.
    /// </summary>
    void InitBag()
    {
        lb_itemEffect.text = "";
        selectedItemIcon.spriteName = "icon_add";

        // The grid stays disabled while its children are replaced and is re-enabled at the end.
        // The old children are detached so they no longer count in childCount.
        bagItemsGrid.enabled = false;
        for (int i = 0; i < bagItemsGrid.transform.childCount; i++)
        {
            Destroy(bagItemsGrid.transform.GetChild(i).gameObject);
        }
        bagItemsGrid.transform.DetachChildren();
        bagItemsGrid.Reposition();

        DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        int itemCount = 0;
        // The value stored for each id in itemsInBag is passed to the row as its count.
        foreach (int id in userSys.viewUser.itemsInBag.Keys)
        {
            int times = userSys.viewUser.itemsInBag[id];
            BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(id);

            if (bic != null)
            {
                if (InstanceDetailFrame.instance.bagMode == 1 && bic.IsFood)
                {
                    AddBagItem(id, times);
                    itemCount++;
                }
                else if (InstanceDetailFrame.instance.bagMode == 2 && bic.IsCardForInstance)
                {
                    AddBagItem(id, times);
                    itemCount++;
                }
            }
        }

        if (itemCount == 0)
        {
            lb_emptyBag.gameObject.SetActive(true);
        }

        // For a horizontal, top-pivoted grid, moves the grid so the first row's center sits half a
        // cell below the top of the clipped panel, at y = viewHeight/2 - cellHeight/2 + clip
        // offset y. For example, view height 400, cellHeight 100 and offset 0 give y 150. Needs a
        // UIPanel among the grid's parents.
        UIPanel panel = NGUITools.FindInParents<UIPanel>(bagItemsGrid.gameObject);
        Vector2 viewSize = panel.GetViewSize();
        Vector4 bcr = panel.baseClipRegion;

        if (bagItemsGrid.arrangement == UIGrid.Arrangement.Horizontal && bagItemsGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 pos = bagItemsGrid.transform.localPosition;
            float newLocalY = viewSize.y * 0.5f - bagItemsGrid.cellHeight * 0.5f + bcr.y;
            bagItemsGrid.transform.localPosition = new Vector3(pos.x, newLocalY, pos.z);
        }

        bagItemsGrid.enabled = true;
    }

    /// <summary>
    /// Toggles the bag pop-up. Opening activates it, restarts the scale tween from its start and
    /// rebuilds the items. Closing hides it and refreshes the summary label for the current bagMode
    /// through CloseBag4Food or CloseBag4Card.
    /// </summary>
    void ShowBag()
    {
        if (!bagGroupGO.activeSelf)
        {
            bagGroupGO.SetActive(true);
            ts_bagPanel.ResetToBeginning();
            ts_bagPanel.PlayForward();

            InitBag();
        }
        else
        {
            bagGroupGO.SetActive(false);
            if (InstanceDetailFrame.instance.bagMode == 1)
            {
                CloseBag4Food();
            }else if(InstanceDetailFrame.instance.bagMode == 2)
            {
                CloseBag4Card();
            }
        }
     }

    /// <summary>
    /// Resets the duration label to the base totalTime. When a food is selected, it then appends
    /// that food's bonus seconds in highlight color.
    /// </summary>
    void CloseBag4Food()
    {
        int d = (int)InstanceDetailFrame.instance.instanceCfg.totalTime;
        durationLabel.text = GameConfig.commonTextColorCode + d + App.StringResCtrl.GetMutiText("mf_second") + "[-]";

		if(InstanceDetailFrame.instance.selectedItem != null)
        {
            selectedItemIcon.spriteName = "icon_item_dish";;
			DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            int w = InstanceDetailFrame.instance.selectedItem.GetRegionalFoodEffectValue();
            if(InstanceDetailFrame.instance.selectedItem.id == userSys.viewUser.myRole.favoriteFood)
            {
                // The bonus doubles when the selected food is the role's favorite. For example, a
                // regional effect of 10 is shown as " +20" seconds.
                w *= 2;
            }
			durationLabel.text += GameConfig.highLightColorCode+ " +" +w + App.StringResCtrl.GetMutiText("mf_second") + "[-]";
        }
    }
	
    /// <summary>
    /// Fills the selected card's Effect format string with its target's name, looked up by
    /// cardTargetId: effectParam2 1 uses a dish and 2 uses an equipment. If effectParam2 is 0 or
    /// another value, or the target config is missing, the effect text is shown unformatted.
    /// </summary>
    void CloseBag4Card()
    {
        if(InstanceDetailFrame.instance.selectedCard != null)
        {
            String txt = InstanceDetailFrame.instance.selectedCard.Effect;
            if(InstanceDetailFrame.instance.selectedCard.effectParam2 > 0)
            {
                int idd = InstanceDetailFrame.instance.selectedCard.effectParam2;
                if(idd == 1 )//dish
                {
                    DishConfig dc = App.Game.GDHolder.GetDishConfig(InstanceDetailFrame.instance.cardTargetId);
                    if(dc != null)
                    {
                        txt = string.Format(txt, dc.Name);
                    }
                }else if(idd == 2)//equip
                {
                    EquipmentConfig ec = App.Game.GDHolder.GetEquipConfig(InstanceDetailFrame.instance.cardTargetId);
                    if(ec != null && ec != null)
                    {
                        txt = string.Format(txt, ec.Name);
                    }
                }
            }

            lb_selected_card_effect.text = GameConfig.commonTextColorCode + txt + "[-]";
        }
        else
        {
            lb_selected_card_effect.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("instanceDetail_noSelectedCard")+ "[-]";
        }    
    }
    /// <summary>
    /// Names the row item_&lt;id&gt; and parents it with unit scale. Positioning is left to the
    /// grid, which InitBag re-enables after adding all rows.
    /// </summary>
    void AddBagItem(int bagItemId, int count)
    {
        GameObject go = UnityEngine.Object.Instantiate(bagItemsPrefab) as GameObject;
        go.name = "item_" + bagItemId;
        go.transform.parent = bagItemsGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        BagItem bi = go.GetComponent<BagItem>();
        bi.Initialize(bagItemId, count, false);
    }

    /// <summary>
    /// Previews the food that has been picked but not yet confirmed. The localized effect text is a
    /// format string whose {0} receives the bonus value. The value is doubled for the role's
    /// favorite food, so 15 becomes 30.
    /// </summary>
    void ClickFood()
    {
        BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(InstanceDetailFrame.instance.selectedNotConfirmedItemId);
        if(bic != null)
        {
            String txt = "";

            DataSysUser userSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

            if(bic.id == userSys.viewUser.myRole.favoriteFood)
            {
                int w1 =  bic.GetRegionalFoodEffectValue()*2;
                txt =  GameConfig.commonTextColorCode + GameConfig.highLightColorCode + bic.Name + "[-] "  + App.StringResCtrl.GetMutiText("instanceDetail_selectFood_effect");
                txt = string.Format(txt, w1);                
            }else
            {
                txt = GameConfig.commonTextColorCode + GameConfig.highLightColorCode + bic.Name + "[-] " + App.StringResCtrl.GetMutiText("instanceDetail_selectFood_effect");
                txt = string.Format(txt, bic.GetRegionalFoodEffectValue());  
            }
            
            lb_itemEffect.text = txt;
        }

    }

    /// <summary>
    /// Previews the picked but unconfirmed card with the localized "useB4Instance" prefix before
    /// its Effect. For effectParam2 1 or 2, {0} is filled with the generic dish or equipment phrase
    /// rather than a concrete target name.
    /// </summary>
    void ClickCard()
    {        
        BagItemConfig bic = App.Game.GDHolder.GetBagItemConfig(InstanceDetailFrame.instance.selectedNotConfirmedItemId);
        if(bic != null)
        {
            String txt = "";
            if(bic.effectParam2 == 1)
            {
                txt = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + bic.Effect + "[-]";
                txt = string.Format(txt, App.StringResCtrl.GetMutiText("specified_dish"));
            }else if(bic.effectParam2 == 2)
            {
                txt = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + bic.Effect + "[-]"; 
                txt = string.Format(txt, App.StringResCtrl.GetMutiText("specified_equip"));                
            }else
            {
                txt = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("useB4Instance") + bic.Effect + "[-]"; 
            }
            
            lb_itemEffect.text = txt;
        }

    }

    /// <summary>
    /// Passes the chosen id to every bag row's Refresh. Each child must carry a BagItem component,
    /// otherwise bi is null and the call throws.
    /// </summary>
    void OnBagItemSelected(int itemId)
    {
        for (int i = 0; i < bagItemsGrid.transform.childCount; i++)
        {
            BagItem bi = bagItemsGrid.transform.GetChild(i).GetComponent<BagItem>();
            bi.Refresh(itemId);
        }
    }
	/// <summary>
	/// Refreshes each target row with selectedNotConfirmedItemTargetId. It then sets the caption to
	/// the dish or equipment phrase and appends ": &lt;name&gt;" when the id is positive. Requires
	/// a non-null selectedCard. The config lookups are used without null checks, so a positive id
	/// must exist in game data.
	/// </summary>
	void OnCardTargetSelected()
    {
        for (int i = 0; i < cardTargetGrid.transform.childCount; i++)
        {
            CardTargetItem cti = cardTargetGrid.transform.GetChild(i).GetComponent<CardTargetItem>();
            cti.Refresh(InstanceDetailFrame.instance.selectedNotConfirmedItemTargetId);
        }
        
        if(InstanceDetailFrame.instance.selectedCard.effectParam2 == 1 )
        {
            lb_cardTargetCaption.text = App.StringResCtrl.GetMutiText("specified_dish");
            if(InstanceDetailFrame.instance.selectedNotConfirmedItemTargetId > 0)
            {
                DishConfig dc =  App.Game.GDHolder.GetDishConfig(InstanceDetailFrame.instance.selectedNotConfirmedItemTargetId);
                lb_cardTargetCaption.text = App.StringResCtrl.GetMutiText("specified_dish") + ": "+ dc.Name;
            }        
            
        }else if(InstanceDetailFrame.instance.selectedCard.effectParam2 == 2)
        {
            lb_cardTargetCaption.text = App.StringResCtrl.GetMutiText("specified_equip");
            if(InstanceDetailFrame.instance.selectedNotConfirmedItemTargetId > 0)
            {
                EquipmentConfig ec =  App.Game.GDHolder.GetEquipConfig(InstanceDetailFrame.instance.selectedNotConfirmedItemTargetId);
                lb_cardTargetCaption.text = App.StringResCtrl.GetMutiText("specified_equip") + ": "+ ec.Name;
            }
            
        }
    }


    void ShowCardTarget()
    {
        if (!cardTargetGroupGO.activeSelf)
        {
            cardTargetGroupGO.SetActive(true);
            ts_cardTargetPanel.ResetToBeginning();
            ts_cardTargetPanel.PlayForward();

            // This runs before InitCardTargets, so the caption is set first. The row refresh acts
            // on the rows present at that moment, before the grid is rebuilt.
            OnCardTargetSelected();

            InitCardTargets();
        }
        else
        {
            cardTargetGroupGO.SetActive(false);
        }
     }

    /// <summary>
    /// Rebuilds the target rows according to selectedCard.effectParam2. A value of 1 lists the
    /// shop's menu dishes ordered by PBViewDish.ComparePrice. A value of 2 lists shop equipment
    /// whose level config has a positive productionStepTime. Any other value leaves the grid empty.
    /// </summary>
    void InitCardTargets()
    {
        cardTargetGrid.enabled = false;
        for (int i = 0; i < cardTargetGrid.transform.childCount; i++)
        {
            Destroy(cardTargetGrid.transform.GetChild(i).gameObject);
        }
        cardTargetGrid.transform.DetachChildren();

        BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
        if(InstanceDetailFrame.instance.selectedCard.effectParam2 == 1)
        {
            // The dishes are sorted in a new list, so the order of state.currentShop.dishesOnMenu
            // itself is unchanged.
            List<PBViewDish> viewDish = new List<PBViewDish>();
            viewDish.AddRange(state.currentShop.dishesOnMenu);
            viewDish.Sort(PBViewDish.ComparePrice);
            for (int i = 0; i < viewDish.Count; i++)
            {
                PBViewDish vd = viewDish[i];

                AddCardTargetItem(vd, i);
                
            }
        }else if(InstanceDetailFrame.instance.selectedCard.effectParam2 == 2)
        {
            foreach (PBViewShopEquipment ve in state.currentShop.equipments)
            {
                ObjectLevelConfig olc = App.Game.GDHolder.GetObjectLevelConfig(ve.type, ve.level);
                // olc is dereferenced directly, so every equipment type and level pair needs an
                // ObjectLevelConfig.
                if(olc.productionStepTime <= 0)
                {
                    continue;
                }
                AddCardTargetItem(ve);
                
            }
        }

        // Uses the same top alignment as InitBag: y = viewHeight/2 - cellHeight/2 + clip offset y.
        UIPanel panel = NGUITools.FindInParents<UIPanel>(cardTargetGrid.gameObject);
        Vector2 viewSize = panel.GetViewSize();
        Vector4 bcr = panel.baseClipRegion;

        if (cardTargetGrid.arrangement == UIGrid.Arrangement.Horizontal && cardTargetGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 pos = cardTargetGrid.transform.localPosition;
            float newLocalY = viewSize.y * 0.5f - cardTargetGrid.cellHeight * 0.5f + bcr.y;
            cardTargetGrid.transform.localPosition = new Vector3(pos.x, newLocalY, pos.z);
        }
        cardTargetGrid.enabled = true;
    }

    /// <summary>
    /// Rows are named by their sorted position (dish_0, dish_1, ...) rather than by dish id. Kind 1
    /// matches effectParam2 1 for dishes.
    /// </summary>
    void AddCardTargetItem(PBViewDish vd, int idx)
    {
        GameObject go = UnityEngine.Object.Instantiate(cardTargetItemsPrefab) as GameObject;
        go.name = "dish_" + idx;
        go.transform.parent = cardTargetGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        var cti = go.GetComponent<CardTargetItem>();
        cti.Init(vd.type, 1);
    }

    /// <summary>
    /// Equipment rows keep the prefab's clone name and pass kind 2, matching effectParam2 2.
    /// </summary>
    void AddCardTargetItem(PBViewShopEquipment ve)
    {
        GameObject go = UnityEngine.Object.Instantiate(cardTargetItemsPrefab) as GameObject;
        go.transform.parent = cardTargetGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        var cti = go.GetComponent<CardTargetItem>();
        cti.Init(ve.type, 2);
    }

    /// <summary>
    /// For each slot, a true useItemCard[i] shows the chosen mark and hides the count, and false
    /// does the reverse. The loop runs over itemChosenMarks.Length, so useItemCard and
    /// availableItemCounts need at least that many entries.
    /// </summary>
    void RefreshChosenItemCard()
    {
        for(int i = 0; i < this.itemChosenMarks.Length; i++)
        {
            bool b = InstanceDetailFrame.instance.useItemCard[i];
            
            itemChosenMarks[i].enabled = b;
            availableItemCounts[i].enabled = !b;
        }
    }
    /// <summary>
    /// Resolves the target in two steps. GetCardItemTargetById's result is used as an index into
    /// itemCardsTarget, which yields the dish or equipment id. Effect is then formatted with that
    /// target's name, as in CloseBag4Card.
    /// </summary>
    void RefreshChosenItemCardEffect()
    {
        String txt = InstanceDetailFrame.instance.selectedCard.Effect;
            if(InstanceDetailFrame.instance.selectedCard.effectParam2 > 0)
            {
                 //发挥作用的对象id
                int id = InstanceDetailFrame.instance.GetCardItemTargetById(InstanceDetailFrame.instance.selectedCard.id);
                id = InstanceDetailFrame.instance.itemCardsTarget[id];

                int idd = InstanceDetailFrame.instance.selectedCard.effectParam2;
                if(idd == 1 )//dish
                {
                    DishConfig dc = App.Game.GDHolder.GetDishConfig(id);
                    if(dc != null)
                    {
                        txt = string.Format(txt, dc.Name);
                    }
                }else if(idd == 2)//equip
                {
                    EquipmentConfig ec = App.Game.GDHolder.GetEquipConfig(id);
                    if(ec != null && ec != null)
                    {
                        txt = string.Format(txt, ec.Name);
                    }
                }
            }

            lb_chosenItemEffect.text = GameConfig.commonTextColorCode + txt + "[-]"; 
    }
    /// <summary>
    /// Re-applies the marks from useItemCard and clears the chosen-effect text. It does not change
    /// useItemCard itself.
    /// </summary>
    void UnchosenItemCard()
    {
        RefreshChosenItemCard();

        lb_chosenItemEffect.text = "";
    }

    #endregion

    void PendingDoNextNBStep()
    {
    }

    /// <summary>
    /// Toggles the explanation panel and restarts its scale tween only when the panel has just been
    /// shown.
    /// </summary>
    private void ShowItemCardExplain()
    {
        ts_itemCardExplain.gameObject.SetActive(!ts_itemCardExplain.gameObject.activeSelf);

        if(ts_itemCardExplain.gameObject.activeSelf)
        {
            ts_itemCardExplain.ResetToBeginning();
            ts_itemCardExplain.PlayForward();
        }

    }
    
    private void ShowAdv4MoreCustomerBtn()
    {
        btn_adv4MoreCustomer.SetActive(true);
    }
}
