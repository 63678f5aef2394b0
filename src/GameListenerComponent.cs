/*
 * Declares one listener-list component per event kind, and each event system reads the matching
 * list and copies it before calling the listeners. Views register by calling the entity's
 * Add…Listener method with a single listener, as the view classes do.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[DontGenerate(false)]
public sealed class AssetListenerComponent : IComponent {
    /// <summary>
    /// Read for every entity in the AssetListener group whenever any entity gains an Asset, so
    /// listeners here hear about all entities.
    /// </summary>
    public List<IAssetListener> value;
}

[DontGenerate(false)]
public sealed class CardOwnerListenerComponent : IComponent {
    public List<ICardOwnerListener> value;
}

[DontGenerate(false)]
public sealed class CloseCardDispListenerComponent : IComponent {
    /// <summary>
    /// Consulted only on the entity whose own CloseCardDisp changes.
    /// </summary>
    public List<ICloseCardDispListener> value;
}

[DontGenerate(false)]
public sealed class DestroyedListenerComponent : IComponent {
    /// <summary>
    /// Read only for the entity that is itself flagged Destroyed.
    /// </summary>
    public List<IDestroyedListener> value;
}

[DontGenerate(false)]
public sealed class GameSetListenerComponent : IComponent {
    public List<IGameSetListener> value;
}

[DontGenerate(false)]
public sealed class GearListenerComponent : IComponent {
    public List<IGearListener> value;
}

[DontGenerate(false)]
public sealed class ID1ListenerComponent : IComponent {
    public List<IID1Listener> value;
}

[DontGenerate(false)]
public sealed class NetStateListenerComponent : IComponent {
    public List<INetStateListener> value;
}

[DontGenerate(false)]
public sealed class OpenCardDispListenerComponent : IComponent {
    public List<IOpenCardDispListener> value;
}

[DontGenerate(false)]
public sealed class PositionListenerComponent : IComponent {
    public List<IPositionListener> value;
}

[DontGenerate(false)]
public sealed class SelListenerComponent : IComponent {
    public List<ISelListener> value;
}

[DontGenerate(false)]
public sealed class StateListenerComponent : IComponent {
    public List<IStateListener> value;
}

[DontGenerate(false)]
public sealed class UIDListenerComponent : IComponent {
    public List<IUIDListener> value;
}
