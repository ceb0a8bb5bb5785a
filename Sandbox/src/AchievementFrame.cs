/// <summary>
/// Opens the achievement screen without scene blur and with its show animation, writing a
/// FrameAchievement user log entry with the current world date on each activation. The close
/// message refreshes the main UI's page-2 top area, then refreshes its red dots only if the main
/// frame is active, and then deactivates this frame. Both message handlers return early while the
/// frame is inactive.
/// </summary>
public class AchievementFrame : GUIFrame
{ 
    public AchievementFrame(int id) : base(id)
    {
        needBlurScene = false;
        haveShowAnimation = true;
        bFadeBeforeActive = false;
        needResBarType = ENeedResBarType.eNotNeed;
    }

    #region Override functions
    public override void Active()
    {
        base.Active();

        UserLogMgr.Instance.CreateLog(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day,UserLogMgr.LogType.FrameAchievement,0);
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);

        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseAchievementMsg"), HandleBtnCloseMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("GetRewardMsg"), HandleGetRewardMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);

        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseAchievementMsg"), HandleBtnCloseMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("GetRewardMsg"), HandleGetRewardMsg);
    }
    #endregion

    #region 消息处理
    void HandleBtnCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }

        MainUIFrame.Instance.RefreshTopOfPage2();
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.RefreshRedDots();
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.AchievementFrame, false);
    }
    void HandleGetRewardMsg(GUIMsg msg)
    {
        if (!IsActive)
        { return; }
    }
    #endregion
}
