/*
 * Shows the survey questions held in QueryFrame's static state, records the chosen option, and
 * posts all answers to a server. QueryFrame requests ShowNextQuestion and RefreshAnswer by name.
 * UploadAnswers is reached through the static instance when the survey closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using MiniJSON;
using UnityEngine.Networking;

public class QueryWrapper : MonoBehaviour {
    public static QueryWrapper instance = null;
    /// <summary>
    /// 疑问的题目内容
    /// </summary>
    public UILabel quizLabel;

    /// <summary>
    /// 选项
    /// </summary>
    public List<UILabel> answerLabels = new List<UILabel>();

    /// <summary>
    /// 按钮消息
    /// </summary>
    public QuickMsgItem btnMsg;

    /// <summary>
    /// 查看是否是最后一题
    /// </summary>
    public UILabel btnLabel;

	void Start () 
    {
        // The first question appears as soon as the panel starts, using the curQuizId of 0 set by
        // QueryFrame.Active.
        ShowNextQuestion();
        instance = this;
	}

    void ShowNextQuestion()
    {
        QueryConfig cfg = QueryFrame.allQuestions[QueryFrame.curQuizId];
        quizLabel.text = cfg.quizText;
        // Every label is reset to black and filled from the config, and labels beyond the
        // question's option count are blanked.
        for (int i = 0; i < answerLabels.Count; i++)
        {
            UILabel answerLabel = answerLabels[i];
            answerLabel.color = Color.black;
            if (i < cfg.answers.Count)
            {
                answerLabel.text = cfg.answers[i];
            }
            else
            {
                answerLabel.text = "";
            }
        }

        // After the increment, curQuizId points one past the shown question, so curQuizId - 1 is
        // that question's answer slot. When it reaches the question count, the button is changed
        // to send BtnCloseMsg and its text changes, so the next press ends the survey.
        QueryFrame.curQuizId++;
        if (QueryFrame.curQuizId >= QueryFrame.allQuestions.Count)
        {
            btnMsg.msgname = "BtnCloseMsg";
            btnLabel.text = "完成问卷";
        }
    }

    void RefreshAnswer(int answerId)
    {
        for (int i = 0; i < answerLabels.Count; i++)
        {
            UILabel answerLabel = answerLabels[i];
            // Only the label matching answerId is highlighted and recorded. An answerId outside
            // the label range clears every highlight and stores nothing.
            if (i == answerId)
            {
                answerLabel.color = Color.blue;
                QueryFrame.answers[QueryFrame.curQuizId - 1] = answerId;
                Logger.LogYellow("选择了答案" + answerId);
            }
            else
            {
                answerLabel.color = Color.black;
            }
        }
    }

    public void UploadAnswers()
    {
        StartCoroutine(Upload());
    }
    
    IEnumerator Upload()
    {
        WWWForm form = new WWWForm();
        // The answers go out as a JSON array in a form field named list. For example, [2,0,-1]
        // means three questions with the last one unanswered.
        string arrayStr = Json.Serialize(QueryFrame.answers);
        form.AddField("list", arrayStr);
        // SANDBOX_SURVEY_URL, or else SANDBOX_SERVER_URL + "cooksubmit", points the upload at the
        // run's own server; with neither set it goes to the address written here.
        string url = System.Environment.GetEnvironmentVariable("SANDBOX_SURVEY_URL");
        string serverUrl = System.Environment.GetEnvironmentVariable("SANDBOX_SERVER_URL");
        if (string.IsNullOrEmpty(url))
        {
            url = string.IsNullOrEmpty(serverUrl) ? "http://survey.example/server/cooksubmit" : serverUrl + "cooksubmit";
        }
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        // Either outcome is only logged.
        if (www.isNetworkError || www.isHttpError)
        {
            Logger.LogError(www.error);
        }
        else
        {
            Logger.Log("Form upload complete!");
        }
    }
}
