/*
 * Typed access to the component slots of a game entity. Each valued component has a getter that
 * casts its slot (null when empty), a has-check, and Add, Replace and Remove methods that wrap the
 * value in a fresh component object and pass it to the base Entity by its GameComponentsLookup
 * index; the base then tells the context, whose groups and collectors react. Field-less flag
 * components appear as bool properties that add or remove one shared instance. Listener components
 * hold a list that AddXListener grows and then stores again with a replace, so each registration
 * is itself a change that groups see.
 */
using System.Collections.Generic;
using Entitas;

/// <summary>
/// A game entity: for each component X, hasX, x, AddX, ReplaceX and RemoveX (flags: isX); for each
/// listener component, the list and AddXListener.
/// </summary>
public sealed class GameEntity : Entity {
    /// <summary>
    /// Returns the raw slot cast to AssetComponent, so with no Asset it yields null and a following
    /// .value throws; test hasAsset first. This class only ever stores AssetComponent at index 0,
    /// so the cast holds for what it writes.
    /// </summary>
    public AssetComponent asset { get { return (AssetComponent)GetComponent(GameComponentsLookup.Asset); } }
    /// <summary>
    /// Checks the slot, not the value: AddAsset(null) still makes this true, because the component
    /// object is there even though its string is null.
    /// </summary>
    public bool hasAsset { get { return HasComponent(GameComponentsLookup.Asset); } }
    /// <summary>
    /// Throws when an Asset is already present; use ReplaceAsset to change it.
    /// </summary>
    public void AddAsset(string newValue) { AddComponent(GameComponentsLookup.Asset, new AssetComponent { value = newValue }); }
    /// <summary>
    /// Works whether or not Asset is present, acting as an add on an empty slot. A new component is
    /// built even when the string is unchanged, so groups still see a change.
    /// </summary>
    public void ReplaceAsset(string newValue) { ReplaceComponent(GameComponentsLookup.Asset, new AssetComponent { value = newValue }); }
    /// <summary>
    /// Throws when there is no Asset to remove, so guard with hasAsset where the component may be
    /// absent.
    /// </summary>
    public void RemoveAsset() { RemoveComponent(GameComponentsLookup.Asset); }

    /// <summary>
    /// Null when there is no CardOwner; because value is an int, only hasCardOwner tells a missing
    /// owner apart from owner 0.
    /// </summary>
    public CardOwnerComponent cardOwner { get { return (CardOwnerComponent)GetComponent(GameComponentsLookup.CardOwner); } }
    public bool hasCardOwner { get { return HasComponent(GameComponentsLookup.CardOwner); } }
    public void AddCardOwner(int newValue) { AddComponent(GameComponentsLookup.CardOwner, new CardOwnerComponent { value = newValue }); }
    /// <summary>
    /// Replacing with the same owner number still stores a new object and notifies the context;
    /// compare cardOwner.value first where no event is wanted.
    /// </summary>
    public void ReplaceCardOwner(int newValue) { ReplaceComponent(GameComponentsLookup.CardOwner, new CardOwnerComponent { value = newValue }); }
    public void RemoveCardOwner() { RemoveComponent(GameComponentsLookup.CardOwner); }

    public CloseCardDispComponent closeCardDisp { get { return (CloseCardDispComponent)GetComponent(GameComponentsLookup.CloseCardDisp); } }
    public bool hasCloseCardDisp { get { return HasComponent(GameComponentsLookup.CloseCardDisp); } }
    /// <summary>
    /// The argument lands in the component's state field, so readers use closeCardDisp.state.
    /// </summary>
    public void AddCloseCardDisp(int newValue) { AddComponent(GameComponentsLookup.CloseCardDisp, new CloseCardDispComponent { state = newValue }); }
    public void ReplaceCloseCardDisp(int newValue) { ReplaceComponent(GameComponentsLookup.CloseCardDisp, new CloseCardDispComponent { state = newValue }); }
    public void RemoveCloseCardDisp() { RemoveComponent(GameComponentsLookup.CloseCardDisp); }

    public OpenCardDispComponent openCardDisp { get { return (OpenCardDispComponent)GetComponent(GameComponentsLookup.OpenCardDisp); } }
    public bool hasOpenCardDisp { get { return HasComponent(GameComponentsLookup.OpenCardDisp); } }
    /// <summary>
    /// OpenCardDisp uses slot 3 and CloseCardDisp slot 2, so one entity may hold both at once;
    /// nothing here makes them exclusive.
    /// </summary>
    public void AddOpenCardDisp(int newValue) { AddComponent(GameComponentsLookup.OpenCardDisp, new OpenCardDispComponent { state = newValue }); }
    public void ReplaceOpenCardDisp(int newValue) { ReplaceComponent(GameComponentsLookup.OpenCardDisp, new OpenCardDispComponent { state = newValue }); }
    public void RemoveOpenCardDisp() { RemoveComponent(GameComponentsLookup.OpenCardDisp); }

    public GameSetComponent gameSet { get { return (GameSetComponent)GetComponent(GameComponentsLookup.GameSet); } }
    public bool hasGameSet { get { return HasComponent(GameComponentsLookup.GameSet); } }
    /// <summary>
    /// Like every int component here, the value is stored as given, with no range check.
    /// </summary>
    public void AddGameSet(int newValue) { AddComponent(GameComponentsLookup.GameSet, new GameSetComponent { value = newValue }); }
    public void ReplaceGameSet(int newValue) { ReplaceComponent(GameComponentsLookup.GameSet, new GameSetComponent { value = newValue }); }
    public void RemoveGameSet() { RemoveComponent(GameComponentsLookup.GameSet); }

    public GearComponent gear { get { return (GearComponent)GetComponent(GameComponentsLookup.Gear); } }
    public bool hasGear { get { return HasComponent(GameComponentsLookup.Gear); } }
    public void AddGear(int newValue) { AddComponent(GameComponentsLookup.Gear, new GearComponent { value = newValue }); }
    /// <summary>
    /// Each replace builds a new GearComponent, so code holding the old component keeps the old
    /// number.
    /// </summary>
    public void ReplaceGear(int newValue) { ReplaceComponent(GameComponentsLookup.Gear, new GearComponent { value = newValue }); }
    public void RemoveGear() { RemoveComponent(GameComponentsLookup.Gear); }

    /// <summary>
    /// The getter is iD and the check hasID; ID and ID1 are separate slots, 7 and 8, with separate
    /// values.
    /// </summary>
    public IDComponent iD { get { return (IDComponent)GetComponent(GameComponentsLookup.ID); } }
    public bool hasID { get { return HasComponent(GameComponentsLookup.ID); } }
    public void AddID(int newValue) { AddComponent(GameComponentsLookup.ID, new IDComponent { value = newValue }); }
    public void ReplaceID(int newValue) { ReplaceComponent(GameComponentsLookup.ID, new IDComponent { value = newValue }); }
    public void RemoveID() { RemoveComponent(GameComponentsLookup.ID); }

    public ID1Component iD1 { get { return (ID1Component)GetComponent(GameComponentsLookup.ID1); } }
    public bool hasID1 { get { return HasComponent(GameComponentsLookup.ID1); } }
    public void AddID1(int newValue) { AddComponent(GameComponentsLookup.ID1, new ID1Component { value = newValue }); }
    public void ReplaceID1(int newValue) { ReplaceComponent(GameComponentsLookup.ID1, new ID1Component { value = newValue }); }
    public void RemoveID1() { RemoveComponent(GameComponentsLookup.ID1); }

    /// <summary>
    /// GameContext.netStateEntity finds its entity through this component, so adding NetState to a
    /// second entity leaves the context using whichever one its group returns first.
    /// </summary>
    public NetStateComponent netState { get { return (NetStateComponent)GetComponent(GameComponentsLookup.NetState); } }
    public bool hasNetState { get { return HasComponent(GameComponentsLookup.NetState); } }
    public void AddNetState(int newValue) { AddComponent(GameComponentsLookup.NetState, new NetStateComponent { value = newValue }); }
    public void ReplaceNetState(int newValue) { ReplaceComponent(GameComponentsLookup.NetState, new NetStateComponent { value = newValue }); }
    public void RemoveNetState() { RemoveComponent(GameComponentsLookup.NetState); }

    /// <summary>
    /// Assigning position.value directly changes the stored component without telling the context,
    /// so groups, collectors and entity indices keyed on it go stale; ReplacePosition is the way to
    /// move an entity visibly.
    /// </summary>
    public PositionComponent position { get { return (PositionComponent)GetComponent(GameComponentsLookup.Position); } }
    public bool hasPosition { get { return HasComponent(GameComponentsLookup.Position); } }
    public void AddPosition(IntVector2 newValue) { AddComponent(GameComponentsLookup.Position, new PositionComponent { value = newValue }); }
    public void ReplacePosition(IntVector2 newValue) { ReplaceComponent(GameComponentsLookup.Position, new PositionComponent { value = newValue }); }
    public void RemovePosition() { RemoveComponent(GameComponentsLookup.Position); }

    /// <summary>
    /// GameContext reads state through the first entity holding this component, so one holder is
    /// the rule it relies on.
    /// </summary>
    public StateComponent state { get { return (StateComponent)GetComponent(GameComponentsLookup.State); } }
    public bool hasState { get { return HasComponent(GameComponentsLookup.State); } }
    /// <summary>
    /// Throws if State is present; GameContext.ReplaceState only calls this on a brand-new entity,
    /// so it never hits that case.
    /// </summary>
    public void AddState(int newValue) { AddComponent(GameComponentsLookup.State, new StateComponent { value = newValue }); }
    public void ReplaceState(int newValue) { ReplaceComponent(GameComponentsLookup.State, new StateComponent { value = newValue }); }
    public void RemoveState() { RemoveComponent(GameComponentsLookup.State); }

    /// <summary>
    /// State1 sits at slot 13, apart from State at 12; GameContext's state members never look at
    /// it.
    /// </summary>
    public State1Component state1 { get { return (State1Component)GetComponent(GameComponentsLookup.State1); } }
    public bool hasState1 { get { return HasComponent(GameComponentsLookup.State1); } }
    public void AddState1(int newValue) { AddComponent(GameComponentsLookup.State1, new State1Component { value = newValue }); }
    public void ReplaceState1(int newValue) { ReplaceComponent(GameComponentsLookup.State1, new State1Component { value = newValue }); }
    public void RemoveState1() { RemoveComponent(GameComponentsLookup.State1); }

    /// <summary>
    /// UID is a third identifier slot, 14, independent of ID and ID1; nothing here checks the three
    /// against each other.
    /// </summary>
    public UIDComponent uID { get { return (UIDComponent)GetComponent(GameComponentsLookup.UID); } }
    public bool hasUID { get { return HasComponent(GameComponentsLookup.UID); } }
    public void AddUID(int newValue) { AddComponent(GameComponentsLookup.UID, new UIDComponent { value = newValue }); }
    public void ReplaceUID(int newValue) { ReplaceComponent(GameComponentsLookup.UID, new UIDComponent { value = newValue }); }
    public void RemoveUID() { RemoveComponent(GameComponentsLookup.UID); }

    /// <summary>
    /// Type is a plain int at slot 15; the number's meaning is set by the callers, not by this
    /// class.
    /// </summary>
    public TypeComponent type { get { return (TypeComponent)GetComponent(GameComponentsLookup.Type); } }
    public bool hasType { get { return HasComponent(GameComponentsLookup.Type); } }
    public void AddType(int newValue) { AddComponent(GameComponentsLookup.Type, new TypeComponent { value = newValue }); }
    public void ReplaceType(int newValue) { ReplaceComponent(GameComponentsLookup.Type, new TypeComponent { value = newValue }); }
    public void RemoveType() { RemoveComponent(GameComponentsLookup.Type); }

    public ScreenDirComponent screenDir { get { return (ScreenDirComponent)GetComponent(GameComponentsLookup.ScreenDir); } }
    public bool hasScreenDir { get { return HasComponent(GameComponentsLookup.ScreenDir); } }
    public void AddScreenDir(int newValue) { AddComponent(GameComponentsLookup.ScreenDir, new ScreenDirComponent { value = newValue }); }
    public void ReplaceScreenDir(int newValue) { ReplaceComponent(GameComponentsLookup.ScreenDir, new ScreenDirComponent { value = newValue }); }
    public void RemoveScreenDir() { RemoveComponent(GameComponentsLookup.ScreenDir); }

    /// <summary>
    /// GameContext.curPlayer reads through this getter on the first entity that holds CurPlayer.
    /// </summary>
    public CurPlayerComponent curPlayer { get { return (CurPlayerComponent)GetComponent(GameComponentsLookup.CurPlayer); } }
    public bool hasCurPlayer { get { return HasComponent(GameComponentsLookup.CurPlayer); } }
    /// <summary>
    /// The value goes into player_id.
    /// </summary>
    public void AddCurPlayer(int newValue) { AddComponent(GameComponentsLookup.CurPlayer, new CurPlayerComponent { player_id = newValue }); }
    public void ReplaceCurPlayer(int newValue) { ReplaceComponent(GameComponentsLookup.CurPlayer, new CurPlayerComponent { player_id = newValue }); }
    public void RemoveCurPlayer() { RemoveComponent(GameComponentsLookup.CurPlayer); }

    /// <summary>
    /// One instance shared by every entity: a flag component carries no data, so reuse is fine, but
    /// it must never gain fields that differ per entity.
    /// </summary>
    static readonly DestroyedComponent destroyedComponent = new DestroyedComponent();
    /// <summary>
    /// The setter acts only when the wanted value differs from the current one, so setting true
    /// twice never reaches AddComponent's already-present throw, and setting false on an entity
    /// without the flag does nothing.
    /// </summary>
    public bool isDestroyed {
        get { return HasComponent(GameComponentsLookup.Destroyed); }
        // Marking an entity destroyed only adds the Destroyed flag; the entity stays in its
        // context until something calls Destroy on it.
        set { if (value != isDestroyed) { if (value) AddComponent(GameComponentsLookup.Destroyed, destroyedComponent); else RemoveComponent(GameComponentsLookup.Destroyed); } }
    }

    static readonly SelComponent selComponent = new SelComponent();
    public bool isSel {
        get { return HasComponent(GameComponentsLookup.Sel); }
        // Because the setter goes through Add and Remove, every real toggle fires group events,
        // while assigning the current value fires none.
        set { if (value != isSel) { if (value) AddComponent(GameComponentsLookup.Sel, selComponent); else RemoveComponent(GameComponentsLookup.Sel); } }
    }

    static readonly InteractiveComponent interactiveComponent = new InteractiveComponent();
    public bool isInteractive {
        get { return HasComponent(GameComponentsLookup.Interactive); }
        set { if (value != isInteractive) { if (value) AddComponent(GameComponentsLookup.Interactive, interactiveComponent); else RemoveComponent(GameComponentsLookup.Interactive); } }
    }

    static readonly CardSortComponent cardSortComponent = new CardSortComponent();
    public bool isCardSort {
        get { return HasComponent(GameComponentsLookup.CardSort); }
        // Same shared-instance toggle as the flags above, on slot 17.
        set { if (value != isCardSort) { if (value) AddComponent(GameComponentsLookup.CardSort, cardSortComponent); else RemoveComponent(GameComponentsLookup.CardSort); } }
    }

    /// <summary>
    /// Null until the first AddAssetListener; the list inside is the very object that later
    /// registrations append to.
    /// </summary>
    public AssetListenerComponent assetListener { get { return (AssetListenerComponent)GetComponent(GameComponentsLookup.AssetListener); } }
    public bool hasAssetListener { get { return HasComponent(GameComponentsLookup.AssetListener); } }
    /// <summary>
    /// Takes the existing list, or a new one, appends, and stores it in a new component through
    /// ReplaceComponent, which also works on an empty slot. Example: a first call with a makes [a]
    /// and adds the component; a second call with b turns that same List into [a, b], so the
    /// replaced component and the new one share it. Adding the same listener twice puts it in the
    /// list twice.
    /// </summary>
    public void AddAssetListener(IAssetListener value) { var list = hasAssetListener ? assetListener.value : new List<IAssetListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.AssetListener, new AssetListenerComponent { value = list }); }

    public CardOwnerListenerComponent cardOwnerListener { get { return (CardOwnerListenerComponent)GetComponent(GameComponentsLookup.CardOwnerListener); } }
    public bool hasCardOwnerListener { get { return HasComponent(GameComponentsLookup.CardOwnerListener); } }
    /// <summary>
    /// Every registration is a replace, so groups over CardOwnerListener see an added event for
    /// each one, not just the first.
    /// </summary>
    public void AddCardOwnerListener(ICardOwnerListener value) { var list = hasCardOwnerListener ? cardOwnerListener.value : new List<ICardOwnerListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.CardOwnerListener, new CardOwnerListenerComponent { value = list }); }

    public CloseCardDispListenerComponent closeCardDispListener { get { return (CloseCardDispListenerComponent)GetComponent(GameComponentsLookup.CloseCardDispListener); } }
    public bool hasCloseCardDispListener { get { return HasComponent(GameComponentsLookup.CloseCardDispListener); } }
    public void AddCloseCardDispListener(ICloseCardDispListener value) { var list = hasCloseCardDispListener ? closeCardDispListener.value : new List<ICloseCardDispListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.CloseCardDispListener, new CloseCardDispListenerComponent { value = list }); }

    public DestroyedListenerComponent destroyedListener { get { return (DestroyedListenerComponent)GetComponent(GameComponentsLookup.DestroyedListener); } }
    public bool hasDestroyedListener { get { return HasComponent(GameComponentsLookup.DestroyedListener); } }
    /// <summary>
    /// The listener list is held in a component slot like any other, so Destroy clears it together
    /// with the entity's other slots.
    /// </summary>
    public void AddDestroyedListener(IDestroyedListener value) { var list = hasDestroyedListener ? destroyedListener.value : new List<IDestroyedListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.DestroyedListener, new DestroyedListenerComponent { value = list }); }

    public GameSetListenerComponent gameSetListener { get { return (GameSetListenerComponent)GetComponent(GameComponentsLookup.GameSetListener); } }
    public bool hasGameSetListener { get { return HasComponent(GameComponentsLookup.GameSetListener); } }
    public void AddGameSetListener(IGameSetListener value) { var list = hasGameSetListener ? gameSetListener.value : new List<IGameSetListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.GameSetListener, new GameSetListenerComponent { value = list }); }

    public GearListenerComponent gearListener { get { return (GearListenerComponent)GetComponent(GameComponentsLookup.GearListener); } }
    public bool hasGearListener { get { return HasComponent(GameComponentsLookup.GearListener); } }
    public void AddGearListener(IGearListener value) { var list = hasGearListener ? gearListener.value : new List<IGearListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.GearListener, new GearListenerComponent { value = list }); }

    public ID1ListenerComponent iD1Listener { get { return (ID1ListenerComponent)GetComponent(GameComponentsLookup.ID1Listener); } }
    public bool hasID1Listener { get { return HasComponent(GameComponentsLookup.ID1Listener); } }
    public void AddID1Listener(IID1Listener value) { var list = hasID1Listener ? iD1Listener.value : new List<IID1Listener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.ID1Listener, new ID1ListenerComponent { value = list }); }

    public NetStateListenerComponent netStateListener { get { return (NetStateListenerComponent)GetComponent(GameComponentsLookup.NetStateListener); } }
    public bool hasNetStateListener { get { return HasComponent(GameComponentsLookup.NetStateListener); } }
    /// <summary>
    /// The list is never copied, so code that keeps netStateListener.value sees every later
    /// registration on this entity.
    /// </summary>
    public void AddNetStateListener(INetStateListener value) { var list = hasNetStateListener ? netStateListener.value : new List<INetStateListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.NetStateListener, new NetStateListenerComponent { value = list }); }

    public OpenCardDispListenerComponent openCardDispListener { get { return (OpenCardDispListenerComponent)GetComponent(GameComponentsLookup.OpenCardDispListener); } }
    public bool hasOpenCardDispListener { get { return HasComponent(GameComponentsLookup.OpenCardDispListener); } }
    public void AddOpenCardDispListener(IOpenCardDispListener value) { var list = hasOpenCardDispListener ? openCardDispListener.value : new List<IOpenCardDispListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.OpenCardDispListener, new OpenCardDispListenerComponent { value = list }); }

    public PositionListenerComponent positionListener { get { return (PositionListenerComponent)GetComponent(GameComponentsLookup.PositionListener); } }
    public bool hasPositionListener { get { return HasComponent(GameComponentsLookup.PositionListener); } }
    public void AddPositionListener(IPositionListener value) { var list = hasPositionListener ? positionListener.value : new List<IPositionListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.PositionListener, new PositionListenerComponent { value = list }); }

    public SelListenerComponent selListener { get { return (SelListenerComponent)GetComponent(GameComponentsLookup.SelListener); } }
    public bool hasSelListener { get { return HasComponent(GameComponentsLookup.SelListener); } }
    /// <summary>
    /// Sel listeners register here even though Sel carries no value; the list grows the same way as
    /// for valued components.
    /// </summary>
    public void AddSelListener(ISelListener value) { var list = hasSelListener ? selListener.value : new List<ISelListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.SelListener, new SelListenerComponent { value = list }); }

    public StateListenerComponent stateListener { get { return (StateListenerComponent)GetComponent(GameComponentsLookup.StateListener); } }
    public bool hasStateListener { get { return HasComponent(GameComponentsLookup.StateListener); } }
    public void AddStateListener(IStateListener value) { var list = hasStateListener ? stateListener.value : new List<IStateListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.StateListener, new StateListenerComponent { value = list }); }

    public UIDListenerComponent uIDListener { get { return (UIDListenerComponent)GetComponent(GameComponentsLookup.UIDListener); } }
    public bool hasUIDListener { get { return HasComponent(GameComponentsLookup.UIDListener); } }
    /// <summary>
    /// Same pattern, on slot 32, the last index within TotalComponents.
    /// </summary>
    public void AddUIDListener(IUIDListener value) { var list = hasUIDListener ? uIDListener.value : new List<IUIDListener>(); list.Add(value); ReplaceComponent(GameComponentsLookup.UIDListener, new UIDListenerComponent { value = list }); }
}
