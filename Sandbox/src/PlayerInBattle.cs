/*
 * Holds one player's battle-side state: lists of dishes in production, dishes on the desk and
 * equipment, each ticked by Update, plus references to its territory and battle manager. Win and
 * Lose end the battle through the manager by calling Finish and then posting a finish
 * manipulation, so MyBattleMgr must be set before either is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInBattle {
	private System.Collections.Generic.List<Dish> dishesInProduction = new System.Collections.Generic.List<Dish>();
	private System.Collections.Generic.List<Dish> dishesOnDesk = new System.Collections.Generic.List<Dish>();
	private System.Collections.Generic.List<Equipment> equipments = new System.Collections.Generic.List<Equipment>();

	private Sandbox.BattleField myTerritory;
	public Sandbox.BattleField MyTerritory {
		get {
			return myTerritory;
		}
		set {
			myTerritory = value;
		}
	}
	
	private BattleMgr myBattleMgr ;
	public BattleMgr MyBattleMgr {
		get {
			return myBattleMgr;
		}
		set {
			myBattleMgr = value;
		}
	}
	

	public string Name{
		get;
		set;
	}

	public void InitTerritory(int startRow, int startCol, int rows, int cols, int gravity) {
		myTerritory = new Sandbox.BattleField();
	}
	public void Clear(){
		dishesInProduction.Clear();
	}

	/// <summary>
	/// Ticks dishes in production first, then every equipment, then desk dishes; dishes whose
	/// IsServed is set are skipped but stay in their lists.
	/// </summary>
	public void Update(){
		for (int i = 0; i < dishesInProduction.Count; i++) {
			if(dishesInProduction[i].IsServed)
				continue;
			dishesInProduction[i].Update();				
		}
		for (int i = 0; i < equipments.Count; i++) {
			equipments[i].Update();
		}
		for (int i = 0; i < dishesOnDesk.Count; i++) {
			if(dishesOnDesk[i].IsServed)
				continue;
			dishesOnDesk[i].Update();				
		}
	}
	
	public void UpdatePerInterval(){
	}
	
	public void AddNewDishInProduction(Dish d){
		dishesInProduction.Add(d);
	}

	public void AddDishOnDesk(Dish d){
		dishesOnDesk.Add(d);
	}
	public void RemoveDishOnDesk(Dish d){
		dishesOnDesk.Remove(d);
	}
	public void AddEquipment(Equipment e){
		equipments.Add(e);
	}

	/// <summary>
	/// Reports a loss by passing 0 to Finish and to the finish manipulation; Win passes 1 to both,
	/// since its bPublicRecord is always true.
	/// </summary>
	public void Lose(bool bImploded = false){
		Logger.Log(Name+" lose!  t "+Time.realtimeSinceStartup);
		myBattleMgr.Finish(false,false,0,false);
		myBattleMgr.PostManipulation(new BattleFinishManipulation(0));
	}
	public void Win(){
		bool bPublicRecord = true;
		myBattleMgr.Finish(bPublicRecord,false,1,false);
		int binVal1 = bPublicRecord ? 1 : 0;
		myBattleMgr.PostManipulation(new BattleFinishManipulation(binVal1));
	}

	/// <summary>
	/// Queues Build as the waiting state before switching to Loading, whose parameter also names
	/// Build.
	/// </summary>
	void SwitchToBuildMode(){
		App.Game.GameStateMgr.PushWaitingState(GameStateID.Build,new BuildStateParam());
		App.Game.GameStateMgr.SwitchTo(GameStateID.Loading , new LoadingStateParam("main",GameStateID.Build,true));
	}
}
