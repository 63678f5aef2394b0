/*
 * When an entity is flagged Destroyed, calls OnDestroyed on each listener registered on that same
 * entity. The views use this call to tear down their game objects.
 */
using System.Collections.Generic;
using Entitas;

public sealed class DestroyedEventSystem : ReactiveSystem<GameEntity> {
    readonly List<IDestroyedListener> _listenerBuffer;

    public DestroyedEventSystem(Contexts contexts) : base(contexts.game) {
        _listenerBuffer = new List<IDestroyedListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.Destroyed.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Both checks are needed: the flag may be cleared again before Execute, and an entity with
        // no registered listener has nothing to notify.
        return entity.isDestroyed && entity.hasDestroyedListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.destroyedListener.value);
            foreach (var listener in _listenerBuffer) {
                listener.OnDestroyed(e);
            }
        }
    }
}
