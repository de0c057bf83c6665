/*
 * Shows one room as its name, "count/max" players (for example "3/8") and the map from the custom
 * property "MapN". Join passes the room name and that same map to Lobby.joinRoom. The room field
 * must be set before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

// A line of ServerPanel's room list; its button joins the room.
public class RoomUI : MonoBehaviour
{
    public RoomInfo room;
    public Text RoomName;
    public Text Players;
    public Text Map;

    void Start()
    {
        RoomName.text = room.Name;
        Players.text = room.PlayerCount + "/" + room.MaxPlayers;
        Map.text = MapName();
    }

    public void Join()
    {
        Lobby.Instance.joinRoom(room.Name, MapName());
    }

    string MapName()
    {
        object map;
        // A room without "MapN" leaves map null, so the map name is null both when shown and when
        // joining.
        room.CustomProperties.TryGetValue("MapN", out map);
        return (string)map;
    }
}
