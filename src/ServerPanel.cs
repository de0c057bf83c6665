/*
 * Drives the lobby screen for hosting and browsing multiplayer rooms. InitPanel sets the labels
 * for the chosen language and rebuilds the game mode dropdown. It then fills the map scroll with
 * maps that allow the selected mode, resets the player, zombie and bot controls for that mode, and
 * draws one page of the Photon room list. Selection handlers write into fields and into
 * PlayerPrefs ("zombies", "bots"), which CreateRoom later reads to publish room properties, join
 * or create the room and load the level. The mode dropdown is set before maps and dropdowns are
 * rebuilt, because both read it.
 */
using ExitGames.Client.Photon;
using PlayFab;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ServerPanel : UIElement
{
    public mapItem MapPrefab;
    public GameObject AllMapScroll;
    public GameObject ServPanel;
    public GameObject RoomsListContainer;
    public GameObject NextList;
    public GameObject PrevList;
    public GameObject ListLinePrefab;

    public Text CreateServerTXT;
    public Text PlayersTXT;
    public Text ZombiesTXT;
    public Text BotsTXT;
    public Text RefreshTXT;
    public Text CreateBtnTXT;
    public Text ModeTXT;
    public Text PasswTXT;

    public InputField RoomName;
    public InputField Password;
    public Dropdown NumPlayers;
    public Dropdown NumZombies;
    public Dropdown NumBots;
    public Dropdown Mode;

    /// <summary>
    /// Map item whose levelToLoad is sent as the "MapN" room property; set only by SelectMap.
    /// </summary>
    private mapItem mapToLoad;
    /// <summary>
    /// Index of the first room drawn in the room list; paging moves it in steps of 29, the same
    /// number of lines RefreshRoomsList draws.
    /// </summary>
    private int NumList;

    /// <summary>
    /// Capacity passed to RoomOptions.MaxPlayers; starts at 5, the largest non-PvP option, and is
    /// reset by mode changes and the players dropdown.
    /// </summary>
    private byte maxPlayersInRoom = 5;

    private byte maxPlayersInRoomPvP = 10;

    /// <summary>
    /// Capacities for non-PvP modes, indexed by the NumPlayers dropdown value; the order matches
    /// the option texts written in InitDropdowns.
    /// </summary>
    private byte[] maxPlayerOptions = new byte[]
    {
        2, 3, 4, 5
    };

    /// <summary>
    /// PvP capacities, indexed the same way; e.g. dropdown value 2 gives 8 players.
    /// </summary>
    private byte[] maxPlayerOptionsPvP = new byte[]
    {
        2, 4, 8, 10
    };

    /// <summary>
    /// Kept across panel openings so a typed or generated name survives reopening; empty means no
    /// name has been set yet.
    /// </summary>
    private string roomName = string.Empty;

    public static ServerPanel Instance { get; private set; }

    /// <summary>
    /// Publishes the singleton and hides the panel until InitPanel shows it.
    /// </summary>
    private void Start()
    {
        Instance = this;
        ClosePanel();
    }

    /// <summary>
    /// Russian labels come from Lang; any other language falls back to English literals.
    /// </summary>
    public override void InitPanel()
    {
        if (Lang.Selected == Language.RU)
        {
            CreateServerTXT.text = Lang.CreateRU;
            ModeTXT.text = Lang.ModeRU;
            PlayersTXT.text = Lang.PlayersCountRU;
            ZombiesTXT.text = Lang.ZombieCountRU;
            BotsTXT.text = Lang.BotsCountRU;
            RefreshTXT.text = Lang.RefreshRU;
            CreateBtnTXT.text = Lang.CreateRU;
            PasswTXT.text = Lang.PasswRU;
        }
        else
        {
            CreateServerTXT.text = "Create server: ";
            ModeTXT.text = "Game Mode: ";
            PlayersTXT.text = "Players: ";
            ZombiesTXT.text = "Zombies: ";
            BotsTXT.text = "Bots: ";
            RefreshTXT.text = "REFRESH";
            CreateBtnTXT.text = "CREATE";
            PasswTXT.text = "Password:";
        }
        ServPanel.SetActive(true);
        InitGameModes();
        InitAllMaps();
        // Random.Range with ints excludes the upper bound, so generated names run from RM1000 to
        // RM99999.
        if (roomName == string.Empty)
        {
            roomName = "RM" + UnityEngine.Random.Range(1000, 100000);
        }
        InitDropdowns();
        RoomName.text = roomName;
        Password.text = GameMode.Instance.Passw;
        RefreshRoomsList();
    }

    public override void UpdateInfo()
    {

    }

    public override void ClosePanel()
    {
        ServPanel.SetActive(false);
    }

    /// <summary>
    /// Removes the old map items, then adds one item for each map whose AllowGameModes contains the
    /// mode at the dropdown's current index, and selects the first one. A map that lists the same
    /// mode twice gets two items.
    /// </summary>
    public void InitAllMaps()
    {
        mapItem[] items = AllMapScroll.GetComponentsInChildren<mapItem>();
        if (items.Length > 0)
        {
            foreach (var item in items)
            {
                // DestroyImmediate matters here because SelectMap searches the scroll's children
                // straight afterwards; a deferred Destroy would leave the old items there to be
                // found and selected.
                DestroyImmediate(item.gameObject);
            }
        }
        foreach (mapContainer Location in GameMode.Instance.AllMaps)
        {
            foreach (GameModes gMod in Location.AllowGameModes)
            {
                // The dropdown index is compared with the enum's integer value, relying on
                // InitGameModes adding options in enum order.
                if ((int)gMod == Mode.value)
                {
                    GameObject mapPref = Instantiate(MapPrefab.gameObject);
                    mapPref.name = Location.levelToLoad;
                    mapItem thisItem = mapPref.GetComponent<mapItem>();
                    thisItem.levelToLoad = Location.levelToLoad;
                    thisItem.Name.text = Location.levelToLoad;
                    mapPref.GetComponent<mapItem>().MapImage.texture = Location.icon;
                    mapPref.transform.SetParent(AllMapScroll.transform, false);
                }
            }
        }
        // With no argument SelectMap takes the first item, so the current mode needs at least one
        // allowed map.
        SelectMap();
        // Scrolls the map list back to its start.
        AllMapScroll.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    public void InitGameModes()
    {
        Mode.options.Clear();
        string[] gmodes = Enum.GetNames(typeof(GameModes));
        // Option i gets gmodes[i] or the Russian name of (GameModes)i, so option index and enum
        // value line up only while the enum values run 0, 1, 2 and so on.
        for (int i = 0; i <= gmodes.Length - 1; i++)
        {
            if (Lang.Selected == Language.RU)
            {
                Dropdown.OptionData option = new Dropdown.OptionData()
                {
                    text = GameMode.Instance.GetRuNameOfMode((GameModes)i)
                };
                Mode.options.Add(option);
            }
            else
            {
                Dropdown.OptionData option = new Dropdown.OptionData()
                {
                    text = gmodes[i]
                };
                Mode.options.Add(option);
            }
        }
        Mode.value = (int)GameMode.Instance.Mode;
        Mode.RefreshShownValue();
    }

    /// <summary>
    /// Capacity goes back to the mode's largest option, 10 for PvP and 5 otherwise; maps and
    /// dropdowns are rebuilt because both depend on the mode.
    /// </summary>
    public void ChangeGameMode()
    {
        GameMode.Instance.Mode = (GameModes)Mode.value;
        if (GameMode.Instance.Mode == GameModes.PvP)
        {
            maxPlayersInRoom = maxPlayersInRoomPvP;
        }
        else
        {
            maxPlayersInRoom = 5;
        }
        InitAllMaps();
        InitDropdowns();
    }

    /// <summary>
    /// With null, the first item in the scroll is selected. Otherwise every item with the same
    /// levelToLoad is marked, and the passed item itself becomes mapToLoad.
    /// </summary>
    public void SelectMap(mapItem SelectMap = null)
    {
        DeselectAllMaps();
        mapItem[] items = AllMapScroll.GetComponentsInChildren<mapItem>();
        if (SelectMap == null)
        {
            items[0].selected = true;
            mapToLoad = items[0];
            Debug.Log("Selected map: " + items[0].levelToLoad);
            return;
        }
        foreach (mapItem mapit in items)
        {
            if (mapit.levelToLoad == SelectMap.levelToLoad)
            {
                mapit.selected = true;
            }
        }
        mapToLoad = SelectMap;
    }

    private void DeselectAllMaps()
    {
        mapItem[] items = AllMapScroll.GetComponentsInChildren<mapItem>();
        foreach (mapItem mapit in items)
        {
            mapit.selected = false;
        }
    }

    /// <summary>
    /// If Photon is not connected and ready, only an error window is shown. Otherwise it starts the
    /// PFab stat coroutines, builds room options from the current selections, joins or creates the
    /// room named roomName, sets the Photon player name and loads the level behind the busy panel.
    /// </summary>
    public void CreateRoom()
    {
        if (PhotonNetwork.connectedAndReady == false)
        {
            if (Lang.Selected == Language.RU)
            {
                Lobby.Instance.ShowErrorWindow(Lang.BadInternetCoccnectionRU, 1, PlayFabErrorCode.Success);
            }
            else
            {
                Lobby.Instance.ShowErrorWindow("Bad Internet connection. Try again", 1, PlayFabErrorCode.Success);
            }
        }
        else
        {
            RoomOptions roomOptions = new RoomOptions();
            StartCoroutine(PFab.Instance.SetPlayerStats(0));
            StartCoroutine(PFab.Instance.SetPfabStatisticData());
            roomOptions.MaxPlayers = maxPlayersInRoom;
            // Listing these keys in CustomRoomPropertiesForLobby exposes them in room listings, so
            // lobby clients see map, counts, mode and password without joining.
            string[] lobbyProps = new string[5]
            {
                "MapN",
                "ZombieC",
                "BotC",
                "Mode",
                "Passw"
            };
            roomOptions.CustomRoomPropertiesForLobby = lobbyProps;
            roomOptions.CustomRoomProperties = new Hashtable();
            roomOptions.CustomRoomProperties.Add("MapN", mapToLoad.levelToLoad);
            // Zombie and bot counts come from PlayerPrefs, written by InitDropdowns and the Choose
            // handlers, not from the dropdowns themselves.
            roomOptions.CustomRoomProperties.Add("ZombieC", PlayerPrefs.GetInt("zombies"));
            roomOptions.CustomRoomProperties.Add("BotC", PlayerPrefs.GetInt("bots"));
            roomOptions.CustomRoomProperties.Add("Mode", (int)GameMode.Instance.Mode);
            roomOptions.CustomRoomProperties.Add("Passw", GameMode.Instance.Passw);
            PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, null);
            // Produces names of the form "[abbreviation] name" from the current rank.
            PhotonNetwork.playerName = "[" + Lobby.Instance.curRank.abbreviation + "] " + Lobby.Instance.playerName;
            if (TappxManagerUnity.instance)
            {
                TappxManagerUnity.instance.hide();
            }
            Lobby.Instance.BusyPanel.SetActive(true);
            // "Assault" is loaded for every mode and map; the chosen map travels only in the
            // "MapN" property.
            PhotonNetwork.LoadLevel("Assault");
        }
    }

    public void ChoosePasw()
    {
        GameMode.Instance.Passw = Password.text;
    }

    /// <summary>
    /// Index 1, for example, gives 4 players in PvP and 3 otherwise.
    /// </summary>
    public void ChooseNumPlayers()
    {
        if (GameMode.Instance.Mode == GameModes.PvP)
        {
            maxPlayersInRoom = maxPlayerOptionsPvP[NumPlayers.value];
        }
        else
        {
            maxPlayersInRoom = maxPlayerOptions[NumPlayers.value];
        }
    }

    public void ChooseNumZombies()
    {
        // Options read 0, 2, 4 and so on, so the index is doubled: index 3 stores 6 zombies.
        PlayerPrefs.SetInt("zombies", NumZombies.value * 2);
    }

    public void ChooseNumBots()
    {
        PlayerPrefs.SetInt("bots", NumBots.value);
    }

    public void ChooseRoomName()
    {
        roomName = RoomName.text;
    }

    /// <summary>
    /// Stores a random zombie and bot count of 4 or 5 each time it runs. Masher and Surrival then
    /// show players and zombies (0 to 10), Boss hides all three controls, PvP shows only players,
    /// and other modes show everything with zombies 0 to 6. Finally the player options are
    /// relabeled and the shown values are synced with the stored counts.
    /// </summary>
    private void InitDropdowns()
    {
        PlayerPrefs.SetInt("zombies", UnityEngine.Random.Range(4, 6));
        PlayerPrefs.SetInt("bots", UnityEngine.Random.Range(4, 6));
        if (GameMode.Instance.Mode == GameModes.Masher || GameMode.Instance.Mode == GameModes.Surrival)
        {
            NumBots.value = 0;
            NumBots.gameObject.SetActive(false);
            BotsTXT.gameObject.SetActive(false);
            NumZombies.gameObject.SetActive(true);
            ZombiesTXT.gameObject.SetActive(true);
            NumPlayers.gameObject.SetActive(true);
            PlayersTXT.gameObject.SetActive(true);
            NumZombies.options.Clear();
            for (int i = 0; i <= 5; i++)
            {
                Dropdown.OptionData option = new Dropdown.OptionData()
                {
                    text = (i * 2).ToString()
                };
                NumZombies.options.Add(option);
            }
            NumZombies.RefreshShownValue();
        }
        else if (GameMode.Instance.Mode == GameModes.Boss)
        {
            NumBots.gameObject.SetActive(false);
            BotsTXT.gameObject.SetActive(false);
            NumZombies.gameObject.SetActive(false);
            ZombiesTXT.gameObject.SetActive(false);
            NumPlayers.gameObject.SetActive(false);
            PlayersTXT.gameObject.SetActive(false);
        }
        else if (GameMode.Instance.Mode == GameModes.PvP)
        {
            NumBots.value = 0;
            NumBots.gameObject.SetActive(false);
            BotsTXT.gameObject.SetActive(false);
            NumZombies.gameObject.SetActive(false);
            ZombiesTXT.gameObject.SetActive(false);
            NumPlayers.gameObject.SetActive(true);
            PlayersTXT.gameObject.SetActive(true);
        }
        else
        {
            NumBots.gameObject.SetActive(true);
            BotsTXT.gameObject.SetActive(true);
            NumZombies.gameObject.SetActive(true);
            ZombiesTXT.gameObject.SetActive(true);
            NumPlayers.gameObject.SetActive(true);
            PlayersTXT.gameObject.SetActive(true);
            // The stored count of 4 or 5 is used directly as the option index, so this dropdown
            // needs at least six options.
            NumBots.value = PlayerPrefs.GetInt("bots");
            NumBots.RefreshShownValue();
            NumZombies.options.Clear();
            for (int j = 0; j <= 3; j++)
            {
                Dropdown.OptionData option = new Dropdown.OptionData()
                {
                    text = (j * 2).ToString()
                };
                NumZombies.options.Add(option);
            }
            NumZombies.RefreshShownValue();
        }
        // NumPlayers needs at least four options; their texts are rewritten to match
        // maxPlayerOptionsPvP or maxPlayerOptions.
        if (GameMode.Instance.Mode == GameModes.PvP)
        {
            NumPlayers.options[0].text = "2";
            NumPlayers.options[1].text = "4";
            NumPlayers.options[2].text = "8";
            NumPlayers.options[3].text = "10";
        }
        else
        {
            NumPlayers.options[0].text = "2";
            NumPlayers.options[1].text = "3";
            NumPlayers.options[2].text = "4";
            NumPlayers.options[3].text = "5";
            // Moves the selection to the option equal to maxPlayersInRoom; PvP skips this and
            // keeps the previous index.
            for (int k = 0; k <= maxPlayerOptions.Length - 1; k++)
            {
                if (maxPlayerOptions[k] == maxPlayersInRoom)
                {
                    NumPlayers.value = k;
                }
            }
        }
        NumPlayers.RefreshShownValue();
        // Integer division maps the stored count back to an index: 4 and 5 both give index 2,
        // shown as "4" or "0"-based text "4".
        NumZombies.value = PlayerPrefs.GetInt("zombies") / 2;
    }

    /// <summary>
    /// Example with 40 rooms: 0 becomes 29; from 29 it would reach 58, so it is pulled back to 35
    /// (rooms.Length - 5). With fewer than 5 rooms it ends at 0. Only RefreshRoomsList redraws the
    /// list.
    /// </summary>
    public void ChooseNextList()
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        if (NumList < rooms.Length)
        {
            NumList = NumList + 29;
        }
        if (NumList >= rooms.Length)
        {
            NumList = rooms.Length - 5;
        }
        if (NumList < 0)
        {
            NumList = 0;
        }
    }

    /// <summary>
    /// Moves the offset back one page, never below 0.
    /// </summary>
    public void ChoosePrevList()
    {
        if (NumList > 0)
        {
            NumList = NumList - 29;
        }
        if (NumList < 0)
        {
            NumList = 0;
        }
    }

    /// <summary>
    /// Destroys the current room lines and draws up to 29 new ones starting at NumList, giving each
    /// RoomUI its RoomInfo. E.g. 40 rooms with NumList 29 draws rooms 29 to 39, which is 11 lines;
    /// an offset past the end draws nothing.
    /// </summary>
    public void RefreshRoomsList()
    {
        RoomUI[] items = RoomsListContainer.GetComponentsInChildren<RoomUI>();
        if (items.Length > 0)
        {
            foreach (var item in items)
            {
                Destroy(item.gameObject);
            }
        }
        if (PhotonNetwork.GetRoomList().Length > 0)
        {
            int i = 0;
            RoomInfo[] rooms = PhotonNetwork.GetRoomList();
            for (int j = NumList; j <= rooms.Length - 1; j++)
            {
                GameObject line = Instantiate(ListLinePrefab);
                line.transform.SetParent(RoomsListContainer.transform, false);
                line.GetComponent<RoomUI>().room = rooms[j];
                i++;
                if (i >= 29)
                {
                    return;
                }
            }
        }
    }
}
