using System;

/// <summary>
/// One step of a guided tutorial bound to a scenario.
/// </summary>
[Serializable]
public class GuideDetailConf
{
    public int guideGid;// 1, 2,...  (G1_001.png, G1_002.png...)  
	public int scenarioId;//6     
	public int step;//无用  
	public int passType;//1=先操作再点击下一步， 2=点击下一步     
	public int gameStateId;//公司状态：0=所有状态，1=商店大地图，2=商圈地图，3=室内大厅，4=厨房，
	public string nameTarget1;//节点路径    
    /// <summary>
    /// Used only when the node at nameTarget1 cannot be found.
    /// </summary>
    public string nameTarget2;//备用节点路径，系统先找target1, 若找不到再用target2    
	public string comment;//注释     
	public bool bDarkScreen;//是否聚光灯
    public bool active4UI;
    public int frameID;
    public int tabID;
    public int cafeLevel;
    public bool bOnlyOnce;
}

/// <summary>
/// One dialogue line of a scripted scenario, keyed by pk and grouped by serialIndex.
/// </summary>
[Serializable]
public class PBScenarioConf
{
    public int pk;//     序号      
    public int serialIndex;//      剧情编号      
    public int roleId;//     角色ID      
    public int leftSide;//      是否在左边      
    public int animationType;//      动画类型      
    public int expressionType;//      表情类型      
    public string dialogId;//      对话ID      
    public int dialogType;//      对话类型      
    public int paramType1;//      参数类型      
    public int paramType2;//      参数类型      
    public int paramType3;//      参数类型      
    public int relationParam;//      关系依据      
    public string localization;
}
