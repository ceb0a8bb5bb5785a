/*
 * Owns the game's manager objects and drives them. Some are made along with the Game object and
 * the others in Start, which starts them in order and ends with InitState to enter the first
 * screen. Update ticks the managers once per frame in a fixed order, LateUpdate forwards only to
 * the logic scene manager, and ShutDown stops each one that is not null. Purchases stay off
 * because Start sets bIAPEnabled to false, so no purchase manager is made or updated.
 */
using UnityEngine;

public class Game
{
    GUIFrameMgr guiFrameMgr = new GUIFrameMgr();

    DataSysMgr dataControl = new DataSysMgr();

    GameDesignHolder gameDesignHolder = new GameDesignHolder();

    NewbieGuideMgr newbieGuildMgr = new NewbieGuideMgr();

    EventMgr eventMgr = new EventMgr();

    Sandbox.World world = new Sandbox.World();

    /// <summary>
    /// Created in Start, not here, so this, logicSceneMgr and cubePrefabMgr are null until Start
    /// runs; ShutDown checks for that.
    /// </summary>
    GameStateMgr gameStMgr;

    LogicSceneMgr logicSceneMgr;

    CubePrefabMgr cubePrefabMgr;

    IAPMgr purchaseMgr;

    bool bIAPEnabled;

    public bool bNeedCG;
    public int currentSaveSlotId;
    public int daysSinceInstalled;
    public bool bOfflineMode;

    void InitState()
    {
        // Needs gameStMgr from Start, which is why InitState is called at the end of Start.
        GameStateFactory.Build(gameStMgr);

        // The first state opened is the login, through the loading screen, as every way back to
        // the title goes.
        gameStMgr.PushWaitingState(GameStateID.CharSelect, new LoginStateParam());
        // The CharSelect state is queued before the switch, and the Loading state is given
        // CharSelect as its target.
        gameStMgr.SwitchTo(GameStateID.Loading, new LoadingStateParam("loading", GameStateID.CharSelect, true));
    }

    public void Start()
    {
        // Kept false, so the purchase manager below is never made, Update skips it and PurchaseMgr
        // returns null.
        bIAPEnabled = false;

        gameStMgr = new GameStateMgr();
        gameStMgr.Start();

        logicSceneMgr = new LogicSceneMgr();
        logicSceneMgr.Start();

        guiFrameMgr.Start();

        cubePrefabMgr = new CubePrefabMgr();

        dataControl.Start();

        gameDesignHolder.Start();

        if (bIAPEnabled)
        {
            purchaseMgr = new IAPMgr();
        }
        
        InitState();
    }

    /// <summary>
    /// 必须在所有profile系统统计完数据之后来决定GUI是否需要显示
    /// </summary>
    public void LateUpdate()
    {
        // Needs logicSceneMgr from Start; called before Start, this would hit a null reference.
        logicSceneMgr.LateUpdate();
    }

    public void Update()
    {
        guiFrameMgr.Update();

        gameStMgr.Update();

        logicSceneMgr.Update();

        dataControl.Update();

        eventMgr.Update();

        newbieGuildMgr.Update();

        // Guarded by the same flag as the creation in Start, because purchaseMgr stays null while
        // purchases are off.
        if (bIAPEnabled)
        {
            purchaseMgr.Update();
        }

    }

    public void ShutDown()
    {
        if (gameStMgr != null)
        {
            gameStMgr.ShutDown();
        }

        if (logicSceneMgr != null)
        {
            logicSceneMgr.ShutDown();
        }

        if (guiFrameMgr != null)
        {
            guiFrameMgr.Shutdown();
        }

        if (dataControl != null)
        {
            dataControl.Shutdown();
        }

        if (gameDesignHolder != null)
        {
            gameDesignHolder.Shutdown();
        }

        if (eventMgr != null)
        {
            eventMgr.Shutdown();
        }
    }

    public LogicSceneMgr LogicSceneMgr
    {
        get { return logicSceneMgr; }
    }

    public GameStateMgr GameStateMgr
    {
        get { return gameStMgr; }
    }

    public CubePrefabMgr CubePrefabMgr
    {
        get { return cubePrefabMgr; }
    }

    public GUIFrameMgr GUIFrameMgr
    {
        get { return guiFrameMgr; }
    }

    public Sandbox.World World
    {
        get { return world; }
        // Replacing the world also changes what Market returns, since Market reads it on every
        // call.
        set { world = value; }
    }

    public Market Market
    {
        get { return world.MarketPlace; }
    }

    public DataSysMgr DataMgr
    {
        get { return dataControl; }
    }

    public GameDesignHolder GDHolder
    {
        get { return gameDesignHolder; }
    }

    public NewbieGuideMgr NewbieGuideMgr
    {
        get { return newbieGuildMgr; }
    }

    public EventMgr EventMgr
    {
        get { return eventMgr; }
    }

    public bool IsIAPEnabled
    {
        get { return bIAPEnabled; }
    }

    public IAPMgr PurchaseMgr
    {
        get { return purchaseMgr; }
    }    
}
