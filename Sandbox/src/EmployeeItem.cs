/*
 * Employee card in the staff list. Init reads the employee's view data from the user data system.
 * It fills the portrait, salary, charm, strength and dismiss text, then rebuilds the skill icons.
 * For positive ids it also lights the star for the quality and sets the mood color and icon. The
 * dismiss button sends the slot id and the avatar sends the character id, both through the GUI
 * message manager.
 */
using UnityEngine;
using Sandbox;

public class EmployeeItem : MonoBehaviour {

	public roleImageNGUINew role;
	public UILabel lb_name;
	public UILabel lb_salary;
	public UILabel lb_charm;
	public UILabel lb_strength;

	public UILabel lb_dismiss;

	public UIGrid skillGrid;

	public GameObject[] stars;
	public UISprite sp_moodBar;
	public UISprite sp_moodIcon;

	[HideInInspector]
	private int charId;

	private int slotID;

	private PeopleConfig people;

	public void Init(PeopleConfig c, int slotID)
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		this.charId = c.id;
		this.people = c;
		this.slotID = slotID;
		this.role.SetBodyParts(c.bodyParam, c.gender);
		this.lb_name.text = c.Name;
		PBViewEmployee vieweEmployee = user.GetEmployee(c.id);
		string wageString = App.StringResCtrl.GetMutiText("employeeSalary");

		// Temporary workers show their wage after a fixed prefix. Everyone else gets the localized
		// salary template, with current_salary formatted into it.
		if (vieweEmployee.temp)
		{
			lb_salary.text = "临时工资：" + vieweEmployee.wage;
		}
		else
		{
			wageString = string.Format(wageString, vieweEmployee.current_salary);
			lb_salary.text = wageString;
		}

		int showValue = vieweEmployee.GetRealCharm();
		string color = UIUtil.GetAttributeLevelColor(UIUtil.GetCharmLevel(showValue));
		lb_charm.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("mf_charm") + ": [-]" + color + showValue + "(" + UIUtil.GetCharmString(showValue) + ")";
		showValue = vieweEmployee.GetRealStrength();
		color = UIUtil.GetAttributeLevelColor(UIUtil.GetCharmLevel(showValue));
		lb_strength.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("mf_strength") + ": [-]" + color + showValue + "(" + UIUtil.GetStrengthString(showValue) + ")";
		this.lb_dismiss.text = App.StringResCtrl.GetMutiText("shop_p4_leave");
		InitSkills();


		if (people.id > 0)
		{
			// The stars array is indexed by quality plus 2, so quality 1 lights stars[3]. An index
			// past the array turns every star off.
			int quality = people.quality + 2;
			for(int i = 0; i < stars.Length; i++)
			{
				if (i == quality)
				{
					stars[i].SetActive(true);
				}
				else
				{
					stars[i].SetActive(false);
				}
			}

			sp_moodIcon.gameObject.SetActive(true);
			int mood = vieweEmployee.GetMoodLevel();
			sp_moodBar.color = UIUtil.GetMoodColor(mood);
			sp_moodIcon.spriteName = UIUtil.GetMoodIconName(mood);
		}


	}

	public void OnClickDismiss()
	{
		QuickParamMsg paramMsg = new QuickParamMsg("DismissEmployeeMsg");
		paramMsg._int = slotID;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);
	
	}

	public void OnClickAvatar()
	{
		QuickParamMsg paramMsg = new QuickParamMsg("ShopShowNPCDetailMsg");
		paramMsg._int = charId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);
	}


	/// <summary>
	/// Disables the grid during the rebuild, then clears its children and adds one SkillItem per
	/// configured skill. Each skill's level is read from the employee's skillLevel at the same
	/// index, so skillLevel must be at least as long as people.skills.
	/// </summary>
	void InitSkills()
	{
		GameObject skillPref = Resources.Load("UI/SkillItem") as GameObject;
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		PBViewEmployee p = user.GetEmployee(people.id);
		skillGrid.enabled = false;

		for (int i = 0; i < skillGrid.transform.childCount; i++)
		{
			// Destroy takes effect only at the end of the frame, so childCount stays constant
			// while this loop runs.
			Destroy(skillGrid.transform.GetChild(i).gameObject);
		}

		if (people.skills != null)
		{
			for (int i = 0; i < people.skills.Count; i++)
			{
				int id = people.skills[i];
				int lvl = p.skillLevel[i];
				GameObject item = GameObject.Instantiate(skillPref) as GameObject;
				SkillItem skillItem = item.GetComponent<SkillItem>();
				App.Game.GDHolder.GetSkillConfig(id, lvl);
				skillItem.Initialize(id, lvl, 0, true);
				// Local scale and position are reset after parenting so the grid alone decides
				// where each item sits.
				item.transform.parent = skillGrid.transform;
				item.transform.localScale = new Vector3(1, 1, 1);
				item.transform.localPosition = new Vector3(0, 0, 0);
			}
		}

		skillGrid.enabled = true;
	}




}
