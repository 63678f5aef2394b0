/*
 * In state 14, re-sorts the current player's hand (owner 3 plus player id) once any card in it has
 * ID1 set to -1, then clears the arrow hint and moves to state 23. Without such a card it replaces
 * state 14 with itself, so it runs again on the next update.
 */
using Entitas;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//出牌阶段的牌
public class OutSortSystem : ReactiveSystem<GameEntity> {

    readonly GameContext _context;
	readonly Contexts _contexts;

    private readonly EntityService entityService = EntityService.singleton;

    public OutSortSystem(Contexts contexts) : base(contexts.game) {

        _context = contexts.game;
		_contexts=contexts;

    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.State);
    }

    protected override bool Filter(GameEntity entity) {
        return entity.state.value == 14; 
    }

    protected override void Execute(List<GameEntity> entities) {

        int cnt;
        int id=0;
        int hand_zhang;
        hand_zhang = ParamService.Instance.Get_Hand_Zhang();
        int[] sort;
        // temp is sized to Get_Hand_Zhang, so the hand must not hold more cards than that.
        GameEntity[] temp = new GameEntity[hand_zhang];

		bool need_exchange=false;

		int t_id=3+_context.curPlayer.player_id;
        foreach (var c in _context.GetEntities().Where(e => (e.hasType) && (e.type.value == 0)
                                                   && (e.cardOwner.value == t_id))) {
            if (c.iD1.value == -1) {
                need_exchange = true;
            }
            temp[id++] = c;
        }
        if (need_exchange == false) {
            _context.ReplaceState(14);
            return;
        }
        sort = entityService.Get_Card_Sort(temp, id, _context.curPlayer.player_id);
        for (cnt = 0; cnt < id; cnt++) {
            temp[cnt].isCardSort = true;
            temp[cnt].ReplaceID1(sort[cnt]);
        }

        //去掉箭头提示－－出牌方已经确定，外围系统要请求该接口，如:esc状态下
        EntityService.singleton.Clear_Arrow();
        // Only the first State1 entity is changed, and it is assigned in place rather than
        // replaced, so no collector watching State1 is notified.
        foreach (var o in _context.GetEntities().Where( e => (e.hasState1))) {
            o.state1.value = 15;
                    break;
        }
        _context.ReplaceState(23);
    }
}
