/*
 * Uses the same fan-out pattern for CardOwner. Each entity that gains a CardOwner component is
 * reported, with its owner value, to all listeners on every entity in the CardOwnerListener group.
 */
using System.Collections.Generic;
using Entitas;

public sealed class CardOwnerEventSystem : ReactiveSystem<GameEntity> {
    readonly IGroup<GameEntity> _listeners;
    readonly List<GameEntity> _entityBuffer;
    readonly List<ICardOwnerListener> _listenerBuffer;

    public CardOwnerEventSystem(Contexts contexts) : base(contexts.game) {
        _listeners = contexts.game.GetGroup(GameMatcher.CardOwnerListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<ICardOwnerListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.CardOwner.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasCardOwner;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.cardOwner;
            // GetEntities fills the reused _entityBuffer, so no new collection is allocated for
            // each changed entity.
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer)) {
                _listenerBuffer.Clear();
                // Copying into a buffer lets a listener add or remove itself during its callback
                // without breaking this enumeration.
                _listenerBuffer.AddRange(listenerEntity.cardOwnerListener.value);
                foreach (var listener in _listenerBuffer) {
                    listener.OnCardOwner(e, component.value);
                }
            }
        }
    }
}
