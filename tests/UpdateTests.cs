/*
 * Covers the card-correction panel: editing desk cards, moving them to ma and back, and setting
 * the next deal. Desk builds a known desk of twelve cards and sets State1 to 23, the state that
 * closing the panel returns to. Under the canvas, the panel is a part "Update" plus one "Update_i"
 * child per desk slot, each with an Image tile, a Frame shown while selected and a Text stack
 * number. Host.Line feeds clicks and keys between frames.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpdateTests {
    // Desk cards: 4, 2, 2, 4 on East, South, West, North, id = side * 5 + index; State1 23; the state run.
    static GameContext Desk(int xiDir = 0, int state = 0) {
        var game = TestGame.Start(p => { p.EastCnt = 4; p.SouthCnt = 2; p.WestCnt = 2; p.NorthCnt = 4; p.XiDir = xiDir; });
        // This gives desk ids East 0 1 2 3, South 5 6, West 10 11 and North 15 16 17 18.
        int[] cnt = { 4, 2, 2, 4 };
        for (int s = 0; s < 4; s++)
            for (int i = 0; i < cnt[s]; i++) TestGame.Card(s * 5 + i, 1, i, s);
        game.GetEntities().First(e => e.hasState1).ReplaceState1(23);
        if (state > 0) Go(state);
        return game;
    }

    // Sets the state and runs a frame.
    static void Go(int state) {
        TestGame.game.ReplaceState(state);
        TestGame.Frames();
    }

    static Transform Canvas => TestGame.Canvas.transform;
    static Transform Slot(int i) => Canvas.Find("Update_" + i);
    /// <summary>
    /// The "Update" part is the one child that is not a slot.
    /// </summary>
    static int Slots() => Canvas.childCount - 1;
    static string Tile(int i) => Slot(i).GetComponent<Image>().sprite.name;
    static GameObject Part(string name) => Canvas.Find("Update").Find(name).gameObject;
    static bool Framed(int i) => Slot(i).Find("Frame").gameObject.activeSelf;
    // tile id, position, turn, stack number
    static string Placed(int i) => Tile(i).Substring(11) + " " + Slot(i).localPosition + " "
        + Slot(i).localRotation.eulerAngles.z + " " + Slot(i).GetComponentInChildren<Text>().text;

    [Fact]
    public void States_41_and_91_move_selected_desk_cards_to_ma_and_update_the_forecast() {
        var game = Desk();
        var desk = TestGame.Owned(1);
        TestGame.Card(0, 3); // seat 0 holds one 1-wan: a second one completes its hand
        var wins = TestGame.Card(0, 11, 5);
        var other = TestGame.Card(9, 11, 3);
        Go(41);
        Assert.Equal(41, game.state.value); // none selected: nothing changes
        Assert.Empty(TestGame.Owned(28));

        // Owner 28 is ma.
        desk[2].isSel = desk[7].isSel = true;
        Go(41);
        Assert.Equal(new[] { desk[2] }, TestGame.Owned(28)); // 41 moves the first selected only
        Assert.False(desk[2].isSel);
        Assert.Equal(44, game.state.value);
        // wins was at slot 5 and other at slot 3; they end at 0 and 1, and only wins, whose id
        // completes seat 0's hand, is highlighted.
        Assert.Equal(new[] { 0, 1 }, new[] { wins.iD1.value, other.iD1.value }); // slots reset, then given afresh
        Assert.Equal(1, wins.openCardDisp.state);
        Assert.False(other.hasOpenCardDisp);

        desk[9].isSel = true;
        Go(91);
        // Unlike 41, state 91 moves every selected card, and the state stays 44.
        Assert.Equal(new[] { desk[2], desk[7], desk[9] }, TestGame.Owned(28));
        Assert.Equal(44, game.state.value);
    }

    [Fact]
    public void State_92_moves_selected_desk_cards_to_ma_clears_forecast_slots_resumes_State1() {
        var game = Desk();
        var desk = TestGame.Owned(1);
        var forecast = TestGame.Card(0, 12, 4);
        desk[0].isSel = desk[11].isSel = true;
        Go(92);
        Assert.Equal(new[] { desk[0], desk[11] }, TestGame.Owned(28));
        Assert.Equal(-1, forecast.iD1.value);
        Assert.Equal(23, game.state.value);
    }

    [Fact]
    public void State_42_returns_the_ma_card_and_43_waits_while_a_desk_card_is_selected() {
        var game = Desk();
        var ma = TestGame.Card(7, 28);
        ma.isSel = true;
        var forecast = TestGame.Card(0, 13, 6);
        game.ReplaceState(42);
        // Over these frames, 42 hands the ma card back to the desk and moves to 43, which holds
        // while the card stays selected.
        TestGame.Frames(3);
        Assert.Equal(1, ma.cardOwner.value);
        Assert.Equal(43, game.state.value);
        Assert.Equal(6, forecast.iD1.value);
        ma.isSel = false;
        TestGame.Frames();
        // Once nothing is selected, 43 gives the forecast card slot 0 and moves on to 44.
        Assert.Equal(0, forecast.iD1.value);
        Assert.Equal(44, game.state.value);
    }

    [Fact]
    public void State_93_shows_each_desk_card_on_its_side_at_its_stack() {
        Desk(0, 93);
        Assert.True(Part("UpdateCur").activeSelf);
        Assert.False(Part("UpdateNext").activeSelf);
        Assert.Equal(12, Slots());
        // East 2, South 1, West 0, North 3
        Assert.Equal("2 (-177.5, -267.1, 0) 0 2", Placed(2));
        // Slot 5 is South 1, because East's four cards take slots 0 to 3.
        Assert.Equal("6 (348.3, -286.1, 0) 90 1", Placed(5));
        Assert.Equal("10 (315.5, 227.4, 0) 0 1", Placed(6));
        Assert.Equal("18 (-280.8, 178.2, 0) -90 2", Placed(11));
    }

    [Fact]
    public void State_94_shows_the_next_deal_and_a_wrong_count_closes_the_panel() {
        // Twelve cards fill the panel, while eleven or none close it and return to State1.
        foreach (int cnt in new[] { 12, 11, 0 }) {
            var game = Desk();
            // The ids run from 20 to 20 + cnt - 1, so slot 11 shows 31 when cnt is 12.
            if (cnt > 0) NetCardServer.Instance.add_data(Enumerable.Range(20, cnt).ToArray(), cnt);
            Go(94);
            if (cnt < 12) {
                Assert.Equal(0, Canvas.childCount);
                Assert.Equal(23, game.state.value);
                continue;
            }
            Assert.True(Part("UpdateNext").activeSelf);
            Assert.False(Part("UpdateCur").activeSelf);
            Assert.Equal(12, Slots());
            Assert.Equal("Card_Code1_31", Tile(11));
        }
    }

    [Fact]
    public void A_click_selects_a_slot_alone_keys_change_its_tile_a_second_click_unselects_it() {
        Desk(0, 93);
        Host.Line("click Update_5");
        Host.Line("click Update_2");
        Assert.False(Framed(5));
        Assert.True(Framed(2));
        // Each pair is a key and the tile id it leaves on the selected slot.
        foreach (var k in new[] { "Alpha9 8", "Q 9", "L 26", "Z 27", "M 33", "P 33", "Alpha0 33" }) {
            Host.Line("key " + k.Split(' ')[0]);
            Assert.Equal("Card_Code1_" + k.Split(' ')[1], Tile(2));
        }
        Host.Line("click Update_2");
        Assert.False(Framed(2));
        // With no slot selected, Q no longer changes the tile, which keeps 33.
        Host.Line("key Q");
        Assert.Equal("Card_Code1_33", Tile(2));
    }

    [Fact]
    public void State_95_writes_the_edit_to_the_desk_and_97_closes_once_no_desk_card_is_selected() {
        var game = Desk(0, 93);
        Host.Line("click Update_5");
        Host.Line("key Alpha9");
        Go(95);
        var desk = TestGame.Owned(1);
        Assert.Equal(97, game.state.value);
        // Update_5 holds South 1, id 6, which Alpha9 turned into 8; the card stays selected until
        // state 97.
        Assert.Equal(new[] { desk[5] }, desk.Where(e => e.isSel)); // South 1 is desk index 5
        Assert.Equal(8, desk[5].iD.value);
        // backup_card lists the desk ids in slot order, with 6 now 8.
        Assert.Equal("0 1 2 3 5 8 10 11 15 16 17 18", string.Join(" ", CardPosService.Instance.backup_card));
        Go(97);
        Assert.Equal(12, Slots()); // a desk card is still selected
        desk[5].isSel = false;
        Go(97);
        Assert.Equal(0, Canvas.childCount);
        Assert.Equal(23, game.state.value);
    }

    [Fact]
    public void Backquote_makes_the_edit_the_next_deal_and_Tab_on_its_screen_sets_the_title() {
        var game = Desk(0, 93);
        Host.Line("click Update_0");
        Host.Line("key Z");
        Host.Line("key BackQuote");
        var deal = new int[200];
        // The call returns the count, 12, and fills the array with the edited desk, where id 0
        // became 27.
        Assert.Equal(12, NetCardServer.Instance.get_update_data(deal));
        Assert.Equal("27 1 2 3 5 6 10 11 15 16 17 18", string.Join(" ", deal.Take(12)));
        Assert.Equal(0, Canvas.childCount);
        Assert.Equal(23, game.state.value);

        Go(94);
        Assert.Equal("Card_Code1_27", Tile(0));
        // On the next-deal screen BackQuote changes nothing, while Tab sets StateGameIni.
        Host.Line("key BackQuote");
        Assert.Equal(94, game.state.value);
        Host.Line("key Tab");
        Assert.Equal(StateEnt.StateGameIni, game.state.value);
    }

    [Fact]
    public void The_wind_images_show_each_seats_wind() {
        TestGame.Start();
        CardPosService.Instance.screen_dir = new[] { 3, 0, 1, 2 };
        // Each side's image shows the wind at screen_dir of that side: east gets index 3, north;
        // south gets index 0, east; and so on.
        Go(93);
        Assert.Equal("north east south west", string.Join(" ",
            new[] { "east", "south", "west", "north" }.Select(n => Part(n).GetComponent<Image>().sprite.name)));
    }

    [Fact]
    public void Desk_index_puts_North_second_with_XiDir_1_and_numbers_stacks_of_two() {
        Desk(1, 93); // XiDir 0: East, South, West, North, as above
        Func<Func<int, object>, string> each = f => string.Join(" ", Enumerable.Range(0, 12).Select(f));
        Assert.Equal("0 1 2 3 15 16 17 18 10 11 5 6", each(i => Tile(i).Substring(11)));
        Assert.Equal("0 0 0 0 -90 -90 -90 -90 0 0 90 90", each(i => Slot(i).localRotation.eulerAngles.z));
        // Stack numbers rise by one every two cards on a side, so four cards read 1 1 2 2 and two
        // cards read 1 1.
        Assert.Equal("1 1 2 2 1 1 2 2 1 1 1 1", each(i => Slot(i).GetComponentInChildren<Text>().text));
    }
}
