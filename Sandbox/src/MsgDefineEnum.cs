/// <summary>
/// Names of the debug tool's messages; a name's ToString() is the message name.
/// </summary>
public enum MsgDefineEnum
{
    CloseDebugToolMsg,
    DebugAddSkillMsg,
    DebugChangeCustomerBasicWaitDurationInQueueMsg,
    DebugChangeCustomerBasicWaitDurationMsg,
    DebugChangeMoneyMsg,
    DebugChangeTotalTimeForDailyModeMsg,
    DebugChangeWEAdditionalFlowMsg,
    DebugChangeWECustomeSpecialBehaviorMsg,
}
