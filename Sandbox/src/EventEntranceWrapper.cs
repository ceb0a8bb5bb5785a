/*
 * Drives an events screen with five tabs: sign-in rewards, a tiger machine summary, a chef contest
 * opponent list, a quiz poster, and a fifth tab that only shows a toast. Start localizes labels,
 * then InitFrame turns on the toggle matching EventEntranceFrame.Instance.startPageIndex. Each
 * toggle change comes back through changeType, which stores the tab in openType and in the frame's
 * startPageIndex, then calls RefreshPage to show one page and run its Init method. The frame
 * singleton is the shared state: it holds the start tab, the reward table, the contest opponents
 * and the tiger machine wait flag that Update polls.
 */
using System.Collections.Generic;
using UnityEngine;
using Sandbox;


public class EventEntranceWrapper : MonoBehaviour 
{
	/// <summary>
	/// In the editor each label's text is a localization key, and InitLocalizationLabels replaces
	/// it with the translation, so it must run only once per label.
	/// </summary>
	public UILabel[] lb_localizations;

	void InitLocalizationLabels()
	{
		for(int i=0;i<lb_localizations.Length;++i)
		{
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}
    
	// Use this for initialization
	void Start () 
	{
		InitLocalizationLabels();
		InitFrame();

		// On devices with the iOS home bar, all tab sprites, the back button sprite and the tag
		// background get 20 added to their top anchor offset; this runs only in Start, so the
		// offset is applied once.
		if(UIUtil.IsIOSHomeBar())
		{
			for(int i=0;i<chooseSprite.Length;++i)
			{
				chooseSprite[i].topAnchor.absolute+=20;
			}
			backBtnSprite.topAnchor.absolute+=20;
			sp_tagBg.topAnchor.absolute+=20;
		}
	}

	#region 初始化
	/// <summary>
	/// Five toggles, indexed like tagPages, chooseSprite and chooseLabel; InitFrame, ResetPage and
	/// RefreshPage use indexes 0 to 4 directly, so each list needs at least five entries.
	/// </summary>
	public List<UIToggle> choosetoggles = new List<UIToggle>();

	

	//设置界面部件
	public UIWidget[] tagPages;//所有的选项页

	public UISprite[] chooseSprite;
	public UILabel[] chooseLabel;
	public UISprite sp_tagBg;

    /// <summary>
    /// The tab currently shown, 0 to 4; RefreshPage switches on it, and any other value shows
    /// nothing.
    /// </summary>
    private int openType;

	public UISprite backBtnSprite;

    void InitFrame ()
    {
        // At most one toggle is turned on, and only when startPageIndex is 0 to 4. Any changeType
        // calls these writes raise return early, because initializingToggle is still true.
        choosetoggles[0].value = EventEntranceFrame.Instance.startPageIndex == 0 ? true : false;
	    choosetoggles[1].value = EventEntranceFrame.Instance.startPageIndex == 1 ? true : false;
	    choosetoggles[2].value = EventEntranceFrame.Instance.startPageIndex == 2 ? true : false;
	    choosetoggles[3].value = EventEntranceFrame.Instance.startPageIndex == 3 ? true : false;
	    choosetoggles[4].value = EventEntranceFrame.Instance.startPageIndex == 4 ? true : false;

	    // When the quiz tab is the first one shown, its red dot is marked read here; changeType
	    // never makes this call.
	    if (choosetoggles[3].value)
	    {
		    quizContestRDR.dot.OnRead();
	    }
	    
	    initializingToggle = false;
    }    

	//点击切换按钮
	private bool initializingToggle = true;
	/// <summary>
	/// Toggle callback: UIToggle.current is the toggle that changed, and its position in
	/// choosetoggles is the tab index. A toggle turning on records the tab, shakes its label, tints
	/// its sprite and rebuilds the page; a toggle turning off only restores the idle look.
	/// </summary>
	public void changeType()
	{
		if (initializingToggle)
		{
			return;
		}
		
		if (UIToggle.current.value == true) 
		{
			int index = choosetoggles.IndexOf(UIToggle.current);

			openType = index;
			// Writing the tab back to the frame lets InitFrame select the same tab the next time
			// the screen is built.
			EventEntranceFrame.Instance.startPageIndex = openType;

			chooseLabel[index].animEffectStyle = UILabel.AnimEffect.Shake;
            chooseSprite[index].color = new Color(212f/255f,81f/255f,81f/255f);

				RefreshPage();
		} 
		else 
		{		
			int index = choosetoggles.IndexOf(UIToggle.current);
			chooseLabel[index].animEffectStyle = UILabel.AnimEffect.None;
			chooseSprite[index].color = new Color(1f,205/255f,177f/255f);
		}
    }

    /// <summary>
    /// Forces tab 0 and resets every tab sprite name, setting openType directly instead of going
    /// through changeType.
    /// </summary>
    void ResetPage()
    {
        
        openType = 0;
        
        choosetoggles[0].value = true;
        choosetoggles[1].value = false;
        choosetoggles[2].value = false;
        choosetoggles[3].value = false;
        choosetoggles[4].value = false;
        
        for (int j = 0; j < chooseSprite.Length; j++)
        {
            chooseSprite[j].spriteName = "ui_tab_common";
        }
        chooseSprite[0].spriteName = "ui_tab_current";

		RefreshPage();
    }

    /// <summary>
    /// Switches the page without touching the toggles, so the toggle visuals stay as they were.
    /// </summary>
    void ChangePage(int idx)
    {
        openType = idx;
        EventEntranceFrame.Instance.startPageIndex = idx;
        RefreshPage();
    }

	/// <summary>
	/// Shows only the page for openType and then fills it. Tab 4 changes no page: the previous page
	/// stays visible and a not-available toast appears.
	/// </summary>
	void RefreshPage()
    {
        switch(openType)
        {
            case 0://第一页
                tagPages[0].gameObject.SetActive(true);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(false);
                InitPage1();
                break;
            case 1: //第二页
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(true);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(false);
                
                InitPage2();
                break;
            case 2: //第三页
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(true);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(false);
                InitPage3();
                break;
			case 3: //第四页
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(true);
                tagPages[4].gameObject.SetActive(false);
                InitPage4();
                break;
            case 4: //第五页
               //toast即可
               UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_functionNotAvailable"));
                break;
        }
        
    }

	#endregion

    #region 签到	
	/// <summary>
	/// Seven slots, one per day of the current 7-day cycle.
	/// </summary>
	public SignInRewardItem[] signInItems ;
	public UILabel signInCaption;

	/// <summary>
	/// Cached by InitPage1 and read by RefreshPage1 to decide which days can be claimed, so
	/// InitPage1 must run before RefreshPage1.
	/// </summary>
	int signInDayz;

	void InitPage1()
	{
		DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		signInDayz = ds.viewUser.signInDays;
		string caption = App.StringResCtrl.GetMutiText("signIn_caption");
		caption = string.Format(caption,signInDayz);
		signInCaption.text = caption;

		RefreshPage1();
	}
	
	void RefreshPage1()
	{
		DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		// Finds which 7-day cycle the latest sign-in falls in, counting from 1. For 7 days, 7 % 7
		// is 0, giving cycle 1 (days 1 to 7) rather than cycle 2; for 8 days, 8 / 7 + 1 gives
		// cycle 2 (days 8 to 14).
		int currentCycleIndex = 0;
		if (ds.viewUser.signInDays % 7 == 0)//最后一天比如是 7/7
		{
			currentCycleIndex = ds.viewUser.signInDays / 7;
		}
		else 
		{
			currentCycleIndex = (ds.viewUser.signInDays / 7) + 1;

		}

		int cycleCount = 7;
		for(int i= 1;i <= cycleCount;i++)
		{
			bool hasGot = false;
			// The absolute day number for slot i; in cycle 2, slot 3 is day 10.
			int current_day = (currentCycleIndex - 1) * 7 + i;
			// A day missing from the status map leaves hasGot false, so it counts as not yet
			// collected.
			ds.viewUser.signinRewardGotStatus.TryGetValue(current_day,out hasGot);

			// With 10 sign-in days in cycle 2, days 8 to 10 can be claimed and days 11 to 14
			// cannot.
			bool canbeGet = signInDayz >= current_day;

				// Slots receive the day within the cycle (1 to 7), not the absolute day.
				signInItems[i-1].Init(i,hasGot,canbeGet);
		}
	}

	/// <summary>
	/// Plays the reward effect over one sign-in slot. Day 0 and day 7 both use slot 6, and day % 7
	/// maps day 7 to reward day 0, so the seventh day's reward is the one stored under day 0. If no
	/// reward has that day, nothing plays.
	/// </summary>
	void GetSignInRewardVfx(int day)
	{
		int signInItemsIndex = day - 1;
		if (day == 0)
		{
			signInItemsIndex = 6;
		}
		
		SignInRewardItem signInItem = signInItems[signInItemsIndex];
		EventEntranceFrame.Reward reward = null;
		int rewardIndex = day % 7;
		foreach (EventEntranceFrame.Reward r in EventEntranceFrame.Instance.rewards)
		{
			if (r.day == rewardIndex)
			{
				reward = r;
				break;
			}
		}
		if (reward != null)
		{
			//奖励针对活动的不同类型，动态切换 更换抠钱的样式
			UIUtil.ShowGetRewardVfx(reward.type,reward.count,NGUITools.GetLocalPositionRelavtiveToPanel(signInItem.sp_icon));
		}

	}

    #endregion


    #region 多抓抓娃娃
	public UILabel lb_totalRewards;
	public UILabel lb_timesLeft;
	
	
	void InitPage2()
	{
		DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		// Shows today's tiger machine winnings with a dollar prefix, next to the number of
		// remaining tickets.
		lb_totalRewards.text = "$" + ds.viewUser.tigerMachineTodayRewards;
		lb_timesLeft.text = "" + ds.viewUser.tigerMachineTickets;
	}
   #endregion

	#region 厨神大赛
	
	public GameObject chefContestPeoplePrefab;
	public UIGrid chefContestPeopleGrid;

	public GameObject selectedPeopleGroup;
	public UILabel lb_selectedPeopleInfo;
	public GameObject dishPrefab;
	public UIGrid selectedPeopleDishesGrid;
	
	
	public UILabel lb_playerSkillScore;
	
	/// <summary>
	/// Rebuilds the opponent list from EventEntranceFrame.Instance.chefContest_others and hides the
	/// selected-opponent panel until an opponent is chosen.
	/// </summary>
	void ChefContestInitPeoples()
	{		
		DataSysUser ds = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		lb_playerSkillScore.text = App.StringResCtrl.GetMutiText("joinCC_totalScores") + ds.GetTotalCookScore();
		
		selectedPeopleGroup.SetActive(false);
		
		// The grid stays disabled while its children are replaced and is enabled again once the
		// new items are in place.
		chefContestPeopleGrid.enabled = false;
		for(int i=0;i<chefContestPeopleGrid.transform.childCount;++i)
		{
			Destroy(chefContestPeopleGrid.transform.GetChild(i).gameObject);
		}
		// Destroy only takes effect at the end of the frame, so DetachChildren removes the old
		// items from the grid's transform now, which keeps them out of the new layout.
		chefContestPeopleGrid.transform.DetachChildren();
		
		Logger.LogYellow("init chef "+EventEntranceFrame.Instance.chefContest_others.Count);
		
		foreach(PeopleConfig people in EventEntranceFrame.Instance.chefContest_others)
		{
			if(people!=null)
			{					
				GameObject node = GameObject.Instantiate(chefContestPeoplePrefab) as GameObject;
				node.GetComponent<CityBlockNPCBasicInfoItem>().Init(people,false,true);
				node.transform.parent = chefContestPeopleGrid.transform;
				node.transform.localScale = new Vector3(1,1,1);
			}
		}
		
		UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(chefContestPeopleGrid.gameObject);
		Vector2 panelSize = parentPanel.GetViewSize();
		
		Vector4 clipRegion = parentPanel.baseClipRegion;
		//uiPanel.clipRegion 不含pivot
		if(chefContestPeopleGrid.arrangement == UIGrid.Arrangement.Horizontal && chefContestPeopleGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 originPos = chefContestPeopleGrid.transform.localPosition;
			// Places the top of a single row half a cell above the vertical middle of the visible
			// area. For example, a view height of 400, a cell height of 100 and a clip center y of
			// 0 give 200 - 50 + 0 = 150.
			float newPosY = panelSize.y * 0.5f - chefContestPeopleGrid.cellHeight*0.5f + clipRegion.y;
			chefContestPeopleGrid.transform.localPosition = new Vector3(originPos.x,newPosY,originPos.z);
		}
		
		chefContestPeopleGrid.enabled = true;

	}
	
	/// <summary>
	/// Fills the selected-opponent panel for chefContest_selectedPeopleId. An unknown id logs an
	/// error and leaves the panel as it was.
	/// </summary>
	void ChefContestOnSelectPeople()
	{
		PeopleConfig people= App.Game.GDHolder.GetPeopleConfig(EventEntranceFrame.Instance.chefContest_selectedPeopleId);
		if(people==null)
		{
			Logger.LogError("对手信息不存在！ "  + EventEntranceFrame.Instance.chefContest_selectedPeopleId);
			return;
		}		
		// The text starts with a color code that the closing [-] ends, so everything in between
		// takes that color.
		lb_selectedPeopleInfo.text = GameConfig.commonTextColorCode +  App.StringResCtrl.GetMutiText("mf_opponent") + people.Name;
		
		// Quality 1 to 5 selects a difficulty text; any other quality adds none.
		if(people.quality == 1)
		{				
			lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness1");
		}
		else if(people.quality == 2)
		{				
			lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness2");
		}
		else if(people.quality == 3)
		{		
			lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness3");
		}
		else if(people.quality == 4)
		{				
			lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness4");
		}
		else if(people.quality == 5)
		{				
			lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_hardness5");
		}
		
		lb_selectedPeopleInfo.text += " " + App.StringResCtrl.GetMutiText("joinCC_totalScores") +  people.GetTotalCookScore() + "[-]";

		
		selectedPeopleGroup.SetActive(true);
		
		// Same rebuild pattern as the opponent grid: disable it, destroy and detach the old items,
		// add one item per learned dish, then enable it.
		selectedPeopleDishesGrid.enabled = false;
		for(int i=0;i<selectedPeopleDishesGrid.transform.childCount;++i)
		{
			Destroy(selectedPeopleDishesGrid.transform.GetChild(i).gameObject);
		}
		selectedPeopleDishesGrid.transform.DetachChildren();
		
		foreach(DishLearned dishLeared in people.dishesLearned)
		{
			DishConfig dish = App.Game.GDHolder.GetDishConfig(dishLeared.dishId);
			GameObject node = GameObject.Instantiate(dishPrefab) as GameObject;
			node.transform.parent = selectedPeopleDishesGrid.transform;
			node.transform.localScale = new Vector3(1,1,1);
			node.transform.localPosition = new Vector3(0,0,0);				
			node.GetComponent<DishBySkillItem>().Init(dish,dishLeared);
		}
		selectedPeopleDishesGrid.enabled = true;
		
	}
	
	
	
	void InitPage3()
	{
		ChefContestInitPeoples();
		
	}

	#endregion

	#region 趣味海鲜问答

	public GameObject btn_joinQuizContest;
	public RedDotResponder quizContestRDR;

	public UILabel lb_quizContestDate;

	/// <summary>
	/// The world's quizContest flag chooses between the active poster text with a join button and
	/// the schedule text with the button hidden.
	/// </summary>
	void InitPage4()
	{
		if (App.Game.World.currentWorldEffect.quizContest)

		{
			string str = App.StringResCtrl.GetMutiText("mf_poster_quizContest");
			lb_quizContestDate.text = str;
			btn_joinQuizContest.SetActive(true);	
		}
		else
		{
			string str = App.StringResCtrl.GetMutiText("mf_poster_quizContestDate");
			lb_quizContestDate.text = str;
            btn_joinQuizContest.SetActive(false);
		}
	}
	
	#endregion

    // Update is called once per frame
    void Update () 
	{
		// Checked every frame while the frame waits for the tiger machine. A negative BargainFrame
		// result means no answer has arrived, and a result of zero or more triggers
		// DoBuyAfterBargain.
		if(EventEntranceFrame.Instance.bWaitingForTigerMachineResult)
		{
			if(BargainFrame.instance.result >= 0)
			{
				EventEntranceFrame.Instance.DoBuyAfterBargain();
			}
		}
	}
	
}
