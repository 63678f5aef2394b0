using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the program as its host does: the scene is built, the GameController starts in the first
/// frame, and each Frame() runs the systems once. Services start afresh for each game.
/// </summary>
static class TestGame {
    public static GameContext game { get { return Contexts.sharedInstance.game; } }

    /// <summary>settings changes ParamService; watch sees the new game before its first frame.</summary>
    public static GameContext Start(Action<ParamService> settings = null, Action<GameContext> watch = null) {
        foreach (var t in new[] { typeof(ParamService), typeof(CardPosService), typeof(NetCardServer), typeof(Person23Service), typeof(BackManager) })
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == t))
                f.SetValue(null, null);
        ParamService.Instance.ServerPort = 1; // nothing listens there: the start's connection fails at once
        if (settings != null) settings(ParamService.Instance);
        Contexts.sharedInstance = new Contexts();
        if (watch != null) watch(game);
        Host.Build();
        Host.Frame();
        return game;
    }

    public static void Frames(int n = 1) {
        for (int i = 0; i < n; i++) Host.Frame();
    }

    /// <summary>A card as the game makes one: type 0, an id, an owner and a slot.</summary>
    public static GameEntity Card(int id, int owner, int id1 = 0, int screenDir = 0) {
        var e = game.CreateEntity();
        e.AddType(0); e.AddID(id); e.AddCardOwner(owner); e.AddID1(id1); e.AddScreenDir(screenDir);
        return e;
    }

    /// <summary>A prompt as OutMsgSystem makes one: type 2, an EP_UI id, the seat concerned, Asset "msg".</summary>
    public static GameEntity Prompt(int id, int seat) {
        var e = game.CreateEntity();
        e.AddID(id); e.AddID1(seat); e.isInteractive = true; e.AddType(2); e.AddAsset("msg");
        return e;
    }

    public static GameEntity[] Owned(int owner) {
        return game.GetEntities().Where(e => e.hasType && e.type.value == 0 && e.cardOwner.value == owner).ToArray();
    }

    public static GameEntity[] Prompts() {
        return game.GetEntities().Where(e => e.hasType && e.type.value == 2).ToArray();
    }

    public static GameObject Canvas { get { return GameObject.Find("Canvas"); } }

    /// <summary>Runs an exe of the build under mono, feeding it stdin; returns its output.</summary>
    public static Process Run(string exe, string args) {
        var p = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + " " + args) {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
        });
        return p;
    }
}
