// Stand-in for Photon PUN classic's PhotonNetwork: this process is the only client of a room server held in
// memory. Connecting enters the lobby on the next frame, or fails there while the device's network is off; the
// network going off drops the connection. Rooms stay listed after their players left (as with an empty-room time
// to live), so that a client can join them again.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum ConnectionState { Disconnected, Connecting, Connected }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public static class PhotonNetwork
{
	static bool online, connectingNow;
	static Room current;
	static readonly List<Room> rooms = new List<Room>();
	static int lastViewId;
	static readonly List<GameObject> instantiated = new List<GameObject>();

	static PhotonNetwork()
	{
		EngineHost.NetworkLost += () => EngineHost.Later(() =>
		{
			if (online)
			{
				Debug.Log("Connection lost: the network is off");
				Disconnect();
			}
		});
		EngineHost.Resetting += () =>
		{
			online = connectingNow = false;
			current = null;
			rooms.Clear();
			lastViewId = 0;
			instantiated.Clear();
			player = new PhotonPlayer();
		};
	}

	public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
	public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
	public static bool connected => online;
	public static bool connecting => connectingNow;
	public static bool connectedAndReady => online;
	public static ConnectionState connectionState => online ? ConnectionState.Connected : connectingNow ? ConnectionState.Connecting : ConnectionState.Disconnected;
	public static bool insideLobby => online && current == null;
	public static bool inRoom => current != null;
	public static Room room => current;
	public static bool isMasterClient => current != null;
	public static PhotonPlayer[] playerList => current != null ? new[] { player } : new PhotonPlayer[0];

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (online || connectingNow)
		{
			Debug.Log("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + connectionState);
			return false;
		}
		connectingNow = true;
		EngineHost.Later(() =>
		{
			connectingNow = false;
			online = EngineHost.NetworkOn;
			if (!online)
				Debug.Log("Failed to connect to Photon: the network is off");
		});
		return true;
	}

	public static RoomInfo[] GetRoomList() => rooms.ConvertAll(r => r.ForLobby()).ToArray();

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!CanMatch("JoinOrCreateRoom"))
			return false;
		if (!rooms.Exists(r => r.Name == roomName))
			rooms.Add(new Room(roomName, roomOptions ?? new RoomOptions()));
		return Enter(roomName);
	}

	// No other client is in a room, so this one enters it as its master client.
	static bool Enter(string roomName)
	{
		current = rooms.Find(r => r.Name == roomName);
		current.PlayerCount = 1;
		player.ID = 1;
		SendMonoMessage("OnJoinedRoom");
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!CanMatch("JoinRoom"))
			return false;
		if (rooms.Exists(r => r.Name == roomName))
			return Enter(roomName);
		SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
		return true;
	}

	static bool CanMatch(string operation)
	{
		if (online && current == null)
			return true;
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	public static bool LeaveRoom()
	{
		if (current == null)
		{
			Debug.Log("PhotonNetwork.LeaveRoom() failed. Client is not in a room.");
			return false;
		}
		current.PlayerCount = 0;
		current = null;
		player.ID = -1;
		foreach (GameObject go in instantiated)
			if (go)
				Object.Destroy(go);
		instantiated.Clear();
		SendMonoMessage("OnLeftRoom");
		return true;
	}

	// The kicked client (here always this one) leaves the room and disconnects.
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient)
		{
			Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
			return false;
		}
		if (kickPlayer != player)
			return false;
		Disconnect();
		return true;
	}

	// The connection ends (a kick, or the host taking the network away).
	public static void Disconnect()
	{
		if (current != null)
			LeaveRoom();
		online = false;
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (current == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		PhotonView[] views = prefab ? prefab.GetComponentsInChildren<PhotonView>() : new PhotonView[0];
		if (views.Length == 0)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder and has a PhotonView.");
			return null;
		}
		// As PUN, the ids are set on the prefab before the copy is made, so that Awake sees them.
		foreach (PhotonView v in views)
		{
			v.viewID = player.ID * 1000 + ++lastViewId;
			v.ownerId = player.ID;
		}
		GameObject go = Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views)
			v.viewID = v.ownerId = 0;
		instantiated.RemoveAll(g => !g);
		instantiated.Add(go);
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		PhotonView view = targetGo.GetComponent<PhotonView>();
		if (view == null)
			Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
		else if (current != null && !view.isMine)
			Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
		else
			Object.Destroy(targetGo);
	}

	// As PUN's SendMonoMessage: every MonoBehaviour of the scene that has a method of that name gets the call.
	static void SendMonoMessage(string methodName, object parameter = null)
	{
		foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				PhotonView.Invoke(m, mb, m.GetParameters().Length == 0 ? null : new[] { parameter });
		}
	}
}
