/*
 * Runs the in-battle NGUI overlay. Awake fits anchors to the screen shape, localizes labels and
 * builds the level-condition rows. Start then either slides in a goal panel or schedules
 * StartFight. Each frame Update refreshes the countdown, the customer count and the goal progress
 * bar, and it runs a newbie guide scan. The scan traces the first waiting customer's dish back to
 * a dish, tool or ingredient on screen and highlights it. The other methods react to battle
 * events: money and reputation pops, queue layout changes, combo and takeout animations, and the
 * price list and pause menu, which pause and resume the active BattleState. Most branches key off
 * BattleState.currentBattleType and the user's bGoalReward flag. The guide highlight uses a single
 * shine effect object and its target transform, shared by SetGuideTarget, IsGuideHintVisible and
 * the hide methods.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class BattleUIFrameWrapper : GUIFrameWrapper
{
    /// <summary>
    /// Payload for RefreshQueue: queueId indexes the queues list that OnQueueCountChange builds,
    /// and count and firstCustomerID are passed straight to that queue's RefreshUI.
    /// </summary>
    public class CustomerQueueInfo
    {
        public int queueId;
        public int count;
        public int firstCustomerID;
    }

    public UIWidget topBarGroup;
    public UIWidget topBarForTrain;
    public UILabel lb_trainCaption;
    public GameObject menuDialogGroup;
    public UISprite sp_topBarBg;
    public UILabel menuDialogContent;
    public UILabel timeLeft;
    public UILabel reputationEarned;
    public UILabel customerLeft;
    public UIGrid conditionGrid;
    public GameObject conditionPrefab;
    public GameObject conditionAtStartPrefab;
    public UIWidget infoAtStart;
    public roleImageNGUINew selfImg;
    public UIGrid conditionGridAtStart;
    public UILabel endStandardLabel;
    public UIWidget priceList;
    public UIGrid priceListGrid;
    public GameObject priceListPrefab;

    public UISprite sp_pauseBtn;

    public UILabel moneyEarned;

    public UIWidget queueContainer;
    public Transform oneQueueTrans;
    public Transform twoQueueTrans;
    public Transform threeQueueTrans;

    public GameObject addQueueHintGO;

    public UISprite moneyIcon;
    public UISprite reputationIcon;
    public UISprite[] coinIcons;

    //Debuger
    public UILabel lb_menuDlg_date;
    public UILabel lb_menuDlg_popular;
    public UILabel lb_menuDlg_totalCustomers;
    public UILabel lb_menuDlg_timeLeft;
    public UILabel lb_menuDlg_queueCount;
    public UILabel lb_menuDlg_reputationEarned;
    public UILabel lb_menuDlg_coinsEarned;
    public UILabel lb_menuDlg_combos;
    public UILabel lb_menuDlg_max_combo;
    public UILabel lb_menuDlg_cafeName;
    public UILabel lb_menuDlg_cafeLevel;
    public UILabel lb_menuDlg_customerInfo;
    public UILabel lb_menuDlg_angryCustomers;
    public UILabel lb_menuDlg_ingredientPay;

    public UILabel goalCaptionLabel;
    public GameObject menuDlg_ConditionGo;
    public GameObject starGroup;
    public UISprite[] goalStar;
    public LevelConditionItem levelConditionOnTop;
    public UISlider levelConditionBarOnTop;
    public UIWidget levelConditionCompletedOnTop;
    public GameObject coinsOnTopCenterGroup;
    public UILabel lb_coinsOnTopCenter;
    public GameObject coinsOnTopRightGroup;
    public UILabel lb_coinsOnTopRight;
    //外卖完成界面节点
    public UIWidget waimaiCompleteGroup;
    public TweenAlpha waimaiFadeOutTA;
    public TweenScale waimaiBgTS;
    public TweenPosition waimaiMotorTP;
    public TweenScale waimaiHintTS;
    public UIWidget comboGroup;
    public UILabel comboCountLabel;
    public TweenScale comboTS;
    public UISlider comboTimeSlider;
    public GameObject btnGroup;
    public UISprite beatBtnSprite;

    public UIWidget speicalMsgGo;
    public UILabel speicalMsgLabel;

    public TweenColor countDownHintTC;

    public GameObject takeOutHintGo;
    public TweenPosition tp_TakeOutHint;
    public TweenScale ts_TakeOutHint;
    public TweenScale ts_TakeOutHint1;
    
    /// <summary>
    /// Last whole second shown as a countdown message, so ShowSpeicalMsg fires only when the
    /// integer part of the time left changes, not on every frame.
    /// </summary>
    int curTimeLeft = 0;

    /// <summary>
    /// Starts true and is cleared only in HideInfoAtStart, so the slide-out, the StartFight
    /// scheduling and the icon fly run at most once per battle.
    /// </summary>
    bool bInfoAtStartVisible = true;

    bool bWeekEndHintAtEndPlayed = false;
    public TweenPosition tp_dragHint;

    /// <summary>
    /// Top-bar condition rows in creation order: all success checkers first, then failure checkers.
    /// UpdateLevelConditions indexes this list by success-checker index, which works only because
    /// success rows come first.
    /// </summary>
    List<LevelConditionItem> conditionItems = new List<LevelConditionItem>();
    /// <summary>
    /// CustomerInQueueItem components of the active queue layout's children, in child order.
    /// OnQueueCountChange rebuilds it whenever the layout changes.
    /// </summary>
    List<CustomerInQueueItem> queues = new List<CustomerInQueueItem>();

    /// <summary>
    /// Loaded lazily from Resources the first time a guide hint is shown, then cached for later
    /// instantiations.
    /// </summary>
    private GameObject shineFxPrefab;
    /// <summary>
    /// The single shine effect instance, moved under whichever transform is the current guide
    /// target.
    /// </summary>
    private GameObject shineFxGo;

    /// <summary>
    /// Current guide target. Null means no hint is assigned; HideGuideVFX resets it.
    /// </summary>
    private Transform targetTrans;

    public UILabel[] lb_localizations;

    /// <summary>
    /// Treats each label's design-time text as a localization key and replaces it with the
    /// GetMutiText result. Running this a second time would look up already translated text as a
    /// key, so only Awake calls it.
    /// </summary>
    void InitLocalizationLabels()
    {
        for ( int i = 0; i < lb_localizations.Length; ++i)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }


    void Awake()
    {
        // On screens where UIUtil.IsIOSBangScreen is true, both top-bar anchors shift by the same
        // amount, so the bar moves without changing height. The background's top anchor is pushed
        // the opposite way so it still covers the area above the bar.
        if (UIUtil.IsIOSBangScreen())
        {
            this.topBarGroup.topAnchor.absolute -= 44;
            this.topBarGroup.bottomAnchor.absolute -= 44;
            this.sp_topBarBg.topAnchor.absolute += 50;
        }

        // Queue anchors are set before any content is built or shown, so the container appears in
        // its final place.
        this.AdjustUIAnchorForScreens();

        InitLocalizationLabels();
        InitLevelConditions();
        menuDialogGroup.SetActive(false);
        InitStars();

        // Beat-button visibility is settled now, but the whole button group stays hidden until
        // HideInfoAtStartAtOnce shows it when the start sequence ends.
        CheckBeatBtnVisibility();
        btnGroup.gameObject.SetActive(false);
        
        bWeekEndHintAtEndPlayed = false;

        // Training battles hide the normal top bar; HideInfoAtStartAtOnce later shows
        // topBarForTrain in its place.
        if (BattleState.currentBattleType != BattleState.BattleType.BattleType_Train)
            topBarGroup.gameObject.SetActive(true);
        else
        {
            topBarGroup.gameObject.SetActive(false);
        }
    }
    


    /// <summary>
    /// Picks queue anchors from the height-to-width ratio. For example, 1080 wide by 2340 high
    /// gives 2.17, which is 2 or more, so the anchors become 1030/980. 1080 by 1920 gives 1.78 and
    /// gets 1000/950. A ratio between 1.9 and 2, or below 1.4, keeps the anchors set in the editor.
    /// </summary>
    void AdjustUIAnchorForScreens()
    {
        float ratio = 1.0f * Screen.height / Screen.width;

        if (ratio >= 2)
        {
            if (ratio < 2.01f)
            {
                this.queueContainer.topAnchor.absolute = 1030;
                this.queueContainer.bottomAnchor.absolute = 980;
            }
            else
            {
                this.queueContainer.topAnchor.absolute = 1030;
                this.queueContainer.bottomAnchor.absolute = 980;
            }            
        }
        else if (!(ratio > 1.9f) && !(ratio < 1.4f))
        {
            this.queueContainer.topAnchor.absolute = 1000;
            this.queueContainer.bottomAnchor.absolute = 950;
        }
    }

    void ShowAddQueueHint( bool bShow)
    {
        addQueueHintGO.SetActive(bShow);
    }

    /// <summary>
    /// In the daily beat-customer battle the beat button is always hidden. Otherwise it follows the
    /// user's bBeatCustomer flag.
    /// </summary>
    void CheckBeatBtnVisibility()
    {
        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_BeatCustomer)
        {
            beatBtnSprite.gameObject.SetActive(false);
        }
        else
        {
            DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            beatBtnSprite.gameObject.SetActive(userData.viewUser.bBeatCustomer);
        }
    }

    /// <summary>
    /// With goal rewards on, the goal panel slides in after one second, and the fight begins only
    /// when HideInfoAtStart runs. Without them, the frame is marked ready, the start panel is
    /// hidden at once, and StartFight runs after one second. The price list starts hidden on both
    /// paths.
    /// </summary>
    void Start()
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

        if (userData.viewUser.bGoalReward)
        {
            Invoke("ShowInfoAtStart", 1);
        }
        else
        {
            BattleUIFrame.Instance.bReady2Go = true;
            Invoke("StartFight", 1);
            HideInfoAtStartAtOnce();
        }

        priceList.gameObject.SetActive(false);
    }
    /// <summary>
    /// Only daily battles (first entry or re-entry) tie the top goal widget to bGoalReward. Other
    /// battle types keep its editor state. UpdateChecker reads its activeSelf to decide whether to
    /// refresh it.
    /// </summary>
    void InitStars()
    {
        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily || BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_ReEnter)
        {
            DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            this.levelConditionOnTop.gameObject.SetActive(userData.viewUser.bGoalReward);
        }
    }

    /// <summary>
    /// Slides the start panel down from y = 100 to 0 over 0.3 seconds on a linear curve whose keys
    /// are (0,0) and (1,1), and hides the queue meanwhile. HideInfoAtStart fetches this
    /// TweenPosition with GetComponent, so this method must run before it.
    /// </summary>
    void ShowInfoAtStart()
    {
        infoAtStart.gameObject.SetActive(true);
        queueContainer.gameObject.SetActive(false);

        TweenPosition tp = infoAtStart.gameObject.AddComponent<TweenPosition>();
        tp.animationCurve = new AnimationCurve();
        tp.animationCurve.AddKey(0, 0);
        tp.animationCurve.AddKey(1, 1);
        tp.from = new Vector3(0, 100, 0);
        tp.to = new Vector3(0, 0, 0);
        tp.duration = 0.3f;

        tp.PlayForward();

        // Clears the finish delegates so the slide-in triggers nothing; HideInfoAtStart adds the
        // only delegate later.
        tp.onFinished.Clear();

    }

    /// <summary>
    /// Reverses the entrance: the panel slides 200 units right while a new TweenAlpha fades it from
    /// 1 to 0 over the same 0.3 seconds. When the slide finishes, HideInfoAtStartAtOnce deactivates
    /// the panel. StartFight is invoked after that same duration, so combat starts as the panel
    /// leaves, and the condition icons fly to the top bar in parallel.
    /// </summary>
    void HideInfoAtStart()
    {
        if (!bInfoAtStartVisible)
            return;

        bInfoAtStartVisible = false;

        TweenPosition tp = infoAtStart.GetComponent<TweenPosition>();
        // The tween is reset before its endpoints change, so it restarts from factor 0 with the
        // new from and to values rather than continuing from where the slide-in stopped.
        tp.ResetToBeginning();
        tp.duration = 0.3f;
        tp.from = new Vector3(0, 0, 0);
        tp.to = new Vector3(200, 0, 0);
        tp.PlayForward();
        tp.onFinished.Add(new EventDelegate(HideInfoAtStartAtOnce));

        TweenAlpha ta = infoAtStart.gameObject.AddComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.duration = tp.duration;
        //Tween Curve
        ta.animationCurve = new AnimationCurve();
        ta.animationCurve.AddKey(0, 0);
        ta.animationCurve.AddKey(1, 1);

        ta.PlayForward();

        Invoke("StartFight", tp.duration);

        PlayConditionIconAtStartFly();
    }

    /// <summary>
    /// Clones the icon of every condition row on the start panel and reparents each clone to the
    /// NGUI root at the same world position. Every clone then flies to the top condition widget's
    /// icon, whose panel-local position is computed once for all of them.
    /// </summary>
    void PlayConditionIconAtStartFly()
    {
        List<Transform> trans = new List<Transform>();

        for (int idx = 0; idx < conditionGridAtStart.transform.childCount; ++idx)
        {
            LevelConditionItem conditionItem = conditionGridAtStart.transform.GetChild(idx).GetComponent<LevelConditionItem>();
            GameObject go = UnityEngine.Object.Instantiate(conditionItem.sp_icon.gameObject) as GameObject;
            go.transform.position = conditionItem.sp_icon.transform.position;
            // Setting the parent after the position keeps the world position. The scale is reset
            // because reparenting would otherwise keep the world scale from the old hierarchy.
            go.transform.parent = NGUITools.GetRoot();
            go.transform.localScale = new Vector3(1, 1, 1);

            trans.Add(go.transform);
        }

        Vector3 localPos = NGUITools.GetLocalPositionRelavtiveToPanel(this.levelConditionOnTop.sp_icon);

        for (int i = 0; i < trans.Count; ++i)
        {
            UIUtil.FlyUIElement2Pos(trans[i].GetComponent<UIWidget>(), localPos);
        }
    }

    /// <summary>
    /// For non-training battles, picks which coin counter is shown and stores that icon's
    /// panel-local position in BattleUIFrame.coinIconPos. No goal reward: center group and
    /// coinIcons[0]. Goal reward with a nonzero standard on the first success checker: right group
    /// and coinIcons[1]. Standard 0: no group is activated and coinIcons[2] is used.
    /// BattleMgr.Fight runs for every battle type.
    /// </summary>
    void StartFight()
    {
        if (BattleState.currentBattleType != BattleState.BattleType.BattleType_Train)
        {
            DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            if (!userData.viewUser.bGoalReward)
            {
                coinsOnTopCenterGroup.SetActive(true);
                BattleUIFrame.Instance.coinIconPos = NGUITools.GetLocalPositionRelavtiveToPanel(coinIcons[0]);
            }
            else
            {
                // Reading SuccessCheckers[0] requires the goal-reward level to have at least one
                // success checker.
                if (BattleMgr.Instance.CurInstance.SuccessCheckers[0].standard != 0)
                {
                    coinsOnTopRightGroup.SetActive(true);
                    BattleUIFrame.Instance.coinIconPos = NGUITools.GetLocalPositionRelavtiveToPanel(coinIcons[1]);
                }
                else
                {
                    
                    BattleUIFrame.Instance.coinIconPos = NGUITools.GetLocalPositionRelavtiveToPanel(coinIcons[2]);
                }
            }
        }
        
        BattleMgr.Instance.Fight();
    }

    /// <summary>
    /// Ends the start sequence; Start calls it directly, or the slide-out tween's onFinished calls
    /// it. A training battle enables the newbie guide, activates guide 52050 and keeps the queue
    /// hidden. Its caption is the tutorial text followed by the trained dish's name. The button
    /// group appears for all battle types.
    /// </summary>
    void HideInfoAtStartAtOnce()
    {
        
        infoAtStart.gameObject.SetActive(false);
        queueContainer.gameObject.SetActive(true);

        if (BattleState.currentBattleType != BattleState.BattleType.BattleType_Train)
        {
            topBarGroup.gameObject.SetActive(true);
            topBarForTrain.gameObject.SetActive(false);
        }
        else
        {
            App.Game.NewbieGuideMgr.bEnable = true;
            App.Game.NewbieGuideMgr.ActiveGuides(52050);

            //热身关隐藏顾客队列
            queueContainer.gameObject.SetActive(false);

            topBarForTrain.gameObject.SetActive(true);
            DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(BattleState.trainDishID);
            lb_trainCaption.text = App.StringResCtrl.GetMutiText("battle_currentTutorial") + dishConfig.Name;
        }

        btnGroup.gameObject.SetActive(true);

        // Only for a normal daily battle outside a running guide, on a time-ended level that still
        // has customers to come.
        if (!App.Game.NewbieGuideMgr.IsDoingGuide && BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily)
        {
            BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;

            if (!GameConfig.bHideWeekEnd && curStateInGame.MyBattleMgr.CurInstance.endStandard == (int)InstanceConfig.EndStandard.EndStandard_Time
                && curStateInGame.MyBattleMgr.AnyCustomerLeft)
            {
                //平日的时间关（即，不是必胜类型的关卡）
                string content = "";
                // The message text depends on whether item card 1 is held. Both variants are
                // wrapped in the common color code and closed with NGUI's "[-]" so the default
                // color returns afterwards.
                if (curStateInGame.MyBattleMgr.HasItemCard(1))
                {
                    content = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("battle_ot1") + "[-]";
                }
                else
                {
                    content = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText("battle_ot2") + "[-]";
                }

                // The game is paused before the dialog opens and resumes only in
                // OnWeekDayHintDone, so the clock does not run while the player reads.
                curStateInGame.PauseGame(true);
                UIUtil.ShowNPCDialog(content, 0, OnWeekDayHintDone,0, true);
            }
        }
    }

    void OnWeekDayHintDone()
    {
        BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;
        curStateInGame.PauseGame(false);
    }

    /// <summary>
    /// Pops the money label with a scale tween and rewrites it from the running total in MyStatics,
    /// so repeated or skipped calls still show the right figure. The total is mirrored into
    /// whichever top coin group is active, checking the right group first. "N0" formats with the
    /// current culture's grouping and no decimals, e.g. 12345 becomes "12,345" in English cultures.
    /// </summary>
    void RefreshMoney(int delta)
    {
        UIUtil.DoTweenScale(moneyEarned.gameObject, 1.2f, 1f, 0.3f, 0.5f, 1f, null);

        moneyEarned.text = BattleState.Instance.MyStatics.GetTotalPay().ToString("N0");

        if (coinsOnTopRightGroup.activeSelf)
        {
            lb_coinsOnTopRight.text = BattleState.Instance.MyStatics.GetTotalPay().ToString("N0");
        }else if (coinsOnTopCenterGroup.activeSelf)
        {
            lb_coinsOnTopCenter.text = BattleState.Instance.MyStatics.GetTotalPay().ToString("N0");
        }
    }

    /// <summary>
    /// Same pattern as RefreshMoney: a scale pop, then the label is rewritten from the statistics'
    /// total reputation rather than built from the change.
    /// </summary>
    void RefreshReputation(int delta)
    {
        UIUtil.DoTweenScale(reputationEarned.gameObject, 1.2f, 1f, 0.3f, 0.5f, 1f, null);
        int reputation = BattleState.Instance.MyStatics.GetReputation();

        reputationEarned.text = reputation.ToString("N0");
    }

    /// <summary>
    /// Creates one top-bar condition row from the prefab and records it in conditionItems. The grid
    /// is not repositioned here.
    /// </summary>
    void AddConditionItem(string text, bool bPass)
    {
        GameObject go = UnityEngine.Object.Instantiate(conditionPrefab) as GameObject;
        LevelConditionItem levelCondition = go.GetComponent<LevelConditionItem>();

        levelCondition.Init(bPass, text);
        conditionItems.Add(levelCondition);
        go.transform.parent = conditionGrid.transform;
    }

    /// <summary>
    /// Creates the matching start-panel row with its check mark hidden. It also re-initializes the
    /// top goal widget with this checker, so after InitLevelConditions finishes the widget holds
    /// the last checker processed: the last failure checker if there is one, otherwise the last
    /// success checker.
    /// </summary>
    void AddConditionItemForInfoAtStart(string text, bool bPass, InstanceConfig.InstancePerformanceCheck c)
    {
        GameObject go = UnityEngine.Object.Instantiate(conditionAtStartPrefab) as GameObject;
        LevelConditionItem levelCondition = go.GetComponent<LevelConditionItem>();

        levelCondition.Init(bPass, GameConfig.commonTextColorCode + text + "[-]", c);
        levelCondition.bShowChecker = false;
        go.transform.parent = conditionGridAtStart.transform;

        this.levelConditionOnTop.Init(bPass, "", c);
    }

    /// <summary>
    /// Fills the caption and condition grids. Training shows only the tutorial caption. Otherwise
    /// the player's avatar is drawn. Without goal rewards, the caption is the date and holiday
    /// string with a fixed encouragement line. With goal rewards, each success checker and then
    /// each failure checker gets a row in both grids, and the beat-customer daily mode also sets
    /// its own end-standard text.
    /// </summary>
    void InitLevelConditions()
    {
        if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Train)
        {
            goalCaptionLabel.gameObject.SetActive(true);
            goalCaptionLabel.text = App.StringResCtrl.GetMutiText("battle_startTutorial");
        }
        else
        {
            DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;

            this.selfImg.SetBodyParts(userData.viewUser.myRole.bodyParam, userData.viewUser.myRole.gender, "");

            if (!userData.viewUser.bGoalReward)
            {
                goalCaptionLabel.text = App.Game.World.GetLastDateTimeString() + App.Game.World.GetWeekHolidayString();
                endStandardLabel.text = GameConfig.commonTextColorCode + "我要加油哦[-]";
            }
            else
            {
                InstanceConfig instanceConfig = BattleMgr.Instance.CurInstance;

                for (int i = 0; i < instanceConfig.SuccessCheckers.Count; ++i)
                {
                    InstanceConfig.InstancePerformanceCheck check = instanceConfig.SuccessCheckers[i];
                    bool bCompleted = false;
                    // ConvertLevelCondition returns the display text and reports through
                    // bCompleted whether the condition is already met at the start.
                    string content = GameConfig.commonTextColorCode + UIUtil.ConvertLevelCondition(check, out bCompleted) + "[-]";
                    AddConditionItem(content, bCompleted);
                    AddConditionItemForInfoAtStart(content, bCompleted, check);
                }

                for (int i = 0; i < instanceConfig.FailureCheckers.Count; ++i)
                {
                    InstanceConfig.InstancePerformanceCheck check = instanceConfig.FailureCheckers[i];
                    bool bCompleted = false;
                    string content = GameConfig.commonTextColorCode + UIUtil.ConvertLevelCondition(check, out bCompleted) + "[-]";
                    AddConditionItem(content, bCompleted);
                    AddConditionItemForInfoAtStart(content, bCompleted, check);
                }

                if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Daily_BeatCustomer)
                {
                    endStandardLabel.text = GameConfig.commonTextColorCode + "必胜！[-]";
                }
            }
        }
    }

    /// <summary>
    /// Runs when the pause menu opens. Without goal rewards the whole condition section is hidden.
    /// Otherwise only success rows are refreshed with their current values; failure rows keep the
    /// text set at initialization.
    /// </summary>
    void UpdateLevelConditions()
    {
        DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        if (!userData.viewUser.bGoalReward)
        {
            this.menuDlg_ConditionGo.SetActive(false);
            return;
        }

        InstanceConfig instanceConfig = BattleMgr.Instance.CurInstance;

        for (int i = 0; i < instanceConfig.SuccessCheckers.Count; ++i)
        {
            InstanceConfig.InstancePerformanceCheck check = instanceConfig.SuccessCheckers[i];
            bool bCompleted = false;
            string content = GameConfig.commonTextColorCode + UIUtil.ConvertLevelConditionWithCurrentValue(check, out bCompleted) + "[-]";
            conditionItems[i].UpdateChecker(bCompleted, content);
        }
    }

    /// <summary>
    /// Rebuilds the price list from scratch each time it opens. The old rows are destroyed and
    /// detached, the grid and scroll view are reset, and the rows are rebuilt. A category header is
    /// inserted whenever a dish's category differs from the previous dish's. Because the tracker
    /// starts at 0, the first dish gets a header unless its category is 0. Dish categories 1,1,2,1
    /// give: header 1, two dishes, header 2, one dish, header 1 again, one dish.
    /// </summary>
    void InitPriceList()
    {
        for (int idx = 0; idx < priceListGrid.transform.childCount; ++idx)
        {
            UnityEngine.Object.Destroy(priceListGrid.transform.GetChild(idx).gameObject);
        }

        //To Fix the bug ： GetChildList() buffers the values. UIGrid buffs its children when calling Reposition function the first time,
        //That's why when you change the number of children later, Reposition does not update the children and needs to use DetachChildren to notify the UIGrid to update the list.
        priceListGrid.transform.DetachChildren();

        priceListGrid.Reposition();

        priceListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        InstanceConfig instanceConfig = BattleMgr.Instance.CurInstance;

        int curCatetory = 0;

        for (int i = 0; i < instanceConfig.Dishes.Count; ++i)
        {
            PBViewDish dish = instanceConfig.Dishes[i];
            DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(dish.type);
            
            if( curCatetory != dishConfig.category)
            {
                curCatetory = dishConfig.category;
                AddPriceCategoryItem(curCatetory);
            }

            AddPriceItem(dish);
        }

        priceListGrid.Reposition();

        // For a vertical, top-pivoted grid, the grid's top is placed 30 units below the top of the
        // panel's visible area. A view height of 960 gives y = 450.
        Vector2 viewSize =  NGUITools.FindInParents<UIPanel>(priceListGrid.gameObject).GetViewSize();

        if (priceListGrid.arrangement == UIGrid.Arrangement.Vertical && priceListGrid.pivot == UIWidget.Pivot.Top)
        {
            Vector3 localPos = priceListGrid.transform.localPosition;
            float y = viewSize.y / 2 - 30;
            priceListGrid.transform.localPosition = new Vector3(localPos.x, y, localPos.z);
        }
    }

    /// <summary>
    /// Names the row after the dish and resets local scale and position. A reparented instance
    /// keeps its world transform, and the next Reposition call lays the row out.
    /// </summary>
    void AddPriceItem(PBViewDish vd)
    {
        GameObject go = UnityEngine.Object.Instantiate(priceListPrefab) as GameObject;
        PriceItem priceItem = go.GetComponent<PriceItem>();

        DishConfig dishConfig = App.Game.GDHolder.GetDishConfig(vd.type);

        go.name = dishConfig.Name;
        priceItem.Init(vd);
        go.transform.parent = priceListGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Category headers use the same prefab as dish rows, initialized with the category name and
    /// with the item-name element hidden.
    /// </summary>
    void AddPriceCategoryItem(int category)
    {
        GameObject go = UnityEngine.Object.Instantiate(priceListPrefab) as GameObject;
        PriceItem priceItem = go.GetComponent<PriceItem>();

        string categoryName = UIUtil.GetDishCategoryName(category);

        priceItem.Init(categoryName);
        go.transform.parent = priceListGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = Vector3.zero;

        priceItem.ShowItemName(false);

    }

    /// <summary>
    /// Runs four independent per-frame refreshes in a fixed order: timer and customer count, goal
    /// progress, add-queue hint, then the guide-hint scan.
    /// </summary>
    void Update()
    {
        Update1();

        Update2();

        Update3();

        Check2ShowGuideHint();
    }

    /// <summary>
    /// The time label is shown only while BattleMgr reports a fight in progress. The
    /// remaining-customer count is rewritten every frame regardless.
    /// </summary>
    void Update1()
    {
        BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;

        if (curStateInGame != null && curStateInGame.MyBattleMgr != null && curStateInGame.MyBattleMgr.IsFighting())
        {
            timeLeft.enabled = true;

            if (curStateInGame.MyBattleMgr.TimeLeft > 0)
            {
                timeLeft.text = UIUtil.SecToStr(curStateInGame.MyBattleMgr.TimeLeft);

                int intTimeLeft = (int)curStateInGame.MyBattleMgr.TimeLeft;

                // Truncation means the warning covers a TimeLeft below 5. For example, 4.7 gives 4
                // and shows "4"; the next message, "3", appears only when TimeLeft drops below 4.
                if (intTimeLeft < 5)
                {
                    // The countdown effect runs only on levels whose endStandard is 0.
                    if (curStateInGame.MyBattleMgr.CurInstance.endStandard == 0)
                    {
                        if (!countDownHintTC.enabled)
                        {
                            countDownHintTC.enabled = true;
                        }


                        if (intTimeLeft != curTimeLeft)
                        {
                            curTimeLeft = intTimeLeft;
                            ShowSpeicalMsg(intTimeLeft.ToString());
                        }
                    }
                }
                else
                {
                    if (countDownHintTC.enabled)
                    {
                        countDownHintTC.enabled = false;
                        // Disabling a TweenColor leaves the color wherever it stopped, so the
                        // texture is reset to black by hand.
                        countDownHintTC.GetComponent<UITexture>().color = Color.black;
                    }
                }
            }
            else
            {
                // Once the time left is zero or less, the label shows the localized rest text
                // instead of a time.
                timeLeft.text = App.StringResCtrl.GetMutiText("battle_rest");
            }
        }
        else
        {
            timeLeft.enabled = false;
        }

        customerLeft.text = BattleMgr.Instance.PotentialCustomersCount.ToString();
    }

    /// <summary>
    /// Training battles have no goal widget to refresh, so the checker update is skipped for them.
    /// </summary>
    void Update2()
    {
        if (BattleState.currentBattleType != BattleState.BattleType.BattleType_Train)
        {
            CheckBatleMgrInstance();

            CheckBatleMgrInstanceCurInstance();

            CheckBatleMgrInstanceCurInstanceChecker();

            UpdateChecker();
        }
    }

    /// <summary>
    /// Refreshes the top goal widget only while it is active. Every success checker writes its text
    /// and completion fraction to the same widget and bar, so with several success checkers the
    /// last one's values are what remains on screen.
    /// </summary>
    void UpdateChecker()
    {
        if (levelConditionOnTop.gameObject.activeSelf)
        {
            InstanceConfig instanceConfig = BattleMgr.Instance.CurInstance;

            for (int i = 0; i < instanceConfig.SuccessCheckers.Count; ++i)
            {
                InstanceConfig.InstancePerformanceCheck check = instanceConfig.SuccessCheckers[i];
                float presentPercent = 0;
                string content = UIUtil.ConvertLevelConditionWithCurrentValue(check, out presentPercent);

                levelConditionOnTop.UpdateChecker(content);

                this.levelConditionBarOnTop.value = presentPercent;
            }
        }
    }
    private void CheckBatleMgrInstance()
    {
        bool temp = BattleMgr.Instance.bBeatCustomerMode;
    }
    private void CheckBatleMgrInstanceCurInstance()
    {
        int iid = BattleMgr.Instance.CurInstance.id;
    }
    private void CheckBatleMgrInstanceCurInstanceChecker()
    {
        InstanceConfig instanceConfig = BattleMgr.Instance.CurInstance;
        int count = instanceConfig.SuccessCheckers.Count;
    }

    /// <summary>
    /// Only ever turns the add-queue hint on. OnQueueCountChange turns it off when a nonzero queue
    /// count arrives.
    /// </summary>
    void Update3()
    {
        if( BattleMgr.Instance.ShouldShowAddQueueHint && !addQueueHintGO.activeSelf )
        {
            addQueueHintGO.SetActive(true);
        }
    }

    //菜谱界面
    void ShowPriceList()
    {
        if (priceList.gameObject.activeSelf)
        {
            priceList.gameObject.SetActive(false);
            topBarGroup.gameObject.SetActive(true);
            queueContainer.gameObject.SetActive(true);

            BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;
            if (curStateInGame != null)
                curStateInGame.PauseGame(false);
        }
        else
        {
            if (App.Game.NewbieGuideMgr.IsDoingGuide)
                return;
            priceList.gameObject.SetActive(true);
            Invoke("InitPriceList", 0.1f); //fix the bug that InitPriceList is called after OnSceneLoaded, which will call RotateToScreen again to cause the panel screen change.

            topBarGroup.gameObject.SetActive(false);
            queueContainer.gameObject.SetActive(false);

            UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, (int)UserLogMgr.LogType.Battle_MenuForCustomer, 0);

            BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;
            if (curStateInGame != null)
                curStateInGame.PauseGame(true);
        }
    }

    //战斗菜单界面
    void ShowMenuDialog()
    {
        BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;
        if (curStateInGame != null)
            curStateInGame.PauseGame(true);
        menuDialogGroup.SetActive(true);
        topBarGroup.gameObject.SetActive(false);
        queueContainer.gameObject.SetActive(false);



        lb_menuDlg_date.text = App.Game.World.GetLastDateTimeString() + App.Game.World.GetWeekHolidayString();

        lb_menuDlg_cafeName.text = BattleMgr.Instance.CurrentShop.name;
        lb_menuDlg_cafeLevel.text = " LV" + BattleMgr.Instance.CurrentShop.level;

        int combos = BattleState.Instance.MyStatics.GetComboTimes();
        lb_menuDlg_combos.text = App.StringResCtrl.GetMutiText("battle_combo") + "：" + combos + "次";

        lb_menuDlg_ingredientPay.text = App.StringResCtrl.GetMutiText("battle_bill") + BattleMgr.Instance.CurrentShop.lastDayDebt;

        lb_menuDlg_reputationEarned.text = App.StringResCtrl.GetMutiText("battle_rep") + BattleState.Instance.MyStatics.GetReputation().ToString("N0");
        lb_menuDlg_coinsEarned.text = App.StringResCtrl.GetMutiText("battle_income") + BattleState.Instance.MyStatics.GetTotalPay().ToString("N0");

        int customersNum = BattleMgr.Instance.CurInstance.customers.Count;
        lb_menuDlg_totalCustomers.text = App.StringResCtrl.GetMutiText("battle_totalCstm") + customersNum;

        int servedCustomer = BattleState.Instance.MyStatics.GetCustomerServed();
        lb_menuDlg_customerInfo.text = App.StringResCtrl.GetMutiText("battle_satisfiedCstm") + servedCustomer;

        int angryCustomer = BattleState.Instance.MyStatics.GetCustomerAngry();
        lb_menuDlg_angryCustomers.text = App.StringResCtrl.GetMutiText("battle_angryCstm") + angryCustomer;
        UpdateLevelConditions();

        menuDialogContent.text = App.StringResCtrl.GetMutiText("battle_status");
    }

    /// <summary>
    /// Undoes ShowMenuDialog: resumes the game, closes the menu and brings back the top bar and
    /// queue.
    /// </summary>
    void ContinueBattle()
    {
        BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;
        if (curStateInGame != null)
            curStateInGame.PauseGame(false);

        menuDialogGroup.SetActive(false);
        topBarGroup.gameObject.SetActive(true);
        queueContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the price list with the same steps as the closing branch of ShowPriceList.
    /// </summary>
    void CloseMenu()
    {
        BattleState curStateInGame = App.Game.GameStateMgr.ActiveState as BattleState;
        if (curStateInGame != null)
            curStateInGame.PauseGame(false);

        priceList.gameObject.SetActive(false);
        topBarGroup.gameObject.SetActive(true);
        queueContainer.gameObject.SetActive(true);
    }

    //渐变过来并执行回调函数
    void FadeIn()
    {
        iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "UpdateFadeIn", "easetype", "easeInExpo", "time", 1, "oncomplete", "OnFadeInComplete"));
    }

    void UpdateFadeIn(float value)
    {
        base.gameObject.GetComponent<UIPanel>().alpha = value;
    }

    //渐变完毕回调
    void OnFadeInComplete()
    {
        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("battle_start"));
    }
    

    /// <summary>
    /// A count of 0 hides the queue container and leaves the queues list as it was. Counts 1 to 3
    /// activate the matching layout, deactivate the other two, and rebuild queues from that
    /// layout's children. Any other positive count changes neither layouts nor queues.
    /// </summary>
    void OnQueueCountChange(int queueCount)
    {
        if (queueCount == 0)
        {
            queueContainer.gameObject.SetActive(false);
            
            return;
        }
            

        if (addQueueHintGO.activeSelf)
        {
            addQueueHintGO.SetActive(false);
        }

        // While paused, the menus keep the queue hidden, so the container is shown only when the
        // game is running; otherwise it would appear over an open menu.
        if(!(App.Game.GameStateMgr.ActiveState as BattleState).IsPause())
            queueContainer.gameObject.SetActive(true);

        if (queueCount == 1)
        {
            oneQueueTrans.gameObject.SetActive(true);
            twoQueueTrans.gameObject.SetActive(false);
            threeQueueTrans.gameObject.SetActive(false);

            queues.Clear();

            for (int i = 0; i < oneQueueTrans.childCount; ++i)
            {
                CustomerInQueueItem queueItem = oneQueueTrans.GetChild(i).gameObject.GetComponent<CustomerInQueueItem>();

                queues.Add(queueItem);
            }

        }
        else if (queueCount == 2)
        {
            oneQueueTrans.gameObject.SetActive(false);
            twoQueueTrans.gameObject.SetActive(true);
            threeQueueTrans.gameObject.SetActive(false);

            queues.Clear();

            for (int i = 0; i < twoQueueTrans.childCount; ++i)
            {
                CustomerInQueueItem queueItem = twoQueueTrans.GetChild(i).gameObject.GetComponent<CustomerInQueueItem>();

                queues.Add(queueItem);
            }

        }
        else if (queueCount == 3)
        {
            oneQueueTrans.gameObject.SetActive(false);
            twoQueueTrans.gameObject.SetActive(false);
            threeQueueTrans.gameObject.SetActive(true);

            queues.Clear();

            for (int i = 0; i < threeQueueTrans.childCount; ++i)
            {
                CustomerInQueueItem queueItem = threeQueueTrans.GetChild(i).gameObject.GetComponent<CustomerInQueueItem>();

                queues.Add(queueItem);
            }
        }
    }

    /// <summary>
    /// Queue ids at or beyond the current layout's queue count are ignored, e.g. id 2 after
    /// switching to two queues.
    /// </summary>
    void RefreshQueue(CustomerQueueInfo info)
    {
        if (info.queueId < queues.Count)
            queues[info.queueId].RefreshUI(info.count, info.firstCustomerID);
    }

    /// <summary>
    /// Shows one goal star by index; the index must lie within goalStar.
    /// </summary>
    public void ShowGoalStar(int index)
    {
        this.goalStar[index].enabled = true;
    }

    /// <summary>
    /// Alpha is reset to 1 because a previous fade-out leaves the group transparent. All three
    /// entrance tweens then restart from their beginning.
    /// </summary>
    void ShowWaiMaiCompleteGroup()
    {
        waimaiCompleteGroup.gameObject.SetActive(true);
        waimaiCompleteGroup.alpha = 1;
        waimaiBgTS.ResetToBeginning();
        waimaiMotorTP.ResetToBeginning();
        waimaiHintTS.ResetToBeginning();

        waimaiBgTS.PlayForward();
        waimaiMotorTP.PlayForward();
        waimaiHintTS.PlayForward();
    }

    /// <summary>
    /// Enables the fade tween, rewinds it and plays it forward; HideWaiMaiCompleteGroup is the
    /// separate step that deactivates the group.
    /// </summary>
    public void WaiMaiCompleteGroupFadeOut()
    {
        waimaiFadeOutTA.enabled = true;
        waimaiFadeOutTA.ResetToBeginning();
        waimaiFadeOutTA.PlayForward();
    }

    public void HideWaiMaiCompleteGroup()
    {
        waimaiCompleteGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the message with a fresh scale pop and schedules HideSpeicalMsg 1.5 seconds later,
    /// which deactivates the message and clears its text.
    /// </summary>
    public void ShowSpeicalMsg(string msg)
    {
        speicalMsgGo.gameObject.SetActive(true);
        speicalMsgLabel.text = msg;

        TweenScale tweenScale = speicalMsgGo.GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();

        Invoke("HideSpeicalMsg", 1.5f);
    }

    void HideSpeicalMsg()
    {
        speicalMsgGo.gameObject.SetActive(false);
        speicalMsgLabel.text = "";
    }

    /// <summary>
    /// Moves the takeout hint toward a world point. The point is converted to screen pixels with
    /// the main camera, rescaled into UIRoot units (manualHeight high, width scaled by aspect),
    /// then shifted to a center origin. On a 1080x1920 screen with a manual height of 1280, screenW
    /// is 720, and screen point (540, 960) maps to (360, 640) and then to local (0, 0).
    /// </summary>
    void ShowTakeoutHint()
    {

        takeOutHintGo.SetActive(true);
        tp_TakeOutHint.ResetToBeginning();
        ts_TakeOutHint.ResetToBeginning();
        ts_TakeOutHint1.ResetToBeginning();

        Vector3 manhattan = Camera.main.WorldToScreenPoint(BattleUIFrame.Instance.takeOutBarPos);
        float screenH = GameObject.Find("UI Root").GetComponent<UIRoot>().manualHeight;
        float screenW = screenH * Screen.width / Screen.height;
        manhattan.y = manhattan.y / Screen.height * screenH;
        manhattan.x = manhattan.x / Screen.width * screenW;

        Vector2 toPos = new Vector2(manhattan.x - screenW / 2, manhattan.y - screenH / 2);

        tp_TakeOutHint.to = new Vector3(toPos.x, toPos.y, 0);
        tp_TakeOutHint.from = takeOutHintGo.transform.localPosition;

        tp_TakeOutHint.PlayForward();
        ts_TakeOutHint.PlayForward();
        ts_TakeOutHint1.PlayForward();
    }

    /// <summary>
    /// Shows the combo count, restarts the pop tween and resets the timer slider to 0. The combo
    /// sound plays only for counts of 1 or more.
    /// </summary>
    public void ShowCombo(int count)
    {
        comboGroup.gameObject.SetActive(true);
        comboCountLabel.text = App.StringResCtrl.GetMutiText("battle_combo") + "X" + count;
        comboTS.enabled = true;
        comboTS.ResetToBeginning();
        comboTS.PlayForward();
        comboTimeSlider.value = 0;

        if (count >= 1)
            App.SndMgr.Play("snd_combo");
    }

    public void HideCombo()
    {
    }

    /// <summary>
    /// The value goes straight to the slider, whose range is 0 to 1.
    /// </summary>
    public void UpdateComboTimer(float v)
    {
        comboTimeSlider.value = v;
    }

    /// <summary>
    /// The beat button is red while beat-customer mode is on, and a fixed RGB color otherwise.
    /// </summary>
    void RefreshBeatBtn()
    {
        if ( BattleMgr.Instance.bBeatCustomerMode)
        {
            beatBtnSprite.color = Color.red;
        }
        else
        {
            beatBtnSprite.color = new Color(0.8962264f, 0.4341726f, 0.2494f);
        }
    }

    /// <summary>
    /// Runs every frame but does nothing unless the guide system is enabled, no guide is running, a
    /// shop exists at level 3 or below of the one shop type checked here, and at least one customer
    /// is present. It then guides only for the first customer, and only while that customer waits
    /// for the first wanted dish. No new target is set while a hint is visible, because each
    /// SetGuideTarget call is gated by IsGuideHintVisible.
    /// </summary>
    public void Check2ShowGuideHint()
    {
        if (!App.Game.NewbieGuideMgr.bEnable)
            return;

        if (App.Game.NewbieGuideMgr.IsDoingGuide)
            return;

        if (BattleMgr.Instance.CurrentShop == null)
            return;

        //仅做小三角兼容
        if (BattleMgr.Instance.CurrentShop.level > 3)
            return;

        if (BattleMgr.Instance.CurrentShop.type != 40003)
            return;

        if (BattleMgr.Instance.Customers == null || BattleMgr.Instance.Customers.Count == 0)
            return;

        Customer cur = BattleMgr.Instance.Customers[0];

        //期望对话模式下，当前顾客等待上菜，未上菜之前引导提示
        if (cur.IsWaiting)
        {
            DishConfig dish = cur.dishesWanted[0];

            //查找菜品是否已经在界面上了
            Dish itemOfDish = BattleMgr.Instance.CurLevelInfo.FindDish(dish.id);
            // Search priority: the finished dish on screen first, then the equipment holding the
            // finished dish. Both get a drag hint toward the customer.
            if (itemOfDish != null && !IsGuideHintVisible())
            {
                SetGuideTarget(itemOfDish.Comp.transform, true);
                return;
            }

            //查找菜品最后做成的工具
            Equipment itemOfTool = BattleMgr.Instance.CurLevelInfo.FindProductionOfDish(dish);
            if (itemOfTool != null && !IsGuideHintVisible())
            {
                SetGuideTarget(itemOfTool.Comp.transform, true);
                return;
            }

            // Otherwise the equipment most likely to be making the dish is found, and its later
            // steps are scanned from the one after the current step up to step 9. The first
            // missing input found on screen is highlighted.
            itemOfTool = BattleMgr.Instance.CurLevelInfo.FindEquipOfMostPossibleOfDish(dish);
            if (itemOfTool != null)
            {
                for(int stepIdx = itemOfTool.CurProduction.curStepIdx + 1; stepIdx < 10; ++stepIdx )
                {
                    int ingredientId = dish.GetStepIngredient(stepIdx);
                    if (ingredientId > 0)
                    {
                        int semiIngredient = dish.GetStepSemiIngredient(stepIdx);
                        //判断当前步骤需要的食材是否为半成品
                        if (semiIngredient > 0)
                        {
                            //若为半成品，优先观察半成品是否已经在界面上了
                            DishConfig semiDishConfig = App.Game.GDHolder.GetSemiDishConfig(semiIngredient);
                            // If some equipment is already making the semi-finished dish, the scan
                            // stops here, and attention stays on that process.
                            if (semiDishConfig != null && BattleMgr.Instance.CurLevelInfo.FindEquipOfMostPossibleOfDish(semiDishConfig) != null)
                            {
                                //已制作突出显示半成品制作过程，不需要继续往下显示
                                return;
                            }

                            //查找半成品是否已经在界面上了
                            SemiProductIngredient semiIng = BattleMgr.Instance.CurLevelInfo.FindSemiIngredient(semiIngredient);
                            if(semiIng != null && !IsGuideHintVisible())
                            {
                                SetGuideTarget(semiIng.Comp.transform);
                                return;
                            }

                            // The current step already takes this semi-finished ingredient, so it
                            // needs no hint and the next step is checked.
                            if (itemOfTool.CurProduction.CurStepStatus.stepConfg.ingredientID == semiIngredient)
                                continue;
                        }

                        //食材是否是原材料
                        if (itemOfTool.CurProduction.CurStepStatus.stepConfg.ingredientID == ingredientId)
                            continue;

                        Ingredient ing = BattleMgr.Instance.CurLevelInfo.FindIngredient(ingredientId);

                        if (ing != null && !IsGuideHintVisible())
                        {
                            SetGuideTarget(ing.Comp.transform);
                            return;
                        }
                    }
                    else
                    {
                        //所需工具看是可以制作食材
                        int equipId = dish.GetStepEquipment(stepIdx);
                        // Steps without an ingredient point at a piece of equipment. Only
                        // equipment with bCollider set and bTransferProduct clear is highlighted.
                        if(equipId > 0)
                        {
                            EquipmentConfig equipConfig = App.Game.GDHolder.GetEquipConfig(equipId);
                            if(equipConfig != null && equipConfig.bCollider && !equipConfig.bTransferProduct)
                            {
                                itemOfTool = BattleMgr.Instance.CurLevelInfo.FindEquipment(equipId);
                                if (itemOfTool != null && !IsGuideHintVisible())
                                {
                                    SetGuideTarget(itemOfTool.Comp.transform);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //查找菜品最基础的食材
                List<int> ingredientIdList = dish.GetIngredients();
                if (ingredientIdList != null && ingredientIdList.Count > 0)
                {
                    
                        int firstIngredient = ingredientIdList[0];
                        Ingredient ing = BattleMgr.Instance.CurLevelInfo.FindIngredient(firstIngredient);

                        if (ing != null && !IsGuideHintVisible())
                        {
                            SetGuideTarget(ing.Comp.transform);
                            return;
                        }
                }

            }
        }
    }

    /// <summary>
    /// A hint counts as visible only when a target is set and the shared effect object is active.
    /// </summary>
    bool IsGuideHintVisible()
    {
        return targetTrans != null && shineFxGo.activeSelf;
    }

    /// <summary>
    /// Records the target and attaches the shine effect to it. With bDrag, and when the first
    /// customer has a body, a drag-hint tween runs from the target's UI position to that body's UI
    /// position.
    /// </summary>
    public void SetGuideTarget(Transform t, bool bDrag = false)
    {
        targetTrans = t;
        ShowGuideVFX();

        if(bDrag)
        {
            if(BattleMgr.Instance.Customers.Count > 0)
            {
                GameObject goal = BattleMgr.Instance.Customers[0].Comp.Body;
                if(goal != null)
                {
                    tp_dragHint.gameObject.SetActive(true);
                    tp_dragHint.from = UIUtil.GetUIPosition(t.position);
                    tp_dragHint.to = UIUtil.GetUIPosition(goal.transform.position);
                    tp_dragHint.ResetToBeginning();
                    tp_dragHint.PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// Attaches the single shine effect under the current target with zero offset and unit scale.
    /// Particle start size is set to 0.2. The layer is 25 when the target has an NGUI UIRect and 1
    /// otherwise, and it is handed to a KeepLayer component on the effect.
    /// </summary>
    void ShowGuideVFX()
    {
        // The effect is parented under its target, so destroying the target destroys the effect.
        // Unity's null check then makes this call instantiate a fresh copy from the cached prefab.
        if(shineFxGo == null)
        {
            if (shineFxPrefab == null)
            {
                shineFxPrefab = UnityEngine.Resources.Load("VFX/UI/fx_ui_shine") as GameObject;
            }

            if (shineFxPrefab != null)
            {
                shineFxGo = UnityEngine.Object.Instantiate(shineFxPrefab);
            }
        }

        shineFxGo.SetActive(true);
        shineFxGo.transform.parent = targetTrans;
        shineFxGo.transform.localPosition = Vector3.zero;
        shineFxGo.transform.localScale = new Vector3(1, 1, 1);

        int layerId = 1;

        ParticleSystem[] pss = shineFxGo.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pss)
        {
            ps.startSize = 0.2f;

            if( targetTrans.GetComponent<UIRect>() != null)
            {
                layerId = 25;
            }
        }

        KeepLayer keepLayer = shineFxGo.AddComponent<KeepLayer>();
        keepLayer.layerId = layerId;
    }

    /// <summary>
    /// Deactivates the effect without reparenting it, clears the target and hides the drag hint; a
    /// later SetGuideTarget reuses the same effect object.
    /// </summary>
    void HideGuideVFX()
    {
        if (shineFxGo != null)
            shineFxGo.SetActive(false);

        targetTrans = null;

        tp_dragHint.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the hint only when the given transform is the current target and the effect is
    /// showing. Calls for any other transform are ignored.
    /// </summary>
    public void Check2HideGuideHint(Transform t)
    {
        if (shineFxGo != null && shineFxGo.activeSelf && t == targetTrans)
        {
            HideGuideVFX();
        }
    }
}
