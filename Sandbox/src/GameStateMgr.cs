using System.Collections.Generic;

/// <summary>
/// Holds the states by id and switches between them. PushWaitingState keeps the parameter for a
/// state that is entered later, after the loading state has loaded its scene.
/// </summary>
public class GameStateMgr
{
    Dictionary<int, GameState> states = new Dictionary<int, GameState>();
    Dictionary<int, GameStateParam> waitingParams = new Dictionary<int, GameStateParam>();
    GameState activeState;

    public GameState ActiveState
    {
        get { return activeState; }
    }

    public void Start()
    {
    }

    public void Register(GameState state)
    {
        states[state.ID] = state;
    }

    public GameState GetState(int id)
    {
        GameState state;
        return states.TryGetValue(id, out state) ? state : null;
    }

    public void PushWaitingState(int id, GameStateParam param)
    {
        waitingParams[id] = param;
    }

    /// <summary>
    /// Exits the active state and enters the given one; with no parameter, the one pushed for it
    /// by PushWaitingState is used.
    /// </summary>
    public void SwitchTo(int id, GameStateParam param = null)
    {
        GameState next = GetState(id);
        if (next == null)
        {
            Logger.LogError("GameStateMgr: no state " + id);
            return;
        }
        if (param == null && waitingParams.TryGetValue(id, out param))
        {
            waitingParams.Remove(id);
        }
        if (activeState != null)
        {
            activeState.Exit();
        }
        activeState = next;
        next.Enter(param);
    }

    public bool IsBuildState()
    {
        return activeState is BuildState;
    }

    public bool IsBattleState()
    {
        return activeState is BattleState;
    }

    public void Update()
    {
        if (activeState != null)
        {
            activeState.Update();
        }
    }

    public void ShutDown()
    {
        if (activeState != null)
        {
            activeState.Exit();
        }
        activeState = null;
    }
}

/// <summary>
/// Makes the game's states and registers them with the state manager.
/// </summary>
public static class GameStateFactory
{
    public static void Build(GameStateMgr mgr)
    {
        mgr.Register(new BootState(GameStateID.Boot));
        mgr.Register(new SwitchingState(GameStateID.Loading));
        mgr.Register(new LoginState(GameStateID.CharSelect));
        mgr.Register(new BattleState(GameStateID.Battle));
        mgr.Register(new BuildState(GameStateID.Build));
        mgr.Register(new ViewOtherState(GameStateID.ViewOthers));
    }
}
