/*
 * Drives the main menu scene. At start it sets up the singleton, sound, language and the Photon
 * connection, then polls that connection every half second. Matchmaking runs from quickPlay either
 * through TryConnectRoom, which picks a random open room of the current game mode, or through
 * CreateRoom, which builds room properties with GenerateRoomProps and GetRandomMap. Both paths end
 * by loading the "Assault" scene. Settings, rank and starter loadout live in PlayerPrefs, seeded
 * by LoadPlayerPrefs and CheckAndClearClasses. Errors go through ShowErrorWindow, whose
 * ErrorWindow code later decides what CloseErrorWindow does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;


public class Lobby : MonoBehaviour
{
    public GameObject PlayFabGO, BusyPanel, LoadingPanel, ErrorPanelGO, EnterPasswPanel;

	public Texture2D profilePic, editButton; 

	public rankItem[] ranks;
	
	[HideInInspector]
	public rankItem curRank;
	public int curRankIndex;
	public GUISkin skin;
	public mapItem[] maps;

	private bool createRoom, inSettings, ReconnectFlag, isShop;


	[HideInInspector]
	public string playerName = string.Empty, playerPassw = string.Empty;
	string gameTitle = "Mega Strike";
	string gameVersion = "1.61";
	public string roomName = "Room 01";
	public GameObject[] classPrefabs;
	public wepItem[] guns;
    public skinItem[] customSkinsAllWep;
    public cosmeticItem[] cosmetics;
    public NetworkCar[] Cars;
	public bool JoinRoom;
	/// <summary>
	/// Mode of the open error panel: 1 only hides it on close, 2 quits the application, 3 starts a
	/// version update, and 0 means no panel.
	/// </summary>
	public int ErrorWindow;
	public Texture loading, emptyBox;

	public AudioClip buyItem, applySpray, equipWep, cancel, menuMusic, loadingMusic;

	private bool changeLoadout;
	mapItem mapToLoad;

	public string ErrorMessage = "Error Internet Connection. Check and restart game";

	private float audioLvl = 0.5f;

	[HideInInspector]

	Vector2 scroll = Vector2.zero;
	private Vector2 mapScroll = Vector2.zero;

	public byte maxPlayersInRoom = 12;
	public byte[] maxPlayerOptions;
	public int[] maxBotOptions;
	public int[] maxZombieOptions;
	public string profilePicURL = "http://i.imgur.com/0yFl6qI.png";

	public bool OldGUI;

	private float sens = 2f;

	private Vector2 profileScroll = Vector2.zero, scroll2 = Vector2.zero, sightScroll = Vector2.zero, barrelScroll = Vector2.zero, skinScroll = Vector2.zero;
	public AudioSource aS;

	bool showAppearance = false;

	/// <summary>
	/// Seconds left for the fading status label in OnGUI. FixedUpdate counts it down and OnGUI uses
	/// it as the label's alpha.
	/// </summary>
	public float msgTime;

	int topScore;

	wepItem curGun;

	public GameObject curClass;

	public static Lobby Instance { get; private set; }

	void Start ()
	{
		// Instance is assigned first because the later calls in Start, and other panels such as
		// LogIn, reach this object through Lobby.Instance.
		Instance = this;

		BusyPanel.SetActive (false);

		
		EnterPasswPanel.SetActive (false);



		CloseErrorWindow();



		Application.targetFrameRate = 30;

		
		InitSound ();



        if(Application.systemLanguage == SystemLanguage.Russian)
        {
            Lang.Selected = Language.RU;
        }

	

		if (!PhotonNetwork.connected && !PhotonNetwork.connecting)
        {
            PhotonNetwork.ConnectUsingSettings(gameVersion);
        }

        // Polls every 0.5 s from 0.5 s after start, so a dropped Photon connection is retried
        // without player action.
        InvokeRepeating("CheckConnection", 0.5f, 0.5f);

		

        if (PFab.Instance)
        {
            Debug.Log("Temp Username " + PFab.Instance.TempUsername);
        }

		if (!PFab.Instance)
		{
			Instantiate (PlayFabGO);
		}
        else
        {
            // The PFab branch runs when a PFab object already exists, for example when the menu is
            // entered again. Stats are saved only after PFab reports Loaded, then the user
            // re-enters and the ad timers are reset.
            if (PFab.Instance.Loaded)
            {
                PFab.Instance.SavePlayerStats();
            }
            PFab.Instance.UserEnter();
            CheckAndClearClasses();
            AddMoneyPanel.Instance.ShowTimer = 10f;
            AddMoneyPanel.Instance.ShowX5Timer = 3;
            // GetInt returns 0 for a missing key, so a first run with no "Rec" value still
            // schedules the interstitial 4 to 5 seconds later.
            if(PlayerPrefs.GetInt("Rec")>-100)
            Invoke("ShowADDelay", Random.Range(4f, 5f));
        }

        if (PFab.Instance)
        {
            Debug.Log("Temp Username " + PFab.Instance.TempUsername+" after");
        }

		if(GameMode.Instance && GameMode.Instance.ErrorText != string.Empty)
		{
			// A pending error text from the previous scene is shown: 4 seconds of display, fully
			// opaque for the first 3 and fading in the last one (see OnGUI).
			msgTime=4f;
		}

        if (GameMode.Instance)
            GameMode.Instance.Passw = string.Empty;
    }

    public void ShowADDelay()
    {
       GoogleMobileAdsDemoScript.Instance.ShowInterstitial();
    }

	public void InitSound()
	{
		if (!aS)
		{
			aS=GetComponent<AudioSource>();
		}
		
		// A stored "music" of 0 stops playback while the stored volume is still applied. On first
		// run both keys get defaults instead (music on, volume 1).
		if (PlayerPrefs.HasKey ("music")) {
			if (PlayerPrefs.GetInt ("music") == 0) {
				aS.Stop ();
			}
			aS.volume = PlayerPrefs.GetFloat ("vol");
		} else {
			PlayerPrefs.SetInt ("music", 1);
			PlayerPrefs.SetFloat("vol", 1);
		}

		Debug.Log ("Change music " + PlayerPrefs.GetInt ("music"));
	}

	public void StartTappex()
	{
	

	}

	void CheckConnection()
	{
		ReconnectFlag = false;

		// Requests a new connection only from the Disconnected state, so a connect already under
		// way is not started twice.
		if(PhotonNetwork.connectionState == ConnectionState.Disconnected && PhotonNetwork.connectionState != ConnectionState.Connecting)
		{
			PhotonNetwork.ConnectUsingSettings (gameVersion);
			Debug.Log ("Try reconnect");
		}
    }
	public void quickPlay()
    {
		JoinRoom = true;

        if (TappxManagerUnity.instance)
        {
            TappxManagerUnity.instance.hide();
        }
        StartCoroutine(PFab.Instance.SetPfabStatisticData());
        StartCoroutine(PFab.Instance.SetPlayerStats(0));

        if (PhotonNetwork.connectedAndReady)
        {
            // Score is reset when leaving a previous room for a new match.
            if (PhotonNetwork.inRoom) PhotonNetwork.player.SetScore(0); 
            if (PhotonNetwork.GetRoomList().Length > 0)
            {
                // Up to 11 attempts (i = 0..10). Each attempt samples random rooms, so a fitting
                // room missed by one attempt can be hit by the next. If all attempts fail, a new
                // room is created.
                for (int i = 0; i <= 10; i++ )
                    if (TryConnectRoom()) return;
                CreateRoom();

            }
            else
            {
                CreateRoom();
            }

        }
        else
		{
			if(Lang.Selected==Language.RU)
			ShowErrorWindow (Lang.BadInternetCoccnectionRU);
			else
			ShowErrorWindow("Bad Internet connection. Try again");
		}

    }

	private void CreateRoom()
	{
        // Does nothing unless the client is in the lobby or already in a room.
        if (PhotonNetwork.insideLobby || PhotonNetwork.inRoom)
        {
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.player.SetScore(0);

                // Only the master client rewrites the room's properties. Everyone then reads
                // "MapN" back from the room, but the scene loaded is always "Assault".
                if (PhotonNetwork.isMasterClient)
                {
                    RoomOptions cust = GenerateRoomProps();
                    PhotonNetwork.room.SetCustomProperties(cust.CustomRoomProperties, null, false);
                }
                object MapN;
                PhotonNetwork.room.CustomProperties.TryGetValue("MapN", out MapN);
                GameMode.Instance.ErrorText = string.Empty;
                Debug.Log("Load map " + (string)MapN);
                PhotonNetwork.LoadLevel("Assault");
            }
            else
            {
                RoomOptions cust = GenerateRoomProps();
                if (PhotonNetwork.connectedAndReady)
                {       
                    // Random.Range with int bounds excludes the upper bound, so names run from
                    // "Room 0" to "Room 9999". JoinOrCreateRoom joins instead of creating if that
                    // name already exists.
                    string newName = "Room " + Random.Range(0, 10000);
                    PhotonNetwork.JoinOrCreateRoom(newName, cust, TypedLobby.Default);
                }
                GameMode.Instance.ErrorText = string.Empty;
                object MapN;
                cust.CustomRoomProperties.TryGetValue("MapN", out MapN);
                Debug.Log("Load map " + (string)MapN);
                PhotonNetwork.LoadLevel("Assault");
            }
        }
    }
    private bool TryConnectRoom()
    {
        RoomInfo[] rList = PhotonNetwork.GetRoomList();

        for (int i = 0; i < rList.Length; i++)
        {
            // Picks rList.Length random entries with repeats allowed, so with 3 rooms one try may
            // check room 2 three times and skip the others.
            RoomInfo ri = rList[Random.Range(0, rList.Length)];
            object MapN;
            object Mode;
            object Passw;
            ri.CustomProperties.TryGetValue("MapN", out MapN);
            ri.CustomProperties.TryGetValue("Mode", out Mode);
            ri.CustomProperties.TryGetValue("Passw", out Passw);
            // Only rooms of the same game mode whose "Passw" property is the empty string are
            // joined.
            if ((GameModes)Mode == GameMode.Instance.Mode && (string)Passw == string.Empty)
            {
                GameMode.Instance.ErrorText = string.Empty;
                joinRoom(ri.Name, (string)MapN);
                return true;
            }

        }
        return false;
    }

	/// <summary>
	/// Chooses random bot and zombie counts, stores them in PlayerPrefs, and returns room options
	/// for a random map of the current mode.
	/// </summary>
	private RoomOptions GenerateRoomProps()
    {

        // The upper bound is the last entry of the options array and is exclusive, so with a last
        // option of 10 the count is 4 to 9.
        PlayerPrefs.SetInt("bots", Random.Range(4, maxBotOptions[maxBotOptions.Length - 1]));
        PlayerPrefs.SetInt("zombies", Random.Range(4, maxZombieOptions[maxZombieOptions.Length - 1]));
        RoomOptions cust = new RoomOptions();

        cust.MaxPlayers = 5;
        cust.CleanupCacheOnLeave = true;

        mapItem curMap = GetRandomMap(GameMode.Instance.Mode);

        // These keys are published to the lobby room list, which is what lets TryConnectRoom read
        // map, mode and password without joining.
        string[] keysForLobby = { "MapN", "ZombieC", "BotC", "Mode", "Passw" };

        cust.CustomRoomPropertiesForLobby = keysForLobby;

        cust.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
        cust.CustomRoomProperties.Add("MapN", curMap.levelToLoad);
        cust.CustomRoomProperties.Add("ZombieC", PlayerPrefs.GetInt("zombies"));
        cust.CustomRoomProperties.Add("BotC", PlayerPrefs.GetInt("bots"));
        cust.CustomRoomProperties.Add("Mode", (int)GameMode.Instance.Mode);
        cust.CustomRoomProperties.Add("Passw", GameMode.Instance.Passw);

        // Needs curRank to be set beforehand by updateRank, because its abbreviation prefixes the
        // network name, for example "[PVT] Name".
        PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;
        return cust;

    }


    /// <summary>
    /// Keeps drawing random maps until one lists Mode in AllowGameModes, so at least one map must
    /// allow each mode that is requested.
    /// </summary>
    mapItem GetRandomMap(GameModes Mode)
    {
        mapItem curMap = null;


        while (true)
        {
            curMap = maps[Random.Range(0, maps.Length)];
            foreach (GameModes gm in curMap.AllowGameModes)
            {
                if (gm == Mode) return curMap;
            }

        }
    }

	public void joinRoom(string nm, string MapN)
	{
		if (PhotonNetwork.connectionState != ConnectionState.Connected) {
			if(Lang.Selected==Language.RU)
			ShowErrorWindow (Lang.BadInternetCoccnectionRU);
			else
			ShowErrorWindow("Bad Internet connection. Try again");
			return;
		}
		JoinRoom = true;
		PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;

		if (PhotonNetwork.inRoom) PhotonNetwork.player.SetScore(0); 


		// If several maps share the same levelToLoad, the last match in the maps array wins.
		foreach (mapItem mi in maps) {
			if (mi.levelToLoad == MapN) {
				mapToLoad = mi;
				Debug.Log(mi.levelToLoad+" / "+mi.levelToLoad);
			}
		}
		RoomInfo[] rList = PhotonNetwork.GetRoomList();

		// The room must still be in the cached room list; otherwise the player is told to refresh.
		// The scene load is started before JoinRoom.
		for (int i = 0; i <rList.Length; i++) {
			if(nm == rList[i].Name)
			{
				BusyPanel.SetActive(true);
				GameMode.Instance.ErrorText = string.Empty;
				PhotonNetwork.LoadLevel("Assault");
				PhotonNetwork.JoinRoom(nm);
				return;
			}

		}
        if (Lang.Selected == Language.RU)
            ShowErrorWindow(Lang.PressRefreshRU);
        else
            ShowErrorWindow("List is old. Press Refresh");

	}

	void FixedUpdate()
	{
		if (msgTime > 0) {
			msgTime -= Time.fixedDeltaTime;
		}
	}

	void OnGUI()
	{
		GUIStyle gUIS = new GUIStyle ("Label");
		gUIS.alignment = TextAnchor.UpperLeft;
		gUIS.fontSize = 24;
		

		GUI.skin = skin;
		if (msgTime>0) {
			Color c = Color.white;
			// Alpha equals the remaining seconds, clamped by Unity at 1: at 0.5 s left the label
			// is half transparent.
			c.a=msgTime;
			GUI.color=c;
            GUI.Label(new Rect(25, Screen.height - 100, 500, 50), GameMode.Instance.ErrorText, gUIS);
        }

	}

	IEnumerator updatePFP()
	{
		// Downloads the picture again on every pass for as long as the coroutine runs, and stores
		// the URL back under "pfp" each time.
		while (true) 
		{
			WWW www = new WWW(profilePicURL);
			yield return www;
			profilePic = www.texture;
			www.Dispose();
			PlayerPrefs.SetString("pfp", profilePicURL);

		}
	}

	/// <summary>
	/// Loads name, password, volume, graphics, sensitivity and picture settings, writing a default
	/// for each missing key. It then seeds the starter loadout through CheckAndClearClasses.
	/// </summary>
	public void LoadPlayerPrefs()
	{
		if (!PlayerPrefs.HasKey ("name")) {
			// New players get a generated name and password, which are written to PlayerPrefs
			// straight away.
			PFab.Instance.GenerateRandomNamePassw();
			PlayerPrefs.SetString("name", playerName);
			PlayerPrefs.SetString("passw",playerPassw);
		} else {
			playerName = PlayerPrefs.GetString("name");
			playerPassw =  PlayerPrefs.GetString("passw");
		}
		if (PlayerPrefs.HasKey ("vol")) {
			audioLvl = PlayerPrefs.GetFloat ("vol");
		} else {
			PlayerPrefs.SetFloat ("vol", 1);
		}

		if (PlayerPrefs.HasKey ("music")) {

		} else {
			PlayerPrefs.SetInt ("music", 1);
		}

		if (PlayerPrefs.HasKey ("GFX")) {
			QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("GFX"));
		} else {
			PlayerPrefs.SetInt ("GFX", QualitySettings.GetQualityLevel());
		}

		if (PlayerPrefs.HasKey ("mouse")) {
			sens = PlayerPrefs.GetFloat ("mouse");
		} else {
			PlayerPrefs.SetFloat ("mouse", 0.5f);
		}

		AudioListener.volume = audioLvl;
		aS = GetComponent<AudioSource> ();


		if (PlayerPrefs.HasKey ("pfp")&&PlayerPrefs.GetString("pfp")!=string.Empty) {
			profilePicURL = PlayerPrefs.GetString("pfp");
			StartCoroutine(updatePFP());
		}



		mapToLoad = maps [0];

		CheckAndClearClasses ();
	}

	public void CheckAndClearClasses()
	{
		// The "class" key marks a seeded profile. Without it, the first class, first gun and first
		// car are granted, and the car's "owns" value stores its Life.
		if (!PlayerPrefs.HasKey ("class")) {
			curClass = classPrefabs[0];
			PlayerPrefs.SetString("class", classPrefabs[0].name);
			PlayerPrefs.SetInt(guns[0].prefabName+"owns", 1);
			PlayerPrefs.SetString("Infantrywep", guns [0].prefabName);
			PlayerPrefs.SetString("Infantrycar", Cars [0].prefabName);
			PlayerPrefs.SetInt (Cars [0].prefabName + "owns", Cars[0].Life);
		}

		updateRank ();

		mapToLoad = maps [0];

		if(PlayerStats.Instance)
		PlayerStats.Instance.UpdateInfo();
	}

	public void updateRank()
	{
		// Every rank whose xp threshold is reached overwrites curRank, so the ranks array must be
		// in ascending xp order. With xp 250 and thresholds 0, 100 and 500, the result is index 1.
		foreach (rankItem r in ranks) {
			if(PlayerPrefs.GetInt("xp")>=r.xp)
			{
				curRank = r;
                curRankIndex = System.Array.IndexOf(ranks, curRank);
                // From the fourth rank on (index 3 or higher), the feedback panel is offered until
                // "Feedback" is set to something other than 0.
                if(curRankIndex >=3 && PlayerPrefs.GetInt("Feedback")==0 && LikeGame.Instance)
                LikeGame.Instance.InitPanel();
				PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;
			}
		}
	}

	public void setDefault()
	{
		// Writes guns[0].name as the weapon of each class whose camera holds a wepManager.
		foreach(GameObject g in classPrefabs) {
			characterControls cc = g.GetComponent<characterControls>();
			
			wepManager wm = cc.fpsCam.GetComponentInChildren<wepManager>();
			if(wm!=null)
			{
				PlayerPrefs.SetString(g.name+"wep", Lobby.Instance.guns[0].name);
			}
		}

	}

	public void ShowLoadingWindow()
	{
		LoadingPanel.SetActive (true);
		BusyPanel.SetActive(true);
	}
	public void HideLoadingWindow()
	{
		// The null checks let this run while the panels are being destroyed.
		if(LoadingPanel)
		LoadingPanel.SetActive (false);
		if(BusyPanel)
		BusyPanel.SetActive(false);
	}
	public void ShowErrorWindow(string Error, int critical = 1, PlayFabErrorCode PFErrorCode = PlayFabErrorCode.Success) // 1 - regular , 2 -critical - quit game
	{
        Debug.LogError("Error " + Error);
		ErrorWindow = critical;

		ErrorMessage = Error;
		ErrorPanelGO.SetActive (true);
		// With a PlayFab code, Russian players get a localized text chosen by code or by message;
		// everything else shows the raw message. ErrorWindow keeps the passed mode.
		if (PFErrorCode != PlayFabErrorCode.Success) {
			if(Error == "User not found" && Lang.Selected==Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<Text>().text = "Пользователь не найден. Нажмите СОЗДАТЬ";
            }
            else if (PFErrorCode == PlayFabErrorCode.UserisNotValid && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<Text>().text = "Пользователь не найден. Введите другое имя и нажмите СОЗДАТЬ";
            }
            else if (PFErrorCode == PlayFabErrorCode.InvalidUsernameOrPassword && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<Text>().text = "Неправильное имя или пароль. Если новый пользователь, нажмите СОЗДАТЬ";
            }
            else if ((PFErrorCode == PlayFabErrorCode.InvalidUsername || PFErrorCode == PlayFabErrorCode.InvalidParams || PFErrorCode == PlayFabErrorCode.UserisNotValid) && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<Text>().text = "Недопустимое имя. Выберите другое (Допустимы символы только латинского алфавита)";
            }
            else if ((PFErrorCode == PlayFabErrorCode.InvalidPassword) && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<Text>().text = "Пароль содержит недопустимые символы, либо пароль слишком короток. Допустимы символы только латинского алфавита.";
            }
            else if ((PFErrorCode == PlayFabErrorCode.UserAlreadyAdded || PFErrorCode==PlayFabErrorCode.UsernameNotAvailable) && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<Text>().text = "Пользователь существует. Выберите другое имя";
            }
			else if((Error == "The display name entered is not available.")&& Lang.Selected==Language.RU)
			{
				ErrorPanelGO.GetComponentInChildren<Text>().text = "Недопустимое имя. Выберите другое.";
			}
            else
            {
                ErrorPanelGO.GetComponentInChildren<Text>().text = Error;
            }
			return;			
		}

		// A regular error (critical 1 or less) of 38 or more characters is replaced by a generic
		// text. A 40-character message passed with critical 2 is shown unchanged.
		if (Error.Length >= 38 && critical <= 1) {
			if(Lang.Selected==Language.RU)
			ErrorPanelGO.GetComponentInChildren<Text> ().text = "Нераспознанная ошибка. Попробуйте другой логин/пароль!";
			else
			ErrorPanelGO.GetComponentInChildren<Text> ().text = "Unrecognized error. Try other Username|Password!";
			ErrorWindow = 1;
			return;
		}


			ErrorPanelGO.GetComponentInChildren<Text> ().text = Error;

	}

	public void CloseErrorWindow()
	{
		if (ErrorWindow == 1) {
			ErrorPanelGO.SetActive (false);
		} else if (ErrorWindow == 2) {
			Application.Quit();

		}
		else if (ErrorWindow==3) {
			VersionControl.Instance.UpdateVersion();
				return;
		}
		ErrorWindow = 0;
		ErrorPanelGO.SetActive (false);
	}

	public void CreateStats()
	{
        // Wipes every saved setting but keeps the new credentials. LoadPlayerPrefs then re-seeds
        // defaults, and because "class" is gone, CheckAndClearClasses grants the starter loadout
        // again.
        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetString("name", playerName);
        PlayerPrefs.SetString("passw", playerPassw);

        PFab.Instance.TempUsername = string.Empty; 
		PFab.Instance.TempPassw = string.Empty;
		LoadPlayerPrefs ();
	}

	void OnDestroy()
	{


	

	}


}
