/*
 * Drives a four-tab task window: daily tasks, main tasks and two achievement tabs, each tab a page
 * in tagPages. Start translates the static labels and sets the toggles from
 * DailyTaskFrame.Instance.startPageIndex. After that, each toggle change goes through changeType
 * to RefreshPage, which shows one page and rebuilds its list. Every rebuild follows one pattern:
 * pick a line for the maid label, destroy and detach the old grid children, instantiate one prefab
 * per sorted config, then move the grid to the top of its panel's view. The daily page also fills
 * a progress slider, using tasksDone, which the daily AddItem overload counts up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyTaskWrapper : MonoBehaviour
{
	/// <summary>
	/// Indexed in step with chooseSprite, chooseLabel and tagPages: toggle i owns sprite i, label i
	/// and page i.
	/// </summary>
	public List<UIToggle> choosetoggles = new List<UIToggle>();
	public UISprite[] chooseSprite;	
	public UILabel[] chooseLabel;
	public UIWidget[] tagPages;
	public RedDotItem[] redDots;

	/// <summary>
	/// Stays true until InitFrame has set the toggle values, so changeType ignores the toggle
	/// changes made during setup.
	/// </summary>
	bool initializingToggle = true;	
	/// <summary>
	/// Selected tab index, 0 to 3, read by RefreshPage.
	/// </summary>
	int openType=0;
	Color togglenormal = new Color(124/255f, 159/255f, 244/255f, 1);
	Color toggledark = new Color(128/255f, 128/255f, 128/255f, 1);

	public UILabel lb_maidText;
	public TypewriterEffect lb_maidTextEffect;

	public UIGrid dailyTaskItemsGrid;
	public GameObject dailyTaskItemPrefab;

	public UISlider tasksDoneSlider;
	public UILabel lb_tasksDone;
	public UILabel lb_rewardName;

	public UISprite sp_rewardIcon;
	public UISprite sp_rewardGot;

	/// <summary>
	/// Achievement tab last built, 1 or 2; set by InitAchievementUI.
	/// </summary>
	private int currentTab = 1;
	/// <summary>
	/// Count of finished daily tasks, raised by AddItem(DailyTaskConfig) and reset at the start of
	/// each daily rebuild.
	/// </summary>
	private int tasksDone = 0;

	public UIGrid[] achievementItemsGrid;
	public GameObject achievementItemPrefab;

	public UIGrid mainTaskGrid;
	public GameObject mainTaskItemPrefab;

	public UILabel[] lb_localizations;
	/// <summary>
	/// Each label's designer text is used as a key and replaced by the looked-up text, so this must
	/// run only once per label.
	/// </summary>
	private void InitLocalizationLabels()
	{
		for (int i = 0; i < lb_localizations.Length; i++)
		{
			lb_localizations[i].text =App.StringResCtrl.GetMutiText(lb_localizations[i].text);
		}
	}

	void Start()
	{
		InitLocalizationLabels();
		InitFrame();
	}

	void InitFrame()
	{
		// Only the toggle whose index equals startPageIndex is switched on; an index outside 0..3
		// leaves all four off.
		choosetoggles[0].value = DailyTaskFrame.Instance.startPageIndex == 0 ? true : false;
		choosetoggles[1].value = DailyTaskFrame.Instance.startPageIndex == 1 ? true : false;
		choosetoggles[2].value = DailyTaskFrame.Instance.startPageIndex == 2 ? true : false;
		choosetoggles[3].value = DailyTaskFrame.Instance.startPageIndex == 3 ? true : false;

		initializingToggle = false;

		// Without daily tasks, only toggle 1, main tasks, stays usable.
		if (!(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.bDailyTasks)
		{
			choosetoggles[0].enabled = false;
			choosetoggles[2].enabled = false;
			choosetoggles[3].enabled = false;
		}
	}

	/// <summary>
	/// Toggle callback: UIToggle.current is the toggle that fired, and its index in choosetoggles
	/// selects the page. Switching on highlights the tab and refreshes; switching off only restores
	/// the common look.
	/// </summary>
	public void changeType()
	{
		if (!initializingToggle)
		{
			if (UIToggle.current.value)
			{
				var index = choosetoggles.IndexOf(UIToggle.current);
				openType = index;
				chooseSprite[index].spriteName = "ui_tab_current";
				chooseLabel[index].animEffectStyle = UILabel.AnimEffect.Shake;
                RefreshPage();

            }
			else
			{
				var index = choosetoggles.IndexOf(UIToggle.current);
				chooseSprite[index].spriteName = "ui_tab_common";
				chooseLabel[index].animEffectStyle = UILabel.AnimEffect.None;
			}
		}
	}

	/// <summary>
	/// Cases 2 and 3 share one builder, told by achievement tab 1 or 2; any other openType changes
	/// nothing.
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
                InitDailyTasktUI();
                break;
            case 1:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(true);
				tagPages[2].gameObject.SetActive(false);
				tagPages[3].gameObject.SetActive(false);
                InitMainTaskUI();
                break;
			case 2:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
				tagPages[2].gameObject.SetActive(true);
				tagPages[3].gameObject.SetActive(false);
				InitAchievementUI(1);
                break;

			case 3:
                tagPages[0].gameObject.SetActive(false);
                tagPages[1].gameObject.SetActive(false);
				tagPages[2].gameObject.SetActive(false);
				tagPages[3].gameObject.SetActive(true);
				InitAchievementUI(2);
                break;
        }
    }

	/// <summary>
	/// Finishes any running typewriter pass, then restarts it so the new text types out from the
	/// beginning.
	/// </summary>
	void RefreshMaidText(string str)
	{
		lb_maidTextEffect.Finish();
		lb_maidText.text = str;
		lb_maidTextEffect.ResetToBeginning();
	}

	/// <summary>
	/// Maid text comes first: the current main task's description, or the done text if it is
	/// finished. If there is no current config, the text is the first sorted task's description.
	/// With no tasks at all, it returns before the grid is touched, so the old items stay.
	/// </summary>
	void InitMainTaskUI()
	{
		DataSysUser us = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		MainTaskConfig curTC = App.Game.GDHolder.GetMainTaskConfig(MainUIFrame.Instance.currentTaskId);

		string str = "";
		if (curTC != null)
		{
			if (!us.IsMainTaskDone(curTC))
			{
				str = GameConfig.commonTextColorCode + curTC.Desc + "[-]";
			}
			else
			{
				str = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_03") + "[-]";
			}
			RefreshMaidText(str);
		}

		// Copied into a list so it can be sorted with MainTaskConfig.Compare before display.
		List<MainTaskConfig> mtList = new List<MainTaskConfig>();
		foreach (var kv in us.GetCurrentMainTasks())
		{
			mtList.Add(kv);
		}

		mtList.Sort(MainTaskConfig.Compare);

		if (mtList.Count == 0)
		{
			RefreshMaidText(GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_04") + "[-]");
			if(Sandbox.World.Dice(70))
			{
				var wqc = App.Game.GDHolder.GetRandomChatQuiz();
				str = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_02") + wqc.Tip + "[-]";
			}
			
			return;
		}

		if (curTC == null)
		{
			str = GameConfig.commonTextColorCode + mtList[0].Desc + "[-]";
			RefreshMaidText(str);
		}
		



		// The grid stays disabled while children are swapped and is enabled again at the end.
		mainTaskGrid.enabled = false;

		for (int i = 0; i < mainTaskGrid.transform.childCount; i++)
		{
			// Destroy takes effect only at the end of the frame. DetachChildren removes the old
			// items from the grid at once, so they are not laid out with the new ones.
			Destroy(mainTaskGrid.transform.GetChild(i).gameObject);
		}
		mainTaskGrid.transform.DetachChildren();

		foreach (MainTaskConfig info in mtList)
		{
			AddItem(info);
		}

		Vector2 ps = mainTaskGrid.gameObject.FindInParents<UIPanel>().GetViewSize();

		if (mainTaskGrid.arrangement == UIGrid.Arrangement.Vertical && mainTaskGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 tppos = mainTaskGrid.transform.localPosition;
			// Puts the grid top 67 units below the top of the view; for a view 600 high, the y
			// position is 300 - 67 = 233.
			float tPosy = ps.y * 0.5f - 67;
			mainTaskGrid.transform.localPosition = new Vector3(tppos.x, tPosy, tppos.z);
		}


		mainTaskGrid.enabled = true;
	}

	/// <summary>
	/// Overload for main tasks; the config type picks it over the daily-task AddItem.
	/// </summary>
	void AddItem(MainTaskConfig info)
	{
		GameObject obj = GameObject.Instantiate(mainTaskItemPrefab) as GameObject;
		obj.transform.parent = mainTaskGrid.transform;
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.transform.localPosition = Vector3.zero;

		MainTaskItem bs = obj.GetComponent<MainTaskItem>();
		bs.Init(info, this);
	}

	/// <summary>
	/// tab is 1 or 2 and indexes achievementItemsGrid at tab-1. Only configs whose tab field
	/// matches are shown, sorted with AchievementConfig.Compare.
	/// </summary>
	void InitAchievementUI(int tab)
	{
		DataSysUser us = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

		string str = "";

		str = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_01") + "[-]";

		// When the dice call returns true, a random chat quiz tip replaces the default maid line.
		if(Sandbox.World.Dice(70))
		{
			var wqc = App.Game.GDHolder.GetRandomChatQuiz();
			str = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_02") + wqc.Tip + "[-]";
		}
		
		RefreshMaidText(str);

		currentTab = tab;

		achievementItemsGrid[tab-1].enabled = false;

		for (int i = 0; i < achievementItemsGrid[tab-1].transform.childCount; i++)
		{
			Destroy(achievementItemsGrid[tab-1].transform.GetChild(i).gameObject);
		}
		achievementItemsGrid[tab-1].transform.DetachChildren();

		var azList = App.Game.GDHolder.GetAllAchievement();
		List<AchievementConfig> list = new List<AchievementConfig>();
		foreach (var item in azList)
		{
			if(item.tab == tab)
				list.Add(item);
		}

		list.Sort(AchievementConfig.Compare);
		
		for (int i = 0; i < list.Count; i++)
		{
			var info = list[i];
			AddAchievementItem(info, tab);
		}
		

		Vector2 ps = achievementItemsGrid[tab-1].gameObject.FindInParents<UIPanel>().GetViewSize();
		
		if (achievementItemsGrid[tab-1].arrangement == UIGrid.Arrangement.Vertical && achievementItemsGrid[tab-1].pivot == UIWidget.Pivot.Top)
		{
			Vector3 tppos = achievementItemsGrid[tab-1].transform.localPosition;
			// Same top alignment as the task grids, but with a 65-unit offset.
			float tPosy = ps.y * 0.5f - 65;
			achievementItemsGrid[tab-1].transform.localPosition = new Vector3(tppos.x, tPosy, tppos.z);
		}

		
		achievementItemsGrid[tab-1].enabled = true;
	}

	void AddAchievementItem(AchievementConfig info, int tab)
	{
		GameObject obj = GameObject.Instantiate(achievementItemPrefab) as GameObject;
		obj.transform.parent = achievementItemsGrid[tab-1].transform;
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.transform.localPosition = Vector3.zero;
		AchievementItem bs = obj.GetComponent<AchievementItem>();
		bs.Init(info, this);
	}

	/// <summary>
	/// The maid line is the done text when the current daily task is ready for its reward;
	/// otherwise it is the default line or, after a 40 dice roll, a quiz tip. Entries of
	/// curDailyTasks with no config are skipped.
	/// </summary>
	void InitDailyTasktUI()
	{
		DataSysUser us = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		DailyTaskConfig curTC = App.Game.GDHolder.GetDailyTask(MainUIFrame.Instance.currentTaskId);

		string str="";

		if (curTC != null && us.IsDailyTaskReady2GetReward(curTC))
		{
			str = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_03") + "[-]";
		}
		else
		{
			str = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_05") + "[-]";
			if(Sandbox.World.Dice(40))
			{
				var wqc = App.Game.GDHolder.GetRandomChatQuiz();
				str = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("maidText_02") + wqc.Tip + "[-]";
			}
		}
		

		RefreshMaidText(str);

		dailyTaskItemsGrid.enabled = false;

		for (int i = 0; i < dailyTaskItemsGrid.transform.childCount; i++)
		{
			Destroy(dailyTaskItemsGrid.transform.GetChild(i).gameObject);
		}
		dailyTaskItemsGrid.transform.DetachChildren();


		List<DailyTaskConfig> tmpList = new List<DailyTaskConfig>();

		foreach (int id in us.viewUser.curDailyTasks)
		{
			DailyTaskConfig dc = App.Game.GDHolder.GetDailyTask(id);
			if (dc != null)
			{
				tmpList.Add(dc);
			}
		}

		// Must be reset before the AddItem loop, because each AddItem call may raise it.
		tasksDone = 0;
		int taskCounts = 0;

		tmpList.Sort(DailyTaskConfig.Compare);
		for (int i = 0; i < tmpList.Count; i++)
		{
			var info = tmpList[i];
			AddItem(info);
			taskCounts++;
		}

		Vector2 ps = dailyTaskItemsGrid.gameObject.FindInParents<UIPanel>().GetViewSize();
		if (dailyTaskItemsGrid.arrangement == UIGrid.Arrangement.Vertical && dailyTaskItemsGrid.pivot == UIWidget.Pivot.Top)
		{
			Vector3 tppos = dailyTaskItemsGrid.transform.localPosition;
			float tPosy = ps.y * 0.5f-67;
			dailyTaskItemsGrid.transform.localPosition = new Vector3(tppos.x, tPosy, tppos.z);
		}
		dailyTaskItemsGrid.enabled = true;

		// Fraction of finished tasks: with 3 of 4 done, the value is 0.75 and the label reads
		// "75%"; 2 of 3 gives "66.7%".
		tasksDoneSlider.value = (1.0f*tasksDone/taskCounts);

        lb_tasksDone.text = tasksDoneSlider.value.ToString("0.#%");

		// Only ever sets the flag to true here; a full slider marks the grand reward as ready.
		if(tasksDoneSlider.value>0.99f){
			
			DailyTaskFrame.Instance.bGrandRewardReady2Get = true;
		}

        BagItemConfig bc = App.Game.GDHolder.GetBagItemConfig(DailyTaskFrame.Instance.grandRewardType);

		if(bc != null){
			lb_rewardName.text = bc.Name;
			sp_rewardIcon.spriteName = bc.IconSpriteName;
		}
		

		RefreshGrandReward();
	}

	/// <summary>
	/// Shows the "got" mark once the reward is taken, but never hides it.
	/// </summary>
	void RefreshGrandReward()
	{
		DataSysUser us = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

		if(us.viewUser.dailyTaskGrandRewardGot){
			sp_rewardGot.gameObject.SetActive(true);
		}
	}

	void AddItem(DailyTaskConfig info)
	{
		GameObject obj = GameObject.Instantiate(dailyTaskItemPrefab) as GameObject;
		obj.transform.parent = dailyTaskItemsGrid.transform;
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.transform.localPosition = Vector3.zero;

		DailyTaskItem it = obj.GetComponent<DailyTaskItem>();
		it.Init(info, this);

		DataSysUser us = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);

		// A task counts as done when its status has reached the config's count.
		if (us.GetDailyTaskStatus(info) >= info.count)
		{

			tasksDone++;
		}
	}

	/// <summary>
	/// Public entry that rebuilds the current tab, for example after an item changes state.
	/// </summary>
	public void RefreshTab(){
		RefreshPage();
	}

}
