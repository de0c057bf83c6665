// Level 0 "Lobby" as its scene holds it: touch controls (the car preview needs them), the camera, the kept
// GameMode, the menu controller with its windows, the sign-in forms, the server panel, shops and panels, and
// the menu's buttons; each button, input field and dropdown wired to its script as in the inspector.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root objects are created in draw order. Commands.Usable treats a full-screen image drawn after a
/// control as covering it, so the order of creation below decides what can be tapped.
/// </summary>
public static class LobbyScene
{
    public static void Build()
    {
        Scenes.Touch();
        GameObject cam = Scenes.Obj("MainCamera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();

        GameMode mode = Scenes.Add<GameMode>("GameMode");
        // GameMode keeps every map container from MenuAssets.
        mode.AllMaps.AddRange(MenuAssets.Containers());

        GameObject root = Scenes.Obj("Lobby");
        AudioSource music = root.AddComponent<AudioSource>();
        music.clip = Scenes.Clip("menuMusic");
        // The menu music plays from the start, and lobby.aS and menuMusic refer to this same
        // source and clip.
        music.Play();
        Lobby lobby = root.AddComponent<Lobby>();
        lobby.aS = music;
        lobby.PlayFabGO = MenuAssets.PlayFab;
        lobby.BusyPanel = Scenes.Obj("BusyPanel");
        lobby.EnterPasswPanel = Scenes.Obj("EnterPasswPanel", null, false);
        // The chained assignment gives both fields one and the same blank texture.
        lobby.profilePic = lobby.editButton = Scenes.Blank();
        lobby.loading = lobby.emptyBox = Scenes.Blank();
        lobby.ranks = Scenes.Ranks;
        lobby.skin = Scenes.Skin;
        lobby.maps = MenuAssets.Maps;
        lobby.classPrefabs = new[] { Scenes.ClassPrefab };
        lobby.curClass = Scenes.ClassPrefab;
        lobby.guns = Scenes.Guns;
        lobby.customSkinsAllWep = Scenes.CustomSkinsAllWep;
        lobby.cosmetics = new cosmeticItem[0];
        lobby.Cars = Scenes.Cars;
        // The lobby offers 2 to 10 in steps of 2, while the battle's roomManager offers 2, 5 and
        // 10 for bots and zombies.
        lobby.maxPlayerOptions = new byte[] { 2, 4, 6, 8, 10 };
        lobby.maxBotOptions = new[] { 2, 4, 6, 8, 10 };
        lobby.maxZombieOptions = new[] { 2, 4, 6, 8, 10 };
        lobby.buyItem = Scenes.Clip("buyItem");
        lobby.applySpray = Scenes.Clip("applySpray");
        lobby.equipWep = Scenes.Clip("equipWep");
        lobby.cancel = Scenes.Clip("cancel");
        lobby.menuMusic = music.clip;
        lobby.loadingMusic = Scenes.Clip("loadingMusic");

        PlayerStats stats = Scenes.Add<PlayerStats>("PlayerStats");
        // All stat texts and the rank icon are children of the PlayerStats object.
        stats.icon = Scenes.Image("RankIcon", stats.gameObject);
        stats.NameTXT = Scenes.Text("NameTXT", stats.gameObject);
        stats.RankTXT = Scenes.Text("RankTXT", stats.gameObject);
        stats.XpTXT = Scenes.Text("XpTXT", stats.gameObject);
        stats.KillsTXT = Scenes.Text("KillsTXT", stats.gameObject);
        stats.DeathsTXT = Scenes.Text("DeathsTXT", stats.gameObject);
        stats.CashTXT = Scenes.Text("CashTXT", stats.gameObject);
        stats.CrystalsTXT = Scenes.Text("CrystalsTXT", stats.gameObject);

        Scenes.Add<VersionControl>("VersionControl");
        // Built before the menu so its InitPanel exists to be wired to the SERVERS button.
        ServerPanel servers = BuildServerPanel();

        WeaponShop weapons = Panel<WeaponShop>("WeaponShop");
        weapons.ItemPrefab = MenuAssets.ShopItem;
        weapons.PreviewContent = Scenes.Obj("WeaponPreview", weapons.panel);
        // The dialog starts hidden, with its content inside it.
        weapons.Dialog = Scenes.Obj("WeaponDialog", weapons.panel, false);
        weapons.DialogContent = Scenes.Obj("WeaponDialogContent", weapons.Dialog);

        CarShop cars = Panel<CarShop>("CarShop");
        cars.ItemPrefab = MenuAssets.CarItem;
        cars.PreviewContent = Scenes.Obj("CarPreview", cars.panel);
        cars.Dialog = Scenes.Obj("CarDialog", cars.panel, false);
        cars.DialogContent = Scenes.Obj("CarDialogContent", cars.Dialog);
        cars.CarPoint = Scenes.Obj("CarPoint", cars.panel).transform;

        SkinShop skins = Panel<SkinShop>("SkinShop");
        // Each soldier skin prefab is copied under the skins panel, and its SkinItem is collected
        // in prefab order.
        skins.Skins = System.Array.ConvertAll(MenuAssets.SoldierSkins, s => Object.Instantiate(s.gameObject, skins.panel.transform).GetComponent<SkinItem>());
        // Every skin prefab needs a child named EquipButton carrying a Button, or the lookup below
        // fails.
        foreach (SkinItem skin in skins.Skins)
        {
            // Equipping refreshes the shop.
            UnityEventTools.AddPersistentListener(skin.transform.Find("EquipButton").GetComponent<Button>().onClick, skins.UpdateInfo);
        }

        AwardsPanel awards = Panel<AwardsPanel>("AwardsPanel");
        awards.AwardWindow = Scenes.Obj("AwardWindow", awards.panel);

        CasePanel cases = Panel<CasePanel>("CasePanel");
        cases.WonTXT = Scenes.Text("WonTXT", cases.panel);
        cases.icon = Scenes.Image("WonIcon", cases.panel);

        // These two panels hold only a message text in their window.
        Scenes.Text("AddMoneyTXT", Panel<AddMoneyPanel>("AddMoneyPanel").panel, "Not enough money. Get more Bucks or Crystals!");
        Scenes.Text("LikeGameTXT", Panel<LikeGame>("LikeGame").panel, "Do you like the game? Rate it!");

        GameObject menu = Scenes.Obj("Menu");
        // Each menu button opens its panel through the panel's InitPanel.
        Scenes.Button("PlayButton", menu, "PLAY", lobby.quickPlay);
        Scenes.Button("ServersButton", menu, "SERVERS", servers.InitPanel);
        Scenes.Button("WeaponsButton", menu, "WEAPONS", weapons.InitPanel);
        Scenes.Button("CarsButton", menu, "CARS", cars.InitPanel);
        Scenes.Button("SkinsButton", menu, "SKINS", skins.InitPanel);
        Scenes.Button("AwardsButton", menu, "AWARDS", awards.InitPanel);
        // The case costs 5 Crystals; the account object it calls is made at run time, so the button finds it.
        Scenes.Button("CaseButton", menu, "CASE 5 CR").GetComponent<Button>().onClick.AddListener(() => PFab.Instance.BuyCaseForCrystals(5));

        // Drawn above everything before it: the loading screen covers the screen with an image, which takes the
        // touches meant for what lies beneath; the error window and the sign-in forms are drawn above it.
        lobby.LoadingPanel = Scenes.Obj("LoadingPanel", null, false);
        // A RawImage anchored from (0,0) to (1,1) is exactly what Commands.FullScreenImage
        // recognises as a cover.
        lobby.LoadingPanel.AddComponent<RawImage>().texture = Scenes.Blank();
        RectTransform screen = lobby.LoadingPanel.GetComponent<RectTransform>();
        screen.anchorMin = Vector2.zero;
        screen.anchorMax = new Vector2(1, 1);
        Scenes.Text("LoadingTXT", lobby.LoadingPanel, "Loading...");
        lobby.ErrorPanelGO = Scenes.Obj("ErrorPanel", null, false);
        Scenes.Text("ErrorTXT", lobby.ErrorPanelGO);
        Scenes.Button("ErrorClose", lobby.ErrorPanelGO, "OK", lobby.CloseErrorWindow);
        LogIn login = Scenes.Add<LogIn>("LogIn");
        GameObject first = login.FirstLogInW = Scenes.Obj("FirstLogInW", login.gameObject, false);
        login.CaptionTXT = Scenes.Text("CaptionTXT", first);
        login.FirstUsernameTXT = Scenes.Text("FirstUsernameTXT", first);
        // The first-login form has its own callback; the two fields of the normal form share
        // UpdateLoginPassw.
        login.FirstLogInLogin = Scenes.Input("FirstLogInLogin", first, login.UpdateLogin);
        GameObject form = login.LogInW = Scenes.Obj("LogInW", login.gameObject, false);
        login.UsernameTXT = Scenes.Text("UsernameTXT", form);
        login.LogInIF = Scenes.Input("LogInIF", form, login.UpdateLoginPassw);
        login.PasswTXT = Scenes.Text("PasswTXT", form);
        login.PasswIF = Scenes.Input("PasswIF", form, login.UpdateLoginPassw);
        // InitPanel labels all three buttons whichever form it shows (LogIn.cs:54-68), and GetComponentInChildren finds
        // nothing on a hidden object, so they sit outside the forms.
        login.NewUserFirstLoginB = Scenes.Button("NewUserFirstLoginB", login.gameObject, "", login.NewUser).GetComponent<Button>();
        login.NewUserB = Scenes.Button("NewUserB", login.gameObject, "", login.NewUser).GetComponent<Button>();
        login.ExistuserB = Scenes.Button("ExistuserB", login.gameObject, "", login.LogInExist).GetComponent<Button>();
        // Although created last, this button sits under Menu, a root made before LoadingPanel.
        // Draw order follows the hierarchy, so the loading screen still covers it while active.
        Scenes.Button("AccountButton", menu, "ACCOUNT", login.InitPanel);
    }

    /// <summary>
    /// Everything but the panel script itself sits under ServPanel, which starts hidden until
    /// InitPanel shows it.
    /// </summary>
    static ServerPanel BuildServerPanel()
    {
        ServerPanel s = Scenes.Add<ServerPanel>("ServerPanel");
        GameObject p = s.ServPanel = Scenes.Obj("ServPanel", s.gameObject, false);
        s.CreateServerTXT = Scenes.Text("CreateServerTXT", p);
        s.ModeTXT = Scenes.Text("ModeTXT", p);
        s.Mode = Scenes.Dropdown("Mode", p, s.ChangeGameMode);
        s.PlayersTXT = Scenes.Text("PlayersTXT", p);
        // Option index 0 means 2 players. For NumBots below, the index equals the bot count, 0 to
        // 10. Mode and NumZombies get no options here.
        s.NumPlayers = Scenes.Dropdown("NumPlayers", p, s.ChooseNumPlayers, "2", "3", "4", "5");
        s.ZombiesTXT = Scenes.Text("ZombiesTXT", p);
        s.NumZombies = Scenes.Dropdown("NumZombies", p, s.ChooseNumZombies);
        s.BotsTXT = Scenes.Text("BotsTXT", p);
        s.NumBots = Scenes.Dropdown("NumBots", p, s.ChooseNumBots, "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10");
        s.RoomName = Scenes.Input("RoomName", p, s.ChooseRoomName);
        s.PasswTXT = Scenes.Text("ServerPasswTXT", p);
        s.Password = Scenes.Input("Password", p, s.ChoosePasw);
        s.MapPrefab = MenuAssets.MapItem;
        s.AllMapScroll = Scenes.Obj("AllMapScroll", p);
        s.AllMapScroll.AddComponent<RectTransform>();
        // The label Text is taken from the button's first child, so the panel can change the
        // caption later.
        s.CreateBtnTXT = Scenes.Button("CreateButton", p, "", s.CreateRoom).transform.GetChild(0).GetComponent<Text>();
        s.RefreshTXT = Scenes.Button("RefreshButton", p, "", s.RefreshRoomsList).transform.GetChild(0).GetComponent<Text>();
        s.RoomsListContainer = Scenes.Obj("RoomsList", p);
        s.ListLinePrefab = MenuAssets.RoomLine;
        s.NextList = Scenes.Button("NextList", p, ">", s.ChooseNextList);
        // NextList and PrevList each get a second listener, so paging also refreshes the room
        // list.
        UnityEventTools.AddPersistentListener(s.NextList.GetComponent<Button>().onClick, s.RefreshRoomsList);
        s.PrevList = Scenes.Button("PrevList", p, "<", s.ChoosePrevList);
        UnityEventTools.AddPersistentListener(s.PrevList.GetComponent<Button>().onClick, s.RefreshRoomsList);
        Scenes.Button("ServPanelClose", p, "X", s.ClosePanel);
        return s;
    }

    // A panel script on an active object (its Awake sets Instance); its content starts hidden and has a close button.
    static T Panel<T>(string name) where T : UIElement
    {
        T t = Scenes.Add<T>(name);
        // The window starts hidden, and its close button lives inside it, so it only shows with
        // the panel.
        t.panel = Scenes.Obj(name + "Window", t.gameObject, false);
        Scenes.Button(name + "Close", t.panel, "X", t.ClosePanel);
        return t;
    }
}
