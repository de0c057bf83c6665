// The start: plays Unity's part for the game's scripts. It builds the two levels (Scenes.cs),
// loads level 0, runs frames and takes the player's commands from standard input, a line each.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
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
    }
}
