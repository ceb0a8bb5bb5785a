/*
 * Runs one piece of kitchen equipment during a battle. It spawns its scene component, then drives
 * a Production step by step as ingredients are dropped in or a production is handed over from
 * other equipment. Manual equipment starts a production from its first ingredient, keeping only
 * dishes the player has learned for the current shop, and each later ingredient narrows those
 * candidates. Auto-producing equipment starts from its configured dish list and, when finished,
 * fills empty output slots with dishes or semi-product ingredients. Finishing, clearing or
 * transferring sets curProduction back to null, which is what lets the next ingredient start a new
 * production.
 */
using System.Collections.Generic;
using UnityEngine;

public class Equipment {
    public delegate void RunHandler();
    public delegate void RunHandlerWith(Equipment e);
    /// <summary>
    /// Raised by ProductFailed, with no arguments.
    /// </summary>
    public event RunHandler OnProductBurned;
    /// <summary>
    /// Raised from OnStartProduction each time a production starts here or is transferred in.
    /// </summary>
    public event RunHandlerWith OnEquipmentUsed;

	private EquipmentConfig config;
	private EquipmentComp comp;
	/// <summary>
	/// Null while idle; StartAutoProduct refuses to begin while this is set, and
	/// PutIngredientIntoSelf continues instead of starting.
	/// </summary>
	private Production curProduction;
	/// <summary>
	/// Dish built by CreateProductInNoTime, reused by later calls until ClearProductInNoTime drops
	/// it.
	/// </summary>
	private Dish dishReadyForServe;
	private int slotId;
	private int level;
	private ObjectLevelConfig levelConfig;
	/// <summary>
	/// Semi-products parked on this equipment when config.bOutputInSelf is set; while above zero,
	/// ingredient input and GetPossibleDishesWithIngredient are refused.
	/// </summary>
	private int outputInSelf = 0;
	/// <summary>
	/// Set after a production moves to other equipment; with Config.bTranferOnce it blocks another
	/// transfer until a start method or FinishCurrentProduction resets it.
	/// </summary>
	private bool bAlreadyTransferredOnce = false;

    /// <summary>
    /// levelConfig is looked up last, so LevelConfig and everything built on it (ProductionTime,
    /// OutputCount, InstanceCount) is only usable after this returns.
    /// </summary>
    public void Initialize(EquipmentConfig config, int level, int index){
		this.config = config;
		this.level = level;
		this.slotId = index;
        BattleMgr.Instance.LocalPlayer ().AddEquipment (this);
		CreateComp (slotId);
		curProduction = null;
        BattleState.Instance.MyStatics.AddEquipmentStatics(this);
        BattleState.Instance.MyStatics.AddEquipUseStatics(this);

        levelConfig = App.Game.GDHolder.GetObjectLevelConfig(this.config.id, this.level);
    }
	/// <summary>
	/// Prefab path comes from the current shop type and config id, e.g. shop type 3 and id 7 load
	/// "Prefab/Equipments/3/Equip_7". A missing prefab or slot is only logged, so comp can stay
	/// null or unparented.
	/// </summary>
	private void CreateComp(int slotID){
        int shopType = BattleMgr.Instance.CurrentShop.type;
		GameObject prefab = Resources.Load ("Prefab/Equipments/"+ shopType+"/Equip_"+ config.id) as GameObject;
        if (prefab != null)
        {
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            comp = go.GetComponent<EquipmentComp>();
            // The resulting name is what CheckNewbieGuide receives in TryFinishCurrentProduction
            // and what the yellow log lines print.
            comp.gameObject.name = Config.name + slotID;
            comp.Owner = this;
            BoxCollider bc = go.GetComponent<BoxCollider>();
            if (config.id == 22005)
            {
                bc.enabled = false;
            }
            Transform slot = LevelInfo.FindEquipmentSlot(config.id, level, slotID);
            if (slot != null)
            {
                // Parenting under the slot and resetting the local transform puts the equipment
                // exactly at the slot's position, rotation and unit scale.
                comp.transform.parent = slot;
                comp.transform.localPosition = Vector3.zero;
                comp.transform.localRotation = Quaternion.identity;
                comp.transform.localScale = new Vector3(1f, 1f, 1f);
                if (config.bContainer)
                {
                    comp.UpdateSpriteForContainer(level, slotID);
                }
            }
            else
            {
                Logger.LogError("cannot find slot " + slotID + " for " + config.name);
            }
        }
        else
        {
            Logger.LogError("cannot find prefab for equipment " + config.name);
        }
    }
	/// <summary>
	/// Returns false while a production exists. With no autoProductIngredients, only ingredientID 0
	/// starts dishIDs[0]. Otherwise ingredientID must be in autoProductIngredients, and its index
	/// picks the dish at the same index in dishIDs. Either way the production starts at steps[1] of
	/// that dish.
	/// </summary>
	public bool StartAutoProduct(int ingredientID = 0){
		if (curProduction != null) {
			return false;
		}
		// Reset before any check succeeds, so it happens even when this call ends up returning
		// false.
		bAlreadyTransferredOnce = false;
		Logger.LogYellow (comp.gameObject.name + " bAlreadyTransferredOnce FALSE");
		if (Config != null && Config.bAutoProductDish) {
			if(Config.autoProductIngredients.Count == 0){
				if (ingredientID == 0) {
					DishConfig dc = App.Game.GDHolder.GetDishConfig (Config.dishIDs [0]);
					if (dc != null) {
						DishConfig.ProductionStep step = dc.steps [1];
						List<DishConfig> dcs = new List<DishConfig> ();
						dcs.Add (dc);
						curProduction = new Production ();
						curProduction.Initialize (dcs, step, this);
						OnStartProduction ();
						return true;
					}
				}
			}else if(ingredientID > 0 && config.autoProductIngredients.Contains(ingredientID)){
				// Finds the ingredient's position. For example, autoProductIngredients [5, 9] and
				// ingredientID 9 give idx 1, so dishIDs[1] is produced.
				int idx = 0;
				for(idx = 0; idx < config.autoProductIngredients.Count; idx++){
					if(config.autoProductIngredients[idx] == ingredientID){
						break;
					}
				}
				DishConfig dc = App.Game.GDHolder.GetDishConfig (Config.dishIDs [idx]);
				if (dc != null) {
					bool bCreateable = false;
					// The dish may start only if some dish in the current battle instance contains
					// its semi-product ingredient; otherwise a toast naming the dish is shown.
					foreach(PBViewDish dish in BattleMgr.Instance.CurInstance.Dishes){
						if(App.Game.GDHolder.IsDishContainsIngredient(dish.type, dc.ingredientForSemiProduct)){
							bCreateable = true;
							break;
						}
					}
					if(!bCreateable){
						UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_equipNot4Dish"), dc.Name));
						return false;
					}

					DishConfig.ProductionStep step = dc.steps [1];
					List<DishConfig> dcs = new List<DishConfig> ();
					dcs.Add (dc);
					curProduction = new Production ();
					curProduction.Initialize (dcs, step, this);
					OnStartProduction ();
					return true;
				}
			}
		}
		return false;
	}
	protected bool StartProductionByIngredient(IngredientComp ingr){//for auto product equipment, manual call this is forbidden
        if (config.bAutoProductDish)
        {
            return StartAutoProduct(ingr.Owner.Config.id);
        }
		bAlreadyTransferredOnce = false;
		Logger.LogYellow (comp.gameObject.name + " bAlreadyTransferredOnce FALSE");
        // Builds the first step (order 1) from the ingredient and this equipment, and takes every
        // dish starting that way that the player has learned for this shop; with none left,
        // nothing starts.
        DishConfig.ProductionStep step = new DishConfig.ProductionStep();
        step.order = 1;
        step.ingredientID = ingr.Owner.Config.id;
        step.equipmentID = config.id;
        List<DishConfig> dcs_ThisEquip = App.Game.GDHolder.GetDishesConfByStep(step);
        List<int> playerLearnedDishes = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).GetDishPlayerLearnedForShop(BattleMgr.Instance.CurrentShop.type);
        List<DishConfig> dcs_ = new List<DishConfig>();
        foreach (DishConfig dc in dcs_ThisEquip){
            if (playerLearnedDishes.Contains(dc.id)){
                dcs_.Add(dc);
            }
        }

		if (dcs_.Count > 0) {
            curProduction = new Production();
            curProduction.Initialize(dcs_, step, this);
			string usedIngredients = curProduction.GetUsedIngredientsCombination ();
			// Sprite shows the ingredient combination used so far, before the production's first
			// Update.
			comp.SetSemiProductionSprite (usedIngredients, false, 0);
            CurProduction.Update();

            OnStartProduction ();
            Logger.LogBattle("start new production with " + ingr.Owner.Name + " in " + this.Name);
			return true;
        }
        return false;
    }
	/// <summary>
	/// Offers the ingredient as the step after curStepIdx; RefreshPossibleDishes decides whether
	/// any candidate dish accepts it and the result is returned as is.
	/// </summary>
	protected bool ContinueProductionByIngredient(int ingredientId){
        DishConfig.ProductionStep step = new DishConfig.ProductionStep();
		step.ingredientID = ingredientId;
        step.order = curProduction.curStepIdx + 1;
        if (curProduction.RefreshPossibleDishes(step)){
			string usedIngredients = curProduction.GetUsedIngredientsCombination();
            comp.SetSemiProductionSprite(usedIngredients, false, ingredientId);
            // Auto-finishes when one candidate is left, it needs no drag into a container, and
            // this was its last step. For example, a dish whose steps list has 3 entries finishes
            // when step.order is 2.
            if(curProduction.possibleDishes.Count == 1){
                DishConfig dc = curProduction.possibleDishes[0];
                if ( !dc.bDragIntoContainerToComplete && dc.steps.Count == step.order + 1){
                    SceneSlot emptyOutput = BattleMgr.Instance.CurLevelInfo.FindEmptyOutputSlotByEquip (this);
                    // With no empty output slot, FinishCurrentProduction only shows a toast and
                    // the production keeps going.
                    FinishCurrentProduction(emptyOutput);
                }
            }

            // curProduction is null here if the dish was just finished above.
            if (curProduction != null){
                curProduction.Update();
            }
			return true;
		}
		return false;
	}
    public List<DishConfig> GetPossibleDishesWithIngredient(IngredientComp ingr)
    {
        List<DishConfig> possibleResult = new List<DishConfig>();
        // Returns an empty list while output is parked in this equipment, the ingredient has no
        // owner, or nothing is in production; otherwise it asks the production which dishes fit
        // ingr as the next step.
        if ((config.bOutputInSelf && CountOfOutputInSelf > 0) ||
            ingr == null || ingr.Owner == null || 
            curProduction == null)
        {
            return possibleResult;
        }

        DishConfig.ProductionStep step = new DishConfig.ProductionStep();
        step.ingredientID = ingr.Owner.Config.id;
        step.order = curProduction.curStepIdx + 1;
        possibleResult = curProduction.GetPossibleDishes(step);
        return possibleResult;
    }
	/// <summary>
	/// On success, asks the battle UI to hide a guide hint for this equipment. For two specific
	/// equipment and ingredient id pairs it also checks the newbie guide against the ingredient's
	/// object name.
	/// </summary>
	protected bool ContinueProductionByIngredient(IngredientComp ingr){
        bool bResult = ContinueProductionByIngredient(ingr.Owner.Config.id);
        if (bResult){
            Logger.LogBattle("continue production with " + ingr.Owner.Name);
            bool bStp2PrepareDone = this.config.id == 21003 && ingr.Owner.Config.id == 31004;
            bool bStp4PrepareDone = this.config.id == 21003 && ingr.Owner.Config.id == 31003;
            BattleUIFrame.Instance.Check2HideGuideHint(this.Comp.transform);
            if (bStp2PrepareDone || bStp4PrepareDone){
                if (NewbieGuideMgr.CheckNewbieGuide(ingr.gameObject.name)){
                    Logger.LogNewbieGuide("ng step continue dish done!");
                }
            }
		}
		return bResult;
	}
	/// <summary>
	/// Accepts only objects carrying an IngredientComp with an owner; the first one starts a
	/// production and later ones continue it.
	/// </summary>
	public bool PutIngredientIntoSelf(DraggableObj obj){
        if (config.bOutputInSelf && CountOfOutputInSelf > 0) {
			return false;
		}
		IngredientComp ingr = obj.GetComponent<IngredientComp> ();
		if (ingr != null && ingr.Owner != null) {
			if (curProduction == null) {
				bool bStart = StartProductionByIngredient (ingr);
				return bStart;
			} else {
				bool bContinue = ContinueProductionByIngredient (ingr);
				return bContinue;
			}
		}
		return false;
	}
    /// <summary>
    /// Semi-product ingredients never start a production and can only continue one that has
    /// completed at least one step.
    /// </summary>
    public bool PutSemiIngedientIntoSelf(int ingredientId){
        if (config.bOutputInSelf && CountOfOutputInSelf > 0){
            return false;
        }
        if (curProduction != null){
            bool bConsumable = true;
            if(this.curProduction.StepsCompleted.Count == 0){
                bConsumable = false;
            }
            if (bConsumable){
                return ContinueProductionByIngredient(ingredientId);
            }else{
                return false;
            }
		}
		return false;
	}
	/// <summary>
	/// Hands this production to other when other is idle, the transfer-once rule allows it, the
	/// production is ready for its next step, and other's equipment id fits that step. The same
	/// Production object then belongs to other with its current step's equipment replaced, and this
	/// equipment becomes idle.
	/// </summary>
	public bool TryTransferProduct2Other(Equipment other){
		bool bResult = false;
		if (other.curProduction != null) {
			return false;
		}
		if (Config.bTranferOnce && bAlreadyTransferredOnce) {
			return false;
		}
		// This equipment's production is used without a null check, so callers must only call this
		// while one exists.
		bool bInventionOk = curProduction.IsReadyGoNextStep ();
		if (!bInventionOk) {
			return false;
		}

        DishConfig.ProductionStep step = new DishConfig.ProductionStep();
		step.equipmentID = other.Config.id;
        step.order = curProduction.curStepIdx + 1;
        if (curProduction.RefreshPossibleDishes(step)){
			string usedIngredients = curProduction.GetUsedIngredientsCombination ();
			other.comp.SetSemiProductionSprite (usedIngredients, false, 0);
			other.curProduction = curProduction;
			this.curProduction = null;
			bAlreadyTransferredOnce = true;
			Logger.LogYellow (comp.gameObject.name + " bAlreadyTransferredOnce TRUE");
			other.curProduction.ReplaceCurStepEquipInUse (other);
			other.OnStartProduction ();
            other.CurProduction.Update();
			bResult = true;
        }
        return bResult;
	}
    public void FinishAutoProduction(){
        FinishCurrentAutoProduction ();
    }
    /// <summary>
    /// Needs a current production. Finishes into slot only when the production already has a
    /// servable dish; otherwise returns false and leaves the production untouched.
    /// </summary>
    public bool TryFinishCurrentProduction(SceneSlot slot){
		DishConfig dc = curProduction.GetPossibleDishCanServe ();
		if (dc == null) {
			return false;
		}
        FinishCurrentProduction(slot, dc);
        
        if(dc.id == 51005){
            if(NewbieGuideMgr.CheckNewbieGuide(this.comp.gameObject.name)){
                Logger.LogNewbieGuide("ng step complete dish done!");
            }
        }
        // Runs only after a successful finish.
        BattleUIFrame.Instance.Check2HideGuideHint(this.Comp.transform);
		return true;
	}
	/// <summary>
	/// Returns 0 while no dish can be served yet; a current production is required.
	/// </summary>
	public int GetCurrentProductionPossibleDishType(){
		int id = 0;
		DishConfig dc = curProduction.GetPossibleDishCanServe ();
		if (dc != null) {
			id = dc.id;
		}
		return id;
	}
    /// <summary>
    /// With no dc the production's own Config is used. A null slot leaves the production running
    /// and only shows the no-container toast, so the player can try again later.
    /// </summary>
    protected void FinishCurrentProduction(SceneSlot slot, DishConfig dc = null){
		if (slot != null) {
            if(dc == null){
                dc = curProduction.Config;
            }
            if(dc == null){
				Logger.LogError("FinishCurrentProduction failed, DishConfig is NULL!");
				return;
            }
            curProduction.StopCooking();
            Dish dish = new Dish();
            dish.FinishByProduction(curProduction, slot, dc);
            BattleMgr.Instance.CurLevelInfo.AddDish(dish);
            curProduction = null;
            bAlreadyTransferredOnce = false;
			Logger.LogYellow (comp.gameObject.name + " bAlreadyTransferredOnce FALSE");
            OnFinishCurrentProduction ();
			Logger.LogBattle("finish cook " + dc.Name);
        } else {
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("battle_noContainer"));
			Logger.LogBattle("no slot available for now, try later");
		}
	}
	/// <summary>
	/// Makes up to OutputCount outputs, searching for a fresh empty output slot each time.
	/// Semi-products become SemiProductIngredient objects that mark their slot taken; dishes become
	/// Dish objects. If slots run out, the remaining outputs are only logged, but the production
	/// still ends.
	/// </summary>
	protected void FinishCurrentAutoProduction(){
		curProduction.StopCooking ();
        bool bIsSemiProduct = CurProduction.Config.bSemiProduct;
        for (int i = 0; i < OutputCount; i++){
	        SceneSlot emptyOutput = BattleMgr.Instance.CurLevelInfo.FindEmptyOutputSlotByEquip (this);
	        if (emptyOutput != null) {
				if (bIsSemiProduct) {
					SemiProductIngredient just = new SemiProductIngredient ();
					just.equipment = this;
					IngredientConfig ingrConfig = App.Game.GDHolder.GetIngredientConfig (CurProduction.Config.ingredientForSemiProduct);
		            just.Initialize(ingrConfig, emptyOutput.slotID);
					just.slot = emptyOutput;
					just.slot.bTaken = true;
				    // Counting output kept in this equipment blocks new ingredients here until
				    // CountOfOutputInSelf is lowered again.
				    if (config.bOutputInSelf){
				        CountOfOutputInSelf++;
					}
					BattleMgr.Instance.CurLevelInfo.AddSemiIngedient (just);
                    if(just.Config.id == 33001){
                        if (App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52006 && App.Game.NewbieGuideMgr.ActiveIndex == 4
                            || App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52011 && App.Game.NewbieGuideMgr.ActiveIndex == 4)
                        {
                            App.Game.NewbieGuideMgr.NextStep();
                            Logger.LogNewbieGuide("红茶茶底做好了");
                        }
                    }
					if (App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52050){
						App.Game.NewbieGuideMgr.NextStep();
					}
				} else {
		            Dish dish = new Dish ();
		            dish.FinishByProduction (curProduction, emptyOutput, curProduction.Config);
		            BattleMgr.Instance.CurLevelInfo.AddDish (dish);
				}
            } else {
				Logger.Log("没有空闲的OutPutSlot");
            }
        }
		if (Config.bMainQueue) {
			App.SndMgr.Play ("snd_mainQueue_ready");
		}
		Logger.LogBattle("finish cook " + curProduction.Config.name);
        // Unlike FinishCurrentProduction, this path leaves bAlreadyTransferredOnce as it is.
        curProduction = null;
        OnFinishCurrentProduction();
    }
	protected void OnFinishCurrentProduction(){
        comp.OnFinishCurrentProduction ();
	}
	/// <summary>
	/// The component is notified first, then OnEquipmentUsed subscribers.
	/// </summary>
	protected void OnStartProduction(){
        comp.OnStartProduction ();
        if(OnEquipmentUsed != null){
            OnEquipmentUsed(this);
        }
    }
    public void CreateProductInNoTime(){
        // During an exclusive-drag guide, this only proceeds when this equipment is the guide's
        // drag start or destination.
        if(App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveDrag){
            if(App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragDestObject != comp.gameObject && App.Game.NewbieGuideMgr.ActiveNewbieGuide.DragStartObject != comp.gameObject){
                return;
            }
        }
        DishConfig dc = App.Game.GDHolder.GetDishConfig(Config.dishIDs[0]);
        if(dc != null){
            // One ready dish of dishIDs[0] is built at the component's position and reused until
            // ClearProductInNoTime; its component becomes the object being dragged.
            if(dishReadyForServe == null){
                dishReadyForServe = new Dish();
                dishReadyForServe.CompleteInNoTime(dc, comp.transform.position);
                dishReadyForServe.finalEquipment = this;
            }
            ((BattleOperationMgr)App.Game.LogicSceneMgr.OperationMgr).ObjDragging = dishReadyForServe.Comp;
        }
    }
    public void ClearProductInNoTime(){
        dishReadyForServe = null;
    }
    /// <summary>
    /// Needs a current production, which stays in place until ClearProduct. Shows the failed sprite
    /// for the first ingredient used, raises OnProductBurned and plays the failure effect.
    /// </summary>
    public void ProductFailed(){
        comp.HidePBar();
        string firstUsedIngredient = curProduction.GetFirstUsedIngredient();
        comp.SetSemiProductionSprite(firstUsedIngredient, true, 0);
        if (OnProductBurned != null){
            OnProductBurned();
        }
        comp.ShowFailedVfx(true);
        if (BattleState.currentShop.type == 40004){
            if (!App.Game.NewbieGuideMgr.IsGuideDone(52027)){
                App.Game.NewbieGuideMgr.ActiveGuides(52027);
            }
        }
    }
    /// <summary>
    /// Counts a discarded dish in statistics unless bStatics is false, then drops the production
    /// and resets the semi-production sprite.
    /// </summary>
    public void ClearProduct(bool bStatics = true){
        if(bStatics)
		{
            BattleState.Instance.MyStatics.OnDishDiscarded();
        }
        curProduction = null;
        comp.SetSemiProductionSprite("", false, 0);
    }
    /// <summary>
    /// Forwards to Production.Update only while a production exists.
    /// </summary>
    public void Update(){
        if(curProduction != null){
            curProduction.Update();
        }
    }
    public EquipmentConfig Config{
        get{ return config; }
    }
    public ObjectLevelConfig LevelConfig{
        get{ return levelConfig; }
    }
    /// <summary>
    /// Step time from the level config, halved in battle when item card 4 targets this equipment's
    /// id; e.g. 4s becomes 2s.
    /// </summary>
    public float ProductionTime{
        get{
            float interval = LevelConfig.productionStepTime;
            if(App.Game.GameStateMgr.IsBattleState() && BattleMgr.Instance.HasItemCard(4)){
                if(BattleMgr.Instance.GetItemCardTarget(4) == config.id){
                    interval = interval * 0.5f;
                }
            }
            return interval;
        }
    }
    /// <summary>
    /// The step time, possibly halved, plus one full unhalved step time: a 4s step gives 8s
    /// normally and 6s under the card.
    /// </summary>
    public float ProductionFailTime{
        get{
            float interval = LevelConfig.productionStepTime;
            float extraInterval = LevelConfig.productionStepTime;
            if(App.Game.GameStateMgr.IsBattleState() && BattleMgr.Instance.HasItemCard(4)){
                if(BattleMgr.Instance.GetItemCardTarget(4) == config.id){
                    interval = interval * 0.5f;
                }
            }
            return interval + extraInterval;
        }
    }
    public EquipmentComp Comp{
        get{ return comp; }
    }
    public string Name{
        get{ return config.Name; }
    }
    public int Level{
        get{ return level; }
    }
	public int SlotID{
		get{ return slotId; }
	}
	/// <summary>
	/// Both counts read levelConfig, so they need Initialize to have run.
	/// </summary>
	public int InstanceCount{
		get{ return this.LevelConfig.objectCount; }
	}
    public int OutputCount{
        get{ return this.LevelConfig.outputCount; }
    }
	public Production CurProduction{
		get{ return curProduction; }
	}
    public int CountOfOutputInSelf{
        get{ return outputInSelf;}
        set{ outputInSelf = value; }
    }
}
