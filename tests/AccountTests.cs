// Account tests, played as from the example.
using System;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Reads the text currently on the ErrorTXT label, so a test can compare what the error window
    /// shows right after raising an error.
    /// </summary>
    static string Error() => Game.Get<UnityEngine.UI.Text>("ErrorTXT").text;

    /// <summary>
    /// Reads each key with PlayerPrefs.GetInt in the order given, so the expected array must list
    /// its values in that same key order.
    /// </summary>
    static int[] Ints(params string[] keys) => Array.ConvertAll(keys, k => PlayerPrefs.GetInt(k));

    [Fact] // menu start (Russian system, Photon, PFab, sign-in); back from a battle: saved, signed in, ad after 4-5 s
    public void MenuStartAndBackFromBattle()
    {
        Game.SignedIn(0, 0, true);
        Assert.Equal(Language.RU, Lang.Selected);
        // Start must have connected Photon, created the PFab instance and signed in with the saved
        // account, all before any input.
        Assert.True(PhotonNetwork.connected && PFab.Instance != null && Game.Logged("(Enter account)"));
        Assert.False(Game.Shown("ErrorPanel") || Game.Shown("EnterPasswPanel") || Game.Shown("LoadingPanel"));
        // The exit item is clicked by its Russian label because the language selected at start was
        // asserted above to be Russian.
        Game.Do("tap PlayButton", "wait 1", "tap 5", "click Выйти", "wait 1");
        // Leaving the battle must load the Lobby level with the busy panel hidden and keep the
        // signed-in name Bob.
        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.False(Game.Shown("BusyPanel"));
        Assert.Equal("Bob", Lobby.Instance.playerName);
        // The last "Start save Prefs" entry must come after the first "Temp Username" entry, so at
        // least one save happens after the name is set.
        Assert.True(EngineHost.Log.FindLastIndex(l => l == "Start save Prefs ") > EngineHost.Log.FindIndex(l => l.StartsWith("Temp Username")));
        // The waits bracket the ad delay. One second after the click plus 2.8 s gives 3.8 s with
        // no interstitial yet, and another 1.2 s reaches 5.0 s, when it must be logged.
        Game.Do("wait 2.8");
        Assert.False(Game.Logged("interstitial"));
        Game.Do("wait 1.2");
        Assert.True(Game.Logged("interstitial"));
    }

    [Theory] // first run: random name and password, first-login form in English or Russian
    [InlineData(false, "Soldier, enter your name", "Username:", "CREATE")]
    [InlineData(true, Lang.SoldierEnterRU, Lang.UsernameRU, Lang.CreateRU)]
    public void FirstRunShowsFirstLoginForm(bool russian, string caption, string user, string create)
    {
        Game.Start(null, russian);
        // The anchored patterns accept only the letter groups with digit runs between them, so any
        // extra character in a generated name or password fails the test.
        Assert.Matches("^PL\\d+AB\\d+C\\d+$", Lobby.Instance.playerName);
        Assert.Matches("^QR\\d+NP\\d+D\\d+$", Lobby.Instance.playerPassw);
        Assert.True(Game.Shown("FirstLogInW") && !Game.Shown("LogInW"));
        // Labels are queried as "object: text" and input fields as "object [text]". The name field
        // must start out holding the generated name.
        Assert.True(Game.OnScreen("CaptionTXT: " + caption) && Game.OnScreen("FirstUsernameTXT: " + user));
        Assert.True(Game.OnScreen("NewUserFirstLoginBLabel: " + create) && Game.OnScreen("FirstLogInLogin [" + Lobby.Instance.playerName + "]"));
    }

    [Fact] // a good name resets local progress to the defaults and first loadout, registers, saves name and password, uploads
    public void CreateAccount()
    {
        // Non-default xp and mouse values are seeded before start. The asserts below can then tell
        // that creating the account reset them (xp 500 back to 0, mouse 0.9 back to 0.5).
        Game.Start(() => { PlayerPrefs.SetInt("xp", 500); PlayerPrefs.SetFloat("mouse", 0.9f); QualitySettings.SetQualityLevel(3); });
        Game.Do("type FirstLogInLogin Alice", "tap NewUserFirstLoginB", "frames 30");
        Assert.True(Game.Logged("(new account) Alice"));
        // In key order the values are xp 0, music 1, GFX 3, the first gun owned (1) and the first
        // car's value 100.
        Assert.Equal(new[] { 0, 1, 3, 1, 100 }, Ints("xp", "music", "GFX", "AK47owns", "Buggyowns"));
        Assert.Equal(new[] { 0.5f, 1f }, new[] { PlayerPrefs.GetFloat("mouse"), PlayerPrefs.GetFloat("vol") });
        // The network name puts the rank abbreviation in brackets before the name. With xp reset
        // to 0 that rank is PVT, as SGT is for 320 xp below.
        Assert.Equal("[PVT] Alice", PhotonNetwork.playerName);
        Assert.Equal("Alice", PlayerPrefs.GetString("name"));
        Assert.Equal(Lobby.Instance.playerPassw, PlayerPrefs.GetString("passw"));
        Assert.StartsWith("QR", PlayerPrefs.GetString("passw"));
        string cloud = Game.Cloud();
        Assert.Contains("\"plName\":\"Alice\"", cloud);
        // The password must be saved locally but must not appear anywhere in the uploaded cloud
        // JSON.
        Assert.DoesNotContain(Lobby.Instance.playerPassw, cloud);
        Assert.True(Game.OnScreen("NameTXT: Alice") && !Game.Shown("FirstLogInW"));
    }

    [Fact] // a special character in the name shows the error, resets nothing and sends nothing
    public void BadCharactersSendNothing()
    {
        Game.Start(() => PlayerPrefs.SetInt("xp", 500));
        Game.Do("type FirstLogInLogin Bad$Name", "tap NewUserFirstLoginB", "frames 30");
        // The expected log text, including the two spaces after Error, must match exactly even
        // though the bad character here is $ rather than a space.
        Assert.True(Game.Logged("Error  The login or password can not contain SPACE"));
        Assert.True(Game.Shown("ErrorPanel") && Game.Shown("FirstLogInW"));
        Assert.Equal(500, PlayerPrefs.GetInt("xp"));
        // Neither a service sign-in nor a prefs save may appear in the log, which shows the name
        // was neither sent nor applied locally.
        Assert.False(Game.Logged("Got PlayFabID") || Game.Logged("Start save Prefs"));
    }

    [Fact] // a taken name shows the service's error and the form again
    public void TakenName()
    {
        // An account named Alice already exists when the game starts, so registering the same name
        // must come back with the service's error.
        Game.Start(() => Game.Account("Alice", false));
        Game.Do("type FirstLogInLogin Alice", "tap NewUserFirstLoginB", "frames 30");
        Assert.Equal("User name already exists.", Error());
        Assert.True(Game.Shown("ErrorPanel") && Game.Shown("FirstLogInW"));
        Assert.False(Game.Logged("(new account)"));
    }

    [Fact] // saved credentials sign in at start; cloud stats, items, cars, awards and balance into PlayerPrefs
    public void SignInWithSavedCredentials()
    {
        CBPlayer data = new CBPlayer
        {
            XP = 150, Kills = 7, Deaths = 3, AllWeapItems = new[] { "M4owns" }, AllItems = new[] { "Infantrywep" }, AllItemValues = new[] { "M4" },
            AllCars = new[] { "Tankowns" }, AllCarsLife = new[] { 200 }, AllCarItems = new[] { "TankWeapoon" }, AllCarItemsValues = new[] { "Rocket" },
            AllGetAwards = new[] { "AwardRecruit" },
        };
        Game.SignedIn(250, data: data);
        Assert.True(Game.Logged("(Enter account)") && Game.Logged("Sucess change username"));
        // The values trace the data. The owned weapon reads 1, the car key reads its life from the
        // parallel AllCarsLife (Tankowns 200), and cash is the 250 passed to SignedIn.
        Assert.Equal(new[] { 150, 7, 3, 1, 200, 250 }, Ints("xp", "kills", "deaths", "M4owns", "Tankowns", "cash"));
        Assert.Equal("M4", PlayerPrefs.GetString("Infantrywep"));
        Assert.Equal("Rocket", PlayerPrefs.GetString("TankWeapoon"));
        Assert.Equal("AwardRecruit", PlayerPrefs.GetString("AwardRecruit"));
        Assert.True(Game.OnScreen("NameTXT: Bob") && Game.OnScreen("CashTXT: 250") && !Game.Shown("FirstLogInW"));
    }

    [Fact] // a wrong saved password shows the error and the login form; the right one typed there signs in
    public void WrongPasswordThenTypedSignIn()
    {
        // An account Bob exists but wrong12 is saved as its password. The automatic sign-in at
        // start must therefore fail, while secret1 typed later succeeds.
        Game.Start(() => { Game.Account("Bob", true); PlayerPrefs.SetString("passw", "wrong12"); });
        Game.Do("wait 1");
        Assert.Equal("Invalid username or password", Error());
        Assert.True(Game.Shown("LogInW") && Game.OnScreen("LogInIF [Bob]") && Game.OnScreen("PasswIF [wrong12]"));
        Assert.False(Game.Logged("(Enter account)"));
        Game.Do("tap ErrorClose", "type PasswIF secret1", "tap ExistuserB", "wait 1");
        // Signing in through the form must be logged as entering the account, and for this account
        // the log must also say it has no saved user data.
        Assert.True(Game.Logged("(Enter account)") && Game.Logged("No user data available"));
        Assert.True(Game.OnScreen("NameTXT: Bob") && !Game.Shown("LogInW") && !Game.Shown("ErrorPanel"));
    }

    [Fact] // back from a battle the menu saves: MainData JSON, KillsTotal, the battle's cash (kills and headshots) added to the balance
    public void CloudSaveAfterABattle()
    {
        Game.SignedIn(100);
        // Opens the server list, picks mode 1, creates a room, holds Fire for half a second and
        // runs three frames. Kills and the battle's cash are then read from PlayerPrefs.
        Game.Do("tap ServersButton", "select Mode 1", "tap CreateButton", "wait 0.5", "press Fire", "wait 0.5", "release Fire", "frames 3");
        int earned = PlayerPrefs.GetInt("addcash"), killed = PlayerPrefs.GetInt("kills");
        // Each kill must be worth 25 to 54 in cash, with or without headshots. For example, 2
        // kills allow earned values from 50 to 108.
        Assert.InRange(earned, 25 * killed, 54 * killed);
        Assert.InRange(killed, 1, 2);
        Game.Do("tap 5", "click Disconnect", "wait 1");
        // The trailing comma keeps a count of 1 from matching a saved 12.
        Assert.Contains("\"Kills\":" + killed + ",", Game.Cloud());
        int kills = 0;
        // The request's callback fills kills. One frame runs before the check so that the callback
        // has been delivered.
        PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest(), r => kills = r.Statistics.Find(s => s.StatisticName == "KillsTotal").Value, null);
        Game.Do("frames 1");
        Assert.Equal(killed, kills);
        // The expected total assumes SignedIn(100) set the starting balance. For example, earning
        // 60 must log and show 160.
        Assert.True(Game.Logged("Currency added. Total: " + (100 + earned)) && Game.OnScreen("CashTXT: " + (100 + earned)));
        // Once the battle's cash has been added to the balance, the pending addcash value must be
        // cleared to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("addcash"));
    }

    [Fact] // the battle's cash stays pending when the service can't take it (network lost), and its error is shown
    public void FailedAddKeepsPendingCash()
    {
        Game.SignedIn(100);
        Game.Do("tap ServersButton", "select Mode 1", "tap CreateButton", "wait 0.5", "press Fire", "wait 0.5", "release Fire", "frames 3");
        int earned = PlayerPrefs.GetInt("addcash");
        // With the network off, the return to the lobby still happens, but adding the currency
        // must fail.
        Game.Do("network off", "wait 1");
        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.True(Game.Logged("Got error Add currency") && Game.Shown("ErrorPanel"));
        // The failed add must leave the battle's cash pending, unchanged from what was earned.
        Assert.Equal(earned, PlayerPrefs.GetInt("addcash"));
    }

    [Theory] // outdated version -> error window 3, closing opens the cloud's store URL; matching -> nothing opens
    [InlineData("9.9", true)]
    [InlineData(null, false)]
    public void VersionCheck(string published, bool outdated)
    {
        // The published version comes from an environment variable. Null leaves it unset, so the
        // versions match. The finally block clears it so that a failed assert cannot leak it into
        // later tests.
        try
        {
            Environment.SetEnvironmentVariable("PLAYFAB_PUBLISHED_VERSION", published);
            Game.SignedIn();
            // In the outdated case, closing the error window is what must open the store URL;
            // otherwise one frame is enough to check that nothing opened.
            Game.Do(outdated ? "tap ErrorClose" : "frames 1");
            Assert.True(Game.Logged("(Enter account)"));
            Assert.Equal(outdated, Game.Logged("Error Version outdate. Please download from Store new."));
            Assert.Equal(outdated ? PlayFabSettings.StoreURL : null, EngineHost.LastOpenedURL);
            Assert.Equal(outdated, Game.Shown("ErrorPanel"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAYFAB_PUBLISHED_VERSION", null);
        }
    }

    [Fact] // service codes get Russian texts (raw when none); long non-critical messages get the hint
    public void ErrorTextRules()
    {
        Game.Start(null, true);
        // With code Success, a 38-character message at critical 1 gets the hint, while 37
        // characters or critical 2 is shown as sent. InsufficientFunds shows even 38 characters
        // unchanged.
        string longMsg = new string('x', 38);
        var cases = new (string msg, int critical, PlayFabErrorCode code, string shown)[]
        {
            ("User not found", 1, PlayFabErrorCode.AccountNotFound, "Пользователь не найден. Нажмите СОЗДАТЬ"),
            ("x", 1, PlayFabErrorCode.UserisNotValid, "Пользователь не найден. Введите другое имя и нажмите СОЗДАТЬ"),
            ("x", 1, PlayFabErrorCode.InvalidUsernameOrPassword, "Неправильное имя или пароль. Если новый пользователь, нажмите СОЗДАТЬ"),
            ("x", 1, PlayFabErrorCode.InvalidUsername, "Недопустимое имя. Выберите другое (Допустимы символы только латинского алфавита)"),
            ("x", 1, PlayFabErrorCode.InvalidPassword, "Пароль содержит недопустимые символы, либо пароль слишком короток. Допустимы символы только латинского алфавита."),
            ("x", 1, PlayFabErrorCode.UsernameNotAvailable, "Пользователь существует. Выберите другое имя"),
            ("The display name entered is not available.", 1, PlayFabErrorCode.NameNotAvailable, "Недопустимое имя. Выберите другое."),
            (longMsg, 1, PlayFabErrorCode.InsufficientFunds, longMsg),
            (longMsg, 1, PlayFabErrorCode.Success, "Нераспознанная ошибка. Попробуйте другой логин/пароль!"),
            (longMsg.Substring(1), 1, PlayFabErrorCode.Success, longMsg.Substring(1)),
            (longMsg, 2, PlayFabErrorCode.Success, longMsg),
        };
        foreach (var c in cases)
        {
            Lobby.Instance.ShowErrorWindow(c.msg, c.critical, c.code);
            Assert.Equal(c.shown, Error());
            // The window must record the critical level it was opened with, since closing it acts
            // on that level.
            Assert.Equal(c.critical, Lobby.Instance.ErrorWindow);
        }
        // Switching the selected language to English must change the hint text for the next error.
        Lang.Selected = Language.EN;
        Lobby.Instance.ShowErrorWindow(longMsg);
        Assert.Equal("Unrecognized error. Try other Username|Password!", Error());
    }

    [Theory] // closing the error window: 1 hides it, 2 quits (no network at start), 3 opens the store
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void CloseCodes(int critical)
    {
        // Only for code 2 does the game start without a network, so the connection error comes
        // from start itself; codes 1 and 3 open the window directly with "Oops".
        Game.Start(() => EngineHost.NetworkOn = critical != 2);
        if (critical == 2)
            Game.Do("frames 2");
        else
            Lobby.Instance.ShowErrorWindow("Oops", critical);
        Assert.Equal(critical == 2, Game.OnScreen("ErrorTXT: Internet connection error! Please check connection!"));
        Game.Do("tap ErrorClose");
        // After closing, only code 3 keeps the panel shown, only code 2 asks to quit, and only
        // code 3 opens the store URL.
        Assert.Equal(critical == 3, Game.Shown("ErrorPanel"));
        Assert.Equal(critical == 2, EngineHost.QuitRequested);
        Assert.Equal(critical == 3 ? VersionControl.Instance.StoreURL : null, EngineHost.LastOpenedURL);
    }

    [Fact] // cloud settings applied, first gun and car owned, highest rank names the player; setDefault re-equips the first gun
    public void SettingsLoadoutAndRank()
    {
        // The cloud data carries 320 xp, quality 2, volume 0.3 and mouse sensitivity 0.7, each
        // checked below after sign-in, with M4 equipped as the infantry gun.
        CBPlayer data = new CBPlayer { XP = 320, GraphQual = 2, Volume = 0.3f, Sound = 1, Sensetive = 0.7f, AllWeapItems = new[] { "M4owns" }, AllItems = new[] { "Infantrywep" }, AllItemValues = new[] { "M4" } };
        Game.SignedIn(data: data);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("mouse"));
        // The class, gun and car come back as Infantry, the M4 from AllItemValues, and Buggy as
        // the first car.
        Assert.Equal(new[] { "Infantry", "M4", "Buggy" }, Array.ConvertAll(new[] { "class", "Infantrywep", "Infantrycar" }, k => PlayerPrefs.GetString(k)));
        Assert.Equal(1, PlayerPrefs.GetInt("AK47owns"));
        Assert.Equal(100, PlayerPrefs.GetInt("Buggyowns"));
        Assert.Equal("SGT", Lobby.Instance.curRank.abbreviation);
        Assert.Equal("[SGT] Bob", PhotonNetwork.playerName);
        Assert.True(Game.OnScreen("RankTXT: Sergeant"));
        // Calling setDefault on the lobby must put the first gun, AK47, back in place of the M4
        // loaded from the cloud.
        Game.Do("call Lobby setDefault");
        Assert.Equal("AK47", PlayerPrefs.GetString("Infantrywep"));
    }
}
