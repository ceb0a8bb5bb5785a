/*
 * Shows one daily task (name, description, progress and reward) and handles either claiming its
 * reward or starting its guide. Init reads the claimed state and the current count from the user
 * data, then picks which reward icon, banner and button to show. It also sets bCanGetReward, which
 * gates OnClick. Claiming marks the task as got before granting the reward. Money and mana then
 * refresh the UI through dataChanged callbacks, while food shows an unlock notification and saves
 * at once.
 */
using UnityEngine;
using Sandbox;

public class DailyTaskItem : MonoBehaviour
{
    public UILabel ahName;
    public UILabel ahDesc;
    public UILabel currentCount;
    public UILabel rewardCount;
    public UISprite[] rewardIcon;
    public UISlider progress;
    public UISprite sp_banner;
    public UILabel lb_bannerText;
    public UISprite goBtn;
    public UILabel lb_go;

    private bool bCanGetReward;
    private DailyTaskConfig myInfo;
    private DailyTaskWrapper uiWrapper;
    public UILabel[] lb_localizations;
    /// <summary>
    /// Each label's design-time text is used as a string key and replaced with its localized text.
    /// </summary>
    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }
    
    public void Init(DailyTaskConfig info, DailyTaskWrapper uiWrapper)
    {
        InitLocalizationLabels();
        this.myInfo = info;
        this.uiWrapper = uiWrapper;
        bool bGot = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).IsDailyTaskRewardGot(myInfo);

        this.ahName.text = info.Name;

        // Before the reward is got, only the icon at rewardType - 1 is shown (type 2 shows
        // rewardIcon[1]); once it is got, all icons are hidden.
        for(int i=0;i<rewardIcon.Length;i++)
        {
            if (!bGot)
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
            else
            {
                rewardIcon[i].gameObject.SetActive(false);
            }
        }

        // 3 is food item
        if (info.rewardType == 3)
        {
            // For food, RewardCount holds a bag item id rather than an amount. When no config
            // exists for that id and it equals 998, the random-food icon and text are used
            // instead.
            BagItemConfig food = App.Game.GDHolder.GetBagItemConfig(info.RewardCount);
            if(food!=null)
            {
                this.rewardCount.text = food.Name;
                rewardIcon[2].spriteName = food.IconSpriteName;
            }
            else if(info.RewardCount==998)
            {
                rewardIcon[2].spriteName = "icon_item_dish";
                this.rewardCount.text = App.StringResCtrl.GetMutiText("randomFood");
            }
        }
        else
        {
            this.rewardCount.text = "X " + info.RewardCount;
        }
        
        string param;
        param = info.param+"";
        // Desc is a format string: {0} receives the target count and {1} the param.
        this.ahDesc.text = GameConfig.commonTextColorCode + string.Format(info.Desc, info.count, param) + "[-]";

        if (bGot)
        {
            this.sp_banner.gameObject.SetActive(true);
            this.lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_alreadyGot");
        }
        if (!bGot)
        {
            int current = GetCurrentCount(info);
            this.currentCount.text = current+"/"+info.count;
            // Progress is current over target, so 3 of 5 gives 0.6; reaching or passing the target
            // fills the bar and allows claiming.
            if (current >= info.count)
            {
                bCanGetReward = true;
                this.progress.value = 1f;
            }
            else
            {
                this.progress.value = (1f * current) / info.count;
            }
            // Tasks with guideId 0 get no go button.
            if (myInfo.guideId == 0)
            {
                this.goBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            this.goBtn.gameObject.SetActive(false);
            this.rewardCount.gameObject.SetActive(false);
            this.currentCount.text = info.count + "/" + info.count;
            this.progress.value = 1f;
        }
        
        // When the task is done but unclaimed, the go button shows the claim text, and
        // OnClickGoBtn then claims.
        if(bCanGetReward)
        {
            this.lb_go.text = App.StringResCtrl.GetMutiText("getReward");
            sp_banner.gameObject.SetActive(true);
            this.lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_done");
        }
    }

    int GetCurrentCount(DailyTaskConfig info)
    {
        return (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).GetDailyTaskStatus(info);
    }

    public void OnClickGoBtn()
    {
        // A running guide must finish before another can start; otherwise guides are enabled and
        // this task's guide is started.
        if(bCanGetReward)
        {
            this.OnClick();
        }
        else
        {
			if (App.Game.NewbieGuideMgr.IsDoingGuide)
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_finishCurGuideFirst"));
            }
            else
            {
                App.Game.NewbieGuideMgr.bEnable = true;
                App.Game.NewbieGuideMgr.bGuideFromUIHelp = true;
                App.Game.NewbieGuideMgr.ActiveGuides(myInfo.guideId);
            }
        }
    }

    public void OnClick()
    {
        if(!bCanGetReward)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_notDone"));
            return;
        }
        DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // The reward is marked as got before it is granted.
        user.GotDailyTaskReward(myInfo);
        if (myInfo.rewardType == 1)
        {
            // Money and mana are granted through the user data, and the reward effect and refresh
            // run when dataChanged fires.
            user.dataChanged += OnAddMoneyDone4Reward;
            user.TryAddMoney(myInfo.RewardCount, GameConfig.CoinWay.cw_dailyTask);
        }
        else if (myInfo.rewardType == 2)
        {
            user.dataChanged += OnAddManaDone4Reward;
            user.TryAddMana(myInfo.RewardCount, GameConfig.ManaWay.mw_dailyTask);
        }
        else if (myInfo.rewardType == 3)
        {
            int itemId = myInfo.RewardCount;
            BagItemConfig cfg = App.Game.GDHolder.GetBagItemConfig(myInfo.RewardCount);
            if (cfg == null)
            {
                if (myInfo.RewardCount == 998)
                {
                    //random food
                    cfg = App.Game.GDHolder.GetRandomFood();
                    itemId = cfg.id;
                }
            }
            // The notification list is cleared so that only this item is shown.
            UnlockNotificationFrame.Instance.unlockFunctions.Clear();
            var unlockConfig2 = new UnlockConfig();
            unlockConfig2.type = 5;
            if(cfg!=null)
                unlockConfig2.name = cfg.Name;
            unlockConfig2.functionId = itemId;
            unlockConfig2.level = 1;
            UnlockNotificationFrame.Instance.unlockFunctions.Add(unlockConfig2);
            UnlockNotificationFrame.Instance.bPendingReturn = false;
            App.Game.GUIFrameMgr.Active(GUIFrameID.UnlockNotification);
            user.AddBagItem(itemId, 1);
			this.uiWrapper.RefreshTab();
            MainUIFrame.Instance.UpdateTaskBar();
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }   

    void OnAddManaDone4Reward()
    {
        Vector3 loc = NGUITools.GetLocalPositionRelavtiveToPanel(this.rewardIcon[0]);
        UIUtil.ShowGetRewardVfx(myInfo.rewardType, myInfo.RewardCount, loc);
        MainUIFrame.Instance.UpdateTaskBar();
		this.uiWrapper.RefreshTab();
    }

    void OnAddMoneyDone4Reward()
    {
        Vector3 loc = NGUITools.GetLocalPositionRelavtiveToPanel(this.rewardIcon[0]);
        UIUtil.ShowGetRewardVfx(myInfo.rewardType, myInfo.RewardCount, loc);
        MainUIFrame.Instance.UpdateTaskBar();
		this.uiWrapper.RefreshTab();
    }
}
