/*
 * Delivers CloseCardDisp changes only to listeners on the same entity. The entity must carry both
 * the component and a CloseCardDispListener, and each listener gets the entity and the component's
 * state.
 */
using System.Collections.Generic;
using Entitas;

public sealed class CloseCardDispEventSystem : ReactiveSystem<GameEntity> {
    readonly List<ICloseCardDispListener> _listenerBuffer;

    public CloseCardDispEventSystem(Contexts contexts) : base(contexts.game) {
        _listenerBuffer = new List<ICloseCardDispListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.CloseCardDisp.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Entities without a listener component are dropped here, so their change goes unreported.
        return entity.hasCloseCardDisp && entity.hasCloseCardDispListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.closeCardDisp;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.closeCardDispListener.value);
            foreach (var listener in _listenerBuffer) {
                listener.OnCloseCardDisp(e, component.state);
            }
        }
    }
}
