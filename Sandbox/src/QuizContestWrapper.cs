/*
 * Drives the quiz contest screen: it shows contestants and questions, reveals each contestant's
 * pick, marks who was right, then scores everyone, awards prizes and shows a closing dialog. All
 * quiz state lives on QuizContestFrame.Instance and is only read here, except that procedureIdx is
 * advanced. The answer and result steps hand control back to the frame one second later through
 * PendingNextProcedure, while the prize step leads to the exit dialog instead. In peoples, slots
 * 0, 1 and 2 show NPC 1, NPC 2 and the player.
 */
using UnityEngine;

public class QuizContestWrapper : MonoBehaviour
{
	public GameObject chatQuizGroup;
	public UILabel lb_quizText;
	public InteractCmdItem[] chatAnswerItems;
	public GameObject answerReultGroup;
	public GameObject peopleGroup;
	public ContestantItem[] peoples;
	public GameObject exitBtnGroup;
	public GameObject[] prizeGroup;
	public UILabel[] lb_prizeNames;
	public UILabel[] lb_prizeCounts;
	private ChatQuizConfig chatQuizCfg;
	private string exitString;
	public UILabel[] lb_localizations;

	private void InitLocalizationLabels()
	{
		for (int i = 0; i < lb_localizations.Length; i++)
		{
			// Each label's own text is used as a lookup key and replaced with its localized text,
			// so this should run only once per label.
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	private void Awake()
	{
		InitLocalizationLabels();
		chatQuizGroup.SetActive(false);
	}

	private void ShowContestant(int contestantId)
	{
		// Contestant ids are 1-based, so id 3 uses slot 2 of both contestants and peoples. A
		// contestants entry of 0 stands for the player, whose own role is shown.
		int slot = contestantId - 1;
		int peopleId = QuizContestFrame.Instance.contestants[slot];
		PeopleConfig people;
		if (peopleId == 0)
		{
			people = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myRole;
		}
		else
		{
			people = App.Game.GDHolder.GetPeopleConfig(peopleId);
		}
		peoples[slot].gameObject.SetActive(true);
		peoples[slot].Init(people);
	}

	private void ShowQuestion(int questionId)
	{
		chatQuizGroup.SetActive(true);
		chatQuizCfg = QuizContestFrame.Instance.questionList[questionId];
		lb_quizText.text = chatQuizCfg.QuizText;
		UIUtil.DoTweenScale(chatQuizGroup, 1.5f, 1f, 0.2f, 0.1f, 1f, null);
		SetChatItem(chatQuizCfg.Answer1, 1);
		SetChatItem(chatQuizCfg.Answer2, 2);
		SetChatItem(chatQuizCfg.Answer3, 3);
	}

	private void HideChatAnswers()
	{
		chatQuizGroup.SetActive(false);
	}

	private void SetChatItem(string txt, int idx)
	{
		// Options are 1-based: idx 2 fills chatAnswerItems[1] with option 2's prefix plus the
		// answer text. cmdID 2 lets the item report that option, and ResetBgColor clears any
		// highlight from the previous question.
		InteractCmdItem interactCmdItem = chatAnswerItems[idx - 1];
		string answerString = ChatQuizConfig.GetAnswerString(idx);
		interactCmdItem.cmdName.text = answerString + txt;
		interactCmdItem.cmdID = idx;
		interactCmdItem.ResetBgColor();
		interactCmdItem.bChatAnswer = true;
	}

	private void CheckAnswerCorrect(int correctId, int idx)
	{
		// idx names both an answer option and a contestant slot, so one call highlights option idx
		// if it is correct and marks contestant idx as right or wrong. Example: if correctId is 2
		// and the player answered 2, the call with idx 3 leaves option 3 plain but shows the
		// player as correct.
		InteractCmdItem interactCmdItem = chatAnswerItems[idx - 1];
		ContestantItem contestantItem = peoples[idx - 1];
		int givenAnswer = 0;
		if (idx == 1)
		{
			givenAnswer = QuizContestFrame.Instance.npc1Answers[QuizContestFrame.Instance.currentQuestionId - 1];
		}
		else if (idx == 2)
		{
			givenAnswer = QuizContestFrame.Instance.npc2Answers[QuizContestFrame.Instance.currentQuestionId - 1];
		}
		else if (idx == 3)
		{
			givenAnswer = QuizContestFrame.Instance.playerAnswers[QuizContestFrame.Instance.currentQuestionId - 1];
		}
		if (idx == correctId)
		{
			interactCmdItem.HighLight();
		}
		contestantItem.ShowResult(givenAnswer == correctId);
	}

	private void DoAnswer(int answerId)
	{
		Logger.Log("处理答案反馈: " + answerId);
		DoAnswerForChat(answerId);
	}

	private void DoAnswerForChat(int answerId)
	{
		peoples[2].ShowAnswer(answerId);
		peoples[0].ShowAnswer(QuizContestFrame.Instance.npc1Answers[QuizContestFrame.Instance.currentQuestionId - 1]);
		peoples[1].ShowAnswer(QuizContestFrame.Instance.npc2Answers[QuizContestFrame.Instance.currentQuestionId - 1]);
		// Invoke finds the method by name, so renaming PendingNextProcedure breaks this call and
		// the one in ShowResult.
		Invoke("PendingNextProcedure", 1f);
	}

	private void ShowResult(int correctAnswer)
	{
		CheckAnswerCorrect(correctAnswer, 1);
		CheckAnswerCorrect(correctAnswer, 2);
		CheckAnswerCorrect(correctAnswer, 3);
		Invoke("PendingNextProcedure", 1f);
	}

	private void PendingNextProcedure()
	{
		QuizContestFrame.Instance.procedureIdx++;
		QuizContestFrame.Instance.StartProcedure();
	}

	private void ShowPrizeUI()
	{
		int[] scores = new int[3];
		// Each contestant gets one point per correct answer, so the answer arrays must hold at
		// least as many entries as questionList.
		for (int i = 0; i < QuizContestFrame.Instance.questionList.Count; i++)
		{
			int correctAnswer = QuizContestFrame.Instance.questionList[i].GetCorrectAnswer();
			int point = (QuizContestFrame.Instance.npc1Answers[i] == correctAnswer) ? 1 : 0;
			scores[0] += point;
			point = ((QuizContestFrame.Instance.npc2Answers[i] == correctAnswer) ? 1 : 0);
			scores[1] += point;
			point = ((QuizContestFrame.Instance.playerAnswers[i] == correctAnswer) ? 1 : 0);
			scores[2] += point;
		}
		int type = 0;
		for (int j = 0; j < 3; j++)
		{
            // Only contestants with at least one point get a prize panel, always labeled X1. Only
            // the player's reward id (j == 2) is kept for the bag.
            if (scores[j] > 0)
            {
                prizeGroup[j].SetActive(true);
                int rewardType = GetRewardType(scores[j]);
                BagItemConfig bagItemConfig = App.Game.GDHolder.GetBagItemConfig(rewardType);
                lb_prizeNames[j].text = bagItemConfig.Name;
                lb_prizeCounts[j].text = "X1";
                if (j == 2)
                {
                    type = rewardType;
                }
            }
		}
		exitString = GetPlayerRewardDialog(scores[2]);
		if (scores[2] > 0)
		{
			DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			dataSysUser.AddBagItem(type, 1);
			dataSysUser.OnGetNewItem(type, 1);
		}
		Invoke("PendingShowExitDialog", 1.5f);
	}

	private int GetRewardType(int score)
	{
		// Scores outside 1 to 3 return 0. A score of 1 picks a random food item from a random
		// travel city, so two contestants who each score 1 may get different items.
		int result = 0;
		if (score == 1)
		{
			int randomTravelCity = App.Game.GDHolder.GetRandomTravelCity();
			BagItemConfig randomFoodForTravelCity = App.Game.GDHolder.GetRandomFoodForTravelCity(randomTravelCity);
			result = randomFoodForTravelCity.id;
		}
		else if (score == 2)
		{
			result = 114003;
		}
		else if (score == 3)
		{
			result = 114001;
		}
		return result;
	}

	private string GetPlayerRewardDialog(int score)
	{
		// Dialog keys are offset by one: score 0 reads qc_dlg_1 and score 3 reads qc_dlg_4.
		int dialogIndex = score + 1;
		return App.StringResCtrl.GetMutiText("qc_dlg_" + dialogIndex);
	}

	private void PendingShowExitDialog()
	{
		UIUtil.ShowNPCDialog(exitString, 0, new CommonDlg.ProcessConfirm(PendingQuit), 0, false);
	}

	private void PendingQuit()
	{
		QuizContestFrame.Instance.ShowEnd();
	}
}
