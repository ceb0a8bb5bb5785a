using Sandbox;
using UnityEngine;

/// <summary>
/// The view of LearnedDishesFrame: the player's cooking score, a card for every dish learned (a
/// card opens the dish's detail, where proficiency notes are used), and, when the frame asks for
/// it, the hint that a dish is chosen there to be improved.
/// </summary>
public class LearnedDishesWrapper : MonoBehaviour
{
	public UILabel lb_totalCookScore;
	public UIGrid dishGrid;
	public GameObject dishPrefab;
	public GameObject upgradeHintGo;

	public UILabel[] lb_localizations;

	void Awake()
	{
		for (int i = 0; i < lb_localizations.Length; i++)
		{
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	void Refresh(bool bShowUpgradeHint)
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		lb_totalCookScore.text = App.StringResCtrl.GetMutiText("learned_totalScore") + user.GetTotalCookScore();
		upgradeHintGo.SetActive(bShowUpgradeHint);

		for (int i = 0; i < dishGrid.transform.childCount; i++)
		{
			Destroy(dishGrid.transform.GetChild(i).gameObject);
		}
		dishGrid.transform.DetachChildren();

		foreach (DishLearned learned in user.viewUser.myRole.dishesLearned)
		{
			DishConfig cfg = App.Game.GDHolder.GetDishConfig(learned.dishId);
			if (cfg == null)
			{
				continue;
			}
			GameObject go = (GameObject)Instantiate(dishPrefab);
			go.transform.parent = dishGrid.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.name = "dish" + cfg.id;
			go.GetComponent<DishBySkillItem>().Init(cfg, learned);
		}
		dishGrid.Reposition();
	}
}
