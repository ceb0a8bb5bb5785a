/*
 * Drives one ingredient's on-screen object during a battle, turning clicks into attempts to place
 * the ingredient into equipment. A click runs through a chain of guard checks and then into
 * DoClick. Clicks can also be automatic: FixedUpdate calls DoClick repeatedly while a working
 * employee has a matching aid skill. DoClick tries a starter equipment first, then scores
 * equipment for auto-added ingredients, and finally tears down semi-products once they are used or
 * discarded. Ingredients of kind 1, 2 or 3 also own a delivery progress bar and a count label,
 * which Update advances. Owner must be assigned before Start, because Start, InitSprite and
 * CheckAutoAdd all read owner.Config.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IngredientComp : DraggableObj
{

	/// <summary>
	/// Model behind this object; almost every decision reads owner.Config, so it must be set
	/// through Owner before Start runs.
	/// </summary>
	private Ingredient owner;
    /// <summary>
    /// Set in Start when the owner is a SemiProductIngredient; it decides whether a successful use
    /// destroys this object and whether a failed one offers a discard.
    /// </summary>
    private bool bSemiProductIngredient;
    /// <summary>
    /// Static, so the two prefabs are loaded once in CreatePBar and then shared by every instance.
    /// </summary>
    static GameObject pbar_prefab;
    static GameObject count_prefab;
    /// <summary>
    /// Exists only for kinds 1 to 3; while its object is active, mouse clicks are ignored and
    /// Update advances it.
    /// </summary>
    ProgressWrapper pbar_wrapper;
    ProgressWrapper count_wrapper;
    /// <summary>
    /// Seconds a delivery takes; Awake replaces the default with GameConfig.ingredientDeliveryTime.
    /// </summary>
    float pbarDuration = 10.0f;
    /// <summary>
    /// Seconds elapsed in the current delivery; ShowPBar resets it to zero.
    /// </summary>
    float pbarTime = 0.0f;
	
    /// <summary>
    /// When true, FixedUpdate clicks on every physics step of a running battle, and DoClick skips
    /// vibration.
    /// </summary>
    bool bAutoClick = false;
		
	void Awake()
	{
        DoAwake();
        // Awake runs before Start, so the configured duration is in place before any bar is shown.
        pbarDuration = GameConfig.ingredientDeliveryTime;
	}
		
		
	void Start()
	{
        DoStart();
        // Kinds 1 and 3 are drawn two sorting orders lower, for example 5 becomes 3, so they sit
        // behind neighbouring sprites.
        if (owner.Config.kind == 1 || owner.Config.kind == 3)
        {
            var renderer = this.sprite.bodyLayer;
            renderer.sortingOrder = renderer.sortingOrder - 2;
        }

        if (owner is SemiProductIngredient)
        {
            bSemiProductIngredient = true;
            Logger.Log(owner.Config.name + " bSemiProductIngredient: TRUE ");
        }
        // Only kinds 1 to 3 get the progress and count widgets; ShowPBar, HidePBar, Update and
        // RefreshCount repeat this kind check because the wrappers stay null for other kinds.
        if (owner.Config.kind == 1 || owner.Config.kind == 2 || owner.Config.kind == 3)
        {
            CreatePBar();
        }
        CheckAutoAdd();
	}

    /// <summary>
    /// Recomputes bAutoClick from the current shop's employee slots. An employee counts only if
    /// present, able to work and at mood level 1 or higher. Character id 0 uses the player's own
    /// role config. The flag becomes true if any skill of that config has the aidEffect type and
    /// its effectParam1 equals this ingredient's id.
    /// </summary>
    private void CheckAutoAdd()
    {
        bAutoClick = false;
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        foreach (var slot in BattleMgr.Instance.CurrentShop.employeeSlots)
        {
            if (slot.employee != null && slot.employee.CanWork() && slot.employee.GetMoodLevel() >= 1)
            {
                PeopleConfig pCfg = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                if (slot.employee.characterId == 0)
                {
                    pCfg = dataSys.viewUser.myRole;
                }
                if (pCfg == null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }
                
                for (int i = 0; i < pCfg.skills.Count; i++)
                {
                    int skillId = pCfg.skills[i];
                    // skillLevel is indexed in step with pCfg.skills, so an employee needs a level
                    // entry for every skill in the config.
                    int skillLv = slot.employee.skillLevel[i];
                    SkillConfig skillCfg = App.Game.GDHolder.GetSkillConfig(skillId, skillLv);
                    if (skillCfg != null)
                    {
                        if (skillCfg.effectType == GameConfig.ManageSkillEffectType.aidEffect && skillCfg.effectParam1 == owner.Config.id)
                        {
                            bAutoClick = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the sprite path from the shop type and ingredient id, adding the equipment level for
    /// semi-products. For example, shop type "X", id 12 and level 2 give
    /// "Sprites/X/Ingredients/Ingredient_12_2". Starter and auto-add ingredients are made
    /// undraggable, so they can only be placed by clicking.
    /// </summary>
    public override void InitSprite()
    {
        if (trans_body != null)
        {
            sprite = trans_body.GetComponent<dishImage>();
            if (sprite != null)
            {
                //原料图片资源与商店有关，不能写死
                string shopType = BattleMgr.Instance.CurrentShop.type.ToString();
                string assetPath = "Sprites/" + shopType + "/Ingredients/Ingredient_" + owner.Config.id;
                SemiProductIngredient semi = owner as SemiProductIngredient;
                if (semi != null)
                {
                    assetPath += "_" + semi.equipment.Level;
                }
                sprite.Init(assetPath);
            }

        }

        if ((owner.Config.bStarter) || (owner.Config.bAutoAddToProduction))
        {
            CanDrag = false;
        }
    }

    public void SetSpriteSortingOrder(int order)
    {
        if (sprite != null)
        {
            sprite.bodyLayer.sortingOrder = order;
        }
    }

	public Ingredient Owner {
		get {
			return owner;
		}
		set {
			owner = value;
		}
	}

    /// <summary>
    /// Auto-clicking stops whenever there is no battle manager, the battle is not fighting, or its
    /// state is paused.
    /// </summary>
    void FixedUpdate()
    {
        if (null == BattleMgr.Instance || false == BattleMgr.Instance.IsFighting() || BattleMgr.Instance.CurBattleState.IsPause())
            return;
        if (bAutoClick)
        {
            DoClick();
        }
    }

    /// <summary>
    /// Manual click entry. It returns early while a delivery bar is showing, while the pointer is
    /// over a UI object other than a UIRoot, outside a battle state, when paused, during an
    /// exclusive-click guide, when not fighting, or when the guide with the listed id targets a
    /// different ingredient.
    /// </summary>
    void OnMouseUpAsButton()
	{

        if (pbar_wrapper != null && pbar_wrapper.gameObject.activeSelf)
        {
            return;
        }

        if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null)
        {
            return;
        }

        BattleState bs = App.Game.GameStateMgr.ActiveState as BattleState;
        if (bs == null) return;
        // The pause check applies only outside a newbie guide, so guided clicks still work in a
        // paused battle.
        if (!App.Game.NewbieGuideMgr.IsDoingGuide)
            if (bs.IsPause()) return;
        //专属新手引导中不允许直接点击 引导中
        if (App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick) return;


        if (!BattleMgr.Instance.IsFighting()) return;
        if (App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52050) //教程-做菜的新手引导 
        {
            if (owner.Config.id != App.Game.NewbieGuideMgr.ActiveNewbieGuide.dishTutorialTargetObjectId) return;
        }
        //防止新手引导中点击 不触发点击之后的新手引导
        if (NewbieGuideMgr.CheckNewbieGuide(gameObject.name, 0))
        {
            Logger.LogNewbieGuide("ng step done!");
        }
        DoClick();
    }

    /// <summary>
    /// Order matters here. It plays the pop animation, vibrates on manual clicks and hides any
    /// guide hint. In daily battles it then turns a click on a used-up stock ingredient into a
    /// purchase prompt. After that come the starter path, the auto-add path and finally
    /// semi-product cleanup; any exception is logged and swallowed.
    /// </summary>
    private void DoClick()
    {
        try
        {
            bool bSuccess = false;

            // Scales up to 1.2 over 0.2 seconds; OnTweenComplete then scales back, so one click
            // gives a 0.4 second pop.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "easetype", iTween.EaseType.easeInOutCubic, "time", 0.2f, "oncomplete", "OnTweenComplete"));
            if ((GameConfig.bVibrate) && !bAutoClick) Vibration.VibratePop();

            BattleUIFrame.Instance.Check2HideGuideHint(this.transform);
            if (Owner.Config.kind == 1 || Owner.Config.kind == 2 || Owner.Config.kind == 3)
            {
                if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily
                    || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
                {
                    // In daily battles stock is finite: once it is used up nothing is placed, and
                    // the owner is asked to buy more instead.
                    if (DataSysShop.IsShopIngredientUsedUp(BattleMgr.Instance.CurrentShop, Owner.Config.id))
                    {
                        Owner.ShouldBuyIngredient();
                        return;
                    }
                }
            }

            // A starter needs an idle equipment of type starterEquipment. A success returns at
            // once, skipping the semi-product cleanup below. A failure falls through to the
            // auto-add path, which only runs if bAutoAddToProduction is also set.
            if (Owner.Config.bStarter)
            {
                int targetType = Owner.Config.starterEquipment;
                Equipment tEquip = BattleMgr.Instance.CurLevelInfo.FindIdleEquipment(targetType);
                if (tEquip != null)
                {
                    bSuccess = tEquip.PutIngredientIntoSelf(this);
                    if (bSuccess)
                    {
                        owner.OnSuccessfullyUsed();
                        return;
                    }
                }
            }


            //把东西添加到装备
            Logger.LogBattle("click on " + this.name);
            if ((Owner.Config.bAutoAddToProduction))
            {
                Logger.LogBattle("自动添加");
                // When GameConfig asks not to auto-find a destination, customer-based scoring is
                // skipped and only the fallback ranking below runs.
                bool bFindBySort = !(GameConfig.bAutoFindIngredientDestination);
                bool bNeedFind = false;
                List<DishConfig> customerDishList;


                if (!bFindBySort)
                {
                    customerDishList = BattleMgr.Instance.GetAllDishesForCurrentCustomers();
                    if (customerDishList.Count > 0)
                    {
                        //找到生产当前上菜的装备
                        Equipment bestEquipment = null;
                        int maxScore = 0;
                        foreach (Equipment equip in BattleMgr.Instance.CurLevelInfo.Equipments)
                        {
                            List<DishConfig> possible = equip.GetPossibleDishesWithIngredient(this);

                            if (0 != possible.Count)
                            {
                                int Score = 0;
                                foreach (DishConfig cDish in customerDishList)
                                {
                                    if (possible.Contains(cDish))
                                    {
                                        Score += 1;
                                    }
                                }

                                // Score is the number of wanted customer dishes this equipment
                                // could make with the ingredient. No match gives 10; k matches
                                // give 100 minus k. The total then drops by 10 if the equipment's
                                // current dish is wanted and rises by its completed steps. For
                                // example, 2 matches give 98, a wanted current dish brings that to
                                // 88, and 3 steps give 91. Because maxScore starts at 0 and the
                                // comparison is strict, a total of 0 or less is never chosen, and
                                // ties keep the earlier equipment.
                                int curScore = (0 == Score) ? 10 : (100 - Score);

                                int preDish = equip.GetCurrentProductionPossibleDishType();
                                DishConfig cfg = App.Game.GDHolder.GetDishConfig(preDish);
                                if (cfg != null) if (customerDishList.Contains(cfg)) curScore -= 10;

                                curScore += equip.CurProduction.StepsCompleted.Count;
                                if (curScore > maxScore)
                                {
                                    maxScore = curScore;
                                    bestEquipment = equip;
                                }
                            }
                        }
                        if (bestEquipment != null)
                        {
                            bSuccess = bestEquipment.PutIngredientIntoSelf(this);
                            if (bSuccess)
                            {
                                Logger.Log("成功自动添加至" + bestEquipment.Name);
                                owner.OnSuccessfullyUsed();
                            }
                            else
                            {
                                bNeedFind = true;
                            }
                        }
                        else bNeedFind = true;
                    }
                    else bNeedFind = true;
                }

                // Fallback ranking: the score is 100 minus the count of possible dishes, so the
                // most specific equipment wins; 2 possible dishes (98) beat 5 (95).
                if (bNeedFind || bFindBySort)
                {
                    //找到能装下它的装备
                    Equipment bestEquipment = null;
                    int maxScore = 0;
                    foreach (Equipment equip in BattleMgr.Instance.CurLevelInfo.Equipments)
                    {
                        List<DishConfig> possible = equip.GetPossibleDishesWithIngredient(this);
                        if (0 != possible.Count)
                        {

                            int curScore = 100 - possible.Count;
                            if (curScore > maxScore)
                            {
                                maxScore = curScore;
                                bestEquipment = equip;
                            }
                        }
                    }
                    if (bestEquipment != null)
                    {
                        bSuccess = bestEquipment.PutIngredientIntoSelf(this);
                        if (bSuccess)
                        {
                            Logger.Log("成功自动添加至" + bestEquipment.Name);
                            owner.OnSuccessfullyUsed();
                        }
                        else
                        {
                            // If the chosen equipment refuses, every equipment is tried in list
                            // order and the first that accepts is used.
                            foreach (var equip in BattleMgr.Instance.CurLevelInfo.Equipments)
                            {
                                bSuccess = equip.PutIngredientIntoSelf(this);
                                if (bSuccess)
                                {
                                    Logger.Log("成功添加至" + equip.Name);
                                    owner.OnSuccessfullyUsed();
                                    break;
                                }
                            }
                        }
                    }
                    else //原料没法装备
                    {
                        // When no equipment lists a possible dish, the same list-order attempt is
                        // still made.
                        foreach (var equip in BattleMgr.Instance.CurLevelInfo.Equipments)
                        {
                            bSuccess = equip.PutIngredientIntoSelf(this);
                            if (bSuccess)
                            {
                                Logger.Log("成功添加至" + equip.Name);
                                owner.OnSuccessfullyUsed();
                                break;
                            }

                        }
                    }
                }

                if (!bSuccess)
                {
                    Logger.LogYellow("添加失败");
                }

            }
            // A used semi-product gives up its output place. It decrements the in-self output
            // count for equipment that keeps its output inside, frees its slot, unregisters from
            // LevelInfo, clears the owner's link to this component and destroys this object.
            if (bSuccess && bSemiProductIngredient)
            {
                SemiProductIngredient semi = owner as SemiProductIngredient;
                if (semi.equipment.Config.bOutputInSelf) semi.equipment.CountOfOutputInSelf--;

                semi.slot.bTaken = false;
                semi.slot = null;
                BattleMgr.Instance.CurLevelInfo.RemoveSemiIngedient(semi);
                owner.Comp = null;
                UnityEngine.Object.Destroy(gameObject);
            }
            else if (!bSuccess && bSemiProductIngredient && Owner.Config.bCanDiscard)
            {
                // A failed, discardable semi-product asks for confirmation; OnConfirmDiscard then
                // performs the same teardown.
                UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_discard"), Owner.Config.Name), OnConfirmDiscard, null);
            }

        }
        catch (Exception ex)
        {
            Logger.LogError("App Start Exception: " + ex.Message + " " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Mirrors the success teardown in DoClick step for step, so the two must be changed together.
    /// </summary>
    private void OnConfirmDiscard()
    {
        SemiProductIngredient semi = owner as SemiProductIngredient;
        if (semi.equipment.Config.bOutputInSelf) semi.equipment.CountOfOutputInSelf--;
        semi.slot.bTaken = false;
        semi.slot = null;
        BattleMgr.Instance.CurLevelInfo.RemoveSemiIngedient(semi);
        owner.Comp = null;
        UnityEngine.Object.Destroy(gameObject);
    }
    /// <summary>
    /// iTween calls this by the name given in DoClick's hash, so renaming it silently stops the
    /// scale-back.
    /// </summary>
    private void OnTweenComplete()
    {

        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "easetype", iTween.EaseType.easeInOutCubic, "time", 0.2f));

    }

    /// <summary>
    /// The progress bar is placed at this object's position but not parented to it. The count label
    /// is parented and sits 0.02 lower. The label is shown only in daily battles, where stock is
    /// counted.
    /// </summary>
    void CreatePBar()
    {
        if (pbar_prefab == null)
        {
            pbar_prefab = App.ResourceMgr.LoadRes("UI/Progress") as GameObject;
        }
        if (count_prefab == null)
        {
            count_prefab = App.ResourceMgr.LoadRes("UI/IngredientCount") as GameObject;
        }
        if (pbar_wrapper == null)
        {
            GameObject obj = GameObject.Instantiate(pbar_prefab) as GameObject;
            pbar_wrapper = obj.GetComponent<ProgressWrapper>();
            obj.transform.position = gameObject.transform.position;
            obj.name = "pbar " + gameObject.name;
            pbar_wrapper.gameObject.SetActive(false);
        }
        if (count_wrapper == null)
        {
            GameObject obj = GameObject.Instantiate(count_prefab) as GameObject;
            count_wrapper = obj.GetComponent<ProgressWrapper>();
            obj.transform.position = gameObject.transform.position + new Vector3(0, -0.02f, 0);
            obj.transform.parent = this.transform;
            obj.name = "count_ " + gameObject.name;
            // RefreshCount writes into count_wrapper, so it has to follow the assignment above.
            RefreshCount(owner.Count);
            if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily
                 || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
            {
                count_wrapper.gameObject.SetActive(true);
            }
            else
            {
                count_wrapper.gameObject.SetActive(false);
            }

        }
    }


    /// <summary>
    /// Restarts the delivery timer from zero each time the bar is shown.
    /// </summary>
    public void ShowPBar()
    {

        if (owner.Config.kind == 1 || owner.Config.kind == 2 || owner.Config.kind == 3)
        {
            pbarTime = 0;
            pbar_wrapper.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Hiding the bar also tells the owner the delivery is done; Update calls this once when the
    /// timer runs out.
    /// </summary>
    public void HidePBar()
    {
        if (owner.Config.kind == 1 || owner.Config.kind == 2 || owner.Config.kind == 3)
        {
            pbar_wrapper.gameObject.SetActive(false);
            owner.OnDeliveryComplete();
        }

    }

    /// <summary>
    /// The ratio is elapsed time over duration. With a 10 second duration, 4 seconds give 0.4. At 1
    /// or more the bar is hidden, so the completion fires once per delivery.
    /// </summary>
    void Update()
    {
        if (owner.Config.kind == 1 || owner.Config.kind == 2 || owner.Config.kind == 3)
        {
            if (pbar_wrapper.gameObject.activeSelf)
            {
                pbarTime += UnityEngine.Time.deltaTime;
                float ratio = pbarTime / pbarDuration;
                if (ratio >= 1.0f)
                {
                    HidePBar();
                }
                else
                {
                    pbar_wrapper.SetRatio(ratio);
                }
            }
        }
    }

    /// <summary>
    /// The label is the config name, "X" and the count; "Tea" with 3 becomes "TeaX3".
    /// </summary>
    public void RefreshCount(int count)
    {
        if (owner.Config.kind == 1 || owner.Config.kind == 2 || owner.Config.kind == 3)
        {
            count_wrapper.SetText(owner.Config.Name + "X" + count);
        }

    }
}
