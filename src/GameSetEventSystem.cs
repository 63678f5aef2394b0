using System.Collections.Generic;
using Entitas;

/// <summary>
/// Global event: every GameSetListener entity hears of GameSet being added or replaced on any entity.
/// </summary>
public sealed class GameSetEventSystem : ReactiveSystem<GameEntity> {
    readonly IGroup<GameEntity> _listeners;
    readonly List<GameEntity> _entityBuffer;
    readonly List<IGameSetListener> _listenerBuffer;

    public GameSetEventSystem(Contexts contexts) : base(contexts.game) {
        _listeners = contexts.game.GetGroup(GameMatcher.GameSetListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<IGameSetListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.GameSet.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasGameSet;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.gameSet;
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer)) {
                // Copied so a listener may add or remove listeners during the loop.
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.gameSetListener.value);
                foreach (var listener in _listenerBuffer) {
                    listener.OnGameSet(e, component.value);
                }
            }
        }
    }
}
