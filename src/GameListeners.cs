// Listener interfaces of the game's events; the event systems call them.
public interface IAssetListener { void OnAsset(GameEntity entity, string value); }
public interface ICardOwnerListener { void OnCardOwner(GameEntity entity, int value); }
/// <summary>
/// The parameter is named state, after the state field of CloseCardDispComponent and
/// OpenCardDispComponent.
/// </summary>
public interface ICloseCardDispListener { void OnCloseCardDisp(GameEntity entity, int state); }
/// <summary>
/// OnDestroyed and OnSel pass only the entity, because Destroyed and Sel are flag components with
/// no value to report.
/// </summary>
public interface IDestroyedListener { void OnDestroyed(GameEntity entity); }
public interface IGameSetListener { void OnGameSet(GameEntity entity, int value); }
public interface IGearListener { void OnGear(GameEntity entity, int value); }
public interface IID1Listener { void OnID1(GameEntity entity, int value); }
public interface INetStateListener { void OnNetState(GameEntity entity, int value); }
public interface IOpenCardDispListener { void OnOpenCardDisp(GameEntity entity, int state); }
/// <summary>
/// The position arrives as the IntVector2 held in PositionComponent.value.
/// </summary>
public interface IPositionListener { void OnPosition(GameEntity entity, IntVector2 value); }
public interface ISelListener { void OnSel(GameEntity entity); }
public interface IStateListener { void OnState(GameEntity entity, int value); }
public interface IUIDListener { void OnUID(GameEntity entity, int value); }
