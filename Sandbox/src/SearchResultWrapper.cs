/*
 * Builds the candidate list for the hiring screen and keeps its countdown and skill panel up to
 * date. On Start it localizes the labels, caches the user data system and fills the grid with one
 * item per goods entry. The entries come from the user's recruitment result in search mode or from
 * the market's current head hunt otherwise. All its mode and skill choices read bSearchMode and
 * currentSkillId from SearchResultFrame.Instance, so that frame must exist before this component
 * starts. The frame calls Refresh and ShowSkillInfo by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SearchResultWrapper : MonoBehaviour
{
	public UILabel lb_timeLeft;
	public GameObject people2HirePrefab;
	public UIGrid peoleGrid;
	/// <summary>
	/// Cached in Start and read every frame by Update; Unity runs Start before the first Update, so
	/// it is set by then.
	/// </summary>
	private DataSysUser ds_user;
	public GameObject selectedSkillInfoGroup;
	public UILabel selectedSkillName;
	public UILabel selectedManageSkillDesc;
	public UILabel lb_caption;
	public UILabel[] lb_localizations;

	/// <summary>
	/// Each label's text starts out as a localization key and is replaced by its translated text.
	/// </summary>
	private void InitLocalizationLabels()
	{
		for (int i = 0; i < lb_localizations.Length; i++)
		{
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	private void Start()
	{
		this.InitLocalizationLabels();
		this.ds_user = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser);
		this.Init();
	}

	private void Init()
	{
		// The caption holds a localization key first and is then replaced by its translated text.
		this.lb_caption.text = (SearchResultFrame.Instance.bSearchMode ? "recruit" : "headHunt");
		this.lb_caption.text = App.StringResCtrl.GetMutiText(this.lb_caption.text);
		// The grid stays disabled while items are added and is enabled again after the loop, so
		// layout happens once over the full list.
		this.peoleGrid.enabled = false;
		List<Market.goodsItem> list;
		if (SearchResultFrame.Instance.bSearchMode)
		{
			list = this.ds_user.viewUser.searchNewEmployeeResult;
		}
		else
		{
			list = App.Game.Market.GetCurrentHeadHunt();
		}
		foreach (Market.goodsItem current in list)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.people2HirePrefab);
			gameObject.transform.parent = this.peoleGrid.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			NewEmployeeItem employeeItem = gameObject.GetComponent<NewEmployeeItem>();
			// The goods entry's type is used directly as the people config id for the candidate.
			PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(current.type);
			employeeItem.Init(people);
		}
		this.peoleGrid.enabled = true;
	}

	/// <summary>
	/// Recomputes the recruitment countdown each frame; head hunt mode has no timer and hides the
	/// label.
	/// </summary>
	private void Update()
	{
		if (SearchResultFrame.Instance.bSearchMode)
		{
			if (!this.ds_user.viewUser.bInSearchingNewEmployeeWaitingResultTriggered)
			{
				this.lb_timeLeft.text = "本次招聘已经结束";
			}
			else
			{
				this.lb_timeLeft.text = "本次招聘剩余时间：" + this.ds_user.GetSearchNewEmployeeResultTimeLeft();
			}
		}
		else
		{
			this.lb_timeLeft.enabled = false;
		}
	}

	/// <summary>
	/// Called by name from SearchResultFrame.Refresh after a hire so each candidate item can update
	/// its state.
	/// </summary>
	private void Refresh()
	{
		for (int i = 0; i < this.peoleGrid.transform.childCount; i++)
		{
			this.peoleGrid.transform.GetChild(i).GetComponent<NewEmployeeItem>().Refresh();
		}
	}

	/// <summary>
	/// Passing false only hides the panel. If the skill id has no config, the error is logged and
	/// the panel stays visible with whatever name and description it showed before.
	/// </summary>
	private void ShowSkillInfo(bool bShow)
	{
		this.selectedSkillInfoGroup.SetActive(bShow);
		if (bShow)
		{
			SkillConfig skillConfig = App.Game.GDHolder.GetSkillConfig(SearchResultFrame.Instance.currentSkillId);
			if (skillConfig == null)
			{
				Logger.LogError("cannot find skill:" + SearchResultFrame.Instance.currentSkillId);
				return;
			}
			this.selectedSkillName.text = skillConfig.Name + " LV." + skillConfig.level;
			this.selectedManageSkillDesc.text = UIUtil.GetManageSkillEffect(skillConfig);
		}
	}
}
