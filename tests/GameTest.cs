/*
 * Gives each test class a freshly started game. The constructor first points persistentDataPath at
 * a new temporary folder, then resets the host, sends debug output to log, loads Main and runs one
 * frame. Dispose resets the host again and deletes that folder. Tests then act through Run, which
 * hands each typed line to the player in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start program does, in a fresh data folder, and drives it by
/// the player's typed lines.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly List<string> log = new List<string>();
    protected readonly Player player;
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "sequins-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = dataPath;
        Host.Reset();
        Debug.sink = log.Add;
        Player.RegisterScenes();
        player = new Player(output);
        Host.LoadScene("Main");
        player.Frames(Host.FrameTime);
    }

    protected void Run(params string[] lines) { foreach (var l in lines) player.Run(l); }

    protected static GameObject Find(string path) { return Player.Find(path); }

    protected static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }

    protected static List<string> Printed(Action act)
    {
        var printed = new List<string>();
        var was = Host.Print;
        Host.Print = printed.Add;
        // The finally restores the earlier print sink even when the action throws, so later prints
        // do not land in this list.
        try { act(); } finally { Host.Print = was; }
        return printed;
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
