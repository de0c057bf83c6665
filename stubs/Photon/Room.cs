// Stand-in for Photon PUN classic's RoomInfo, Room, RoomOptions, PhotonPlayer, ScoreExtensions and
// ExitGames.Client.Photon.Hashtable (Photon's property table).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}
	}
}

public class RoomInfo
{
	public string Name { get; internal set; }
	public int PlayerCount { get; internal set; }
	public byte MaxPlayers { get; internal set; }
	public Hashtable CustomProperties { get; } = new Hashtable();
}

public class Room : RoomInfo
{
	readonly string[] lobbyKeys;

	internal Room(string name, RoomOptions options)
	{
		Name = name;
		PlayerCount = 1;
		MaxPlayers = options.MaxPlayers;
		lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
		SetCustomProperties(options.CustomRoomProperties);
	}

	// A null value removes the key. expectedValues (a check-and-swap between clients) has no other client to guard against.
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		foreach (KeyValuePair<object, object> p in propertiesToSet ?? new Hashtable())
			if (p.Value == null)
				CustomProperties.Remove(p.Key);
			else
				CustomProperties[p.Key] = p.Value;
	}

	// The room as the lobby lists it: only the properties named by CustomRoomPropertiesForLobby.
	internal RoomInfo ForLobby()
	{
		var info = new RoomInfo { Name = Name, PlayerCount = PlayerCount, MaxPlayers = MaxPlayers };
		foreach (string key in lobbyKeys.Where(CustomProperties.ContainsKey))
			info.CustomProperties[key] = CustomProperties[key];
		return info;
	}
}

public class RoomOptions
{
	public byte MaxPlayers { get; set; }
	public bool CleanupCacheOnLeave { get; set; } = true;
	public Hashtable CustomRoomProperties { get; set; }
	public string[] CustomRoomPropertiesForLobby { get; set; }
}

public class PhotonPlayer
{
	internal int score;

	public string NickName { get; set; } = string.Empty;
	public int ID { get; internal set; } = -1;
}

public static class ScoreExtensions
{
	public static void SetScore(this PhotonPlayer player, int newScore) => player.score = newScore;
	public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent) => player.score += scoreToAddToCurrent;
	public static int GetScore(this PhotonPlayer player) => player.score;
}
