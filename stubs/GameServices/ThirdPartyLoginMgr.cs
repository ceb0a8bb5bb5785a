// Stand-in for the third-party sign-in SDKs behind ThirdPartyLoginMgr (compiled into the game).
// Sign-in is always the guest channel (1) with this device's id; no other channel is offered.
using UnityEngine;

public class ThirdPartyLoginMgr
{
    static ThirdPartyLoginMgr instance;

    public int currentChannel = 1;
    public string userId3rdParty = "";
    public bool bBindOldGuestAccount;
    public string currentOS = SystemInfo.operatingSystem;

    public static ThirdPartyLoginMgr GetInstance()
    {
        if (instance == null)
        {
            instance = new ThirdPartyLoginMgr();
            UIUtil.deviceId = Mathf.Abs(SysUtil.StringToHash(SystemInfo.deviceUniqueIdentifier));
        }
        return instance;
    }

    /// <summary>
    /// Ends the guest session and goes back to the title, as the game's other ways back to the
    /// login screen do.
    /// </summary>
    public void TryLogout()
    {
        HttpSender.sessionId = null;
        BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
        if (buildState != null)
        {
            buildState.Release();
        }
        DataSysFact.Clear(App.Game.DataMgr);
        App.Game.GameStateMgr.PushWaitingState(GameStateID.CharSelect, new LoginStateParam());
        App.Game.GameStateMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("loading", GameStateID.CharSelect, true));
    }
}
