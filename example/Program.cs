using System;
using UnityEngine;

/// <summary>
/// The start: does the host's part for the game's scripts. It registers the scenes and assets,
/// loads the first scene, runs the frames and reads the player's typed lines from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var dataPath = Environment.GetEnvironmentVariable("SEQUINS_DATA");
        if (!string.IsNullOrEmpty(dataPath)) Application.persistentDataPath = dataPath;
        // The web server the game asks for the time, unless SEQUINS_OFFLINE says there is no network.
        var server = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SEQUINS_OFFLINE")) ? WebServer.Start() : null;
        Console.WriteLine(server != null ? "Web server on " + server.Address : "Offline: no web server");
        Host.Reset();
        Player.RegisterScenes();
        var player = new Player(Console.Out) { realTime = true };
        Host.LoadScene("Loading");
        player.Frames(Host.FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try { player.Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        PlayerPrefs.Save();
    }
}
