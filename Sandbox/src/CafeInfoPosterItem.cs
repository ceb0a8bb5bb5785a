/*
 * On Start, fills the poster's labels from the active BuildState's current shop: income, level,
 * reputation and this month's and last month's task points. It then localizes the fixed caption
 * labels.
 */
using UnityEngine;

public class CafeInfoPosterItem : MonoBehaviour
{
	public UILabel lb_lastDayIncome;

	public UILabel lb_curMonthIncome;

	public UILabel lb_totalReputation;

	public UILabel lb_cafeLevel;

	public UILabel lb_curMonthTaskCompletion;

	public UILabel lb_lastMonthTaskCompletion;

	public UILabel[] lb_localizations;

	private void Start()
	{
		BuildState buildState = App.Game.GameStateMgr.ActiveState as BuildState;
		// Assumes the active state is a BuildState with a current shop.
		this.lb_lastDayIncome.text = string.Empty + buildState.currentShop.lastDayIncome;
		this.lb_curMonthIncome.text = string.Empty + buildState.currentShop.thisMonthIncome;
		this.lb_cafeLevel.text = string.Empty + buildState.currentShop.level;
		this.lb_totalReputation.text = string.Empty + buildState.currentShop.reputation;
		this.lb_curMonthTaskCompletion.text = string.Empty + buildState.currentShop.pointsCurMonth;
		this.lb_lastMonthTaskCompletion.text = string.Empty + buildState.currentShop.pointsLastMonth;
		this.InitLocalizationLabels();
	}

	private void InitLocalizationLabels()
	{
		// Each caption's authored text is the lookup key and gets replaced by its localized
		// string.
		for (int i = 0; i < this.lb_localizations.Length; i++)
		{
			this.lb_localizations[i].text = App.StringResCtrl.GetMutiText(this.lb_localizations[i].text);
		}
	}
}
