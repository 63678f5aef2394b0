/*
 * Reacts when the game State becomes 60. It destroys message buttons whose ID1 is not in the
 * Get_Hu_Dir list, closes card highlights with open display 2 on owners 3 to 10, then moves State
 * to 12. The two helpers repeat the cleanup in TouchMsgSystem's MsgFun, except that here open
 * display 5 is left open.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;
using UnityEngine.UI;

public class TouchSelfMsgSystem : ReactiveSystem<GameEntity>
{
    readonly GameContext _context;
    readonly Contexts _contexts;

    EntityService entityService = EntityService.singleton;

   

    public TouchSelfMsgSystem(Contexts contexts) : base(contexts.game)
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
        return entity.state.value == 60;
    }

    protected override void Execute(List<GameEntity> entities)
    {
        // Both cleanups run before the move to state 12.
        Clear_Msg();

        close_peng_gang_rect();

        _context.ReplaceState(12);
    }

    private void Clear_Msg()
    {

        int[] t_hu = new int[4];
        int t_hu_cnt = ParamService.Instance.Get_Hu_Dir(t_hu);
        // With an empty Get_Hu_Dir list, every button entity carrying ID1 is destroyed.
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasType && e.type.value == 2 && e.hasID1;
        }))
        {
            if (!DataOperateService.Instance.check_grp_exist(t_hu, t_hu_cnt, e.iD1.value))
            {
                e.isDestroyed = true;
            }
        }
    }

    private void close_peng_gang_rect()
    {
        foreach (var e in _context.GetEntities().Where((e) =>
        {
            return e.hasType && e.type.value == 0 &&
                ((e.cardOwner.value >= 3 && e.cardOwner.value <= 6) ||
                     ((e.cardOwner.value >= 7) && (e.cardOwner.value <= 10)));

        }))
        {
            if(e.hasOpenCardDisp)
            {
                if (e.openCardDisp.state == 2 )
                {
                    e.ReplaceCloseCardDisp(2);
                    e.ReplaceOpenCardDisp(0);
                }               
            }
        }
    }    
}
