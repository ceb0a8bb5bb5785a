/*
 * Runs the two-tab ranking panel. Toggles in choosetoggles call changeType, which restyles each
 * tab's sprite and shows the page of the tab that became selected. Each time tab 0 is selected,
 * the income list is rebuilt from RankFrame.Instance.daiyIncomeRanks and the view is logged;
 * selecting tab 1 only switches pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankFrameWrapper : MonoBehaviour
{
	public UISprite[] chooseSprite;
	public UILabel[] chooseLabel;
	public UIWidget[] tagPages;
	private int openType;
	public UIGrid incomeRankItemsGrid;
	public GameObject incomeRankItemPrefab;
	public List<UIToggle> choosetoggles = new List<UIToggle>();
	/// <summary>
	/// Stays true until InitFrame has set the starting toggle values, so changeType ignores any
	/// events raised during setup.
	/// </summary>
	private bool initializingToggle = true;
	private Color togglenormal = new Color(0.4862745f, 0.62352943f, 0.95686275f, 1f);
	private Color toggledark = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
	public UILabel[] lb_localizations;

	private void InitLocalizationLabels()
	{
		for (int i = 0; i < lb_localizations.Length; i++)
		{
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	private void Start()
	{
		InitLocalizationLabels();
		InitFrame();
	}

	private void InitFrame()
	{
		choosetoggles[0].value = true;
		choosetoggles[1].value = false;
		initializingToggle = false;
	}

	public void changeType()
	{
		if (!initializingToggle)
		{
			// UIToggle.current is the toggle raising the event, so this works only as a toggle
			// callback, and that toggle must be in choosetoggles for the index to be valid.
			if (UIToggle.current.value)
			{
				int toggleIndex = choosetoggles.IndexOf(UIToggle.current);
				openType = toggleIndex;
				chooseSprite[toggleIndex].spriteName = "ui_tab_current";
				RefreshPage();
			}
			else
			{
				int toggleIndex = choosetoggles.IndexOf(UIToggle.current);
				chooseSprite[toggleIndex].spriteName = "ui_tab_common";
			}
		}
	}

	private void RefreshPage()
	{
		switch (openType)
		{
		case 0:
			tagPages[0].gameObject.SetActive(true);
			tagPages[1].gameObject.SetActive(false);
			InitIncomeRankUI();
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 31, 0);
			break;
		case 1:
			tagPages[0].gameObject.SetActive(false);
			tagPages[1].gameObject.SetActive(true);
			break;
		}
	}

	private void InitIncomeRankUI()
	{
		incomeRankItemsGrid.enabled = false;
		for (int i = 0; i < incomeRankItemsGrid.transform.childCount; i++)
		{
			// Destroy takes effect only at the end of the frame, so DetachChildren is what removes
			// the old rows from the grid before the new ones are added.
			UnityEngine.Object.Destroy(incomeRankItemsGrid.transform.GetChild(i).gameObject);
		}
		incomeRankItemsGrid.transform.DetachChildren();
		for (int j = 0; j < RankFrame.Instance.daiyIncomeRanks.Count; j++)
		{
			DailyInstanceRecord info = RankFrame.Instance.daiyIncomeRanks[j];
			// Ranks are shown 1-based: list entry 0 is shown as rank 1.
			AddIncomeItem(info, j + 1);
		}
		Vector2 viewSize = NGUITools.FindInParents<UIPanel>(incomeRankItemsGrid.gameObject).GetViewSize();
		if (incomeRankItemsGrid.arrangement == UIGrid.Arrangement.Vertical && incomeRankItemsGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 localPosition = incomeRankItemsGrid.transform.localPosition;
			// A top-pivoted vertical grid is placed 117 units below the view's upper edge; for
			// example, a view 600 high gives y = 300 - 117 = 183.
			float y = viewSize.y * 0.5f - 117f;
			incomeRankItemsGrid.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		incomeRankItemsGrid.enabled = true;
	}

	private void AddIncomeItem(DailyInstanceRecord info, int idx)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(incomeRankItemPrefab);
		// Assigning transform.parent keeps the world transform, so scale and position are reset to
		// fit the grid.
		gameObject.transform.parent = incomeRankItemsGrid.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = Vector3.zero;
		RankDailyIncomeItem incomeItem = gameObject.GetComponent<RankDailyIncomeItem>();
		incomeItem.Init(info, idx);
	}
}
