using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The title: logs in as a guest (or, with no network, goes on offline), shows the three save
/// slots, and starts the slot the player picks: a saved game is loaded (from this device, or from
/// the cloud save) and the home scene follows; an empty slot opens the character creation.
/// </summary>
public class LoginState : GameState
{
    Dictionary<int, DataSysUser.SaveSlotInfo> slotInfos = new Dictionary<int, DataSysUser.SaveSlotInfo>();
    string serverVersion;

    public LoginState(int id) : base(id)
    {
    }

    public override void Enter(GameStateParam param)
    {
        slotInfos.Clear();
        SaveLoadMgr.LoadSlotNames();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            HttpHandler.Go2OfflineMode();
        }
        else
        {
            App.Game.bOfflineMode = false;
            HttpSender.SendTryLogin();
        }
        SwitchingState loading = App.Game.GameStateMgr.GetState(GameStateID.Loading) as SwitchingState;
        loading.ManulCloseDone();
    }

    public override void Exit()
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.loginFrame, false);
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CreatePlayerAvatarFrame, false);
    }

    public void OnTryLoginSuccess()
    {
        HttpSender.SendGetVersion();
    }

    /// <summary>
    /// The server's version is kept; the character list follows.
    /// </summary>
    public void OnGetVersionOk(string version)
    {
        serverVersion = version;
        HttpSender.SendGetAllChars();
    }

    public void OnGetAllCharsOk(List<DataSysUser.SaveSlotInfo> slots)
    {
        slotInfos.Clear();
        foreach (DataSysUser.SaveSlotInfo info in slots)
        {
            slotInfos[info.charIndex] = info;
        }
        ShowSlots();
    }

    void ShowSlots()
    {
        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.loginFrame))
        {
            LoginFrame.Instance.RefreshSlots();
        }
        else
        {
            App.Game.GUIFrameMgr.Active(GUIFrameID.loginFrame);
        }
    }

    public DataSysUser.SaveSlotInfo GetSlotInfo(int slotId)
    {
        DataSysUser.SaveSlotInfo info;
        return slotInfos.TryGetValue(slotId, out info) ? info : null;
    }

    public void SetSlotInfo(int charIndex, int mana, int coin, string charName, string charId)
    {
        DataSysUser.SaveSlotInfo info = GetSlotInfo(charIndex);
        if (info == null)
        {
            info = new DataSysUser.SaveSlotInfo();
            info.charIndex = charIndex;
            slotInfos[charIndex] = info;
        }
        info.mana = mana;
        info.coin = coin;
        info.charName = charName;
        info.charId = charId;
    }

    /// <summary>
    /// The player picked a slot on the title screen.
    /// </summary>
    public void StartGameSlot(int slotId)
    {
        App.Game.currentSaveSlotId = slotId;
        DataSysUser.SaveSlotInfo info = GetSlotInfo(slotId);
        if (SaveLoadMgr.HasSave(slotId))
        {
            DataSysFact.Build(App.Game.DataMgr);
            SaveLoadMgr.LoadUserData(slotId);
            SaveLoadMgr.LoadWorld(slotId);
            SelectChar(slotId);
        }
        else if (!App.Game.bOfflineMode && info != null && info.bHasBin)
        {
            HttpSender.SendGetCharBin(slotId);
        }
        else
        {
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.loginFrame, false);
            App.Game.GUIFrameMgr.Active(GUIFrameID.CreatePlayerAvatarFrame);
        }
    }

    void SelectChar(int slotId)
    {
        if (App.Game.bOfflineMode || GetSlotInfo(slotId) == null)
        {
            SwitchToMainFrame();
        }
        else
        {
            HttpSender.SendSelectChar(slotId);
        }
    }

    public void OnGetCharBinOk(int charIndex, string chunk)
    {
        DataSysFact.Build(App.Game.DataMgr);
        if (SaveLoadMgr.LoadFromCloudChunk(charIndex, chunk))
        {
            SaveLoadMgr.LoadSlotNames();
            SelectChar(charIndex);
        }
    }

    /// <summary>
    /// The server made the character of a new slot: its balances are the server's, and the slot is
    /// selected.
    /// </summary>
    public void OnCreateCharOk(int charIndex, int mana, int coin, string charId)
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        SetSlotInfo(charIndex, mana, coin, userData.viewUser.myRole.name, charId);
        SaveLoadMgr.SaveUserData(charIndex);
        HttpSender.SendSelectChar(charIndex);
    }

    public void OnDeleteCharOk(int charIndex)
    {
        slotInfos.Remove(charIndex);
        SaveLoadMgr.DeleteSlot(charIndex);
        SaveLoadMgr.LoadSlotNames();
        ShowSlots();
    }

    /// <summary>
    /// The slot's character is the one played now: the server's balances and id replace the saved
    /// ones, and the home scene follows.
    /// </summary>
    public void OnSelectCharOk(int charIndex)
    {
        DataSysUser.SaveSlotInfo info = GetSlotInfo(charIndex);
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (info != null && userData != null)
        {
            userData.charId = info.charId;
            userData.viewUser.mana = info.mana;
            userData.viewUser.myCompany.cash = info.coin;
        }
        SwitchToMainFrame();
    }

    /// <summary>
    /// Leaves the title for the home scene through the loading screen.
    /// </summary>
    public void SwitchToMainFrame()
    {
        PlayerPrefs.SetInt("latestSaveSlot" + ThirdPartyLoginMgr.GetInstance().currentChannel, App.Game.currentSaveSlotId);
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CreatePlayerAvatarFrame, false);
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.loginFrame, false);
        App.Game.GameStateMgr.PushWaitingState(GameStateID.Build, new BuildStateParam());
        App.Game.GameStateMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("main", GameStateID.Build, true));
    }
}
