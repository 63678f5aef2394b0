using System.Collections.Generic;
using Entitas;

/// <summary>
/// Global event: every StateListener entity hears of State being added or replaced on any entity.
/// </summary>
public sealed class StateEventSystem : ReactiveSystem<GameEntity> {
    readonly IGroup<GameEntity> _listeners;
    readonly List<GameEntity> _entityBuffer;
    readonly List<IStateListener> _listenerBuffer;

    public StateEventSystem(Contexts contexts) : base(contexts.game) {
        _listeners = contexts.game.GetGroup(GameMatcher.StateListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<IStateListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.State.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasState;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.state;
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer)) {
                // Copied so a listener may add or remove listeners during the loop.
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.stateListener.value);
                foreach (var listener in _listenerBuffer) {
                    listener.OnState(e, component.value);
                }
            }
        }
    }
}
