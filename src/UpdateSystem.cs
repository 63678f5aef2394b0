/*
 * UpdateSystem drives a panel loaded from asset Update. On StateUpdateCur or StateUpdateNext it
 * opens the panel and creates one type 7 entry per card, taken from desk cards with owner 1 or
 * from NetCardServer data. State 95 writes the entries back onto the desk cards and moves to 97,
 * which keeps the panel open until no desk card is selected. StateUpdateNextDone sends the entries
 * to NetCardServer instead. close_update removes the panel and entries and restores State from
 * State1. ViewSystem instantiates a prefab for each Asset set outside the canvas display states.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Entitas;
using UnityEngine;
using UnityEngine.UI;

public class UpdateSystem : ReactiveSystem<GameEntity>
{
    readonly GameContext _context;
    readonly Contexts _contexts;

    public UpdateSystem(Contexts contexts) : base(contexts.game)
    {
        _context = contexts.game;
        _contexts = contexts;
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector(GameMatcher.State);
    }

    protected override bool Filter(GameEntity entity)
    {
        if (entity.state.value == StateEnt.StateUpdateCur || entity.state.value == StateEnt.StateUpdateNext)
        {
            return true;
        }
        if (entity.state.value == 95 || entity.state.value == StateEnt.StateUpdateNextDone)
        {
            return true;
        }
        if (entity.state.value == 97)
        {
            return true;
        }
        return false;
    }

    protected override void Execute(List<GameEntity> entities)
    {
        // State 97 waits: while any desk card is still marked isSel, which update_desk sets on
        // changed cards, the panel stays open. It closes once none is.
        if (_context.state.value == 97)
        {
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0 && e.cardOwner.value == 1;
            }))
            {
                if (e.isSel)
                {
                    return;
                }
            }
            close_update();
            return;
        }
        if (_context.state.value == 95 || _context.state.value == StateEnt.StateUpdateNextDone)
        {
            if (_context.state.value == 95)
            {
                // State moves to 97 before update_desk flags the changed cards, so the 97 branch
                // can later hold the panel while those flags remain.
                _context.ReplaceState(97);
                update_desk();
                return;
            }
            update_next();
            close_update();
            return;
        }

        // The panel is created before validation, so a rejected network payload closes it again.
        _context.CreateEntity().AddAsset("Update");
        if (_context.state.value == StateEnt.StateUpdateCur)
        {
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0 && e.cardOwner.value == 1;
            }))
            {
                // Get_GUO_id1 maps a card's screen direction and ID1 to an index, and update_desk
                // uses the same mapping to read the entries back. Each entry's ID1 is therefore
                // that index.
                int card_pos = CardPosService.Instance.Get_GUO_id1(e.screenDir.value, e.iD1.value);
                GameEntity update_entity = _context.CreateEntity();
                update_entity.AddID(e.iD.value);
                update_entity.AddID1(card_pos);
                update_entity.AddType(7);
                update_entity.AddAsset("UpdateCard");
            }
        }
        else if (_context.state.value == StateEnt.StateUpdateNext)
        {
            int[] update_data = new int[200];
            // get_update_data fills the 200-slot buffer and returns how many entries it wrote.
            int update_cnt = NetCardServer.Instance.get_update_data(update_data);
            if (update_cnt <= 0)
            {
                close_update();
                return;
            }
            // The payload must hold exactly one entry per card.
            if (ParamService.Instance.Get_Card_cnt() != update_cnt)
            {
                close_update();
                return;
            }
            for (int i = 0; i < update_cnt; i++)
            {
                GameEntity update_entity = _context.CreateEntity();
                update_entity.AddID(update_data[i]);
                update_entity.AddID1(i);
                update_entity.AddType(7);
                update_entity.AddAsset("UpdateCard");
            }
        }
    }

    /// <summary>
    /// Destroys the first entity with asset Update and every type 7 entry. It then replaces State
    /// with the value held by the first State1 entity; without one, State is left as it is.
    /// </summary>
    private void close_update()
    {
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasAsset && e.asset.value == "Update";
        }))
        {
            e.isDestroyed = true;
            break;
        }
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasType && e.type.value == 7;
        }))
        {
            e.isDestroyed = true;
        }
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasState1;
        }))
        {
            _context.ReplaceState(e.state1.value);
            break;
        }
    }

    /// <summary>
    /// Lays the type 7 entries into an array by their ID1, so each ID1 must be below Get_Card_cnt;
    /// unfilled slots stay 0. Each desk card whose value differs from its slot is overwritten in
    /// place and marked isSel. Example: a desk card mapped to slot 4 holds 9 while the entry at 4
    /// holds 12, so the card becomes 12 and is selected. Only when something changed is the array
    /// handed to Backup_Card, with indices 0 to card_cnt - 1 in order.
    /// </summary>
    private void update_desk()
    {
        int card_cnt = ParamService.Instance.Get_Card_cnt();
        int[] card = new int[card_cnt];
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasType && e.type.value == 7;
        }))
        {
            card[e.iD1.value] = e.iD.value;
        }
        bool changed = false;
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasType && e.type.value == 0 && e.cardOwner.value == 1;
        }))
        {
            int card_pos = CardPosService.Instance.Get_GUO_id1(e.screenDir.value, e.iD1.value);
            if (e.iD.value != card[card_pos])
            {
                e.iD.value = card[card_pos];
                e.isSel = true;
                changed = true;
            }
        }
        if (!changed)
        {
            return;
        }
        int[] card_index = new int[card_cnt];
        for (int i = 0; i < card_cnt; i++)
        {
            card_index[i] = i;
        }
        CardPosService.Instance.Backup_Card(card, card_index, card_cnt);
    }

    /// <summary>
    /// Builds the array the same way as update_desk, but passes the result to NetCardServer instead
    /// of the desk cards.
    /// </summary>
    private void update_next()
    {
        int card_cnt = ParamService.Instance.Get_Card_cnt();
        int[] card = new int[card_cnt];
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasType && e.type.value == 7;
        }))
        {
            card[e.iD1.value] = e.iD.value;
        }
        NetCardServer.Instance.update_next_buffer(card, card_cnt);
    }
}

/// <summary>
/// Registers itself as the Asset listener on one entity created in Initialize. OnAsset then
/// receives the entity whose Asset was set, together with the asset value.
/// </summary>
public class ViewSystem : IInitializeSystem, IAssetListener
{
    readonly Contexts _contexts;
    readonly Transform _parent;

    public ViewSystem(Contexts contexts, Transform parent)
    {
        _contexts = contexts;
        _parent = parent;
    }

    public void Initialize()
    {
        _contexts.game.CreateEntity().AddAssetListener(this);
    }

    public void OnAsset(GameEntity entity, string value)
    {
        bool in_canvas_state = false;
        // While State equals any value in CANVAS_DISP_STATE, no view is created; the entity keeps
        // its Asset but gets no instance.
        for(int i = 0; i < ConstData.CANVAS_DISP_STATE.Length;  i++)
        {
            if (_contexts.game.state.value == ConstData.CANVAS_DISP_STATE[i])
            {
                in_canvas_state = true;
                break;
            }
        }
        if( in_canvas_state )
        {
            return;
        }

        
        // The asset value names a prefab under Resources/Prefabs, such as Update or UpdateCard
        // from UpdateSystem.
        var prefab = Resources.Load<GameObject>("Prefabs/" + value);       
        link(entity, prefab);
    }

    void link(GameEntity entity, GameObject prefab)
    {
        var go = Object.Instantiate(prefab, _parent);
        // The prefab's root must carry a component implementing IView, whose Link ties the new
        // instance to the entity and the game context.
        var view = go.GetComponent<IView>();
        view.Link(entity, _contexts.game);


      
    }


}
