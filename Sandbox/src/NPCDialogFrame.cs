using System.Collections.Generic;

/// <summary>
/// A conversation with a character: the lines of scenario scenarioId, or the single line
/// messageStr, one at a time; a click on the dialogue shows the next line ("NPCDialogNextMsg").
/// Lines of role 0 are spoken by roleId2Replace. After the last line the frame closes and calls
/// proccessConfirm; the main screen's buttons come back when bShowMainUIWhenDone.
/// </summary>
public class NPCDialogFrame : GUIFrame
{
    public static NPCDialogFrame Instance;

    public int scenarioId;
    public int roleId2Replace;
    public string messageStr;
    public CommonDlg.ProcessConfirm proccessConfirm;
    public int param1;
    public bool bShowMainUIWhenDone = true;

    List<int> lineRoles = new List<int>();
    List<string> lines = new List<string>();
    int lineIdx;

    public NPCDialogFrame(int id) : base(id)
    {
        isModal = true;
        Instance = this;
    }

    public override void Active()
    {
        base.Active();
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.ShowButtons(false);
        }
        StartDialog();
    }

    /// <summary>
    /// Starts the conversation the fields describe, from its first line.
    /// </summary>
    public void StartDialog()
    {
        lineRoles.Clear();
        lines.Clear();
        ScenarioConfig cfg = scenarioId > 0 ? App.Game.GDHolder.ScenarioConfMgr.QueryConfig(scenarioId) : null;
        if (cfg != null)
        {
            foreach (ScenarioLineConfig line in cfg.ScenarioLines.Values)
            {
                lineRoles.Add(line.RoleID == 0 ? roleId2Replace : line.RoleID);
                lines.Add(line.DialogID);
            }
        }
        else
        {
            lineRoles.Add(roleId2Replace);
            lines.Add(messageStr);
        }
        lineIdx = 0;
        ShowLine();
    }

    void ShowLine()
    {
        CallWapperFunction("ShowLine", SpeakerName(lineRoles[lineIdx]), lines[lineIdx]);
    }

    static string SpeakerName(int roleId)
    {
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (user != null && roleId == user.viewUser.myRole.id)
        {
            return user.viewUser.myRole.name;
        }
        PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(roleId);
        return people == null ? "" : people.name;
    }

    private void HandleNextMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        lineIdx++;
        if (lineIdx < lines.Count)
        {
            ShowLine();
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.NPCDialogFrame, false);
        if (bShowMainUIWhenDone && App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.ShowButtons(true);
        }
        if (proccessConfirm != null)
        {
            proccessConfirm();
        }
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("NPCDialogNextMsg"), HandleNextMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("NPCDialogNextMsg"), HandleNextMsg);
    }
}
