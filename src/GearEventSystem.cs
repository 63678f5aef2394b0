using System.Collections.Generic;
using Entitas;

/// <summary>
/// Global event: every GearListener entity hears of Gear being added or replaced on any entity.
/// </summary>
public sealed class GearEventSystem : ReactiveSystem<GameEntity> {
    readonly IGroup<GameEntity> _listeners;
    readonly List<GameEntity> _entityBuffer;
    readonly List<IGearListener> _listenerBuffer;

    public GearEventSystem(Contexts contexts) : base(contexts.game) {
        _listeners = contexts.game.GetGroup(GameMatcher.GearListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<IGearListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.Gear.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasGear;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.gear;
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer)) {
                // Copied so a listener may add or remove listeners during the loop.
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.gearListener.value);
                foreach (var listener in _listenerBuffer) {
                    listener.OnGear(e, component.value);
                }
            }
        }
    }
}
