/*
 * Drives the UI of a cooking contest between the player and an opponent, and reads and writes the
 * match state held on ChefContestFrame.Instance. On activation it shows all dishes and an intro
 * dialog. Dishes are then struck from the question list until five remain, and the question step
 * fills the question slots and starts rounds. In each round one side sets a dish and hardness, and
 * the other answers, gives up or passes the question back; scores change only through
 * PlayerGetScore and OtherGetScore. Delays use Invoke with method names as strings, so those
 * methods must keep their names. The result step shows closing dialogs and sends an end-of-contest
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sandbox;

public class ChefContestWrapper : MonoBehaviour
{
    // 以下是分段过程UI元素
    public GameObject playerDialogueGroup;
    public UILabel lb_playerDialogue;
    public TweenScale ts_playerDialogue;
    public NPCAvatarItem playerImg;
    public UISlider playerHp;
    public UILabel lb_playerHp;

    public GameObject otherDialogueGroup;
    public UILabel lb_otherDialogue;
    public TweenScale ts_otherDialogue;
    public NPCAvatarItem otherImg;
    public UISlider otherHp;
    public UILabel lb_otherHp;

    // 以下是排除菜式UI元素
    public GameObject excludeGroup;
    public DishItem[] excludeOptions;

    // 以下是出题 & 应答UI元素
    public GameObject questionGroup;
    public DishItem[] questions;
    public UISprite[] hardnesses;

    public UILabel lb_selectedQuestion;
    public UILabel lb_selectedLevel;

    public GameObject btnGroup;
    public GameObject btn_question;
    public GameObject btn_answer;
    public GameObject btn_giveup;
    public GameObject btn_questionBack;

    /// <summary>
    /// Labels whose design-time text is a string key; at Start that key is replaced with the
    /// localized text.
    /// </summary>
    public UILabel[] lb_localizations;

    private void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; ++i)
        {
            // The label's current text is the lookup key, so a second run would look up text that
            // is already translated.
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    void Start()
    {
        InitLocalizationLabels();
    }

    void OnActivated()
    {
        RefreshScore();

        excludeGroup.SetActive(true);

        // Options are filled by position, so excludeOptions needs at least as many entries as
        // allDishes; any extra options are not initialised here.
        for (int i = 0; i < ChefContestFrame.Instance.allDishes.Count; ++i )
        {
            int dishId = ChefContestFrame.Instance.allDishes[i];
            excludeOptions[i].Init(dishId);
        }

        playerImg.Init(ChefContestFrame.Instance.player, 2);
        otherImg.Init(ChefContestFrame.Instance.other, 2);

        playerDialogueGroup.SetActive(false);
        otherDialogueGroup.SetActive(false);

        btnGroup.SetActive(false);

        // The intro template takes the player's name as {0} and the opponent's as {1};
        // OnPrelogueFinished runs once the dialog closes.
        UIUtil.ShowNPCDialog(String.Format(App.StringResCtrl.GetMutiText("dlg_chefContest_beforeStart"), ChefContestFrame.Instance.player.Name, ChefContestFrame.Instance.other.Name),
            GameConfig.foodAssoPeopleType, OnPrelogueFinished, 0, true);
    }

    private void OnPrelogueFinished()
    {
        ShowPlayerDialogue(App.StringResCtrl.GetMutiText("dlg_chefContest_which2Exclude"));
    }

    /// <summary>
    /// Only marks matching options with the error icon; removing the dish from the question list is
    /// left to the caller.
    /// </summary>
    private void ExcludeDish(int dishId)
    {
        for (int i = 0; i < excludeOptions.Length; ++i)
        {
            if (excludeOptions[i].DishId == dishId)
                excludeOptions[i].ShowIndicator("ErrorIcon");
        }
    }

    private void ShowPlayerDialogue(string text)
    {
        playerDialogueGroup.SetActive(true);
        lb_playerDialogue.text = text;
        ts_playerDialogue.ResetToBeginning();
        ts_playerDialogue.PlayForward();

        // Hides the bubble after 2 seconds through Invoke by name, so renaming
        // PendingHidePlayerDialog silently stops the hide.
        Invoke("PendingHidePlayerDialog", 2.0f);
    }

    private void PendingHidePlayerDialog()
    {
        playerDialogueGroup.SetActive(false);
    }

    private void ShowOtherDialogue(string text)
    {
        otherDialogueGroup.SetActive(true);
        lb_otherDialogue.text = text;
        ts_otherDialogue.ResetToBeginning();
        ts_otherDialogue.PlayForward();

        Invoke("PendingHideOtherDialog", 2.0f);
    }

    private void PendingHideOtherDialog()
    {
        otherDialogueGroup.SetActive(false);
    }

    /// <summary>
    /// Hands the strike to the opponent: it shows the opponent's line, blocks input, and 2 seconds
    /// later PendingNPCExclude removes a dish.
    /// </summary>
    private void WaitingForNPCExclude()
    {
        ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg2"));

        EnableCollider(false);

        PendingHidePlayerDialog();
        Invoke("PendingNPCExclude", 2.0f);
    }

    private void PendingNPCExclude()
    {
        // The opponent strikes the first remaining question it has not learned, and picks one at
        // random only if it knows them all. Example: with questions [7, 9, 12] and other.dishes
        // holding 7 and 12, dish 9 is struck.
        int struckDish = -1;

        foreach (int tmp in ChefContestFrame.Instance.questions)
        {
            if (ChefContestFrame.Instance.other.dishes.Contains(tmp) == false)
            {
                struckDish = tmp;
                break;
            }
        }

        if (struckDish < 0)
        {
            int i = UnityEngine.Random.Range(0, ChefContestFrame.Instance.questions.Count);

            struckDish = ChefContestFrame.Instance.questions[i];
        }

        // List.Remove drops only the first matching entry.
        ChefContestFrame.Instance.questions.Remove(struckDish);

        DishConfig cfg = App.Game.GDHolder.GetDishConfig(struckDish);

        ExcludeDish(struckDish);
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_excludeSubjectDone") + cfg.Name);

        // Striking stops when exactly five questions remain; otherwise the turn goes back to the
        // player with input re-enabled.
        if (ChefContestFrame.Instance.questions.Count == 5)
        {
            // Input stays blocked until EndExcludeStep turns it back on a second later.
            Invoke("EndExcludeStep", 1.0f);
        }
        else
        {
            ShowPlayerDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg2"));

            PendingHideOtherDialog();

            EnableCollider(true);
        }
    }

    private void EndExcludeStep()
    {
        EnableCollider(true);

        excludeGroup.SetActive(false);
        UIUtil.ShowNPCDialog(App.StringResCtrl.GetMutiText("dlg_chefContest_start"), GameConfig.foodAssoPeopleType, StartQuestionStep, 0, true);
    }


    /// <summary>
    /// Fills each question slot with a remaining dish and the player's own proficiency level for
    /// it, using 0 for an unlearned dish, then starts the first round with true.
    /// </summary>
    private void StartQuestionStep()
    {
        questionGroup.SetActive(true);

        DataSysUser userDS = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        for (int i = 0; i < ChefContestFrame.Instance.questions.Count; ++i)
        {
            int dishId = ChefContestFrame.Instance.questions[i];

            DishLearned learned = userDS.viewUser.GetDishLearnStatus(dishId);

            int proficiency = 0;
            if (learned != null)
            {
                proficiency = GameConfig.GetDishProficencyLevel(learned.proficiency);
            }

            questions[i].Init(dishId, proficiency);
        }

        ChefContestFrame.Instance.StartRound(true);
    }

    /// <summary>
    /// Player's turn to set a question: only the question button shows, and the selection labels go
    /// back to their prompts.
    /// </summary>
    private void ShowPlayerStart()
    {
        btnGroup.SetActive(true);

        btn_question.SetActive(true);
        btn_answer.SetActive(false);
        btn_questionBack.SetActive(false);
        btn_giveup.SetActive(false);

        lb_selectedQuestion.text = App.StringResCtrl.GetMutiText("chefContest_chhoseSubject");
        lb_selectedLevel.text = App.StringResCtrl.GetMutiText("chefContest_chooseHardness");
    }

    /// <summary>
    /// Player's turn to answer. The pass-back button shows only when the argument is true:
    /// NPCThinkQuestion passes false after the opponent has already returned the question, and
    /// NPCQuestion passes true.
    /// </summary>
    private void ShowPlayerAnswer(bool bQuestionBack)
    {
        btnGroup.SetActive(true);

        btn_question.SetActive(false);
        btn_answer.SetActive(true);
        btn_questionBack.SetActive(bQuestionBack);
        btn_giveup.SetActive(true);
    }

    /// <summary>
    /// Ticks the chosen slot and every slot whose dish is already used, and clears the others. The
    /// loop indexes the frame's question list by the length of the questions array, so both must be
    /// the same size.
    /// </summary>
    private void OnSelectQuestion(int idx)
    {
        for (int i = 0; i < questions.Length; ++i)
        {
            int dishId = ChefContestFrame.Instance.questions[i];

            if (i == idx || ChefContestFrame.Instance.usedQuestions.Contains(dishId) == true)
            {
                questions[i].ShowIndicator("ui_checker_yes");
            }
            else
            {
                questions[i].HideIndicator();
            }
        }

        DishConfig cfg = App.Game.GDHolder.GetDishConfig(ChefContestFrame.Instance.questions[idx]);

        lb_selectedQuestion.text = App.StringResCtrl.GetMutiText("chefContest_curSubject") + " " + cfg.Name;
    }

    /// <summary>
    /// Tints the sprite at idx and whitens the rest; the label shows idx + 1, so idx 2 reads as
    /// level 3.
    /// </summary>
    private void OnSelectHardness(int idx)
    {
        for (int i = 0; i < questions.Length; ++i)
        {
            if (i == idx)
            {
                hardnesses[i].color = GameConfig.cookSkillColorCode;
            }
            else
            {
                hardnesses[i].color = Color.white;
            }
        }

        int level = idx + 1;

        lb_selectedLevel.text = App.StringResCtrl.GetMutiText("chefContest_curHardness") + level;
    }

    private void ResetHardness()
    {
        for (int i = 0; i < questions.Length; ++i)
        {
            hardnesses[i].color = Color.white;
        }
    }

    /// <summary>
    /// Each score shows as the number followed by the localized score suffix.
    /// </summary>
    private void RefreshScore()
    {
        lb_playerHp.text = ChefContestFrame.Instance.playerScore + App.StringResCtrl.GetMutiText("mf_score");
        lb_otherHp.text = ChefContestFrame.Instance.otherScore + App.StringResCtrl.GetMutiText("mf_score");
    }

    private void OtherGetScore( int delta )
    {
        ChefContestFrame.Instance.otherScore += delta;
        RefreshScore();
    }

    private void PlayerGetScore( int delta )
    {
        ChefContestFrame.Instance.playerScore += delta;
        RefreshScore();
    }

    /// <summary>
    /// Locks in the player's question: it clears any earlier pass-back flag, hides the buttons,
    /// blocks input and lets NPCThinkQuestion judge after 2 seconds.
    /// </summary>
    private void OnConfirmQuestion()
    {
        ChefContestFrame.Instance.bQuestionBack = false;

        btnGroup.SetActive(false);

        ShowPlayerDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg5") );
        ShowOtherDialogue("emm...");
        
        EnableCollider(false);

        Invoke("NPCThinkQuestion", 2.0f);
    }

    /// <summary>
    /// The opponent answers correctly when it has learned the dish at a proficiency level of at
    /// least the hardness; level 3 against hardness 2 succeeds, and an unlearned dish never does.
    /// </summary>
    private void NPCThinkQuestion()
    {
        DishLearned learned = ChefContestFrame.Instance.other.GetDishLearnStatus(ChefContestFrame.Instance.currentQuestionId);

        bool bOtherWin = false;

        if (learned != null && GameConfig.GetDishProficencyLevel(learned.proficiency) >= ChefContestFrame.Instance.currentHardness)
        {
            bOtherWin = true;
        }

        if (bOtherWin == true)
        {
            ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg1"));

            // A correct opponent answer earns 10, and the next round starts with false.
            OtherGetScore(10);

            ChefContestFrame.Instance.StartRound(false);
        }
        else
        {
            // On a miss, a true World.Dice(50) makes the opponent return the question, and the
            // player must then answer without a pass-back option; otherwise the player gets 10.
            if ( World.Dice(50) == true )
            {
                ChefContestFrame.Instance.bQuestionBack = true;

                ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg3"));

                ShowPlayerAnswer(false);

            }
            else
            {
                ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg4"));

                PlayerGetScore(10);

                ChefContestFrame.Instance.StartRound(true);
            }
        }

        // Input is re-enabled on every branch.
        EnableCollider(true);
    }

    /// <summary>
    /// Judges a question the player passed back. The rule is the same as NPCThinkQuestion, but a
    /// correct answer is worth 30 and the opponent cannot pass it back again.
    /// </summary>
    private void NPCThinkQuestionNoBack()
    {
        DishLearned learned = ChefContestFrame.Instance.other.GetDishLearnStatus(ChefContestFrame.Instance.currentQuestionId);

        bool bOtherWin = false;

        if (learned != null && GameConfig.GetDishProficencyLevel(learned.proficiency) >= ChefContestFrame.Instance.currentHardness)
        {
            bOtherWin = true;
        }

        if (bOtherWin == true)
        {
            ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg1"));

            OtherGetScore(30);

            ChefContestFrame.Instance.StartRound(false);
        }
        else
        {
            ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg4"));

            PlayerGetScore(10);

            ChefContestFrame.Instance.StartRound(true);
        }

        EnableCollider(true);
    }

    /// <summary>
    /// Opponent's turn to set a question: it hides the buttons, blocks input and runs NPCQuestion
    /// after 2 seconds.
    /// </summary>
    private void ShowNPCStart()
    {
        btnGroup.SetActive(false);

        EnableCollider(false);

        Invoke("NPCQuestion", 2.0f);
    }

    private void NPCQuestion()
    {
        // Only dishes not yet in usedQuestions can be chosen; the pick is marked both current and
        // used.
        List<int> unusedList = new List<int>();

        for (int i = 0; i < ChefContestFrame.Instance.questions.Count; ++i )
        {
            int dishId = ChefContestFrame.Instance.questions[i];

            if (ChefContestFrame.Instance.usedQuestions.Contains(dishId) == false)
            {
                unusedList.Add(dishId);
            }
        }

        int idx = UnityEngine.Random.Range(0, unusedList.Count);

        int questionId = unusedList[idx];

        ChefContestFrame.Instance.currentQuestionId = questionId;
        ChefContestFrame.Instance.usedQuestions.Add(questionId);

        // Finds the slot position of the chosen dish for OnSelectQuestion; the first match wins.
        idx = -1;
        for (int i = 0; i < ChefContestFrame.Instance.questions.Count; ++i)
        {
            if (ChefContestFrame.Instance.questions[i] == questionId)
            {
                idx = i;
                break;
            }
        }

        OnSelectQuestion(idx);

        DishLearned learned = ChefContestFrame.Instance.other.GetDishLearnStatus(ChefContestFrame.Instance.currentQuestionId);

        // Hardness starts from the opponent's own level for the dish, or 1 when it has not learned
        // it.
        int minProfi = 1;

        if ( learned != null )
        {
            minProfi = GameConfig.GetDishProficencyLevel(learned.proficiency);
        }

        if (World.Dice(50) == true)
        {
            int maxProfi = GameConfig.GetMaxProficencyLevel();

            // The int overload of Random.Range excludes its upper bound, so with min 2 and max 5
            // the hardness is 2, 3 or 4.
            ChefContestFrame.Instance.currentHardness = UnityEngine.Random.Range(minProfi, (maxProfi));
        }
        else
        {
            ChefContestFrame.Instance.currentHardness = minProfi;
        }

        OnSelectHardness(ChefContestFrame.Instance.currentHardness);

        // Cleared so that a correct answer from the player is worth 10, not 30.
        ChefContestFrame.Instance.bQuestionBack = false;

        ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg5"));

        ShowPlayerAnswer(true);

        EnableCollider(true);
    }


    /// <summary>
    /// The player succeeds by the same rule as the opponent: a learned proficiency level at least
    /// the hardness. Success earns 30 after a pass-back and 10 otherwise. A failure only shows a
    /// toast and leaves the buttons up, so the player can still give up or pass back.
    /// </summary>
    private void OnAnswer()
    {
        DishLearned learned = ChefContestFrame.Instance.player.GetDishLearnStatus(ChefContestFrame.Instance.currentQuestionId);

        bool bOtherWin = false;

        if (learned != null && GameConfig.GetDishProficencyLevel(learned.proficiency) >= ChefContestFrame.Instance.currentHardness)
        {
            bOtherWin = true;
        }

        if (bOtherWin == true)
        {
            ShowPlayerDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg1"));

            if (ChefContestFrame.Instance.bQuestionBack == true)
            {
                PlayerGetScore(30);
            }
            else
            {
                PlayerGetScore(10);
            }

            ChefContestFrame.Instance.StartRound(true);
        }
        else
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_dontKnowAnswer"));
        }
    }

    /// <summary>
    /// Giving up gives the opponent 10, and the next round starts with false.
    /// </summary>
    private void OnGiveup()
    {
        ShowPlayerDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg4"));

        OtherGetScore(10);

        ChefContestFrame.Instance.StartRound(false);
    }

    /// <summary>
    /// Returns the opponent's question; NPCThinkQuestionNoBack judges it after 2 seconds while
    /// input is blocked.
    /// </summary>
    private void OnQuestionBack()
    {
        ChefContestFrame.Instance.bQuestionBack = true;

        ShowPlayerDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg3"));

        btnGroup.SetActive(false);

        EnableCollider(false);

        Invoke("NPCThinkQuestionNoBack", 2.0f);
    }


    /// <summary>
    /// A result of 1 shows the player's win line, 0 shows a separate line, and any other value
    /// shows the win line in the opponent's bubble; QuitContest follows 3 seconds later.
    /// </summary>
    private void ShowResult(int result)
    {
        btnGroup.SetActive(false);

        if (result == 1)
        {
            ShowPlayerDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg6"));
        }
        else if (result == 0)
        {
            ShowPlayerDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg7"));
        }
        else
        {
            ShowOtherDialogue(App.StringResCtrl.GetMutiText("chefContest_dlg6"));
        }

        Invoke("QuitContest", 3.0f);
    }

    /// <summary>
    /// The same result codes pick the closing text; result 1 and any other nonzero value share one
    /// template with the winner's name formatted in.
    /// </summary>
    private void QuitContest()
    {
        string str = "";

        if (ChefContestFrame.Instance.result == 1)
        {
            str = App.StringResCtrl.GetMutiText("chefContest_dlg12");
            str = string.Format(str, ChefContestFrame.Instance.player.Name);
        }
        else if (ChefContestFrame.Instance.result == 0)
        {
            str = App.StringResCtrl.GetMutiText("chefContest_dlg11");
        }
        else
        {
            str = App.StringResCtrl.GetMutiText("chefContest_dlg12");
            str = string.Format(str, ChefContestFrame.Instance.other.Name);
        }

        UIUtil.ShowNPCDialog(str, GameConfig.foodAssoPeopleType, this.OnResultTextFinished, 0, false);
    }


    private void OnResultTextFinished()
    {
        string str = "";

        if (ChefContestFrame.Instance.result == 1)
        {
            str = App.StringResCtrl.GetMutiText("chefContest_dlg8");

            // Only result 1 records contest progress, keyed by the opponent's id.
            DataSysUser userDS = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            userDS.SetChefContestProgress(ChefContestFrame.Instance.other.id);
        }
        else if (ChefContestFrame.Instance.result == 0)
        {
            str = App.StringResCtrl.GetMutiText("chefContest_dlg9");
        }
        else
        {
            str = App.StringResCtrl.GetMutiText("chefContest_dlg10");
        }

        UIUtil.ShowNPCDialog(str, 0, OnConfirmQuitContest, 0, false );
    }


    private void OnConfirmQuitContest()
    {
        // Every result path ends here by sending EndContestMsg through the GUI message manager.
        QuickParamMsg msg = new QuickParamMsg("EndContestMsg");
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
    }

    //------------------------------
    // 本来UICamera是通过 Event System的 Event Trigger检测到物体（通常只是Collider） 来触发UI的，
    // 现在改用NGUI的Notification检测机制，意味着当窗口被遮挡后也会有点中的问题，在这个情况下，将可能impact其他窗口的点中机制

    // 直接禁用整个UI箱子的所有Collider
    private void EnableCollider(bool bEnable)
    {
        // Turns on or off every BoxCollider under the object named "UI Root", inactive ones
        // included; if no such object exists, nothing changes.
        GameObject UIRoot = GameObject.Find("UI Root");

        if (UIRoot != null)
        {
            BoxCollider[] boxCollisions = UIRoot.GetComponentsInChildren<BoxCollider>(true);

            foreach (BoxCollider tmp in boxCollisions)
            {
                // Colliders whose parent holds a UIPanel at depth 500 are skipped and keep their
                // current state.
                UIPanel panel = tmp.transform.parent.gameObject.GetComponent<UIPanel>();

                if (panel != null && panel.depth == 500)
                {
                    // 对话框ui已经有自己合适的屏蔽机制，这里没必要再去
                }
                else
                {
                    tmp.enabled = bEnable;
                }
            }
        }
    }


}
