/*
 * Runs a scripted three-question quiz between two NPC contestants and the player, as a chain of
 * NPC dialogs. procedureIdx selects the step: the intro dialog, then the three contestant
 * introductions. Each question then gets a number dialog leading to ShowQuestion and a
 * correct-answer dialog leading to ShowResult, and step 8 does the scoring. Each dialog's callback
 * continues the chain, while StartProcedure itself advances procedureIdx only at steps 0 and 8.
 * Each player answer arrives as ChatAnswerMsg and adds a random answer for both NPCs.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class QuizContestFrame : GUIFrame
{
    public static QuizContestFrame Instance;
    /// <summary>
    /// Counts the questions already shown. ShowQuestion increments it after sending the index, so
    /// while a question is being answered it is one past that question.
    /// </summary>
    public int currentQuestionId;
    public int procedureIdx;
    public int correctAnswerId;
    public int[] contestants = new int[3];
    public List<ChatQuizConfig> questionList = new List<ChatQuizConfig>();
    /// <summary>
    /// These three lists run in parallel, one entry per answered question, and step 8 reads them by
    /// question index.
    /// </summary>
    public List<int> playerAnswers = new List<int>();
    public List<int> npc1Answers = new List<int>();
    public List<int> npc2Answers = new List<int>();
    /// <summary>
    /// Runs from 1 to 3 during the introductions, and reaching 4 ends them.
    /// </summary>
    public int currentContestantId = 1;


    public QuizContestFrame(int id) : base(id)
    {
        if(Instance == null)
            Instance = this;

        needBlurScene = false;
        haveShowAnimation = false;
        bFadeBeforeActive = false;
        needResBarType = ENeedResBarType.eNotNeed;
        needHelpBtn = false;
    }

    public override void Active()
    {
        base.Active();
        contestants[0] = 18001;
        contestants[1] = 18002;
        contestants[2] = 0;
        procedureIdx = 0;
        currentQuestionId = 0;

        //随机选一题key
        questionList.Clear();
        currentContestantId = 1;

        // The first question comes from category 3 and is always added, since the list was just
        // cleared. The loop then draws from category 2, up to 1000 times, looking for two distinct
        // questions.
        ChatQuizConfig firstQuestion = App.Game.GDHolder.GetRandomChatQuizByCategory(3);
        if (!questionList.Contains(firstQuestion))
        {
            questionList.Add(firstQuestion);
        }

        for (int i = 0; questionList.Count < 3 && i < 1000; i++)
        {
            ChatQuizConfig cfg = App.Game.GDHolder.GetRandomChatQuizByCategory(2);
            if (!questionList.Contains(cfg))
            {
                questionList.Add(cfg);
            }
        }

        // If too few distinct questions turned up, the remainder comes from category 2 with no
        // duplicate check, so the list always ends with three entries.
        int newNeed = 3 - questionList.Count;
        if (newNeed > 0)
        {
            for (int i = 0; i < newNeed; i++)
            {
                ChatQuizConfig cfg = App.Game.GDHolder.GetRandomChatQuizByCategory(2);
                questionList.Add(cfg);
            }
        }

        playerAnswers.Clear();
        npc1Answers.Clear();
        npc2Answers.Clear();

        App.SndMgr.PlayBkMusic("snd_bgm_battle1");
    }

    public override void DeActive()
    {
        base.DeActive();
        int season = App.Game.World.GetCurrentSeason();
        App.SndMgr.PlayBkMusic("snd_bgm_1");
    }

    public override void OnActivated()
    {
        base.OnActivated();
        StartProcedure();
    }

    //procedure
    public void StartProcedure()
    {
        if(procedureIdx == 0)
        {
            // Step 0 shows the opening dialog and advances to step 1 before the dialog closes, and
            // the dialog's callback re-enters this method.
            UIUtil.ShowNPCDialog(9201 , GameConfig.foodAssoPeopleType , StartProcedure , 0 , false );
            procedureIdx++;
        }
        else if(procedureIdx == 1)
        {
            ShowContestant();
        }
        else if (procedureIdx == 2)
        {
            // Steps 2, 4 and 6 announce the question number as currentQuestionId + 1, then show
            // the question.
            int questionId = currentQuestionId + 1;
            UIUtil.ShowNPCDialog(string.Format(App.StringResCtrl.GetMutiText("dlg_quiz_quizNumber"),questionId), GameConfig.foodAssoPeopleType, ShowQuestion, 0, false);
        }
        else if(procedureIdx == 3)
        {
            // Steps 3, 5 and 7 reveal the answer to the question just shown. After the first
            // question, currentQuestionId is 1, so index 0 is used.
            int lastQuestionId = currentQuestionId - 1;
            correctAnswerId = questionList[lastQuestionId].GetCorrectAnswer();
            string answer = ChatQuizConfig.GetAnswerString(correctAnswerId);
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_quiz_correntAnswer") + answer , GameConfig.foodAssoPeopleType, ShowResult, 0, false);
        }
        else if(procedureIdx == 4)
        {
            int questionId = currentQuestionId + 1;
            UIUtil.ShowNPCDialog(string.Format(App.StringResCtrl.GetMutiText("dlg_quiz_quizNumber"), questionId), GameConfig.foodAssoPeopleType, ShowQuestion, 0, false);
        }
        else if (procedureIdx == 5)
        {
            int lastQuestionId = currentQuestionId - 1;
            correctAnswerId = questionList[lastQuestionId].GetCorrectAnswer();
            string answer = ChatQuizConfig.GetAnswerString(correctAnswerId);
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_quiz_correntAnswer") + answer , GameConfig.foodAssoPeopleType, ShowResult, 0, false);
        }
        else if (procedureIdx == 6)
        {
            int questionId = currentQuestionId + 1;
            UIUtil.ShowNPCDialog(string.Format(App.StringResCtrl.GetMutiText("dlg_quiz_quizNumber"), questionId), GameConfig.foodAssoPeopleType, ShowQuestion, 0, false);
        }
        else if (procedureIdx == 7)
        {
            int lastQuestionId = currentQuestionId - 1;
            correctAnswerId = questionList[lastQuestionId].GetCorrectAnswer();
            string answer = ChatQuizConfig.GetAnswerString(correctAnswerId);
            UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_quiz_correntAnswer") + answer, GameConfig.foodAssoPeopleType, ShowResult, 0, false);
        }
        else if (procedureIdx == 8)
        {
            // Each correct answer is worth 10 points; scores[0] and scores[1] belong to the NPCs
            // and scores[2] to the player. With three questions the best score is 0, 10, 20 or 30,
            // and those four values select the result text.
            int[] scores = new int[3];
            for (int i = 0; i < questionList.Count; i++)
            {
                int correctAnswer = questionList[i].GetCorrectAnswer();
                int s1 = (npc1Answers[i] == correctAnswer) ? 10 : 0;
                scores[0] += s1;
                int s2 = (npc2Answers[i] == correctAnswer) ? 10 : 0;
                scores[1] += s2;
                int s3 = (playerAnswers[i] == correctAnswer) ? 10 : 0;
                scores[2] += s3;
            }

            // The best score among all three contestants decides the outcome, not only the
            // player's. For example, an NPC at 20 and the player at 0 still give result3 and the
            // prize path.
            int maxScore = -1;
            for (int i = 0; i < scores.Length; i++)
            {
                if (maxScore < scores[i])
                {
                    maxScore = scores[i];
                }
            }

            string msg = "";
            if (maxScore <= 0)
            {
                msg = App.StringResCtrl.GetMutiText("dlg_quiz_result1");
            }
            else if (maxScore == 10)
            {
                msg = App.StringResCtrl.GetMutiText("dlg_quiz_result2");
            }
            else if (maxScore == 20)
            {
                msg = App.StringResCtrl.GetMutiText("dlg_quiz_result3");
            }
            else if (maxScore == 30)
            {
                msg = App.StringResCtrl.GetMutiText("dlg_quiz_result4");
            }

            // A positive best score leads to the prize dialog and then the prize UI, while zero
            // goes straight to the goodbye dialog.
            if (maxScore > 0)
            {
                UIUtil.ShowNPCDialog(msg, GameConfig.foodAssoPeopleType, ShowPrize, 0, false);
            }
            else
            {
                UIUtil.ShowNPCDialog(msg, GameConfig.foodAssoPeopleType, ShowEnd, 0, false);
            }

            procedureIdx++;
        }
    }

    void ShowPrize()
    {
        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_quiz_givePrize"), GameConfig.foodAssoPeopleType, ShowPrizeUI, 0, false);
    }
    void ShowPrizeUI()
    {
        CallWapperFunction("ShowPrizeUI", null);
    }

    public void ShowEnd()
    {
        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_quiz_bye"), GameConfig.foodAssoPeopleType, Quit, 0, false);
        // The world's quiz contest flag is cleared while the goodbye dialog shows, and Quit runs
        // after that dialog.
        App.Game.World.currentWorldEffect.quizContest = false;
    }

    void ShowResult()
    {
        CallWapperFunction("ShowResult", correctAnswerId);
    }

    void Quit()
    {
        EventEntranceFrame.Instance.OnQuizContestQuit();
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.QuizContestFrame, false);
    }    

    void ShowContestant()
    {
        UIUtil.ShowNPCDialog(string.Format(App.StringResCtrl.GetMutiText("dlg_quiz_peopleNumber"), currentContestantId), GameConfig.foodAssoPeopleType, ShowContestantUI, 0, false);
    }

    /// <summary>
    /// Shows contestant currentContestantId, then introduces the next one. After the third, it
    /// moves procedureIdx to 2 and continues the chain.
    /// </summary>
    void ShowContestantUI()
    {
        CallWapperFunction("ShowContestant", currentContestantId);
        currentContestantId++;
        if (currentContestantId > 3)
        {
            procedureIdx++;
            StartProcedure();
        }
        else
        {
            ShowContestant();
        }
    }

    void ShowQuestion()
    {
        // The wrapper receives the zero-based index before the counter moves, so the first
        // question is sent as 0 and currentQuestionId becomes 1.
        CallWapperFunction("ShowQuestion", currentQuestionId);
        currentQuestionId++;
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("ExitMsg"), HandleExitMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ChatAnswerMsg"), HandleChatAnswerMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ExitMsg"), HandleExitMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ChatAnswerMsg"), HandleChatAnswerMsg);
    }

    void HandleExitMsg(GUIMsg msg)
    {
        if(!IsActive)
            return;

        // Exiting reactivates the main UI before closing this frame, skipping the goodbye step and
        // the EventEntranceFrame notice.
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.QuizContestFrame, false);
    }

    void HandleChatAnswerMsg(GUIMsg msg)
    {
        // One answer a question: taps after it are ignored until the next question shows.
        if (!IsActive || playerAnswers.Count == currentQuestionId)
            return;

        // The count only equals currentQuestionId once the shown question has an answer. After
        // question one shows, 0 versus 1 accepts one tap, then 1 versus 1 blocks further taps;
        // before any question, both are 0.
        QuickParamMsg paramMsg = msg as QuickParamMsg;
        playerAnswers.Add(paramMsg._int);
        // Random.Range with ints excludes the upper bound, so each NPC answer is 1, 2 or 3.
        npc1Answers.Add(UnityEngine.Random.Range(1, 4));
        npc2Answers.Add(UnityEngine.Random.Range(1, 4));
        Logger.Log("answer!");

        CallWapperFunction("DoAnswer", paramMsg._int);

    }
}
