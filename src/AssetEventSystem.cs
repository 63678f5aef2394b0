/*
 * Broadcasts Asset changes. Whenever any game entity gains an Asset component, each listener on
 * every entity in the AssetListener group is told which entity changed and what the new asset
 * value is. Listeners on one entity therefore hear about all entities, not only their own.
 */
using System.Collections.Generic;
using Entitas;

public sealed class AssetEventSystem : ReactiveSystem<GameEntity> {
    readonly IGroup<GameEntity> _listeners;
    readonly List<GameEntity> _entityBuffer;
    readonly List<IAssetListener> _listenerBuffer;

    public AssetEventSystem(Contexts contexts) : base(contexts.game) {
        _listeners = contexts.game.GetGroup(GameMatcher.AssetListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<IAssetListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.Asset.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Re-checks the component because it may have been removed between collection and this
        // Execute.
        return entity.hasAsset;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.asset;
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer)) {
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.assetListener.value);
                foreach (var listener in _listenerBuffer) {
                    listener.OnAsset(e, component.value);
                }
            }
        }
    }
}
