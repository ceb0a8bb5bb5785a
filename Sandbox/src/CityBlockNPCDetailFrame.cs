/*
 * Shows the details of a single city NPC held in the static info field. The constructor records
 * the first constructed frame as Instance and sets its display flags. RegisterHandlers and
 * UnRegisterHandlers attach and detach the same five handlers, keyed by hashed message names. Each
 * handler returns at once when the frame is not active; otherwise it closes the frame, asks the
 * wrapper to run a named function, or toggles whether the player follows the NPC.
 */
using UnityEngine;

public class CityBlockNPCDetailFrame : GUIFrame
{

    /// <summary>
    /// Must be set before a follow message arrives, because the follow handler reads it without a
    /// null check.
    /// </summary>
    public static Sandbox.Character info;
    public static CityBlockNPCDetailFrame Instance;

    public CityBlockNPCDetailFrame(int id)
        : base(id)
    {
        // Only the first constructed frame becomes Instance; later ones leave it unchanged.
        if (Instance == null)
            Instance = this; 
        needBlurScene = false;
        haveShowAnimation = false;
        needHelpBtn = true;
     
    }

    public override void Active()
    {
        base.Active();
    }

    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash("BtnCloseCityNPCDetailMsg"), HandleBtnCloseCityNPCDetailMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ShowNPCLogMsg"), HandleBtnShowNPCLogMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("FollowNPCMsg"), HandleFollowNPCMsgMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), HandleClickSkillMsg);
        mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickSkillTypeMsg);
    }

    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        // Unregistration uses the same hashed names and handlers as registration, so each pair
        // cancels out.
        mgr.UnRegisterHandler(SysUtil.StringToHash("BtnCloseCityNPCDetailMsg"), HandleBtnCloseCityNPCDetailMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ShowNPCLogMsg"), HandleBtnShowNPCLogMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("FollowNPCMsg"), HandleFollowNPCMsgMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillMsg"), HandleClickSkillMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickSkillTypeMsg);
    }


    void HandleBtnCloseCityNPCDetailMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityBlockNPCDetailFrame, false);

        // After closing, the city block frame is reopened only when none of the dating, instance
        // detail and player character frames is active.
        if (!App.Game.GUIFrameMgr.IsActive(GUIFrameID.DatingAtBuildingFrame) &&
            !App.Game.GUIFrameMgr.IsActive(GUIFrameID.InstanceDetail) &&
            !App.Game.GUIFrameMgr.IsActive(GUIFrameID.PlayerCharacterFrame))
        { 
            App.Game.GUIFrameMgr.Active(GUIFrameID.CityBlockFrame);
        }
    }

    void HandleBtnShowNPCLogMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        CallWapperFunction("ShowNPCLog", null);
        App.Game.GUIFrameMgr.Active(GUIFrameID.NPCLogFrame);
    }

    void HandleClickSkillMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        // The skill messages carry their value in QuickParamMsg._int, which is passed straight to
        // the wrapper function.
        QuickParamMsg qmsg = msg as QuickParamMsg;
        CallWapperFunction("ShowSkillInfo",qmsg._int);
    }

    void HandleClickSkillTypeMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;
        QuickParamMsg qmsg = msg as QuickParamMsg;
        CallWapperFunction("OnSelectedSkillType", qmsg._int);
    }

    void HandleFollowNPCMsgMsg(GUIMsg msg)
    {
        if (!IsActive)
            return;

        // Flips the follow flag, shows a toast for the new state, then has the wrapper refresh the
        // follow button.
        info.bFollowedByPlayer = !info.bFollowedByPlayer;
        if (info.bFollowedByPlayer)
        {
            UIUtil.ShowToast("已关注");
        }
        else
        {
            UIUtil.ShowToast("已取消关注");
        }
        CallWapperFunction("RefreshFollowBtn", null);
    }

}
