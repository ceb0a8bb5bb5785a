/*
 * Runs a turn-based chef contest against an NPC. Activation resets scores, marks the contest done
 * and saves, builds nine distinct dishes for the shop's theme, and copies them into the question
 * pool. Button messages narrow the pool by exclusion, let the questioner pick a dish and a
 * difficulty, and confirm a question. The view wrapper, reached through CallWapperFunction,
 * handles answers, and StartRound begins each round and ends the contest once every remaining
 * question has been used.
 */
using System;
using System.Collections.Generic;
using Sandbox;
using System.Linq;

public class ChefContestFrame : GUIFrame
{
    public static ChefContestFrame Instance;
    /// <summary>
    /// Number of dishes drawn into the contest pool.
    /// </summary>
    private int totalDishCount = 9;

    public List<int> allDishes = new List<int>();
    public List<int> questions = new List<int>();
    public List<int> usedQuestions = new List<int>();

    public List<Reward> rewards = new List<Reward>();

	public PeopleConfig other;
	public PeopleConfig player;
	public int theme;

	/// <summary>
	/// -1 means nothing is chosen yet; StartRound resets both each round, and HandleQuestionMsg
	/// refuses to proceed until both are set.
	/// </summary>
	public int currentQuestionId;
	public int currentHardness;
	
	public int playerScore;
	public int otherScore;

    public bool bQuestionBack;

    public bool bPlayerQuestion = false;

    public int result = 0;

    /// <summary>
    /// True from confirming a question until the next StartRound, and blocks dish and difficulty
    /// changes in the meantime.
    /// </summary>
    bool bWaitingAnswer = false;

    public ChefContestFrame(int id)
        : base(id)
    {
        if (Instance == null)
        {
            Instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        bFadeBeforeActive = false;
        needResBarType = ENeedResBarType.eNotNeed;
        needHelpBtn = false;
    }

    public override void Active()
    {
        base.Active();

		currentQuestionId = -1;
		currentHardness = -1;
		playerScore = 0;
		otherScore = 0;
        bQuestionBack = false;
		bPlayerQuestion = false;
        bWaitingAnswer = false;
		
		DataSysUser du = App.Game.DataMgr.GetDataSys (DataSys.User) as DataSysUser;
		// The flag is saved at activation, so the contest counts as done even if the player leaves
		// early.
		du.viewUser.bDone_chefContest = true;
		SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
		
		BuildState bs = App.Game.GameStateMgr.ActiveState as BuildState;
		// The theme is the type of the shop that the active BuildState is running.
		theme = bs.currentShop.type;
		
		rewards.Clear();
		
		foreach (int reward in other.chefContestRewards)
		{
			Reward r = new Reward ();
			r.rewardType = reward;
			// Each reward in the opponent's list is granted with a count of 3.
			r.rewardCount = 3;
			rewards.Add (r);
		}
		
		allDishes.Clear ();
		
		player = du.viewUser.myRole;
		
		List<int> allDishOfTheme = new List<int> ();
		// Only the player's dishes matching the theme are kept, while the opponent's learned
		// dishes below are added without that filter; both loops skip duplicates.
		foreach (DishLearned d in player.dishesLearned)
		{
			if (allDishOfTheme.Contains(d.dishId))
				continue;
			
			DishConfig dc = App.Game.GDHolder.GetDishConfig(d.dishId);
			
			if (dc == null || dc.shopID != theme)
				continue;
			
			allDishOfTheme.Add (d.dishId);
		}

	    foreach (DishLearned d in other.dishesLearned)
		{
			if (allDishOfTheme.Contains(d.dishId))
				continue;
			
			allDishOfTheme.Add (d.dishId);
		}
		
		// With fewer than nine candidates, all of them are used and distinct random dish ids fill
		// the rest, for example six candidates plus three random ones. Otherwise nine distinct
		// candidates are drawn at random, and Random.Range excludes its upper bound.
		if (allDishOfTheme.Count < totalDishCount)
		{
			allDishes.AddRange(allDishOfTheme);

			while (allDishes.Count < totalDishCount)
			{
				int dishId = App.Game.GDHolder.GetRandomDishID ();

				if (!allDishes.Contains(dishId))
					allDishes.Add(dishId);
			}
		}
		else
		{
			
			while (allDishes.Count < totalDishCount)
			{
				int dishIdx = UnityEngine.Random.Range(0, allDishOfTheme.Count);
				int dishId = allDishOfTheme[dishIdx];
				if (!allDishes.Contains(dishId))
				    allDishes.Add (dishId);
			}
		}
		
		questions.Clear ();
		
		// The pool starts as all nine dishes; exclusions remove entries from questions, while
		// allDishes keeps the full set.
		questions.AddRange (allDishes);
		
		usedQuestions.Clear();

		App.SndMgr.PlayBkMusic("snd_bgm_battle1");
    }

    public override void DeActive()
    {
        base.DeActive();
		App.Game.World.GetCurrentSeason();
		App.SndMgr.PlayBkMusic("snd_bgm_1");

        DataSysUser du = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Adds 1 to daily task 20 on every exit from the frame.
		du.UpdateDailyTaskStatus(20, 1);
        

		EventEntranceFrame.Instance.RefreshChefContest();
    }

    public override void OnActivated()
    {
        base.OnActivated();
        CallWapperFunction("OnActivated");
    }

    /// <summary>
    /// Linear search of the full nine-dish set, which includes excluded dishes.
    /// </summary>
    bool ContainDish(int dishId)
    {
        bool ret = false;
        foreach (int dish in allDishes)
        {
            if (dish == dishId)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    #region Register Function
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("EndContestMsg"), HandleCloseMsg);


		mgr.RegisterHandler(SysUtil.StringToHash("excludeDishMsg"), HandleExcludeDishMsg);

		mgr.RegisterHandler(SysUtil.StringToHash("SelectDishMsg"), HandleSelectDishMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("selectHardnessMsg"), HandleSelectHardnessMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("QuestionMsg"), HandleQuestionMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("AnswerMsg"), HandleAnswerMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("GiveupMsg"), HandleGiveupMsg);

        mgr.RegisterHandler(SysUtil.StringToHash("QuestionBackMsg"), HandleQuestionBackMsg);

    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("EndContestMsg"), HandleCloseMsg);

		mgr.UnRegisterHandler(SysUtil.StringToHash("excludeDishMsg"), HandleExcludeDishMsg);

		mgr.UnRegisterHandler(SysUtil.StringToHash("SelectDishMsg"), HandleSelectDishMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("selectHardnessMsg"), HandleSelectHardnessMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("QuestionMsg"), HandleQuestionMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("AnswerMsg"), HandleAnswerMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("GiveupMsg"), HandleGiveupMsg);

        mgr.UnRegisterHandler(SysUtil.StringToHash("QuestionBackMsg"), HandleQuestionBackMsg);
    }

    void HandleQuestionMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        if (currentHardness < 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseHardness"));
            return;
        }

        if (currentQuestionId < 0)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseSubject"));
            return;
        }

        // Confirming locks selection and records the dish as used, and StartRound counts these
        // entries to detect the end.
        bWaitingAnswer = true;

        usedQuestions.Add (currentQuestionId);

        CallWapperFunction("OnConfirmQuestion");
    }

    void HandleAnswerMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        CallWapperFunction("OnAnswer");
    }

    void HandleGiveupMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        CallWapperFunction("OnGiveup");
    }

    void HandleQuestionBackMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        CallWapperFunction("OnQuestionBack");
    }

    void HandleCloseMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.ChefContestFrame);
    }

	void HandleExcludeDishMsg(GUIMsg msg)
	{
		if (!IsActive) return;

		int dishId = ((QuickParamMsg)msg)._int;

        // Exclusion stops once five questions remain; starting from nine, this path can remove at
        // most four.
        if (Instance.questions.Count == 5)
        {
            return;
        }

		int delIndex = -1;
		for (int i = 0; i < questions.Count; i++)
		{
			if (questions[i] == dishId)
			{
				delIndex = i;
                CallWapperFunction("ExcludeDish", dishId);
				break;
			}
		}

		// An id not in the pool leaves delIndex at -1 and does nothing; a match removes the dish,
		// reports it, and then calls the view's WaitingForNPCExclude.
		if (delIndex >= 0)
		{
			DishConfig dcfg = App.Game.GDHolder.GetDishConfig(dishId);
			
			questions.RemoveAt(delIndex);

			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_excludeSubjectDone") + dcfg.Name);

            CallWapperFunction("WaitingForNPCExclude");
		}
	}

    void HandleSelectDishMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        // Dish and difficulty picks are accepted only on the player's turn as questioner and
        // before a question is confirmed.
        if (!bPlayerQuestion)
        {
            return;
        }

        if (bWaitingAnswer)
        {
            return;
        }
		
		int dishId = ((QuickParamMsg)msg)._int;

        // A dish already asked in this contest is refused with a notice.
        if (usedQuestions.Contains(dishId))
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_subjectAsked"));
            return;
        }

		int index = -1;
		for (int i = 0; i < questions.Count; i++)
		{
			if (questions[i] == dishId)
			{
				index = i;
				break;
			}
		}
		
        // index is the dish's position in the remaining questions and is passed to the view's
        // OnSelectQuestion.
        currentQuestionId = questions[index];

        CallWapperFunction("OnSelectQuestion", index);
		
    }

    void HandleSelectHardnessMsg(GUIMsg msg)
    {
        if (!IsActive) return;

        if (!bPlayerQuestion)
        {
            return;
        }

        if (bWaitingAnswer)
        {
            return;
        }

		int hardness = ((QuickParamMsg)msg)._int;
		
		currentHardness = hardness;
		
        CallWapperFunction("OnSelectHardness", hardness);
    }
    #endregion

	public void StartRound(bool bPlayerStart)
	{
		bWaitingAnswer = false;

		// The contest ends when the used count equals the remaining pool; with five questions
		// left, the next StartRound after the fifth confirmed question ends it. result is 1 for a
		// player win, 0 for a tie and -1 for a loss.
		if (usedQuestions.Count == questions.Count)
		{
			if (playerScore > otherScore)
				result = 1;
			else if (playerScore == otherScore)
				result = 0;
			else
				result = -1;
			
            CallWapperFunction("ShowResult", result);
			
			return;
		}

        string notify = bPlayerStart ? "sys_hint_setSubjectBySelf" : "sys_hint_setSubjectByOther";

        notify = App.StringResCtrl.GetMutiText(notify);

        UIUtil.ShowToast(notify);

	    // bPlayerStart decides who sets the question this round; choices are cleared and the
	    // view's difficulty is reset before the matching start view is shown.
	    bPlayerQuestion = bPlayerStart;
		
		currentQuestionId = -1;
		currentHardness = -1;
		
        CallWapperFunction("ResetHardness");
		
		if (bPlayerStart)
		{
            CallWapperFunction("ShowPlayerStart");
		}
		else
		{
            CallWapperFunction("ShowNPCStart");
		}
	}
}
