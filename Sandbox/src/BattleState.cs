using UnityEngine;

/// <summary>
/// A business day, or another kind of battle (currentBattleType), of the shop currentShop. Enter
/// makes the battle manager and its statistics, and hands the scene's input to a
/// BattleOperationMgr; each frame moves the battle on unless it is paused. Exit clears the day's
/// objects and handlers (BattleMgr.Exit).
/// </summary>
public class BattleState : GameState
{
    public static class BattleType
    {
        public const int BattleType_Normal = 0;
        public const int BattleType_Daily = 1;
        public const int BattleType_Daily_ReEnter = 2;
        public const int BattleType_Train = 3;
        public const int BattleType_Challenge = 4;
        public const int BattleType_Arena = 5;
        public const int BattleType_Daily_BeatCustomer = 6;
    }

    public static BattleState Instance;
    public static int currentBattleType;
    public static PBViewShop currentShop;
    public static int challengeInstanceID;
    public static int trainDishID;
    public static string dailyReEnterInstance_name;
    public static bool IsPlayingPlayBack;
    public static int CurSeed;
    public static bool[] currentCardItemId = new bool[5];
    public static int[] currentCardItemTarget = new int[5];

    BattleMgr battleMgr;
    LevelStatics statics;
    bool paused;
    bool pausedByTry;

    public BattleState(int id) : base(id)
    {
    }

    public BattleMgr MyBattleMgr
    {
        get { return battleMgr; }
    }

    public LevelStatics MyStatics
    {
        get { return statics; }
    }

    public override void Enter(GameStateParam param)
    {
        Instance = this;
        paused = false;
        pausedByTry = false;
        CurSeed = Random.Range(1, int.MaxValue);
        battleMgr = new BattleMgr();
        statics = new LevelStatics(battleMgr);
        App.Game.LogicSceneMgr.Camera.CameraAI.CameraSurroundState = NormalCamAI.SurroundState.Follow;
        App.Game.LogicSceneMgr.SetOpMgr(new BattleOperationMgr());
        battleMgr.SetStatus(BattleMgr.BattleStatus.BattleStatus_Prepare);
        SwitchingState loading = App.Game.GameStateMgr.GetState(GameStateID.Loading) as SwitchingState;
        loading.ManulCloseDone();
    }

    public override void Update()
    {
        if (!paused && battleMgr != null)
        {
            battleMgr.Update(Time.deltaTime);
        }
    }

    public override void Exit()
    {
        battleMgr.Exit();
        App.Game.LogicSceneMgr.SetOpMgr(null);
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.BattleUIFrame, false);
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.BattleResultFrame, false);
    }

    public bool IsPause()
    {
        return paused;
    }

    /// <summary>
    /// Pauses or resumes the battle.
    /// </summary>
    public void PauseGame(bool bPause)
    {
        paused = bPause;
        pausedByTry = false;
    }

    /// <summary>
    /// Toggles the pause.
    /// </summary>
    public void PauseGame()
    {
        PauseGame(!paused);
    }

    /// <summary>
    /// Pauses for a dialog, unless the battle is already paused; TryResumeGame undoes only a pause
    /// made here.
    /// </summary>
    public void TryPauseGame()
    {
        if (!paused)
        {
            paused = true;
            pausedByTry = true;
        }
    }

    public void TryResumeGame()
    {
        if (pausedByTry)
        {
            paused = false;
            pausedByTry = false;
        }
    }
}
