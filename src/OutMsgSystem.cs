/*
 * Handles state 15 once a played card sits in owner 15. With no pending message, it moves the card
 * to owner 2 and passes the turn. Otherwise it enters state 16 and creates one msg entity per
 * message kind, plus a pass prompt for the next player. The message kinds arrive packed as decimal
 * digits from MsgService, and only the highest kind present gets isCardSort and its sound played.
 */
using Entitas;
using Entitas.Unity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OutMsgSystem : ReactiveSystem<GameEntity> {//出牌类型的牌

    readonly GameContext _context;
	readonly Contexts _contexts;

    public OutMsgSystem(Contexts contexts) : base(contexts.game) {

        _context = contexts.game;
		_contexts=contexts;

    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.State);
    }

    protected override bool Filter(GameEntity entity) {
        return entity.state.value == 15; 
    }

    protected override void Execute(List<GameEntity> entities) {
    	bool out_found=false;
		GameEntity o_entity=null;
		int hasmsg;
		int next_player;
		int t_out;

		// Without an owner-15 card, replacing state 15 with itself re-runs this system on the next
		// update until the card arrives.
		foreach (var e in _context.GetEntities().Where(e => (e.hasType)&&(e.type.value==0)
						&&(e.cardOwner.value==15))) {
            o_entity=e;
			out_found=true;
			break;
        }
		
		//继续完成牌的移动
		if(out_found==false){
            _context.ReplaceState(15);//继续移动实体
			return;
		}
		
		//获取当前消息
	    hasmsg=MsgService.Instance.Check_Msg_Exist();
		if (hasmsg == 0)//没有消息
        {
            Do_Out(o_entity);
            return;
        }
		
		_context.ReplaceState(16);//进入消息处理状态
	
		int t_id;
		int t_first;//只播放最高优先级的声音
        int t_player;//玩家id

		t_id=1;
		t_first=0;
		// Digit i of hasmsg, counting from the units digit, equal to 1 marks kind i; the loop
		// keeps the last match, so t_first is the highest, e.g. hasmsg 1010 marks kinds 1 and 3
		// and sets t_first to 3. If no digit equals 1, t_first stays 0.
		for(int i=0;i<4;i++){
			if(((hasmsg/t_id)%10)==1){
				t_first=i;
			}
			t_id *= 10;
		}
		
		t_out=EntityService.singleton.Get_Player_Out();
		t_id=1;
		

        for (int i = 0; i < 4; i++)
        {
            if (((hasmsg / t_id) % 10) ==  1 )
            {
				t_player=i;
				// A hu message gets one entity per hu player, each placed for that player, and
				// only the first of them can carry isCardSort.
				if(i==(int)EP_UI.EUI_HU)
				{
					int []t_op_player=CardPosService.Instance.Get_Hu_Player_Id();
					int op_cnt=CardPosService.Instance.Get_Hu_Player_Cnt();
					
					
					for(int j=0;j<op_cnt;j++)
					{
					o_entity = _context.CreateEntity();
					if((i==t_first)&&(j==0)){
                    	o_entity.isCardSort=true;
					}else{
						o_entity.isCardSort=false;
					}
                    o_entity.AddID(i);
					o_entity.AddID1(t_op_player[j]);
					o_entity.AddPosition(CardPosService.Instance.Get_Msg_Hu_Pos(t_op_player[j]));
                    o_entity.isInteractive = true;
                    o_entity.AddType(2);
                    o_entity.AddAsset("msg");
                 }
                }else{
                	o_entity = _context.CreateEntity();
					if(i==t_first){
						o_entity.isCardSort=true;
					}else{
						o_entity.isCardSort=false;
					}
                    o_entity.AddID(i);
                    o_entity.AddID1(CardPosService.Instance.Get_Player_Id(t_player));
                    o_entity.AddPosition(CardPosService.Instance.Get_Msg_Pos(i));
                    o_entity.isInteractive = true;
                    o_entity.AddType(2);
                    o_entity.AddAsset("msg");
					//电脑打出的牌，手上不移动其它牌，碰杠栏相应的第一张牌打开
					if((i==(int)EP_UI.EUI_PENG)||(i==(int)EP_UI.EUI_GANG))
					{
						// For peng and gang, this opens the card in the claiming player's owner
						// 3+player area whose iD matches t_out.
						disp_peng_gang_rect(CardPosService.Instance.Get_Player_Id(t_player),t_out);
					}
				}
            }
             t_id *= 10;
        }
		

        // A pass prompt (EUI_GUO) for the next player is always added after the claim messages.
        next_player = _context.curPlayer.player_id;
        next_player=EntityService.singleton.Get_Next_Player(next_player);
        o_entity = _context.CreateEntity();
        o_entity.AddID((int)EP_UI.EUI_GUO);
        o_entity.AddID1(next_player);
        o_entity.AddPosition(new IntVector2(ConstData.MO_X[next_player], ConstData.MO_Y[next_player]));
        o_entity.isInteractive = true;
        o_entity.AddType(2);
        o_entity.AddAsset("msg");
			

		play_sound(t_first);
			

					
    }

	
    /// <summary>
    /// Stores the out count in ID1, moves the card to owner 2, advances curPlayer and enters state
    /// 10.
    /// </summary>
    private void Do_Out(GameEntity t_entity)//出牌
    {
        int next_player,t_out; 
		t_entity.isCardSort=true;
		t_out=EntityService.singleton.Get_Out_Cnt();
		
		t_entity.ReplaceID1(t_out);//存储出牌次数编号，判断最后一张牌
		t_entity.ReplaceCardOwner(2);//牌标记为玩家出牌区
		
        next_player = _context.curPlayer.player_id;
        next_player=EntityService.singleton.Get_Next_Player(next_player);
        _context.ReplaceCurPlayer(next_player);
        _context.ReplaceState(10);
    }

   //状态16，显示碰杠胡的抠牌
    private void disp_peng_gang_rect(int player,int t_out)
    {
		// In either special mode, a t_out of 34 or more opens a block of four iDs instead of one:
		// 34 to 37, or 38 to 41 once t_out reaches 38, e.g. t_out 39 opens 38 to 41. Otherwise
		// only the card whose iD equals t_out is opened.
		if((ParamService.Instance.check_hua_peng()==1)||(ParamService.Instance.Get_Cai_Hua_Replace()==1)){//跳张且特殊结束模式
    	//特殊情况
		
			if(t_out>=34){
				int a_s=34;
				int a_e=37;
				
				if((t_out-34)>=4){
					a_s+=4;
					a_e+=4;
					
				}
				  foreach (var cc in _context.GetEntities().Where( e => (e.hasType) && (e.type.value == 0)
													   && (e.cardOwner.value == 3+player))) {
				      if((cc.iD.value>=a_s)&&(cc.iD.value<=a_e)){
                     	   cc.ReplaceOpenCardDisp(2);
                	  }
				  }
			
				return;
			}
		
		}
		
        foreach (var cc in _context.GetEntities().Where( e => (e.hasType) && (e.type.value == 0)
                                                   && (e.cardOwner.value == 3+player))) {
          if(cc.iD.value==t_out){
                     cc.ReplaceOpenCardDisp(2);
                  }
        }
		
        return;
    }


    /// <summary>
    /// Maps 0 to 3 onto the chi, peng, gang and hu clips, and any other id plays nothing; the Sound
    /// object is looked up by name on every call.
    /// </summary>
    void play_sound(int sound_id)
    {
        audio_ctr aud=GameObject.Find("Sound").GetComponent<audio_ctr>();

        switch(sound_id){
            case 0:
            aud.play_chi();
            break;
            case 1:
            aud.play_peng();
            break;
            case 2:
            aud.play_gang();
            break;
            case 3:
            aud.play_hu();
            break;
            default:
            return;
        }
    }
    
}
