using Entitas;

/// <summary>
/// A view made from a prefab and linked to its entity by ViewSystem.
/// </summary>
public interface IView {
    void Link(IEntity entity, IContext context);
}

/// <summary>
/// A whole-number position; equal values are the same key in the Position index.
/// </summary>
public struct IntVector2 {
    public int x;
    public int y;
    public IntVector2(int x, int y) { this.x = x; this.y = y; }
    public override string ToString() { return "(" + x + ", " + y + ")"; }
}

/// <summary>
/// Prompt ids; CHI to HU follow the digit order of MsgService.Check_Msg_Exist.
/// </summary>
public enum EP_UI { EUI_CHI, EUI_PENG, EUI_GANG, EUI_HU, EUI_GUO, EUI_CAI_HUA, EUI_ANY_GANG, EUI_LIANG }

/// <summary>
/// Card ids of the dragons, which follow the three suits (0-26) and the winds (27-30).
/// </summary>
public enum EP_CARD { ECARD_ZHONG = 31, ECARD_FA = 32, ECARD_BAI = 33 }

public static class StateEnt {
    public const int StateGameIni = 1;
    public const int StateUpdateCur = 93;
    public const int StateUpdateNext = 94;
    public const int StateUpdateNextDone = 96;
}

/// <summary>
/// Winds of the screen sides.
/// </summary>
public static class ScreenDirEnt {
    public const int ScreenEast = 0;
    public const int ScreenSouth = 1;
    public const int ScreenWest = 2;
    public const int ScreenNorth = 3;
}

public static class ConstData {
    /// <summary>Spot of each seat's pass prompt (seat 0 bottom, 1 right, 2 top, 3 left).</summary>
    public static readonly int[] MO_X = { 3, 6, -3, -6 };
    public static readonly int[] MO_Y = { -2, 2, 2, -2 };
    /// <summary>States whose screen is the canvas alone, so ViewSystem makes no views in them.</summary>
    public static readonly int[] CANVAS_DISP_STATE = { StateEnt.StateGameIni };
}
