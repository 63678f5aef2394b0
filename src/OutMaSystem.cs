/*
 * Moves selected type-0 cards between owners 1 and 28 as the game state passes through 41, 42, 43,
 * 91 and 92, then sets ID1 to -1 on owners 11 to 14, refreshes the forecasts and moves to state
 * 44. Replacing State with its current value re-triggers the collector, and state 43 uses this to
 * repeat.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;

public class OutMaSystem : ReactiveSystem<GameEntity> {

    readonly GameContext _context;
	readonly Contexts _contexts;

    public OutMaSystem(Contexts contexts) : base(contexts.game) {

        _context = contexts.game;
		_contexts=contexts;

    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.State);
    }

    protected override bool Filter(GameEntity entity) {
        return ((entity.state.value == 41)||
			(entity.state.value == 42)||
			(entity.state.value == 43) ||
			(entity.state.value == 91) ||
			(entity.state.value == 92)); 
    }

    protected override void Execute(List<GameEntity> entities) {
		GameEntity t_entity=null;
		
		// State 43 loops on itself while any selected owner-1 card exists; only when none is left
		// does it reset ID1 and go to 44.
		if(_context.state.value==43){//退出排序，下一个状态

			
			foreach (var e in _context.GetEntities().Where(e => (e.hasType)&&(e.isSel)&&(e.type.value==0)&&(e.cardOwner.value==1))) {
	            _context.ReplaceState(43);//继续排序
				return;
	        }
			foreach (var e in _context.GetEntities().Where(e => (e.hasType)&&(e.type.value==0)
						&&(e.cardOwner.value>=11)&&(e.cardOwner.value<=14))) {
	            e.ReplaceID1(-1);
	        }
			
			ForeCastService.Instance.Update_all_Forecast(_context, true);
			_context.ReplaceState(44);
			
			return;
		}
		
		// State 42 moves the first selected owner-28 card to owner 1 and hands over to 43; with
		// none selected it returns and stays in 42 without re-triggering.
		if(_context.state.value==42){//排序，选择要交换的牌
			foreach (var e in _context.GetEntities().Where(e => (e.hasType)&&(e.isSel)&&(e.type.value==0)&&(e.cardOwner.value==28))) {
	            t_entity=e;
				break;
	        }
			if(t_entity==null){
	            return;
			}
			t_entity.ReplaceCardOwner(1);
			
			_context.ReplaceState(43);
			return;
			
		}
		
		// 91 and 92 move every selected owner-1 card to 28, and 41 moves only the first; if
		// nothing moved, the state is left as it is.
		if((_context.state.value==91)||(_context.state.value==92)){
			bool t_move=false;

			foreach (var e in _context.GetEntities().Where(e => (e.hasType)&&(e.isSel)&&(e.type.value==0)&&(e.cardOwner.value==1))) {
				
				e.isSel=false;
				e.ReplaceCardOwner(28);
				t_move=true;
				
	        }
			if(!t_move){
				return;
			}
		}else{
			foreach (var e in _context.GetEntities().Where(e => (e.hasType)&&(e.isSel)&&(e.type.value==0)&&(e.cardOwner.value==1))) {
				
				e.isSel=false;
	            t_entity=e;
				break;
	        }

			if(t_entity==null){
	            return;
			}
			t_entity.ReplaceCardOwner(28);

		}
		
		foreach (var e in _context.GetEntities().Where(e => (e.hasType)&&(e.type.value==0)
				&&(e.cardOwner.value>=11)&&(e.cardOwner.value<=14))) {
            e.ReplaceID1(-1);
        }

		// 92 jumps to the value of the first entity with State1, or replaces 92 with itself when
		// there is none.
		if(_context.state.value==92)//复位
		{
			int next_state;
			next_state=_context.state.value;

			foreach (var e in _context.GetEntities().Where(e => (e.hasState1))) {
	            next_state=e.state1.value;
				break;
	        }
			_context.ReplaceState(next_state);
			return;
			
		}
		ForeCastService.Instance.Update_all_Forecast(_context, true);
		_context.ReplaceState(44);
		
    }



    
}
