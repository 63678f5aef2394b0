using System.Collections.Generic;
using Entitas;

/// <summary>
/// Global event: every NetStateListener entity hears of NetState being added or replaced on any entity.
/// </summary>
public sealed class NetStateEventSystem : ReactiveSystem<GameEntity> {
    readonly IGroup<GameEntity> _listeners;
    readonly List<GameEntity> _entityBuffer;
    readonly List<INetStateListener> _listenerBuffer;

    public NetStateEventSystem(Contexts contexts) : base(contexts.game) {
        _listeners = contexts.game.GetGroup(GameMatcher.NetStateListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<INetStateListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.NetState.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasNetState;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.netState;
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer)) {
                // Copied so a listener may add or remove listeners during the loop.
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.netStateListener.value);
                foreach (var listener in _listenerBuffer) {
                    listener.OnNetState(e, component.value);
                }
            }
        }
    }
}
