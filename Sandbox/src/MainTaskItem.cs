/*
 * Shows one main task in the daily task list and lets the player claim its reward or jump to a
 * guide. Init reads whether the task is done and sets the name, the reward icon and count, and the
 * go button. OnClickGoBtn either claims the reward or starts the task's guide, and OnClick grants
 * the reward. Coin and mana rewards are marked claimed in a dataChanged callback. An item reward
 * is marked, added to the bag and saved right away, and an unlock notification is shown.
 */
using UnityEngine;

public class MainTaskItem : MonoBehaviour
{
    public UILabel ahName;
    public UILabel rewardCount;
    public UISprite[] rewardIcon;
    public UISprite goBtn;
    public UILabel lb_go;

    public UISprite sp_banner;
    public UILabel lb_bannerText;

    private bool bCanGetReward;
    private MainTaskConfig myInfo;
    private DailyTaskWrapper uiWrapper;


    public UILabel[] lb_localizations;

    /// <summary>
    /// Treats each label's current text as a string key and replaces it with the localized text. A
    /// second call would look up text that is already localized.
    /// </summary>
    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; ++i)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    public void Init(MainTaskConfig info, DailyTaskWrapper uiWrapper)
    {
        InitLocalizationLabels();

        myInfo = info;
        this.uiWrapper = uiWrapper;

        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        bCanGetReward = user.IsMainTaskDone(myInfo);

        ahName.text = info.Name;

        // rewardType counts from 1: type 1 shows rewardIcon[0], 2 shows [1] and 3 shows [2]. Any
        // other value hides them all.
        for (int i = 0; i < rewardIcon.Length; i++)
        {
            if (i + 1 == info.rewardType)
            {
                rewardIcon[i].gameObject.SetActive(true);
            }
            else
            {
                rewardIcon[i].gameObject.SetActive(false);
            }
        }

        // For item rewards, RewardCount holds the bag item id, not a count. When that id has no
        // config, the value 998 shows a generic dish icon and the random food text.
        if (info.rewardType == 3)
        {
            BagItemConfig bagItem = App.Game.GDHolder.GetBagItemConfig(info.RewardCount);
            if (bagItem != null)
            {
                this.rewardCount.text = bagItem.Name;
                this.rewardIcon[2].spriteName = bagItem.IconSpriteName;
            }
            else if (info.RewardCount == 998)
            {
                this.rewardIcon[2].spriteName = "icon_item_dish";
                this.rewardCount.text = App.StringResCtrl.GetMutiText("randomFood");
            }
        }
        else
        {
            this.rewardCount.text = "X " + info.RewardCount;
        }

        // Replaces the plain name set above with the color-coded one.
        this.ahName.text = GameConfig.commonTextColorCode + info.Name + "[-]";

        // An undone task with a guide shows the go button. A done task shows it relabelled to
        // claim the reward, along with the done banner. An undone task without a guide leaves the
        // button as it is.
        if (!bCanGetReward && myInfo.guideId > 0)
        {
            this.goBtn.gameObject.SetActive(true);
        }
        else if (bCanGetReward)
        {
            this.goBtn.gameObject.SetActive(true);
            this.lb_go.text = App.StringResCtrl.GetMutiText("getReward");
            this.sp_banner.gameObject.SetActive(true);
            this.lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_done");
        }
    }

    public void OnClickGoBtn()
    {
        if (bCanGetReward)
        {
            OnClick();
            return;
        }

        // A guide that is already running blocks starting another. Otherwise the task frame
        // closes, and the task's guide is enabled, flagged as started from the UI and activated.
        if (App.Game.NewbieGuideMgr.IsDoingGuide)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_finishCurGuideFirst"));
            return;
        }

        App.Game.GUIFrameMgr.DeActive(GUIFrameID.DailyTaskFrame, false);

        App.Game.NewbieGuideMgr.bEnable = true;
        App.Game.NewbieGuideMgr.bGuideFromUIHelp = true;

        App.Game.NewbieGuideMgr.ActiveGuides(myInfo.guideId);
    }

    public void OnClick()
    {
        if (!bCanGetReward)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notDone"));
            return;
        }
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        // A coin or diamond reward is marked as taken in its dataChanged callback, once the server
        // has granted it.
        if (myInfo.rewardType == 1)
        {
            // The handler is subscribed before the request, so it is in place whenever the change
            // is raised.
            user.dataChanged += OnAddMoneyDone4Reward;
            user.TryAddMoney(myInfo.RewardCount, GameConfig.CoinWay.cw_mainTask);
        }
        else if (myInfo.rewardType == 2)
        {
            user.dataChanged += OnAddManaDone4Reward;
            user.TryAddMana(myInfo.RewardCount, GameConfig.ManaWay.mw_mainTask);
        }
        else if (myInfo.rewardType == 3)
        {
            int itemId = myInfo.RewardCount;
            BagItemConfig bagItem = App.Game.GDHolder.GetBagItemConfig(myInfo.RewardCount);

            // 998 with no config stands for a random food: an actual food item is drawn and its id
            // is used.
            if (bagItem == null && myInfo.RewardCount == 998)
            {
                bagItem = App.Game.GDHolder.GetRandomFood();
                itemId = bagItem.id;
            }

            // Clears the notification list so that this single entry is the one shown.
            UnlockNotificationFrame.Instance.unlockFunctions.Clear();
            UnlockConfig unlock = new UnlockConfig();
            unlock.type = 5;
            if (bagItem != null)
                unlock.name = bagItem.Name;
            unlock.functionId = itemId;
            unlock.level = 1;

            UnlockNotificationFrame.Instance.unlockFunctions.Add(unlock);
            UnlockNotificationFrame.Instance.bPendingReturn = false;
            App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);

            // Item rewards are claimed, added as one unit and saved at once, without waiting for a
            // callback.
            user.GotMainTaskReward(myInfo);
            user.AddBagItem(itemId, 1);
            MainUIFrame.Instance.UpdateTaskBar();
            uiWrapper.RefreshTab();

            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }

    /// <summary>
    /// Runs through dataChanged. Marks the task claimed, plays the reward effect from the first
    /// reward icon's panel position, and refreshes the task bar and the tab.
    /// </summary>
    void OnAddManaDone4Reward()
    {
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).GotMainTaskReward(myInfo);
        Vector3 localPos = NGUITools.GetLocalPositionRelavtiveToPanel(this.rewardIcon[0]);
        UIUtil.ShowGetRewardVfx(myInfo.rewardType, myInfo.RewardCount, localPos);

        MainUIFrame.Instance.UpdateTaskBar();
        uiWrapper.RefreshTab();
    }

    /// <summary>
    /// Same steps as the mana handler, used for coin rewards.
    /// </summary>
    void OnAddMoneyDone4Reward()
    {
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).GotMainTaskReward(myInfo);
        Vector3 localPos = NGUITools.GetLocalPositionRelavtiveToPanel(this.rewardIcon[0]);
        UIUtil.ShowGetRewardVfx(myInfo.rewardType, myInfo.RewardCount, localPos);

        MainUIFrame.Instance.UpdateTaskBar();
        uiWrapper.RefreshTab();
    }
}
