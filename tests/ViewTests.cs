/*
 * Checks the Ting and Zhu views, the tip box drawn while the pointer is over TipButton, and
 * BackManager's undo stack. View builds an entity with an ID, the caller's extra components and
 * then the asset, and the resulting views are found under the canvas by name after a frame.
 * GUI.boxes holds one box while the pointer is over the button and none otherwise. BackManager is
 * reached through Instance after TestGame.Start, with M building its mementos.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ViewTests {
    static GameEntity View(string asset, int id, Action<GameEntity> with) {
        var e = TestGame.game.CreateEntity();
        e.AddID(id);
        // with runs before AddAsset, so the entity already carries its other components when the
        // asset is added.
        with(e);
        e.AddAsset(asset);
        return e;
    }

    [Fact]
    public void TingView_shows_the_tile_on_its_side_at_its_slot_and_goes_with_its_entity() {
        TestGame.Start().ReplaceState(10);
        var tings = Enumerable.Range(0, 4).Select(s => View("Ting", 5 + s, e => { e.AddScreenDir(s); e.AddID1(2); })).ToArray();
        TestGame.Frames();
        // Seats 0 to 3 get ids 5 to 8 at slot 2; seats 0 and 2 are turned 0 degrees, while seats 1
        // and 3 are turned 90 and -90.
        string[] placed = { "(2.37, -3.94, 10) 0", "(5.38, 2.49, 10) 90", "(-2.56, 3.46, 10) 0", "(-5.35, -2.54, 10) -90" };
        for (int s = 0; s < 4; s++) {
            var t = TestGame.Canvas.transform.Find("Ting_" + (5 + s));
            Assert.Equal("Card_Code1_" + (5 + s), t.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(placed[s], t.localPosition + " " + t.localRotation.eulerAngles.z);
        }
        tings[1].isDestroyed = true;
        TestGame.Frames();
        Assert.Null(TestGame.Canvas.transform.Find("Ting_6"));
        Assert.Equal(3, TestGame.Canvas.transform.childCount);
        Assert.DoesNotContain(tings[1], TestGame.game.GetEntities());
    }

    [Fact]
    public void ZhuView_shows_the_seats_wind_at_its_position_moves_to_its_corner_on_Sel_and_goes_with_its_entity() {
        TestGame.Start().ReplaceState(10);
        // iD 1 reads screen_dir[1], which is 3, and names north in the order east, south, west,
        // north.
        CardPosService.Instance.screen_dir = new[] { 1, 3, 0, 2 };
        var zhu = View("Zhu", 1, e => e.AddPosition(new IntVector2(2, -3)));
        TestGame.Frames();
        var t = TestGame.Canvas.transform.Find("north");
        Assert.Equal("north", t.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("(2, -3, 10)", t.localPosition.ToString());
        zhu.isSel = true;
        TestGame.Frames();
        Assert.Equal("(4.71, 3.39, 10)", t.localPosition.ToString());
        zhu.isDestroyed = true;
        TestGame.Frames();
        Assert.Equal(0, TestGame.Canvas.transform.childCount);
    }

    [Fact]
    public void TipView_draws_the_objects_tip_at_the_cursor_while_the_pointer_is_over_it() {
        TestGame.Start();
        Host.Line("mouse 100 600");
        Assert.Empty(GUI.boxes);
        Host.Line("enter TipButton");
        var box = GUI.boxes.Single();
        // Mouse y 600, measured from the bottom of a 720-pixel screen, is 120 from the top; the
        // box is 320 x 100 with its corner at the cursor.
        Assert.Equal("(100, 120, 320, 100)", box.rect.ToString());
        Assert.StartsWith("Card correction: click a tile", box.text);
        Assert.Contains(".\nTab on the next-deal screen", box.text);
        Host.Line("exit TipButton");
        Assert.Empty(GUI.boxes);
    }

    [Fact]
    public void The_tip_moves_left_or_up_only_when_it_would_come_within_20_pixels_of_the_right_or_bottom_edge() {
        TestGame.Start();
        Host.Line("enter TipButton");
        // mouse x, y (from the bottom) -> box x, y (from the top); the box is 320 x 100, the screen 1280 x 720
        foreach (var c in new[] { "940 120 -> 940 600", "941 120 -> 621 600", "940 119 -> 940 501", "941 119 -> 621 501" }) {
            Host.Line("mouse " + c.Substring(0, 7));
            var r = GUI.boxes.Single().rect;
            // 940 + 320 = 1260 is exactly 20 from the right edge, so the box stays, while 941
            // moves it left by its width to 621; likewise y 119 gives 601 + 100 = 701, so the box
            // moves up to 501.
            Assert.Equal(c, c.Substring(0, 7) + " -> " + r.x + " " + r.y);
        }
    }

    static BackManager.Memento M(int player, params int[] ting) {
        return new BackManager.Memento { cur_player = player, ting_cnt = ting.Length, ting_card = ting };
    }

    [Fact]
    public void BackManager_undoes_last_in_first_out_follows_its_step_counts_and_clears() {
        TestGame.Start();
        var b = BackManager.Instance;
        Assert.Null(b.Back());
        BackManager.Memento m1 = M(0), m2 = M(1), m3 = M(2);
        b.AddUpdate(m1);
        b.AddUpdate(m2);
        Assert.Equal(2, b.Get_Step_Cnt());
        Assert.Equal(2, b.Get_Cur_Step());
        // Back pops the newest memento, so m3, added after m2 was popped, comes back before m1.
        Assert.Same(m2, b.Back());
        b.AddUpdate(m3);
        Assert.Same(m3, b.Back());
        Assert.Equal(1, b.Get_Cur_Step());
        Assert.Same(m1, b.Back());
        Assert.Null(b.Back());
        Assert.Equal(0, b.Get_Step_Cnt() + b.Get_Cur_Step());
        b.AddUpdate(m1);
        b.AddUpdate(m2);
        // Clear empties the stack, and the stack still takes new mementos afterwards.
        b.Clear();
        Assert.Equal(0, b.Get_Step_Cnt() + b.Get_Cur_Step());
        Assert.Null(b.Back());
        b.AddUpdate(m3);
        Assert.Same(m3, b.Back());
    }

    [Fact]
    public void Get_Previous_Ting_returns_the_newest_ting_cards_of_the_player_the_first_memento_included() {
        TestGame.Start();
        var b = BackManager.Instance;
        var ting = new int[14];
        b.AddUpdate(M(1, 4, 7));
        b.AddUpdate(M(2, 9));
        // The call fills ting with the player's cards and returns their count; player 3 has no
        // memento and gets 0.
        Assert.Equal(2, b.Get_Previous_Ting(1, ting));
        Assert.Equal(new[] { 4, 7 }, ting.Take(2));
        Assert.Equal(1, b.Get_Previous_Ting(2, ting));
        Assert.Equal(9, ting[0]);
        Assert.Equal(0, b.Get_Previous_Ting(3, ting));
        b.AddUpdate(M(1)); // the player's newest memento has none: older ones are not read
        Assert.Equal(0, b.Get_Previous_Ting(1, ting));
        // Back drops the empty memento, so player 1's older memento is read again.
        b.Back();
        Assert.Equal(2, b.Get_Previous_Ting(1, ting));
    }
}
