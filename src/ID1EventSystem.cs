using System.Collections.Generic;
using Entitas;

/// <summary>
/// Self event: only the listeners on the entity whose ID1 was added or replaced are called.
/// </summary>
public sealed class ID1EventSystem : ReactiveSystem<GameEntity> {
    readonly List<IID1Listener> _listenerBuffer;

    public ID1EventSystem(Contexts contexts) : base(contexts.game) {
        _listenerBuffer = new List<IID1Listener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.ID1.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasID1 && entity.hasID1Listener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.iD1;
            // Copied so a listener may remove itself during the loop.
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.iD1Listener.value);
            foreach (var listener in _listenerBuffer) {
                listener.OnID1(e, component.value);
            }
        }
    }
}
