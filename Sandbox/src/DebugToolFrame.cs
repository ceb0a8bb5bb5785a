/*
 * Message-driven frame for the debug tool. Each registered message hash maps to a handler. Apart
 * from close, each handler forwards to the DebugToolWrapper method of the same purpose by name,
 * with no arguments.
 */
using UnityEngine;

public class DebugToolFrame : GUIFrame
{
    /// <summary>
    /// Set by the constructor, so it refers to the last frame built.
    /// </summary>
    public static DebugToolFrame Instance;
    /// <summary>
    /// No scene blur, no show animation and no resource bar for this frame.
    /// </summary>
    public DebugToolFrame(int id)
        : base(id)
    {
        Instance = this;
        this.needBlurScene = false;
        this.haveShowAnimation = false;
        this.needResBarType = ENeedResBarType.eNotNeed;
    }

    /// <summary>
    /// Each message name is hashed with SysUtil.StringToHash and bound to its handler.
    /// UnRegisterHandlers must remove exactly the same hash and handler pairs.
    /// </summary>
    internal override void RegisterHandlers(GUIMsgMgr mgr)
    {
        base.RegisterHandlers(mgr);
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.CloseDebugToolMsg.ToString()), HandleCloseMsg); 
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeMoneyMsg.ToString()), HandleChangeMoneyMsg); 
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugAddSkillMsg.ToString()), HandleAddSkillMsg); 
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeCustomerBasicWaitDurationMsg.ToString()), HandleCustomerBasicWaitDuration); 
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeTotalTimeForDailyModeMsg.ToString()), HandleTotalTimeForDailyMode); 
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeCustomerBasicWaitDurationInQueueMsg.ToString()), HandleCustomerBasicWaitDurationInQueue); 
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeWEAdditionalFlowMsg.ToString()), HandleChangeWEAdditionalFlow); 
        mgr.RegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeWECustomeSpecialBehaviorMsg.ToString()), HandleChangeWECustomeSpecialBehavior); 
    }
    internal override void UnRegisterHandlers(GUIMsgMgr mgr)
    {
        base.UnRegisterHandlers(mgr);
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.CloseDebugToolMsg.ToString()), HandleCloseMsg); 
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeMoneyMsg.ToString()), HandleChangeMoneyMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugAddSkillMsg.ToString()), HandleAddSkillMsg);
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeCustomerBasicWaitDurationMsg.ToString()), HandleCustomerBasicWaitDuration);
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeTotalTimeForDailyModeMsg.ToString()), HandleTotalTimeForDailyMode);
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeCustomerBasicWaitDurationInQueueMsg.ToString()), HandleCustomerBasicWaitDurationInQueue);
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeWEAdditionalFlowMsg.ToString()), HandleChangeWEAdditionalFlow);
        mgr.UnRegisterHandler(SysUtil.StringToHash(MsgDefineEnum.DebugChangeWECustomeSpecialBehaviorMsg.ToString()), HandleChangeWECustomeSpecialBehavior);
    }
    /// <summary>
    /// Closing goes through the frame manager by frame ID, not by hiding the wrapper.
    /// </summary>
    void HandleCloseMsg(GUIMsg msg)
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.DebugTool, false);
    }

    void HandleChangeWEAdditionalFlow(GUIMsg msg)
    {
        // The string must match a public method name on DebugToolWrapper.
        CallWapperFunction("OnChangeWEAdditionalFlow", null);
    }
    void HandleChangeWECustomeSpecialBehavior(GUIMsg msg)
    {
        CallWapperFunction("OnChangeWECustomeSpecialBehavior", null);
    }
    void HandleAddSkillMsg(GUIMsg msg)
    {
        CallWapperFunction("OnInputAddSkill", null);
    }
    void HandleChangeMoneyMsg(GUIMsg msg)
    {
        CallWapperFunction("OnInputMoney", null);
    }
    void HandleCustomerBasicWaitDuration(GUIMsg msg)
    {
        CallWapperFunction("OnInputCustomerBasicWaitDuration", null);
    }
    void HandleTotalTimeForDailyMode(GUIMsg msg)
    {
        CallWapperFunction("OnInputTotalTimeForDailyMode", null);
    }
    void HandleCustomerBasicWaitDurationInQueue(GUIMsg msg)
    {
        CallWapperFunction("OnInputCustomerBasicWaitDurationInQueue", null);
    }
}
