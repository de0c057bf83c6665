// The start: plays Unity's part for the game's scripts. It builds the two levels (Scenes.cs),
// loads level 0, runs frames and takes the player's commands from standard input, a line each.
// The device keeps its data (PlayerPrefs, and the local account service's title) in GAME_DATA_DIR,
// by default ~/.local/share/CarBattleGame; GAME_NETWORK=off starts the device with its network off.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        EngineHost.DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarBattleGame");
        EngineHost.NetworkOn = Environment.GetEnvironmentVariable("GAME_NETWORK") != "off";
        Scenes.Register();
        Application.LoadLevel(0);
        EngineHost.RunFrames(5);
        Console.WriteLine("Menu open. Commands: " + Commands.Help);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                Console.Write(Commands.Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        // The end of input closes the app as the player would.
        if (!EngineHost.QuitRequested)
        {
            Application.Quit();
        }
    }
}
