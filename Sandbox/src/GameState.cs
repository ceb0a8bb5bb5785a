/// <summary>
/// A state of the game (login, loading, home, city view, battle); GameStateMgr enters and exits
/// them by id.
/// </summary>
public class GameState
{
    int id;

    public GameState(int id)
    {
        this.id = id;
    }

    public int ID
    {
        get { return id; }
    }

    public virtual void Enter(GameStateParam param)
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Update()
    {
    }
}

/// <summary>
/// What a state is entered with.
/// </summary>
public class GameStateParam
{
}

/// <summary>
/// The state ids. The loading state loads a scene and then enters the state that waits for it.
/// </summary>
public static class GameStateID
{
    public const int Boot = 1;
    public const int Loading = 2;
    public const int CharSelect = 3;
    public const int Battle = 4;
    public const int Build = 5;
    public const int ViewOthers = 7;
}

public class SwitchingStateParam : GameStateParam
{
    public string TargetSceneName;
    public string PrefabPath;
    public int TargetSceneGameStateID;
    public GameStateParam TargetSceneParam;
    public bool bManualClose;
}

/// <summary>
/// Loads the scene, then enters the target state with the parameter pushed for it by
/// GameStateMgr.PushWaitingState. With bManualClose the loading screen stays until the target
/// state is ready.
/// </summary>
public class LoadingStateParam : SwitchingStateParam
{
    public LoadingStateParam(string sceneName, int targetStateId, bool bManualClose)
    {
        TargetSceneName = sceneName;
        TargetSceneGameStateID = targetStateId;
        this.bManualClose = bManualClose;
        PrefabPath = "UI/SwitchingMask";
    }
}

public class LoginStateParam : GameStateParam
{
}

public class BuildStateParam : GameStateParam
{
}

public class BattleStateParam : GameStateParam
{
}

/// <summary>
/// The state before the first switch; nothing runs in it.
/// </summary>
public class BootState : GameState
{
    public BootState(int id) : base(id)
    {
    }
}
