/*
 * Drives the game's state machine through the TestGame host: each test places cards by owner and
 * slot, sets a state, runs frames and reads entities and views back. State1, Ids and Disp turn
 * entity fields into short strings, so one assertion covers a whole hand. Play builds the common
 * claim scene, with seats 1 to 3 as owners 4 to 6 and the played card at owner 15, and returns the
 * prompts that state 15 made.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests {
    static GameEntity State1 => TestGame.game.GetEntities().First(e => e.hasState1);
    /// <summary>
    /// Each card reads "iD:iD1", e.g. "9:3" for id 9 at slot 3.
    /// </summary>
    static string Ids(GameEntity[] es) => string.Join(" ", es.Select(e => e.iD.value + ":" + e.iD1.value));
    /// <summary>
    /// Reads "open/close" highlight states, with -1 where the component is absent; "2/-1" is open
    /// state 2 with no close highlight.
    /// </summary>
    static string Disp(GameEntity e) => (e.hasOpenCardDisp ? e.openCardDisp.state : -1) + "/" + (e.hasCloseCardDisp ? e.closeCardDisp.state : -1);

    static void Go(int state, int frames = 1) {
        TestGame.game.ReplaceState(state);
        TestGame.Frames(frames);
    }

    // Seat 0 plays card while seats 1, 2, 3 hold the ids given ("seat 1|seat 2|seat 3"); state 15 runs.
    // Returns the prompts made, "id_seat".
    static string Play(int card, string hands, Action<ParamService> settings = null) {
        TestGame.Start(settings).ReplaceState(10);
        var hand = hands.Split('|');
        for (int s = 1; s <= 3; s++)
            foreach (var id in hand[s - 1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) TestGame.Card(int.Parse(id), 3 + s);
        TestGame.Card(card, 15);
        Go(15);
        return string.Join(" ", TestGame.Prompts().Select(p => p.iD.value + "_" + p.iD1.value));
    }

    [Fact]
    public void State_14_sorts_the_current_hand_once_a_card_is_at_minus_1_and_waits_until_then() {
        var game = TestGame.Start();
        game.ReplaceCurPlayer(2);
        TestGame.Card(7, 3, -1); // another seat's card does not count
        var hand = new[] { TestGame.Card(9, 5, 0), TestGame.Card(2, 5, 1), TestGame.Card(5, 5, 2), TestGame.Card(2, 5, 3) };
        // Two frames with no card at slot -1: the state must stay 14 and the hand untouched.
        Go(14, 2);
        Assert.Equal(14, game.state.value);
        Assert.Equal("9:0 2:1 5:2 2:3", Ids(hand));
        hand[2].ReplaceID1(-1);
        TestGame.Frames();
        // Sorting by id gives 2, 2, 5, 9: the two 2s take slots 0 and 1 in creation order, 5 takes
        // slot 2 and 9 takes slot 3.
        Assert.Equal("9:3 2:0 5:2 2:1", Ids(hand));
        Assert.All(hand, c => Assert.True(c.isCardSort));
        Assert.Equal(15, State1.state1.value);
        Assert.Equal(23, game.state.value);
    }

    [Fact]
    public void State_15_with_no_claim_puts_the_card_out_and_passes_the_turn() {
        var game = TestGame.Start();
        game.ReplaceCurPlayer(3);
        TestGame.Card(0, 2, 0); TestGame.Card(1, 2, 1);
        TestGame.Card(5, 4); TestGame.Card(6, 4); TestGame.Card(4, 5); TestGame.Card(9, 5);
        var card = TestGame.Card(4, 15);
        Go(15);
        // Owner 2 already fills slots 0 and 1, so the played card goes to slot 2; current player 3
        // wraps to 0.
        Assert.Equal(2, card.cardOwner.value);
        Assert.Equal(2, card.iD1.value);
        Assert.True(card.isCardSort);
        Assert.Equal(0, game.curPlayer.player_id);
        Assert.Equal(10, game.state.value);
        Assert.Empty(TestGame.Prompts());
    }

    [Fact]
    public void State_15_with_claims_shows_a_prompt_per_claim_and_the_pass_prompt_and_plays_the_highest_sound() {
        // seat 1 (next) holds ids 2 3 for a run, seat 2 three 4s, seat 3 a lone 4 that the card pairs
        Assert.Equal("0_1 1_2 2_2 3_3 4_1", Play(4, "2 3|4 4 4 30|4"));
        Assert.Equal(16, TestGame.game.state.value);
        // Seat 2 holds 4 4 4 30: the three 4s get open state 2, while the 30 gets no highlight.
        Assert.Equal("2/-1 2/-1 2/-1 -1/-1", string.Join(" ", TestGame.Owned(5).Select(Disp)));
        Assert.All(TestGame.Owned(4).Concat(TestGame.Owned(6)), c => Assert.False(c.hasOpenCardDisp));
        // With a win prompt (id 3) among the claims, the sound played is "hu".
        Assert.Equal("hu", GameObject.Find("Sound").GetComponent<AudioSource>().played.name);
        string shown = Renderer.Draw();
        // Each prompt view is named "msg_id_seat", uses sprite "msg_id" and sits at its own
        // position at z 10.
        foreach (var v in new[] { "msg_0_1 active=True pos=(-3, -1, 10) sprite=msg_0", "msg_1_2 active=True pos=(-1, -1, 10) sprite=msg_1",
            "msg_2_2 active=True pos=(1, -1, 10) sprite=msg_2", "msg_3_3 active=True pos=(-6, 0, 10) sprite=msg_3", "msg_4_1 active=True pos=(6, 2, 10) sprite=msg_4" })
            Assert.Contains("  " + v + "\n", shown.Replace("\r", ""));
        Host.Line("click msg_1_2");
        Assert.Equal("1_2", string.Join(" ", TestGame.Prompts().Where(p => p.isSel).Select(p => p.iD.value + "_" + p.iD1.value)));
    }

    [Fact]
    public void State_15_waits_while_no_card_is_being_played() {
        var game = TestGame.Start();
        Go(15, 2);
        Assert.Equal(15, game.state.value);
        TestGame.Card(4, 15);
        TestGame.Frames();
        Assert.Equal(10, game.state.value);
    }

    [Fact]
    public void State_60_drops_the_prompts_of_seats_that_have_not_won_and_closes_highlight_2() {
        // With Add_HU(3), only seat 3's prompt 3_3 survives state 60.
        var game = TestGame.Start(p => p.Add_HU(3));
        game.ReplaceState(16);
        TestGame.Prompt(1, 2); TestGame.Prompt(3, 3); TestGame.Prompt(4, 1);
        var cards = new[] { TestGame.Card(4, 5), TestGame.Card(4, 7), TestGame.Card(6, 3) };
        cards[0].AddOpenCardDisp(2); cards[1].AddOpenCardDisp(2); cards[2].AddOpenCardDisp(5);
        TestGame.Frames();
        Assert.Equal(3, TestGame.Canvas.transform.childCount);
        Go(60);
        Assert.Equal("3_3", string.Join(" ", TestGame.Prompts().Select(p => p.iD.value + "_" + p.iD1.value)));
        Assert.Equal(1, TestGame.Canvas.transform.childCount);
        Assert.Equal("msg_3_3", TestGame.Canvas.transform.GetChild(0).name);
        // The two cards at open state 2 become close state 2 with open state 0, and the card at
        // open state 5 is left alone.
        Assert.Equal("0/2 0/2 5/-1", string.Join(" ", cards.Select(Disp)));
        Assert.Equal(12, game.state.value);
    }

    [Fact]
    public void Chi_is_a_run_in_the_cards_suit_for_the_next_seat_only() {
        Assert.Equal("", Play(27, "28 29||"));   // winds make no run
        Assert.Equal("", Play(9, "7 8||"));      // 9 starts the next suit
        Assert.Equal("", Play(4, "|3 5|3 5"));   // not the next seat
        Assert.Equal("0_1 4_1", Play(4, "5 6||"));
    }

    [Fact]
    public void A_win_is_one_pair_and_sets_with_the_melds_aside_and_every_winner_gets_a_prompt() {
        // 1 2 4 5 6 has the run 4 5 6 but no pair.
        Assert.Equal("", Play(4, "|1 2 5 6|"));
        Assert.Equal("", Play(9, "|7 8 27 27|"));  // no run across suits
        Assert.Equal("", Play(29, "|27 28 1 1|")); // no run of winds
        // 1 1 is the pair and 4 5 6 the run.
        Assert.Equal("3_2 4_1", Play(4, "|1 1 5 6|"));
        // Every seat wins: seat 1 pairs the 4 with its own 4, seat 2 has 1 1 1 and 4 4, and seat 3
        // has 4 4 and 28 28 28.
        Assert.Equal("3_1 3_2 3_3 4_1", Play(4, "4|1 1 1 4|4 28 28 28"));
        Assert.Equal("(6, 0) (-1, 2) (-6, 0)", string.Join(" ", TestGame.Prompts().Where(p => p.iD.value == 3).Select(p => p.position.value)));
        Assert.Equal("True False False False", string.Join(" ", TestGame.Prompts().Select(p => p.isCardSort)));
    }

    [Fact]
    public void With_HuaPeng_a_flower_is_claimed_with_the_flowers_of_its_group() {
        Assert.Equal("", Play(35, "|34 36 38|"));
        Assert.Equal("1_2 4_1", Play(35, "|34 36 38|", p => p.HuaPeng = 1));
        // Of seat 2's 34 36 38, only 34 and 36 are highlighted along with 35.
        Assert.Equal("2/-1 2/-1 -1/-1", string.Join(" ", TestGame.Owned(5).Select(Disp)));
    }
}
