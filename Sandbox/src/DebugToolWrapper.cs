/*
 * Debug panel: its input fields start with the current tuning values and, when submitted, write
 * them back. That means user money, GameConfig timings, and the current world effect's customer
 * flow and behavior threshold.
 */
using UnityEngine;

public class DebugToolWrapper : MonoBehaviour
{

    public UIInput input_money;
    public UIInput input_addSkill;
    public UIInput input_customerBasicWaitDuration;
    public UIInput input_totalTimeForDailyMode;
    public UIInput input_customerBasicWaitDurationInQueue;
    public UIInput input_WEAdditionalCustomerFlow;
    public UIInput input_WECustomerBehavior;
    /// <summary>
    /// Cached in Start; the handlers below need Start to have run first.
    /// </summary>
    DataSysUser ds_user;
    void Start()
    {
        this.ds_user = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

        // Money starts at 100 and the skill field empty; the other fields show live values.
        this.input_money.value = "100";
        this.input_addSkill.value = "";

        this.input_customerBasicWaitDuration.value = GameConfig.customerBasicWaitDuration.ToString();
        this.input_totalTimeForDailyMode.value = GameConfig.totalTimeForDailyMode.ToString();
        this.input_customerBasicWaitDurationInQueue.value = GameConfig.customerBasicWaitDurationInQueue.ToString();
        this.input_WEAdditionalCustomerFlow.value = App.Game.World.currentWorldEffect.additionalCustomerFlow.ToString();
        this.input_WECustomerBehavior.value = App.Game.World.currentWorldEffect.customerSpecialBehaviorPossibilityThreshold.ToString();
    }

    public void OnInputMoney()
    {
        Logger.Log("new money: "+this.input_money.value);

        // int.Parse throws on empty or non-numeric input, and so do the other handlers below.
        // The balance is set through the server, as every change of it goes; no coin way is named
        // for this tool.
        this.ds_user.TryAddMoney(int.Parse(this.input_money.value) - (int)this.ds_user.viewUser.myCompany.cash, 0);
    }

    /// <summary>
    /// Parses an ID and checks for a skill config; an unknown ID shows a toast and returns.
    /// </summary>
    public void OnInputAddSkill()
    {
        int newId = int.Parse(this.input_addSkill.value);
        SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(newId);
        if (skillConfig == null)
        {
            UIUtil.ShowToast("无效的技能ID");
            return;
        }
    }

    public void OnInputCustomerBasicWaitDuration()
    {
        // Writes the static GameConfig value directly, so the change lasts for the rest of the
        // session.
        GameConfig.customerBasicWaitDuration = int.Parse(this.input_customerBasicWaitDuration.value);
        UIUtil.ShowToast("修改成功");
    }
    public void OnInputTotalTimeForDailyMode()
    {
        GameConfig.totalTimeForDailyMode = int.Parse(this.input_totalTimeForDailyMode.value);
        UIUtil.ShowToast("修改成功");
    }
    public void OnInputCustomerBasicWaitDurationInQueue()
    {
        GameConfig.customerBasicWaitDurationInQueue = int.Parse(this.input_customerBasicWaitDurationInQueue.value);
        UIUtil.ShowToast("修改成功");
    }

    public void OnChangeWEAdditionalFlow()
    {
        // Changes only the world effect that is current now.
        App.Game.World.currentWorldEffect.additionalCustomerFlow = float.Parse(this.input_WEAdditionalCustomerFlow.value);
        UIUtil.ShowToast("修改成功");
    }
    public void OnChangeWECustomeSpecialBehavior()
    {
        // The cast to byte keeps the low eight bits: 300 becomes 44, and -1 becomes 255.
        App.Game.World.currentWorldEffect.customerSpecialBehaviorPossibilityThreshold = (byte)int.Parse(this.input_WECustomerBehavior.value);
        UIUtil.ShowToast("修改成功");
    }
}
