/*
 * Shows today's slot-machine winnings and the tickets left. Every frame it checks whether the
 * bargain started by TigerMachineFrame has produced a result of 0 or more, and if so hands it to
 * DoBuyAfterBargain.
 */
using UnityEngine;

public class TigerMachineWrapper : MonoBehaviour {

	public UILabel lb_totalRewards;
	public UILabel lb_timesLeft;
	// Use this for initialization
	void Start () 
	{
		RefreshUI();
	}

	void RefreshUI()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		lb_totalRewards.text = "$" + dataSysUser.viewUser.tigerMachineTodayRewards;
		lb_timesLeft.text = "" + dataSysUser.viewUser.tigerMachineTickets;
	}

	// Update is called once per frame
	void Update () 
	{
		if(TigerMachineFrame.Instance.bWaitingForTigerMachineResult && BargainFrame.instance.result >= 0)
		{
			TigerMachineFrame.Instance.DoBuyAfterBargain();
		}
	}
}
