/*
 * Renders the star result panel for CafeStarResultFrame. Start loads scenario config 3003 and
 * shows its first line. Each SpeedUpDialog call then advances one line until the dialog is flagged
 * complete, after which it builds the ranked list and swaps the dialog group for the bottom group.
 * The ranked list mixes player and NPC cafes sorted by star, with a star bar heading each star
 * group. OnPlayerCafePointAnimDone moves player rows whose stars changed under the matching bar by
 * shifting the shared allItems transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Inst] *_CLASSNAME
/// </summary>
public class CafeStarResultWrapper : MonoBehaviour
{
	public UILabel dialogLabel;
	public roleImageNGUINew roleLeft;
	public roleImageNGUINew roleRight;
	public GameObject dialogGroup;
	public GameObject resultGroup;
	public GameObject bottomGroup;
	public UIGrid resultGrid;
	public GameObject resultItemPrefab;
	public GameObject starBarPrefab;
	/// <summary>
	/// Only read in Start and never assigned here, so both avatars start hidden.
	/// </summary>
	private bool roleLeftVisible;
	private bool roleRightVisible;
	int scenarioId;
	int startDlgId = 3003;
	/// <summary>
	/// Index of the next scenario line to show. Start sets it to 1, so reading begins at
	/// ScenarioLines[1].
	/// </summary>
	int stepId;
	private ScenarioConfig scCfg;
	bool bCompletedDialog;
	/// <summary>
	/// Every row and star bar in grid order. The reorder animation moves these by cellHeight.
	/// </summary>
	private List<Transform> allItems = new List<Transform>();
	/// <summary>
	/// Player rows only, which are checked for a changed star count after their point animation.
	/// </summary>
	private List<CafeInfoItem> playerShopItems = new List<CafeInfoItem>();
	private Sandbox.Character dialogRoleC1 = null;
	private Sandbox.Character dialogRoleC2 = null;

    public GameObject starsHelpGroup;

    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
           // Each label's editor text is used as the localization key and replaced with the
           // localized string.
           lb_localizations[i].text =  App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }
    
	void Start ()
	{
        InitLocalizationLabels();
        roleLeft.ShowName(false);
        roleRight.ShowName(false);
		roleLeft.gameObject.SetActive(this.roleLeftVisible);
		roleRight.gameObject.SetActive(this.roleRightVisible);
		this.dialogLabel.text = "";
		this.resultGroup.SetActive(false);
		this.stepId = 1;
		this.ShowDialog(this.startDlgId);
        // A missing config only logs, so the dialog never advances and the result list is never
        // built.
        if (scCfg != null)
        {
            SpeedUpDialog();
        }
        else
        {
            Logger.Log("无法找到对话配置" + startDlgId);
        }
	}
	


	void ShowDialog(int dialogId)
	{
		// Stores the config in scCfg. It becomes null when no config exists for the id.
		this.scCfg = App.Game.GDHolder.ScenarioConfMgr.QueryConfig(dialogId);
	}

	void SpeedUpDialog()
	{
		if (!bCompletedDialog)
		{
			StartShowNext ();
		}
		else
		{
			ShowResult();
			HideDialog();
		}
	}

	void ShowResult()
	{
		// Guards against a second call adding every row again.
		if (resultGroup.activeSelf)
		{
			return;
		}
		resultGroup.SetActive(true);
		
		// add result items;
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		List<PBViewShop> sortShops = new List<PBViewShop>();
		foreach (PBViewShop playershop in dataSys.viewUser.myCompany.allShops)
		{
			// The npcShop flag is set on the shared shop objects so later code can tell player
			// rows from NPC rows.
			playershop.npcShop = false;
			sortShops.Add(playershop);
		}
		foreach (PBViewShop npcshop in App.Game.World.npcCafeList)
		{
			npcshop.npcShop = true;
			sortShops.Add(npcshop);
		}
		sortShops.Sort(PBViewShop.CompareStar);
		allItems.Clear();
		playerShopItems.Clear();
		// -1 makes the first shop always get a bar. Example: sorted stars 5,5,3 produce bar5,
		// shop, shop, bar3, shop. Equal star values must be adjacent after CompareStar, or a bar
		// repeats.
		int tmpStar = -1;
		for (int i = 0; i < sortShops.Count; i++)
		{
			PBViewShop shop = sortShops[i];
			if (shop.GetStarForResult() != tmpStar)
			{
				tmpStar = shop.GetStarForResult();
				AddStarBar(tmpStar);
			}
			AddCafeItem (shop, !shop.npcShop);
		}
        
        UIPanel panel = NGUITools.FindInParents<UIPanel>(resultGrid.gameObject);
        Vector2 viewSize = panel.GetViewSize();
		if (resultGrid.arrangement == UIGrid.Arrangement.Vertical
            && resultGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 pos = resultGrid.transform.localPosition;
			// For a top-pivot vertical grid, the first row is placed 50 units below half the panel
			// height. For example, a view height of 600 gives y 250.
			float y = viewSize.y * 0.5f - 50f;
			resultGrid.transform.localPosition = new Vector3(pos.x, y, pos.z);
		}
	}

	void AddCafeItem(PBViewShop vs, bool bPlayer = false)
	{
		GameObject itemGo = GameObject.Instantiate(resultItemPrefab) as GameObject;
		// Assigning parent keeps the world transform, so local position and scale are reset to
		// make the grid's layout apply.
		itemGo.transform.parent = resultGrid.transform;
		itemGo.transform.localPosition = Vector3.zero;
		itemGo.transform.localScale = new Vector3(1, 1, 1);
		CafeInfoItem itemComp = itemGo.GetComponent<CafeInfoItem>();
		itemComp.Init(vs, this, bPlayer);
		
		allItems.Add(itemGo.transform);
		if (bPlayer)
		{
			playerShopItems.Add (itemComp);
		}
	}

	void AddStarBar(int stars)
	{
		GameObject go = GameObject.Instantiate(starBarPrefab) as GameObject;
		go.transform.parent = this.resultGrid.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3(1, 1, 1);
		starBarItem comp = go.GetComponent<starBarItem>();
		comp.Init(stars);

        allItems.Add(go.transform);
    }

	public void OnPlayerCafePointAnimDone()
	{
		Logger.LogYellow("done");
		for(int i = 0; i < playerShopItems.Count; i ++)
		{
			CafeInfoItem item = playerShopItems[i];
			// Only rows whose star count changed are moved, with realStar as the target.
			if(item.prevStar != item.realStar)
			{
				int targetStar = item.realStar;

				// 给出位置
				for(int j = 0; j < allItems.Count; j ++)
				{
					Transform trans = allItems[j];
					Vector3 pos = trans.localPosition;
					// First pass: rows below the moving item shift up one cell to close its gap,
					// since y decreases down the list.
					if(pos.y < item.transform.localPosition.y)
					{
						trans.localPosition = new Vector3(pos.x, pos.y + resultGrid.cellHeight, pos.z);
					}
				}

				// Second pass, with example rows bar4 at 0, shop A(4) at -h, bar3 at -2h and the
				// item (3 to 4) at -3h. Bar4 matches, so the item tweens to -h. A moves to -2h and
				// bar3 to -3h. Rows with more stars stay put.
				for(int j = 0; j < allItems.Count; j ++)
				{
					int tmpStar = -1;
					Transform trans = allItems[j];
					Vector3 pos = trans.localPosition;
					starBarItem comp = trans.GetComponent<starBarItem>();
					if(comp != null)
					{
						tmpStar = comp.star;
					}
					else
					{
						tmpStar = trans.GetComponent<CafeInfoItem>().realStar;
					}

					// Entries with more stars than the target are left in place.
					if(tmpStar <= targetStar)
					{
						if(tmpStar == targetStar && comp != null)
						{
							TweenPosition tp = item.gameObject.AddComponent<TweenPosition>();
							tp.from = item.transform.localPosition;
							tp.to = new Vector3(pos.x, pos.y - resultGrid.cellHeight, pos.z);
							tp.duration = 1f;
							tp.PlayForward();

							TweenScale ts = item.gameObject.AddComponent<TweenScale>();
							ts.from = new Vector3(1, 1, 1);
							ts.to = new Vector3(1.3f, 1.3f, 1.3f);
							ts.duration = 1f;
							// The curve gives the tween factor 1 at the midpoint and 0 at the end,
							// so the item briefly grows and ends at scale 1.
							ts.animationCurve = new AnimationCurve();
							ts.animationCurve.AddKey(0.5f, 1f);
							ts.animationCurve.AddKey(1f, 0f);
							ts.PlayForward();
						}
						else if(trans != item.transform)
						{
							trans.localPosition = new Vector3(pos.x, pos.y - resultGrid.cellHeight, pos.z);
						}
					}
				}
			}
		}
	}

	void HideDialog()
	{
		this.dialogGroup.SetActive(false);
		this.bottomGroup.SetActive(true);
	}

	void StartShowNext()
	{	Logger.Log("StartShowNext");	
		ScenarioLineConfig scLine = this.scCfg.ScenarioLines[this.stepId];
		//set dialog text
		string txt = scLine.DialogID;
		
		// LeftSide values of 1 or less place the speaker on the left.
		bool left = (scLine.LeftSide > 1) ? false : true;
		//show the people
		this.ShowAvatar(scLine.RoleID, txt, left, scLine.ExpressionType);
		
		this.stepId++;
		
		// Completion is flagged only once stepId passes the line count.
		if (this.stepId > this.scCfg.ScenarioLines.Count)
		{
			bCompletedDialog = true;
		}
	}

	void ShowAvatar(int type, string text = "", bool bLeft = false, int expressionType = 0)
	{
        bool hideButtons = false;
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Both avatars are hidden first, so at most one is visible per line.
		roleRight.gameObject.SetActive (false);
		roleLeft.gameObject.SetActive (false);
		
		PeopleConfig info = null;
		// Role 0 means the player's own role. A negative role shows no avatar and leaves the main
		// buttons visible.
		if (type == 0)
		{
			info = dataSys.viewUser.myRole;
		}
		else
		{
			info = App.Game.GDHolder.GetPeopleConfig(type);
		}
		
		if (bLeft)
		{
			if (type >= 0)
			{
				roleLeft.gameObject.SetActive (true);
                hideButtons = true;
                if (info != null)
                {
                    roleLeft.SetBodyParts(info.bodyParam, info.gender);
                    roleLeft.SetEmotion(expressionType);
                }
			}
		}
		else
		{
			if (type >= 0)
			{
				roleRight.gameObject.SetActive (true);
                hideButtons = true;
                if (info != null)
                {
                    roleRight.SetBodyParts(info.bodyParam, info.gender);
                    roleRight.SetEmotion(expressionType);
                }
			}
		}

        if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            MainUIFrame.Instance.ShowButtons(!hideButtons);
        }

		// Empty text keeps the previous line on the label. Other text is wrapped in an NGUI colour
		// tag.
		if (text.Length > 0)
		{
			dialogLabel.text = "[333333]" + text + "[-]";
		}
	}

    void ShowStarsHelp()
    {
        // Toggles the help panel, so each help message flips it on or off.
        starsHelpGroup.SetActive(!starsHelpGroup.activeSelf);
    }
}
