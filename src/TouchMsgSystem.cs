/*
 * Handles the player's choice among on-screen message buttons once the game State becomes 31.
 * Execute builds a MsgFlow, which takes the first selected button entity (type 2) or, failing
 * that, a selected card (type 0), clears its selection and dispatches on its ID. EUI_GUO,
 * EUI_GANG, EUI_HU and EUI_CAI_HUA are handled directly; other IDs go to an optional ITouchMsg
 * handler, which is LiangMsg when Get_East_North returns 1. MsgFun supplies the shared cleanup
 * that destroys buttons and closes card highlights. Most actions store a follow-up value in the
 * first entity holding State1 and then move State to 23.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;
using UnityEngine.UI;

public class TouchMsgSystem : ReactiveSystem<GameEntity>
{
    readonly GameContext _context;
    readonly Contexts _contexts;

    EntityService entityService = EntityService.singleton;

    public TouchMsgSystem(Contexts contexts) : base(contexts.game)
    {
        _context = contexts.game;
        _contexts = contexts;
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        // Collects entities whenever the context-level State component is added or replaced;
        // Filter then keeps only value 31.
        return context.CreateCollector(GameMatcher.State);
    }

    protected override bool Filter(GameEntity entity)
    {
        return entity.state.value == 31;
    }

    protected override void Execute(List<GameEntity> entities)
    {
        // touch_msg stays null unless Get_East_North returns 1, and MsgFlow then ignores any
        // button besides the four it handles itself.
        ITouchMsg touch_msg = null;
        if (ParamService.Instance.Get_East_North() == 1)
        {
            touch_msg = new LiangMsg();
        }
        // The collected entities are not read; every input comes from entities in the context.
        MsgFlow msg_flow = new MsgFlow(touch_msg);
        msg_flow.accept_msg(_context);
    }

    private interface ITouchMsg
    {
        void do_touch_msg(GameContext _context, GameEntity t_entity);
    }

    private abstract class MsgFun
    {

        /// <summary>
        /// Destroys every button entity (type 2 with ID1) whose ID1 is not among the directions
        /// that Get_Hu_Dir writes into t_hu and counts in its return value. Only buttons tagged
        /// with one of those directions survive, and with an empty list every such button is
        /// destroyed.
        /// </summary>
        public void Clear_Msg(GameContext _context)
        {
           
            int[] t_hu = new int[4];
            int t_hu_cnt = ParamService.Instance.Get_Hu_Dir(t_hu);          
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

        /// <summary>
        /// For cards owned by 3 to 6 or 7 to 10, turns an open display of state 2 or 5 into a close
        /// display of the same state and resets the open display to 0. Other states, and cards
        /// without OpenCardDisp, are left as they are.
        /// </summary>
        public void close_peng_gang_rect(GameContext _context)
        {
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0 &&
                    ((e.cardOwner.value >= 3 && e.cardOwner.value <= 6) ||
                         ((e.cardOwner.value >= 7) && (e.cardOwner.value <= 10)));
               
            }))
            {   
                
                if (e.hasOpenCardDisp)
                {
                    if (e.openCardDisp.state == 2 )
                    {
                        e.ReplaceCloseCardDisp(2);
                        e.ReplaceOpenCardDisp(0);
                    }
                    else if (e.openCardDisp.state == 5)
                    {
                        e.ReplaceCloseCardDisp(5);
                        e.ReplaceOpenCardDisp(0);
                    }
                }
                
            }
        }
        /// <summary>
        /// Same pattern for cards owned by 11 to 14, closing only open display state 1.
        /// </summary>
        public void Close_ForeCast_TingHU(GameContext _context)
        {
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0
                  && e.cardOwner.value >= 11 && e.cardOwner.value <= 14;

            }))
            {
                if (e.hasOpenCardDisp)
                {
                    if (e.openCardDisp.state == 1)
                    {
                        e.ReplaceCloseCardDisp(1);
                        e.ReplaceOpenCardDisp(0);
                    }
                }
            }
        }
    }

    private class MsgFlow : MsgFun
    {
        private ITouchMsg g_touch_msg = null;
        public MsgFlow(ITouchMsg msg)
        {
            g_touch_msg = msg;
        }

        /// <summary>
        /// Only the first selected button is taken. Its isSel is cleared before dispatch so a later
        /// run does not act on it twice.
        /// </summary>
        public void accept_msg(GameContext _context)
        {
            int i;
            GameEntity sel_entity = null;
           
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.isSel && e.type.value == 2;
            }))
            {
                sel_entity = e;
                e.isSel = false;
                break;
            }
            // With no selected button, a selected card is used instead and its iD is taken as the
            // card to gang with.
            if (sel_entity == null)
            {
                int t_gang_card = -1;
                foreach (var e in _context.GetEntities().Where((e) =>
                {
                    return e.hasType && e.type.value == 0 && e.isSel;
                }))
                {
                    t_gang_card = e.iD.value;
                    e.isSel = false;
                    break;
                }
              
                // Example: a selected card with iD 5 leads to Do_Gang(_context, 5), which passes 5
                // on to Do_Touch_Gang_Sort. The cleanup order matches the single-option EUI_GANG
                // path below.
                if (t_gang_card >= 0)
                {
                    
                    close_peng_gang_rect(_context);
                    Do_Gang(_context, t_gang_card);
                    Clear_Msg(_context);
                    Close_ForeCast_TingHU(_context);
                    Show_Any_Gang(_context);
                }
                else
                {                   
                    // Nothing is selected. Writing 31 again keeps the game in this waiting state
                    // and, being a replacement, feeds the State collector again.
                    _context.ReplaceState(31);
                }
       
                
                return;
            }
                  
            // EUI_GUO moves State to 11 and clears the buttons and card highlights without
            // changing any card ownership.
            if (sel_entity.iD.value == (int)EP_UI.EUI_GUO)
            {
                _context.ReplaceState(11);
                Clear_Msg(_context);
                close_peng_gang_rect(_context);
               
            }
            else if (sel_entity.iD.value == (int)EP_UI.EUI_GANG)
            {
               
                // gang_msg_card receives up to 20 candidate card entities and msg_card_cnt[0] how
                // many of them were filled. The return value is the number of gang options.
                GameEntity[] gang_msg_card = new GameEntity[20];
                int[] msg_card_cnt = new int[2];
                int gang_msg_cnt = get_touch_gang_cnt(_context, gang_msg_card, msg_card_cnt);
                // A single option is carried out at once. With several, each candidate card gets
                // open display 5 and State becomes 62 to wait for a card choice;
                // close_peng_gang_rect later closes that display 5. With none, nothing happens
                // beyond the cleared selection.
                if (gang_msg_cnt == 1)
                {                 
                    close_peng_gang_rect(_context);
                    Do_Gang(_context);
                    Clear_Msg(_context);
                    Close_ForeCast_TingHU(_context);
                    Show_Any_Gang(_context);
                }
                else if(gang_msg_cnt > 1)
                {
                    for (i = 0; i < msg_card_cnt[0]; i++)
                    {
                        gang_msg_card[i].ReplaceOpenCardDisp(5);
                    }
                    _context.ReplaceState(62);
                }
                
            }
            else if (sel_entity.iD.value == (int)EP_UI.EUI_HU)
            {
               
                // Highlights are closed before Do_Hu moves the card and buttons are cleared after
                // it. Do_Hu itself sets State to 53.
                close_peng_gang_rect(_context);
                Do_Hu(_context, sel_entity);
                Clear_Msg(_context);
               
            }
            else if (sel_entity.iD.value == (int)EP_UI.EUI_CAI_HUA)
            {

                Do_Cai_Hua(_context);
                Clear_Msg(_context);
            }
            else
            {
                // Other buttons go to the optional handler; without one they are dropped, their
                // isSel already cleared.
                if (g_touch_msg != null)
                {
                    g_touch_msg.do_touch_msg(_context, sel_entity);
                }
            }



        }
      
        /// <summary>
        /// Only when Get_Gang_Sort returns 2, creates an interactive EUI_ANY_GANG button with asset
        /// msg for ViewSystem to instantiate. Its ID1 of 0 means the next Clear_Msg keeps it only
        /// if 0 is in the Get_Hu_Dir list.
        /// </summary>
        private void Show_Any_Gang(GameContext _context)
        {
            if (ParamService.Instance.Get_Gang_Sort() == 2)
            {
                GameEntity any_gang_entity = _context.CreateEntity();               
                any_gang_entity.AddID((int)EP_UI.EUI_ANY_GANG);
                any_gang_entity.AddID1(0);
                any_gang_entity.isInteractive = true;
                any_gang_entity.AddType(2);
                any_gang_entity.AddAsset("msg");
            }
        }

        /// <summary>
        /// Moves the first card owned by 7 + current player to owner 29 + hu_pos, where hu_pos is
        /// the button's ID1. It records that position with Add_HU and passes the turn to the player
        /// after hu_pos. Example: current player 1 and hu_pos 2 move a card from owner 8 to owner
        /// 31. If no card has that owner, nothing changes.
        /// </summary>
        private void Do_Hu(GameContext _context,GameEntity t_entity)
        {
            GameEntity cur_entity = null;
            bool find = false;
            int hu_pos = t_entity.iD1.value;
            int cur_player = _context.curPlayer.player_id;
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0 && e.cardOwner.value == 7 + cur_player;
            }))
            {
                cur_entity = e;
                find = true;
                break;
            }
            if (!find)
            {
                return;
            }
            cur_entity.ReplaceCardOwner(29 + hu_pos);
            ParamService.Instance.Add_HU(hu_pos);
            // Only when Get_Blood_Hu returns 1 is the screen direction of hu_pos also added
            // through add_que_dir.
            if (ParamService.Instance.Get_Blood_Hu() == 1)
            {
                Person23Service.Instance.add_que_dir(CardPosService.Instance.Get_Screen_Dir(hu_pos));
            }
            int next_player = EntityService.singleton.Get_Next_Player(hu_pos);
            _context.ReplaceCurPlayer(next_player);
            _context.ReplaceState(53);
           
        }

        /// <summary>
        /// Gathers the current player's hand entities (owner 3 + player), meld card IDs (owner 16 +
        /// player) and the single card at 7 + player, then lets MsgService count gang options from
        /// them. Both arrays are sized by Get_Hand_Zhang, so hand and meld counts must not exceed
        /// it.
        /// </summary>
        private int get_touch_gang_cnt(GameContext _context, GameEntity[] e_gang, int[] e_gang_cnt)
        {
            int hand_total = ParamService.Instance.Get_Hand_Zhang();
            GameEntity msg_entity = null;
            GameEntity[] hand_card = new GameEntity[hand_total];
            int hand_card_cnt = 0;
            int[] meld_card = new int[hand_total];
            int meld_card_cnt = 0;
            int t_player = _context.curPlayer.player_id;
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0
                    && e.cardOwner.value == 3 + t_player;
            }))
            {
                hand_card[hand_card_cnt++] = e;
            }
            meld_card_cnt = 0;
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0
                && e.cardOwner.value == 16 + t_player;
            }))
            {
                meld_card[meld_card_cnt++] = e.iD.value;
            }
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0
                && e.cardOwner.value == 7 + t_player;
            }))
            {
                msg_entity = e;
                break;
            }
            // Without a card at 7 + player there is nothing to gang with, so 0 options are
            // reported and the output arrays stay untouched.
            if (msg_entity == null)
            {
                return 0;
            }
            return MsgService.Instance.get_touch_gang_cnt(
                hand_card, hand_card_cnt,
                msg_entity,
                meld_card, meld_card_cnt,
                e_gang, e_gang_cnt);


        }

        /// <summary>
        /// card -1 lets Do_Touch_Gang_Sort choose the gang on its own, while a card of 0 or more
        /// goes to the overload that takes it. Forecasts are then refreshed for all players when
        /// Get_Gang_Sort is 0, otherwise only for this player.
        /// </summary>
        private void Do_Gang(GameContext _context, int card = -1)
        {
            int player = _context.curPlayer.player_id;
            if (card < 0)
            {
                PengGangService.Instance.Do_Touch_Gang_Sort(_context, player);
            }
            else
            {
                PengGangService.Instance.Do_Touch_Gang_Sort(_context, player, card);
            }

            if (ParamService.Instance.Get_Gang_Sort() == 0)
            {
                ForeCastService.Instance.Update_all_Forecast(_context, false);

            }
            else
            {
                ForeCastService.Instance.Update_Forecast(_context, player);
            }
            EntityService.singleton.Clear_Arrow();
            // Follow-up state by gang sort: 0 gives 10, 2 gives 51, any other value gives 20.
            int gang_state = 20;
            if( ParamService.Instance.Get_Gang_Sort() == 0 )
            {
                gang_state = 10;
            }
            else if (ParamService.Instance.Get_Gang_Sort() == 2)
            {
                gang_state = 51;
            }
           
            // Only the first entity holding State1 gets the value. It is assigned in place rather
            // than through a Replace call, so no component-replaced event is raised for State1.
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasState1;
            }))
            {
                e.state1.value = gang_state;
                break;
            }

            _context.ReplaceState(23);
        }

        /// <summary>
        /// Runs only when Cai_Hua_Sort moved a card; otherwise State stays unchanged. On success
        /// the follow-up value 51 goes into State1 and State becomes 23.
        /// </summary>
        private void Do_Cai_Hua(GameContext _context)
        {
            if (!Cai_Hua_Sort(_context))
            {
                return;
            }
            EntityService.singleton.Clear_Arrow();
            int run_state = 51;
          
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasState1;
            }))
            {
                e.state1.value = run_state;
                break;
            }

            _context.ReplaceState(23);
        }

        /// <summary>
        /// Looks at the card at 7 + player: if Check_Card_Cai accepts it, it goes straight to
        /// Set_Cai_Hua. Otherwise the first hand card that Check_Card_Cai accepts is moved out
        /// instead and the card at 7 + player joins the hand in its place. The hand is then
        /// re-sorted, each card's ID1 becoming its index from Get_Card_Sort. Returns false, leaving
        /// everything unchanged, when there is no card at 7 + player or no such hand card.
        /// </summary>
        private bool Cai_Hua_Sort(GameContext _context)
        {
            int hand_zhang = ParamService.Instance.Get_Hand_Zhang();
            int player = _context.curPlayer.player_id;
           
            GameEntity last_entity = null;
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0 && e.cardOwner.value == 7 + player;
            }))
            {
                last_entity = e;
                break;
            }
            if( last_entity == null )
            {
                return false;
            }
            if (ParamService.Instance.Check_Card_Cai( last_entity.iD.value ) )
            {
                Set_Cai_Hua(_context, last_entity, player);
                return true;
            }
                     
            bool exist_cai = false;
            GameEntity[] cur_entity = new GameEntity[hand_zhang];
            int cur_entity_cnt = 0;
            GameEntity change_entity = null;
            int[] eSortIndex;
          
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0 &&
                 e.cardOwner.value == 3 + player;
            }))
            {
                // After the first match every remaining card is kept without checking, so one call
                // moves at most one hand card.
                if( exist_cai )
                {
                    cur_entity[cur_entity_cnt++] = e;
                }
                else
                {
                    if( ParamService.Instance.Check_Card_Cai(e.iD.value) )
                    {
                        change_entity = e;
                        exist_cai = true;
                        
                    }
                    else
                    {
                        cur_entity[cur_entity_cnt++] = e;
                    }
                }
               
            }
            if( change_entity == null )
            {
                return false;
            }
           
            Set_Cai_Hua(_context, change_entity, player);
          
            // The hand loses one card and gains the one from 7 + player, so cur_entity, sized by
            // Get_Hand_Zhang, holds the same count as before.
            last_entity.ReplaceCardOwner(3 + player);
            cur_entity[cur_entity_cnt++] = last_entity;
            eSortIndex = EntityService.singleton.Get_Card_Sort(cur_entity, cur_entity_cnt, player);
            for (int i = 0; i < cur_entity_cnt; i++)
            {
                cur_entity[i].isCardSort = true;
                cur_entity[i].ReplaceID1(eSortIndex[i]);
            }
            return true;
        }
        /// <summary>
        /// ID1 becomes the count that Get_Player_Hua_Cnt returns, read before the owner changes to
        /// 41 + player.
        /// </summary>
        private void Set_Cai_Hua( GameContext _context, GameEntity t_entity, int player )
        {            
            int total = EntityService.singleton.Get_Player_Hua_Cnt(player);
            t_entity.ReplaceID1(total);            
            t_entity.ReplaceCardOwner(41 + player);
        }
    }


    private class LiangMsg : MsgFun, ITouchMsg
    {
        /// <summary>
        /// Only EUI_LIANG is acted on; any other ID passed here is ignored.
        /// </summary>
        public void do_touch_msg(GameContext _context, GameEntity t_entity)
        {
            if (t_entity.iD.value == (int)EP_UI.EUI_LIANG)
            {
                close_peng_gang_rect(_context);
                Do_Liang(_context);
                Clear_Msg(_context);
              
            }
        }

        /// <summary>
        /// Do_Liang_Sort may return without changing any card, yet State1 still gets 18 and State
        /// still becomes 23.
        /// </summary>
        private void Do_Liang(GameContext _context)
        {
            int player = _context.curPlayer.player_id;
            Do_Liang_Sort(_context, player);
            EntityService.singleton.Clear_Arrow();
            int run_state = 18;
           
            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasState1;
            }))
            {
                e.state1.value = run_state;
                break;
            }

            _context.ReplaceState(23);
        }



        /// <summary>
        /// Collects the distinct kinds from ECARD_ZHONG to ECARD_BAI in the hand as offsets 0 to 2
        /// in other_alone. It acts only when two or three kinds are present; other counts return
        /// with nothing moved. One card of each kind is picked, any duplicates stay in the hand,
        /// and the remaining hand is re-sorted at the end.
        /// </summary>
        private void Do_Liang_Sort(GameContext _context, int t_player_id)
        {
            int hand_zhang = ParamService.Instance.Get_Hand_Zhang();
            int liang_card_total = 5, hand_card_cnt = 0, liang_card_cnt = 0;
            GameEntity[] other_entity = new GameEntity[hand_zhang];                   
            GameEntity[] liang_entity = new GameEntity[liang_card_total];       
            int[] eSortIndex;
            int i, liang_id;

            GameEntity peng_entity = null;
            int[] sel_card = new int[20];        
            foreach (var e in _context.GetEntities().Where((e) =>
           {
               return e.hasType && e.type.value == 0 && e.cardOwner.value == 7 + t_player_id;
           }))
            {
                peng_entity = e;
                break;
            }
            if( peng_entity == null )
            {
                return;
            }
            int[] other_alone = new int[3];
            int other_alone_cnt = 0;
            for( i = 0; i < 3; i++)
            {
                // Unused slots hold -1, which never equals an offset from 0 to 2.
                other_alone[i] = -1;
            }

            foreach (var e in _context.GetEntities().Where((e) =>
            {
                return e.hasType && e.type.value == 0 && e.cardOwner.value == 3 + t_player_id;
            }))
            {
                if (e.iD.value >= (int)EP_CARD.ECARD_ZHONG && e.iD.value <= (int)EP_CARD.ECARD_BAI )
                {
                    int check_alone = e.iD.value - (int)EP_CARD.ECARD_ZHONG;
                    if( !DataOperateService.Instance.check_grp_exist(other_alone,other_alone_cnt,check_alone ))
                    {
                        other_alone[other_alone_cnt++] = check_alone;                       
                    }
                }
            }
            // With two kinds, the card at 7 + player must be the third, missing kind. Example:
            // hand offsets {0, 2} leave 1 missing, so that card must be ECARD_ZHONG + 1. It goes
            // to owner 20 + player at Get_Peng_Pos with ScreenDir 0. One hand card of each kind
            // goes to owner 16 + player with ID1 liang_id and liang_id + 1.
            if (other_alone_cnt == 2 )
            {
                int other_cp_alone = -1;
                for( i = 0; i < 3; i ++ )
                {
                    if( !DataOperateService.Instance.check_grp_exist(other_alone, other_alone_cnt, i ) )
                    {
                        other_cp_alone = i;
                        break;
                    }
                }
                if( other_cp_alone < 0 )
                {
                    return;
                }
                if (peng_entity.iD.value != (int)EP_CARD.ECARD_ZHONG + other_cp_alone)
                {
                    return;
                }
                liang_id = CardPosService.Instance.Get_Peng_Pos(t_player_id);
                peng_entity.ReplaceID1(liang_id);
                peng_entity.ReplaceScreenDir(0);
                peng_entity.ReplaceCardOwner(20 + t_player_id);
                for (i = 0; i < 2; i++)
                {
                    sel_card[i] = 0;
                }
                foreach (var e in _context.GetEntities().Where((e) =>
                {
                    return e.hasType && e.type.value == 0
                       && e.cardOwner.value == 3 + t_player_id;
                }))
                {
                 
                    if (e.iD.value >= (int)EP_CARD.ECARD_ZHONG && e.iD.value <= (int)EP_CARD.ECARD_BAI)
                    {
                        int base_alone = e.iD.value - (int)EP_CARD.ECARD_ZHONG;                        
                        int alone_pos = DataOperateService.Instance.get_grp_id(other_alone, other_alone_cnt,base_alone)  ;
                        if( alone_pos < 0 )
                        {
                            return;
                        }
                        // sel_card marks a kind already taken, indexed by that kind's place in
                        // other_alone.
                        if (sel_card[alone_pos] == 1)
                        {
                            other_entity[hand_card_cnt++] = e;
                        }
                        else
                        {
                            liang_entity[liang_card_cnt++] = e;
                            sel_card[alone_pos] = 1;
                        }

                    }
                    else
                    {
                        other_entity[hand_card_cnt++] = e;
                    }
                }
                if(liang_card_cnt < 2 )
                {
                    return;
                }
                for (i = 0; i < 2; i++)
                {
                    int peng_id = liang_id + i;
                    liang_entity[i].ReplaceID1(peng_id);
                    liang_entity[i].ReplaceCardOwner(16 + t_player_id);
                }
            }
            else if (other_alone_cnt == 3)
            {
                for (i = 0; i < 3; i++)
                {
                    sel_card[i] = 0;
                }
                foreach (var e in _context.GetEntities().Where((e) =>
                {
                    return e.hasType && e.type.value == 0
                       && e.cardOwner.value == 3 + t_player_id;
                }))
                {
                 
                    if (e.iD.value >= (int)EP_CARD.ECARD_ZHONG && e.iD.value <= (int)EP_CARD.ECARD_BAI)
                    {
                        int base_alone = e.iD.value - (int)EP_CARD.ECARD_ZHONG;                        
                        int alone_pos = DataOperateService.Instance.get_grp_id(other_alone, other_alone_cnt, base_alone);
                        if (alone_pos < 0)
                        {
                            return;
                        }
                        if (sel_card[alone_pos] == 1)
                        {
                            other_entity[hand_card_cnt++] = e;
                        }
                        else
                        {
                            liang_entity[liang_card_cnt++] = e;
                            sel_card[alone_pos] = 1;
                        }
                    }
                    else
                    {
                        other_entity[hand_card_cnt++] = e;
                    }
                }
                if (liang_card_cnt < 3)
                {
                    return;
                }
                peng_entity.ReplaceCardOwner(3 + t_player_id);
                other_entity[hand_card_cnt++] = peng_entity;
                
                liang_id = CardPosService.Instance.Get_Peng_Pos(t_player_id);
                liang_entity[0].ReplaceID1(liang_id);
                liang_entity[0].ReplaceScreenDir(0);
                liang_entity[0].ReplaceCardOwner(20 + t_player_id);
                for (i = 0; i < 2; i++)
                {
                    int peng_id = liang_id + i;
                    liang_entity[i + 1].ReplaceID1(peng_id);
                    liang_entity[i + 1].ReplaceCardOwner(16 + t_player_id);
                }
            }
            else
            {
                return;
            }         
            // The cards left in the hand are re-sorted as in Cai_Hua_Sort, each ID1 becoming its
            // index from Get_Card_Sort.
            eSortIndex = EntityService.singleton.Get_Card_Sort(other_entity, hand_card_cnt, t_player_id);
            for (i = 0; i < hand_card_cnt; i++)
            {
                other_entity[i].isCardSort = true;
                other_entity[i].ReplaceID1(eSortIndex[i]);
            }
        }
        
    }
}
