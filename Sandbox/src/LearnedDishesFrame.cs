/// <summary>
/// The dishes the player has learned; bShowUpgradeHint asks the view to point at where a dish can
/// be improved.
/// </summary>
public class LearnedDishesFrame : GUIFrame
{
    public static LearnedDishesFrame Instance;

    public bool bShowUpgradeHint;

    public LearnedDishesFrame(int id) : base(id)
    {
        Instance = this;
        needResBarType = ENeedResBarType.eNeed;
    }

    public override void Active()
    {
        base.Active();
        Refresh();
        // Refresh has already passed the flag to the view, so a hint asked for before opening
        // shows on this opening only, and later openings show no hint unless it is set again.
        bShowUpgradeHint = false;
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseLearnedDishesMsg"), HandleBtnCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseLearnedDishesMsg"), HandleBtnCloseMsg);
    }

    void HandleBtnCloseMsg(GUIMsg msg)
    {
        // A close message that arrives while the frame is inactive is ignored.
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.LearnedDishesFrame);
    }

    public void Refresh()
    {
        // This does nothing while the frame is inactive, so a refresh before opening is lost;
        // Active refreshes on each opening.
        if (IsActive)
        {
            CallWapperFunction("Refresh", bShowUpgradeHint);
        }
    }
}
