using System.Collections.Generic;
using UnityEngine;
using Sandbox;
using OdinSerializer.Utilities;
using System;
using OdinSerializer;


public class BattleMgr {
	public delegate void RunHandler();
	public static BattleMgr Instance;
	public event RunHandler OnStart;
	public event RunHandler OnFinish;
	public enum BattleStatus {
		BattleStatus_JustIn,
		BattleStatus_Prepare,
		BattleStatus_Embattle,	
		BattleStatus_Fight,
		BattleStatus_Finish,
		BattleStatus_Exit
	}

	public enum LoseCause 
	{
		LoseCause_TimeOut,
		LoseCause_NotEnoughCustomer,
		LoseCause_NotEnoughIncome,
		LoseCause_NotEnoughDishes,
		LoseCause_CustomerAngery,
		LoseCause_BurnDish
	}

	public class checkerStatus
	{
		public int index;
		public bool bPass;
	}

	public class customerInqueue
	{
		public PeopleConfig role;
		public Sandbox.Character character;
		public float timeInQueue;
	}

	public class DishWish
	{
		public int dishID;
		public int wish;
		public int wishDesc;

		/// <summary>
		/// Sorts in descending order of wish.
		/// </summary>
		public static int CompareWish(DishWish a, DishWish b)
		{
			if(a.wish<b.wish)
			{
				return 1;
			}
			else if(a.wish>b.wish)
			{
				return -1;
			}
			return 0;
		}
	}
	
	public class customerQueue
	{
		public int queueId;
		public Customer curCustomer;
		public List<InstanceConfig.CustomerOccurance> customers = new List<InstanceConfig.CustomerOccurance>();
	}
	
	private List<PlayerInBattle> players = new List<PlayerInBattle>();
	private List<Customer> customers = new List<Customer>();
	private List<InstanceConfig.CustomerOccurance> potentialCustomers = new List<InstanceConfig.CustomerOccurance>();
	private List<InstanceConfig.CustomerOccurance> customersToRemoveFromPotentialList = new List<InstanceConfig.CustomerOccurance>();
	private List<checkerStatus> successCheckerStatus = new List<checkerStatus>();

	private float customerBasicWaitDuation = 30.0f;
	private float timeLeftForBattle = -1.0f;

    public float timeLastAssignFood = -1.0f;

	private int basicCustomerFlow = 1;
    private int customerQueueCount = 3;

    private List<customerQueue> queues = new List<customerQueue>();

    private int basicWaitTimeInQueue = 15;
    private float timeIntervalAddCustomer2Queue = 2.0f;

    private customerQueue takeOutQueue = new customerQueue();

    private List<Manipulation> manipulations = new List<Manipulation>();

	public BattleMgr()
	{
		curRandom = new BattleRandom();
		Instance = this;
	}
	
	/// <summary>
	/// Entering Fight resets the frame counter and clock; replay frames are counted from this
	/// point.
	/// </summary>
	public void SetStatus(BattleStatus newStatus) 
	{
		curBattleStatus = newStatus;
        if (newStatus == BattleStatus.BattleStatus_Finish)
        {
            App.Game.World.currentWorldEffect.ingredientsJustRemoved.Clear();
        }

		if(newStatus == BattleStatus.BattleStatus_Fight)
		{
			frames = 0;

			// Allows the early-close hint to be shown once per fight.
			bNoMoreCustomersHinted = false;
            App.TimeClock.ResetTimeSinceStart();
        }

		if(newStatus == BattleStatus.BattleStatus_Embattle) 
		{
			bJustBecomeEmabattle = true;
		}
	}
	
	void PrepareBattle()
	{
		try 
		{
			Logger.LogBattle("PrepareBattle");
			battleState = App.Game.GameStateMgr.ActiveState as BattleState;
			
			curBattleField = new BattleField();
			
			curBattleField.Initialize();
			
			InitPlayers();

			InitSpecialOperations();

			InitInstance();
            InitLevelInfo();
            InitAutoAssignFood();

			// Reputation is captured after InitInstance has chosen the shop.
			reputationBeforeBattle = CurrentShop.reputation;
            currentShop.reputationBeforeChange = CurrentShop.reputation;
          

			bAlreadyHelped = false;

			App.InputMgr.SetKeyCode(1, KeyCode.UpArrow);
            App.InputMgr.SetKeyCode(2, KeyCode.DownArrow);

			if (CurInstance.endStandard == 1)
			{
				App.SndMgr.PlayBkMusic("snd_bgm_battle1");
			}
			else
			{
				App.SndMgr.PlayBkMusic("snd_bgm_battle2");
			}
		} 
		catch (Exception ex) 
		{
			Logger.LogError("App Start Exception: " + ex.Message + " " + ex.StackTrace);
			UIUtil.ShowCommonDialog("PrepareBattle Exception: " + ex.Message + " " + ex.StackTrace);
		}
		
	}

    void InitAutoAssignFood()
    {
        bAutoAssignFood = false;
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // Mirrors the employee filter in Finish, but looks skills up at level 1.
        foreach(PBShopEmployeeSlot slot in Instance.CurrentShop.employeeSlots)
        {
            if(slot.employee != null && slot.employee.CanWork() && slot.employee.GetMoodLevel()>=1)
            {
                PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
                // characterId 0 is the player's own role.
                if(slot.employee.characterId == 0)
                {
                    peopleConfig = dataUser.viewUser.myRole;
                }

                if(peopleConfig==null)
                {
                    Logger.LogError("错误！找不到雇员信息");
                    continue;
                }

                foreach (int skillID in peopleConfig.skills)
                {
                    SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillID, 1);
                    if (skillConfig != null)
                    {
                        if (skillConfig.effectType == GameConfig.ManageSkillEffectType.autoAssignFood)
                        {
                            bAutoAssignFood = true;
                        }
                    }
                }
            }
        }
    }

	void InitSpecialOperations()
	{
		bDiscount = false;
		bBuyAndGive = false;
		bAllFree = false;
		
		// Shop operations are ignored in challenges.
		if(BattleState.currentBattleType != BattleState.BattleType.BattleType_Challenge)
		{
			foreach(PBShopEffect effect in BattleState.currentShop.effects)
			{
				if(effect.effectId == (int)OperationCategory.discount)
				{
					bDiscount = true;
				}
				else if(effect.effectId == (int)OperationCategory.give)
				{
					bBuyAndGive = true;
				}
				else if(effect.effectId == (int)OperationCategory.free)
				{
					bAllFree = true;
				}
			}
		}
	}

	/// <summary>
	/// 可以共用InstanceConfig类
	/// 1. 模式1 固定关卡：在TemplatedInstance中找到
	/// 2. 模式2 随机关卡： 每天开始的时候生成一次
	/// 3. 模式3 复盘： 存储在缓存中
	/// </summary>
	void InitInstance() 
	{
        DataSysUser dataSys = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;
		if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Challenge)
		{
			int instance_id = BattleState.challengeInstanceID;
			curInstanceConfig = App.Game.GDHolder.GetInstanceConfig (instance_id);
			foreach(PBViewShop shop in dataSys.viewUser.myCompany.allShops)
			{
				if(shop.type == CurInstance.shopType)
				{
					CurrentShop = shop;
					break;
				}
			}

			curInstanceConfig.Initialize(CurrentShop);

            curInstanceConfig.Print();
			Logger.LogBattle("init instance " + instance_id);
			timeLeftForBattle = curInstanceConfig.totalTime; 

			potentialCustomers.Clear();
			potentialCustomers.AddRange(curInstanceConfig.customers);
			customers.Clear();
			
			successCheckerStatus.Clear();
			for(int i=0; i<curInstanceConfig.SuccessCheckers.Count; i++)
			{
				checkerStatus c = new checkerStatus();
				c.index = i;
				c.bPass = false;
				successCheckerStatus.Add(c);
			}
            
		}
		else if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Train)
		{
			int instance_id = BattleState.challengeInstanceID;
			curInstanceConfig = App.Game.GDHolder.GetInstanceConfig (instance_id);
			CurrentShop = BattleState.currentShop;
			curInstanceConfig.Initialize(CurrentShop);

			customers.Clear();
			successCheckerStatus.Clear();

			// Training spawns one fixed customer immediately in a single queue and has no goal
			// checkers.
			InstanceConfig.CustomerOccurance c1 = new InstanceConfig.CustomerOccurance();
			c1.customerID = 10001;
			c1.dishesWanted.Add(52001);
			c1.timeShowup = 1.0f;
			potentialCustomers.Add(c1);
            customerQueueCount = 1;

            AddCustomer(c1);

		}
		else
		{
			CurrentShop = BattleState.currentShop;
            customerQueueCount = CurrentShop.customerQueueCount;
            currentItemCards.Clear();
            for (int i = 0; i<BattleState.currentCardItemId.Length;i++)
            {
                if(BattleState.currentCardItemId[i])
                {
                    int itemId = InstanceDetailFrame.instance.itemCards[i];
                    BagItemConfig itemCard = App.Game.GDHolder.GetBagItemConfig(itemId);
                    CurrentItemCards.Add(itemCard);
                }
            }

            // Queues are appended and never cleared here, so they build up if this runs again on
            // the same instance.
            for (int i = 0; i < customerQueueCount; i++)
            {
                customerQueue queue = new customerQueue();
                queue.queueId = i;
                queues.Add(queue);
            }

			if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
			{
				curInstanceConfig = SaveLoadMgr.LoadShopInstance(App.Game.currentSaveSlotId, 
				                                                 CurrentShop.id,App.Game.World.GetDateTimeString () );
				if(curInstanceConfig==null)
				{
					Logger.LogError ("!!未能正确加载到关卡 " + App.Game.World.GetDateTimeString());
					Logger.Log("重新生成...");
					curInstanceConfig = InstanceConfig.CreateDailyInstance(CurrentShop,true);
				}

                // Item card 1 switches the day to end-when-empty mode.
                if(HasItemCard(1))
                {
                    curInstanceConfig.endStandard = 1;
                }

                //for stastics 
                CurrentShop.lastDayIncome = 0;
                CurrentShop.lastDayDebt = 0;

                // The world date is advanced and saved before the shift is played.
                App.Game.World.TimeElipse();

                SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
                SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
            }
			else if(BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
			{
				curInstanceConfig = SaveLoadMgr.LoadShopInstance(App.Game.currentSaveSlotId, 
				                                                 CurrentShop.id,BattleState.dailyReEnterInstance_name);
			}

			timeLeftForBattle = curInstanceConfig.totalTime;
			potentialCustomers.Clear();
			potentialCustomers.AddRange(curInstanceConfig.customers);

			if (potentialCustomers.Count == 0)
			{
				Logger.LogError ("!!!!!错误，没有生成顾客!!!!");
			}
			
			customers.Clear();
			
			successCheckerStatus.Clear();
			for(int i=0; i<curInstanceConfig.SuccessCheckers.Count; i++)
			{
				checkerStatus c = new checkerStatus();
				c.index = i;
				c.bPass = false;
				successCheckerStatus.Add(c);
			}

			
		}
	}

	void InitLevelInfo() 
	{
		// A second call is refused; DoClear nulls currentLevelInfo so the next battle can set it
		// up again.
		if (currentLevelInfo != null) 
		{
			Logger.LogError ("try to init level info twice!");
			return;
		}
		currentLevelInfo = new LevelInfo ();
		currentLevelInfo.Initialize ();
	}

	void InitPlayers() 
	{
        // A copy is taken so proficiency shown after the battle can be compared with the values
        // before it.
        dishProficenyBeforeInstance = new List<DishLearned>();
        foreach(DishLearned dish in (App.Game.DataMgr.GetDataSys(DataSys.User)as DataSysUser).viewUser.myRole.dishesLearned)
        {
            DishLearned d = new DishLearned();
            d.dishId = dish.dishId;
            d.proficiency = dish.proficiency;
            dishProficenyBeforeInstance.Add(d);
        }
        InitSinglePlayer ();
	}
	
	void InitSinglePlayer() 
	{
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        PlayerInBattle player = new PlayerInBattle ();
		player.MyBattleMgr = this;
        player.Name = dataUser.viewUser.name;
		players.Add(player);
	}

	public void Exit()
	{
		DoClear ();
		SetStatus (BattleStatus.BattleStatus_Exit);
	}


	public void DoClear()
	{
		curBattleField.Clear ();

		for(int i=0; i<players.Count; i++)
		{
			players[i].Clear();
		}
		
		foreach(Customer c in customers)
		{
			c.OnBattleQuit();
		}
		customers.Clear ();
		
		// A day whose preparation stopped before its level was set up (PrepareBattle shows the
		// exception and goes on) has no level to clear.
		if (currentLevelInfo != null)
			currentLevelInfo.Clear ();
		currentLevelInfo = null;
		
		curBattleField = null;

		replayPlayer = null;
		replayRecorder = null;
		
		players.Clear ();
	}

    public void ZoomInCamera()
    {
        GameObject mainCameraObj = GameObject.Find("Main Camera");
        if (mainCameraObj != null)
        {
            mainCam = mainCameraObj.GetComponent<TweenableCamera>();
            if (mainCam != null)
            {
                mainCam.StartZoomIn();
            }
        }
    }

    void ZoomOutCamera()
    {
        GameObject mainCameraObj = GameObject.Find("Main Camera");
        if (mainCameraObj != null)
        {
            mainCam = mainCameraObj.GetComponent<TweenableCamera>();
            if (mainCam != null)
            {
                mainCam.StartZoomOut();
            }
        }
    }

    /// <summary>
    /// Update the specified elapsedTime.
    /// </summary>
    /// <param name="elapsedTime">Elapsed time.</param>
    /// <remarks>We use frames here </remarks>
    public void Update(float elapsedTime)
    {
        // Fixed-step simulation: elapsed time plus the carried remainder is cut into 0.034 s
        // frames. For example 0.05 s with 0.01 s carried gives 1 frame and carries 0.026 s to the
        // next call.
        int framesForCurrentDelta = (int)((elapsedTime+timeNotCounted) / frameInterval);

        switch (curBattleStatus)
        {
            case BattleStatus.BattleStatus_Prepare:

                if (curBattleField == null)
                {
                    PrepareBattle();
                    SetStatus(BattleStatus.BattleStatus_Embattle);
                    lastSecondAfterFight = 0;
                    embattleTime = embattleDuration;
                    timeStartFight = Time.realtimeSinceStartup;
                }

                break;

            case BattleStatus.BattleStatus_Embattle:
                
                // Entering Embattle opens the battle UI when the countdown crosses 3 s, 1 s into
                // the 4 s countdown.
                if (embattleTime > 0)
                {
                    if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.BattleUIFrame) && bJustBecomeEmabattle)
                    {
                        bJustBecomeEmabattle = false;
						BattleUIFrame.Instance.OnQueueCountChange(customerQueueCount);
                    }

                    bool bOldValue = (embattleTime > embattleTimeShowInfoThreshold);

                    embattleTime -= Time.deltaTime;
                    if (embattleTime <= embattleTimeShowInfoThreshold && bOldValue)
                    {
                        App.Game.GUIFrameMgr.Active(GUIFrameID.BattleUIFrame);
                    }
                }
                break;

            case BattleStatus.BattleStatus_Fight:
                for (int i = 0; i < framesForCurrentDelta; i++)
                {
                    UpdateBattle();

                    if(replayPlayer != null)
                    {
                        replayPlayer.Update(frames);
                    }

                    ExecuteManipulations();

                    frames++;
                }

                // Only whole frames are consumed; the remainder goes into timeNotCounted so no
                // time is lost between calls. The remainder is updated only in the Fight state.
                previousUpdatedTime = framesForCurrentDelta * frameInterval;
                timeNotCounted = elapsedTime + timeNotCounted - previousUpdatedTime;
                break;
            case BattleStatus.BattleStatus_Finish:

                bool bOldTime = (embattleTime > 0);
                embattleTime -= Time.deltaTime;
			
                // Fires once, on the frame the delay crosses zero.
                if (embattleTime < 0 && bOldTime)
                {
                    App.Game.GUIFrameMgr.Active(GUIFrameID.BattleResultFrame);
                }
                break;
            case BattleStatus.BattleStatus_Exit:
                break;
        }
	}

	public void Fight()
	{
		replayRecorder = new ReplayRecorder();
		result = new BattleResult();

		replayRecorder.Start(BattleState.CurSeed);

		SetStatus (BattleStatus.BattleStatus_Fight);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("battle_start"));


		if(OnStart!=null)
		{
			OnStart();
		}

        if (App.Game.NewbieGuideMgr.bEnable && BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily
            && App.Game.World.Year == 1 && App.Game.World.Month == 1 && App.Game.World.Day == 2)
        {
            App.Game.NewbieGuideMgr.ActiveGuides(52006);
        }
    }

    public void FinishTutorial()
    {
        SetStatus(BattleStatus.BattleStatus_Finish);
        replayPlayer = null;
        App.SndMgr.StopBkMusic();
        if (OnFinish != null)
        {
            OnFinish();
        }

        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        App.Game.NewbieGuideMgr.bEnable = dataUser.viewUser.bGuideEnabled;
        App.Game.GameStateMgr.PushWaitingState(5, new BuildStateParam());
        App.Game.GameStateMgr.SwitchTo(2, new LoadingStateParam("main", 5, true));
    }

	public void Finish(bool localPlayerWin,bool isTimeOut, int starCount, bool bGiveup = false)
	{
		SetStatus (BattleStatus.BattleStatus_Finish);

        replayPlayer = null;

        // The caller's win flag is overridden: a win means at least one star.
        localPlayerWin = starCount>0;

        result.Initiate (localPlayerWin, isTimeOut, starCount,null,bGiveup);

        if(localPlayerWin)
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day, 
                                          115,0);
        }
        else
        {
            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day,
                                          116, 0);
        }

        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        // if this is daily mode, pay income
        if ( BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
        {
            float incomeDeltaBySkill = 0;
			float incomeDeltaBySkill2 = 0;
			int toastReageIngredientCount = 0;
			bool noCurruption = false;

			foreach(PBShopEmployeeSlot slot in Instance.CurrentShop.employeeSlots)
			{
				if(slot.employee != null && slot.employee.CanWork() && slot.employee.GetMoodLevel()>=1)
				{
					PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(slot.employee.characterId);
					if(slot.employee.characterId == 0)
					{
						peopleConfig = dataUser.viewUser.myRole;
					}

					if(peopleConfig==null)
					{
						Logger.LogError("错误！找不到雇员信息");
						continue;
					}

					for(int i=0;i<peopleConfig.skills.Count;i++)
					{
						int skillID = peopleConfig.skills[i];
						// skillLevel is indexed in parallel with peopleConfig.skills and must be
						// at least as long.
						int skillLevel = slot.employee.skillLevel[i];
						
						SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillID,skillLevel);
						if(skillConfig!=null)
						{
							if(skillConfig.effectType==GameConfig.ManageSkillEffectType.incomeDelta)
							{
								incomeDeltaBySkill += skillConfig.effectParam1;
								if(skillConfig.effectParam1 > 0)
								{
									incomeDeltaBySkill2 += skillConfig.effectParam1;
								}
							}
							else if(skillConfig!=null && skillConfig.effectType==GameConfig.ManageSkillEffectType.noCorruption)
							{
								noCurruption = true;
							}
							else if (skillConfig != null && skillConfig.effectType == GameConfig.ManageSkillEffectType.ingredientLost)
							{								
								// The chance is given as a percentage, effectParam1×100.
								// toastReageIngredientCount is gathered here and not used later in
								// this method.
								bool rate = World.Dice((int)(skillConfig.effectParam1 * 100));
								if (rate)
									toastReageIngredientCount += (int)skillConfig.effectParam2;
							}
						}
					}
				}
			}

			// Skill income deltas are fractions of the day's income. noCorruption drops the
			// negative deltas: for +0.1 and -0.2, income changes by +10% instead of -10%.
			if(Mathf.Abs(incomeDeltaBySkill)>0)
			{
				if(!noCurruption)
				{
                    Logger.Log("收入" + Instance.CurrentShop.lastDayIncome);

                    int deltaProfit = (int)(Instance.CurrentShop.lastDayIncome * incomeDeltaBySkill);
                    Instance.CurrentShop.lastDayIncome = Instance.CurrentShop.lastDayIncome + deltaProfit;
                    Instance.CurrentShop.lastDayIncomeDeltaBySkill = deltaProfit;
                    UIUtil.ShowToast("来自店员技能的收入变化：" + deltaProfit);
                }
                else
				{
                    int deltaProfit = (int)(Instance.CurrentShop.lastDayIncome * incomeDeltaBySkill2);
					Instance.CurrentShop.lastDayIncome = Instance.CurrentShop.lastDayIncome + deltaProfit;
                    Instance.CurrentShop.lastDayIncomeDeltaBySkill = deltaProfit;
					if (incomeDeltaBySkill<incomeDeltaBySkill2)
					{
                        // The toast shows the amount protected by noCorruption, computed from the
                        // income after the positive delta has been applied.
                        deltaProfit = (int)(Instance.CurrentShop.lastDayIncome * (incomeDeltaBySkill2 - incomeDeltaBySkill));
                        UIUtil.ShowToast("防止了贪污：" + deltaProfit);
					}
					else
					{
                        UIUtil.ShowToast("来自店员技能的收入变化：" + deltaProfit);
					}
				}
			}

            GenerateCustomerMsg();

            // new statics record 
            PBShopStatics newStatics = new PBShopStatics();
            newStatics.category = 1;
            newStatics.parm1 = App.Game.World.lastDate_year;
            newStatics.parm2 = App.Game.World.lastDate_month;
            newStatics.parm3 = App.Game.World.lastDate_day;
            newStatics.data = Instance.CurrentShop.lastDayIncome;
            Instance.CurrentShop.incomeStatics.Add(newStatics);

            // new statics record 
            PBShopStatics newStatics2 = new PBShopStatics();
            newStatics2.category = 3;
            newStatics2.parm1 = App.Game.World.lastDate_year;
            newStatics2.parm2 = App.Game.World.lastDate_month;
            newStatics2.parm3 = App.Game.World.lastDate_day;
            newStatics2.data = Instance.CurrentShop.lastDayDebt;
            Instance.CurrentShop.billStatics.Add(newStatics2);

            // dish statics record
            foreach (DishStatics statics in BattleState.Instance.MyStatics.GetDishStatics())
            {
                Instance.CurrentShop.AddDishStatic(statics.DishType, (int)statics.DishCount);
            }

            dataUser.RefreshShopMenu(Instance.CurrentShop);

			SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId,true);
			
		}

        App.Game.GUIFrameMgr.DeActive (GUIFrameID.BattleUIFrame,false);

		// Reused as the delay before the result frame opens in the Finish state.
		embattleTime = 1.0f;

		// Take-out orders are only made to prepare to leave; customers already inside pay before
		// leaving.
		for (int i=0;i<customers.Count;i++)
		{
			Customer c = customers[i];
			if(c.IsTakeOutOrder)
			{
				c.SetState(Customer.Status.prepareToLeave);
				continue;
			}
            //营业结束之前进门的顾客会付款
            c.PayWhenShopClosed();
            c.SetState (Customer.Status.leaving);
		}

        if (localPlayerWin)
        {
            App.SndMgr.Play("snd_win", false, 1f,false);            
        }

		// Recorded only for single-queue shops.
		if(customerQueueCount == 1 && queues.Count > 0)
		{
			if(queues[0].customers.Count>0)
			{
                bCustomersLeftInQueueWhenTimeOut = true;
			}
		}

		App.SndMgr.StopBkMusic();
        if(OnFinish!=null)
        {
            OnFinish();
        }
	}

    void GenerateCustomerMsg()
    {
        //20% generate msg
        int MSG_RATE = 20;
        if(App.Game.World.Year==1 && App.Game.World.Month==1)
        {
            MSG_RATE = 80;
        }

        if(World.Dice(MSG_RATE))
        {
            // The customer is picked from the full schedule, not from those served.
            int index = UnityEngine.Random.Range(0, CurInstance.customers.Count);
            InstanceConfig.CustomerOccurance customer = CurInstance.customers[index];

            string msgContent = "";
            // The upper bound is exclusive, so msgType is 1 or 2 and type is 0–2.
            int msgType = UnityEngine.Random.Range(1, 3);
            if (msgType == 1)
            {
                //对单一菜比较感冒那种
                int DishID = customer.dishesWanted[0];
                DishConfig dishC = App.Game.GDHolder.GetDishConfig(DishID);
                if (dishC != null)
                {
                    int type = UnityEngine.Random.Range(0, 3);
                    if (type == 0)
                    {
                        msgContent = "很喜欢这家店的" + GameConfig.highLightColorCode + dishC.Name + "[-]，下次来还点这个";
                    }
                    else if (type == 1)
                    {
                        msgContent = GameConfig.highLightColorCode + dishC.Name + "[-]比较合我的口味";
                    }
                    else if (type == 2)
                    {
                        msgContent = "这家店的" + GameConfig.highLightColorCode + dishC.Name + "[-]很赞啊，而且还很便宜";
                    }
                }
            }
            else if (msgType == 2)
            {
                //建议添加菜的那种

                List<DishConfig> listDish = App.Game.GDHolder.GetDishesByShop(CurInstance.shopType);
                List<DishConfig> listNotHadDish = new List<DishConfig>();
                foreach (DishConfig dC in listDish)
                {                   
                    if (!DataSysShop.IsDishOnMenu(CurrentShop, dC.id))
                    {
                        listNotHadDish.Add(dC);
                    }
                }

                if (listNotHadDish.Count > 0)
                {
                    int idex = UnityEngine.Random.Range(0, listNotHadDish.Count);
                    DishConfig hopeDish = listNotHadDish[idex];

                    if(UnityEngine.Random.Range(0,2)==0)
                    {
                        msgContent = "整体还行，如果有" + GameConfig.highLightColorCode + hopeDish.Name + "[-]就好了";
                    }
                    else
                    {
                        msgContent = "期待能推出" + GameConfig.highLightColorCode + hopeDish.Name + "[-]";
                    }
                }

            }

            PBShopMessage msg = new PBShopMessage();
            msg.year = App.Game.World.lastDate_year;
            msg.month = App.Game.World.lastDate_month;
            msg.day = App.Game.World.lastDate_day;
            msg.characterId = 0;
            msg.content = msgContent;
            CurrentShop.customerMsgList.Add(msg);

        }//end of generate msg

        //专门看前台菜单的customer,如果菜单上没有这个菜就骂
        bool bHandlePageCustomer = false;
        int pageCustomerId = 0;
        int pageCustomerDish = 0;
        // Only the first customer with specialBehavior 7 leaves a complaint, and it is added every
        // day.
        foreach(InstanceConfig.CustomerOccurance cO in CurInstance.customers)
        {
            if(cO.specialBehavior == 7)
            {               
                bHandlePageCustomer = true;
                pageCustomerId = cO.customerID;
                pageCustomerDish = cO.dishesWanted[0];
                break;
            }
        }

        if(bHandlePageCustomer)
        {
            PBShopMessage msg = new PBShopMessage();
            msg.year = App.Game.World.lastDate_year;
            msg.month = App.Game.World.lastDate_month;
            msg.day = App.Game.World.lastDate_day;
            msg.characterId = pageCustomerId;
            DishConfig dishC = App.Game.GDHolder.GetDishConfig(pageCustomerDish);
            msg.content = "差评！居然连" + GameConfig.highLightColorCode + dishC.Name + "[-]都没有";
            CurrentShop.customerMsgList.Add(msg);
        }
    }

	void AddCustomer(InstanceConfig.CustomerOccurance co)
	{
		PeopleConfig p = App.Game.GDHolder.GetPeopleConfig(co.customerID);
		Customer customer = new Customer();
		customer.Initialize(p,this,co);
		customers.Add(customer);
        OnAddCustomer(customer);
	}

    public delegate void AddCustomerHandler(Customer c);
    public event AddCustomerHandler OnAddCustomer;

    void AddCustomer(InstanceConfig.CustomerOccurance co, int queueId)
	{
        // Queued customers occupy their queue's counter; take-out orders use the take-out slot and
        // queueId is not set.
        if (co.specialBehavior != 99)
        {
            Customer customer = new Customer();
            PeopleConfig p = App.Game.GDHolder.GetPeopleConfig(co.customerID);
            customer.Initialize(p, this, co);
            customer.queueId = queueId;
            queues[queueId].curCustomer = customer;
            customers.Add(customer);
            OnAddCustomer(customer);
        }
        else
        {
            Logger.Log("-----------------------生成新的外卖订单");
            Customer c = new Customer();
            c.Initialize(this, co);
            takeOutQueue.curCustomer = c;
            customers.Add(c);
            OnAddCustomer(c);
        }
	}

	public void GiveupBattle()
	{
		Logger.LogBattle("失败");
		Finish (false, false, 0,true);
		PostManipulation (new BattleFinishManipulation (0));
	}

    public void EndBattleInAdvance()
    {
        BattleState state = App.Game.GameStateMgr.ActiveState as BattleState;
        if(state!=null)
        {
            state.PauseGame(false);
        }
            
        int starCount = CheckInstanceSucess();
        Finish(true,false,starCount);
        PostManipulation(new BattleFinishManipulation(0));   
    }

    #region 游戏时间用光了之后触发，提示玩家是否使用mana增加时间
    void OnTimeout()
	{
		// NotEnoughCustomer ends straight away with the current stars; only a plain timeout may
		// offer to buy more time.
		if(loseCause == LoseCause.LoseCause_NotEnoughCustomer)
		{
			OnAddMoreTimeCancel();     
		}
		else if(loseCause ==LoseCause.LoseCause_TimeOut)
		{
            bool bEnableExtendTime = true;
            DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            if (!dataUser.viewUser.bMana4MoreTime)
            {
                bEnableExtendTime = false;
            }

            if (bEnableExtendTime)
            {
                int totalStar = CheckInstanceSucess();
                // Extra time can be bought only once per shift. With no stars the offer adds time
                // and customers; with stars it is offered only while someone is still waiting, and
                // adds time only.
                if (!bAlreadyHelped)
                {
                    if (totalStar == 0)
                    {
                        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForInstanceIAP : GameConfig.manaCostForInstance;

                        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_buyMoreTime"), manaCost, dataUser.viewUser.mana),
                            OnAddMoreTimeConfim,
                            OnAddMoreTimeCancel);
                    }
                    else if (AnyCustomerWaiting4Service)
                    {
                        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForInstance2IAP : GameConfig.manaCostForInstance2;

                        UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_buyMoreTime2"), manaCost, dataUser.viewUser.mana),
                            OnAddMoreTimeConfim2,
                            OnAddMoreTimeCancel);
                    }
                    else
                    {
                        OnAddMoreTimeCancel();
                    }
                }
                else
                {
                    OnAddMoreTimeCancel();
                }
            }
            else
            {
                OnAddMoreTimeCancel();
            }
		}
	}


	void OnAddMoreTimeConfim()
	{
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForInstanceIAP : GameConfig.manaCostForInstance;

        if (!dataUser.CheckEnoughMana(manaCost))
        {
            return;
        }
        // The time is granted in the dataChanged callback after the mana is spent, not here.
        dataUser.dataChanged += OnUseManaDone2AddMoreTime; 
        dataUser.TryUseMana (manaCost);
    }

	void OnUseManaDone2AddMoreTime()
	{
        float addTime = GameConfig.DailyModeHelpAddTime;
        timeLeftForBattle += addTime;

        int addCustomer = GameConfig.DailyModeHelpAddCustomer;
        var newCustomer = CurInstance.AddMoreCustomers(addCustomer, currentShop,CurInstance.totalTime,addTime);
        potentialCustomers.AddRange(newCustomer);

        bAlreadyHelped = true;
    }

    void OnAddMoreTimeConfim2()
    {
        DataSysUser dataUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForInstance2IAP : GameConfig.manaCostForInstance2;

        if (!dataUser.CheckEnoughMana(manaCost))
        {         
            return;
        }
        dataUser.dataChanged += OnUseManaDone2AddMoreTime2;
        dataUser.TryUseMana(manaCost);
    }

    void OnUseManaDone2AddMoreTime2()
    {
        float addTime = GameConfig.DailyModeHelpAddTime;
        timeLeftForBattle += addTime;

        bAlreadyHelped = true;
    }


    void OnAddMoreTimeCancel()
	{
		int starCount	= CheckInstanceSucess();
		if( starCount > 0 )
		{
			Logger.LogBattle ( "胜利，星数 " + starCount );
			Finish(true,true,starCount);
			PostManipulation(new BattleFinishManipulation(1));
		}
		else
		{
			Logger.LogBattle ("失败");
			Finish (false, true, 0); 
		    PostManipulation (new BattleFinishManipulation (0));
        }
	}
    #endregion
    void UpdateBattle()
    {
        // Update timer
        if (timeLeftForBattle >= 0)
        {
            timeLeftForBattle -= frameInterval;

            // With endStandard 1 the timer keeps running negative and the shift only ends once
            // every customer has left; with endStandard 0 it is clamped to 0 and the timeout flow
            // begins.
            if (timeLeftForBattle < 0 )
            if (curInstanceConfig.endStandard == 0)
            {
                timeLeftForBattle = 0;
                loseCause = LoseCause.LoseCause_TimeOut;
                Logger.LogBattle("---end of level---");
                // OnTimeout may open a dialog instead of finishing; the return stops this frame so
                // no customers are spawned during the prompt.
                OnTimeout();
                return;
            }
        }

        // Check instance failure
        if (CheckInstanceFailure())
        {
            Logger.LogBattle("关卡失败");
            Finish(false, false, 0);
            PostManipulation(new BattleFinishManipulation(0));
            return;
        }


        //不是训练 按成就来判断
		if((BattleState.currentBattleType != BattleState.BattleType.BattleType_Train)
            && RefreshCheckerSucess ()
			)
        {
            if (curInstanceConfig.endStandard == 0)
            {
                // In daily modes passing every goal finishes only after time runs out; challenges
                // finish as soon as all goals pass. Star count equals the number of checkers.
                if (timeLeftForBattle<0 || BattleState.currentBattleType == BattleState.BattleType.BattleType_Challenge)
                {
                    Finish(true, false, successCheckerStatus.Count);
                    PostManipulation(new BattleFinishManipulation(0));
                    return;
                }
            }
		}

        if((int)BattleState.currentBattleType == (int)BattleState.BattleType.BattleType_Challenge)
        {
            UpdateCustomerForModeChallenge();
        }
        else if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily ||
            BattleState.currentBattleType==(BattleState.BattleType.BattleType_Daily_ReEnter))
        {
            UpdateCustomerForModeDaily();
        }

        // update combo
		if(bWaitingNextCombo)
		{
			timeLastAssignFood += frameInterval; 
            BattleUIFrame.Instance.UpdateComboTimer(timeLastAssignFood / 2.0f);

			// The combo window is 2 s after the last food assignment. When it expires, a combo
			// above 1 is checked against the highest combo of any shop for the achievement, then
			// reset.
			if(timeLastAssignFood > 2.0f) 
			{
				bWaitingNextCombo = false;

                if(comboCount>1)
                {
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    int totalMostCombo = 0;
                    foreach (PBViewShop shop in userData.viewUser.myCompany.allShops)
                    {
                        if(shop.highestDayCombo>totalMostCombo)
                        {
                            totalMostCombo = shop.highestDayCombo;
                        }
                    }
                    if(comboCount>totalMostCombo)
                    {
                        userData.Check2ShowNewAchievementNotification(7, comboCount-totalMostCombo);
                        Instance.CurrentShop.highestDayCombo = comboCount;
                    }
                    BattleState.Instance.MyStatics.AddCombo(comboCount);
                }
                ComboCount = 0;
				Logger.Log("重置连击");
			}
		}
		
		curBattleField.Update();
		foreach(PlayerInBattle p in players)
		{
			p.Update();
		}
	}
	
	void UpdateCustomerForModeChallenge() 
	{
		CheckIfAddNewCustomer();
		if (AllCustomerAddedAndDeactivated() )
		{
			loseCause = LoseCause.LoseCause_NotEnoughCustomer;
			OnTimeout();
			return;
		}

		for(int i=0; i<customers.Count; i++)
		{
			customers[i].Update();
		}
	}
	
	void UpdateCustomerForModeDaily()
	{
		bool bAcceptCustomers = true;
		if (curInstanceConfig.endStandard == 0)
		{
			bAcceptCustomers = timeLeftForBattle > 0;
		}

		if (bAcceptCustomers)
		{
			CheckIfAddNewCustomerForDailyInstance();
			
			//update customers in queue
			for (int qId=0;qId<customerQueueCount;qId++)
			{
				List<InstanceConfig.CustomerOccurance> customersLeft = new List<InstanceConfig.CustomerOccurance>();
				try {
					foreach (InstanceConfig.CustomerOccurance co in queues[qId].customers){
						co.timeWaited += frameInterval;
						
						if (CurrentShop.level > 3) {
							// start waiting in queue enhancement
							float maxWaitTime = CurrentShop.maxWaitTimeInQueue;
							if (HasItemCard (6))
							{
								maxWaitTime += Instance.GetItemCardParam(6);
							}
							if (co.timeWaited > maxWaitTime) {
								customersLeft.Add (co);
							}
						}
					}

					// Removal happens after the foreach because changing the list during
					// enumeration would throw.
					foreach (InstanceConfig.CustomerOccurance c in customersLeft)
					{
						queues [qId].customers.Remove (c);
					}
					
					if (customersLeft.Count > 0) {
						UIUtil.ShowToast (App.StringResCtrl.GetMutiText ("sys_hint_customerLeaveQueue"));
                        int customerId = -1;
                        if(queues[qId].customers.Count>0)
                        {
                            customerId = queues[qId].customers[0].customerID;
                        }
                        BattleUIFrame.Instance.OnCustomerInQueueChange(qId, queues[qId].customers.Count, customerId);
					}
				} catch {
					UnityEngine.Debug.Log ("error!");
				}
			}

			// find the loongest queue and the second one for shoter queue
			// try to remove customers from the longest to shorter queue if necessary
			List<int> customersCountInQueue = new List<int> ();
			// 100 is a ceiling larger than any expected queue length, so the first queue always
			// becomes the shortest.
			int shortestQueueSize = 100;
			int shortestQueueId = 0;
			int longestQueueSize = 0;
			int longestQueueId = 0;
			for (int qId = 0; qId < customerQueueCount; qId++)
			{
                // Any free counter immediately takes the head of its queue before sizes are
                // measured.
                if(queues[qId].curCustomer==null)
                {
                    PopCustomerInQueue(qId);
                }

				int size = queues [qId].customers.Count;
				customersCountInQueue.Add (size);
				if (size > longestQueueSize) {
					longestQueueSize = size;
					longestQueueId = qId;
				}
				if (size < shortestQueueSize) {
					shortestQueueSize = size;
					shortestQueueId = qId;
				}
			}

            #region 调整队列中顾客数量
			// move customers from longest queue to shortest queue if the count is more than 1 and the
            // shortest queue is empty
			if (customerQueueCount>1)
			{
				int deltaSize = longestQueueSize - shortestQueueSize;
				// Rebalancing happens only when a queue is completely empty with nobody at the
				// counter. It moves deltaSize customers from the tail of the longest queue, which
				// empties it: for lengths 4 and 0, all 4 move.
				if(deltaSize>=1 && shortestQueueSize==0 && queues[shortestQueueId].curCustomer==null)
				{
					for (int i=deltaSize;i>0;i--)
					{
						// may be silimier with BattleMgr.LoseCustomersInQueue
						InstanceConfig.CustomerOccurance c = queues[longestQueueId].customers[queues[longestQueueId].customers.Count-1];
						
						int customerCountInLongestQueue = queues[longestQueueId].customers.Count;
						queues[longestQueueId].customers.RemoveAt(customerCountInLongestQueue-1);
						queues[shortestQueueId].customers.Add(c);
					}
					
					int headCustomersInLongestQueueId = -1;
					if (queues[longestQueueId].customers.Count>0)
					{
						headCustomersInLongestQueueId = queues[longestQueueId].customers[0].customerID;
					}
					
					BattleUIFrame.Instance.OnCustomerInQueueChange(longestQueueId,queues[longestQueueId].customers.Count,headCustomersInLongestQueueId );
					
					int headCustomersInShortestQueueId = -1;
					if (queues[shortestQueueId].customers.Count>0)
					{
						headCustomersInShortestQueueId = queues[shortestQueueId].customers[0].customerID;
					}
					
					BattleUIFrame.Instance.OnCustomerInQueueChange(shortestQueueId,queues[shortestQueueId].customers.Count,headCustomersInShortestQueueId );
				}
			}
            #endregion

			// pop customer from take out queue to add to specail queue for later update
			if(takeOutQueue.curCustomer == null && curBattleStatus==BattleStatus.BattleStatus_Fight && takeOutQueue.customers.Count>0)
			{
				InstanceConfig.CustomerOccurance c = takeOutQueue.customers[0];
				takeOutQueue.customers.RemoveAt(0);
				BattleUIFrame.Instance.OnCustomersInTakeOutQueueChange(takeOutQueue.customers.Count);
				AddCustomer(c, -1);
			}
		}
		
		// normal update logic
		for (int i=0; i<customers.Count; i++)
		{
			customers[i].Update();
		}

        //Final condition：Wait all customer leave
        if (potentialCustomers.Count == 0 && customers.Count == 0)
        {
            bool bIdle = true;
            for (int qId = 0; qId < customerQueueCount; qId++)
            {
                if (queues[qId].customers.Count != 0)
                {
                    bIdle = false;
                    break;
                }
            }

            if (curInstanceConfig.endStandard == 0)
            {
                // With endStandard 0 the player is offered an early close once, and only if at
                // least 5 s remain.
                if(bIdle && !bNoMoreCustomersHinted && TimeLeft>= 5.0f)
                {
                    battleState.PauseGame(true);

                    bNoMoreCustomersHinted = true;
                    UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_closeInAdvance"), OnConfirmEndBattle,OnCancelEndBattle);
                }
            }
            else if (curInstanceConfig.endStandard == 1 && bIdle)
            {
                EndBattleInAdvance();   
            } 
        }
	}

    void OnConfirmEndBattle()
    {
        EndBattleInAdvance();
    }

    void OnCancelEndBattle()
    {
        battleState.PauseGame(false);
    }

	public void ClearCustomerInQueueForModeDaily(int queueId)
	{
		queues [queueId].curCustomer = null;
	}

	public void ClearCustomerInTakeOutQueueForModeDaily()
	{
		takeOutQueue.curCustomer = null;
	}

	void CheckIfAddNewCustomerForDailyInstance() 
	{
		int i = 0;
		
		// Elapsed time is measured against the original total. After buying extra time
		// timeLeftForBattle grows by DailyModeHelpAddTime, so that amount is added back to keep
		// elapsed time moving forward. For example with total 120, 10 left and 30 bought:
		// 120-10+30 = 140.
		float elapsed = curInstanceConfig.totalTime - timeLeftForBattle;
		if (bAlreadyHelped)
		{
			elapsed += GameConfig.DailyModeHelpAddTime;
		}
		
		customersToRemoveFromPotentialList.Clear();
		// Matches are collected and removed after the loop so the list is not changed while it is
		// being indexed.
		for (i=0; i<potentialCustomers.Count; i++) 
		{
			InstanceConfig.CustomerOccurance co = potentialCustomers[i];
			if (co.timeShowup <= elapsed) 
			{
				// New arrivals are spread round-robin over the queues; the index wraps when the
				// queue count has shrunk or reached the end.
				if(lastQueueIdOfNewCustomer >= customerQueueCount)
				{
					lastQueueIdOfNewCustomer = 0;
				}
				
				customerQueue queue = queues[lastQueueIdOfNewCustomer];

				customersToRemoveFromPotentialList.Add(co);
				
				// Queue patience counts only from entering the queue, not from the scheduled
				// show-up.
				co.timeWaited = 0;	//wait in server for sometime but not wait in queue

				// specialBehavior 99 marks a take-out order; it goes to the take-out queue and
				// does not advance the round-robin index.
				if(co.specialBehavior!=99)
				{
					queue.customers.Add(co);
				
					// show text
					int customerId = queue.customers[0].customerID;
					BattleUIFrame.Instance.OnCustomerInQueueChange(lastQueueIdOfNewCustomer, queue.customers.Count,customerId);
					
					lastQueueIdOfNewCustomer++;
				}
				else
				{
					takeOutQueue.customers.Add(co);
					Logger.Log ("应该在外卖订单队列中加入新订单");
				}
			}
		}
		
		for (i=0; i<customersToRemoveFromPotentialList.Count; i++)
		{
			InstanceConfig.CustomerOccurance co = customersToRemoveFromPotentialList[i];
			potentialCustomers.Remove(co);
		}
	}
	

	/// <summary>
	/// The head is taken off the waiting list and becomes the counter customer. The UI is told the
	/// new head id, or -1 when the queue is now empty.
	/// </summary>
	public void PopCustomerInQueue(int queueId)
	{
		if(curBattleStatus != BattleStatus.BattleStatus_Fight)
		{
			return;
		}

		if(queueId >= queues.Count)
		{
			Logger.LogError("错误！ 无效的队列序号");
			return;
		}

		customerQueue pq = queues[queueId];
		
		if (pq.customers.Count == 0)
		{
			return;
		}
		
		InstanceConfig.CustomerOccurance co = pq.customers[0];
		pq.customers.RemoveAt(0);
		
		int customerId = -1;
		if(pq.customers.Count>0)
		{
			customerId = pq.customers[0].customerID;
		}
		
		BattleUIFrame.Instance.OnCustomerInQueueChange(queueId, pq.customers.Count,customerId);
		
		AddCustomer(co,queueId);

		// The add-queue hint is raised once, when a single queue still has more than one person
		// waiting after a pop.
		if(queueId == 0 && customerQueueCount==1 && !bShouldShowAddQueueHint && queues[0].customers.Count>1)
		{
			bShouldShowAddQueueHint = true;
		}
	}
	
	/// <summary>
	/// Removes up to count customers from the front of the queue and returns how many were removed.
	/// Returns 0 when not fighting, for a bad id or for an empty queue.
	/// </summary>
	public int LoseCustomersInQueue( int queueId, int count=5 )
	{
		int lost = 0;
		if(curBattleStatus != BattleStatus.BattleStatus_Fight)
		{
			return lost;
		}

		if(queueId >= queues.Count)
		{
			Logger.LogError("错误！ 无效的队列序号");
			return lost;
		}

		customerQueue pq = queues[queueId];
		
		if (pq.customers.Count == 0)
		{
			return lost;
		}		
			
		
		if(pq.customers.Count<count)
		{
			lost = pq.customers.Count;
			pq.customers.Clear();
		}
		else
		{
			for(int i=0; i<count; i++)
			{
				pq.customers.RemoveAt(0);
			}
			lost = count;
		}

		
		int customerId = -1;
		if(pq.customers.Count>0)
		{
			customerId = pq.customers[0].customerID;
		}
		
		BattleUIFrame.Instance.OnCustomerInQueueChange(queueId, pq.customers.Count,customerId);
		
		return lost;
	}



	bool RefreshCheckerSucess()
	{
        // Goal checking is skipped entirely unless the user has goal rewards enabled, so a battle
        // can then never end early through goals.
        if (!(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.bGoalReward)
        {
            return false;
        }
        bool bAllPass = true;
		for (int i=0; i<successCheckerStatus.Count; i++)
		{
            checkerStatus cs = successCheckerStatus[i];
            InstanceConfig.InstancePerformanceCheck c = curInstanceConfig.SuccessCheckers[i]; 
			
            // Special-standard checkers are re-evaluated only while passed, and may flip back to
            // failed; ordinary checkers are evaluated only until they first pass and then stay
            // passed.
            if(InstanceConfig.IsSpecialCheckerStanard(c.standard))
            {
                if (!cs.bPass)
                {
                    continue;
                }
            }
            else
            {
                if (cs.bPass)
                {
                    continue;
                }
            }

			// CheckInstance can run twice for one checker in a frame; the else branch also marks
			// the result not-all-pass when a passed checker keeps passing, so a special checker
			// that stays passed leaves bAllPass false.
			if (!cs.bPass && CheckInstance (c))
			{
				cs.bPass = true;
                UIUtil.ShowCompeleteToast("达成！ " + UIUtil.ConvertLevelCondition(c,true));
                BattleUIFrame.Instance.ShowGoalStar (i);
			}
            else if(cs.bPass && !CheckInstance(c))
            {
                cs.bPass = false;
                BattleUIFrame.Instance.ShowGoalStar(i);
            }
            else
            {
                bAllPass = false;
            }
			
			
		}
	
		return bAllPass;
	}
	
	int CheckInstanceSucess()
	{
		int starCount =0 ;
		for (int i=0; i<curInstanceConfig.SuccessCheckers.Count; i++)
		{
			InstanceConfig.InstancePerformanceCheck c = curInstanceConfig.SuccessCheckers[i]; 
			if (CheckInstance (c))
			{
				++starCount ;
			}
		}
		
		return starCount;
	}

	bool CheckInstanceFailure()
	{
		if( (BattleState.currentBattleType != BattleState.BattleType.BattleType_Daily) &&
            (BattleState.currentBattleType != BattleState.BattleType.BattleType_Daily_ReEnter) &&
            BattleState.currentBattleType != BattleState.BattleType.BattleType_Train)
		{
			bool hasFailed = false;
			for (int i=0; i<curInstanceConfig.FailureCheckers.Count; i++)
			{
				InstanceConfig.InstancePerformanceCheck c = curInstanceConfig.FailureCheckers[i]; 
				if (!CheckInstance (c))
				{
					hasFailed = true;
					// Failure type 8 is reported as an angry customer; other failures keep the
					// previous loseCause.
					if(((int)Enum.Parse(typeof(InstanceConfig.InstancePerformanceType),c.standard.ToString()))==8)
					{
						loseCause = LoseCause.LoseCause_CustomerAngery;
					}
					break;
				}
			}
			return hasFailed;
		}
		return false;
	}

	bool CheckInstance (InstanceConfig.InstancePerformanceCheck c)
	{
		// Enum values are converted through their names, so the names must match between the
		// config enums and Condition's enums.
		Condition.Comparator comp = (Condition.Comparator)(int)Enum.Parse(typeof(Condition.Comparator), c.comparator.ToString());
		Condition condition = new Condition (Condition.LoadParamGetter ((InstanceConfig.InstancePerformanceType)(int)Enum.Parse (typeof(InstanceConfig.InstancePerformanceType), c.standard.ToString ())), c.value1, c.value2, comp);
		return condition.Pass();
	}

	void CheckIfAddNewCustomer() 
	{
		int i = 0;
		
		float elapsed = curInstanceConfig.totalTime - timeLeftForBattle;
		
		customersToRemoveFromPotentialList.Clear();
		for (i=0; i<potentialCustomers.Count; i++) 
		{
			InstanceConfig.CustomerOccurance co = potentialCustomers[i];
			if (co.timeShowup <= elapsed) 
			{
				Logger.Log ("---" + elapsed + "---");
				AddCustomer(co);
				customersToRemoveFromPotentialList.Add(co);
			}
		}
		
		for (i=0; i<customersToRemoveFromPotentialList.Count; i++)
		{
			InstanceConfig.CustomerOccurance co = customersToRemoveFromPotentialList[i];
			potentialCustomers.Remove(co);
		}
	}
	
	/// <summary>
	/// True once every scheduled customer has arrived and left.
	/// </summary>
	bool AllCustomerAddedAndDeactivated()
	{

		bool result = false;
		if (potentialCustomers.Count == 0 && customers.Count == 0) 
		{
			result = true;
		}
		return result; 
	}

	
	public void RemoveCustomer(Customer c)
	{
		if(customers.Contains(c))
		{
			customers.Remove(c);
		}
	}

	public Customer GetOtherCustomer(Customer me)
	{
		Customer other = null;
		foreach(Customer c in customers)
		{
			if(c!=me && c.CurState==Customer.Status.waiting)
			{
				other = c;
				break;
			}
		}

		return other;
	}

	public List<DishConfig> GetAllDishesForCurrentCustomers()
	{
		List<DishConfig> l = new List<DishConfig>();
		
		foreach(Customer c in Customers)
		{
			if(c.CurState==Customer.Status.waiting)
			{
				l.AddRange (c.dishesWanted);
			}
		}
		
		return l;
	}

	#region Update Game State
	public void Pause(bool bPause)
	{
		for(int i=0; i<customers.Count; i++)
		{
			customers[i].Pause (bPause);
		}
	}
	#endregion

	/// <summary>
	/// Returns the first player, or null when there are none.
	/// </summary>
	public PlayerInBattle LocalPlayer()
	{
		if(players.Count >0 )
		{
			for(int i=0; i<players.Count; i++)
			{
				return players[i];
			}

			return null;
		}
		return null;
	}


	#region Getter
	public BattleField			CurBattleField  	{ get{ return curBattleField;} }
	public BattleState 			CurBattleState  	{ get{ return battleState;} } 
	public BattleRandom 		CurBattleRandom 	{ get{ return curRandom;} } 
	public InstanceConfig 		CurInstance		 	{ get{ return curInstanceConfig;} } 
	public LevelInfo 			CurLevelInfo 		{ get{ return currentLevelInfo;} }
	public List<Customer> 		Customers		 	{ get{ return customers;} }

	public Replay 		GetPlayback()	
	{ 
		if(result!=null)
		{
			return result.Playback;
		}
		return null;
	}
	public BattleResult 	MyResult 		
	{ 
		get{ return result;} 
	}
	public bool				IsFighting(){ 
		return curBattleStatus == BattleStatus.BattleStatus_Fight;
	}

	public float			TimeLeft		 	{ get{ return timeLeftForBattle;} } 
	#endregion

    public int CustomerQueueCount
    {
        get { return customerQueueCount; }
        set
        {
            customerQueueCount = value;
            // Growing adds queues and redistributes customers; shrinking only drops trailing
            // queues, together with their waiting customers.
            if (queues.Count <= customerQueueCount)
            {
                for (int n = customerQueueCount - queues.Count; n > 0; n--)
                {
                    customerQueue newQueue = new customerQueue();
                    newQueue.queueId = queues.Count;
                    queues.Add(newQueue);
                }

                List<InstanceConfig.CustomerOccurance> movedCustomers = new List<InstanceConfig.CustomerOccurance>();
                int totalInQueues = 0;
                foreach (customerQueue q in queues)
                {
                    totalInQueues += q.customers.Count;
                }
                int averageSize = totalInQueues / queues.Count;

                List<customerQueue> shrunkQueues = new List<customerQueue>();
                foreach (customerQueue q in queues)
                {
                    if (q.customers.Count == 0)
                    {
                        continue;
                    }

                    // Each non-empty queue keeps at most the average and always gives up at least
                    // its last customer. movedCustomers builds up across queues, so a later queue
                    // also tries to remove earlier queues' customers, which does nothing.
                    int keep = Mathf.Max(0, Mathf.Min(averageSize, q.customers.Count - 1));
                    for (int k = keep; k < q.customers.Count; k++)
                    {
                        movedCustomers.Add(q.customers[k]);
                    }

                    foreach (InstanceConfig.CustomerOccurance moved in movedCustomers)
                    {
                        q.customers.Remove(moved);
                        if (!shrunkQueues.Contains(q))
                        {
                            shrunkQueues.Add(q);
                        }
                    }
                }

                // Moved customers are shared out among the queues that are empty and did not shrink.
                List<customerQueue> emptyQueues = new List<customerQueue>();
                foreach (customerQueue q in queues)
                {
                    if (q.customers.Count == 0 && !shrunkQueues.Contains(q))
                    {
                        emptyQueues.Add(q);
                    }
                }
                for (int m = 0; m < movedCustomers.Count && emptyQueues.Count > 0; m++)
                {
                    emptyQueues[m % emptyQueues.Count].customers.Add(movedCustomers[m]);
                }

                for (int qId = 0; qId < queues.Count; qId++)
                {
                    if (queues[qId].customers.Count > 0)
                    {
                        BattleUIFrame.Instance.OnCustomerInQueueChange(qId, queues[qId].customers.Count, queues[qId].customers[0].customerID);
                    }
                }

                // Reaching three queues moves aside customers whose slot asks for it.
                if (value == 3)
                {
                    foreach (Customer c in customers)
                    {
                        if (c.Comp != null && c.Comp.MySlot != null && c.Comp.MySlot.bCustomerShouldMoveAside)
                        {
                            c.Move2Side();
                        }
                    }
                }
            }
            else
            {
                for (int n = queues.Count - customerQueueCount; n > 0; n--)
                {
                    queues.RemoveAt(queues.Count - 1);
                }
            }
        }
    }

    public int GetDishProficencyLevelBeforeInstance(int dishId)
    {
        int level = 0;
        foreach (DishLearned dish in dishProficenyBeforeInstance)
        {
            if (dish.dishId == dishId)
            {
                level = GameConfig.GetDishProficencyLevel(dish.proficiency);
                break;
            }
        }
        return level;
    }


	BattleState		battleState;
	BattleStatus	curBattleStatus;
	BattleField		curBattleField;
    BattleRandom    curRandom;
	InstanceConfig	curInstanceConfig;
	
	LoseCause		loseCause;
	
	bool			bJustBecomeEmabattle;
    LevelInfo       currentLevelInfo;

	int				lastSecondAfterFight;
	float			embattleTime;
	
	const float		embattleDuration 	= 4;
	const float		embattleTimeShowInfoThreshold = 3;

	float			timeStartFight;

    TweenableCamera mainCam;

	BattleResult	result;

    public PBViewShop  CurrentShop
    {
        get { return currentShop; }
        set { currentShop = value; }
    }
    PBViewShop currentShop;

    public bool bWaitingNextCombo;
	int				comboCount; 

	public int reputationBeforeBattle=0;
	bool			bDiscount;			//折扣操作（打八折，由图纸设置）
	bool			bBuyAndGive;		//买x送y
	bool			bAllFree;			//全免单
    int             lastQueueIdOfNewCustomer;
    public BagItemConfig CurrentCard { get { return currentCard; } }
    BagItemConfig currentCard;
    public List<BagItemConfig> CurrentItemCards { get { return currentItemCards; } }
    List<BagItemConfig> currentItemCards  = new List<BagItemConfig>();

    public bool HasItemCard(int param1)
    {
        foreach(BagItemConfig itemCard in currentItemCards)
        {
            // Item cards are matched by effectParam1; the first match wins for the parameter, the
            // last for the target.
            if(itemCard.effectParam1 == param1)
            {
                return true;
            }            
        }

        return false;
    }

    public int GetItemCardParam(int param1)
    {
        foreach (BagItemConfig itemCard in currentItemCards)
        {
            if (itemCard.effectParam1 == param1)
            {
                return itemCard.effectParam3;
            }
        }

        return 0;
    }

    public int GetItemCardTarget(int param1)
    {
        // The target is read from the card selection made before the battle.
        BagItemConfig config = null; 
        foreach (BagItemConfig itemCard in currentItemCards)
        {
            if (itemCard.effectParam1 == param1)
            {
                config = itemCard;
            }
        }

        if(config!=null)
        {
            int index = InstanceDetailFrame.instance.GetCardItemTargetById(config.id);
            return BattleState.currentCardItemTarget[index];
        }
        return 0;
    }

	public bool IsDoingDiscount  { get { return bDiscount;} }
	public bool CustomersLeftInQueueWhenTimeOut {get{return bCustomersLeftInQueueWhenTimeOut;}}
	public bool ShouldShowAddQueueHint { get { return bShouldShowAddQueueHint; } }
	public bool IsDoingBuyAndGive  { get { return bBuyAndGive;} }
	public bool IsDoingAllFree  { get { return bAllFree;} }
    public bool AutoAssignFood { get { return bAutoAssignFood; } }
    public int PotentialCustomersCount { get { return potentialCustomers.Count; } }
 

    /// <summary>
    /// True only when customers are still scheduled and no counter customer is waiting.
    /// </summary>
    public bool AnyCustomerLeft
    {
        get
        {
            bool result = true;
            if(potentialCustomers.Count == 0)
            {
                result = false;
            }
            for (int i = 0; i < queues.Count; i++)
            {
                if(queues[i].curCustomer !=null && queues[i].curCustomer.CurState == Customer.Status.waiting)
                {
                    result = false;
                    break;
                }
            }
            
            return result;
        }
    }

    public int ComboCount
    {
        get
        {
            return comboCount;
        }
        // Each time the count is set above 1 it gives +1 reputation, so every step of a combo past
        // the first is rewarded.
        set
        {
            comboCount = value;
            if (comboCount > 1)
            {
                Logger.Log("连击X" + comboCount);
                BattleUIFrame.Instance.ShowCombo(comboCount);
                ChangeReputationByComboReward(1);

                if (!App.Game.NewbieGuideMgr.IsGuideDone(52013))
                {
                    App.Game.NewbieGuideMgr.ActiveGuides(52013);
                }
            }
            else if (comboCount == 0)
            {
                BattleUIFrame.Instance.HideCombo();
            }
        }
    }

    /// <summary>
    /// Scheduled but not yet arrived customers count as waiting.
    /// </summary>
    public bool AnyCustomerWaiting4Service
    {
        get
        {
            if(potentialCustomers.Count > 0)
            {
                return true;
            }

            bool result = false;
            foreach(Customer c in customers)
            {
                if(c.IsWaiting)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

    }

    void ChangeReputationByComboReward(int delta)
    {
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).ChangeReputation ( BattleMgr.Instance.CurrentShop,delta );
        QuickParamMsg msg = new QuickParamMsg("BattleComboRewardMsg");
        msg._int = delta;
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }

    public void PrepareReplay(Replay playback)
    {
        replayPlayer = new ReplayPlayer(playback);
        replayPlayer.Prepare(this);
	}

    /// <summary>
    /// 任何可以产生回放的操作 都必须通过这个方法 往下等到frame结束
    /// </summary>
    /// <param name="m">M.</param>
    public void PostManipulation(Manipulation m)
    {
        // While a replay is playing, live manipulations are dropped; the replay player feeds its
        // own through PostManipulationInternal.
        if( replayPlayer == null )
        {
            manipulations.Add(m);
        }
    }

    public void PostManipulationInternal(Manipulation m)
    {
        manipulations.Add(m);
    }

    private void ExecuteManipulations()
    {
        // The count is captured first, so manipulations posted while executing the current ones
        // are cleared with the list at the end of this frame and never run.
        int ms = manipulations.Count;
        if(ms > 0)
        {
            for(int i=0; i<ms; i++)
            {
                Manipulation m = manipulations[i];
                // Each manipulation is stamped with the current frame before being recorded, so a
                // replay can re-run it at the same frame.
                m.frame = frames;

                replayRecorder.Record(m);

                // 正在进行回放 由这儿驱动回放
                if(BattleState.IsPlayingPlayBack)
                {
                    m.Execute(this);
                }
            }
            manipulations.Clear();
        }
    }

    #region Battle Logic
    private ReplayPlayer    replayPlayer;
    private ReplayRecorder  replayRecorder;
    private float           previousUpdatedTime = 0;
    private float           timeNotCounted = 0;

	public const float frameInterval = 0.034f;
    private int frames = 0;
	private bool bNoMoreCustomersHinted = false;   

    #endregion

    #region Modes
    public bool bBeatCustomerMode = false;
    
    #endregion

    bool bAlreadyHelped = false;
    bool bAutoAssignFood = false;
    bool bCustomersLeftInQueueWhenTimeOut = false;
    bool bShouldShowAddQueueHint = false;

    List<DishLearned> dishProficenyBeforeInstance;
}
