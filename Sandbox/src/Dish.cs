/*
 * Holds one dish's config, its readiness flags and its on-screen DishComp. FinishByProduction is
 * the main way a dish becomes ready: it records statistics, spawns the visual at a slot and adds
 * the dish to the player's desk. CompleteInNoTime spawns a ready dish at a position,
 * CompleteWithoutComp readies one with no visual, and Initialize only registers a dish as in
 * production. TryServe succeeds once bReadyForServe is set, and Serve and Discard both end in
 * Hide. The prefab is static, loaded on first need from the shop type current at that time.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dish
{
    public delegate void RunHandler(Dish d);

    /// <summary>
    /// Raised by CompleteInNoTime and FinishByProduction once the dish is ready;
    /// CompleteWithoutComp does not raise it.
    /// </summary>
    public event RunHandler OnDishCompleted;

    /// <summary>
    /// The readiness flags stay false here, so TryServe refuses the dish until another completion
    /// path runs.
    /// </summary>
    public void Initialize(DishConfig config, SceneSlot slot)
    {
        this.config = config;

        BattleMgr.Instance.LocalPlayer().AddNewDishInProduction(this);

        // 先只创建模型即可
        CreateComp(slot);
    }

    /// <summary>
    /// Marks the dish ready and counts proficiency and statistics without creating any GameObject.
    /// </summary>
    public void CompleteWithoutComp(DishConfig config)
    {
        this.config = config;
        bCooking = false;
        bReadyForServe = true;

        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).IncreaseDishProficency(config.id);

        BattleState.Instance.MyStatics.AddDishCompletedDirectly(this);
    }

    // 直接创建出一道完成的菜
    public void CompleteInNoTime(DishConfig config, Vector3 pos)
    {
        this.config = config;

        // The prefab is loaded here if no earlier CreateComp has loaded it; a null prefab
        // leaves comp null.
        LoadPrefab();

        if (dishPrefab != null)
        {
            GameObject go = (GameObject)Object.Instantiate(dishPrefab);
            comp = go.GetComponent<DishComp>();
            comp.gameObject.name = Name;
            comp.Owner = this;

            comp.InitSprite();
            comp.transform.position = pos;
            comp.MySlot = null;
        }

        bCooking = false;
        bReadyForServe = true;
        // With this flag set, Serve clears finalEquipment's product.
        bCreatedInNoTime = true;

        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).IncreaseDishProficency(config.id);

        if (OnDishCompleted != null)
        {
            OnDishCompleted(this);
        }
    }

    /// <summary>
    /// Loads once into the static field. On failure it logs and leaves the field null, so the next
    /// call tries again.
    /// </summary>
    void LoadPrefab()
    {
        if (dishPrefab == null)
        {
            dishPrefab = Resources.Load("Prefab/Dish/Dish_prefab2D_" + BattleMgr.Instance.CurrentShop.type) as GameObject;
            if (dishPrefab == null)
            {
                Logger.LogError("无法找到菜品的预制文件");
            }
        }
    }


    void CreateComp(SceneSlot slot)
    {
        LoadPrefab();

        if (dishPrefab != null)
        {
            GameObject go = (GameObject)Object.Instantiate(dishPrefab);
            comp = go.GetComponent<DishComp>();
            comp.gameObject.name = Name;
            comp.Owner = this;

            comp.InitSprite();
            comp.transform.position = slot.transform.position;
            comp.MySlot = slot;

            Logger.LogYellow(comp.name + " layer is " + comp.gameObject.layer);
        }
    }

    /// <summary>
    /// Marks the dish ready and shows a done toast with the dish name in the highlight colour.
    /// </summary>
    void StopCooking()
    {
        bCooking = false;
        bReadyForServe = true;

        UIUtil.ShowToast(GameConfig.highLightColorCode + Config.Name + "[-]" + App.StringResCtrl.GetMutiText("battle_isDone"));

        Logger.LogYellow(Name + " is ready, total time taken: " + totalTimeOfProduction);
    }

    void Fail()
    {
        bCooking = false;
        bReadyForServe = false;

        Logger.LogRed(Name + " is over-cooked!");
    }

    /// <summary>
    /// Counts the discard, hides the dish, then releases the visual's slot.
    /// </summary>
    public void Discard()
    {
        BattleState.Instance.MyStatics.OnDishDiscarded();
        Hide();
        comp.MySlot = null;
    }

    // 上菜
    public bool TryServe()
    {
        if (CanBeServed == false)
        {
            UIUtil.ShowToast(Config.Name + App.StringResCtrl.GetMutiText("battle_notReady"));
            return false;
        }

        Serve();
        return true;
    }

    void Serve()
    {
        bServed = true;

        //保险起见，还是把这里置为null吧，免得有人漏掉
        if (comp != null)
        {
            comp.MySlot = null;
        }

        // For a dish created in no time, the equipment's product is cleared once and the reference
        // dropped so it is not cleared again.
        if (bCreatedInNoTime == true)
        {
            if (finalEquipment != null)
            {
                finalEquipment.ClearProductInNoTime();
                finalEquipment = null;
            }
        }

        Hide();
    }

    /// <summary>
    /// The visual is deactivated, not destroyed, after the dish is removed from the player's desk
    /// and the level.
    /// </summary>
    public void Hide()
    {
        BattleMgr.Instance.LocalPlayer().RemoveDishOnDesk(this);
        BattleMgr.Instance.CurLevelInfo.RemoveDish(this);

        if (comp != null)
        {
            BattleUIFrame.Instance.Check2HideGuideHint(comp.transform);
        }

        if (comp != null)
        {
            comp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With auto-assign on, this offers the dish to waiting customers in list order. It stops at
    /// the first FeedWithDish that returns true, so the dish goes to at most one customer per call.
    /// </summary>
    public void Update()
    {
        if (BattleMgr.Instance.AutoAssignFood == true)
        {
            foreach (Customer customer in BattleMgr.Instance.Customers)
            {
                if (customer.IsWaiting)
                {
                    // 一次只上一个菜品 直到背包里没菜为止
                    if (customer.FeedWithDish(this) == true)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null dc only logs an error. config is set before CreateComp because the visual is named
    /// after it and its sprite path uses its id.
    /// </summary>
    public void FinishByProduction(Production p, SceneSlot slot, DishConfig dc)
    {
        config = dc;

        if (config != null)
        {
            BattleState.Instance.MyStatics.AddDishStatics(this);

            // 1. 先创造出该菜品对应的3D表现
            CreateComp(slot);

            // 2. 为玩家加上这道菜
            BattleMgr.Instance.LocalPlayer().AddDishOnDesk(this);

            bCooking = false;
            bReadyForServe = true;

            // 3. 为玩家加上熟悉度
            (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).IncreaseDishProficency(config.id);

            UIUtil.ShowToast(Config.Name + App.StringResCtrl.GetMutiText("battle_isDone"));
            App.SndMgr.Play("snd_dish_ready");

            if (OnDishCompleted != null)
            {
                OnDishCompleted(this);
            }

            // 4.新手引导的一个武功秘诀判断 
            if ((config.id == 52001 && App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52006 &&
                 App.Game.NewbieGuideMgr.ActiveIndex == 6) || App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52050)
            {
                App.Game.NewbieGuideMgr.NextStep();
            }

            // 5 教学关，教程完成弹窗
            if (BattleState.currentBattleType == BattleState.BattleType.BattleType_Train)
            {
                // In training battles, the end-of-tutorial dialog opens after 2 seconds, and
                // confirming it calls ExitTutorial.
                App.TimeClock.SetTimer(2.0f, ShowEndTutorialDialog);
            }
        }
        else
        {
            Logger.LogError("cannot create a dish by production, config is null!");
        }
    }
    
    void ShowEndTutorialDialog()
    {
        App.Game.NewbieGuideMgr.FinishWholeGuides();
        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_endTutorialDone"),ExitTutorial);
        
    }

    void ExitTutorial()
    {
        BattleMgr.Instance.FinishTutorial();
    }
    
    /// <summary>
    /// Name and Type read straight from config, so they throw if no config has been set yet.
    /// </summary>
    public string Name
    {
        get { return config.name; }
    }

    public int Type
    {
        get { return config.id; }
    }

    public DishConfig Config
    {
        get { return config; }
    }

    public DishComp Comp
    {
        get { return comp; }
    }

    public int Quality
    {
        get { return quality; }
    }

    public int Price
    {
        get { return price; }
    }

    public int Spicy
    {
        get { return spicy; }
        set { spicy = value; }
    }

    // 获得上菜按钮被按下 的时候，判断该菜是否可以上桌了
    public bool CanBeServed
    {
        get { return bReadyForServe; }
    }

    public bool IsServed
    {
        get { return bServed; }
    }

    DishConfig config;

    DishComp comp;

    bool bCooking;
    bool bReadyForServe;
    bool bServed;

    // 制作需要
    public bool bCreatedInNoTime;
    public Equipment finalEquipment;

    DishConfig.ProductionStep nextStep;

    // 当前是第几个步骤
    int curStepOrder;

    // 有几个步骤
    int maxStepOrder;


    StepStatus curStep;
    // 当前步骤持续了多久
    float timeInCurrentStep;
    float totalTimeOfProduction;
    int spicy;
    int quality;
    int price;


    List<DishConfig.ProductionStep> possibleNextSteps = new List<DishConfig.ProductionStep>();
    List<StepStatus> stepsCompleted = new List<StepStatus>();

    public class StepStatus
    {
        public int stepIdx;
        public DishConfig.ProductionStep stepConfg;

        public float timeTaken;
        public bool bReadyGoNextStep;

        public bool bUseEquipment;
        public Equipment equipmentInUse;
    }


    public static int maxSpicyLevel = 5;


    /// <summary>
    /// Shared by every Dish instance; LoadPrefab fills it once.
    /// </summary>
    static GameObject dishPrefab = null;
}
