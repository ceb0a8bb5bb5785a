using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Sandbox;
using System;
using Debug = UnityEngine.Debug;
using UnityStandardAssets.ImageEffects;
#if UNITY_5
using UnityEngine.SceneManagement;
#endif

public class BattleResultFrameWrapper : GUIFrameWrapper
{
	public UILabel lb_caption;

	// step4 group
    
    public UIWidget step4Group;
    public UILabel conditionCaptionLabel;
	public UIScrollView conditionScrollView;
	public UIGrid conditionGrid;
	public GameObject conditionPrefab;
	public GameObject vfx_Congrats;
    public List<LevelConditionItem> conditionItems = new List<LevelConditionItem>();

    // step3 group

    public UIWidget step3Group;

    public UILabel lb_moneyEarned;
    public UILabel lb_pointInChallenge;
	public GameObject ingredientsDetailGroup;
	public UIGrid ingredientsUsed;
	public GameObject ingredientUsedPrefab;
	public UILabel ingredientCostLabel;
	private bool bIncomeChanged = false;
	private int lastIncome = 0;
	private int destIncome = 0; //当日结算的收入
	private int numberDeltaPerSec = 0;// 收入每秒变化速度
	private float timeSincePlayNumberAnim = 0.0f;
	private float numberAnimationDelay =1f;//收入计数开始前的延迟
	private float intervalTime =2f;
	public GameObject newRecordGroup;

	// step1 group

	public UIWidget step1Group;

	public UILabel lb_reputationEarned;
	public UILabel lb_totalCustomer;
	public UILabel lb_customerInfo;
	public UILabel lb_angryCustomers;
	public UILabel lb_shopName;
	public UILabel lb_shopLevel;
	public UILabel lb_combo;
	public UILabel lb_ingredientPay;

	public GameObject dishesNotOnMenuPrefab;
	public UIGrid dishesNotOnMenuGrid;

	// step2 group

	public GameObject returnBtnGO;
	public UILabel returnBtnLabel;
	public roleImageNGUINew selfImg;
	public UISprite maidImg;
	public UILabel lb_maid;

	public UIWidget step2Group;
	public UIGrid dishProficencyGrid;
	public GameObject dishProficencyPrefab;
	public GameObject getPointGroup;

	private int currentShowStep = 0;

    bool bIngredientInitialized = false;
    private bool bNewRecord = false;
    private bool bGotGoal = false;

    public GameObject adv2GetGoalGroup;

	public UILabel[] lb_localizations;
	void InitLocalizationLabels()
	{
		for(var i = 0;i < lb_localizations.Length;i++)
		{
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	void Awake()
	{
		step1Group.gameObject.SetActive(false);
		step2Group.gameObject.SetActive(false);
        step3Group.gameObject.SetActive(false);
		step4Group.gameObject.SetActive(false);

        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Normal)
        {
            returnBtnLabel.text = App.StringResCtrl.GetMutiText("battle_goBack1");
        }
        else
        {
            returnBtnLabel.text = App.StringResCtrl.GetMutiText("battle_goBack2");
        }

      	returnBtnGO.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		InitLocalizationLabels ();
        if (BattleMgr.Instance.CustomersLeftInQueueWhenTimeOut && !App.Game.NewbieGuideMgr.bCustomerQueuePlayed)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_customerLeave4CafeClose"));
        }
		currentShowStep = 0;
		Step1 ();
	}

	void NextStep()
	{
		if (IsInvoking ()) {
			CancelInvoke ();
			if (currentShowStep == 0) {
				Step1 ();
			} else if (currentShowStep == 1) {
				Step2 ();
			} else if(currentShowStep == 2) {
				Step3 ();
			} else if(currentShowStep == 3) {
				DataSysUser du = (DataSysUser)App.Game.DataMgr.GetDataSys (DataSys.User);
				if (du.viewUser.bGoalReward) {
        			Step4 ();
				} else {
	                PendingEnableReturnBtn();
				}
			} else if(currentShowStep == 4) {
				PendingEnableReturnBtn();
			}
		}
	}

	void Step1()
	{
		currentShowStep = 1;
        step3Group.gameObject.SetActive(true);
        InitIncome();
		Invoke ("Step2", intervalTime);
	}

	void Step2()
	{
		currentShowStep = 2;
		step1Group.gameObject.SetActive(true);
		InitReputation ();
		Invoke ("Step3", intervalTime);
	}

	void Step3()
	{
		currentShowStep = 3;
		step2Group.gameObject.SetActive(true);
		InitIDishProficency ();
		DataSysUser du = (DataSysUser)App.Game.DataMgr.GetDataSys (DataSys.User);
		if (du.viewUser.bGoalReward) {
			Invoke ("Step4", intervalTime);
		} else {
			Invoke ("PendingEnableReturnBtn", intervalTime);
		}
	}

	void Step4()
	{
		currentShowStep = 4;
		step4Group.gameObject.SetActive(true);
		InitLevelConditions ();
		Invoke ("PendingEnableReturnBtn", intervalTime);
	}

    void ShowIngredient()
    {
		this.ingredientsDetailGroup.SetActive (!this.ingredientsDetailGroup.activeSelf);
		InitIngredientsUsed ();
    }

	void EnableCameraBlur()
	{
		BlurOptimized blurEffect = Camera.main.gameObject.GetComponent<BlurOptimized> ();
		if (blurEffect != null)
			blurEffect.enabled = true;
	}

	void AddConditionItem(string text, bool bPass, bool bShowPass = true, bool bShowReward = false)
	{
        text = GameConfig.commonTextColorCode + text + "[-]";
        GameObject item = Instantiate(conditionPrefab) as GameObject;
		LevelConditionItem resItem = item.GetComponent<LevelConditionItem> ();
        resItem.Init(bPass, text, bShowPass, bGotGoal);
        item.transform.parent = conditionGrid.transform;
        item.transform.localScale = new Vector3(1f, 1f, 1f);
        item.transform.localPosition = new Vector3(0f, 0f, 0f);
		conditionItems.Add (resItem);
    }

    void InitLevelConditions()
    {
        DataSysUser du = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        if (!du.viewUser.bGoalReward)
        {
            conditionCaptionLabel.enabled = false;
			return;
        }

        InstanceConfig curInstConfig = BattleMgr.Instance.CurInstance;
        bool bIsDailyBattle = (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily
            || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter);

		ShopInstanceStatus curstatus = null;
		bool bShowPoint = false;
		BattleResultFrame.manaByGotGoal = 0;
		lb_pointInChallenge.text = "";

        if (bIsDailyBattle)
        {
			conditionCaptionLabel.text = App.StringResCtrl.GetMutiText("instanceDetail_task");
            
            foreach (ShopInstanceStatus status in BattleMgr.Instance.CurrentShop.instanceHistory)
            {
                if (status.instanceName == BattleMgr.Instance.CurInstance.name)
                {
                    curstatus = status;
                    break;
                }
            }

			if (curstatus == null)
			{
				Logger.Log ("error! " + BattleMgr.Instance.CurInstance.name);
				foreach (ShopInstanceStatus status in BattleMgr.Instance.CurrentShop.instanceHistory) {
					Logger.Log (status.instanceName);
				}
				return;
			}
			 
			int rstar = BattleMgr.Instance.MyResult.Stars;
			if (BattleMgr.Instance.MyResult.Stars - curstatus.stars > 0)
			{ 
				curstatus.stars = (byte)rstar;
			}
		} else {
			conditionCaptionLabel.text = App.StringResCtrl.GetMutiText("battle_challenge");
		}

		for (int i = 0; i < curInstConfig.SuccessCheckers.Count; i++) {
			var checker = curInstConfig.SuccessCheckers[i];
            bool res = false;
            bool bShowPass = true;
            string conditionText = UIUtil.ConvertLevelConditionWithCurrentValue(checker, out res);
            if (res) {
                bShowPoint = true;
            }

            this.bGotGoal = false;


            if (bIsDailyBattle)
            {
                if (i == 0 && !curstatus.checker1Completed)
                {
                    curstatus.checker1Completed = res;
                    if (res)
                    {
                        du.UpdateShopPointsCurMonth(BattleMgr.Instance.CurrentShop, 1);
                        this.bGotGoal = true;
						BattleResultFrame.manaByGotGoal = GameConfig.mana4Instance;
                    }
                }
                else if (i == 1 && !curstatus.checker2Completed)
                {
                    curstatus.checker2Completed = res;
                    if (res)
                    {
                        du.UpdateShopPointsCurMonth(BattleMgr.Instance.CurrentShop, 1);
                        this.bGotGoal = true;
						BattleResultFrame.manaByGotGoal = GameConfig.mana4Instance;
                    }
                }
                else if (i == 2 && !curstatus.checker3Completed)
                {
                    curstatus.checker3Completed = res;
                    if (res)
                    {
                        du.UpdateShopPointsCurMonth(BattleMgr.Instance.CurrentShop, 1);
                        this.bGotGoal = true;
						BattleResultFrame.manaByGotGoal = GameConfig.mana4Instance;
                    }
                }
                
                if (!this.bGotGoal)
                {
					conditionCaptionLabel.text = App.StringResCtrl.GetMutiText("instanceDetail_task") + " 失败";
                }
                else
                {
					conditionCaptionLabel.text = App.StringResCtrl.GetMutiText("instanceDetail_task") + " 达成";
                }

                AddConditionItem(conditionText, res, bShowPass, this.bGotGoal);
            }
            else
            {
                if (i == 0)
                {
                   
                    if (res)
                    {
						du.UpdateShopPointsCurMonth (BattleMgr.Instance.CurrentShop, 3);
						lb_pointInChallenge.text = App.StringResCtrl.GetMutiText ("battle_success");
                        if (res)
                        {
                            bShowPoint = true;
                        }
                    }
                    else
                    {
						lb_pointInChallenge.text = App.StringResCtrl.GetMutiText ("battle_fail");
                    }
                    AddConditionItem(conditionText, res, bShowPass, this.bGotGoal);
                }
                
            }
        }

        for (int i = 0; i < curInstConfig.FailureCheckers.Count; i++)
        {
            InstanceConfig.InstancePerformanceCheck checker = curInstConfig.FailureCheckers[i];
            bool res = false;
            bool bShowPass = true;
            string conditionText = UIUtil.ConvertLevelConditionWithCurrentValue(checker, out res);

            if (BattleMgr.Instance.MyResult.ResultType == BattleResult.FightResultType.giveup)
            {
                bShowPass = false;
            }

            AddConditionItem(conditionText, res, bShowPass);
        }
		if (bShowPoint) {
			getPointGroup.SetActive (true);
		}
    }

	void RefreshGetGoal()
	{
		bGotGoal = true;
		getPointGroup.SetActive (true);
		lb_pointInChallenge.enabled = false;
		conditionCaptionLabel.text = App.StringResCtrl.GetMutiText("instanceDetail_task") + " 达成";
		foreach (var item in conditionItems) {
			item.UpdateChecker (true, "");
		}
	}

    public void PendingEnableReturnBtn()
    {
		string texsRes = "";

		if (bNewRecord && bGotGoal) {
			texsRes = "battleResult_dlg1";
		} else if (bNewRecord && !bGotGoal) {
			texsRes = "battleResult_dlg2";
		} else if (!bNewRecord && bGotGoal) {
			if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily) {
				texsRes = "battleResult_dlg3";
			} else if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Normal) {
				texsRes = "battleResult_dlg4";
			}
		} else {
			DataSysUser du = (DataSysUser)App.Game.DataMgr.GetDataSys (DataSys.User);
			if (du.viewUser.bGoalReward) {
				texsRes = "battleResult_dlg5";
			} else {
				texsRes = "battleResult_dlg6";
			}
		}


		lb_maid.text = App.StringResCtrl.GetMutiText(texsRes);
		returnBtnGO.SetActive(true);

    }

    void RefreshUI()
    {
        int stars = (App.Game.GameStateMgr.ActiveState as BattleState).MyBattleMgr.MyResult.Stars;

        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Normal)
        {
            lb_caption.text = App.StringResCtrl.GetMutiText("battle_result_caption1");
        }
        else
        {
            lb_caption.text = App.Game.World.GetLastDateTimeString() + App.Game.World.GetWeekHolidayString(true) + " "
                + App.StringResCtrl.GetMutiText("battle_result_caption2");
        }

        if (stars >= 1)
        {
            vfx_Congrats.SetActive(true);
        }

        BattleUtil.starsGotInPVPBattle = 0;
    }

    void InitReputation()
    {
        int rep = BattleState.Instance.MyStatics.GetReputation();
		lb_reputationEarned.text = rep > 0 ? App.StringResCtrl.GetMutiText("battle_rep1") + "+" + rep : App.StringResCtrl.GetMutiText("battle_rep1") + rep; 

        if (BattleMgr.Instance.CurrentShop.highestDayReputation < rep)
        { 
            BattleMgr.Instance.CurrentShop.highestDayReputation = rep;
        }

        int maxcombo = BattleState.Instance.MyStatics.GetMaxComboCount();
        if (BattleMgr.Instance.CurrentShop.highestDayCombo < maxcombo)
        {
            BattleMgr.Instance.CurrentShop.highestDayCombo = maxcombo;
        }

        int totalCustomer = BattleMgr.Instance.CurInstance.customers.Count;
        lb_totalCustomer.text = App.StringResCtrl.GetMutiText("battle_totalCstm") + totalCustomer; 

        int rcustomer = BattleState.Instance.MyStatics.GetCustomerServed();

		lb_customerInfo.text = App.StringResCtrl.GetMutiText("battle_satisfiedCstm") + rcustomer;

		int angryCustomers = BattleState.Instance.MyStatics.GetCustomerAngry();
		lb_angryCustomers.text = App.StringResCtrl.GetMutiText("battle_angryCstm") + angryCustomers;

        lb_shopName.text = BattleMgr.Instance.CurrentShop.name;
        lb_shopLevel.text = " LV." + BattleMgr.Instance.CurrentShop.level;

        int combotimes = BattleState.Instance.MyStatics.GetComboTimes();
        lb_combo.text = App.StringResCtrl.GetMutiText("battle_combo") + "：" + combotimes + App.StringResCtrl.GetMutiText("battle_times");

        lb_ingredientPay.text = App.StringResCtrl.GetMutiText("battle_bill") + BattleMgr.Instance.CurrentShop.lastDayDebt; 
    }

    void InitIncome()
    {
        DataSysUser du = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

		lb_moneyEarned.text = App.StringResCtrl.GetMutiText("battle_todayIncome") + "+0";

        bIncomeChanged = true;

        lastIncome = 0;
        destIncome = BattleMgr.Instance.CurrentShop.lastDayIncome;

        timeSincePlayNumberAnim = 0;
		numberAnimationDelay = 1.0f;

		if (destIncome < 100) {
			numberDeltaPerSec = 50;
		} else if (destIncome < 500) {
			numberDeltaPerSec = 200;
		} else if (destIncome < 1000) {
			numberDeltaPerSec = 500;
		} else {
			numberDeltaPerSec = 1000;
		}
        newRecordGroup.SetActive(false);
        {
            if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
            {
                bool bUploaded = false;
                if (BattleMgr.Instance.CurrentShop.highestDayIncome < destIncome)
                {
                    du.Check2ShowNewAchievementNotification(2, destIncome - BattleMgr.Instance.CurrentShop.highestDayIncome, 0);
                    BattleMgr.Instance.CurrentShop.highestDayIncome = destIncome;
                    this.newRecordGroup.SetActive(true);
                    bNewRecord = true;
                    UploadRecord(BattleMgr.Instance.CurrentShop.highestDayIncome);
                    bUploaded = true;

                }
                int newRecordUploadedV1 = PlayerPrefs.GetInt("uploadRecord2");
                if (newRecordUploadedV1 == 0)
                {
                    if (!bUploaded)
                    {
                        UploadRecord(destIncome);
                        BattleMgr.Instance.CurrentShop.highestDayIncome = destIncome;
                        PlayerPrefs.SetInt("uploadRecord2", 1);
                    }
                }

                du.UpdateDailyTaskStatus(GameConfig.DailyTaskType.coinsEarndInShop, destIncome);
                du.UpdateDailyTaskStatus(GameConfig.DailyTaskType.dailyInstancePlayed, 1);


            }
        }

    }

    public void InitIngredientsUsed()
    {
        if (bIngredientInitialized)
        {
            return;
        }
        bIngredientInitialized = true;
        List<IngredientStatics> results = BattleState.Instance.MyStatics.GetIngredientStatics();

        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
        {
            ingredientCostLabel.text = results.Count == 0 ? App.StringResCtrl.GetMutiText("battle_usedIngredients") + ":" + App.StringResCtrl.GetMutiText("none") 
                : App.StringResCtrl.GetMutiText("battle_usedIngredients");
        }
        foreach (var stat in results)
        {
            var config = App.Game.GDHolder.GetIngredientConfig(stat.Type);
            if (config.kind == IngredientConfig.TYPE_MEAT || config.kind == IngredientConfig.TYPE_SEAFOOD
                || config.kind == IngredientConfig.TYPE_OTHER)
            {
                GameObject item = Instantiate(ingredientUsedPrefab) as GameObject;
                item.transform.parent = ingredientsUsed.transform;
                item.GetComponent<IngredientUsedItem>().Init(config, stat.Count);
                item.transform.localScale = new Vector3(1f, 1f, 1f);
                item.transform.localPosition = new Vector3(0f, 0f, 0f);
                Logger.Log(config.name + ": " + stat.Count);
            }
        }

        Vector2 panelSize = NGUITools.FindInParents<UIPanel>(ingredientsUsed.gameObject).GetViewSize();
        if (ingredientsUsed.arrangement == UIGrid.Arrangement.Horizontal && ingredientsUsed.pivot == UIWidget.Pivot.Left)
        {
            Vector3 pos = ingredientsUsed.transform.localPosition;
            float x = -panelSize.x*0.25f;
            ingredientsUsed.transform.localPosition = new Vector3(x, pos.y, pos.z);
        }
    }

    void UploadRecord(int income)
    {
        return;

    }

    public void InitIDishProficency()
    {
        List<DishStatics> results = BattleState.Instance.MyStatics.GetDishStatics();

        DataSysUser du = (DataSysUser) App.Game.DataMgr.GetDataSys(DataSys.User);

        UnlockNotificationFrame.Instance.unlockFunctions.Clear();
        foreach (var stat in results)
        {
            var config = App.Game.GDHolder.GetDishConfig(stat.DishType);
            Sandbox.DishLearned dishLearned = du.viewUser.GetDishLearnStatus(stat.DishType);
            if (dishLearned != null)
            {
                GameObject item = Instantiate(dishProficencyPrefab) as GameObject;
                item.transform.parent = dishProficencyGrid.transform;
                item.transform.localScale = new Vector3(1f, 1f, 1f);
                item.transform.localPosition = Vector3.zero;
                DishSoldItem it = item.GetComponent<DishSoldItem>();

                int levelBeforeBattle = BattleMgr.Instance.GetDishProficencyLevelBeforeInstance(dishLearned.dishId);

                bool bNewLevelRank = GameConfig.GetDishProficencyLevel(dishLearned.proficiency) > levelBeforeBattle;
                it.Init(config, stat.DishCount, dishLearned, bNewLevelRank);
                if (bNewLevelRank)
                {
                    UnlockConfig cfg = new UnlockConfig();
                    cfg.type = 4;
                    cfg.name = config.Name;
                    cfg.functionId = stat.DishType;
                    UnlockNotificationFrame.Instance.unlockFunctions.Add(cfg);
                }
            }
            
        }

        
        Vector2 panelSize = NGUITools.FindInParents<UIPanel>(dishProficencyGrid.gameObject).GetViewSize();
        if (dishProficencyGrid.arrangement == UIGrid.Arrangement.Vertical && dishProficencyGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 pos = dishProficencyGrid.transform.localPosition;
            float y = panelSize.y*0.5f - 30;
            dishProficencyGrid.transform.localPosition = new Vector3(pos.x, y, pos.z);
        }
    }

    void InitDishesNotOnMenu()
    {
        foreach (var obj in BattleMgr.Instance.CurInstance.customers)
        {
            if (obj.specialBehavior == 7)
            {
                GameObject item = Instantiate(dishesNotOnMenuPrefab) as GameObject;
                item.transform.parent = dishesNotOnMenuGrid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = new Vector3(1, 1, 1);
                item.GetComponent<PediaItem>().Initialized(obj.dishesWanted[0], 3);
            }
        }
        if (dishesNotOnMenuGrid.transform.childCount == 0)
        {
            dishesNotOnMenuGrid.transform.parent.parent.gameObject.SetActive(false);
        }

        Vector2 panelSize = NGUITools.FindInParents<UIPanel>(dishesNotOnMenuGrid.gameObject).GetViewSize();
        if (dishesNotOnMenuGrid.arrangement == UIGrid.Arrangement.Horizontal && dishesNotOnMenuGrid.pivot == UIWidget.Pivot.Left)
        {
            Vector3 pos = dishesNotOnMenuGrid.transform.localPosition;
            float x = -panelSize.x*0.25f;
            dishesNotOnMenuGrid.transform.localPosition = new Vector3(x, pos.y, pos.z);
        }
    }

	public void SwitchToBuildMode()
	{
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.BattleResultFrame, false);
		CheckAutoCloudSave ();
		UIUtil.DarkScreenByScreenAnim();
		App.TimeClock.SetTimer(1.0f,SwithToMainAfterTime);
	}

    void CheckAutoCloudSave()
    {
        if (ThirdPartyLoginMgr.GetInstance().currentChannel == 1) {
            return;
        }
        DataSysUser du = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
        if (GameConfig.bAutoCloudSave && du.viewUser.daysSinceLastAutoCloudSave >= du.viewUser.autoCloudSaveDays)
        {
            du.viewUser.daysSinceLastAutoCloudSave = 0;
            SaveLoadMgr.SaveOnCloudV2(App.Game.currentSaveSlotId);
        }
    }

    void ShowAdv2GetGoal()
    {
        adv2GetGoalGroup.SetActive(!adv2GetGoalGroup.activeSelf);
    }

	void SwithToMainAfterTime()
	{	
		App.Game.GameStateMgr.PushWaitingState(GameStateID.Build,new BuildStateParam());
		App.Game.GameStateMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("main", GameStateID.Build, true));
	}

	void Update()
    {
		if(bIncomeChanged)
		{
			timeSincePlayNumberAnim+= Time.deltaTime;
			if(timeSincePlayNumberAnim > numberAnimationDelay)
			{
				//播放收入计数动画
				int frameDelta = Mathf.CeilToInt(numberDeltaPerSec * Time.deltaTime);

				lastIncome += frameDelta;
				if(numberDeltaPerSec > 0)
				{
					if (lastIncome >= destIncome)
                    {
                        lastIncome = destIncome;
                        bIncomeChanged = false;
                    }
				}else{
					if (lastIncome <= destIncome)
                    {
                        lastIncome = destIncome;
                        bIncomeChanged = false;
                    }
				}
				lb_moneyEarned.text = App.StringResCtrl.GetMutiText("battle_todayIncome") + "+" + UIUtil.GetCashString(lastIncome); 
			}

		}
    }
}
