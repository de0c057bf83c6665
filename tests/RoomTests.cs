using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    static void Open(bool russian = false)
    {
        Game.SignedUp(russian);
    }

    static string Shown(params string[] names) => string.Concat(names.Select(n => Commands.Find(n).activeSelf ? "1" : "0"));

    static string Maps() => string.Join(",", Commands.Find("AllMapScroll").GetComponentsInChildren<mapItem>().Select(m => m.levelToLoad));

    static object Prop(string key) => PhotonNetwork.room.CustomProperties[key];

    static void Offline() => PhotonNetwork.Disconnect();

    [Fact] // J14: panel texts, modes, maps and dropdowns per mode; the choices make the room and Assault loads
    public void ServerPanelCreatesRoom()
    {
        Open();
        Game.Do("call ServerPanel InitPanel");
        Assert.True(Game.OnScreen("CreateServerTXT: Create server:") && Game.OnScreen("CreateButtonLabel: CREATE"));
        Assert.Equal("PvP,Masher,Surrival,Boss", string.Join(",", Game.Get<Dropdown>("Mode").options.Select(o => o.text)));
        Assert.Matches("^RM[0-9]+$", Game.Get<InputField>("RoomName").text);
        Assert.Equal("Desert,Arena", Maps());
        Assert.Equal("100", Shown("NumPlayers", "NumZombies", "NumBots"));
        Game.Do("select Mode 3", "call ServerPanel ChangeGameMode");
        Assert.Equal("Arena/000", Maps() + "/" + Shown("NumPlayers", "NumZombies", "NumBots"));
        Game.Do("select Mode 1", "call ServerPanel ChangeGameMode");
        Assert.Equal("Desert,City/110", Maps() + "/" + Shown("NumPlayers", "NumZombies", "NumBots"));
        Game.Do("call City Select", "select NumPlayers 1", "call ServerPanel ChooseNumPlayers", "select NumZombies 2", "call ServerPanel ChooseNumZombies",
            "select NumBots 3", "call ServerPanel ChooseNumBots", "type RoomName MyRoom", "call ServerPanel ChooseRoomName",
            "type Password pw", "call ServerPanel ChoosePasw", "call ServerPanel CreateRoom");
        Assert.Equal("Assault", Application.loadedLevelName);
        Assert.Equal("MyRoom 3 City 4 3 1 pw", string.Join(" ", PhotonNetwork.room.Name, PhotonNetwork.room.MaxPlayers, Prop("MapN"), Prop("ZombieC"), Prop("BotC"), Prop("Mode"), Prop("Passw")));
        Assert.Equal("[PVT] Alice", PhotonNetwork.playerName);
    }

    [Fact] // J14: Russian texts and modes; not connected -> Russian connection error
    public void ServerPanelRussian()
    {
        Open(true);
        Game.Do("call ServerPanel InitPanel");
        Assert.True(Game.OnScreen("CreateServerTXT: " + Lang.CreateRU) && Game.OnScreen("ModeTXT: " + Lang.ModeRU));
        Assert.Equal("Игрок против игрока", Game.Get<Dropdown>("Mode").options[0].text);
        Offline();
        Game.Do("call ServerPanel CreateRoom");
        Assert.True(Game.OnScreen("ErrorTXT: " + Lang.BadInternetCoccnectionRU));
    }

    [Theory] // J14, J15: not connected -> connection error, no room
    [InlineData("call ServerPanel CreateRoom")]
    [InlineData("call Lobby quickPlay")]
    [InlineData("call Lobby joinRoom R1 Desert")]
    public void NoConnection(string command)
    {
        Open();
        Game.Do("call ServerPanel InitPanel");
        Offline();
        Game.Do(command);
        Assert.True(Game.OnScreen("ErrorTXT: Bad Internet connection. Try again"));
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact] // J14: room list 29 lines a page, next and previous
    public void RoomListPages()
    {
        Open();
        for (int i = 0; i < 35; i++)
        {
            PhotonNetwork.JoinOrCreateRoom("R" + i, new RoomOptions { MaxPlayers = 5 }, null);
            PhotonNetwork.LeaveRoom();
        }
        int Lines(params string[] commands)
        {
            Game.Do(commands);
            return Commands.Find("RoomsList").GetComponentsInChildren<RoomUI>().Length;
        }
        Assert.Equal(29, Lines("call ServerPanel InitPanel"));
        Assert.Equal(6, Lines("call ServerPanel ChooseNextList", "call ServerPanel RefreshRoomsList"));
        Assert.True(Game.OnScreen("LineRoom: R29") && !Game.OnScreen("LineRoom: R28"));
        Assert.Equal(29, Lines("call ServerPanel ChoosePrevList", "call ServerPanel RefreshRoomsList"));
        Assert.True(Game.OnScreen("LineRoom: R0"));
    }

    [Fact] // J15: quick play joins an open listed room of its mode, else creates one; a room line joins; an old name asks for refresh
    public void QuickPlayAndJoin()
    {
        Open();
        Game.Do("call Lobby quickPlay");
        string pvp = PhotonNetwork.room.Name;
        Game.Do("tap 5", "click Disconnect", "call ServerPanel InitPanel", "select Mode 1", "call ServerPanel ChangeGameMode",
            "type Password pw", "call ServerPanel ChoosePasw", "call ServerPanel CreateRoom", "tap 5", "click Disconnect", "call Lobby quickPlay");
        string masher = PhotonNetwork.room.Name;
        Assert.Matches("^Room [0-9]+$", masher);
        Assert.NotEqual(pvp, masher);
        Assert.Contains((string)Prop("MapN"), new[] { "Desert", "City" });
        Assert.InRange((int)Prop("ZombieC"), 4, 9);
        Assert.InRange((int)Prop("BotC"), 4, 9);
        Assert.Equal("1 Assault", Prop("Mode") + (string)Prop("Passw") + " " + Application.loadedLevelName);
        Game.Do("tap 5", "click Disconnect", "call Lobby quickPlay");
        Assert.Equal(masher, PhotonNetwork.room.Name);
        Game.Do("tap 5", "click Disconnect", "call ServerPanel InitPanel", "call RoomsList/1 Join");
        Assert.Equal(pvp + " Assault", PhotonNetwork.room.Name + " " + Application.loadedLevelName);
        Game.Do("tap 5", "click Disconnect", "call Lobby joinRoom Gone Desert");
        Assert.True(Game.OnScreen("ErrorTXT: List is old. Press Refresh"));
        Assert.False(PhotonNetwork.inRoom);
    }
}
