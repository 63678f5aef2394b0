using UnityEngine;

/// <summary>
/// The start: builds the contexts and every system, sets the start state and connects, then runs
/// the systems each frame. Quitting closes the connection.
/// </summary>
public class GameController : MonoBehaviour {
    Contexts _contexts;
    Entitas.Systems _systems;

    void Start() {
        _contexts = Contexts.sharedInstance;
        _systems = new Entitas.Feature("Systems")
            .Add(new ViewSystem(_contexts, GameObject.Find("Canvas").transform))
            .Add(new NetOpenSystem(_contexts))
            .Add(new OutSortSystem(_contexts))
            .Add(new OutMsgSystem(_contexts))
            .Add(new TouchMsgSystem(_contexts))
            .Add(new TouchSelfMsgSystem(_contexts))
            .Add(new OutMaSystem(_contexts))
            .Add(new UpdateSystem(_contexts))
            .Add(new GameEventSystems(_contexts));
        var game = _contexts.game;
        game.ReplaceState(StateEnt.StateGameIni);
        game.ReplaceNetState(2);
        game.ReplaceCurPlayer(0);
        game.CreateEntity().AddState1(StateEnt.StateGameIni);
        _systems.Initialize();
    }

    void Update() {
        _systems.Execute();
        _systems.Cleanup();
    }

    void OnApplicationQuit() {
        _contexts.game.ReplaceNetState(1);
        _systems.Execute();
    }
}
