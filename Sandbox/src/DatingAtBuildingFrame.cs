using System.Collections.Generic;
using Sandbox;
using UnityEngine;

/// <summary>
/// Inside the building picked on the city screen (CityBlockFrame.blockToShowDetail and
/// currentBuildingIdToShowDetail): the people who are there now. A click on one of them
/// ("DatingShowCmdMsg", sent by its CityBlockNPCBasicInfoItem) lists what the player may do with
/// that person (the player's Character.FindAvailableCmd); a command ("DatingDoCmdMsg", sent by its
/// InteractCmdItem) is carried out by the player's character, and its outcome is the last line of
/// the player's log. Leaving goes back to the city screen.
/// </summary>
public class DatingAtBuildingFrame : GUIFrame
{
    public static DatingAtBuildingFrame Instance;

    public CityBuilding building;
    public Sandbox.Character selectedNPC;

    public DatingAtBuildingFrame(int id) : base(id)
    {
        if (Instance == null)
        {
            Instance = this;
        }
        needBlurScene = false;
        haveShowAnimation = false;
        needResBarType = ENeedResBarType.eNeed;
    }

    /// <summary>
    /// The player goes into the building, so what the player does there happens in it.
    /// </summary>
    public override void Active()
    {
        base.Active();
        building = CityBlockFrame.blockToShowDetail.GetBuilding(CityBlockFrame.currentBuildingIdToShowDetail);
        selectedNPC = null;
        Sandbox.Character player = App.Game.World.GetCharacterByID(App.Game.World.playerCharacterID);
        player.currentLocation.cityID = building.cityID;
        player.currentLocation.blockID = building.blockID;
        player.currentLocation.buildingID = (short)building.houseId;
        CallWapperFunction("InitPeopleHere", building, GetPeopleHere());
    }

    /// <summary>
    /// The residents of the city whose current place is this building.
    /// </summary>
    List<Sandbox.Character> GetPeopleHere()
    {
        List<Sandbox.Character> people = new List<Sandbox.Character>();
        City city = App.Game.World.GetCityByID(0);
        foreach (CityBlock block in city.blockList)
        {
            foreach (int npcId in block.residentList)
            {
                Sandbox.Character npc = App.Game.World.GetCharacterByID(npcId);
                if (npc.currentLocation.blockID == building.blockID && npc.currentLocation.buildingID == building.houseId)
                {
                    people.Add(npc);
                }
            }
        }
        return people;
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("DatingShowCmdMsg"), HandleShowCmdMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("DatingDoCmdMsg"), HandleDoCmdMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("DatingShowNPCDetailMsg"), HandleShowNPCDetailMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseDatingMsg"), HandleCloseMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DatingShowCmdMsg"), HandleShowCmdMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DatingDoCmdMsg"), HandleDoCmdMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("DatingShowNPCDetailMsg"), HandleShowNPCDetailMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseDatingMsg"), HandleCloseMsg);
    }

    /// <summary>
    /// The message carries no id: the person is the one on the row just pressed.
    /// </summary>
    private void HandleShowCmdMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        CityBlockNPCBasicInfoItem item = UICamera.selectedObject.GetComponent<CityBlockNPCBasicInfoItem>();
        selectedNPC = item.charInfo;
        ShowCmds();
    }

    void ShowCmds()
    {
        Sandbox.Character player = App.Game.World.GetCharacterByID(App.Game.World.playerCharacterID);
        CallWapperFunction("ShowCmds", selectedNPC, player.FindAvailableCmd(selectedNPC));
    }

    /// <summary>
    /// Two people who have never met first get to know each other, as people of the city do when
    /// they meet (World.UpdateCharacters).
    /// </summary>
    private void HandleDoCmdMsg(GUIMsg msg)
    {
        if (!IsActive || selectedNPC == null)
        {
            return;
        }
        World.InteractCmd cmd = App.Game.World.GetInteractCmd((msg as QuickParamMsg)._int);
        Sandbox.Character player = App.Game.World.GetCharacterByID(App.Game.World.playerCharacterID);
        Relation relation = App.Game.World.GetRelationOf2Char(player, selectedNPC);
        if (relation == null)
        {
            player.CreateRelationshipWith(selectedNPC);
            relation = App.Game.World.GetRelationOf2Char(player, selectedNPC);
        }
        int data = player.PrepareInteractCmdData(cmd, selectedNPC, relation);
        player.PerformInteractCmd(cmd, selectedNPC, relation, data);
        UIUtil.ShowToast(player.log[player.log.Count - 1]);
        ShowCmds();
    }

    private void HandleShowNPCDetailMsg(GUIMsg msg)
    {
        if (!IsActive || selectedNPC == null)
        {
            return;
        }
        CityBlockNPCDetailFrame.info = selectedNPC;
        App.Game.GUIFrameMgr.Active(GUIFrameID.CityBlockNPCDetailFrame);
    }

    private void HandleCloseMsg(GUIMsg msg)
    {
        if (!IsActive)
        {
            return;
        }
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.DatingAtBuildingFrame, false);
        App.Game.GUIFrameMgr.Active(GUIFrameID.CityBlockFrame);
    }
}
