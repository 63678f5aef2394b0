using System.Collections.Generic;
using Entitas;

/// <summary>
/// Self event: only the listeners on the entity whose OpenCardDisp was added or replaced are called.
/// </summary>
public sealed class OpenCardDispEventSystem : ReactiveSystem<GameEntity> {
    readonly List<IOpenCardDispListener> _listenerBuffer;

    public OpenCardDispEventSystem(Contexts contexts) : base(contexts.game) {
        _listenerBuffer = new List<IOpenCardDispListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.OpenCardDisp.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasOpenCardDisp && entity.hasOpenCardDispListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.openCardDisp;
            // Copied so a listener may remove itself during the loop.
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.openCardDispListener.value);
            foreach (var listener in _listenerBuffer) {
                listener.OnOpenCardDisp(e, component.state);
            }
        }
    }
}
