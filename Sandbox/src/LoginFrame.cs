/// <summary>
/// The title screen with the three save slots. A slot's click (StartGameSlotMsg, sent by
/// SaveSlotItem) goes to the login state.
/// </summary>
public class LoginFrame : GUIFrame
{
    public static LoginFrame Instance;

    public LoginFrame(int id) : base(id)
    {
        Instance = this;
    }

    public override void Active()
    {
        base.Active();
        RefreshSlots();
    }

    /// <summary>
    /// Shows each slot's name, cloud state and the latest-slot mark again.
    /// </summary>
    public void RefreshSlots()
    {
        if (IsActive)
        {
            CallWapperFunction("RefreshSlots", null);
        }
    }

    /// <summary>
    /// The server refused the login: the game goes on offline, from the local saves.
    /// </summary>
    public void OnLoginFailed()
    {
        HttpHandler.Go2OfflineMode();
    }

    private void HandleStartGameSlotMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        LoginState state = App.Game.GameStateMgr.ActiveState as LoginState;
        if (state != null)
        {
            state.StartGameSlot((msg as QuickParamMsg)._int);
        }
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("StartGameSlotMsg"), HandleStartGameSlotMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("StartGameSlotMsg"), HandleStartGameSlotMsg);
    }
}
