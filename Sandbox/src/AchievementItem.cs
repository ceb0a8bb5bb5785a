/*
 * Drives one row in an achievement or daily-task list: it fills labels, reward icon and progress
 * bar from an AchievementConfig plus the user's saved state, then grants the reward when clicked.
 * Either Init overload must run first, since it stores the config, sets bCanGetReward and records
 * which parent wrapper to refresh. OnGetReward marks the reward taken, then pays coins or mana
 * through DataSysUser, or gives a bag item. The parent tab and main task bar are refreshed
 * afterwards: right away for items, and in the dataChanged callbacks for coins and mana.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
	public UILabel ahName;

	public UILabel ahDesc;

	public UILabel currentCount;

	public UILabel rewardCount;

	public UISprite[] rewardIcon;

	public UISlider progress;

	public UISprite sp_banner;

	public UILabel lb_bannerText;

	public UISprite getRewardBtn;

	/// <summary>
	/// Set to true only by Init, and only when progress reaches the target while the reward is
	/// still unclaimed; OnGetReward refuses the claim while it is false.
	/// </summary>
	private bool bCanGetReward;

	private AchievementConfig myInfo;

	/// <summary>
	/// Only one of uiWrapper and taskWrapper is set, depending on which Init overload ran; every
	/// refresh path tries uiWrapper first and falls back to taskWrapper.
	/// </summary>
	private AchievementWrapper uiWrapper;

	private DailyTaskWrapper taskWrapper;

	public UILabel[] lb_localizations;

	/// <summary>
	/// Each label's authored text serves as the lookup key and is replaced by the localized string,
	/// so calling this twice would look up the already translated text.
	/// </summary>
	private void InitLocalizationLabels()
	{
		for (int i = 0; i < this.lb_localizations.Length; i++)
		{
			this.lb_localizations[i].text = App.StringResCtrl.GetMutiText(this.lb_localizations[i].text);
		}
	}

	public void Init(AchievementConfig info, AchievementWrapper uiWrapper)
	{
		this.InitLocalizationLabels();
		this.myInfo = info;
		this.uiWrapper = uiWrapper;
		DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		bool bRewardGot = dataSysUser.IsAchievementRewardGot(this.myInfo);
		this.ahName.text = info.Name;
		// Reward types start at 1 and icon slots at 0, so rewardType 2 shows only rewardIcon[1];
		// once the reward is claimed, every icon is hidden.
		for (int i = 0; i < this.rewardIcon.Length; i++)
		{
			if (!bRewardGot)
			{
				if (i + 1 == info.rewardType)
				{
					this.rewardIcon[i].gameObject.SetActive(true);
				}
				else
				{
					this.rewardIcon[i].gameObject.SetActive(false);
				}
			}
			else
			{
				this.rewardIcon[i].gameObject.SetActive(false);
			}
		}
		// For type 3, RewardCount holds a bag item id rather than an amount, so the label shows
		// the item name and slot 2 takes the item's icon.
		if (info.rewardType == 3)
		{
			BagItemConfig bagItemConfig = App.Game.GDHolder.GetBagItemConfig(info.RewardCount);
			if (bagItemConfig != null)
			{
				this.rewardCount.text = bagItemConfig.Name;
				this.rewardIcon[2].spriteName = bagItemConfig.IconSpriteName;
			}
		}
		else
		{
			this.rewardCount.text = "X " + info.RewardCount;
		}
		// The default second format argument is param as plain text. For category 10, param is
		// instead a dish category, shown by name between the highlight colour code and the "[-]"
		// close tag.
		string text = string.Concat(new object[]
		{
			info.param
		});
		if (info.category == 10)
		{
			text = GameConfig.highLightColorCode + UIUtil.GetDishCategoryName(info.param, false) + "[-]";
		}
		// Desc is a format string: {0} takes the target count and {1} takes the param text built
		// above.
		this.ahDesc.text = string.Format(info.Desc, info.count, text);
		if (bRewardGot)
		{
			this.sp_banner.gameObject.SetActive(true);
			this.lb_bannerText.text = "已领取";
		}
		if (bRewardGot)
		{
			this.getRewardBtn.gameObject.SetActive(false);
			this.rewardCount.gameObject.SetActive(false);
			// A claimed achievement shows as complete (count/count, full bar) without reading
			// current progress.
			this.currentCount.text = info.count + "/" + info.count;
			this.progress.value = 1f;
		}
		else
		{
			int currentCount = this.GetCurrentCount(info);
			this.currentCount.text = currentCount + "/" + info.count;
			if (currentCount >= info.count)
			{
				this.bCanGetReward = true;
				this.progress.value = 1f;
			}
			else
			{
				this.getRewardBtn.color = Color.gray;
				// Progress is current/target as a float, so 3 of 10 gives 0.3. The button is
				// greyed out but stays active; OnGetReward checks bCanGetReward and shows a toast
				// instead.
				this.progress.value = 1f * (float)currentCount / (float)info.count;
			}
		}
	}

	private int GetCurrentCount(AchievementConfig info)
	{
		DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		return dataSysUser.GetAchievementStatus(info);
	}

	/// <summary>
	/// Handles a click on the reward button. The reward is marked as got before it is paid, so the
	/// data layer records the claim whichever reward branch runs.
	/// </summary>
	public void OnGetReward()
	{
		if (!this.bCanGetReward)
		{
			UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notDone"));
			return;
		}
		DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		dataSysUser.GotAchievementReward(this.myInfo);
		if (this.myInfo.rewardType == 1)
		{
			// The handler is subscribed before TryAddMoney, so the change event that adding money
			// raises runs the effect and the refreshes.
			dataSysUser.dataChanged += this.OnAddMoneyDone4Reward;
			dataSysUser.TryAddMoney(this.myInfo.RewardCount, GameConfig.CoinWay.cw_achivement);
		}
		else if (this.myInfo.rewardType == 2)
		{
			dataSysUser.dataChanged += this.OnAddManaDone4Reward;
			dataSysUser.TryAddMana(this.myInfo.RewardCount, GameConfig.ManaWay.mw_achivement);
		}
		else if (this.myInfo.rewardType == 3)
		{
			// Item rewards reuse the unlock notification frame: its list is cleared and one type 5
			// entry for the item is queued before the frame is activated.
			UnlockNotificationFrame.Instance.unlockFunctions.Clear();
			UnlockConfig unlockConfig = new UnlockConfig();
			unlockConfig.type = 5;
			BagItemConfig bagItemConfig = App.Game.GDHolder.GetBagItemConfig(this.myInfo.RewardCount);
			if (bagItemConfig != null)
			{
				unlockConfig.name = bagItemConfig.Name;
			}
			unlockConfig.functionId = this.myInfo.RewardCount;
			unlockConfig.level = 1;
			UnlockNotificationFrame.Instance.unlockFunctions.Add(unlockConfig);
			UnlockNotificationFrame.Instance.bPendingReturn = false;
			App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);
			dataSysUser.AddBagItem(this.myInfo.RewardCount, 1);
			if (this.uiWrapper != null)
			{
				this.uiWrapper.RefreshTab();
			}
			else
			{
				this.taskWrapper.RefreshTab();
			}
			MainUIFrame.Instance.UpdateTaskBar();
			// Only the item branch saves here, to the current save slot.
			SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
		}
	}

	private void OnAddManaDone4Reward()
	{
		// The reward effect starts from rewardIcon[0]'s position relative to its panel, whichever
		// icon slot showed the reward.
		Vector3 localPositionRelavtiveToPanel = NGUITools.GetLocalPositionRelavtiveToPanel(this.rewardIcon[0]);
		UIUtil.ShowGetRewardVfx(this.myInfo.rewardType, this.myInfo.RewardCount, localPositionRelavtiveToPanel);
		if (this.uiWrapper != null)
		{
			this.uiWrapper.RefreshTab();
		}
		else
		{
			this.taskWrapper.RefreshTab();
		}
		MainUIFrame.Instance.UpdateTaskBar();
	}

	private void OnAddMoneyDone4Reward()
	{
		Vector3 localPositionRelavtiveToPanel = NGUITools.GetLocalPositionRelavtiveToPanel(this.rewardIcon[0]);
		UIUtil.ShowGetRewardVfx(this.myInfo.rewardType, this.myInfo.RewardCount, localPositionRelavtiveToPanel);
		if (this.uiWrapper != null)
		{
			this.uiWrapper.RefreshTab();
		}
		else
		{
			this.taskWrapper.RefreshTab();
		}
		MainUIFrame.Instance.UpdateTaskBar();
	}

	/// <summary>
	/// Same as the AchievementWrapper overload except that the parent is stored in taskWrapper, so
	/// refreshes after a claim go to the daily task list.
	/// </summary>
	public void Init(AchievementConfig info, DailyTaskWrapper uiWrapper)
	{
		this.InitLocalizationLabels();
		this.myInfo = info;
		this.taskWrapper = uiWrapper;
		DataSysUser dataSysUser = (DataSysUser)App.Game.DataMgr.GetDataSys(DataSys.User);
		bool bRewardGot = dataSysUser.IsAchievementRewardGot(this.myInfo);
		this.ahName.text = info.Name;
		for (int i = 0; i < this.rewardIcon.Length; i++)
		{
			if (!bRewardGot)
			{
				if (i + 1 == info.rewardType)
				{
					this.rewardIcon[i].gameObject.SetActive(true);
				}
				else
				{
					this.rewardIcon[i].gameObject.SetActive(false);
				}
			}
			else
			{
				this.rewardIcon[i].gameObject.SetActive(false);
			}
		}
		if (info.rewardType == 3)
		{
			BagItemConfig bagItemConfig = App.Game.GDHolder.GetBagItemConfig(info.RewardCount);
			if (bagItemConfig != null)
			{
				this.rewardCount.text = bagItemConfig.Name;
				this.rewardIcon[2].spriteName = bagItemConfig.IconSpriteName;
			}
		}
		else
		{
			this.rewardCount.text = "X " + info.RewardCount;
		}
		string text = string.Concat(new object[]
		{
			info.param
		});
		if (info.category == 10)
		{
			text = GameConfig.highLightColorCode + UIUtil.GetDishCategoryName(info.param, false) + "[-]";
		}
		this.ahDesc.text = string.Format(info.Desc, info.count, text);
		if (bRewardGot)
		{
			this.sp_banner.gameObject.SetActive(true);
			this.lb_bannerText.text = "已领取";
		}
		if (bRewardGot)
		{
			this.getRewardBtn.gameObject.SetActive(false);
			this.rewardCount.gameObject.SetActive(false);
			this.currentCount.text = info.count + "/" + info.count;
			this.progress.value = 1f;
		}
		else
		{
			int currentCount = this.GetCurrentCount(info);
			this.currentCount.text = currentCount + "/" + info.count;
			if (currentCount >= info.count)
			{
				this.bCanGetReward = true;
				this.progress.value = 1f;
			}
			else
			{
				this.getRewardBtn.color = Color.gray;
				this.progress.value = 1f * (float)currentCount / (float)info.count;
			}
		}
	}
}
