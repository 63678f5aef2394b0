/*
 * Exercises the generated entity code of the game context: a position index and the per-component
 * event systems. The helper check gives each event a fresh Contexts and GameEventSystems and hangs
 * Recorder listeners on two entities. It lets the first listener of one entity remove itself
 * through reflection while it is being called, then raises the change, runs Execute and compares
 * the recorded call strings. The assembly attribute turns off parallel runs because the test
 * classes share static state such as TestGame.game and the Instance singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EcsTests {
    [Fact]
    public void Position_index_follows_replace_and_removal() {
        // A fresh Contexts keeps entities from other tests out of the index lookups.
        var game = new Contexts().game;
        var at = new IntVector2(1, 2);
        var a = game.CreateEntity(); a.AddPosition(at);
        var b = game.CreateEntity(); b.AddPosition(at);
        // Both entities share one key, and ordering by creationIndex keeps the comparison
        // independent of the order the index returns.
        Assert.Equal(new[] { a, b }, game.GetEntitiesWithPosition(at).OrderBy(e => e.creationIndex));
        // Replacing moves a from the old key to the new one rather than adding a second entry.
        a.ReplacePosition(new IntVector2(3, 4));
        Assert.Equal(new[] { b }, game.GetEntitiesWithPosition(at));
        Assert.Equal(new[] { a }, game.GetEntitiesWithPosition(new IntVector2(3, 4)));
        // Removing the component and destroying the entity must both clear their entries, and a
        // key with no entities must still give an empty collection rather than null.
        b.RemovePosition();
        a.Destroy();
        Assert.Empty(game.GetEntitiesWithPosition(at));
        Assert.Empty(game.GetEntitiesWithPosition(new IntVector2(3, 4)));
    }

    class Recorder : IAssetListener, ICardOwnerListener, ICloseCardDispListener, IDestroyedListener, IGameSetListener,
        IGearListener, IID1Listener, INetStateListener, IOpenCardDispListener, IPositionListener, ISelListener,
        IStateListener, IUIDListener {
        public readonly List<string> calls = new List<string>();
        public Action<GameEntity> onCall = e => { };
        /// <summary>
        /// Records "name:creationIndex:value", e.g. "Gear:0:7", then runs onCall so a caller can
        /// act from inside the callback; events without a value record an empty one, as in
        /// "Sel:0:".
        /// </summary>
        void hear(string name, GameEntity e, object value) { calls.Add(name + ":" + e.creationIndex + ":" + value); onCall(e); }
        public void OnAsset(GameEntity e, string v) { hear("Asset", e, v); }
        public void OnCardOwner(GameEntity e, int v) { hear("CardOwner", e, v); }
        public void OnCloseCardDisp(GameEntity e, int v) { hear("CloseCardDisp", e, v); }
        public void OnDestroyed(GameEntity e) { hear("Destroyed", e, ""); }
        public void OnGameSet(GameEntity e, int v) { hear("GameSet", e, v); }
        public void OnGear(GameEntity e, int v) { hear("Gear", e, v); }
        public void OnID1(GameEntity e, int v) { hear("ID1", e, v); }
        public void OnNetState(GameEntity e, int v) { hear("NetState", e, v); }
        public void OnOpenCardDisp(GameEntity e, int v) { hear("OpenCardDisp", e, v); }
        public void OnPosition(GameEntity e, IntVector2 v) { hear("Position", e, v); }
        public void OnSel(GameEntity e) { hear("Sel", e, ""); }
        public void OnState(GameEntity e, int v) { hear("State", e, v); }
        public void OnUID(GameEntity e, int v) { hear("UID", e, v); }
    }

    [Fact]
    public void Each_event_system_calls_its_listeners_and_survives_a_listener_removing_itself() {
        // The flag is true where the event is a self event; flag components are raised by setting
        // them true instead of replacing a value.
        check("Asset", false, (e, r) => e.AddAssetListener(r), e => e.ReplaceAsset("7"));
        check("CardOwner", false, (e, r) => e.AddCardOwnerListener(r), e => e.ReplaceCardOwner(7));
        check("CloseCardDisp", true, (e, r) => e.AddCloseCardDispListener(r), e => e.ReplaceCloseCardDisp(7));
        check("Destroyed", true, (e, r) => e.AddDestroyedListener(r), e => e.isDestroyed = true);
        check("GameSet", false, (e, r) => e.AddGameSetListener(r), e => e.ReplaceGameSet(7));
        check("Gear", false, (e, r) => e.AddGearListener(r), e => e.ReplaceGear(7));
        check("ID1", true, (e, r) => e.AddID1Listener(r), e => e.ReplaceID1(7));
        check("NetState", false, (e, r) => e.AddNetStateListener(r), e => e.ReplaceNetState(7));
        check("OpenCardDisp", true, (e, r) => e.AddOpenCardDispListener(r), e => e.ReplaceOpenCardDisp(7));
        check("Position", true, (e, r) => e.AddPositionListener(r), e => e.ReplacePosition(new IntVector2(7, 7)));
        check("Sel", true, (e, r) => e.AddSelListener(r), e => e.isSel = true);
        check("State", false, (e, r) => e.AddStateListener(r), e => e.ReplaceState(7));
        check("UID", false, (e, r) => e.AddUIDListener(r), e => e.ReplaceUID(7));
    }

    static void check(string name, bool self, Action<GameEntity, Recorder> listen, Action<GameEntity> raise) {
        var contexts = new Contexts();
        var systems = new GameEventSystems(contexts);
        GameEntity a = contexts.game.CreateEntity(), b = contexts.game.CreateEntity();
        Recorder ra = new Recorder(), ra2 = new Recorder(), rb = new Recorder();
        listen(a, ra); listen(a, ra2); listen(b, rb);
        // The first listener of a removes itself while it is called; the second must still hear.
        var component = a.GetComponent(a.GetComponentIndices().Single());
        // The "value" field is the listener list itself, so removing from it changes the very list
        // the event system walks.
        var list = (System.Collections.IList)component.GetType().GetField("value").GetValue(component);
        ra.onCall = e => list.Remove(ra);
        raise(a);
        systems.Execute();
        // Exactly one call, for entity a; the event name is the failure message, so a failing row
        // can be told apart.
        Assert.True(ra.calls.Count == 1 && ra.calls[0].StartsWith(name + ":" + a.creationIndex + ":"), name);
        // ra2 sits after ra in the list, so this fails if ra's removal during the call makes the
        // loop skip the next listener.
        Assert.Equal(ra.calls, ra2.calls);
        // Self events reach only the entity's own listeners; Any events every listener entity.
        Assert.Equal(self ? new List<string>() : ra.calls, rb.calls);
        Assert.DoesNotContain(ra, list.Cast<object>());
    }
}
