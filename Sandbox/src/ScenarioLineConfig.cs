/*
 * Copies one scenario row into read-only properties, looking up the localized text once at
 * construction, so an existing instance keeps the text it got then.
 */
using UnityEngine;

public class ScenarioLineConfig
{
    private const float TimeScale = 2.0f;
    public ScenarioLineConfig(PBScenarioConf pbConf)
    {
        // DialogID holds the text returned by GetMutiText, not the raw localization value.
        DialogID = App.StringResCtrl.GetMutiText(pbConf.localization);
        RoleID = pbConf.roleId;
        LeftSide = pbConf.leftSide;
        AnimationType = pbConf.animationType;
        ExpressionType = pbConf.expressionType;
        DialogType = pbConf.dialogType;
        paramType1 = pbConf.paramType1;
        paramType2 = pbConf.paramType2;
        paramType3 = pbConf.paramType3;

        relationParam = pbConf.relationParam;

        // The same serial index is the key ScenarioConfig files this line under.
        stepID = pbConf.serialIndex;
    }

    public string DialogID { get; private set; }
    public int RoleID { get; private set; }
    public int LeftSide { get; private set; }
    public int AnimationType { get; private set; }
    public int ExpressionType { get; private set; }
    public int DialogType { get; private set; }
    public int paramType1 { get; private set; }
    public int paramType2 { get; private set; }
    public int paramType3 { get; private set; }

    public int relationParam { get; private set; }
    public int stepID { get; private set; }
}
