using System;
using UnityEngine;

/// <summary>
/// The home scene: the shop the player runs (currentShop), the main screen, and the way into a
/// business day (SwitchToBattleState).
/// </summary>
public class BuildState : GameState
{
    public PBViewShop currentShop;
    public Camera cam4Cafe;
    public bool bShouldUpdateServerDateTime;
    public DateTime serverDt;

    public BuildState(int id) : base(id)
    {
    }

    public override void Enter(GameStateParam param)
    {
        RefreshShopView();
        App.Game.LogicSceneMgr.Camera.CameraAI.CameraSurroundState = NormalCamAI.SurroundState.Head;
        App.Game.LogicSceneMgr.SetOpMgr(new BuildOperationMgr());
        App.Game.GUIFrameMgr.Active(GUIFrameID.MainUIFrame);
        if (!App.Game.bOfflineMode)
        {
            HttpSender.SendGetUnixTime();
        }
        SwitchingState loading = App.Game.GameStateMgr.GetState(GameStateID.Loading) as SwitchingState;
        loading.ManulCloseDone();
    }

    public override void Update()
    {
        if (bShouldUpdateServerDateTime)
        {
            bShouldUpdateServerDateTime = false;
            DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            userData.UpdateServerDateTime(serverDt);
        }
    }

    public override void Exit()
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.MainUIFrame, false);
        App.Game.LogicSceneMgr.SetOpMgr(null);
    }

    /// <summary>
    /// Points currentShop at the shop the player runs now, or the first shop.
    /// </summary>
    public void RefreshShopView()
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        currentShop = null;
        foreach (PBViewShop shop in userData.viewUser.myCompany.allShops)
        {
            if (shop.bPlayerOperatingNow)
            {
                currentShop = shop;
            }
        }
        if (currentShop == null && userData.viewUser.myCompany.allShops.Count > 0)
        {
            currentShop = userData.viewUser.myCompany.allShops[0];
        }
    }

    /// <summary>
    /// The home page shows the café (false) or the player's rooms (true, MainUIFrameWrapper's room
    /// tab); both are views of the scene's one camera, which stays the café camera that turns scene
    /// positions into screen positions (UIUtil.ShowGetRewardVfx).
    /// </summary>
    public void SetCurrentCam(bool bRoom)
    {
        cam4Cafe = Camera.main;
    }

    /// <summary>
    /// Lets go of the scene's input and of the running guide (its frame closes) before leaving for
    /// the title, so the next slot loaded starts with none.
    /// </summary>
    public void Release()
    {
        App.Game.LogicSceneMgr.SetOpMgr(null);
        NewbieGuideMgr guides = App.Game.NewbieGuideMgr;
        if (guides.ActiveNewbieGuide != null)
        {
            guides.ActiveNewbieGuide.Exit();
        }
        guides.ActiveNewbieGuide = null;
        guides.CurrentNewbieGuideList = null;
        guides.CurrentNewbieGuideGid = 0;
        guides.NextNewbieGuideGid = 0;
        guides.ActiveIndex = -1;
        guides.bGuideFromUIHelp = false;
    }

    /// <summary>
    /// Starts the battle its caller set up (BattleState.currentBattleType and currentShop), through
    /// the loading screen.
    /// </summary>
    public void SwitchToBattleState()
    {
        App.Game.GameStateMgr.PushWaitingState(GameStateID.Battle, new BattleStateParam());
        App.Game.GameStateMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("battle", GameStateID.Battle, true));
    }
}
