/*
 * Tab button for a dish skill type. Init stores the type and name and shows a new-item count. A
 * click sends the type under clickMsgName and notifies the newbie guide while a guide is running.
 * Refresh highlights the tab whose type equals selectedIdx.
 */
using UnityEngine;

public class DishSkillTypeItem : MonoBehaviour
{
	public UILabel lb_name;
	public UILabel lb_count;
	public UISprite selectedBg;
	public UISprite countBg;
	public string clickMsgName;

	private int skillType;
	public int SkillType
	{
		get
		{
			return skillType;
		}
	}

	public void Init(string nameStr, int skillType, int count)
	{
		this.skillType = skillType;
		lb_name.text = nameStr;
		RefreshNewCount(count);
	}

	void RefreshNewCount(int count)
	{
		lb_count.text = count.ToString();
		// A count of zero hides both the number and its background.
		if (count == 0) {
			lb_count.enabled = false;
			countBg.enabled = false;
		}
	}

	void OnClick()
	{
		QuickParamMsg paramMsg = new QuickParamMsg(clickMsgName);
		paramMsg._int = skillType;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);


		// The guide is checked with this object's name, so the GameObject name must match what the
		// guide expects.
		if(App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);
		}


	}

	public void Refresh(int selectedIdx, int newCount = 0)
	{
		if (skillType == selectedIdx)
		{
			// The selected tab gets an orange tint and a 1.2 horizontal stretch. The other tabs go
			// back to a tan tint and normal scale.
			selectedBg.color = new Color(1, 0.557f, 0, 1);

			selectedBg.transform.localScale = new Vector3(1.2f, 1, 1);
		}
		else
		{
			selectedBg.color = new Color(0.83f, 0.59f, 0.29f, 1);
			
			selectedBg.transform.localScale = new Vector3(1.0f, 1, 1);
		}

		RefreshNewCount(newCount);

	}



}
