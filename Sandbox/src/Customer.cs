/*
 * Models one customer during a battle, from arrival to payment to removal. Initialize reads an
 * occurrence record to set the wait-time thresholds and the wanted dishes, then creates or reuses
 * a CustomerComp for display. An external caller drives Update. Update advances a status machine
 * with a fixed time step per call. Feeding removes dishes from the wanted lists and lifts the
 * mood. Serving everything or running out of time moves the customer to prepareToLeave, which
 * makes SetState call Pay. SetState also runs per-battle-type side effects on each state entry.
 * The static bInteractiveStarted and currentChat are shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Customer
{
	/// <summary>
	/// Pairs two customers with a step counter into dialog lines. The one static copy, currentChat,
	/// is advanced and cleared by RefreshChatWhileWaiting.
	/// </summary>
	public struct CustomerChat
	{
		public Customer c1;

		public Customer c2;

		public int stepIndex;

		public ScenarioConfig dialogText;
	}

	public delegate void GetServedHandler();

	public delegate void GetAngryHandler();

	public delegate void PayHandler(int price);

	/// <summary>
	/// Update advances only prepare, waiting and prepareToLeave. The other states are reached only
	/// through SetState calls.
	/// </summary>
	public enum Status
	{
		prepare,
		moving,
		waiting,
		prepareToLeave,
		leaving,
		deactive
	}

	/// <summary>
	/// The numeric value is passed to comp.SetMoodTex, so reordering the members changes which mood
	/// texture is shown.
	/// </summary>
	public enum ExpressionType
	{
		Exp_Normal,
		Exp_Bored,
		Exp_Angry,
		Exp_Sad,
		Exp_Satisfied
	}

	/// <summary>
	/// Cast to int for comp.PlayFeedbackAnim, so the declaration order selects the animation.
	/// </summary>
	public enum Feedback
	{
		FAnim_Great,
		FAnim_Delighted,
		FAnim_Nod,
		FAnim_Surprise,
		FAnim_Dislike,
		FAnim_Sayno,
		FAnim_Refuse
	}

	private CustomerComp comp;

	private PeopleConfig config;

	/// <summary>
	/// Seconds of waiting allowed. It is scaled by a special behavior's waitTimeModifier and grows
	/// by 5 for each partial serve in OnGotOneDish.
	/// </summary>
	private float totalWaitTime;

	/// <summary>
	/// The three thresholds below are compared against time left, not time elapsed, in
	/// UpdateWaiting.
	/// </summary>
	private float waitTimeSatisfied;

	private float waitTimeNormalMood;

	private float waitTimeBored;

	private float satisfiedValueByTime;

	private float satisfiedValueByFood;

	private float totalSatisfiedValue;

	private float reputationCaused;

	/// <summary>
	/// Running sum of every ChangeReputation delta for this customer, broadcast in a GUI message
	/// after each change.
	/// </summary>
	private int totalReputationGot;

	/// <summary>
	/// Reset to 0 on every real state change, so it always measures time in the current status
	/// only.
	/// </summary>
	private float timeInCurrentStatus;

	public List<DishConfig> dishesWanted = new List<DishConfig>();

	public List<DishConfig> additionalDishesWanted = new List<DishConfig>();

	/// <summary>
	/// Copy of dishesWanted taken right after it is built, before feeding removes entries.
	/// </summary>
	private List<DishConfig> dishesWantedBackup = new List<DishConfig>();

	public List<Dish> dishesGot = new List<Dish>();

	/// <summary>
	/// Gates FeedWithDishDirectly. It is cleared on timeout and when all dishes are received.
	/// </summary>
	private bool bWaiting;

	private Status status;

	private Status last_status;

	private ExpressionType last_expression;

	private ExpressionType expression;

	private Feedback last_feedBack;

	private Feedback feedBack;

	/// <summary>
	/// Delta from the most recent ChangeReputation call, shown by the leave effect in Pay.
	/// </summary>
	private int reputationDelta;

	private int payPrice;

	private BattleMgr battleMgr;

	public int queueId;

	public int dishWishType;

	/// <summary>
	/// Static, so it is shared by all customers. It is reset only when a customer is deactivated in
	/// the daily modes.
	/// </summary>
	private static bool bInteractiveStarted;

	private Customer customerBeingInteractWith;

	public int beatTimes;

	public int maxBeatTimes = 2;

	public bool bBeaten;

	public static CustomerChat currentChat;

	public int specialBehavior;

	/// <summary>
	/// Set by special behavior 7 in HandleSocialWhileWaiting. UpdateWaiting reads it in the daily
	/// modes.
	/// </summary>
	public bool bShouldLeaveSinceDishNotOnMenu;

	public bool bAnimBeforeLeavePlayed { get; set; }

	/// <summary>
	/// Raised from OnGotAllDishes. OnGetAngry is raised on wait timeout, and OnPay is raised from
	/// Pay with the final total.
	/// </summary>
	public event GetServedHandler OnGetServed;

	public event GetAngryHandler OnGetAngry;

	public event PayHandler OnPay;

	/// <summary>
	/// Order matters here. specialBehavior and config must be set before CalcWaitTime, because that
	/// method reads the behavior's wait modifier and Personality. CreateComp reads Name and Config.
	/// Status is left untouched, so a fresh customer stays in prepare until Update moves it.
	/// </summary>
	public void Initialize(PeopleConfig conf, BattleMgr mgr, InstanceConfig.CustomerOccurance co)
	{
		beatTimes = 0;
		bBeaten = false;
		specialBehavior = co.specialBehavior;
		config = conf;
		battleMgr = mgr;
		CalcWaitTime(mgr.CurInstance.baseWaitTimeOfCustomer, co);
		CalcDishesWanted(co);
		CreateComp();
		dishWishType = co.dishWishType;
	}

	/// <summary>
	/// Goes straight to waiting, skipping prepare, moving and the greeting. config is not assigned
	/// here, so Name and the mood-ratio lookups avoid reading it only when specialBehavior is 99,
	/// unless config was set earlier.
	/// </summary>
	public void Initialize(BattleMgr mgr, InstanceConfig.CustomerOccurance co)
	{
		specialBehavior = co.specialBehavior;
		battleMgr = mgr;
		CalcWaitTime(mgr.CurInstance.baseWaitTimeOfCustomer, co);
		CalcDishesWanted(co);
		CreateComp();
		dishWishType = co.dishWishType;
		bWaiting = true;
		SetState(Status.waiting);
		comp.RefreshDishesWanted();
	}

	/// <summary>
	/// Only acts for specialBehavior 99. It swaps the shared takeOutScreen sprite to the closed
	/// image for the current shop type. The completion UI is shown only if at least one dish was
	/// received.
	/// </summary>
	private void CloseTakeOutBox()
	{
		if (IsTakeOutOrder)
		{
			SpriteRenderer screenRenderer = GameObject.Find("takeOutScreen").GetComponent<SpriteRenderer>();
			Sprite sprite = Resources.Load<Sprite>("Sprites/" + BattleMgr.Instance.CurrentShop.type + "/takeOutBox_close");
			screenRenderer.sprite = sprite;
			comp.CloseTakeOutBox();
			if (dishesGot.Count > 0)
			{
				BattleUIFrame.Instance.StartShowTakeOutComplete();
			}
			Logger.Log("外卖订单关闭， 播放离场动画");
		}
	}

	/// <summary>
	/// Arena battles take any empty slot, and other battles take the queue slot for queueId. If no
	/// slot is found, status stays prepare and timeInCurrentStatus stays above 1, so the next
	/// Update retries. The component is placed at the slot's in_path and given the slot position as
	/// its target.
	/// </summary>
	private void TryGotoWaitPos()
	{
		if (!(comp == null))
		{
			if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Arena)
			{
				SceneSlot sceneSlot = LevelInfo.FindEmptyCustomerSlot();
				if (sceneSlot != null)
				{
					comp.transform.position = sceneSlot.in_path.transform.position;
					comp.waitPos = sceneSlot.transform.position;
					comp.MySlot = sceneSlot;
					SetState(Status.moving);
				}
			}
			else
			{
				SceneSlot customerQueueSlot = LevelInfo.GetCustomerQueueSlot(queueId, BattleMgr.Instance.CustomerQueueCount);
				if (customerQueueSlot != null)
				{
					comp.transform.position = customerQueueSlot.in_path.transform.position;
					comp.waitPos = customerQueueSlot.transform.position;
					comp.MySlot = customerQueueSlot;
					SetState(Status.moving);
				}
			}
		}
	}

	/// <summary>
	/// A customer with nothing wanted goes straight to prepareToLeave. That state pays for whatever
	/// is in dishesGot.
	/// </summary>
	public void StartWait()
	{
		if (dishesWanted.Count > 0)
		{
			bWaiting = true;
			CalcInitialExpression();
			SetState(Status.waiting);
			HandleSocialWhileWaiting();
		}
		else
		{
			SetState(Status.prepareToLeave);
		}
	}

	/// <summary>
	/// In arena battles only the challenge greeting can appear, and the method returns before any
	/// special-behavior handling. Elsewhere dishWishType picks a greeting key. Types 1, 2 and any
	/// unlisted value yield empty text and no bubble. A positive specialBehavior then overrides the
	/// text with its configured dialogue.
	/// </summary>
	private void HandleSocialWhileWaiting()
	{
		if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Arena)
		{
			if (BattleMgr.Instance.CurInstance.challengeType == 1)
			{
				comp.ShowTalk(App.StringResCtrl.GetMutiText("customerText_helloChallenge1"));
			}
			return;
		}
		App.Game.DataMgr.GetDataSys(DataSys.User);
		string text = "";
		bool bDefaultTalk = true;
		if (dishWishType == 0)
		{
			text = App.StringResCtrl.GetMutiText("customerText_hello");
		}
		else if (dishWishType == 1 || dishWishType == 2)
		{
			text = "";
		}
		else if (dishWishType == 3)
		{
			text = App.StringResCtrl.GetMutiText("customerText_cheap");
		}
		else if (dishWishType == 10)
		{
			text = App.StringResCtrl.GetMutiText("customerText_order1");
		}
		else if (dishWishType == 11)
		{
			text = App.StringResCtrl.GetMutiText("customerText_order2");
		}
		else if (dishWishType == 12)
		{
			text = App.StringResCtrl.GetMutiText("customerText_order3");
		}
		else if (dishWishType == 13)
		{
			text = App.StringResCtrl.GetMutiText("customerText_order4");
		}
		if (specialBehavior > 0)
		{
			CustomerSpecialBehaviorConfig customerSpecialBehavior = App.Game.GDHolder.GetCustomerSpecialBehavior(specialBehavior);
			text = App.StringResCtrl.GetMutiText(customerSpecialBehavior.dialogue);
			bDefaultTalk = false;
			if (specialBehavior == 4)
			{
				// Behavior 4 passes its queueId and 5 to LoseCustomersInQueue, and shows a toast
				// only when the returned count is positive.
				int lostCount = BattleMgr.Instance.LoseCustomersInQueue(queueId, 5);
				if (lostCount > 0)
				{
					UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("sys_hint_customerFrightened"), lostCount));
				}
			}
			else if (specialBehavior == 7)
			{
				bShouldLeaveSinceDishNotOnMenu = false;
				// Behavior 7 stops at the first wanted dish whose id matches no menu entry's type.
				// A single missing dish is enough to set the leave flag.
				foreach (DishConfig dishWanted in dishesWanted)
				{
					bool bOnMenu = false;
					foreach (PBViewDish item in BattleMgr.Instance.CurrentShop.dishesOnMenu)
					{
						if (item.type == dishWanted.id)
						{
							bOnMenu = true;
						}
					}
					if (!bOnMenu)
					{
						Logger.LogYellow("不售卖 " + dishWanted.Name);
						bShouldLeaveSinceDishNotOnMenu = true;
						break;
					}
				}
			}
		}
		// An empty text means no talk bubble is shown.
		if (text.Length > 0)
		{
			comp.ShowTalk(text, bDefaultTalk);
		}
	}

	/// <summary>
	/// Activates the guide whose id is 60000 plus the behavior (behavior 4 gives 60004), unless
	/// that guide is done. Behavior 99 and non-positive behaviors are excluded.
	/// </summary>
	public void OnTalkVisible()
	{
		Logger.LogYellow("显示问候 " + specialBehavior);
		if (specialBehavior > 0 && specialBehavior != 99)
		{
			Logger.Log(Name + " is doing behavior " + specialBehavior);
			if (!App.Game.NewbieGuideMgr.IsGuideDone(60000 + specialBehavior))
			{
				App.Game.NewbieGuideMgr.ActiveGuides(60000 + specialBehavior);
			}
		}
	}

	private void CalcInitialExpression()
	{
		SetExpression(ExpressionType.Exp_Normal);
	}

	/// <summary>
	/// For specialBehavior 99 the existing scene object is reused: a CustomerComp is added only if
	/// missing, and its sprite is set to the open image. Otherwise a new character is built from
	/// Config at the origin and named after the customer, with a fixed name on one specific in-game
	/// day. Owner is assigned before Init.
	/// </summary>
	private void CreateComp()
	{
		GameObject gameObject = null;
		if (IsTakeOutOrder)
		{
			gameObject = GameObject.Find("takeOutScreen");
			comp = gameObject.GetComponent<CustomerComp>();
			if (comp == null)
			{
				comp = gameObject.AddComponent<CustomerComp>();
			}
			SpriteRenderer screenRenderer = gameObject.GetComponent<SpriteRenderer>();
			Sprite sprite = Resources.Load<Sprite>("Sprites/" + BattleMgr.Instance.CurrentShop.type + "/takeOutBox_open");
			screenRenderer.sprite = sprite;
		}
		else
		{
			gameObject = Char2D.CreateCharacterWithBodyParam(Vector3.zero, Config);
			comp = gameObject.AddComponent<CustomerComp>();
			comp.name = Name;
			comp.gameObject.name = Name;
			if (App.Game.World.Year == 1 && App.Game.World.Month == 1 && App.Game.World.Day == 2)
			{
				comp.gameObject.name = "顾客";
			}
		}
		comp.Owner = this;
		comp.Init();
	}

	/// <summary>
	/// Ids with no DishConfig are logged and skipped, so dishesWanted can end up shorter than
	/// co.dishesWanted. A single extra gift dish is added only during buy-and-give, for non-99
	/// customers, in one shop type.
	/// </summary>
	private void CalcDishesWanted(InstanceConfig.CustomerOccurance co)
	{
		dishesWanted.Clear();
		for (int i = 0; i < co.dishesWanted.Count; i++)
		{
			DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(co.dishesWanted[i]);
			if (dishConfig != null)
			{
				dishesWanted.Add(dishConfig);
				Logger.LogBattle(Name + " wants " + dishConfig.name);
			}
			else
			{
				Logger.LogError("cannot find dish " + co.dishesWanted[i] + " for customer " + Name);
			}
		}
		dishesWantedBackup.Clear();
		dishesWantedBackup.AddRange(dishesWanted);
		additionalDishesWanted.Clear();
		if (BattleMgr.Instance.IsDoingBuyAndGive && co.specialBehavior != 99 && BattleMgr.Instance.CurrentShop.type == 40003)
		{
			DishConfig giftDishConfig = App.Game.GDHolder.GetDishConfig(52001);
			additionalDishesWanted.Add(giftDishConfig);
		}
	}

	/// <summary>
	/// Each threshold is total*(1-ratio). Example: base 30, no special behavior, personality 2
	/// gives satisfied 30*0.75=22.5, normal 30*0.3=9 and bored 30*0.5=15.
	/// </summary>
	private void CalcWaitTime(float totalTime, InstanceConfig.CustomerOccurance co)
	{
		totalWaitTime = totalTime;
		if (specialBehavior > 0)
		{
			CustomerSpecialBehaviorConfig customerSpecialBehavior = App.Game.GDHolder.GetCustomerSpecialBehavior(specialBehavior);
			totalWaitTime *= customerSpecialBehavior.waitTimeModifier;
		}
		float satisfiedMoodRatio = GetSatisfiedMoodRatio();
		waitTimeSatisfied = totalWaitTime * (1f - satisfiedMoodRatio);
		float commonMoodRatio = GetCommonMoodRatio();
		waitTimeNormalMood = totalWaitTime * (1f - commonMoodRatio);
		float boredMoodRatio = GetBoredMoodRatio();
		waitTimeBored = totalWaitTime * (1f - boredMoodRatio);
		Logger.LogBattle("wait time for " + Name + " total " + totalWaitTime + " (s " + waitTimeSatisfied + ", n " + waitTimeNormalMood + ", b " + waitTimeBored + ")");
	}

	/// <summary>
	/// Returns 0.33 for specialBehavior 99 and for personalities outside 0 to 3.
	/// </summary>
	private float GetSatisfiedMoodRatio()
	{
		float result = 0.33f;
		if (!IsTakeOutOrder)
		{
			switch (Personality)
			{
			case 0:
				result = 0.33f;
				break;
			case 1:
				result = 0.5f;
				break;
			case 2:
				result = 0.25f;
				break;
			case 3:
				result = 0.15f;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 0.67 for specialBehavior 99 and for unlisted personalities.
	/// </summary>
	private float GetCommonMoodRatio()
	{
		float result = 0.67f;
		if (!IsTakeOutOrder)
		{
			switch (Personality)
			{
			case 0:
				result = 0.67f;
				break;
			case 1:
				result = 0.8f;
				break;
			case 2:
				result = 0.7f;
				break;
			case 3:
				result = 0.5f;
				break;
			}
		}
		return result;
	}

	private float GetBoredMoodRatio()
	{
		float result = 0.67f;
		if (!IsTakeOutOrder)
		{
			switch (Personality)
			{
			case 0:
				result = 0.6f;
				break;
			case 1:
				result = 0.7f;
				break;
			case 2:
				result = 0.5f;
				break;
			case 3:
				result = 0.4f;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Same table and default as GetBoredMoodRatio.
	/// </summary>
	private float GetSadMoodRatio()
	{
		float result = 0.67f;
		if (!IsTakeOutOrder)
		{
			switch (Personality)
			{
			case 0:
				result = 0.6f;
				break;
			case 1:
				result = 0.7f;
				break;
			case 2:
				result = 0.5f;
				break;
			case 3:
				result = 0.4f;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Re-setting the current state returns early, so each entry's side effects run once. comp is
	/// notified before those side effects.
	/// </summary>
	public void SetState(Status newState)
	{
		if (status == newState)
		{
			return;
		}
		last_status = status;
		status = newState;
		timeInCurrentStatus = 0f;
		if (comp != null)
		{
			comp.OnStatusChange();
		}
		// In the daily modes, entering prepareToLeave pays, closes the box for specialBehavior 99
		// and hides guide VFX. leaving frees the queue slot for non-99 customers. deactive removes
		// the customer from the manager.
		if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
		{
			if (newState == Status.prepareToLeave)
			{
				bAnimBeforeLeavePlayed = true;
				Pay();
				if (IsTakeOutOrder)
				{
					CloseTakeOutBox();
				}
				BattleUIFrame.Instance.ForceHideGuideVFX();
			}
			else if (newState == Status.leaving)
			{
				if (!IsTakeOutOrder)
				{
					battleMgr.ClearCustomerInQueueForModeDaily(queueId);
				}
			}
			else if (newState == Status.deactive)
			{
				bInteractiveStarted = false;
				BattleMgr.Instance.RemoveCustomer(this);
				// The specialBehavior 99 comp lives on the shared takeOutScreen scene object, so
				// only the queue entry is cleared and the object is kept.
				if (IsTakeOutOrder)
				{
					Logger.Log("=========外卖订单关闭，摧毁customer");
					battleMgr.ClearCustomerInTakeOutQueueForModeDaily();
				}
				else
				{
					UnityEngine.Object.Destroy(comp.gameObject);
					comp = null;
				}
			}
		}
		else if (newState == Status.prepareToLeave)
		{
			bAnimBeforeLeavePlayed = true;
			Pay();
		}
		else if (newState == Status.deactive)
		{
			BattleMgr.Instance.RemoveCustomer(this);
			if (comp != null)
			{
				UnityEngine.Object.Destroy(comp.gameObject);
				comp = null;
			}
		}
	}

	/// <summary>
	/// A repeated expression is ignored, so the mood texture is only set on a real change.
	/// </summary>
	public void SetExpression(ExpressionType exp)
	{
		if (expression == exp)
		{
			return;
		}
		last_expression = expression;
		expression = exp;
		if (comp != null)
		{
			comp.SetMoodTex((int)expression);
		}
	}

	/// <summary>
	/// Unlike SetExpression, it replays the animation even when fb equals the current feedback.
	/// </summary>
	public void StartFeedback(Feedback fb)
	{
		if (comp != null)
		{
			comp.PlayFeedbackAnim((int)fb);
		}
		last_feedBack = feedBack;
		feedBack = fb;
	}

	/// <summary>
	/// Time advances by a fixed 0.034 per call, not by frame delta. Prepare therefore ends after 30
	/// calls, since 30*0.034 is about 1.02, which exceeds 1.
	/// </summary>
	public void Update()
	{
		switch (CurState)
		{
		case Status.prepare:
			timeInCurrentStatus += 0.034f;
			if (timeInCurrentStatus > 1f)
			{
				TryGotoWaitPos();
			}
			break;
		case Status.waiting:
			UpdateWaiting();
			break;
		case Status.prepareToLeave:
			UpdatePrepareToLeave();
			break;
		}
	}

	/// <summary>
	/// The else-if chain lowers the mood by at most one level per call. Angry is never lowered
	/// further here.
	/// </summary>
	private void UpdateWaiting()
	{
		timeInCurrentStatus += 0.034f;
		float timeLeft = totalWaitTime - timeInCurrentStatus;
		if (App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52006 && timeInCurrentStatus > 1f && App.Game.NewbieGuideMgr.ActiveIndex == 8)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
		if (IsTakeOutOrder && !App.Game.NewbieGuideMgr.IsGuideDone(52011) && timeInCurrentStatus > 0.5f)
		{
			App.Game.NewbieGuideMgr.ActiveGuides(52011);
		}
		// Example: with the 22.5/9/15 thresholds and total 30, satisfied turns normal once 7.5 s
		// have elapsed.
		if (expression == ExpressionType.Exp_Satisfied && timeLeft <= waitTimeSatisfied)
		{
			SetExpression(ExpressionType.Exp_Normal);
		}
		else if (expression == ExpressionType.Exp_Normal && timeLeft <= waitTimeNormalMood)
		{
			SetExpression(ExpressionType.Exp_Bored);
		}
		else if (expression == ExpressionType.Exp_Bored && timeLeft <= waitTimeBored)
		{
			SetExpression(ExpressionType.Exp_Angry);
		}
		// On timeout the customer still passes through prepareToLeave, so it pays for any dishes
		// already received. The -1 reputation applies only in the Daily type and only when nothing
		// was served.
		if (timeInCurrentStatus > totalWaitTime)
		{
			bWaiting = false;
			if (!IsTakeOutOrder)
			{
				StartFeedback(Feedback.FAnim_Sayno);
				SetState(Status.prepareToLeave);
				if (dishesGot.Count == 0 && (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily))
				{
					ChangeReputation(-1);
				}
			}
			else
			{
				SetState(Status.prepareToLeave);
				if (dishesGot.Count == 0 && (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily))
				{
					ChangeReputation(-1);
				}
			}
			OnGetAngry();
		}
		else if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
		{
			// A behavior-7 customer flagged in HandleSocialWhileWaiting leaves after about 1.5 s
			// in the daily modes.
			if (timeInCurrentStatus > 1.5f && bShouldLeaveSinceDishNotOnMenu)
			{
				SetState(Status.prepareToLeave);
			}
		}
	}

	/// <summary>
	/// Advances the shared chat one line per call. Example: a scenario with 3 lines clears c1 and
	/// c2 when stepIndex becomes 4.
	/// </summary>
	public void RefreshChatWhileWaiting()
	{
		if (!IsTakeOutOrder && bInteractiveStarted)
		{
			currentChat.stepIndex++;
			if (currentChat.dialogText == null || currentChat.dialogText.ScenarioLines == null)
			{
				Logger.LogError("");
			}
			if (currentChat.stepIndex > currentChat.dialogText.ScenarioLines.Count)
			{
				currentChat.c1 = null;
				currentChat.c2 = null;
			}
		}
	}

	/// <summary>
	/// Waits about 2 s and until no newbie guide is running. specialBehavior 99 then goes straight
	/// to deactive, and other customers go to leaving.
	/// </summary>
	private void UpdatePrepareToLeave()
	{
		timeInCurrentStatus += 0.034f;
		if (timeInCurrentStatus > 2f && !App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			if (IsTakeOutOrder)
			{
				SetState(Status.deactive);
			}
			else
			{
				SetState(Status.leaving);
			}
		}
	}

	/// <summary>
	/// Dish type 0 is never wanted. Behavior 6 accepts any dish while a main dish remains. Main
	/// dishes are checked before additional ones.
	/// </summary>
	public bool IsDishWanted(int dishType)
	{
		if (dishType == 0)
		{
			return false;
		}
		if (specialBehavior == 6 && dishesWanted.Count > 0)
		{
			return true;
		}
		bool result = false;
		for (int i = 0; i < dishesWanted.Count; i++)
		{
			if (dishesWanted[i].id == dishType)
			{
				result = true;
				break;
			}
		}
		if (!result && additionalDishesWanted.Count > 0)
		{
			for (int j = 0; j < additionalDishesWanted.Count; j++)
			{
				if (additionalDishesWanted[j].id == dishType)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Flow: the dish is matched against main dishes first, then against additional dishes, and is
	/// refused otherwise. A main-dish serve moves the Dish into dishesGot, which Pay later prices.
	/// An additional dish is only removed, so it is never charged.
	/// </summary>
	public bool FeedWithDishDirectly(int dishType, Dish dish = null, bool bNeedFeedback = true)
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if (!bWaiting)
		{
			return false;
		}
		if (dishesWanted.Count == 0 && additionalDishesWanted.Count == 0)
		{
			return false;
		}
		int index = -1;
		for (int i = 0; i < dishesWanted.Count; i++)
		{
			if (dishesWanted[i].id == dishType)
			{
				index = i;
				break;
			}
		}
		// Behavior 5 accepts only the first wanted dish. A later match is rejected with a talk
		// bubble, while no match falls through to the other branches.
		if (specialBehavior == 5)
		{
			if (index > 0)
			{
				comp.ShowTalk(App.StringResCtrl.GetMutiText("customerText_notAccept1"));
				return false;
			}
		}
		else if (specialBehavior == 6)
		{
			index = 0;
		}
		// A dish that is not a main dish falls through to the additional-dish branch below.
		if (index >= dishesWanted.Count)
		{
			index = -1;
		}
		DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(dishType);
		if (index >= 0)
		{
			if (dish == null)
			{
				dish = new Dish();
				dish.CompleteWithoutComp(dishConfig);
			}
			// If TryServe fails, nothing is removed and the method returns false after a surprise
			// animation.
			if (!dish.TryServe())
			{
				StartFeedback(Feedback.FAnim_Surprise);
				return false;
			}
			dishesWanted.RemoveAt(index);
			dishesGot.Add(dish);
			if (comp != null)
			{
				comp.RefreshDishesWanted();
			}
			// Finishing the main dishes while a gift remains only refreshes the extra-dish
			// display, and does not end the visit.
			if (dishesWanted.Count == 0)
			{
				if (additionalDishesWanted.Count == 0)
				{
					OnGotAllDishes();
				}
				else
				{
					comp.RefreshAdditionalDishes();
				}
			}
			else
			{
				OnGotOneDish();
			}
			// Both branches bump ComboCount and reset timeLastAssignFood. The first serve also
			// raises bWaitingNextCombo. The combo popup appears from a count of 2.
			if ((BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter) && dataSysUser.viewUser.bCombo)
			{
				if (!BattleMgr.Instance.bWaitingNextCombo)
				{
					BattleMgr.Instance.bWaitingNextCombo = true;
					BattleMgr.Instance.timeLastAssignFood = 0f;
					BattleMgr.Instance.ComboCount++;
					if (BattleMgr.Instance.ComboCount > 1)
					{
						comp.ShowCombo(BattleMgr.Instance.ComboCount);
					}
				}
				else
				{
					Logger.Log("检测到连击");
					BattleMgr.Instance.ComboCount++;
					BattleMgr.Instance.timeLastAssignFood = 0f;
					if (BattleMgr.Instance.ComboCount > 1)
					{
						comp.ShowCombo(BattleMgr.Instance.ComboCount);
					}
				}
			}
			return true;
		}
		if (additionalDishesWanted.Count > 0)
		{
			index = -1;
			for (int i = 0; i < additionalDishesWanted.Count; i++)
			{
				if (additionalDishesWanted[i].id == dishType)
				{
					index = i;
					break;
				}
			}
			if (index >= 0)
			{
				additionalDishesWanted.RemoveAt(index);
				if (additionalDishesWanted.Count == 0 && dishesWanted.Count == 0)
				{
					OnGotAllDishes();
				}
				else
				{
					comp.RefreshAdditionalDishes();
				}
				return true;
			}
		}
		// A refused dish shows a toast with its name and the refuse animation only when
		// bNeedFeedback is true.
		if (bNeedFeedback)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("battle_notWanted") + dishConfig.Name);
			StartFeedback(Feedback.FAnim_Refuse);
		}
		return false;
	}

	public bool FeedWithDish(Dish dish, bool bNeedFeedback = true)
	{
		return FeedWithDishDirectly(dish.Type, dish, bNeedFeedback);
	}

	/// <summary>
	/// Only customers still waiting are charged. It shows no leave effect and does not change
	/// state.
	/// </summary>
	public void PayWhenShopClosed()
	{
		if (status == Status.waiting)
		{
			Pay(bShowEffect: false);
		}
	}

	/// <summary>
	/// Each dish's instance price gets a popularity bonus, floor(price*(1+coefficient)), so 10 with
	/// 0.25 becomes 12. A non-99 special behavior scales the total by payModifier. A 99 order with
	/// any dish adds 2.
	/// </summary>
	private void Pay(bool bShowEffect = true)
	{
		InstanceConfig curInstance = BattleMgr.Instance.CurInstance;
		int totalPrice = 0;
		foreach (Dish item in dishesGot)
		{
			int price = curInstance.GetDishPrice(item.Config.id);
			float cofficient;
			if (App.Game.World.IsDishPopular(item.Config.id, out cofficient))
			{
				price = Mathf.FloorToInt(price * (1f + cofficient));
			}
			totalPrice += price;
		}
		if (specialBehavior > 0 && !IsTakeOutOrder)
		{
			CustomerSpecialBehaviorConfig customerSpecialBehavior = App.Game.GDHolder.GetCustomerSpecialBehavior(specialBehavior);
			totalPrice = Mathf.FloorToInt(totalPrice * customerSpecialBehavior.payModifier);
		}
		else if (IsTakeOutOrder && dishesGot.Count > 0)
		{
			totalPrice += 2;
		}
		// Only one promotion applies, in this priority. A discount turns 25 into floor(20.0)=20.
		if (BattleMgr.Instance.IsDoingAllFree)
		{
			totalPrice = 0;
		}
		else if (BattleMgr.Instance.IsDoingDiscount)
		{
			totalPrice = Mathf.FloorToInt(totalPrice * 0.8f);
		}
		else if (BattleMgr.Instance.IsDoingBuyAndGive)
		{
			totalPrice = Mathf.FloorToInt(totalPrice * 0.8f);
		}
		Logger.LogBattle(Name + " pay " + totalPrice);
		// Shop income is recorded for Daily and Arena but not Daily_ReEnter. OnPay fires in every
		// mode.
		if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
		{
			BattleMgr.Instance.CurrentShop.lastDayIncome += totalPrice;
			BattleMgr.Instance.CurrentShop.thisMonthIncome += totalPrice;
			BattleMgr.Instance.CurrentShop.IncreaseTotalIncome(totalPrice);
		}
		else if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Arena)
		{
			BattleMgr.Instance.CurrentShop.lastDayIncome += totalPrice;
			BattleMgr.Instance.CurrentShop.thisMonthIncome += totalPrice;
			BattleMgr.Instance.CurrentShop.IncreaseTotalIncome(totalPrice);
		}
		this.OnPay(totalPrice);
		payPrice = totalPrice;
		if (totalPrice > 0 && comp != null)
		{
			comp.ShowPayVfx(totalPrice);
		}
		// reputationDelta is the last value stored by ChangeReputation. In OnGotAllDishes, Pay
		// runs through SetState before that method's own ChangeReputation call.
		if (bShowEffect)
		{
			comp.ShowLeaveEffect(reputationDelta, payPrice);
		}
	}

	/// <summary>
	/// The mood rises one level, and Satisfied stays unchanged. Reputation is awarded only in the
	/// Daily type.
	/// </summary>
	private void OnGotAllDishes()
	{
		Logger.LogBattle(Name + " get ALL dishes");
		App.SndMgr.Play("snd_got_all_dish");
		bWaiting = false;
		StartFeedback(Feedback.FAnim_Great);
		SetState(Status.prepareToLeave);
		switch (expression)
		{
		case ExpressionType.Exp_Normal:
			SetExpression(ExpressionType.Exp_Satisfied);
			break;
		case ExpressionType.Exp_Bored:
			SetExpression(ExpressionType.Exp_Normal);
			break;
		case ExpressionType.Exp_Angry:
			SetExpression(ExpressionType.Exp_Bored);
			break;
		}
		OnGetServed();
		if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
		{
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			if (!IsTakeOutOrder && comp != null)
			{
				int talkIndex = UnityEngine.Random.Range(1, 5);
				string mutiText = App.StringResCtrl.GetMutiText("customerText_bye_great" + talkIndex);
				comp.ShowTalk(mutiText);
			}
			int reputation = 1;
			int skillBonus = 0;
			// Only employees that exist, can work and have mood level 1 or more contribute.
			// characterId 0 uses the player's own role config.
			foreach (PBShopEmployeeSlot employeeSlot in BattleMgr.Instance.CurrentShop.employeeSlots)
			{
				if (employeeSlot.employee == null || !employeeSlot.employee.CanWork() || employeeSlot.employee.GetMoodLevel() < 1)
				{
					continue;
				}
				PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(employeeSlot.employee.characterId);
				if (employeeSlot.employee.characterId == 0)
				{
					peopleConfig = dataSysUser.viewUser.myRole;
				}
				if (peopleConfig == null)
				{
					Logger.LogError("错误！找不到雇员信息");
					continue;
				}
				for (int i = 0; i < peopleConfig.skills.Count; i++)
				{
					int skillId = peopleConfig.skills[i];
					// skillLevel is indexed in parallel with peopleConfig.skills, so both lists
					// must stay aligned.
					int skillLevel = employeeSlot.employee.skillLevel[i];
					SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(skillId, skillLevel);
					if (skillConfig != null && skillConfig.effectType == GameConfig.ManageSkillEffectType.change2GetMoreReputation && Sandbox.World.Dice((int)(skillConfig.effectParam1 * 100f)))
					{
						skillBonus += (int)skillConfig.effectParam2;
					}
				}
			}
			// Example: base 1 plus two successful skill rolls of effectParam2 1 gives 3. Negative
			// bonuses are clamped at 0, and a successful charm roll then adds 1.
			reputation = Mathf.Max(0, reputation + skillBonus);
			if (Mathf.Abs(skillBonus) > 0)
			{
				Logger.LogYellow("由于技能，口碑为：" + reputation);
			}
			if (Sandbox.World.Dice(dataSysUser.GetExtraReputationFromCharm()))
			{
				reputation++;
			}
			ChangeReputation(reputation);
		}
		if (App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52006 || App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52011)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
	}

	/// <summary>
	/// Applies the delta to the user's data for the current shop. It also updates the running total
	/// for the GUI message and stores the delta for Pay's leave effect.
	/// </summary>
	private void ChangeReputation(int delta)
	{
		(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).ChangeReputation(BattleMgr.Instance.CurrentShop, delta);
		totalReputationGot += delta;
		QuickParamMsg quickParamMsg = new QuickParamMsg("BattleEarnReputationMsg");
		quickParamMsg._int = totalReputationGot;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
		reputationDelta = delta;
	}

	public void Move2Side()
	{
		comp.Move2Side();
	}

	/// <summary>
	/// Extends totalWaitTime by 5 s. The mood thresholds are not recomputed, so they stay fixed in
	/// seconds of time left.
	/// </summary>
	private void OnGotOneDish()
	{
		StartFeedback(Feedback.FAnim_Nod);
		switch (expression)
		{
		case ExpressionType.Exp_Normal:
			SetExpression(ExpressionType.Exp_Satisfied);
			break;
		case ExpressionType.Exp_Bored:
			SetExpression(ExpressionType.Exp_Normal);
			break;
		case ExpressionType.Exp_Angry:
			SetExpression(ExpressionType.Exp_Bored);
			break;
		}
		totalWaitTime += 5f;
	}

	/// <summary>
	/// Reads the last entry of dishesGot, so it needs at least one served dish.
	/// </summary>
	private void HandleSpicyTalk()
	{
		Dish dish = dishesGot[dishesGot.Count - 1];
		if (comp != null)
		{
			comp.ShowDishSpicyTalk(dish);
		}
		Logger.LogBattle(Name + " want spicy " + config.spicy + " and dish got is " + dish.Spicy);
	}

	/// <summary>
	/// Costs 1 reputation and sends the customer away angry. beatTimes is not changed here.
	/// </summary>
	public void GotBeaten()
	{
		bBeaten = true;
		ChangeReputation(-1);
		GUIMsg gUIMsg = new GUIMsg("ClickOnBeatBtnMsg");
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(gUIMsg);
		SetExpression(ExpressionType.Exp_Angry);
		SetState(Status.prepareToLeave);
	}

	public void Pause(bool bPause)
	{
		if (comp != null)
		{
			comp.Pause(bPause);
		}
	}

	public void OnBattleQuit()
	{
		if (comp != null)
		{
			comp.HideBubble();
		}
	}

	public int Personality => config.personality;

	public string Name
	{
		get
		{
			if (IsTakeOutOrder)
			{
				return "外卖";
			}
			return config.Name;
		}
	}

	public PeopleConfig Config => config;

	public CustomerComp Comp => comp;

	public bool IsWaiting => bWaiting;

	public Status CurState => status;

	public ExpressionType CurExpression => expression;

	public Feedback CurFeedBack => feedBack;

	/// <summary>
	/// Only meaningful within one state, since the timer resets on each change. Example: total 30
	/// with 6 s elapsed gives 0.8.
	/// </summary>
	public float WaitTimeLeftRatio => (totalWaitTime - timeInCurrentStatus) / totalWaitTime;

	/// <summary>
	/// specialBehavior 99 marks this kind of order, and many branches above switch on it.
	/// </summary>
	public bool IsTakeOutOrder => specialBehavior == 99;

	public Vector3 Position => comp.Pos;
}
