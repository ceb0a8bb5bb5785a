using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks one dish being cooked, narrowing possibleDishes as each step matches, and failing it on
/// step or total time limits.
/// </summary>
public class Production
{
	public List<DishConfig> possibleDishes = new System.Collections.Generic.List<DishConfig>();
	private List<Dish.StepStatus> stepsCompleted = new System.Collections.Generic.List<Dish.StepStatus>();

	public int curStepIdx;
	private Dish.StepStatus curStepStatus;
	private float timeInCurrentStep;
	private bool bCooking;
	private bool bFailed;
	private float totalTimeOfProduction;
	private int ripeLevel;
	private Equipment curEquipment;

	//-------------------------------------------------------------------------------------------------------------

	public void Initialize(System.Collections.Generic.List<DishConfig> pds,DishConfig.ProductionStep step,Equipment equipment){
		possibleDishes = pds;
		// curStepIdx starts at 1 and indexes dc.steps directly in Update, so each recipe needs a
		// steps entry at every index reached.
		this.curStepIdx = 1; 
		bCooking = true;		
		this.CurEquipment = equipment;
		// The first step starts with no completed steps, so stepsCompleted stays empty until the
		// first EndCurStep.
		StartNewStep(step);
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// Ends the current step and records it as completed.
	/// </summary>
	private void EndCurStep(){
		// Must run before StartNewStep, which replaces curStepStatus and zeroes timeInCurrentStep.
		Logger.Log("Step of order " + curStepStatus.stepConfg.order + " took " + timeInCurrentStep +" seconds");
		curStepStatus.timeTaken = timeInCurrentStep;
		
		stepsCompleted.Add (curStepStatus);
		curStepIdx ++;

	}
	/// <summary>
	/// Starts a new step. Dome reset at the beginning of a step.
	/// </summary>
	private void StartNewStep(DishConfig.ProductionStep step){
		curStepStatus = new Dish.StepStatus();

		// We use whatever equip in use.
		curStepStatus.equipmentInUse = this.CurEquipment;
		
		curStepStatus.stepConfg = step;

		timeInCurrentStep = 0f;
	}
	/// <summary>
	/// Refreshs the possible dishes.
	/// </summary>
	/// <returns><c>true</c>, if possible dishes was refreshed, <c>false</c> otherwise.</returns>
	public bool RefreshPossibleDishes(DishConfig.ProductionStep step){
		// A new operation is taken only once the current step is ready; otherwise the candidate
		// list is left as it is.
		if(!curStepStatus.bReadyGoNextStep){
			return false;
		}
		// 若前后两次操作的食材都一样，则忽略
		if(step.ingredientID >0 && step.ingredientID == curStepStatus.stepConfg.ingredientID)
			return false;
		
		List<DishConfig> dcs = GetDishesConfByStep(step);
		// 若列表为空，则返回，维持原状
		if(dcs.Count <= 0)
			return false;
		// 否则进入下一个production step
		else{
			possibleDishes = dcs;
			
			EndCurStep();
			StartNewStep(step);

			// for test
			if(possibleDishes.Count == 1){
				Logger.LogYellow("the dish in production is "+possibleDishes[0].name);
			}
			return true;
		}

	}
	/// <summary>
	/// Gets the possible dishes. 从一个能得到的菜肴列表中筛选之
	/// </summary>
	/// <returns>The possible dishes.</returns>
	public List<DishConfig> GetPossibleDishes(DishConfig.ProductionStep step){
		List<DishConfig> dcs = new List<DishConfig>();
		// 未完成当前production step.
		if(!curStepStatus.bReadyGoNextStep){
			return dcs;
		}
		// 若前后两次操作的食材都一样，则忽略
		if(step.ingredientID >0 && step.ingredientID == curStepStatus.stepConfg.ingredientID)
			return dcs;
		
		dcs = GetDishesConfByStep(step);
		return dcs;

	}

	/// <summary>
	/// Advances automatically only once a single recipe remains; with several candidates the next
	/// step stays unknown.
	/// </summary>
	private void ContinueNextStep(){
		//只有剩下的一个选项，才需要点击之
		if(possibleDishes.Count != 1)
			return ;
		// The next step is found by its order field, not by list index.
		int nextNo = curStepIdx +1;
		DishConfig dc = possibleDishes[0];
		DishConfig.ProductionStep ps = null;
		for (int i = 0; i < dc.steps.Count; i++) {
			if(dc.steps[i].order == nextNo){
				ps = dc.steps[i];
				break;
			}
		}
		if(ps != null){
			EndCurStep();
			StartNewStep(ps);
		}else{
			// 已经结束，通知production fml，由fml决定表现形式
			curStepStatus.equipmentInUse.FinishAutoProduction();						
		}
	}

	/// <summary>
	/// 查找含有此步骤的菜谱列表
	/// </summary>
	/// <returns>The dishes conf by step.</returns>
	/// <param name="step">Step.</param>
	private List<DishConfig> GetDishesConfByStep(DishConfig.ProductionStep step){
		List<DishConfig> dcs = new System.Collections.Generic.List<DishConfig>();
		foreach (DishConfig dc in possibleDishes) {
			for (int i = 0; i < dc.steps.Count; i++) {
				// 一组order列表里面有满足的
				// 通过order 或者 order有个可能相同，并且以下三个条件均是一样的，就添加到列表里面
				if(((dc.steps[i].bIgnoreOrder && dc.steps[i].possibleOrders.Contains(step.order))
				  || (!dc.steps[i].bIgnoreOrder && dc.steps[i].order == step.order)) &&
				   dc.steps[i].ingredientID  == step.ingredientID && 
				   dc.steps[i].equipmentID  == step.equipmentID && 	
				   dc.steps[i].gestureID  == step.gestureID 	
				   )
				{
						// A recipe is added once, at its first matching step, so the result holds
						// no duplicates.
						dcs.Add(dc);
						break;
				}
			}
		}
		return dcs;
	}
	
	public void Update(){
		if(bCooking){		
			// Time advances by a fixed 0.034 per call rather than by frame time, so the speed
			// follows the call rate.
			timeInCurrentStep += 0.034f;
	
			DishConfig dc = null;
			DishConfig.ProductionStep ps = null;
			List<DishConfig> failConfs = new System.Collections.Generic.List<DishConfig>();
			
			if(possibleDishes.Count > 0){

				if(possibleDishes.Count == 1){									
					dc = possibleDishes[0];
					ps = dc.steps[curStepIdx];
					// 若产品有时间限制
					if(ps.bTimeLimit){
						// move to next step
						if(timeInCurrentStep > curStepStatus.equipmentInUse.ProductionTime * ps.timeModifier){
							curStepStatus.bReadyGoNextStep = true;
						}

						if(curStepStatus.stepConfg.bAutoNextStep && curStepStatus.bReadyGoNextStep){
							ContinueNextStep();
						}
						// production step fail
						if(!curStepStatus.stepConfg.bAutoNextStep && timeInCurrentStep > curStepStatus.equipmentInUse.ProductionFailTime* ps.timeModifier ){
							Fail();
							return;

						}
					}else{
						curStepStatus.bReadyGoNextStep = true;
					}
					

					
					// totalTimeOfProduction is added only at the end of Update, so this test uses
					// the value from the last tick.
					if(dc.bTotalTimeLimit && totalTimeOfProduction > dc.maxTotalTime   ){
						Fail();
						return;
					}					
					
				}
				else{  // has more than one possible dishes
					// With several candidates, a step timeout only drops that recipe; a total-time
					// overrun fails the whole dish.
					for(int i=0; i < possibleDishes.Count;i++){						
						dc = possibleDishes[i];
						ps = dc.steps[curStepIdx];
						// 若产品有时间限制

						if(ps.bTimeLimit){
							// move to next step
							if(timeInCurrentStep > curStepStatus.equipmentInUse.ProductionTime * ps.timeModifier){
								curStepStatus.bReadyGoNextStep = true;
							}
							if(curStepStatus.stepConfg.bAutoNextStep && curStepStatus.bReadyGoNextStep){
								ContinueNextStep();
							}
							// production step fail
							if(!curStepStatus.stepConfg.bAutoNextStep && timeInCurrentStep > curStepStatus.equipmentInUse.ProductionFailTime * ps.timeModifier ){
								failConfs.Add(dc);
							}
						}else{
							curStepStatus.bReadyGoNextStep = true;
						}
						
						//check if production of this dish is fail
						if(dc.bTotalTimeLimit && totalTimeOfProduction > dc.maxTotalTime  ){
							Fail();
							return;
						}
					}
				}
			}
			if(failConfs.Count > 0){
				for (int j = 0; j < failConfs.Count; j++) {
					// Failing recipes are removed after the loop so the list is not changed while
					// it is being walked.
					possibleDishes.Remove(failConfs[j]);
				}
				if(possibleDishes.Count == 0){
					Fail();
					return;
				}
			}
			totalTimeOfProduction += 0.034f;
		}		
	}

	public void Fail(){
		// While item card 5 is held, failing is skipped and cooking goes on.
		if(BattleMgr.Instance.HasItemCard(5))
			return;
		bCooking =false;
		bFailed = true;
		// production fml system should do its job
		curStepStatus.equipmentInUse.ProductFailed();
	}

	public void StopCooking(){
		bCooking =false;		
		Logger.Log(Name + " stop cooking,  total time is "+totalTimeOfProduction);
	}

	public DishConfig Config{
		get{
			// Null until the candidates narrow to exactly one recipe.
			if(possibleDishes.Count==1){
				return possibleDishes[0];
			}
			return null;
		}
	}

	public List<Dish.StepStatus> StepsCompleted{
		get{
			return stepsCompleted;
		}
	}

	public Equipment CurEquipment {
		get {
			return this.curEquipment;
		}
		set {
			this.curEquipment = value;
		}
	}

	// 取possibleDishes[0]
	public string Name{
		get{
			if(possibleDishes.Count==1){
				return possibleDishes[0].Name;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Up to 1 while the step is within ProductionTime; above 1 it grows by the overrun over
	/// LevelConfig.productionStepTime. Example: ProductionTime 2, modifier 1, stepTime 4, time 4
	/// gives 1.5.
	/// </summary>
	public float TimeRatio{
		get{
			if(possibleDishes.Count==1){
				DishConfig.ProductionStep ps = possibleDishes[0].steps[curStepIdx];
				if(timeInCurrentStep <= curStepStatus.equipmentInUse.ProductionTime * ps.timeModifier)
					return timeInCurrentStep/curStepStatus.equipmentInUse.ProductionTime/ps.timeModifier;				
				else						
					return 1+(timeInCurrentStep - curStepStatus.equipmentInUse.ProductionTime * ps.timeModifier)/curStepStatus.equipmentInUse.LevelConfig.productionStepTime/ps.timeModifier;
			}
			for(int i=0; i < possibleDishes.Count;i++){
				DishConfig dc = possibleDishes[i];
				DishConfig.ProductionStep ps = dc.steps[curStepIdx];
				// With several candidates, the first recipe with a total limit or a step limit
				// decides the ratio; with neither it is 1.
				if(dc.bTotalTimeLimit){
					return totalTimeOfProduction / dc.maxTotalTime;
				}
				// 若产品有时间限制
				if(ps.bTimeLimit){

					if(timeInCurrentStep <= curStepStatus.equipmentInUse.ProductionTime * ps.timeModifier)
						return timeInCurrentStep/curStepStatus.equipmentInUse.ProductionTime/ps.timeModifier;
					else
						return 1+(timeInCurrentStep - curStepStatus.equipmentInUse.ProductionTime * ps.timeModifier)/curStepStatus.equipmentInUse.LevelConfig.productionStepTime/ps.timeModifier;
				}
				
			}	
			return 1;
		}
	}

	public bool IsFailed(){
		return bFailed;
	}

	public string GetFirstUsedIngredient()
	{
		// Uses the first completed step, or the current step if none has completed yet.
		return (((this.stepsCompleted.Count <= 0) ? this.curStepStatus.stepConfg.ingredientID : this.stepsCompleted[0].stepConfg.ingredientID) - 0x7530).ToString();
	}

	//------------------------------------------------------------

	/// <summary>
	/// Gets a decimal number to represent which ingredibent the production has used.
	/// 这是用来展示用的，实际生产中无用 For dish data statistics
	/// the decimal number has 32 digits, four for each step
	/// </summary>
	/// <returns>The used ingredients combination.</returns>

	public string GetUsedIngredientsCombination(){
		
		char[] combinedFourDigitsNumString = "00000000000000000000000000000000".ToCharArray();
		int i=0;
		// 初始化
		for(;i<32;i++){
			combinedFourDigitsNumString[i] = '0';
		}
		// 下一个处理的位置
		int nextPos = 0;

		i=0;
		char[] nextFourDigitsString;
		for(;i<stepsCompleted.Count;i++){
			Dish.StepStatus ss = stepsCompleted[i];
			if(ss.stepConfg.ingredientID >0 ){
				nextFourDigitsString = SysUtil.GetFourDigitsString( ss.stepConfg.ingredientID - 30000 ).ToCharArray();
				for(int j=0;j<4;j++){
					// More than eight recorded steps would write past the 32-character buffer and
					// throw.
					combinedFourDigitsNumString[j+nextPos] = nextFourDigitsString[j];
				}
				nextPos+=4;
			}else if(ss.stepConfg.equipmentID >0 ){
				nextFourDigitsString = SysUtil.GetFourDigitsString( ss.stepConfg.equipmentID - 20000 ).ToCharArray();
				for(int j=0;j<4;j++){
					combinedFourDigitsNumString[j+nextPos] = nextFourDigitsString[j];
				}
				nextPos+=4;
			}
		}
		// 将此步骤纳入			
		if(curStepStatus.stepConfg.ingredientID  >0 ){
			nextFourDigitsString = SysUtil.GetFourDigitsString( curStepStatus.stepConfg.ingredientID - 30000 ).ToCharArray();
			for(int j=0;j<4;j++){
				combinedFourDigitsNumString[j+nextPos] = nextFourDigitsString[j];
			}
		}else if(curStepStatus.stepConfg.equipmentID >0 ){
			nextFourDigitsString = SysUtil.GetFourDigitsString( curStepStatus.stepConfg.equipmentID - 20000 ).ToCharArray();
			for(int j=0;j<4;j++){
				combinedFourDigitsNumString[j+nextPos] = nextFourDigitsString[j];
			}
			nextPos +=4;
		}
		
		return new string(combinedFourDigitsNumString);
		
	}
	
	/// <summary>
	/// Gets the possible dish that can serve. 
	/// 点菜时会调用此函数
	///  JUST FOR CHECK
	/// if chef select ALL the ingredients the dish needs, then chef can serve
	/// </summary>
	/// <returns>The possible dish can serve.</returns>
	public DishConfig GetPossibleDishCanServe(){
		for(int i=0; i< possibleDishes.Count ; i++){
			DishConfig dc = possibleDishes[i];
			if(IsDishCanServe(dc)){
				return dc;
			}			
		}
		return null;
	}
	
	//check if dish dc can serve according to steps completed and current step
	private bool IsDishCanServe(DishConfig dc){
		bool isReadyToServe = true;
		List<DishConfig.ProductionStep> aggrCookSteps = new System.Collections.Generic.List<DishConfig.ProductionStep>(); 
		
		for (int j = 0; j < stepsCompleted.Count; j++) {
			aggrCookSteps.Add(stepsCompleted[j].stepConfg);
		}
		aggrCookSteps.Add(curStepStatus.stepConfg);
		
		for (int j = 0; j < dc.steps.Count; j++) {
			DishConfig.ProductionStep dishStep = dc.steps[j];
			// means <need> nothing
			if(dishStep.equipmentID ==0 && dishStep.ingredientID == 0 && dishStep.gestureID == 0)
				continue;
			// check each needed cooking step
			// for each cooking step, aggregated cooking steps should provide enough
			// if dish does not need this cooking step, then ignore it
			bool bPossibilityProvided = false;
			for (int k = 0; k < aggrCookSteps.Count; k++) {
				DishConfig.ProductionStep aggrStep = aggrCookSteps[k];
				if(dishStep.equipmentID == aggrStep.equipmentID &&
				   dishStep.ingredientID == aggrStep.ingredientID &&
				   dishStep.gestureID == aggrStep.gestureID){
					bPossibilityProvided = true;	
				}
			}
			if(!bPossibilityProvided){
				isReadyToServe = false;
				break;
			}			
		}
		return isReadyToServe;
	}
	

	// ------------------------------------------------------
	// inner machinary
	public void ReplaceCurStepEquipInUse(Equipment e){
		curStepStatus.equipmentInUse = e;
	}

	public bool IsReadyGoNextStep(){
		// Checks only the first candidate's step time limit.
		if(possibleDishes.Count >0 && possibleDishes[0].steps[curStepIdx].bTimeLimit && !curStepStatus.bReadyGoNextStep)
			return false;	
		return true;
	}

	public Dish.StepStatus CurStepStatus{
		get{
			return curStepStatus;
		}
	}

}
