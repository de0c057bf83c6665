/*
 * StartBattle runs once, either from Start when the level loads inside a room or from
 * OnJoinedRoom. It tags the player's name with their rank and spawns their car. On the master
 * client it also spawns zombies and bots, with counts read from the room's custom properties. A
 * car's remaining life is kept in PlayerPrefs under its prefab name plus "owns": it is read on
 * spawn and reset by RepairOrSpawnCar. Leaving the room or losing the connection loads scene 0,
 * and shows an error text unless NormalExit was set.
 */
using UnityEngine;
using System.Collections.Generic;

// The battle level's manager: spawns the player's car, the bots and zombies, and leaves the room.
public class roomManager : Photon.PunBehaviour
{
	public static roomManager Instance { get; private set; }

	public GUISkin skin;
	public rankItem[] ranks = {};
	[HideInInspector] public rankItem curRank;
	[HideInInspector] public string playerName = string.Empty;
	public GameObject camFollow;
	public Transform[] spawnPoints = {};
	public Transform[] botSpawnPoints = {};
	public GameObject[] botAi = {};
	public GameObject[] classPrefabs = {};
	public wepItem[] guns = {};
	public skinItem[] customSkinsAllWep = {};
	public int[] maxBotOptions = {};
	public int[] maxZombieOptions = {};
	public List<GameObject> AllPlayers = new List<GameObject>();
	public List<GameObject> AllZombies = new List<GameObject>();
	public List<GameObject> AllBots = new List<GameObject>();
	[HideInInspector] public bool NormalExit;

	NetworkCar myCar;
	/// <summary>
	/// started stops a second StartBattle from Start and OnJoinedRoom, and leaving stops a second
	/// BackToMenu when both leave callbacks arrive for one exit.
	/// </summary>
	bool started, leaving;
	int botCount;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		if (PhotonNetwork.inRoom) StartBattle();
	}

	// Lobby.joinRoom loads this level before it joins the room.
	public override void OnJoinedRoom()
	{
		StartBattle();
	}

	void StartBattle()
	{
		if (started) return;
		started = true;
		playerName = PlayerPrefs.GetString("name");
		updateRank();
		SpawnCar();

		// Missing keys read as 0, so such a room spawns no AI and uses the GameModes value 0.
		int mode = RoomInt("Mode"), zombies = RoomInt("ZombieC"), bots = RoomInt("BotC");
		PlayerPrefs.SetInt("zombies", zombies);
		PlayerPrefs.SetInt("bots", bots);
		if (GameMode.Instance) GameMode.Instance.Mode = (GameModes)mode;
		// Only the master client spawns AI, so each networked bot exists once in the room.
		if (!PhotonNetwork.isMasterClient) return;
		// Zombies spawn in every mode but PvP.
		if (mode != (int)GameModes.PvP)
			for (int i = 0; i < zombies; i++) spawnBot("Zombie");
		// Bots spawn outside PvP, Surrival and Masher only.
		if (mode != (int)GameModes.PvP && mode != (int)GameModes.Surrival && mode != (int)GameModes.Masher)
			for (int i = 0; i < bots; i++) spawnBot("Bot");
	}

	int RoomInt(string key)
	{
		object v;
		PhotonNetwork.room.CustomProperties.TryGetValue(key, out v);
		// A value of any other type also counts as 0.
		return v is int ? (int)v : 0;
	}

	Transform SpawnPoint(Transform[] points)
	{
		// With no points, the manager's own transform is the spawn point.
		return points.Length > 0 ? points[Random.Range(0, points.Length)] : transform;
	}

	void SpawnCar()
	{
		string carName = PlayerPrefs.GetString("Infantrycar");
		Transform sp = SpawnPoint(spawnPoints);
		GameObject go = PhotonNetwork.Instantiate(carName, sp.position, sp.rotation, 0);
		myCar = go.GetComponent<NetworkCar>();
		// A stored life of 0 or less, which includes an unset key, keeps the prefab's own Life.
		int life = PlayerPrefs.GetInt(carName + "owns");
		if (life > 0) myCar.Life = life;

		CarInput input = go.GetComponent<CarInput>();
		input.controlable = true;
		input.CarCamera.SetActive(true);
		camFollow.SetActive(false);
		if (TouchController.Instance) TouchController.Instance.EnableController();

		// AllBuffered keeps the name call for clients that join later.
		go.GetComponent<PhotonView>().RPC("setName", PhotonTargets.AllBuffered, PhotonNetwork.playerName);
		myCar.ApplyUpgrades(myCar);
		Debug.Log("Spawned car " + carName + " with life " + myCar.Life);
	}

	public void spawnBot(string botName)
	{
		// Bots fall back to the player spawn points when none are set for them.
		Transform sp = SpawnPoint(botSpawnPoints.Length > 0 ? botSpawnPoints : spawnPoints);
		GameObject go = PhotonNetwork.Instantiate(botName, sp.position, sp.rotation, 0);
		// The running count makes names unique, e.g. "Zombie 3", and FindKillerScene matches on
		// these names.
		go.name = botName + " " + (++botCount);
		if (botName == "Zombie") AllZombies.Add(go);
		else AllBots.Add(go);
	}

	public NetworkCar GetCar()
	{
		// A destroyed car compares as null in Unity, so this returns a real null for it.
		return myCar ? myCar : null;
	}

	public void SetCarLife(NetworkCar car, int life)
	{
		if (car) PlayerPrefs.SetInt(car.prefabName + "owns", life);
	}

	public GameObject FindKillerScene(string killerName)
	{
		// Players are searched first, then bots, then zombies, and the first name match wins.
		foreach (List<GameObject> list in new[] { AllPlayers, AllBots, AllZombies })
			foreach (GameObject g in list)
				if (g && g.name == killerName) return g;
		return null;
	}

	public void Died(string killer)
	{
		Debug.Log("Killed by " + killer);
		camFollow.SetActive(true);
	}

	public void RepairOrSpawnCar()
	{
		string carName = PlayerPrefs.GetString("Infantrycar");
		NetworkCar prefab = Resources.Load<GameObject>(carName).GetComponent<NetworkCar>();
		// Storing the prefab's Life means the next spawn starts at full life.
		PlayerPrefs.SetInt(carName + "owns", prefab.Life);
		NetworkCar car = GetCar();
		// A live car is refilled in place, and a dead or missing one is replaced by a new spawn.
		if (car && car.Life > 0)
		{
			car.Life = prefab.Life;
			car.Shield = prefab.Shield;
			Debug.Log("Car repaired: " + car.Life);
		}
		else SpawnCar();
	}

	public void updateRank()
	{
		// The last rank in array order whose xp is reached wins; e.g. with ranks at 0, 100 and 500
		// and 250 xp, the 100 rank tags the name as "[abbreviation] name".
		foreach (rankItem r in ranks)
		{
			if (PlayerPrefs.GetInt("xp") >= r.xp)
			{
				curRank = r;
				// If no rank is reached, PhotonNetwork.playerName is left as it was.
				PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;
			}
		}
	}

	public override void OnLeftRoom()
	{
		BackToMenu();
	}

	public override void OnDisconnectedFromPhoton()
	{
		BackToMenu();
	}

	void BackToMenu()
	{
		if (leaving) return;
		leaving = true;
		// An exit is taken as wanted only when NormalExit was set beforehand; otherwise GameMode
		// gets an error text for the menu.
		if (!NormalExit && GameMode.Instance)
		{
			if (Lang.Selected == Language.RU)
			{
				GameMode.Instance.ErrorText = Lang.RoomDisconnectedRU;
			}
			else
			{
				GameMode.Instance.ErrorText = "Disconnected from the room";
			}
		}
		Application.LoadLevel(0);
	}
}
