/*
 * Runs a survey whose state lives in static fields shared with QueryWrapper: the question list,
 * the index of the next question to show, and one answer slot per question. QueryWrapper shows a
 * question and then increments curQuizId, so curQuizId - 1 is always the question on screen. This
 * frame checks that slot before it lets the survey move on. Closing, whether or not the survey is
 * finished, opens a dialog whose confirm clears game data and returns to character select through
 * the loading state.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class QueryFrame : GUIFrame
{
    public static List<QueryConfig> allQuestions = new List<QueryConfig>();
    public static int curQuizId;

    public static List<int> answers = new List<int>();

    public QueryFrame(int id) : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = false;
        isModal = false;
        bFadeBeforeActive = false;
    }

    public override void Active()
    {
        base.Active();

        // Each activation reloads the questions and fills answers with -1, meaning unanswered. For
        // example, five questions give five -1 entries, and curQuizId 0 points at the first
        // question to show.
        allQuestions = App.Game.GDHolder.GetAllQueryQuestions();
        curQuizId = 0;
        answers.Clear();
        for (int i = 0; i < allQuestions.Count; i++)
        {
            answers.Add(-1);
        }
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), HandleBtnCloseMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BtnTryCloseMsg"), HandleTryCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnNextMsg"), HandleBtnNextMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("selectAnswer"), HandleSelectAnswerMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseMsg"), HandleBtnCloseMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnTryCloseMsg"), HandleTryCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnNextMsg"), HandleBtnNextMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("selectAnswer"), HandleSelectAnswerMsg);
    }

    void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

                
        // This is reached once the last question's button has been switched to BtnCloseMsg.
        // Answers are sent as they stand, so any unanswered slot goes out as -1.
        QueryWrapper.instance.UploadAnswers();

        UIUtil.ShowCommonDialog("十分感谢！期待您继续关注本作。即将返回启动页", OnProcessConfirm);
    }

    void HandleTryCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        
        UIUtil.ShowCommonDialog("那么，期待您继续关注本作。即将返回启动页", OnProcessConfirm);
    }

    void OnProcessConfirm()
    {
        // Data is cleared and the build state released before the frame closes. CharSelect is
        // queued as the waiting state before switching to Loading, which is given CharSelect as
        // its target.
        DataSysFact.Clear(App.Game.DataMgr);
        (App.Game.GameStateMgr.ActiveState as BuildState).Release();
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.QueryFrame, false);
        //返回启动界面
        App.Game.GameStateMgr.PushWaitingState(GameStateID.CharSelect, new LoginStateParam());
        App.Game.GameStateMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("loading", GameStateID.CharSelect, true));     
    }    

    void HandleBtnNextMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // After the first question is shown, curQuizId is 1, so this checks slot 0. A -1 there
        // means no choice has been made yet, and only a hint appears.
        if (answers[curQuizId - 1] < 0)
        {
            UIUtil.ShowToast("请点击选择答案");
        }
        else
        {
            this.CallWapperFunction("ShowNextQuestion", null);
        }
    }

    void HandleSelectAnswerMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        QuickParamMsg paramMsg = msg as QuickParamMsg;
        int answerId = paramMsg._int;
        this.CallWapperFunction("RefreshAnswer", answerId);
    }    
}
