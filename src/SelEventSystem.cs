using System.Collections.Generic;
using Entitas;

/// <summary>
/// Self event: only the listeners on the entity whose Sel was set are called.
/// </summary>
public sealed class SelEventSystem : ReactiveSystem<GameEntity> {
    readonly List<ISelListener> _listenerBuffer;

    public SelEventSystem(Contexts contexts) : base(contexts.game) {
        _listenerBuffer = new List<ISelListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.Sel.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.isSel && entity.hasSelListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            // Copied so a listener may remove itself during the loop.
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.selListener.value);
            foreach (var listener in _listenerBuffer) {
                listener.OnSel(e);
            }
        }
    }
}
