/*
 * Tests what the game does when a seat answers a prompt. Each test restarts through Begin and
 * places cards by owner and slot. Answer then shows a prompt, clicks its msg_ object through
 * Host.Line and runs frames in state 31. The assertions read back each owner's cards as iD:iD1
 * strings, the open/close display states, the game and State1 values, and the prompts that remain.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnswerTests {
    static GameContext game => TestGame.game;
    static GameEntity State1 => game.GetEntities().First(e => e.hasState1);
    /// <summary>
    /// Cards are listed in the order TestGame.Owned returns them, so the asserted strings check
    /// order as well as membership; an owner with no cards gives an empty string.
    /// </summary>
    static string Ids(int owner) => string.Join(" ", TestGame.Owned(owner).Select(e => e.iD.value + ":" + e.iD1.value));
    /// <summary>
    /// -1 stands for a missing component on that side: a card with only OpenCardDisp(2) reads
    /// "2/-1", and one with open 0 and close 5 reads "0/5".
    /// </summary>
    static string Disp(GameEntity e) => (e.hasOpenCardDisp ? e.openCardDisp.state : -1) + "/" + (e.hasCloseCardDisp ? e.closeCardDisp.state : -1);
    static string Prompts() => string.Join(" ", TestGame.Prompts().Select(p => p.iD.value + "_" + p.iD1.value));

    /// <summary>
    /// Tests that check several layouts call this again before each case; state 16 is set on what
    /// TestGame.Start returns.
    /// </summary>
    static void Begin(Action<ParamService> settings = null) => TestGame.Start(settings).ReplaceState(16);

    // Cards of an owner, ids given in a string, slots 0 on.
    static GameEntity[] Cards(int owner, string ids) => ids.Split(' ').Select((id, i) => TestGame.Card(int.Parse(id), owner, i)).ToArray();

    // The seat's prompt shows, a click on its view selects it, then state 31 runs.
    static void Answer(int id, int seat) {
        // The click finds msg_<id>_<seat> through GameObject.Find and only logs "no object" when
        // it is missing, so a frame runs first. Host.Line then runs one frame of its own, and the
        // last Frames runs the game in state 31.
        TestGame.Prompt(id, seat);
        TestGame.Frames();
        Host.Line("click msg_" + id + "_" + seat);
        game.ReplaceState(31);
        TestGame.Frames();
    }

    [Fact]
    public void State_31_waits_until_a_prompt_is_selected() {
        Begin();
        TestGame.Prompt(4, 1);
        // Two frames in state 31 with nothing selected leave it at 31; the single frame Host.Line
        // runs after the click is enough to reach 11.
        game.ReplaceState(31);
        TestGame.Frames(2);
        Assert.Equal(31, game.state.value);
        Host.Line("click msg_4_1");
        Assert.Equal(11, game.state.value);
    }

    [Fact]
    public void Pass_drops_the_prompts_of_seats_that_have_not_won_and_closes_highlights_2_and_5() {
        Begin(p => p.Add_HU(3));
        TestGame.Prompt(1, 2); TestGame.Prompt(3, 3);
        var cards = Cards(3, "4 6").Concat(Cards(7, "8")).ToArray();
        // After the pass each card has open 0 and its former open value as close, e.g.
        // OpenCardDisp(5) ends as "0/5".
        cards[0].AddOpenCardDisp(2); cards[1].AddOpenCardDisp(5); cards[2].AddOpenCardDisp(2);
        Answer(4, 1);
        Assert.Equal(11, game.state.value);
        Assert.Equal("3_3", Prompts());
        Assert.Equal(1, TestGame.Canvas.transform.childCount);
        Assert.Equal("msg_3_3", TestGame.Canvas.transform.GetChild(0).name);
        Assert.Equal("0/2 0/5 0/2", string.Join(" ", cards.Select(Disp)));
    }

    [Theory, InlineData(0, 10), InlineData(1, 20), InlineData(2, 51)]
    public void A_single_kong_is_laid_and_the_forecast_updated_by_GangSort(int gangSort, int state1) {
        // The layout is the same under GangSort 0, 1 and 2. Only State1 (10, 20 or 51), the other
        // card's display and whether prompt 6_0 remains differ; GangSort 2, for example, gives 51
        // and leaves "6_0".
        Begin(p => p.GangSort = gangSort);
        Cards(20, "7"); Cards(16, "7 7");
        Cards(3, "5 1 5 9 5 2 5");
        TestGame.Card(9, 7);
        var mine = TestGame.Card(3, 11);     // completes 1 2 9 9 after the kong
        TestGame.Card(2, 4);
        var other = TestGame.Card(2, 12);    // completes seat 1's lone 2
        Answer(2, 0);
        Assert.Equal("7:0 5:3", Ids(20));
        Assert.Equal("7:0 7:1 5:3 5:4 5:5", Ids(16));
        Assert.Equal("1:0 9:2 2:1 9:3", Ids(3));
        Assert.All(TestGame.Owned(3), c => Assert.True(c.isCardSort));
        Assert.Empty(TestGame.Owned(7));
        // the kong's forecast opens highlight 1, which the prompt's close then closes
        Assert.Equal("0/1 " + (gangSort == 0 ? "0/1" : "-1/-1"), Disp(mine) + " " + Disp(other));
        Assert.Equal(state1, State1.state1.value);
        Assert.Equal(23, game.state.value);
        Assert.Equal(gangSort == 2 ? "6_0" : "", Prompts());
    }

    [Fact]
    public void Several_kongs_highlight_their_cards_then_the_selected_card_makes_its_kong() {
        Begin();
        Cards(20, "9"); Cards(16, "9 9");
        var hand = Cards(3, "5 5 1 5 9 5");
        TestGame.Card(20, 7);
        Answer(2, 0);
        Assert.Equal("5/-1 5/-1 -1/-1 5/-1 5/-1 5/-1", string.Join(" ", hand.Select(Disp)));
        Assert.Equal(62, game.state.value);
        // hand[4] is the 9. Selecting it makes the 9s' kong, so owner 16 reads "9:0 9:1 9:2" and
        // the drawn 20 takes the 9's place in owner 3 with iD1 5.
        hand[4].isSel = true;
        game.ReplaceState(31);
        TestGame.Frames();
        Assert.Equal("9:0 9:1 9:2", Ids(16));
        Assert.Equal("5:1 5:2 1:0 5:3 5:4 20:5", Ids(3));
        Assert.Equal("0/5 0/5 -1/-1 0/5 0/5 0/5", string.Join(" ", hand.Select(Disp)));
        Assert.Equal(23, game.state.value);
    }

    [Fact]
    public void Win_moves_the_drawn_card_to_the_winner_records_it_and_passes_the_turn_past_it() {
        Begin(p => p.BloodHu = 1);
        var drawn = TestGame.Card(6, 7);
        TestGame.Prompt(4, 1);
        Answer(3, 2);
        // Seat 1's earlier prompt 4_1 is gone afterwards, while the answered 3_2 stays; the
        // current player becomes 3, the seat after winner 2.
        Assert.Equal(31, drawn.cardOwner.value);
        var won = new int[4];
        Assert.Equal(1, ParamService.Instance.Get_Hu_Dir(won));
        Assert.Equal(2, won[0]);
        Assert.True(Person23Service.Instance.check_que_dir(2));
        Assert.Equal(3, game.curPlayer.player_id);
        Assert.Equal(53, game.state.value);
        Assert.Equal("3_2", Prompts());
    }

    [Fact]
    public void Flower_swap_sets_aside_a_drawn_cai_card_or_else_the_hands_first() {
        Begin();
        Cards(41, "39");
        Cards(3, "36 1 38");
        TestGame.Card(34, 7);
        Answer(5, 0);
        Assert.Equal("39:0 34:1", Ids(41));
        Assert.Equal(51, State1.state1.value);
        Assert.Equal(23, game.state.value);
        TestGame.Card(8, 7);
        // Resetting state1 to 0 shows that the second 51 comes from this answer. Here the hand's
        // 36 goes to owner 41 with iD1 2, and the drawn 8 enters owner 3 with iD1 1.
        State1.state1.value = 0;
        Answer(5, 0);
        Assert.Equal("39:0 36:2 34:1", Ids(41));
        Assert.Equal("1:0 38:2 8:1", Ids(3));
        Assert.All(TestGame.Owned(3), c => Assert.True(c.isCardSort));
        Assert.Equal(51, State1.state1.value);
        Assert.Equal(23, game.state.value);
    }

    [Fact]
    public void Win_and_flower_swap_change_nothing_without_a_drawn_card_or_a_cai_card() {
        foreach (var c in new[] { "3 -1", "5 -1", "5 8" }) {
            // Each case is "prompt drawn", with -1 for no drawn card: prompt 3 or 5 without a
            // drawn card, and prompt 5 with a drawn 8.
            var w = c.Split(' ').Select(int.Parse).ToArray();
            Begin();
            Cards(3, "1 2");
            if (w[1] >= 0) TestGame.Card(w[1], 7);
            Answer(w[0], 0);
            Assert.Equal("1:0 2:1", Ids(3));
            Assert.Equal(w[1] < 0 ? 0 : 1, TestGame.Owned(7).Length);
            Assert.Equal(0, game.curPlayer.player_id);
            Assert.Equal(31, game.state.value);
            Assert.Empty(ParamService.Instance.HuDirs);
        }
    }

    [Fact]
    public void Dragon_show_lays_one_of_each_dragon_only_with_EastNorth() {
        Begin();
        Cards(3, "31 4 32 31");
        TestGame.Card(33, 7);
        Answer(7, 0);
        Assert.Equal(31, game.state.value);
        Assert.Equal("33:0", Ids(7));
        ParamService.Instance.EastNorth = 1;
        Answer(7, 0);
        Assert.Equal("33:0", Ids(20));
        Assert.Equal(0, TestGame.Owned(20)[0].screenDir.value);
        Assert.Equal("31:0 32:1", Ids(16));
        Assert.Equal("4:0 31:1", Ids(3));
        Assert.Equal(18, State1.state1.value);
        Assert.Equal(23, game.state.value);
    }

    [Fact]
    public void Kong_options_are_a_fourth_card_drawn_or_held_and_a_held_card_of_a_peng() {
        Begin();                  // the drawn card makes a concealed kong
        Cards(3, "5 1 5 5");
        TestGame.Card(5, 7);
        Answer(2, 0);
        Assert.Equal("5:0", Ids(20));
        Assert.Equal("1:0", Ids(3));
        Begin();                  // the drawn card goes on its peng
        Cards(20, "9"); Cards(16, "9 9"); Cards(3, "1");
        TestGame.Card(9, 7);
        Answer(2, 0);
        Assert.Equal("9:0 9:1 9:2", Ids(16));
        Begin();                  // three held are no option: the 1s' kong is laid
        Cards(3, "5 5 5 1 1 1 1");
        TestGame.Card(2, 7);
        Answer(2, 0);
        Assert.Equal("1:0", Ids(20));
        Begin();                  // two chi melds sharing a 2 are no peng: no option
        TestGame.Card(2, 20, 0); TestGame.Card(3, 20, 3);
        // The array is indexed by slot, so owner 16 gets 0, 1, 1 and 2 in slots 0, 1, 3 and 4; the
        // same "0:0 1:1 1:3 2:4" after Answer shows nothing moved.
        foreach (var slot in new[] { 0, 1, 3, 4 }) TestGame.Card(new[] { 0, 1, 0, 1, 2 }[slot], 16, slot);
        var two = Cards(3, "1")[0];
        two.AddOpenCardDisp(2);
        TestGame.Card(27, 7);
        Answer(2, 0);
        Assert.Equal("0:0 1:1 1:3 2:4", Ids(16));
        Assert.Equal("2/-1", Disp(two));   // an option would have closed the highlight
    }

    [Fact]
    public void Forecast_opens_highlight_1_on_completing_cards_closes_it_on_others_and_slots_new_cards() {
        Begin();
        Cards(3, "1 2 9 9");
        // f[2] and f[3] start at slot -1. Owner 11 already uses 0 and 2, and its new card gets 1,
        // while owner 14's only card gets 0. f[1], already open at 1, ends "0/1".
        var f = new[] { TestGame.Card(3, 11, 0), TestGame.Card(5, 11, 2), TestGame.Card(0, 11, -1), TestGame.Card(30, 14, -1) };
        f[1].AddOpenCardDisp(1);
        TestGame.Card(30, 6);
        ForeCastService.Instance.Update_all_Forecast(game, true);
        Assert.Equal("1/-1 0/1 1/-1 1/-1", string.Join(" ", f.Select(Disp)));
        Assert.Equal("0 2 1 0", string.Join(" ", f.Select(e => e.iD1.value)));
    }
}
