/*
 * Drives a five-tab NGUI main menu with a market page, a company page listing shops and employees,
 * a current-cafe page with a reputation bar and posters, a player page with attributes and
 * clothing, and a room decoration page. Tab toggles call changeType, which records the tab in
 * openType and in the MainUIFrame and ShopBrowserFrame singletons; RefreshPage then activates one
 * page object and runs that page's Init method. Most values are read fresh from DataSysUser and
 * the active BuildState on each call. Several bool flags make one-time work happen once per
 * instance: notched-screen anchor shifts, posters, market tabs, the delivery shop list and the
 * shop-type picker. Update runs per-frame labels and timers for the open tab, or drives the exp
 * bar alone while a reputation gain is being animated.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainUIFrameWrapper : GUIFrameWrapper
{
	/// <summary>
	/// Indexed by tab: 0 market, 1 company, 2 cafe, 3 player, 4 room. The index of the toggle that
	/// fired changeType becomes openType, and index 4 is disabled whenever room decoration is not
	/// unlocked.
	/// </summary>
	public List<UIToggle> choosetoggles = new List<UIToggle>();
	/// <summary>
	/// Stays true until InitFrame has assigned the toggle values for the first time, and changeType
	/// ignores every callback while it is true. Nothing here sets it back to true, so later
	/// InitFrame calls made through ChangeFrame rely on bChangingPageByScript to avoid double
	/// refreshes.
	/// </summary>
	private bool initializingToggle = true;
	
	public UILabel lb_popularInfo;
	public UILabel currentShopLabel;

	public GameObject commonBtnGroup;
	public GameObject nextMonthBtnGroup;

	public roleImageNGUINew playerImg;
	public BoxCollider playerCollider;

	public UILabel challengeLevelLabel;

	public GameObject taskBarGroupGO;
	public UISprite sp_taskBarBg;
	public UILabel lb_currentTask;
	public GameObject vfx_currentTaskDone;
	public UISprite sp_currentTask;

	public UILabel pointLabel;

	public UIWidget signInRewardGroup;

    public UILabel timesLeftForAdv;
    public UILabel lb_advBoxTimesLeft;
    public UILabel lb_giftBoxPrice;

	/// <summary>
	/// Badge text for achievements ready to claim; RefreshTopOfPage2 writes it together with the
	/// dot object below, which is hidden when the count is 0.
	/// </summary>
	public UILabel availableAchievements;
	public GameObject availableAchievementsDotGo;
	public UILabel availableDailyTasks;
	public GameObject availableDailyTasksDotGo;
	public UILabel availableSignInReward;
	public GameObject availableSignInRewardDotGo;

	List<ShopBrowseItem> shopItems = new List<ShopBrowseItem>();

	public UIWidget newDayGroup;
	/// <summary>
	/// One object per star count; SetShopStars hides them all and then activates only the entry
	/// whose index equals the shop's star count.
	/// </summary>
	public GameObject[] starsGroup;
	public TweenScale ts_setStars;

	public GameObject startBtnGo;

	public UIWidget posterGroup;

	public UISlider cafeExpSlider;
	public UILabel cafeLevel;
	public UILabel cafeExp2NextLevel;

	public TweenScale ts_cafeReputation;

	public ParticleSystem ps_cafeExpFull;

	/// <summary>
	/// Set after the notched-screen shift of posterGroup has been applied, so later visits to the
	/// cafe tab do not move it again.
	/// </summary>
	private bool bPage3PositionHandled = false;
	/// <summary>
	/// While true, Update hands each frame to UpdateShopExpBarChange and skips the rest of its
	/// work. Check2ShowAnim sets it and UpdateShopExpBarChange clears it once the bar reaches its
	/// end fraction.
	/// </summary>
	private bool bShowCafeExpChange = false;
	/// <summary>
	/// Progress added to the start fraction so far; Check2ShowAnim resets it to 0 so each animation
	/// starts from its own start value.
	/// </summary>
	private float cafeExpBarChange;
	/// <summary>
	/// Exp counts within the level that the left number of the exp text runs between during the
	/// animation.
	/// </summary>
	private int cafeExpChangeStart;
	private int cafeExpChangeEnd;
	/// <summary>
	/// Exp span of the animated level, shown as the right number of the text, for example the 200
	/// in "125/200".
	/// </summary>
	private int cafeExpNextLevel;
	/// <summary>
	/// Bar fractions the slider runs between; both are exp divided by the level span.
	/// </summary>
	private float cafeExpBarChangeStart;
	private float cafeExpBarChangeEnd;
	/// <summary>
	/// Written into currentShop.reputationBeforeChange when the animation ends, so a later
	/// RefreshCurrentShop compares against the shown value rather than the old one.
	/// </summary>
	private int cafeReputationShowEnd;

	public GameObject nextCafeLevelInfoGroup;
	public UIGrid nextCafeLevelUnlockItemGrid;
	public GameObject nextCafeLevelUnlockItemPrefab;
	public UILabel lb_nextCafeLevelUnlockItemText;
	public UILabel lb_nextCafeLevelUnlockHint;

	public UIPosterMgr posterMgr;
	/// <summary>
	/// Set on the first InitPosters call so posters are added to posterMgr once per instance.
	/// </summary>
	private bool posterInitialized = false;

	public GameObject curMonthPointGroup;
	public UISprite sp_curMonthPointIcon;
	public UILabel lb_curMonthPoint;

	public GameObject advBtn1OnTabPage3;
	public UILabel lb_timeLeft4NextAdvBtn1;

	public GameObject cookTrainGroup;
	public UILabel lb_TrainTimeLeft;

	private bool bChallengeBtnVisible = false;

	/// <summary>
	/// Page roots in tab order; RefreshPage keeps exactly one of them active for a valid openType.
	/// </summary>
	public UIWidget[] tagPages;
	public UISprite[] chooseSprite;
	public UILabel[] chooseLabel;
	/// <summary>
	/// Per-tab scale tweens; the room tab's tween is disabled while room decoration is locked,
	/// together with its toggle.
	/// </summary>
	public TweenScale[] tsTags;
	public UISprite sp_tagBg;

	/// <summary>
	/// Index of the open tab, matching choosetoggles and tagPages. RefreshPage, Check2ActivateNBG
	/// and the per-tab branches of Update all branch on it.
	/// </summary>
	private int openType;
	private bool bChangingPageByScript = false;

	public UILabel lb_company_totalIncome;
	public UILabel lb_company_cash;
	public UILabel lb_company_shopCount;
	public UILabel lb_company_employeeCount;
	public UIGrid shopGrid;
	public GameObject shopItemPrefab;

	private bool bPage2PosiotnHandled = false;


	public UILabel lb_employeeCount;
	public UIGrid allEmployeeGrid;
	public GameObject allEmployeePrefab;

	public UILabel lb_newEmployee;

	public UIWidget topBtnsGroup;
	public GameObject try2RecruitGroup;


	

	public GameObject NewShopTypeGroupGO;
	public UIGrid shopTypeGrid;
	public GameObject shopTypePrefab;
	private bool shopTypesInitialized = false;


	//TabPage4,user info

	public UILabel lb_playerName;
	
	public UILabel lb_charm_score;
	public UILabel lb_charm_level;
	public UILabel lb_charm_effect;
	
	public UILabel lb_strength_score;
	public UILabel lb_strength_level;
	public UILabel lb_strength_effect;
	
	public UILabel lb_skill_score;
	public UILabel lb_favorite_food;

	public GameObject vfxAttributeChangePrefab;

	public GameObject changeClothGroup;
	public GameObject availableBodyPartsGroup;
	public UIGrid availableBodyPartsGrid;
	public UILabel bodyPart;
	public UILabel hatPart;
	public UILabel glassPart;
	public UILabel earingPart;
	public GameObject bodyPartItemPrefab;
	
	public UILabel makeUpModeBtnLabel;

	/// <summary>
	/// Slot chosen by ShowBodyPart and read by SelectBodyPart: 0 body, 7 glass, 8 hat, 9 earing.
	/// The same number is matched against each bag item's effectParam1.
	/// </summary>
	private int bodyPartType2Change;

	public UIWidget marketsBtnsGroup;
	
	private bool bPage1PositionHandled = false;
	public UIGrid marketsGrid;
	public GameObject marketPrefab;
	public UIWidget marketBgGroup;
	public UILabel lb_bargainTip;

	/// <summary>
	/// Set when the market tabs are first built; later visits to the market page only reselect a
	/// market.
	/// </summary>
	private bool marketInitialized = false;
	public GameObject marketBottomGroup;
	public UIGrid marketItemsGrid;
	public GameObject marketItemPrefab;
	public GameObject marketItemEmployeePrefab;
	
	public UILabel lb_address;
	public UILabel lb_cart;
	public UILabel lb_refresh;
	public GameObject cartItemPrefab;
	public GameObject cartGroupGo;
	public GameObject cartSummaryGroupGo;
	public GameObject NoBargainGroupGo;
	public GameObject goodsGroupGo;
	public UIGrid cartGrid;
	public GameObject addressBtnGo;

	public GameObject shopList4MarketDeliveryGo;
	public UIGrid shopList4MarketDeliveryGrid;
	public GameObject shopListItem4MarketDeliveryPrefab;
	public GameObject confirmBuyBtnGo;
	public GameObject giftBoxGroup;
	public UILabel lb_adv4GiftBoxTimesLeft;
	public UILabel lb_adv4GiftBoxInavailabe;
	/// <summary>
	/// Set when the delivery shop list is first filled; the list is not rebuilt after that, even if
	/// shops change.
	/// </summary>
	private bool bShopList4MarketDeliveryInitialized = false;

	public UILabel lb_refreshShopCost;

	

	public UILabel lb_restEffect;
	public GameObject buyDecoBtn;
	public UILabel lb_steminaRecoveryTime;
	public GameObject decoHelpGO;
	/// <summary>
	/// Tracks the help panel's visibility independently of the object's active state, for
	/// clickDecoEffect to flip.
	/// </summary>
	private bool bDecoHelpVisible = false;
	//TabPage5 Room
	public GameObject roomBarGO;
	public UILabel lb_nextDecoCost;
	
	public UILabel lb_currentRoom;
	public TweenScale ts_currentRoom;
	public TweenAlpha ta_currentRoom;

	public UILabel lb_currentRoomDecoProgress;
	public UISlider currentRoomDecoSlider;
	public UILabel lb_nextDecoEffect;

	/// <summary>
	/// Red dots for newly learned dishes; RefreshRedDots asks each one to recount when the cafe tab
	/// opens.
	/// </summary>
	public RedDotItem[] rd_newDishLeanred;
	public RedDotItem[] rd_achieve;

	/// <summary>
	/// Cached resource bar component; it is looked up lazily by FindResBar and stays null until
	/// that lookup finds the object.
	/// </summary>
	private ResBar resBar;

	/// <summary>
	/// Each label's design-time text is used as a string key and replaced by the localized text.
	/// Running this twice would look up the already translated text as a key, so it runs only from
	/// Start.
	/// </summary>
	void InitLocalizationLabels()
	{
		for(int i = 0;i < lb_localizations.Length;++i)
		{
			lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	/// <summary>
	/// Refreshes only the new-dish red dots; each item recounts its own number.
	/// </summary>
	void RefreshRedDots()
	{
		foreach(var item in rd_newDishLeanred)
		{
			item.RefreshNumber();
		}
	}

	/// <summary>
	/// Returns at once when the bar is already cached. Otherwise it searches by scene path for the
	/// instantiated prefab clone under TopArea, and leaves resBar null when no such object exists
	/// yet.
	/// </summary>
	void FindResBar()
	{
		if(resBar != null)
			return;

		GameObject resBarGo = GameObject.Find("TopArea/ResBar(Clone)");
		if(resBarGo != null)
		{
			resBar = resBarGo.GetComponent<ResBar>();
		}
	}

	void RefreshResBarBuyBtn()
	{
		if(resBar != null)
		{
			resBar.RefreshBuyBtn();
		}
	}

	void ShowCalander(bool bShow)
	{
		if(bShow )
		{
			// The calendar call is delayed by 0.1 s, which gives time for the resource bar object
			// to exist before it is looked up.
			Invoke("PendingShowCalander",0.1f);
		}
		else
		{
			Invoke("PendingHideCalander",0.1f);
		}
	}

	/// <summary>
	/// Runs through Invoke from ShowCalander; the bar is looked up here rather than earlier because
	/// it may not have existed when the tab opened.
	/// </summary>
	void PendingShowCalander()
	{
		FindResBar();
		resBar.ShowCalander(true);
	}
	void PendingHideCalander()
	{
		FindResBar();
		resBar.ShowCalander(false);
	}



	void InitFrame()
	{
		// Exactly one toggle is turned on by startPageIndex. An index outside 0..4 leaves all tabs
		// off.
		choosetoggles[0].value = MainUIFrame.Instance.startPageIndex == 0;
		choosetoggles[1].value = MainUIFrame.Instance.startPageIndex == 1;
		choosetoggles[2].value = MainUIFrame.Instance.startPageIndex == 2;
		choosetoggles[3].value = MainUIFrame.Instance.startPageIndex == 3;
		choosetoggles[4].value = MainUIFrame.Instance.startPageIndex == 4;

		initializingToggle = false;

		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The room tab is disabled, and its scale is reset so that a tag tween does not leave it
		// enlarged while locked.
		if(user.viewUser.bRoomDeco == false)
		{
			choosetoggles[4].enabled = false;
			choosetoggles[4].transform.localScale = new Vector3(1, 1, 1);
			tsTags[4].enabled = false;
		}
		// The task bar is recomputed on every InitFrame call, including those made from
		// ChangeFrame, so jumping tabs from code also refreshes the current task.
		UpdateTaskBar();

	}

	/// <summary>
	/// Priority order: the first finished main task, then a daily task ready for reward, then a
	/// completed achievement with an unclaimed reward, then the earliest-sorted unfinished main
	/// task, then the earliest unclaimed daily task. With none of these the bar keeps its previous
	/// content.
	/// </summary>
	void UpdateTaskBar()
	{
		bool bDone = false;

		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		// mainTasks collects every current main task so the fallback step below can choose the
		// earliest one. It is only used when no main task has returned early as finished.
		List<MainTaskConfig> mainTasks = new List<MainTaskConfig>();

		List<MainTaskConfig> currentMainTasks = user.GetCurrentMainTasks();
		foreach(var item in currentMainTasks)
		{
			mainTasks.Add(item);
			if(user.IsMainTaskDone(item))
			{
				// Type 1 is written for main tasks, 0 for daily tasks, and 2 or 3 for
				// achievements, always together with the matching id on MainUIFrame.
				MainUIFrame.Instance.currentTaskType = 1;
				MainUIFrame.Instance.currentTaskId = item.id;
				bDone = true;
				SetCurrentTaskElements(item.Name,true);

				return;
			}
		}

		List<DailyTaskConfig> dailyTasks = new List<DailyTaskConfig>();
		// Daily tasks whose reward has already been collected are kept out of dailyTasks, so the
		// last fallback offers only unclaimed ones.
		if(user.viewUser.bDailyTasks)
		{
			var curDailyTasks = user.viewUser.curDailyTasks;
			foreach(var item in curDailyTasks)
			{
				DailyTaskConfig cfg = App.Game.GDHolder.GetDailyTask(item);
				if(cfg != null && !user.IsDailyTaskRewardGot(cfg))
				{
					dailyTasks.Add(cfg);
				}
				// cfg can be null here; only the add above is guarded against it.
				if(user.IsDailyTaskReady2GetReward(cfg) && !user.IsDailyTaskRewardGot(cfg))
				{
					MainUIFrame.Instance.currentTaskType = 0;
					MainUIFrame.Instance.currentTaskId = cfg.id;
					bDone = true;
					SetCurrentTaskElements(cfg.Name,true);
					return;
				}
			}
		}

		if(user.viewUser.bDailyTasks)
		{
			// Achievements are checked only when daily tasks are unlocked, in the order
			// GetAllAchievement returns them, so the first one that is complete but unclaimed is
			// shown.
			var allAchievements = App.Game.GDHolder.GetAllAchievement();
			foreach(var item in allAchievements)
			{
				if(item.tab == AchievementTab.Daily)
				{
					continue;
				}
				if(!user.IsAchievementRewardGot(item))
				{
					if(item.count <= user.GetAchievementStatus(item))
					{
						// Type 2 is used for achievements on the Tasks tab and 3 for the others.
						// Daily-tab achievements were skipped above.
						MainUIFrame.Instance.currentTaskType = item.tab == AchievementTab.Tasks ?  2 : 3;
						MainUIFrame.Instance.currentTaskId = item.id;
						bDone = true;
						SetCurrentTaskElements(item.Name,true);
						return;
					}
				}
			}
		}


		if(mainTasks.Count > 0)
		{
			// MainTaskConfig.Compare decides which task comes first; index 0 is the one shown,
			// without the done effect.
			mainTasks.Sort(MainTaskConfig.Compare);

			MainUIFrame.Instance.currentTaskType = 1;
			MainUIFrame.Instance.currentTaskId = mainTasks[0].id;
			
			bDone = false;
			SetCurrentTaskElements(mainTasks[0].Name,false);
			return;
		}

		// Reached only when no task was finished, ready or claimable and no main task exists; the
		// earliest unclaimed daily task by DailyTaskConfig.Compare is shown as not done.
		if(user.viewUser.bDailyTasks && dailyTasks.Count > 0)
		{
			dailyTasks.Sort(DailyTaskConfig.Compare);

			MainUIFrame.Instance.currentTaskType = 0;
			MainUIFrame.Instance.currentTaskId = dailyTasks[0].id;
			
			bDone = false;
			SetCurrentTaskElements(dailyTasks[0].Name,bDone);
			return;
		}

	}

	/// <summary>
	/// The only place in this class that writes the task label and the done effect; the effect is
	/// active only when bDone is true.
	/// </summary>
	public void SetCurrentTaskElements(string name,bool bDone)
	{
		lb_currentTask.text = name;
		vfx_currentTaskDone.SetActive(bDone);
	}
	
	/// <summary>
	/// Stores the player tab sprite's position relative to its panel on MainUIFrame; index 3 is the
	/// player tab.
	/// </summary>
	void GetUIPositions()
	{
		MainUIFrame.Instance.uiPos_tab_Personal = NGUITools.GetLocalPositionRelavtiveToPanel(chooseSprite[3]);
	}
	
	/// <summary>
	/// Leaves only the given tab's toggle enabled; an id outside the list disables every tab.
	/// RecoverTabs undoes this.
	/// </summary>
	void DisableTabs(int tabId2Enable)
	{
		for(int i = 0;i < choosetoggles.Count;++i)
		{
			choosetoggles[i].enabled = i == tabId2Enable; 
		}
	}

	/// <summary>
	/// Re-enables every tab and then reapplies the same room-tab lock as InitFrame, so the room tab
	/// stays off until room decoration is unlocked.
	/// </summary>
	void RecoverTabs()
	{
		for(int i = 0;i < choosetoggles.Count;++i)
		{
			choosetoggles[i].enabled = true; 
		}

		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if(user.viewUser.bRoomDeco == false)
		{
			choosetoggles[4].enabled = false;
			choosetoggles[4].transform.localScale = new Vector3(1, 1, 1);
			tsTags[4].enabled = false;
		}
	}
	
	/// <summary>
	/// Used to switch to MainUIFrame.startPageIndex from code, as ShowBoxes does. RefreshPage then
	/// shows the page for openType, which changeType updates when a toggle turns on during
	/// InitFrame.
	/// </summary>
	void ChangeFrame()
	{
		// The flag must stay set across InitFrame so that toggle callbacks do not refresh the page
		// before RefreshPage below.
		bChangingPageByScript = true;
		InitFrame();
		RefreshPage();
		bChangingPageByScript = false;
	}
	
	/// <summary>
	/// Hooked to each toggle's change event, and UIToggle.current is the toggle that fired. Both
	/// the toggle turning on and the one turning off call in, so label shake and tint are switched
	/// for each.
	/// </summary>
	public void changeType()
	{
		// Toggle callbacks fired while InitFrame assigns the five toggle values are ignored, so
		// startup does not trigger page refreshes.
		if(!initializingToggle)
		{
			if(UIToggle.current.value == true)
			{
				int toggleId = choosetoggles.IndexOf(UIToggle.current);
				openType = toggleId;
				// The tab index is written to MainUIFrame and ShopBrowserFrame as well, so both
				// singletons track the same tab as this page.
				MainUIFrame.Instance.CurrentTabIdx = openType;
				ShopBrowserFrame.Instance.CurrentTabIdx = openType;

				chooseLabel[toggleId].animEffectStyle = UILabel.AnimEffect.Shake;
				// The selected tab gets a red tint; the off branch below restores a light peach
				// tint.
				chooseSprite[toggleId].color = new Color(212f / 255,81f / 255,81f / 255);

				// When ChangeFrame drives the toggles it calls RefreshPage itself afterwards.
				// Skipping it here prevents a second refresh per toggle change.
				if(!bChangingPageByScript)
				{
					RefreshPage();
				}
			}
			else
			{
				int toggleId = choosetoggles.IndexOf(UIToggle.current);
				chooseLabel[toggleId].animEffectStyle = UILabel.AnimEffect.None;
				chooseSprite[toggleId].color = new Color(255 / 255f,205 / 255f,177 / 255f);
			}
		}
	}

	/// <summary>
	/// The page object for openType is activated before its Init method runs, so each Init works on
	/// a live page; a value outside 0..4 leaves all pages as they were. The guide check and
	/// MainUIFrame.ResetStartPage run after every refresh, whichever page was shown.
	/// </summary>
	void RefreshPage()
	{
		switch (openType)
		{
		case 0:
			tagPages[0].gameObject.SetActive(true);
			tagPages[1].gameObject.SetActive(false);
			tagPages[2].gameObject.SetActive(false);
			tagPages[3].gameObject.SetActive(false);
			tagPages[4].gameObject.SetActive(false);
			InitPage1();
			break;
			
		case 1:
			tagPages[0].gameObject.SetActive(false);
			tagPages[1].gameObject.SetActive(true);
			tagPages[2].gameObject.SetActive(false);
			tagPages[3].gameObject.SetActive(false);
			tagPages[4].gameObject.SetActive(false);
			InitPage2();
			break;
		case 2:
			tagPages[0].gameObject.SetActive(false);
			tagPages[1].gameObject.SetActive(false);
			tagPages[2].gameObject.SetActive(true);
			tagPages[3].gameObject.SetActive(false);
			tagPages[4].gameObject.SetActive(false);
			InitPage3();
			break;
		case 3:
			tagPages[0].gameObject.SetActive(false);
			tagPages[1].gameObject.SetActive(false);
			tagPages[2].gameObject.SetActive(false);
			tagPages[3].gameObject.SetActive(true);
			tagPages[4].gameObject.SetActive(false);
			InitPage4();
			break;
            case 4:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
                tagPages[2].gameObject.SetActive(false);
                tagPages[3].gameObject.SetActive(false);
                tagPages[4].gameObject.SetActive(true);
                InitPage5();
                break;
		}

		Check2ActivateNBG();

		MainUIFrame.Instance.ResetStartPage();
	}

	/// <summary>
	/// The newbie guide for the open tab is only checked when the world has no current events.
	/// </summary>
	void Check2ActivateNBG()
	{
		if(App.Game.World.currentWorldEvents.Count == 0)
		{
			App.Game.NewbieGuideMgr.Check2ActivateGuide(GUIFrameID.MainUIFrame,openType);
		}
	}

	/// <summary>
	/// Unity calls Start once before the first Update. Labels are localized before InitFrame sets
	/// the starting tab, and the home-bar offsets are applied only here, once.
	/// </summary>
	void Start ()
	{
		InitLocalizationLabels();
        InitFrame();

        // On devices with an iOS home bar, the anchors of the tab sprites, the task bar background
        // and the tab background are shifted by 20 units.
        if (UIUtil.IsIOSHomeBar())
		{
			for(int i = 0;i < chooseSprite.Length;++i)
			{
				chooseSprite[i].topAnchor.absolute += 20;
			}

			sp_taskBarBg.topAnchor.absolute += 20;
			sp_taskBarBg.bottomAnchor.absolute += 20;

			sp_tagBg.topAnchor.absolute += 20;
		}
	}
	

	
	/// <summary>
	/// Runs on every visit to the market tab: the notch shift happens only once, the calendar is
	/// hidden, and the markets are built on the first visit or reselected later.
	/// </summary>
	void InitPage1()
	{
		if(UIUtil.IsIOSBangScreen() && !bPage1PositionHandled)
		{
			// On notched iOS screens the market buttons and the market background move 50 units
			// through their anchors.
			marketsBtnsGroup.topAnchor.absolute -= 50;
			marketsBtnsGroup.bottomAnchor.absolute -= 50;
			marketBgGroup.topAnchor.absolute -= 50;
			
			bPage1PositionHandled = true;
		}

		ShowCalander(false);

		InitAllMarkets();
	}

	/// <summary>
	/// Company tab: applies the notch shift once, resets the market selection, then rebuilds the
	/// employee and shop grids before filling the summary at the top.
	/// </summary>
	void InitPage2()
	{
		if(UIUtil.IsIOSBangScreen() && !bPage2PosiotnHandled)
		{
			topBtnsGroup.topAnchor.absolute -= 50;
			topBtnsGroup.bottomAnchor.absolute -= 50;
			
			bPage2PosiotnHandled = true;
		}
		
		// -1 matches no market type, so OnSelectedMarket will not take its early return on the
		// next market visit; the other tabs reset these two values in the same way.
		MainUIFrame.Instance.selectedMarketType = -1;
		MainUIFrame.Instance.startMarketIndex = 0;

		ShowCalander(false);

		InitAllEmployees();
		InitAllShops();
		
		RefreshTopOfPage2();
	}
	
	/// <summary>
	/// Each badge is hidden when its count is 0 and otherwise shows the count; only the achievement
	/// badge caps its text. The company totals are read from myCompany afterwards.
	/// </summary>
	void RefreshTopOfPage2()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		int nReward = user.GetAchievementNumberReady2GetReward();
		if(nReward == 0)
		{
			availableAchievementsDotGo.SetActive(false);
		}
		else
		{
			availableAchievementsDotGo.SetActive(true);
			// Two digits do not fit the badge, so any count above 9 shows "!".
			if(nReward > 9)
			{
				availableAchievements.text = "!";
			}
			else
			{
				availableAchievements.text = "" + nReward;
			}
		}
		
		int nDailyReward = user.GetDailyTaskNumberReady2GetReward();
		if(nDailyReward == 0)
		{
			availableDailyTasksDotGo.SetActive(false);
		}
		else
		{
			availableDailyTasksDotGo.SetActive(true);
			availableDailyTasks.text = "" + nDailyReward;
		}
		
		int nAvailableSignInReward = user.GetAvailableSignInReward();
		if(nAvailableSignInReward == 0)
		{
			availableSignInRewardDotGo.SetActive(false);
		}
		else
		{
			availableSignInRewardDotGo.SetActive(true);
			availableSignInReward.text = "" + nAvailableSignInReward;
		}

		// Income is summed over every shop's totalIncome, so shops with 120 and 80 show 200.
		int totalIncome = 0;
		foreach (var shop in user.viewUser.myCompany.allShops)
		{
			totalIncome += shop.totalIncome;
		}
		lb_company_totalIncome.text = "" + totalIncome;
		lb_company_cash.text = "" + user.viewUser.myCompany.cash;
		lb_company_shopCount.text = "" + user.viewUser.myCompany.allShops.Count;
		lb_company_employeeCount.text = "" + user.viewUser.myCompany.allEmployees.Count;
	}

	/// <summary>
	/// Rebuilds the whole employee list; there is no partial update.
	/// </summary>
	void RefreshEmployees()
	{
		InitAllEmployees();
	}

	void InitAllEmployees()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		
		// Shows current over maximum employees, for example "3/5".
		lb_employeeCount.text = "" + user.viewUser.myCompany.allEmployees.Count + "/" + user.viewUser.GetMaxEmployee();

		// The grid is disabled while rebuilding and re-enabled at the end so that it lays out the
		// new children once.
		allEmployeeGrid.enabled = false;
		// Destroy is deferred to the end of the frame, so DetachChildren is needed to stop the
		// grid from counting the old items when it repositions.
		for(int i = 0; i < allEmployeeGrid.transform.childCount; i++)
		{
			Destroy(allEmployeeGrid.transform.GetChild(i).gameObject);
		}
		
		allEmployeeGrid.transform.DetachChildren();
		
		// A copy is sorted so the company's own list keeps its order, and CompareMood decides the
		// display order.
		List<PBViewEmployee> allEmployees = new List<PBViewEmployee>();
		allEmployees.AddRange(user.viewUser.myCompany.allEmployees);
		allEmployees.Sort(PBViewEmployee.CompareMood);
		
		for(int i = 0;i < allEmployees.Count;++i)
		{
			PBViewEmployee cfg = allEmployees[i];
			
			GameObject go = (GameObject)Instantiate(allEmployeePrefab);
			// Names carry the sorted index, for example "MyEmployee_0" for the first card shown.
			go.name = "MyEmployee_" + i;
			
			go.GetComponent<CityBlockNPCBasicInfoItem>().Init(cfg,true);
			go.transform.parent = allEmployeeGrid.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
		}
		
		// The enclosing panel's view size and clip region centre are used to place the grid's
		// first row.
		UIPanel curPanel = NGUITools.FindInParents<UIPanel>(allEmployeeGrid.gameObject);
		
		Vector2 curPanelSize = curPanel.GetViewSize();
		Vector4 curPanelRegion = curPanel.baseClipRegion;
		
		// The position is set only for a vertical grid pivoted at the top; other layouts keep
		// their position. For example, a view height of 600, a cell height of 100 and a clip
		// centre y of 0 give y = 300 - 50 = 250.
		if(allEmployeeGrid.arrangement == UIGrid.Arrangement.Vertical && allEmployeeGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 curPos = allEmployeeGrid.transform.localPosition;
			// This places the first cell's centre half a cell below the top of the panel's clip
			// region, so the list starts at the top edge.
			float yMax = curPanelSize.y * 0.5f - allEmployeeGrid.cellHeight * 0.5f + curPanelRegion.y;
			allEmployeeGrid.transform.localPosition = new Vector3(curPos.x,yMax,curPos.z);
		}
		allEmployeeGrid.enabled = true;
	}

	void InitAllShops()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		shopGrid.enabled = false;
		
		for(int i = 0; i < shopGrid.transform.childCount; i++)
		{
			Destroy(shopGrid.transform.GetChild(i).gameObject);
		}
		
		shopGrid.transform.DetachChildren();

		// Null entries in allShops are skipped; each owned shop gets a card in list order.
		foreach(var shop in user.viewUser.myCompany.allShops)
		{
			if(shop != null)
				AddShopInfoItem(shop,shopGrid);
		}

		var shopTypes = App.Game.GDHolder.GetAllShopConfDic();
		List<int> visibleShopTypes = new List<int>();
		// A type is offered only when the player may use it, it is available, and the player owns
		// no cafe of that type yet.
		foreach(var shopType in shopTypes.Values)
		{
			if(shopType.bPlayerUse && shopType.bAvailable && !user.HasCertainCafe(shopType.id))
			{
				visibleShopTypes.Add(shopType.id);
			}
		}
		// Only the first matching shop type from the dictionary is offered next. It unlocks when
		// the shop of the type numbered one lower has reached level 20.
		if(visibleShopTypes.Count > 0)
		{
			int nextShopType = visibleShopTypes[0];
			// For example, if type 3 is next, the shop of type 2 must be at level 20 or more; with
			// no shop of that type the card is shown locked.
			int prevShopType = nextShopType - 1;
			PBViewShop prevShop = user.GetShopByType(prevShopType);
			bool bUnlock = prevShop != null && prevShop.level >= 20;
			AddFutureShopItem(nextShopType,bUnlock,shopGrid);

		}

		shopGrid.enabled = true;
	}

	/// <summary>
	/// Adds a card for an owned shop; AddFutureShopItem uses the same prefab, initialized from a
	/// type and lock state instead.
	/// </summary>
	void AddShopInfoItem(PBViewShop vs,UIGrid grid)
	{
		GameObject go = (GameObject)Instantiate(shopItemPrefab);
		ShopItem item = go.GetComponent<ShopItem>();
		item.Initialize(vs,true);

		go.transform.parent = grid.transform;
		go.transform.localScale = new Vector3(1, 1, 1);
	}

	void AddFutureShopItem(int shopType,bool bUnlock,UIGrid grid)
	{
		GameObject go = (GameObject)Instantiate(shopItemPrefab);
		ShopItem item = go.GetComponent<ShopItem>();
		item.Initialize(shopType, bUnlock);

		go.transform.parent = grid.transform;
		go.transform.localScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// Each call flips the recruit cost panel between shown and hidden.
	/// </summary>
	void ShowRecruitChooseCost()
	{
		try2RecruitGroup.SetActive(!try2RecruitGroup.activeSelf);
	}

	/// <summary>
	/// Player tab: shows the calendar, resets the market selection, draws the avatar from the
	/// role's parts and mood, then fills the name, favourite food and attribute labels.
	/// </summary>
	void InitPage4()
	{
		ShowCalander(true);

		MainUIFrame.Instance.selectedMarketType = -1;
		MainUIFrame.Instance.startMarketIndex = 0;

		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		playerImg.SetBodyParts(user.viewUser.myRole.bodyParam,user.viewUser.myRole.gender,"",0);
		playerImg.SetEmotion(user.viewUser.mood);

		lb_playerName.text = user.viewUser.myRole.name;

		BagItemConfig favoriteFoodCfg = App.Game.GDHolder.GetBagItemConfig(user.viewUser.myRole.favoriteFood);
		// A favourite food id with no bag item config shows the localized "none" text instead.
		string favoriteFood = favoriteFoodCfg != null ? favoriteFoodCfg.Name : App.StringResCtrl.GetMutiText("none");
		string favoriteFoodText = App.StringResCtrl.GetMutiText("mf_favoriteFood");
		// The food name fills placeholder {0} of the localized format.
		favoriteFoodText = string.Format(favoriteFoodText,favoriteFood);
		lb_favorite_food.text = favoriteFoodText;

		RefreshPlayerInfo();
	}

	/// <summary>
	/// Reads the role's charm and strength and the derived bonuses, and writes the score, level and
	/// effect labels; it can be called again to refresh them after a change.
	/// </summary>
	void RefreshPlayerInfo()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		// 49 is treated as the maximum charm; the same applies to strength below.
		if(user.viewUser.myRole.charm == 49)
		{
			lb_charm_score.text = App.StringResCtrl.GetMutiText("mf_charm") + "：" + App.StringResCtrl.GetMutiText("mf_max");
		}
		else
		{
			lb_charm_score.text = App.StringResCtrl.GetMutiText("mf_charm") + "：" + user.viewUser.myRole.charm;
		}
		lb_charm_level.text = UIUtil.GetCharmString(user.viewUser.myRole.charm);

		// The charm effect is shown as a percentage on a second line; for example, a value of 12
		// gives "12%".
		int extraReputation = user.GetExtraReputationFromCharm();
		lb_charm_effect.text = App.StringResCtrl.GetMutiText("mf_extraReputation") + "\n" + extraReputation + "%";

		if(user.viewUser.myRole.strength == 49)
		{
			lb_strength_score.text = App.StringResCtrl.GetMutiText("mf_strength") + "：" + App.StringResCtrl.GetMutiText("mf_max");
		}
		else
		{
			lb_strength_score.text = App.StringResCtrl.GetMutiText("mf_strength") + "：" + user.viewUser.myRole.strength;
		}
		lb_strength_level.text = UIUtil.GetStrengthString(user.viewUser.myRole.strength);

		// Base time is the strength bonus plus GameConfig.totalTimeForDailyMode; a bonus of 10 on
		// a base of 60 shows 70 followed by the localized seconds unit.
		int basicTime = user.GetInstanceTimeFromStrength() + GameConfig.totalTimeForDailyMode;
		lb_strength_effect.text = App.StringResCtrl.GetMutiText("mf_basicTime") + "\n" + basicTime + App.StringResCtrl.GetMutiText("mf_second");

		// The skill label shows the total cook score followed by the localized score unit.
		lb_skill_score.text = "" + user.GetTotalCookScore() + App.StringResCtrl.GetMutiText("mf_score");
	}

	void HideBodyPart()
	{
		availableBodyPartsGroup.SetActive(false);
	}

	/// <summary>
	/// Lists bag items that are body parts for the given slot and marks the one the role wears. A
	/// type other than 0, 7, 8 or 9 leaves curPart at 0.
	/// </summary>
	void ShowBodyPart(int type)
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		PeopleConfig role = user.viewUser.myRole;

		availableBodyPartsGroup.SetActive(true);
		availableBodyPartsGrid.enabled = false;

		bodyPartType2Change = type;

		for(int i = 0; i < availableBodyPartsGrid.transform.childCount; i++)
		{
			Destroy(availableBodyPartsGrid.transform.GetChild(i).gameObject);
		}

		List<BagItemConfig> bodyPartItems = new List<BagItemConfig>();
		// Only items present in the bag are offered; each key is an item id looked up in the
		// design data.
		foreach(int itemId in user.viewUser.itemsInBag.Keys)
		{
			BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(itemId);
			if(cfg != null && cfg.category == BagItem.ItemType.bodyPart && cfg.effectParam1 == type)
			{
				bodyPartItems.Add(cfg);
			}
		}

		int curPart = 0;
		if(bodyPartType2Change == 0)
		{
			curPart = role.bodyParam.body;
		}
		else if(bodyPartType2Change == 7)
		{
			curPart = role.bodyParam.glass;
		}
		else if(bodyPartType2Change == 8)
		{
			curPart = role.bodyParam.hat;
		}
		else if(bodyPartType2Change == 9)
		{
			curPart = role.bodyParam.earing;
		}

		foreach(var cfg in bodyPartItems)
		{
			GameObject go = (GameObject)Instantiate(bodyPartItemPrefab);
			go.transform.parent = availableBodyPartsGrid.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.name = cfg.Name;

			BodyPartItem item = go.GetComponent<BodyPartItem>();
			bool bSelected = false;
			// An item is selected when its effectParam2 equals the part number the role wears,
			// which is the same value SelectBodyPart writes into the slot.
			if(cfg.effectParam2 == curPart)
			{
				bSelected = true;
			}
			item.Initialize(cfg,bSelected);
		}

		// Types other than body (0) get a "none" entry. The value 1 marks an empty slot, the same
		// value SelectBodyPart writes when cfg is null.
		if(type > 0)
		{
			GameObject go = (GameObject)Instantiate(bodyPartItemPrefab);
			go.transform.parent = availableBodyPartsGrid.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.name = App.StringResCtrl.GetMutiText("none");

			BodyPartItem item = go.GetComponent<BodyPartItem>();
			bool bSelected = false;
			if(curPart == 1)
			{
				bSelected = true;
			}
			item.Initialize(null,bSelected);
		}

		availableBodyPartsGrid.enabled = true;
	}

	/// <summary>
	/// Called with the chosen item id. Every list entry refreshes its selection against that id,
	/// then the slot from bodyPartType2Change is written and the avatar redrawn. An id with no bag
	/// item config sets the slot to 1.
	/// </summary>
	void SelectBodyPart(int itemId)
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		PeopleConfig role = user.viewUser.myRole;

		for(int i = 0; i < availableBodyPartsGrid.transform.childCount; i++)
		{
			availableBodyPartsGrid.transform.GetChild(i).GetComponent<BodyPartItem>().Refresh(itemId);
		}

		BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(itemId);

		// A new param object is built from the role's current parts, and then only the slot being
		// edited is replaced.
		rolePartsNew.BodyPartParam bodyParam = new rolePartsNew.BodyPartParam();
		bodyParam.body = role.bodyParam.body;
		bodyParam.face = role.bodyParam.face;
		bodyParam.eye = role.bodyParam.eye;
		bodyParam.eyeBow = role.bodyParam.eyeBow;
		bodyParam.mouth = role.bodyParam.mouth;
		bodyParam.nose = role.bodyParam.nose;
		bodyParam.hair = role.bodyParam.hair;
		bodyParam.glass = role.bodyParam.glass;
		bodyParam.hat = role.bodyParam.hat;
		bodyParam.earing = role.bodyParam.earing;

		if(bodyPartType2Change == 0)
		{
			bodyParam.body = cfg == null ? (short)1 : (short)cfg.effectParam2;
		}
		else if(bodyPartType2Change == 7)
		{
			bodyParam.glass = cfg == null ? (short)1 : (short)cfg.effectParam2;
		}
		else if(bodyPartType2Change == 8)
		{
			bodyParam.hat = cfg == null ? (short)1 : (short)cfg.effectParam2;
		}
		else if(bodyPartType2Change == 9)
		{
			bodyParam.earing = cfg == null ? (short)1 : (short)cfg.effectParam2;
		}

		// The role receives the new param object rather than having its old one edited in place.
		role.bodyParam = bodyParam;
		playerImg.SetBodyParts(role.bodyParam,role.gender,"",0);

		HideBodyPart();
	}

	/// <summary>
	/// Room tab: resets the market selection, refreshes the room labels, and calls SetCurrentCam
	/// with true; the cafe tab passes false.
	/// </summary>
	void InitPage5()
	{
		BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;

		MainUIFrame.Instance.selectedMarketType = -1;
		MainUIFrame.Instance.startMarketIndex = 0;

		RefreshRoomEffect();
		RefreshNextDecoCost();

		state.SetCurrentCam(true);
	}

	/// <summary>
	/// Cafe tab: RefreshCurrentShop may start the reputation animation, which hides the task bar
	/// and start button until it ends. The star tween, red dots, next-level preview and posters are
	/// refreshed on every visit.
	/// </summary>
	void InitPage3()
	{
		ShowCalander(true);

		BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;

		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		
		RefreshCurrentShop();
		SetShopStars();
		RefreshRedDots();

		InitCafeNextLevelInfo();
		
		MainUIFrame.Instance.selectedMarketType = -1;
		MainUIFrame.Instance.startMarketIndex = 0;

		if(UIUtil.IsIOSBangScreen() && !bPage3PositionHandled)
		{
			posterGroup.topAnchor.absolute -= 50;
			posterGroup.bottomAnchor.absolute -= 50;
			
			bPage3PositionHandled = true;
		}

		InitPosters();

		// Requests loading of the reward ad keyed "instanceBuff" on every visit to this tab.
		AdsMgr.instance.TryLoadRewardAd("instanceBuff");

		state.SetCurrentCam(false);

		// With in-app purchase off the ad button is hidden here; Update only shows it again while
		// purchase is enabled.
		if(App.Game.IsIAPEnabled == false)
		{
			advBtn1OnTabPage3.SetActive(false);
		}
	}
	
	void InitPosters()
	{
		// Posters are added only on the first visit. They are not rebuilt when the world state
		// changes later in the same session.
		if(posterInitialized == false)
		{
			posterInitialized = true;

			string content = "";
			DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

			// The first argument of AddPoster is a poster id; the calls are made in this order,
			// with the conditional posters first.
			if(App.Game.World.currentWorldEffect.quizContest)
			{
				content = App.StringResCtrl.GetMutiText("mf_poster_quizContest");

				posterMgr.AddPoster(5,content,"msg");
			}

			if(user.viewUser.bChefContest)
			{
				content = App.StringResCtrl.GetMutiText("mf_poster_chefContest");

				posterMgr.AddPoster(10,content,"msg");
			}

			if(App.Game.World.currentWorldEffect.challengeLevels.Count > 0)
			{
				InstanceConfig cfg = App.Game.GDHolder.GetInstanceConfig(App.Game.World.currentWorldEffect.challengeLevels[0]);
				content = App.StringResCtrl.GetMutiText("mf_poster_challenge");
				posterMgr.AddPoster(8,content,"msg");

			}

			if(user.viewUser.bRecruit)
			{
				content = "高端人才，限时机会";

				posterMgr.AddPoster(11,content,"msg");
			}

			if(App.Game.World.IsAnythingPopular())
			{
				content = App.StringResCtrl.GetMutiText("mf_poster_popular");
				content = string.Format(content,App.Game.World.GetCurrentPopularFullString());

				posterMgr.AddPoster(2,content,"msg");

			}

			// Posters 1, 9 and 6 and one tip poster are added on every first visit; the ones above
			// depend on world and user flags.
			content = App.StringResCtrl.GetMutiText("mf_poster_cafeInfo");

			posterMgr.AddPoster(1,content,"msg");

			content = App.StringResCtrl.GetMutiText("mf_poster_TigerMachine");
			posterMgr.AddPoster(9,content,"msg");

			content = App.StringResCtrl.GetMutiText("mf_poster_newCafe");
			posterMgr.AddPoster(6,content,"msg");

			// The tip keys are 1-based, tip_1 to tip_N, where N is the length of GameConfig.tips;
			// the tips frame keeps the 0-based index of the same tip.
			int tipID = Random.Range(0,GameConfig.tips.Length) + 1;
			content = App.StringResCtrl.GetMutiText("tip_" + tipID);
			TipsFrame.tipIdx = tipID - 1;

			posterMgr.AddPoster(7,content,"msg");
			

			
			// CreateIndicators is called once, after the last AddPoster.
			posterMgr.CreateIndicators();
		}
	}

	/// <summary>
	/// Fills the cafe name, level and month points, then either starts the reputation animation or
	/// sets the exp bar statically.
	/// </summary>
	void RefreshCurrentShop()
	{
		BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;

		currentShopLabel.text = state.currentShop.name;

		cafeLevel.text = "" + state.currentShop.level;

		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if(user.viewUser.bGoalReward)
		{
			curMonthPointGroup.SetActive(true);

			// Shown only when goal rewards are enabled; this month's points fill {0} of the
			// localized text.
			string pointText = App.StringResCtrl.GetMutiText("mf_p3_pintCurMonth");
			pointText = string.Format(pointText,state.currentShop.pointsCurMonth);
			lb_curMonthPoint.text = pointText;
		}
		else
		{
			curMonthPointGroup.SetActive(false);
		}
		

		// A null next-level config marks the top level, which decides both the animation check and
		// the "MAX" text below.
		var curLevelConfig = App.Game.GDHolder.GetShopLevelConfig(state.currentShop.type,state.currentShop.level);
		var nextLevelConfig = App.Game.GDHolder.GetShopLevelConfig(state.currentShop.type,state.currentShop.level + 1);

		// A reputation change with a next level available hands off to the animation and skips the
		// static bar set below. At max level the change is not animated.
		if(state.currentShop.reputation != state.currentShop.reputationBeforeChange && nextLevelConfig != null)
		{
			Check2ShowAnim();
			return;
		}


		var level = App.Game.GDHolder.GetShopLevelByExp(state.currentShop.type ,state.currentShop.reputationBeforeChange);

		if(nextLevelConfig != null)
		{
			// The bar shows progress within the current level. For example, with the current level
			// at 100 exp, the next at 300 and reputation at 160, the text is "60/200" and the
			// slider is 0.3.
			int exp = state.currentShop.reputation - curLevelConfig.exp;
			int expNextLevel = nextLevelConfig.exp - curLevelConfig.exp;

			cafeExp2NextLevel.text = "" + exp + "/" + expNextLevel;

			cafeExpSlider.value = exp * 1.0f / expNextLevel;

		}
		else
		{
			cafeExp2NextLevel.text = "MAX";
			
			cafeExpSlider.value = 1;
		}
	}

	/// <summary>
	/// Prepares the animation state that UpdateShopExpBarChange plays out frame by frame, and
	/// restarts the reputation tween; it does nothing when reputation is unchanged.
	/// </summary>
	void Check2ShowAnim()
	{
		BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
        
		if(state.currentShop.reputation != state.currentShop.reputationBeforeChange)
		{
			// Both levels come from exp thresholds rather than the stored level, to see whether
			// the gain crosses into a new level.
			int curLevel = App.Game.GDHolder.GetShopLevelByExp(state.currentShop.type , state.currentShop.reputationBeforeChange);
			int newLevel = App.Game.GDHolder.GetShopLevelByExp(state.currentShop.type, state.currentShop.reputation);
			// The task bar and start button stay hidden until PendingCheckFrameStatus runs when
			// the animation completes.
			taskBarGroupGO.SetActive(false);
			startBtnGo.SetActive(false);

			// On a level change the bar only animates up to the end of the old level. The gained
			// reputation beyond that threshold is not shown by this animation, and
			// cafeReputationShowEnd is the next level's threshold, not the new reputation.
			if(curLevel != newLevel)
			{
				ShopLevelConfig curLevelConfig = App.Game.GDHolder.GetShopLevelConfig(state.currentShop.type,curLevel);
				ShopLevelConfig nextLevelConfig = App.Game.GDHolder.GetShopLevelConfig(state.currentShop.type,curLevel + 1);

				
				// Worked example: with a current level at 100 exp, the next at 300 and
				// reputationBeforeChange at 150, exp is 50, expEnd is 200, and the bar runs from
				// 0.25 to 1.0.
				int exp = state.currentShop.reputationBeforeChange - curLevelConfig.exp;
				int expEnd = nextLevelConfig.exp - curLevelConfig.exp;

				int expNextLevel = nextLevelConfig.exp - curLevelConfig.exp;

				float expBarStart = exp * 1.0f / expNextLevel;
				float expBarEnd = expEnd * 1.0f / expNextLevel;
				
				bShowCafeExpChange = true;
				cafeExpBarChange = 0;
				cafeExpChangeStart = exp;
				cafeExpChangeEnd = expEnd;
				cafeExpBarChangeStart = expBarStart;
				cafeExpBarChangeEnd = expBarEnd;
				cafeExpNextLevel = nextLevelConfig.exp - curLevelConfig.exp;
				cafeReputationShowEnd = nextLevelConfig.exp;
				
				// ResetToBeginning before PlayForward restarts the tween even if it has played
				// before.
				ts_cafeReputation.ResetToBeginning();
				ts_cafeReputation.PlayForward();
				
				
			}
			else
			{
				// Same-level gain: the bar runs from the old to the new reputation. With the level
				// at 100, the next at 300, old 150 and new 210, the text goes from 50/200 to
				// 110/200, the bar from 0.25 to 0.55, and reputationBeforeChange becomes 210 at
				// the end.
				ShopLevelConfig curLevelConfig = App.Game.GDHolder.GetShopLevelConfig(state.currentShop.type,curLevel);
				ShopLevelConfig nextLevelConfig = App.Game.GDHolder.GetShopLevelConfig(state.currentShop.type,curLevel + 1);
				
				int expStart = state.currentShop.reputationBeforeChange - curLevelConfig.exp;
				int exp = state.currentShop.reputation - curLevelConfig.exp;
				int expNextLevel = nextLevelConfig.exp - curLevelConfig.exp;
				float expBarStart = expStart * 1.0f / expNextLevel;
				float expBarEnd = exp * 1.0f / expNextLevel;


				bShowCafeExpChange = true;
				cafeExpBarChange = 0;
				cafeExpChangeStart = expStart;
				cafeExpChangeEnd = exp;
				cafeExpBarChangeStart = expBarStart;
				cafeExpBarChangeEnd = expBarEnd;
				cafeExpNextLevel = nextLevelConfig.exp - curLevelConfig.exp;
				cafeReputationShowEnd = state.currentShop.reputation;
				
				ts_cafeReputation.ResetToBeginning();
				ts_cafeReputation.PlayForward();
			}
		}
		
	}

	/// <summary>
	/// Rebuilds the unlock preview for the next cafe level: each new recipe becomes an UnlockItem
	/// of type 2, and the text shows the exp still needed. Both branches leave the group hidden;
	/// ShowCafeNextLevelInfo shows it.
	/// </summary>
	void InitCafeNextLevelInfo()
	{
		MainUIFrame.Instance.bCafeBarVisible = false;
		nextCafeLevelUnlockItemGrid.enabled = false;
		
		for(int i = 0; i < nextCafeLevelUnlockItemGrid.transform.childCount; i++)
		{
			Destroy(nextCafeLevelUnlockItemGrid.transform.GetChild(i).gameObject);
		}
		
		nextCafeLevelUnlockItemGrid.transform.DetachChildren();



		BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;

		var nextLevelConfig = App.Game.GDHolder.GetShopLevelConfig(state.currentShop.type,state.currentShop.level + 1);

		if(nextLevelConfig != null)
		{
            
			var newRecipes = nextLevelConfig.newRecipes;


			foreach(var item in newRecipes)
			{
				var recipe = App.Game.GDHolder.GetDishConfig(item);

				// Recipe ids without a dish config are skipped.
				if(recipe != null)
				{
					GameObject go = (GameObject)Instantiate(nextCafeLevelUnlockItemPrefab);
					
					go.transform.parent = nextCafeLevelUnlockItemGrid.transform;
					go.transform.localScale = new Vector3(1, 1, 1);
					
					UnlockConfig unlockCfg = new UnlockConfig();
					unlockCfg.type = 2;
					unlockCfg.name = recipe.Name;
					unlockCfg.functionId = item;
					go.GetComponent<UnlockItem>().Init(unlockCfg);

				}

			}


			// For example, with the next level at 300 and reputation at 210, 90 goes into the
			// text.
			int eSNeeded = nextLevelConfig.exp - state.currentShop.reputation;
			// commonTextColorCode opens an NGUI colour tag that "[-]" closes around the localized
			// text.
			string esNeededText = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("mf_p3_expNeeded") + "[-]";
			esNeededText = string.Format(esNeededText,eSNeeded);
			lb_nextCafeLevelUnlockItemText.text = esNeededText;
			lb_nextCafeLevelUnlockHint.text = App.StringResCtrl.GetMutiText("mf_p3_nextUnlock");

			nextCafeLevelUnlockItemGrid.enabled = true;
			nextCafeLevelInfoGroup.SetActive(false);
		}
		else
		{
			lb_nextCafeLevelUnlockItemText.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("mf_p3_maxCafeLevel") + "[-]";
			lb_nextCafeLevelUnlockHint.text = App.StringResCtrl.GetMutiText("mf_p3_maxCafeLevel");

			nextCafeLevelInfoGroup.SetActive(false);
		}
	}

	void ShowCafeNextLevelInfo(bool bShow)
	{
		nextCafeLevelInfoGroup.SetActive(bShow);
	}

	/// <summary>
	/// The sign-in reward group is hidden in offline mode and shown otherwise.
	/// </summary>
	void RefreshSignInReward()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		signInRewardGroup.gameObject.SetActive(!App.Game.bOfflineMode);
	}

	/// <summary>
	/// Restarts the star tween and shows the star group matching the shop's star count.
	/// </summary>
	void SetShopStars()
	{
		BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
		string pointText;
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		if(user.viewUser.bGoalReward)
		{
			pointText = string.Format(App.StringResCtrl.GetMutiText("mf_p3_pintCurMonth"),state.currentShop.pointsCurMonth);
		}
		else
		{
			pointText = "";
			pointLabel.text = pointText;
		}

		// Every group is hidden first so that at most one stays active.
		for(int i = 0;i < starsGroup.Length;++i)
		{
			starsGroup[i].SetActive(false);
		}

		ts_setStars.ResetToBeginning();
		ts_setStars.PlayForward();
		// Only one star group is shown, indexed by the star count. A count at or beyond the array
		// length shows no stars.
		if(state.currentShop.stars < starsGroup.Length)
		{
			starsGroup[state.currentShop.stars].SetActive(true);
		}
	}

	void CheckNewDay()
	{
	}

	void UpdateShopExpBarChange()
	{
		if(bShowCafeExpChange == true)
		{
			// The bar advances at a fixed rate per frame, half a bar per second when frames arrive
			// at targetFrameRate. For example, at 60 fps each frame adds 1/120 ≈ 0.0083, so a
			// change from 0.2 to 0.8 takes about 72 frames.
			cafeExpBarChange += 1.0f/Application.targetFrameRate * 0.5f;

			// diff is the bar distance to cover; the exp counter below scales the progress by it.
			float diff = cafeExpBarChangeEnd - cafeExpBarChangeStart;
			
			// curValue is the bar position this frame. For example, with exp from 50 to 200 and
			// the bar from 0.25 to 1.0, a progress of 0.375 gives 50 + floor(0.5 × 150) = 125.
			float curValue = cafeExpBarChangeStart + cafeExpBarChange;
			
			// The exp counter moves from the start value to the end value as the bar fills. At the
			// end both snap to the target values set just below.
			int exp = cafeExpChangeStart + Mathf.FloorToInt(cafeExpBarChange / diff * (cafeExpChangeEnd - cafeExpChangeStart));
			
			if(curValue >= cafeExpBarChangeEnd)
			{
				// Finish ends the reputation tween, and the scale is set back to 1 so the label
				// does not stay enlarged.
				ts_cafeReputation.Finish();
				ts_cafeReputation.transform.localScale = new Vector3(1, 1, 1);
				
				curValue = cafeExpBarChangeEnd;
				exp = cafeExpChangeEnd;
				bShowCafeExpChange = false;

				(App.Game.GameStateMgr.ActiveState as BuildState).currentShop.reputationBeforeChange = cafeReputationShowEnd;

				// A bar that ends at full (a level-up animation ends at 1.0) plays the particle
				// burst. It then waits 0.6 s before restoring the task bar and start button, so
				// the burst is seen first.
				if(curValue > 0.9999f)
				{
					ps_cafeExpFull.gameObject.SetActive(true);
					ps_cafeExpFull.Play();
					this.Invoke("PendingCheckFrameStatus",0.6f);
				}
				else
				{
					PendingCheckFrameStatus();
				}
			}
			
			// Slider and text are written every frame, including the last one, which uses the
			// exact end values.
			cafeExpSlider.value = curValue;
			cafeExp2NextLevel.text = "" + exp + "/" + cafeExpNextLevel;
		}
	}

	/// <summary>
	/// Restores the task bar and start button hidden by Check2ShowAnim, then calls
	/// MainUIFrame.CheckStatusWhenInitialized.
	/// </summary>
	void PendingCheckFrameStatus()
	{
		taskBarGroupGO.SetActive(true);
		startBtnGo.SetActive(true);

	    MainUIFrame.Instance.CheckStatusWhenInitialized();
	}
	/// <summary>
	/// Flips the task bar between shown and hidden.
	/// </summary>
	void ShowTaskBar()
	{
		taskBarGroupGO.SetActive(!taskBarGroupGO.activeSelf);
	}
	void Update()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		// Nothing runs until the user data system exists.
		if(user == null)
		{
			return;
		}
		// While the exp bar animates, the rest of Update is skipped for that frame. This includes
		// the bargain result check and the tab-specific timers.
		if(bShowCafeExpChange == true)
		{
			UpdateShopExpBarChange();
			return;
		}

		// During cook training the timer label updates every frame, and the group appears only
		// while the avatar is active. When training is over and no new objective is pending, the
		// group is hidden and the label cleared; with an objective pending, RefreshNewCookTrain's
		// text stays.
		if(user.viewUser.bInCookTrain)
		{
			if(cookTrainGroup.activeSelf == false && playerImg.gameObject.activeSelf)
			{
				cookTrainGroup.SetActive(true);
			}

			lb_TrainTimeLeft.text = "培训倒计时\n" + user.GetCookTrainTimeLeft();
		}
		else if(MainUIFrame.Instance.newCookTrainObjective == 0)
		{
			if(cookTrainGroup.activeSelf == true)
			{
				cookTrainGroup.SetActive(false);
			}
			lb_TrainTimeLeft.text = "";
		}

		// The purchase completes once the bargain frame reports a non-negative result.
		if(MainUIFrame.Instance.bWaitingForBargainResult && BargainFrame.instance.result >= 0)
		{
			MainUIFrame.Instance.DoBuyAfterBargain();
		}

		// Per-tab work: tab 1 shows the recruiting state, tab 2 the mana ad button, tab 0 the
		// bank's gift box ad, and tab 4 the stamina recovery time.
		if(openType == 1)
		{
			if(user.viewUser.bInSearchingNewEmployee)
			{
				lb_newEmployee.text = user.GetSearchNewEmployeeTimeLeft();
			}
			else if(user.viewUser.bInSearchingNewEmployeeWaitingResultTriggered)
			{
				lb_newEmployee.text = App.StringResCtrl.GetMutiText("mf_p2_recruit_result");
			}
			else
			{
				lb_newEmployee.text = App.StringResCtrl.GetMutiText("mf_p2_recruit");
			}
		}
		else if(openType == 2)
		{
			// While purchase is enabled and the ad-for-mana feature is on, the button is hidden
			// once no plays remain and shown again when some do. While it is shown, its label
			// gives either the wait time or the ad offer.
			if(App.Game.IsIAPEnabled == true && user.viewUser.bAdv2Mana == true)
			{
				if(advBtn1OnTabPage3.activeSelf == true)
				{
					if(user.viewUser.timesLeftForAdv2Mana > 0)
					{
						if(user.CanPlayRewardAd("getDiamond") == false)
						{
							string hintForm = App.StringResCtrl.GetMutiText("sys_hint_availableAfterTime");
							string hint = string.Format(hintForm,user.GetNewRewardAdTimeLeft("getDiamond"));

							lb_timeLeft4NextAdvBtn1.text = hint;
						}
						else
						{
							lb_timeLeft4NextAdvBtn1.text = App.StringResCtrl.GetMutiText("mf_p3_adv2Mana");
						}
						
					}
					else
					{
						advBtn1OnTabPage3.SetActive(false);
					}
				}
				else
				{
					if(user.viewUser.timesLeftForAdv2Mana > 0)
					{
						advBtn1OnTabPage3.SetActive(true);
					}
				}
			}
		}
        else if(openType == 0)
        {
			// In the bank, the gift box label follows the ad state: a wait time while plays remain
			// but the ad cannot play yet, a no-more-ads message when none remain, and otherwise a
			// free offer or a loading notice depending on whether the ad is loaded.
			if(MainUIFrame.Instance.IsBank)
			{
				if(user.CanPlayRewardAd("getGiftBox") == false)
				{
					if(user.viewUser.timesLeftForAdv2Box > 0)
					{
						// While waiting, an ad that is not loaded is requested again on each frame
						// it is missing, and the times-left text is refreshed with it.
						if(AdsMgr.instance.IsAdLoaded("getGiftBox") == false)
						{
							AdsMgr.instance.TryLoadRewardAd("getGiftBox");
							lb_adv4GiftBoxTimesLeft.text = App.StringResCtrl.GetMutiText("sys_hint_timesLeft") + user.viewUser.timesLeftForAdv2Box;
						}

						string hintForm = App.StringResCtrl.GetMutiText("sys_hint_availableAfterTime");
						string hint = string.Format(hintForm,user.GetNewRewardAdTimeLeft("getGiftBox"));
						lb_adv4GiftBoxInavailabe.text = hint;
					}
					else
					{
						if(lb_adv4GiftBoxInavailabe.gameObject.activeSelf == false)
						{
							lb_adv4GiftBoxInavailabe.gameObject.SetActive(true);
						}
				
						lb_adv4GiftBoxInavailabe.text = App.StringResCtrl.GetMutiText("sys_hint_noMoreAds2Diamond");
					}
				}
				else
				{
					if(AdsMgr.instance.IsAdLoaded("getGiftBox") == true)
					{
						if(lb_adv4GiftBoxInavailabe.gameObject.activeSelf == false)
						{
							lb_adv4GiftBoxInavailabe.gameObject.SetActive(true);
						}
						lb_adv4GiftBoxInavailabe.text = App.StringResCtrl.GetMutiText("sys_hint_getByFree");
						lb_adv4GiftBoxTimesLeft.text = App.StringResCtrl.GetMutiText("sys_hint_timesLeft") + user.viewUser.timesLeftForAdv2Box;
					}
					else
					{
						if(lb_adv4GiftBoxInavailabe.gameObject.activeSelf == false)
						{
							lb_adv4GiftBoxInavailabe.gameObject.SetActive(true);
						}
						lb_adv4GiftBoxInavailabe.text = App.StringResCtrl.GetMutiText("sys_hint_loadingAdv");
						lb_adv4GiftBoxTimesLeft.text = App.StringResCtrl.GetMutiText("sys_hint_timesLeft") + user.viewUser.timesLeftForAdv2Box;
					}

				}
			}
		}
		else if(openType == 4)
		{
			lb_steminaRecoveryTime.text = user.SteminaRecoverString;
		}
	}
	void RefreshStemina()
	{

	}

	void PendingDoNextNBStep()
	{
		int curDay = App.Game.World.Day;
	}

	/// <summary>
	/// Advances the newbie guide by one step.
	/// </summary>
	void DoNextNBStep()
	{
		App.Game.NewbieGuideMgr.NextStep();
	}
	
	/// <summary>
	/// Shows the remaining mana-ad and gift-box-ad plays; RefreshGoods calls it when the bank is
	/// listed.
	/// </summary>
	void RefreshAdvTimes()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		timesLeftForAdv.text = "" + user.viewUser.timesLeftForAdv2Mana;

		lb_advBoxTimesLeft.text = App.StringResCtrl.GetMutiText("sys_hint_timesLeft") + ":" + user.viewUser.timesLeftForAdv2Box;
	}

	/// <summary>
	/// With a pending new training objective the group is shown with a fixed course label; Update
	/// keeps that text while no training runs.
	/// </summary>
	void RefreshNewCookTrain()
	{
		if(MainUIFrame.Instance.newCookTrainObjective > 0)
		{
			cookTrainGroup.SetActive(true);

			lb_TrainTimeLeft.text = "培训\n课程";
		}
	}

	/// <summary>
	/// Acts only when the requested state differs from the picker's active state. The list is built
	/// on the first show: the first usable, available type the player lacks is added, selected, and
	/// stored as MainUIFrame.newShopType.
	/// </summary>
	void ShowNewShopTypes(bool bShow)
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		
		if(bShow == true && NewShopTypeGroupGO.activeSelf != bShow)
		{
			NewShopTypeGroupGO.SetActive(bShow);

			if(shopTypesInitialized == false)
			{
				shopTypesInitialized = true;
				var shopTypes = App.Game.GDHolder.GetAllShopConfDic();

				List<int> visibleShopTypes = new List<int>();
				foreach(var shopType in shopTypes.Values)
				{
					if(shopType.bPlayerUse && shopType.bAvailable && !user.HasCertainCafe(shopType.id))
					{
						visibleShopTypes.Add(shopType.id);
						AddShopTypeItem(shopType);
						// The loop breaks after the first match, so visibleShopTypes holds at most
						// one id. If it is empty, the index below is -1.
						break;
					}
				}

				shopTypeGrid.Reposition();

				int lastVisibleShopType = visibleShopTypes.Count - 1;
				int shopType2Place = visibleShopTypes[lastVisibleShopType];
				// Every item receives the chosen type through Selected, as RefreshNewShopTypes
				// does later.
				foreach(var stItem in shopTypeItems)
				{
					stItem.Selected(shopType2Place);
				}

				MainUIFrame.Instance.newShopType = shopType2Place;
			}
		}
		else
		if(bShow == false && NewShopTypeGroupGO.activeSelf != bShow)
		{
			NewShopTypeGroupGO.SetActive(bShow);
		}
	}

	/// <summary>
	/// Items created by AddShopTypeItem, kept for RefreshNewShopTypes; nothing here clears the
	/// list.
	/// </summary>
	List<ShopTypeItem> shopTypeItems = new List<ShopTypeItem>();
	
	void AddShopTypeItem(ShopConfig cfg)
	{
		GameObject go = (GameObject)Instantiate(shopTypePrefab);
		go.transform.parent = shopTypeGrid.transform;
		go.transform.localScale = new Vector3(1, 1, 1);
		go.transform.localPosition = Vector3.zero;

		ShopTypeItem cshopTypeItem = go.GetComponent<ShopTypeItem>();
		cshopTypeItem.Initialize(cfg);
		
		
		shopTypeItems.Add(cshopTypeItem);
	}
	
	/// <summary>
	/// Passes the newly chosen type to every item in the picker.
	/// </summary>
	void RefreshNewShopTypes(int chosenShopType)
	{
		foreach(var shopTypeItem in shopTypeItems)
		{
			shopTypeItem.Selected(chosenShopType);
		}
	}
	
	/// <summary>
	/// Reselecting the current market does nothing. Otherwise the type is stored, each market tab
	/// refreshes against it, and OnMarketActivated runs before ShowMarket reads MainUIFrame's
	/// market flags and goods.
	/// </summary>
	void OnSelectedMarket(int marketType)
	{
		if(MainUIFrame.Instance.selectedMarketType == marketType)
			return;

		MainUIFrame.Instance.selectedMarketType = marketType;
		
		for(int i = 0; i < marketsGrid.transform.childCount; i++)
		{
			marketsGrid.transform.GetChild(i).GetComponent<marketItem>().Refresh(marketType);
		}
		
		MainUIFrame.Instance.OnMarketActivated();
		
		
		ShowMarket();
	}
	

	
	/// <summary>
	/// The market tabs are built once; later visits only reselect startMarketIndex.
	/// </summary>
	void InitAllMarkets()
	{
		if(marketInitialized == true)
		{
			OnSelectedMarket(MainUIFrame.Instance.startMarketIndex);
			return;
		}

		marketInitialized = true;

		marketsGrid.enabled = false;

		int startType = MainUIFrame.Instance.startMarketIndex;
		// Tabs cover every type from Market.ShopType.min to max inclusive, except laborMarket.
		for(int i = Market.ShopType.min; i <= Market.ShopType.max ;++i)
		{
			int type = i;
			if(i == Market.ShopType.laborMarket)
				continue;

			GameObject go = (GameObject)Instantiate(marketPrefab);
			go.transform.parent = marketsGrid.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.localPosition = new Vector3(0,0,0);

			
			
			go.name = "market_" + type;
			go.GetComponent<marketItem>().Init(type);
		}

		// The refresh cost depends on whether in-app purchase is enabled; the gift box price in
		// RefreshGoods follows the same rule.
		int manaCost = App.Game.IsIAPEnabled ? GameConfig.manaCostForRefreshStoreIAP : GameConfig.manaCostForRefreshStore;
		// lb_refreshShopCost shows whichever mana cost was chosen above.
		lb_refreshShopCost.text = "" + manaCost;

		OnSelectedMarket(startType);
		
		marketsGrid.enabled = true;

	}

	/// <summary>
	/// The IsDressStore, IsbookStore and IsTemplLabor markets swap the cart summary for the
	/// no-bargain group. The other markets show the cart summary, the bargain tip when it is
	/// unlocked, and an address line.
	/// </summary>
	void ShowMarket()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		if(MainUIFrame.Instance.IsDressStore || MainUIFrame.Instance.IsbookStore || MainUIFrame.Instance.IsTemplLabor)
		{
			cartSummaryGroupGo.SetActive(false);
			NoBargainGroupGo.SetActive(true);
		}
		else
		{
			cartSummaryGroupGo.SetActive(true);
			NoBargainGroupGo.SetActive(false);

			RefreshMarketSummary();
			
			if(user.viewUser.bBargain)
			{
				lb_bargainTip.gameObject.SetActive(true);
			}
			
			if(MainUIFrame.Instance.IsIngredientShop)
			{
				addressBtnGo.SetActive(true);

				RefreshMarketAddress();
			}
			else
			{
				addressBtnGo.SetActive(false);
				lb_address.text = App.StringResCtrl.GetMutiText("mf_p1_buyHint1");
			}

			// A null goods list for a cart market logs an error and stops before the goods or the
			// refresh info are shown.
			if(MainUIFrame.Instance.Goods2Sell == null)
			{
				Logger.LogError("错误！ 商品列表为null");
				return;
			}
				
		}

		// Opening the bank sends an analytics event tagged with the app version.
		if(MainUIFrame.Instance.IsBank == true)
		{
			Dictionary<string,object> eventDic = new Dictionary<string,object>();
			eventDic.Add("次数","1");
			TalkingDataGA.OnEvent("打开银行 " + Application.version,eventDic);
		}
		RefreshGoods();
		
		ShowGoodRefreshInfo();
	}
	
	/// <summary>
	/// Clears and refills the goods grid: the bank lists IAP items three per row and shows the gift
	/// box, and the other markets list Goods2Sell four per row with the bottom bar.
	/// </summary>
	void RefreshGoods()
	{

		
		marketItemsGrid.enabled = false;
		
		for(int i = 0; i < marketItemsGrid.transform.childCount; i++)
		{
			Destroy(marketItemsGrid.transform.GetChild(i).gameObject);
		}
		
		marketItemsGrid.transform.DetachChildren();
		

		
		if(MainUIFrame.Instance.IsBank == true)
		{
			marketItemsGrid.maxPerLine = 3;

			var mana2Items = App.Game.GDHolder.GetAllIAPItems();
			foreach(var item in mana2Items)
			{
				AddBankItem(item);
			}
			RefreshAdvTimes();
			
			
			
			marketBottomGroup.SetActive(false);
			giftBoxGroup.SetActive(true);
			
			// The gift box price is 50 with in-app purchase enabled and 200 otherwise.
			lb_giftBoxPrice.text = "" + (App.Game.IsIAPEnabled ? 50 : 200);

			AdsMgr.instance.TryLoadRewardAd("getGiftBox");
		}
		else
		{
			marketItemsGrid.maxPerLine = 4;

			foreach(var item in MainUIFrame.Instance.Goods2Sell)
			{
				AddMarketGoodsItem(item);
				
			}
			marketBottomGroup.SetActive(true);

			giftBoxGroup.SetActive(false);
		}


		
		UIPanel curPanel = NGUITools.FindInParents<UIPanel>(marketItemsGrid.gameObject);
		
		Vector2 curPanelSize = curPanel.GetViewSize();
		Vector4 curPanelRegion = curPanel.baseClipRegion;
		
		if(marketItemsGrid.arrangement == UIGrid.Arrangement.Vertical && marketItemsGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 curPos = marketItemsGrid.transform.localPosition;
			float yMax = curPanelSize.y * 0.5f - marketItemsGrid.cellHeight * 0.5f + curPanelRegion.y;
			marketItemsGrid.transform.localPosition = new Vector3(curPos.x,yMax,curPos.z);
			
		}
		curPanel.ResetClipOffset(0);
		marketItemsGrid.enabled = true;	
	}
	
	void ShowGoodRefreshInfo()
	{
		if(MainUIFrame.Instance.IsDressStore || MainUIFrame.Instance.IsbookStore || MainUIFrame.Instance.IsTemplLabor)
		{
			Market.shopGoods goods = MainUIFrame.Instance.curNonIngredientShop;
			Sandbox.Date curDate = new Sandbox.Date(App.Game.World.Year,App.Game.World.Month,App.Game.World.Day);
			Sandbox.Date latestRefreshDate = new Sandbox.Date(goods.yearLatestRefresh,goods.monthLatestRefresh,goods.dayLatestRefresh);
			int passedDays = Sandbox.Date.DaysOf2Dates(curDate,latestRefreshDate);
			// Non-ingredient shops refresh on a 7-day cycle, so leftDays counts down from 7 to 0
			// based on the last refresh date.
			int leftDays = 7 - passedDays;

			string refreshMsgForm = "";
			if(MainUIFrame.Instance.IsTemplLabor)
			{
				refreshMsgForm = App.StringResCtrl.GetMutiText("mf_p1_refreshShop1");
			}
			else
			{
				refreshMsgForm = App.StringResCtrl.GetMutiText("mf_p1_refreshShop2");
			}

			// For example, a last refresh 3 days ago puts 4 into the text.
			lb_refresh.text = string.Format(refreshMsgForm,leftDays);

			lb_refresh.gameObject.SetActive(true);
			confirmBuyBtnGo.SetActive(false);

		}
		else
		{
			lb_refresh.text = "";
			lb_refresh.gameObject.SetActive(false);	
			
			confirmBuyBtnGo.SetActive(true);
		}
	}
	
	/// <summary>
	/// Labor entries use the employee card built from the people config for the item's type; all
	/// other items use the goods card with zero in the cart.
	/// </summary>
	void AddMarketGoodsItem(Market.goodsItem item)
	{
		if(item.category != BagItem.ItemType.labor)
		{
			GameObject go = (GameObject)Instantiate(marketItemPrefab);
			go.transform.parent = marketItemsGrid.transform;
			// Items start at zero scale, so the item prefab is presumably responsible for scaling
			// itself in.
			go.transform.localScale = new Vector3(0f, 0f, 0f);
			go.GetComponent<marketGoodsItem>().Initialized(item,0);
		}
		else
		{
			GameObject go = (GameObject)Instantiate(marketItemEmployeePrefab);

			go.transform.parent = marketItemsGrid.transform;
			go.transform.localScale = new Vector3(0f, 0f, 0f);
			CityBlockNPCBasicInfoItem bi = go.GetComponent<CityBlockNPCBasicInfoItem>();
			PeopleConfig peopleConfig = App.Game.GDHolder.GetPeopleConfig(item.type);
			bi.Init(peopleConfig,true );
		}
	}
	
	/// <summary>
	/// Loads the IAP item prefab from Resources on each call and adds it at zero scale, like the
	/// goods cards.
	/// </summary>
	void AddBankItem(GameDesignHolder.mana2Item item)
	{
		GameObject go = (GameObject)Instantiate((GameObject)Resources.Load("UI/IAPItem"));

		go.transform.parent = marketItemsGrid.transform;
		go.transform.localScale = new Vector3(0f, 0f, 0f);

		IAPItem cIAPItem = go.GetComponent<IAPItem>();
		
		cIAPItem.Init(item);
	}
	
	/// <summary>
	/// Re-initializes each goods card with how many of its type are in the cart; if a type appears
	/// twice in purchaseItems, the last match wins. Passing false keeps an open cart list, as the
	/// cart plus and minus handlers do.
	/// </summary>
	void RefreshMarketUI(bool bEmptyCart = true)
	{
		for(int i = 0; i < marketItemsGrid.transform.childCount; i++)
		{
			marketGoodsItem goodsItem = marketItemsGrid.transform.GetChild(i).gameObject.GetComponent<marketGoodsItem>();

			Market.goodsItem itemInCart = null;
			for(int j = 0;j < MainUIFrame.Instance.purchaseItems.Count;++j)
			{
				// Goods2Sell is indexed by the grid child index, which assumes the grid children
				// are in the same order as Goods2Sell and equal in number.
				if(MainUIFrame.Instance.purchaseItems[j].type == MainUIFrame.Instance.Goods2Sell[i].type)
				{
					itemInCart = MainUIFrame.Instance.purchaseItems[j];
				}
			}
			int itemCountInCart = 0;
			if(itemInCart != null)
			{
				itemCountInCart = itemInCart.count;
			}
			
			goodsItem.Initialized(MainUIFrame.Instance.Goods2Sell[i],itemCountInCart);
		}
		

		RefreshMarketSummary();
		
		if(bEmptyCart == true && cartGroupGo.activeSelf == true)
		{
			ClearItemsShownInCart();
		}
		ShowGoodRefreshInfo();
	}
	
	/// <summary>
	/// Builds the cart line from every purchase item and names it after the first one. An
	/// ingredient as the first item also refreshes the delivery address.
	/// </summary>
	void RefreshMarketSummary()
	{
		bool bIngredients = false;
		if(MainUIFrame.Instance.purchaseItems.Count > 0)
		{
			int totalPrice = 0;
			int totalCount = 0;
			int firstItemType = -1;

			foreach(var item in MainUIFrame.Instance.purchaseItems)
			{
				if(firstItemType < 0)
				{
					firstItemType = item.type;
					
				}
				// For example, 2 of an item at real price 15 and 3 of another at 10 give a count
				// of 5 and a price of 60.
				totalPrice += item.GetRealPrice() * item.count;
				totalCount += item.count;
			}


			string itemName = "";
			// The cart summary is named after the first item only. Its address line shows only
			// when that first item is an ingredient.
			IngredientConfig ingredientCfg = App.Game.GDHolder.GetIngredientConfig(firstItemType);

			if(ingredientCfg != null)
			{
				itemName = ingredientCfg.Name;
				bIngredients = true;
			}
			else
			{
				itemName = App.Game.GDHolder.GetBagItemConfig(firstItemType).Name;
			}
			
			string totalPriceForm = App.StringResCtrl.GetMutiText("mf_p1_totalPrice");
			totalPriceForm = string.Format(totalPriceForm,itemName,totalCount,totalPrice);
			lb_cart.text = totalPriceForm;
			
		}
		else
		{
			// The empty-cart text is wrapped in an NGUI colour tag closed by "[-]".
			lb_cart.text = "[411616]" + App.StringResCtrl.GetMutiText("mf_p1_noItemInCart") + "[-]";
		}
		
		if(bIngredients)
			RefreshMarketAddress();
	}	
	
	/// <summary>
	/// With no current shop the address label keeps its previous text.
	/// </summary>
	void RefreshMarketAddress()
	{
		if(MainUIFrame.Instance.curShop != null)
		{
			string placeHolder = App.StringResCtrl.GetMutiText("mf_p1_delivery");
			placeHolder = string.Format(placeHolder,MainUIFrame.Instance.curShop.name);
			lb_address.text = "[411616]" + placeHolder + "[-]";
		}
	}
	
	/// <summary>
	/// Children are collected first and detached before Destroy, so the grid is empty at once even
	/// though Destroy takes effect later in the frame.
	/// </summary>
	void ClearItemsShownInCart()
	{
		List<GameObject> itemObsolete = new List<GameObject>();
		for(int i = 0; i < cartGrid.transform.childCount; i++)
		{
			GameObject go = cartGrid.transform.GetChild(i).gameObject;
			
			itemObsolete.Add(go);
		}
		
		cartGrid.transform.DetachChildren();
		
		for(int i = 0; i < itemObsolete.Count; i ++)
		{
			Logger.Log("destroy " + itemObsolete[i].name);
			Destroy(itemObsolete[i]);
		}
		
		itemObsolete.Clear();
		
	}
	
	/// <summary>
	/// Switches between the goods list and the cart. Opening builds one cart row per purchase item
	/// and closing destroys the rows, so each open rebuilds from purchaseItems.
	/// </summary>
	void ShowCart()
	{
		if(cartGroupGo.activeSelf == false)
		{
			cartGroupGo.SetActive(true);
			goodsGroupGo.SetActive(false);
		}
		else
		{
			ClearItemsShownInCart();
			
			cartGroupGo.SetActive(false);
			
			goodsGroupGo.SetActive(true);
			
			return;
		}
		
		foreach(Market.goodsItem item in MainUIFrame.Instance.purchaseItems)
		{
			GameObject go = (GameObject)Instantiate(cartItemPrefab);
			go.transform.parent = cartGrid.transform;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.localPosition = new Vector3(0, 0, 0);
			
			go.GetComponent<CartItem>().Initialized(item);
		}
		
		cartGrid.Reposition();
		
		UIPanel curPanel = NGUITools.FindInParents<UIPanel>(cartGrid.gameObject);
		
		Vector2 curPanelSize = curPanel.GetViewSize();
		Vector4 curPanelRegion = curPanel.baseClipRegion;
		
		{
			// Unlike the other grids, the cart list is moved to the top without checking its
			// arrangement or pivot.
			Vector3 curPos = cartGrid.transform.localPosition;
			float yMax = curPanelSize.y * 0.5f - cartGrid.cellHeight * 0.5f + curPanelRegion.y;
			cartGrid.transform.localPosition = new Vector3(curPos.x,yMax,curPos.z);
			
		}
	}
	
	void AddCartItemCount()
	{
		Logger.Log("AddCartItemCount");
		
		PBViewShop shop = MainUIFrame.Instance.curShop;
		// The new count is capped first by the shop's remaining storage and then by the market's
		// stock. If it exceeds the stock, the increment is undone and the method returns without
		// refreshing.
		int nTempCount = MainUIFrame.Instance.itemInCartToModify.count + 1;
		if(MainUIFrame.Instance.itemInCartToModify.IsIngredients() && shop != null)
		{
			int nStorageLeft = DataSysShop.GetShopStorageLeftForIngridient(shop, MainUIFrame.Instance.itemInCartToModify.type);
			if(nTempCount > nStorageLeft)
			{
				nTempCount = nStorageLeft;
				UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("mf_p1_noMoreStorage"),shop.name));
			}
		}
		MainUIFrame.Instance.itemInCartToModify.count = nTempCount;


		// Matching category, type and level finds the market entry whose count is the stock
		// available.
		foreach (var item in MainUIFrame.Instance.Goods2Sell)
		{
			if(item.category == MainUIFrame.Instance.itemInCartToModify.category
			   && item.type == MainUIFrame.Instance.itemInCartToModify.type
			   && item.level == MainUIFrame.Instance.itemInCartToModify.level
			   && MainUIFrame.Instance.itemInCartToModify.count > item.count)
			{
				UIUtil.ShowToast(string.Format(App.StringResCtrl.GetMutiText("mf_p1_currentStorage"),item.count));
				MainUIFrame.Instance.itemInCartToModify.count--;
				return;
			}
			
		}
		// Only the cart row showing the modified item is redrawn before the goods cards and
		// summary refresh.
		for(int i = 0; i < cartGrid.transform.childCount; i++)
		{
			CartItem itemFromGoods = cartGrid.transform.GetChild(i).GetComponent<CartItem>();
			
			if(itemFromGoods.item == MainUIFrame.Instance.itemInCartToModify)
			{
				itemFromGoods.Initialized(MainUIFrame.Instance.itemInCartToModify);
				break;
			}
		}
		RefreshMarketUI(false);
	}
	
	void MinusCartItem()
	{
		Logger.Log("MinusCartItem");
		
		MainUIFrame.Instance.itemInCartToModify.count--;
		
		// Going below zero is reverted and returns early. An item at zero stays in purchaseItems
		// until it is removed explicitly.
		if(MainUIFrame.Instance.itemInCartToModify.count < 0)
		{
			MainUIFrame.Instance.itemInCartToModify.count = 0;
			return;
		}
		for(int i = 0; i < cartGrid.transform.childCount; i++)
		{
			CartItem itemFromGoods = cartGrid.transform.GetChild(i).GetComponent<CartItem>();
			
			if(itemFromGoods.item == MainUIFrame.Instance.itemInCartToModify)
			{
				itemFromGoods.Initialized(MainUIFrame.Instance.itemInCartToModify);
				break;
			}
		}
		
		RefreshMarketUI(false);
	}
	
	/// <summary>
	/// Destroys the cart row for itemInCartToModify, removes the item from purchaseItems, and
	/// refreshes only the summary; the goods cards are not re-initialized here.
	/// </summary>
	void RemoveCartItem()
	{
		Logger.Log("RemoveCartItem");
		GameObject toDestroy = null;
		for(int i = 0; i < cartGrid.transform.childCount; i++)
		{
			Transform childTransform = cartGrid.transform.GetChild(i);
			CartItem itemFromGoods = childTransform.GetComponent<CartItem>();
			
			if(itemFromGoods.item == MainUIFrame.Instance.itemInCartToModify)
			{
				toDestroy = childTransform.gameObject;
				break;
			}
		}
		if(toDestroy != null)
		{
			// The object is unparented before Destroy so that Reposition below does not lay it
			// out.
			toDestroy.transform.parent = null;
			Destroy(toDestroy);
		}
		
		MainUIFrame.Instance.purchaseItems.Remove(MainUIFrame.Instance.itemInCartToModify);
		
		cartGrid.Reposition();
		
		RefreshMarketSummary();
	}

	/// <summary>
	/// Acts only when the visibility changes. The list is built on first show with one card per
	/// shop, and the card of the active BuildState's shop is selected and stored as
	/// MarketFrame.curShop.
	/// </summary>
	void ShowShopList(bool bShow)
	{
		if(bShow == true && shopList4MarketDeliveryGo.activeSelf != bShow)
		{
			shopList4MarketDeliveryGo.SetActive(bShow);


			if(bShopList4MarketDeliveryInitialized == false)
			{
				bShopList4MarketDeliveryInitialized = true;
				
				DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
				BuildState state = App.Game.GameStateMgr.ActiveState as BuildState;
				UIPanel myPanel = NGUITools.FindInParents<UIPanel>(shopList4MarketDeliveryGrid.gameObject);

				int curShopIndex = 0;
				

				for(int i = 0;i < dataSysUser.viewUser.myCompany.allShops.Count;++i)
				{
					var shop = dataSysUser.viewUser.myCompany.allShops[i];
					
					AddShopItem4MarketDelivery(shop);
					
					if(shop.id == state.currentShop.id)
					{
						curShopIndex = i;
						MarketFrame.Instance.curShop = shop;
					}
					
				}
				
				Vector2 curPanelSize = myPanel.GetViewSize();
				
				if(shopList4MarketDeliveryGrid.arrangement == UIGrid.Arrangement.Vertical && shopList4MarketDeliveryGrid.pivot == UIWidget.Pivot.Top)
				{
					Vector3 pos = shopList4MarketDeliveryGrid.transform.localPosition;
					// The grid top is placed 60 units below the top of the view, for example 300 -
					// 60 = 240 for a 600-high view.
					float yMax = curPanelSize.y * 0.5f - 60;
					shopList4MarketDeliveryGrid.transform.localPosition = new Vector3(pos.x,yMax,pos.z);
				}
				shopList4MarketDeliveryGrid.Reposition();
				
				// curShopIndex stays 0 if the current shop is not in the list, which selects the
				// first shop.
				shopItems4MarketDelivery[curShopIndex].OnSelected();
				
				RefreshMarketAddress();
			}
		}
		else
		if(bShow == false && shopList4MarketDeliveryGo.activeSelf == true)
		{
			shopList4MarketDeliveryGo.SetActive(bShow);
		}
	}
	
	/// <summary>
	/// Filled in the same order as allShops, so curShopIndex addresses the matching card.
	/// </summary>
	List<ShopItem> shopItems4MarketDelivery = new List<ShopItem>();
	
	void AddShopItem4MarketDelivery(PBViewShop shop)
	{
		GameObject go = (GameObject)Instantiate(shopListItem4MarketDeliveryPrefab);
		go.transform.parent = shopList4MarketDeliveryGrid.transform;
		go.transform.localScale = new Vector3(1, 1, 1);
		go.transform.localPosition = Vector3.zero;

		ShopItem shopItem = go.GetComponent<ShopItem>();
		shopItem.Initialize(shop,true);
		
		shopItems4MarketDelivery.Add(shopItem);
	}
	
	/// <summary>
	/// Recovery per hour is shown with two decimals, for example 1.5 as "1.50", and the extra
	/// stamina limit is appended to its label.
	/// </summary>
	void RefreshRoomEffect()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		string recoveryForm = App.StringResCtrl.GetMutiText("mf_p5_recovery");
		recoveryForm = string.Format(recoveryForm,user.viewUser.steminaRecoveryPerHour.ToString("f2"));
		string energyLimitForm = App.StringResCtrl.GetMutiText("mf_p5_energyLimit");
		energyLimitForm = energyLimitForm + user.viewUser.additionalMaxStemina;

		lb_restEffect.text = recoveryForm + "\n" + energyLimitForm;
	}
	
	public void RefreshNextDecoCost()
	{
		DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

		int nextDecoRoomIndex = RoomDecoMgr.get.GetNextDecoRoom();
		// The cost is shown only when the current room is the one due for the next decoration, or
		// when no room is pending.
		if(user.viewUser.currentRoomIdx != nextDecoRoomIndex && nextDecoRoomIndex >= 0)
		{
            lb_nextDecoCost.text = "---";

		}
		else
		{
			// The next deco id is one past the current one, so a current index of 4 prices deco 5.
			int costRoomDecoId = user.viewUser.currentRoomDecoIdx + 1; 

			DecoConfig cfg = App.Game.GDHolder.GetRoomDecoConfig(costRoomDecoId);
			if(cfg != null)
			{
                lb_nextDecoCost.text = "" + cfg.cost;
			}
			else
			{
				lb_nextDecoCost.text = "---";
				
				Logger.LogError("无法找到装饰品配置：" + costRoomDecoId);
			}
		}

		int roomId2Display = user.viewUser.currentRoomIdx;
		string roomName = UIUtil.GetRoomName(roomId2Display);

		lb_currentRoom.text = roomName;
		
		// Both tweens restart so the room name animates in on every refresh.
		ts_currentRoom.ResetToBeginning();
		ts_currentRoom.PlayForward();
		ta_currentRoom.ResetToBeginning();
		ta_currentRoom.PlayForward();

		// Progress uses RoomDecoMgr's current room index, while the name above uses
		// user.viewUser.currentRoomIdx.
		float curPercent = RoomDecoMgr.get.GetDecoPercent(RoomDecoMgr.get.CurrentRoomIdx);

		// The value is a 0..1 fraction formatted as a percentage. For example, 0.456 shows as
		// "45.6%".
		lb_currentRoomDecoProgress.text = curPercent.ToString("0.#%");
		currentRoomDecoSlider.value = curPercent;



	}

	void ShowBuyDecoBtn(bool bShow)
	{

		buyDecoBtn.SetActive(bShow);
		roomBarGO.SetActive(bShow);
	}

	void HideRoomBar()
	{
		roomBarGO.SetActive(false);
	}

	/// <summary>
	/// Shows the gift boxes, which are sold in the bank of the market page.
	/// </summary>
	void ShowBoxes()
	{
		MainUIFrame.Instance.startPageIndex = 0;
		// InitAllMarkets reads startMarketIndex when the market tab opens, which selects the bank.
		MainUIFrame.Instance.startMarketIndex = Market.ShopType.bank;
		ChangeFrame();
	}

	/// <summary>
	/// Opens the page of the tab left of the current one; nothing happens at the first tab or when
	/// that tab is disabled.
	/// </summary>
	void SlideToLeftPage()
	{
		if(openType > 0 && choosetoggles[openType - 1].enabled)
		{
			choosetoggles[openType - 1].value = true;
		}
	}

	/// <summary>
	/// Opens the page of the tab right of the current one; nothing happens at the last tab or when
	/// that tab is disabled.
	/// </summary>
	void SlideToRightPage()
	{
		if(openType < choosetoggles.Count - 1 && choosetoggles[openType + 1].enabled)
		{
			choosetoggles[openType + 1].value = true;
		}
	}

	/// <summary>
	/// Toggles the help panel from its own flag rather than from the object's active state.
	/// </summary>
	void clickDecoEffect()
	{
		bDecoHelpVisible = !bDecoHelpVisible;
		decoHelpGO.SetActive(bDecoHelpVisible);
	}


	/// <summary>
	/// Delays the attribute effect by 0.2 s through Invoke.
	/// </summary>
	void PendingPlayVfx4ChangeAttribute()
	{
		Invoke("PlayVfx4ChangeAttribute",0.2f);
	}

	/// <summary>
	/// itemId4PlayerAttribute picks the label: 114001 plays on the strength level label and 114002
	/// on the charm level label, and any other id plays nothing. The id is cleared to 0 afterwards,
	/// so a later call plays nothing until it is set again.
	/// </summary>
	void PlayVfx4ChangeAttribute()
	{	
		if(MainUIFrame.Instance.itemId4PlayerAttribute == 114001)
		{
			UIUtil.ShowAttributeChangeVfx(lb_strength_level.transform);
		}
		else if(MainUIFrame.Instance.itemId4PlayerAttribute == 114002)
		{
			UIUtil.ShowAttributeChangeVfx(lb_charm_level.transform);
		}

		MainUIFrame.Instance.itemId4PlayerAttribute = 0;
	}

	/// <summary>
	/// Labels whose text is a string key; Start replaces each one with its localized text before
	/// InitFrame runs.
	/// </summary>
	public UILabel[] lb_localizations;

	void RequestRate()
	{
	}
}
