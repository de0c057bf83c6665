// Room tests: the server panel, quick play and join, played as from the example.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the room menu through Game.Do command lines, then checks on-screen text, which widgets
/// are shown and the Photon room's name and custom properties; each test starts from a fresh engine
/// and a newly signed-up account, and tests never run in parallel because Game.cs disables it for
/// the assembly.
/// </summary>
public class RoomTests
{
    /// <summary>
    /// Builds one digit per name in argument order, so NumPlayers shown and the other two hidden
    /// gives "100".
    /// </summary>
    static string Shown(params string[] names) => string.Concat(names.Select(n => Game.Shown(n) ? "1" : "0"));

    /// <summary>
    /// Lists the maps in the order GetComponentsInChildren returns them, comma-separated, so the
    /// expected strings depend on the map items' hierarchy order.
    /// </summary>
    static string Maps() => string.Join(",", Commands.Find("AllMapScroll").GetComponentsInChildren<mapItem>().Select(m => m.levelToLoad));

    /// <summary>
    /// Reads a custom property of the current room, so it is only meaningful once a room has been
    /// joined or created.
    /// </summary>
    static object Prop(string key) => PhotonNetwork.room.CustomProperties[key];

    [Fact] // panel texts, modes, maps and dropdowns per mode; the player's choices make the room and Assault loads
    public void ServerPanelCreatesRoom()
    {
        Game.SignedUp();
        Game.Do("tap ServersButton");
        Assert.True(Game.OnScreen("CreateServerTXT: Create server:") && Game.OnScreen("CreateButtonLabel: CREATE"));
        Assert.Equal("PvP,Masher,Surrival,Boss", string.Join(",", Game.Get<Dropdown>("Mode").options.Select(o => o.text)));
        Assert.Matches("^RM[0-9]+$", Game.Get<InputField>("RoomName").text);
        Assert.Equal("Desert,Arena", Maps());
        Assert.Equal("100", Shown("NumPlayers", "NumZombies", "NumBots"));
        Game.Do("select Mode 3");
        // Mode index 3 (Boss) offers only Arena and hides all three count dropdowns.
        Assert.Equal("Arena/000", Maps() + "/" + Shown("NumPlayers", "NumZombies", "NumBots"));
        Game.Do("select Mode 1");
        // Mode index 1 (Masher) shows players and zombies but hides bots, which is why the next
        // select on NumBots is refused.
        Assert.Equal("Desert,City/110", Maps() + "/" + Shown("NumPlayers", "NumZombies", "NumBots"));
        Assert.StartsWith("  NumBots is not on the screen", Game.Do("select NumBots 3"));
        Game.Do("tap City", "select NumPlayers 1", "select NumZombies 3", "type RoomName MyRoom", "type Password pw", "tap CreateButton");
        Assert.Equal("Assault", Application.loadedLevelName);
        // Dropdown indexes map to values: NumPlayers index 1 gives MaxPlayers 3, and NumZombies
        // index 3 picks 6 from the options 0|2|4|6|8|10.
        Assert.Equal("MyRoom 3 City 6 1 pw", string.Join(" ", PhotonNetwork.room.Name, PhotonNetwork.room.MaxPlayers, Prop("MapN"), Prop("ZombieC"), Prop("Mode"), Prop("Passw")));
        Assert.Equal("[PVT] Alice", PhotonNetwork.playerName);
    }

    [Fact] // ServerPanel.InitDropdowns: the zombie dropdown shows the count the room gets
    public void ZombieDropdownShowsTheRoomsCount()
    {
        Game.SignedUp();
        Game.Do("tap ServersButton", "select Mode 1");
        // The zombie dropdown opens on index 2, showing 4, and the created room must carry that
        // same count.
        Assert.True(Game.OnScreen("NumZombies <4> of 0|2|4|6|8|10"));
        Game.Do("tap CreateButton");
        Assert.Equal(4, Prop("ZombieC"));
    }

    [Fact] // Russian texts and modes; no network -> Russian connection error
    public void ServerPanelRussian()
    {
        Game.SignedUp(true);
        Game.Do("tap ServersButton");
        Assert.True(Game.OnScreen("CreateServerTXT: " + Lang.CreateRU) && Game.OnScreen("ModeTXT: " + Lang.ModeRU));
        Assert.Equal("Игрок против игрока", Game.Get<Dropdown>("Mode").options[0].text);
        Game.Do("network off", "tap CreateButton");
        Assert.True(Game.OnScreen("ErrorTXT: " + Lang.BadInternetCoccnectionRU));
    }

    [Theory] // the network goes off -> connection error, no room; back on, the menu reconnects
    [InlineData("tap CreateButton")]
    [InlineData("tap PlayButton")]
    [InlineData("tap RoomsList/1/JoinButton")]
    public void NoConnection(string command)
    {
        Game.SignedUp();
        // The player goes through one battle and back to the menu before the network is cut, so
        // the command under test runs from a menu reached after a disconnect.
        Game.Do("tap PlayButton", "tap 5", "click Disconnect", "frames 5", "tap ServersButton", "network off");
        Assert.False(PhotonNetwork.connected);
        Game.Do(command);
        Assert.True(Game.OnScreen("ErrorTXT: Bad Internet connection. Try again"));
        Assert.False(PhotonNetwork.inRoom);
        Game.Do("network on", "wait 1");
        Assert.True(PhotonNetwork.connected);
    }

    [Fact] // room list 29 lines a page, next and previous
    public void RoomListPages()
    {
        Game.SignedUp();
        // Each room is created and left at once, leaving 35 listed rooms, R0 to R34.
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
        Assert.Equal(29, Lines("tap ServersButton"));
        // 35 rooms at 29 a page leave 6 lines on the second page, which begins at R29.
        Assert.Equal(6, Lines("tap NextList"));
        Assert.True(Game.OnScreen("LineRoom: R29") && !Game.OnScreen("LineRoom: R28"));
        Assert.Equal(29, Lines("tap PrevList"));
        Assert.True(Game.OnScreen("LineRoom: R0"));
    }

    [Fact] // quick play joins an open listed room of its mode, else creates one; a room line joins
    public void QuickPlayAndJoin()
    {
        Game.SignedUp();
        Game.Do("tap PlayButton");
        string pvp = PhotonNetwork.room.Name;
        // The second room carries a password, and quick play must pass it over and create a fresh
        // "Room N" in Masher mode.
        Game.Do("tap 5", "click Disconnect", "tap ServersButton", "select Mode 1", "type Password pw", "tap CreateButton", "tap 5", "click Disconnect", "tap PlayButton");
        string masher = PhotonNetwork.room.Name;
        Assert.Matches("^Room [0-9]+$", masher);
        Assert.NotEqual(pvp, masher);
        Assert.Contains((string)Prop("MapN"), new[] { "Desert", "City" });
        Assert.InRange((int)Prop("ZombieC"), 4, 9);
        Assert.InRange((int)Prop("BotC"), 4, 9);
        // The room has an empty password, so the concatenation reads "1" followed directly by "
        // Assault".
        Assert.Equal("1 Assault", Prop("Mode") + (string)Prop("Passw") + " " + Application.loadedLevelName);
        Game.Do("tap 5", "click Disconnect", "tap PlayButton");
        // A second quick play finds the open Masher room just made and joins it rather than
        // creating another.
        Assert.Equal(masher, PhotonNetwork.room.Name);
        Game.Do("tap 5", "click Disconnect", "tap ServersButton", "tap RoomsList/1/JoinButton");
        Assert.Equal(pvp + " Assault", PhotonNetwork.room.Name + " " + Application.loadedLevelName);
    }

    [Fact] // roomManager: a joined room's mode governs the battle, whatever the menu's mode was
    public void JoinedRoomsModeGovernsTheBattle()
    {
        Game.SignedUp();
        // The menu is left on mode 1, but row 1 of the list is the earlier PvP room, so joining it
        // must bring PvP rules.
        Game.Do("tap PlayButton", "tap 5", "click Disconnect", "tap ServersButton", "select Mode 1", "tap RoomsList/1/JoinButton", "tap 5");
        Assert.Equal(GameModes.PvP, GameMode.Instance.Mode);
        Assert.True(Game.OnScreen("gui: Zombies: 0") && !Game.OnScreen("gui: Spawn"));
    }
}
