using System.Collections.Generic;
using Entitas;

/// <summary>
/// Global event: every UIDListener entity hears of UID being added or replaced on any entity.
/// </summary>
public sealed class UIDEventSystem : ReactiveSystem<GameEntity> {
    readonly IGroup<GameEntity> _listeners;
    readonly List<GameEntity> _entityBuffer;
    readonly List<IUIDListener> _listenerBuffer;

    public UIDEventSystem(Contexts contexts) : base(contexts.game) {
        _listeners = contexts.game.GetGroup(GameMatcher.UIDListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<IUIDListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.UID.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasUID;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.uID;
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer)) {
                // Copied so a listener may add or remove listeners during the loop.
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.uIDListener.value);
                foreach (var listener in _listenerBuffer) {
                    listener.OnUID(e, component.value);
                }
            }
        }
    }
}
