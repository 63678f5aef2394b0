/*
 * Declares the game's data components as plain classes with public fields, and the fixed slot
 * numbers that tie them to entity storage. GameEntity reads and writes each component at its
 * GameComponentsLookup index, GameMatcher builds matchers from the same numbers, and GameContext
 * sizes every entity's array from TotalComponents, so all three must agree on one table.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

// The game's components (the ECS glue that Entitas would generate lives beside them).
public sealed class AssetComponent : IComponent { public string value; }
public sealed class CardOwnerComponent : IComponent { public int value; }
/// <summary>
/// Here and in OpenCardDispComponent the field is state rather than value, so readers write
/// closeCardDisp.state.
/// </summary>
public sealed class CloseCardDispComponent : IComponent { public int state; }
public sealed class OpenCardDispComponent : IComponent { public int state; }
/// <summary>
/// A component with no fields is a flag: GameEntity keeps a single shared instance of it and only
/// ever adds or removes that one.
/// </summary>
public sealed class DestroyedComponent : IComponent { }
public sealed class GameSetComponent : IComponent { public int value; }
public sealed class GearComponent : IComponent { public int value; }
public sealed class IDComponent : IComponent { public int value; }
public sealed class ID1Component : IComponent { public int value; }
public sealed class NetStateComponent : IComponent { public int value; }
public sealed class PositionComponent : IComponent { public IntVector2 value; }
public sealed class SelComponent : IComponent { }
public sealed class StateComponent : IComponent { public int value; }
public sealed class State1Component : IComponent { public int value; }
public sealed class UIDComponent : IComponent { public int value; }
public sealed class TypeComponent : IComponent { public int value; }
public sealed class InteractiveComponent : IComponent { }
public sealed class CardSortComponent : IComponent { }
public sealed class ScreenDirComponent : IComponent { public int value; }
/// <summary>
/// The number lives in player_id, not in a field called value.
/// </summary>
public sealed class CurPlayerComponent : IComponent { public int player_id; }

/// <summary>
/// Component indices; every GameEntity holds TotalComponents slots.
/// </summary>
public static class GameComponentsLookup {
    public const int Asset = 0, CardOwner = 1, CloseCardDisp = 2, OpenCardDisp = 3, Destroyed = 4, GameSet = 5, Gear = 6,
        ID = 7, ID1 = 8, NetState = 9, Position = 10, Sel = 11, State = 12, State1 = 13, UID = 14, Type = 15,
        Interactive = 16, CardSort = 17, ScreenDir = 18, CurPlayer = 19,
        AssetListener = 20, CardOwnerListener = 21, CloseCardDispListener = 22, DestroyedListener = 23,
        GameSetListener = 24, GearListener = 25, ID1Listener = 26, NetStateListener = 27, OpenCardDispListener = 28,
        PositionListener = 29, SelListener = 30, StateListener = 31, UIDListener = 32;
    /// <summary>
    /// Must stay one above the highest index so that every slot fits in each entity's array: the
    /// highest is 32, so the count is 33.
    /// </summary>
    public const int TotalComponents = 33;
}
