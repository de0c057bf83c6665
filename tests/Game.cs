// Starts the game as the example does (clean engine, both levels registered, the menu loaded) and plays
// the player's commands on it.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>Opens the menu; `before` runs after the reset and before level 0 loads (saved prefs, culture).</summary>
    public static void Start(Action before = null, bool russian = false)
    {
        EngineHost.Reset();
        Lang.Selected = Language.EN;
        CultureInfo.CurrentUICulture = new CultureInfo(russian ? "ru-RU" : "en-US");
        Scenes.Register();
        before?.Invoke();
        Application.LoadLevel(0);
        EngineHost.RunFrames(5);
    }

    /// <summary>Opens the menu and creates the account "Alice" as a new player does.</summary>
    public static void SignedUp(bool russian = false)
    {
        Start(null, russian);
        Do("type FirstLogInLogin Alice", "call LogIn UpdateLogin", "call LogIn NewUser", "frames 20");
    }

    /// <summary>Runs command lines as typed into the example and returns what they printed.</summary>
    public static string Do(params string[] lines)
    {
        return string.Concat(lines.Select(Commands.Run));
    }

    public static T Get<T>(string objectName) where T : Component
    {
        return Commands.Find(objectName).GetComponent<T>();
    }

    public static bool Logged(string text)
    {
        return EngineHost.Log.Any(l => l.Contains(text));
    }

    public static bool OnScreen(string text)
    {
        return Commands.Screen().Contains(text);
    }
}
