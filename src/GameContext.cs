/*
 * Gives the game context direct access to three components it treats as held by one entity each:
 * state, netState and curPlayer. Each lookup asks for the group of that component's matcher and
 * takes the first entity it returns, and the getter, has-check and Replace method all go through
 * that lookup. GameMatcher turns one component index into an AllOf matcher, and InputContext is a
 * context whose entities have no slots.
 */
using System.Linq;
using Entitas;

/// <summary>
/// The game context, with its unique components state, netState and curPlayer: ReplaceX creates the
/// entity that holds one when there is none.
/// </summary>
public sealed class GameContext : Context<GameEntity> {
    /// <summary>
    /// Every entity this context creates gets TotalComponents slots, covering indices 0 to 32.
    /// </summary>
    public GameContext() : base(GameComponentsLookup.TotalComponents) { }

    /// <summary>
    /// Null when no entity holds State; if several do, only the first the group returns is used and
    /// the rest are ignored.
    /// </summary>
    public GameEntity stateEntity { get { return GetGroup(GameMatcher.State).GetEntities().FirstOrDefault(); } }
    /// <summary>
    /// Reads through stateEntity without a null check, so with no holder it throws
    /// NullReferenceException; test hasState first.
    /// </summary>
    public StateComponent state { get { return stateEntity.state; } }
    /// <summary>
    /// Only tells whether some entity holds State, not that just one does.
    /// </summary>
    public bool hasState { get { return stateEntity != null; } }
    /// <summary>
    /// With a holder, it replaces that entity's component instead of adding one, so no second State
    /// entity appears; without one, the fresh entity carries nothing but State.
    /// </summary>
    public void ReplaceState(int newValue) { var entity = stateEntity; if (entity == null) CreateEntity().AddState(newValue); else entity.ReplaceState(newValue); }

    public GameEntity netStateEntity { get { return GetGroup(GameMatcher.NetState).GetEntities().FirstOrDefault(); } }
    public NetStateComponent netState { get { return netStateEntity.netState; } }
    public bool hasNetState { get { return netStateEntity != null; } }
    /// <summary>
    /// A call made with no holder creates its own entity, so State, NetState and CurPlayer set only
    /// through these methods end up on three separate entities.
    /// </summary>
    public void ReplaceNetState(int newValue) { var entity = netStateEntity; if (entity == null) CreateEntity().AddNetState(newValue); else entity.ReplaceNetState(newValue); }

    public GameEntity curPlayerEntity { get { return GetGroup(GameMatcher.CurPlayer).GetEntities().FirstOrDefault(); } }
    public CurPlayerComponent curPlayer { get { return curPlayerEntity.curPlayer; } }
    public bool hasCurPlayer { get { return curPlayerEntity != null; } }
    public void ReplaceCurPlayer(int newValue) { var entity = curPlayerEntity; if (entity == null) CreateEntity().AddCurPlayer(newValue); else entity.ReplaceCurPlayer(newValue); }
}

/// <summary>
/// Every getter builds a new matcher; the context reuses the group it already made for the same
/// index, so repeated lookups don't add groups.
/// </summary>
public sealed class GameMatcher {
    public static IMatcher<GameEntity> CurPlayer { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.CurPlayer); } }
    public static IMatcher<GameEntity> Asset { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.Asset); } }
    public static IMatcher<GameEntity> CardOwner { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.CardOwner); } }
    public static IMatcher<GameEntity> CloseCardDisp { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.CloseCardDisp); } }
    public static IMatcher<GameEntity> Destroyed { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.Destroyed); } }
    public static IMatcher<GameEntity> GameSet { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.GameSet); } }
    public static IMatcher<GameEntity> Gear { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.Gear); } }
    public static IMatcher<GameEntity> ID1 { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.ID1); } }
    public static IMatcher<GameEntity> NetState { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.NetState); } }
    public static IMatcher<GameEntity> OpenCardDisp { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.OpenCardDisp); } }
    public static IMatcher<GameEntity> Position { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.Position); } }
    public static IMatcher<GameEntity> Sel { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.Sel); } }
    public static IMatcher<GameEntity> State { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.State); } }
    public static IMatcher<GameEntity> UID { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.UID); } }
    /// <summary>
    /// Listener matchers select entities that have at least one registered listener of that kind.
    /// </summary>
    public static IMatcher<GameEntity> AssetListener { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.AssetListener); } }
    public static IMatcher<GameEntity> CardOwnerListener { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.CardOwnerListener); } }
    public static IMatcher<GameEntity> GameSetListener { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.GameSetListener); } }
    public static IMatcher<GameEntity> GearListener { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.GearListener); } }
    public static IMatcher<GameEntity> NetStateListener { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.NetStateListener); } }
    public static IMatcher<GameEntity> StateListener { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.StateListener); } }
    public static IMatcher<GameEntity> UIDListener { get { return Matcher<GameEntity>.AllOf(GameComponentsLookup.UIDListener); } }
}

public sealed class InputEntity : Entity { }

public sealed class InputContext : Context<InputEntity> {
    /// <summary>
    /// Zero slots: entities created in this context have no component storage at all.
    /// </summary>
    public InputContext() : base(0) { }
}
