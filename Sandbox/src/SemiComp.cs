/*
 * Clickable semi-product shown on an equipment; Owner is the EquipmentComp whose own Owner is the
 * equipment. On Start it raises its sprite's sorting order for some slots, and a click that passes
 * UI, guide, battle and pause checks tries to hand its product to other equipment, clearing the
 * owner's product when one accepts it.
 */
using UnityEngine;

public class SemiComp : DraggableObj {

	EquipmentComp owner;
	
	public EquipmentComp Owner {
		get {
			return owner;
		}
		set {
			owner = value;
		}
	}

	int semiIngredientId;
	
	public int SemiIngredientId {
		get {
			return this.semiIngredientId;
		}
		set {
			semiIngredientId = value;
		}
	}

	void Awake()
	{
		DoAwake();
	}

	void Start()
	{
		DoStart();
		// For equipment config 22005 the sorting order rises by level and slot: levels 1 and 2
		// from slot 3, level 3 from slot 4, and level 4 and above by one for slots 4 to 6 and by
		// two from slot 7; e.g. level 4, slot 8 gives +2, slot 2 gives nothing.
		if (owner.Owner.Config.id==22005)
		{
			if (owner.Owner.Level==1 || owner.Owner.Level == 2)
			{
				if (owner.Owner.SlotID >= 3)
				{
					sprite.bodyLayer.sortingOrder ++;
				}
			}
			else if (owner.Owner.Level == 3)
			{
				if (owner.Owner.SlotID >=4)
				{
					sprite.bodyLayer.sortingOrder ++;
				}
			}
			else if (owner.Owner.Level>=4)
			{
				if (owner.Owner.SlotID>=4 && owner.Owner.SlotID<=6)
				{
					sprite.bodyLayer.sortingOrder ++;
				}
				else if (owner.Owner.SlotID>=7)
				{
					sprite.bodyLayer.sortingOrder +=2;
				}
			}
		}
		if (owner.Owner.Config.id==22005)
		{
			App.SndMgr.Play("snd_new_cup",false,1.0f,false);
		}
	}

	public void ClickAtSelf()
	{
		OnMouseUpAsButton();
	}

	void OnMouseUpAsButton(){
		
		// Clicks over any UI object other than the root are ignored.
		if(UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null)
			return;
		
		if(App.Game.NewbieGuideMgr.IsDongGuideOfExclusiveClick)
			return;
		
		if(!BattleMgr.Instance.IsFighting())
			return;
		
		BattleState battleState = App.Game.GameStateMgr.ActiveState as BattleState;
		
		// A running guide lets clicks through even while the battle is paused.
		if(!App.Game.NewbieGuideMgr.IsDoingGuide){
			if(battleState.IsPause())
				return ;
		}
		
		// During guide 52050 only the semi-product of the guide's target equipment responds.
		if(App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52050){
			if(owner.Owner.Config.id != App.Game.NewbieGuideMgr.ActiveNewbieGuide.dishTutorialTargetObjectId)
				return ;
			
			if(NewbieGuideMgr.CheckNewbieGuide(owner.name,0))
				Logger.LogNewbieGuide("ng step done!");			
		}
		
		Logger.LogBattle("click on "+this.name);
		
		DoClick();
	}

	void DoClick(){
		
		// In shop type 40004 a transfer-capable owner passes its product to the first other
		// equipment that accepts products and takes it; otherwise the semi ingredient ID is
		// offered to each level equipment in list order until one takes it.
		if(BattleMgr.Instance.CurrentShop.type == 40004){
			bool bPutSuccess = false;
			if(owner.Owner.Config.bTransferProduct){
				foreach(Equipment equip in BattleMgr.Instance.CurLevelInfo.Equipments){						
					if(equip != owner.Owner && equip.Config.bAcceptProduct){
						bPutSuccess = owner.Owner.TryTransferProduct2Other(equip);
						if(bPutSuccess){
							Logger.LogYellow("成功添加至"+ equip.Name);
							break;
						}
					}
				}
			}else{
				foreach(Equipment equip in BattleMgr.Instance.CurLevelInfo.Equipments){	
					bPutSuccess = equip.PutSemiIngedientIntoSelf(SemiIngredientId);
					if(bPutSuccess){
						Logger.LogYellow("成功添加至"+ equip.Name);
						break;
					}
				}
			}
			if(bPutSuccess){			
				Owner.Owner.ClearProduct(false);
				// baby rilla fail and is guide, 16.
				if(App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52026){
					App.Game.NewbieGuideMgr.NextStep();
				}
			}
			return ;
		}

		// In other shops the ingredient is offered only when its ID is positive.
		if(this.SemiIngredientId > 0){
			bool bPutSuccess = false;
			foreach(Equipment equip in BattleMgr.Instance.CurLevelInfo.Equipments){	
				bPutSuccess = equip.PutSemiIngedientIntoSelf(SemiIngredientId);
				if(bPutSuccess){
					Logger.LogYellow("成功添加至"+ equip.Name);
					break;
				}
			}
			if(bPutSuccess){			
				Owner.Owner.ClearProduct(false);
			}
		}	
	}
	
	public void InitSprite(string resName){
		if(this.trans_body != null){
			this.sprite = this.trans_body.GetComponent<dishImage>();
			if(this.sprite != null){
				string shopTypeString = BattleMgr.Instance.CurrentShop.type + "";
				// E.g. shop type 40004 and resName "a" give "Sprites/40004/Semi/a".
				string spriteName = "Sprites/" + shopTypeString + "/Semi/"+ resName;
				sprite.Init(spriteName);

				// tween scale
				iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(1.2f,1.2f,1.2f),"easetype",iTween.EaseType.easeInOutCubic,"time",0.2f,"oncomplete","OnTweenComplete"));
			}		
		}
	}

	/// <summary>
	/// Second half of the pop: InitSprite scales to 1.2 over 0.2 s and calls this on completion to
	/// scale back to 1.
	/// </summary>
	void OnTweenComplete(){
		iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(1f,1f,1f),"easetype",iTween.EaseType.easeInOutCubic,"time",0.2f));
	}
}
