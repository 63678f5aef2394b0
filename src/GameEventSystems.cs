/*
 * Groups the event systems into one Feature. Entitas runs them in the order they are added here,
 * so Asset listeners are notified before CardOwner listeners in each cycle, and so on down the
 * list.
 */
using Entitas;

public sealed class GameEventSystems : Feature {
    public GameEventSystems(Contexts contexts) {
        Add(new AssetEventSystem(contexts));
        Add(new CardOwnerEventSystem(contexts));
        Add(new CloseCardDispEventSystem(contexts));
        Add(new DestroyedEventSystem(contexts));
        Add(new GameSetEventSystem(contexts));
        Add(new GearEventSystem(contexts));
        Add(new ID1EventSystem(contexts));
        Add(new NetStateEventSystem(contexts));
        Add(new OpenCardDispEventSystem(contexts));
        Add(new PositionEventSystem(contexts));
        Add(new SelEventSystem(contexts));
        Add(new StateEventSystem(contexts));
        Add(new UIDEventSystem(contexts));
    }
}
