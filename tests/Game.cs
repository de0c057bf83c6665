// Starts the game as the example does (clean engine, both levels registered, the menu loaded) and plays
// the player's commands on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>Opens the menu; `before` runs after the reset and before level 0 loads (saved data, the service's accounts).</summary>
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

    /// <summary>An account the service already holds (password "secret1"), with its cloud data and balances; saved
    /// on the device when `saved`.</summary>
    public static void Account(string name, bool saved = true, CBPlayer data = null, int cash = 0, int crystals = 0)
    {
        PlayFabClientAPI.RegisterPlayFabUser(new RegisterPlayFabUserRequest { Username = name, Password = "secret1" }, null, null);
        if (data != null)
        {
            PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "MainData", JsonUtility.ToJson(data) } } }, null, null);
        }
        PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest { VirtualCurrency = "US", Amount = cash }, null, null);
        PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest { VirtualCurrency = "CR", Amount = crystals }, null, null);
        if (saved)
        {
            PlayerPrefs.SetString("name", name);
            PlayerPrefs.SetString("passw", "secret1");
        }
    }

    /// <summary>Opens the menu signed in as "Bob", who holds these balances and this cloud save.</summary>
    public static void SignedIn(int cash = 0, int crystals = 0, bool russian = false, CBPlayer data = null)
    {
        Start(() => Account("Bob", true, data ?? new CBPlayer(), cash, crystals), russian);
        Do("wait 1");
    }

    /// <summary>Opens the menu and creates the account "Alice" as a new player does.</summary>
    public static void SignedUp(bool russian = false)
    {
        Start(null, russian);
        Do("type FirstLogInLogin Alice", "tap NewUserFirstLoginB", "frames 30");
    }

    /// <summary>The signed-in account's "MainData" as the service holds it.</summary>
    public static string Cloud()
    {
        string s = null;
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => s = r.Data["MainData"].Value, null);
        EngineHost.RunFrames(1);
        return s;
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

    public static bool Shown(string objectName)
    {
        return Commands.Find(objectName).activeInHierarchy;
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
