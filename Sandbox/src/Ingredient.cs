/*
 * Models one ingredient type during a battle. It looks up the shop's stock entry for that type,
 * spawns a scene object in the matching slot, and keeps stock counts in step with use and
 * restocking. Using a Stuffing, Wrapper or Mix ingredient applies employee skills that may change
 * how many units are consumed. In daily battles, running out pauses the battle and offers a
 * restock through an item card, a free first-month offer, mana or a bag ticket. Each restock
 * callback adds stock, refreshes the displayed count where it applies, and unpauses the battle.
 */
using System;
using UnityEngine;

public class Ingredient
{
    /// <summary>
    /// Receives the ingredient and a unit count, either consumed or ordered.
    /// </summary>
    public delegate void RunHandler(Ingredient ing, int count);

    protected IngredientConfig config;
    protected IngredientComp comp;
    /// <summary>
    /// Static, so every ingredient shares the prefab loaded for the shop type current at the first
    /// creation.
    /// </summary>
    protected static GameObject prefab;

    /// <summary>
    /// Set only in daily battles; it stays 0 otherwise.
    /// </summary>
    protected int count; //当前关卡数量
    /// <summary>
    /// Stays null outside daily battles or when no stock entry matches. OnDeliveryComplete and
    /// OnDeliveryCompleteByTicket read it.
    /// </summary>
    protected PBViewShopIngedient ving; //当前商店数量

    public event RunHandler OnIngredientUsed;
    public event RunHandler OnNewBill;

    /// <summary>
    /// In daily and re-entered daily battles, links to the first stock entry whose type equals the
    /// config id. It then builds the scene object and hands itself to the battle statistics.
    /// </summary>
    public void Initialize(IngredientConfig conf, int slotID)
    {
        config = conf;
        if ((BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily) ||
            (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
            )
        {
            for (int i = 0; i < BattleMgr.Instance.CurrentShop.ingredients.Count; ++i)
            {
                var item = BattleMgr.Instance.CurrentShop.ingredients[i];
                if (item.type == config.id)
                {
                    ving = item;
                    count = item.count;
                    break;
                }
            }
        }
        CreateComp(slotID);
        BattleState.Instance.MyStatics.AddIngredientStatics(this);
        BattleState.Instance.MyStatics.AddBillStatics(this);
    }

    /// <summary>
    /// Addition ingredients find their slot by ingredient id. Other kinds find it by slot type,
    /// which is normally the kind. When the current shop appears in shopsForSlotType, the entry at
    /// the same index in slotTypeForShops replaces the kind. For example, lists [A, B] and [3, 5]
    /// with shop B give slot type 5.
    /// </summary>
    protected virtual void CreateComp(int slotID)
    {
        if (config == null)
        {
            Logger.LogError("config is NULL!");
            return;
        }

        if (prefab == null)
        {
            string path = "Prefab/Ingredients/Ingredient_prefab2D_" + BattleMgr.Instance.CurrentShop.type;
            prefab = App.ResourceMgr.LoadRes(path) as GameObject;
        }
        if (prefab != null)
        {
            Transform slot = null;
            if (this.config.kind == (int)GameConfig.IngredientKind.Addition)
            {
                slot = LevelInfo.FindIngredientSlot(config.id, 1, slotID);
            }
            else
            {
                int shopType = BattleMgr.Instance.CurrentShop.type;
                int shopIndexOverride = -1;
                for (int i = 0; i < this.config.shopsForSlotType.Count; i++)
                {
                    if (this.config.shopsForSlotType[i] == shopType)
                    {
                        shopIndexOverride = i;
                        break;
                    }
                }

                int kindOverride = this.config.kind;
                if (shopIndexOverride >= 0)
                {
                    kindOverride = this.config.slotTypeForShops[shopIndexOverride];
                }
                slot = LevelInfo.FindCustomIngredientSlot(kindOverride, 1, slotID);
            }

            //找到插槽之后

            GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
            obj.name = this.config.name;
            comp = obj.GetComponent<IngredientComp>();
            comp.Owner = this;
            comp.InitSprite();
            if (slot != null)
            {
                // Parenting, zeroing and then unparenting leaves the object at the slot's world
                // position without keeping it as a child. Show is set only when a slot is found.
                obj.transform.parent = slot;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.parent = null;

                comp.Show = true;
            }
            else
            {
                Logger.LogError("cannot find slot " + slotID + " for " + this.config.name);
            }
        }
    }

    /// <summary>
    /// Only Stuffing, Wrapper and Mix ingredients are counted. Base use is 1 unit. Each
    /// ingredientConsumption skill of a working employee passes effectParam1 × 100 to Dice, and on
    /// success adds effectParam2. The total is clamped at zero, e.g. two -1 offsets give max(0, -1)
    /// = 0. Outside daily battles, the event always reports 1 unit.
    /// </summary>
    public void OnSuccessfullyUsed()
    {
        var sys_user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if ((config.kind == (int)GameConfig.IngredientKind.Stuffing) || (config.kind == (int)GameConfig.IngredientKind.Wrapper) || (config.kind == (int)GameConfig.IngredientKind.Mix))
        {
            int consumption = 1;
            int offset = 0;
            foreach (var slot in BattleMgr.Instance.CurrentShop.employeeSlots)
            {
                if (slot.employee != null && slot.employee.CanWork() && slot.employee.GetMoodLevel() >= 1)
                {
                    PeopleConfig pConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                    if (slot.employee.characterId == 0)
                    {
                        var pMainRole = sys_user.viewUser.myRole;
                        pConfig = pMainRole;
                    }
                    if (pConfig == null)
                    {
                        Logger.LogError("错误！找不到雇员信息");
                        continue;
                    }
                    for (int i = 0; i < pConfig.skills.Count; i++)
                    {
                        int skillId = pConfig.skills[i];
                        int skillLevel = slot.employee.skillLevel[i];
                        SkillConfig sConfig = App.Game.GDHolder.GetSkillConfig(skillId, skillLevel);
                        if (sConfig != null && sConfig.effectType == GameConfig.ManageSkillEffectType.ingredientConsumption && Sandbox.World.Dice(((int)(sConfig.effectParam1 * 100))))
                        {
                            offset += (int)sConfig.effectParam2;
                        }
                    }
                }
            }
            consumption = Mathf.Max(0, consumption + offset);

            if (Mathf.Abs(offset) > 0)
            {
                Logger.LogYellow("由于技能，原料消耗变为" + consumption);
            }
            if ((BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily) ||
                (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
                )
            {
                OnIngredientUsed(this, consumption);
                bool should_buy = false;
                for (int i = 0; i < BattleMgr.Instance.CurrentShop.ingredients.Count; ++i)
                {
                    var item = BattleMgr.Instance.CurrentShop.ingredients[i];
                    if (item.type == config.id)
                    {
                        // Stock that would reach zero or less is set to 0 and triggers the restock
                        // prompt. A positive remainder is never above the earlier byte count, so
                        // the cast keeps it intact.
                        int cnt = item.count;
                        cnt -= consumption;
                        if (cnt <= 0)
                        {
                            item.count = 0;
                            should_buy = true;
                        }
                        else
                        {
                            item.count = (byte)cnt;
                        }
                        comp.RefreshCount(item.count);
                        break;
                    }
                }
                if (should_buy)
                {
                    ShouldBuyIngredient();
                }
            }
            else
            {
                //出厂
                OnIngredientUsed(this, 1);
            }
        }
    }

    /// <summary>
    /// An ingredient counts as available when the world offers it or the current world effect has
    /// just removed it. Only available ingredients pause the battle. They then get, in order of
    /// priority: a free restock with an item card, a free dialog in year 1 month 1, or a mana
    /// dialog. Unavailable ingredients get either a notice whose callback only unpauses, or a
    /// ticket dialog if the bag holds the matching ticket.
    /// </summary>
    public void ShouldBuyIngredient()
    {
        bool b = App.Game.World.IsIngredientAvailable(config.id);
        if (false == b)
        {
            if (App.Game.World.currentWorldEffect.ingredientsJustRemoved.Contains(config.id))
            {
                b = true;
            }
        }

        if (b)
        {
            var battleState = App.Game.GameStateMgr.ActiveState as BattleState;
            if (battleState != null)
            {
                battleState.PauseGame(true);
            }

            if (BattleMgr.Instance.HasItemCard((int)GameConfig.ItemCardFunction.FreeBuyIngredientCard))
            {
                OntFreeBuyMoreIngredien();
                return;
            }

            if (App.Game.World.Year == 1 && App.Game.World.Month == 1)
            {
                UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_ingredientUsedUp_1"), config.Name), OntFreeBuyMoreIngredien);
                return;
            }

            var manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForBuyIngredientInBattleIAP : GameConfig.manaCostForBuyIngredientInBattle;
            UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_ingredientUsedUp_2"), config.Name, manaCost), OnUseManaBuyMoreIngredient, BuyMoreIngredient);
        }
        else
        {
            BagItemConfig conf = App.Game.GDHolder.GetIngredientTicket(config.id);
            if (conf == null)
            {
                UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_ingredientUsedUp_3"), config.Name), BuyMoreIngredientCompleted);
                return;
            }
            var sys_user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

            if (sys_user.HasBagItem(conf.id))
            {
                UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_ingredientUsedUp_4"), config.Name), OnUseTicketGetMoreIngredient);
            }
        }
    }

    /// <summary>
    /// Adds the bill and shows the ingredient's progress bar. It does not refresh the displayed
    /// count here.
    /// </summary>
    void BuyMoreIngredient()
    {
        int cnt = AddBill();
        comp.ShowPBar();

        UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_deliveryDoneInLevel"), config.Name, cnt));
        BuyMoreIngredientCompleted();
    }

    /// <summary>
    /// Restocks free of charge, then copies the new stock count into the display.
    /// </summary>
    void OntFreeBuyMoreIngredien()
    {
        var sys_user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int cnt = AddBill();

        UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_deliveryDoneInLevel4Diamond"), config.Name, cnt));
        BuyMoreIngredientCompleted();
        OnDeliveryComplete();
    }

    /// <summary>
    /// Adds storageCapacity units to every stock entry of this type, capped at 255 because the
    /// count is a byte. Both debts then grow by basePrice times the new total, not the added
    /// amount. For example, 10 in stock with capacity 30 gives 40, and basePrice 2 adds 80.
    /// OnNewBill reports the requested amount, even when the cap applied.
    /// </summary>
    int AddBill()
    {
        int cnt = BattleMgr.Instance.CurrentShop.storageCapacity;
        PBViewShopIngedient citem = new PBViewShopIngedient();
        citem.type = config.id;
        citem.level = 1;
        citem.count = (byte)cnt;

        foreach (var item in BattleMgr.Instance.CurrentShop.ingredients)
        {
            if (item.type == citem.type)
            {
                int c = item.count;
                c += cnt;
                if (c > 255)
                {
                    c = 255;
                }
                item.count = (byte)c;

                var conf = App.Game.GDHolder.GetObjectLevelConfig(item.type, item.level);
                if (conf != null)
                {
                    BattleMgr.Instance.CurrentShop.lastDayDebt += conf.basePrice * c;
                    BattleMgr.Instance.CurrentShop.thisMonthDebt += conf.basePrice * c;
                }
                else
                {
                    Logger.LogError("error! cannot find object " + item.type + " lv " + item.level);
                }
            }
        }

        OnNewBill(this, cnt);
        return cnt;
    }

    /// <summary>
    /// Takes one ticket from the bag. The stock is then set to the ticket's effectParam2.
    /// </summary>
    void OnUseTicketGetMoreIngredient()
    {
        var sys_user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        BagItemConfig conf = App.Game.GDHolder.GetIngredientTicket(config.id);
        sys_user.RemoveItemInBag(conf.id, 1);
        UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_deliveryDoneInLevelByTicket"), config.Name, conf.effectParam2));
        BuyMoreIngredientCompleted();

        OnDeliveryCompleteByTicket();
    }

    /// <summary>
    /// When mana is short, falls back to BuyMoreIngredient. Otherwise it subscribes to the user
    /// data change before asking to spend, so OnUseManaDone4BuyIngredient runs once that data
    /// changes.
    /// </summary>
    void OnUseManaBuyMoreIngredient()
    {
        var sys_user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        var manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForBuyIngredientInBattleIAP : GameConfig.manaCostForBuyIngredientInBattle;
        if (!sys_user.CheckEnoughMana(manaCost))
        {
            BuyMoreIngredient();
            return;
        }

        sys_user.dataChanged += OnUseManaDone4BuyIngredient;
        sys_user.TryUseMana(manaCost);
    }

    void OnUseManaDone4BuyIngredient()
    {
        int cnt = AddBill();
        UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_deliveryDoneInLevel4Diamond"), config.Name, cnt));
        BuyMoreIngredientCompleted();

        OnDeliveryComplete();
    }


    /// <summary>
    /// Unpauses only when a BattleState is the active state.
    /// </summary>
    void BuyMoreIngredientCompleted()
    {
        var battleState = App.Game.GameStateMgr.ActiveState as BattleState;
        if (battleState != null)
        {
            battleState.PauseGame(false);
        }
    }

    /// <summary>
    /// Copies the linked stock entry's count into the local tally and the display.
    /// </summary>
    public void OnDeliveryComplete()
    {
        count = ving.count;
        comp.RefreshCount(count);
    }

    /// <summary>
    /// Replaces the stock with the ticket's effectParam2 instead of adding to it. For example, 3 in
    /// stock with effectParam2 of 20 gives 20.
    /// </summary>
    void OnDeliveryCompleteByTicket()
    {
        BagItemConfig conf = App.Game.GDHolder.GetIngredientTicket(config.id);
        count = conf.effectParam2;
        ving.count = (byte)count;
        comp.RefreshCount(count);
    }

    public IngredientConfig Config
    {
        get
        {
            return config;
        }
    }

    public IngredientComp Comp
    {
        get
        {
            return comp;
        }
        set
        {
            comp = value;
        }
    }

    public int Count
    {
        get
        {
            return count;
        }
    }

    public string Name
    {
        get
        {
            return config.Name;
        }
    }

}
