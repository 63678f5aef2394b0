/*
 * Checks start-up in two ways. It runs the built executable as a child process fed commands on
 * standard input, and it checks the view system that turns entities with an asset into child
 * objects of the canvas.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests {
    [Fact]
    public void Start_opens_the_scene_shows_it_and_quits_at_end_of_input() {
        // Closing standard input is the end of input, at which the program must quit with exit
        // code 0.
        var p = TestGame.Run("Table.exe", "");
        p.StandardInput.WriteLine("wait 2");
        p.StandardInput.WriteLine("show");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(30000));
        Assert.Equal(0, p.ExitCode);
        Assert.Contains("Canvas active=True", output);
        Assert.Contains("Title active=True", output);
        // The title shows the running executable's path.
        Assert.Contains("text=" + System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Table.exe"), output);
        Assert.Contains("GameController active=True", output);
    }

    [Fact]
    public void ViewSystem_links_a_prefab_view_under_the_canvas_and_drops_it_when_destroyed() {
        var game = TestGame.Start();
        // In the start's state the screen is the canvas alone: no view.
        var early = game.CreateEntity();
        early.AddID(4); early.AddID1(0); early.AddType(2); early.AddAsset("msg");
        TestGame.Frames();
        Assert.Equal(0, TestGame.Canvas.transform.childCount);

        game.ReplaceState(10);
        var prompt = game.CreateEntity();
        // The view is named "msg_" + iD + "_" + iD1 and its sprite "msg_" + iD, hence "msg_1_2"
        // and "msg_1".
        prompt.AddID(1); prompt.AddID1(2); prompt.AddPosition(new IntVector2(3, -1)); prompt.AddType(2); prompt.AddAsset("msg");
        TestGame.Frames();
        var view = TestGame.Canvas.transform.Find("msg_1_2");
        Assert.NotNull(view.GetComponent<MsgView>());
        // The entity position (3, -1) becomes local position (3, -1, 10).
        Assert.Equal(new Vector3(3, -1, 10), view.localPosition);
        Assert.Equal("msg_1", view.GetComponent<SpriteRenderer>().sprite.name);

        // Setting isDestroyed must remove both the view and the entity.
        prompt.isDestroyed = true;
        TestGame.Frames();
        Assert.Null(TestGame.Canvas.transform.Find("msg_1_2"));
        Assert.DoesNotContain(prompt, game.GetEntities());
    }
}
