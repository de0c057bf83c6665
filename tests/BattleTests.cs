// Battle tests, played as from the example: the player's car carries the view and the soldier.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static NetworkCar Car => roomManager.Instance.GetCar();

    static float Speed => Car.GetComponent<Rigidbody>().velocity.magnitude;

    static bool Shown(Component car, string part) => car.transform.Find(part).gameObject.activeSelf;

    static int Zombies(int health) => roomManager.Instance.AllZombies.Count(z => z.GetComponent<zombieAi>().health == health);

    static int Times(string text) => EngineHost.Log.Count(l => l == text);

    // Lets the game run until the condition holds (at most 20 s).
    static void Until(System.Func<bool> condition)
    {
        for (int i = 0; i < 1000 && !condition(); i++)
            Game.Do("frames 1");
    }

    // A room of the Masher mode: its zombies stand in the car's line of fire.
    const string Masher = "tap ServersButton|select Mode 1|tap CreateButton|wait 0.3";

    // A room of the Boss mode: zombies and bots.
    const string Boss = "tap ServersButton|select Mode 3|tap CreateButton|wait 0.3";

    static void Battle(string room = "tap PlayButton|wait 0.3")
    {
        Game.Do(room.Split('|'));
    }

    static void Serialize(NetworkCar car, PhotonStream stream) =>
        typeof(NetworkCar).GetMethod("OnPhotonSerializeView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(car, new object[] { stream, new PhotonMessageInfo() });

    [Fact] // the chosen car spawns under control with the view; stick drives, aim turns the turret and the view, drag slows; HUD; sync
    public void SpawnAndDrive()
    {
        Game.SignedUp();
        Battle();
        Assert.Equal("[PVT] Alice", Car.name);
        Assert.True(Car.m_CarInput.controlable && Camera.main.gameObject == Car.m_CarInput.CarCamera && !roomManager.Instance.camFollow.activeSelf);
        Assert.True(Shown(Car, "GrenadeLauncher") && !Shown(Car, "Rocket"));
        Assert.True(Game.OnScreen("gui: HP | 100") && Game.OnScreen("gui: SH | 100") && Game.OnScreen("gui: 6/6"));
        Game.Do("stick 0 1", "wait 1");
        Assert.True(Car.transform.position.z > 1 && Speed > 3);
        Game.Do("aim 5");
        Assert.Equal(350, Car.Turret.transform.localRotation.eulerAngles.y, 1);
        Assert.Equal(350, Camera.main.transform.eulerAngles.y, 1);
        Game.Do("stick 0 0");
        float before = Speed;
        Game.Do("wait 1");
        Assert.InRange(before - Speed, 0.01f, 0.2f);

        PhotonStream sent = new PhotonStream(true);
        Serialize(Car, sent);
        object[] data = sent.ToArray();
        Assert.Equal(new object[] { 0f, 0f, 0f, Car.transform.position, Car.transform.rotation }, data[..5]);
        NetworkCar remote = Object.Instantiate(Resources.Load<GameObject>("Buggy")).GetComponent<NetworkCar>();
        remote.GetComponent<PhotonView>().ownerId = 2;
        Serialize(remote, new PhotonStream(false, data));
        Assert.Equal(Car.transform.position, remote.correctPlayerPos);
        float far = Vector3.Distance(remote.transform.position, Car.transform.position);
        Game.Do("frames 10");
        Assert.True(Vector3.Distance(remote.transform.position, Car.transform.position) < far - 0.5f);
    }

    [Fact] // held fire per rateOfFire, ammo shown; a ray hit damages a zombie with blood, else a ground hit; empty clip; add ammo for a crystal
    public void CarWeapon()
    {
        Game.SignedIn(0, 2);
        Battle(Masher);
        Game.Do("tap Fire", "frames 3");
        Assert.InRange(100 * roomManager.Instance.AllZombies.Count - roomManager.Instance.AllZombies.Sum(z => z.GetComponent<zombieAi>().health), 30, 49);
        Assert.True(Times("PlayOneShot GrenadeLauncherShot") == 1 && Game.OnScreen("gui: 5/6"));
        Assert.NotNull(Commands.Find("BloodHit"));
        Game.Do("press Fire", "wait 0.15", "release Fire", "frames 3");
        Assert.True(Game.OnScreen("gui: 3/6"));
        Game.Do("aim 50", "tap Fire", "frames 3");
        Assert.NotNull(Commands.Find("GroundHit"));
        Game.Do("press Fire", "wait 0.5", "release Fire", "frames 3");
        Assert.True(Game.Logged("PlayOneShot EmptyClip") && Game.OnScreen("gui: 0/6"));
        Assert.InRange(Times("PlayOneShot EmptyClip"), 1, 5);
        Game.Do("tap Mini1", "frames 3");
        Assert.True(Game.OnScreen("gui: 6/6"));
        Assert.Equal(1, PlayerPrefs.GetInt("crystals"));
    }

    [Fact] // upgrades bought in the car shop are shown on the menu copy and, by RPC, on the battle car; the rocket fires single shots that damage on impact
    public void CarUpgradesAndProjectile()
    {
        Game.SignedIn(2500);
        Game.Do("tap CarsButton");
        NetworkCar shown = Game.Get<NetworkCar>("Buggy");
        Assert.Equal("GrenadeLauncher", PlayerPrefs.GetString("BuggyWeapoon"));
        Assert.True(Shown(shown, "GrenadeLauncher") && !Shown(shown, "Rocket") && !Shown(shown, "Turbo"));
        Game.Do("tap CarPreview/2", "tap CarDialogContent/3/ByButton", "wait 1", "tap CarPreview/3", "tap CarDialogContent/2/ByButton", "wait 1");
        Assert.True(Shown(shown, "Rocket") && Shown(shown, "Turbo") && !Shown(shown, "GrenadeLauncher"));
        Battle(Masher);
        Assert.True(Shown(Car, "Rocket") && Shown(Car, "Turbo") && !Shown(Car, "GrenadeLauncher") && !Shown(Car, "ExtraLife"));
        Assert.Equal("Turbo", Car.CheckByedItemOnCar(Car, "Engine").name);
        Assert.Null(Car.CheckByedItemOnCar(Car, "Life"));
        Game.Do("press Fire", "wait 0.5", "release Fire", "wait 0.5");
        Assert.Equal(1, Times("PlayOneShot RocketShot"));
        Assert.True(Game.Logged(" hit") && Zombies(20) > 0);
        Assert.Throws<System.ArgumentException>(() => Commands.Find("Shell"));
    }

    [Fact] // zombies' bites take the shield, then life (stored); at 0 the car dies by the zombie's name: death counted, feed, follow camera, explosion kills the zombies near, wheels gone, destroyed after 3 s
    public void DamageAndDeath()
    {
        Game.SignedUp();
        Battle(Masher);
        NetworkCar car = Car;
        Game.Do("stick 0 1");
        Until(() => car.Life < 100);
        Assert.Equal((0, car.Life), (car.Shield, PlayerPrefs.GetInt("Buggyowns")));
        Game.Do("stick 0 -1");
        Until(() => car.Life <= 0);
        Game.Do("frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
        string zombie = EngineHost.Log.First(l => l.StartsWith("Killed by ")).Substring(10);
        Assert.StartsWith("Zombie ", zombie);
        Assert.True(Game.OnScreen("gui: " + zombie + " killed [PVT] Alice") && roomManager.Instance.camFollow.activeSelf);
        Assert.True(Game.Logged("killed by [PVT] Alice"));
        Assert.False(car.m_CarInput.controlable || car.GetComponent<Collider>().enabled || car.transform.Find("Wheel0").GetComponent<MeshRenderer>().enabled);
        Game.Do("wait 2.5");
        Assert.NotNull(Car);
        Game.Do("wait 0.6");
        Assert.Null(Car);
    }

    [Fact] // ramming a zombie fast damages it (blood); driving into a built block shows dirt; the pause menu's Suicide kills the car
    public void RammingAndSuicide()
    {
        Game.SignedUp();
        Battle(Masher);
        Game.Do("call CarCamera Build", "wait 0.4");
        Assert.Equal(1, Engine.PositionToVoxelInfo(new Vector3(0, 1, 6)).GetVoxel());
        Game.Do("stick 0 1", "wait 2.5");
        Assert.True(Game.Logged(" hit") && Zombies(100) < roomManager.Instance.AllZombies.Count);
        Assert.NotNull(Commands.Find("BloodHit"));
        Assert.NotNull(Commands.Find("DirtHit"));
        Game.Do("tap 5", "click Suicide");
        Assert.True(Game.Logged("Killed by World") && Game.Logged("World killed [PVT] Alice"));
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
    }

    [Fact] // a car's explosion deals its damage: the zombies near die, the bots (150) live on at 30
    public void ExplosionDamage()
    {
        Game.SignedUp();
        Battle(Boss + "|tap 5|click Suicide|frames 2");
        Assert.Empty(roomManager.Instance.AllZombies);
        Assert.True(roomManager.Instance.AllBots.Count > 0 && roomManager.Instance.AllBots.All(b => b.GetComponent<zombieAi>().health == 30));
    }

    [Fact] // kills give score, XP and cash; the next kill past a rank's XP announces the promotion; a streak sound; Disconnect saves and returns to the menu
    public void KillRewards()
    {
        Game.SignedIn(0, 2, data: new CBPlayer { XP = 95 });
        Battle(Masher);
        Game.Do("press Fire", "wait 0.6", "release Fire", "frames 2");
        int kills = PlayerPrefs.GetInt("kills"), xp = PlayerPrefs.GetInt("xp") - 95, cash = PlayerPrefs.GetInt("addcash");
        Assert.InRange(xp, 15 * kills, 24 * kills);
        Assert.InRange(cash, 25 * kills, 54 * kills);
        Assert.True(Game.OnScreen("gui: Fragged   +"));
        Game.Do("tap Mini1", "frames 3", "press Fire", "wait 0.6", "release Fire", "frames 2");
        Assert.True(Game.Logged("Promoted!") && Game.OnScreen("gui: Bob promoted to Corporal"));
        Assert.Equal("[CPL] Bob", Car.name);
        Assert.True(Game.Logged("PlayOneShot DoubleKill"));
        kills = PlayerPrefs.GetInt("kills");
        cash = PlayerPrefs.GetInt("addcash");
        Assert.Equal(kills, PhotonNetwork.player.GetScore());
        Game.Do("tap 5", "click Disconnect", "wait 1");
        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.True(Game.OnScreen("CashTXT: " + cash) && Game.OnScreen("KillsTXT: " + kills) && Game.OnScreen("DeathsTXT: 1"));
    }

    [Fact] // a shot that kills through a zombie's head is a headshot (+10 XP +$5, counted); a bot's body kill is not
    public void Headshots()
    {
        Game.SignedUp();
        Battle(Boss + "|press Fire|wait 0.6|release Fire|frames 2");
        Assert.True(PlayerPrefs.GetInt("kills") > 0 && roomManager.Instance.AllBots.Count < PlayerPrefs.GetInt("bots"));
        Assert.False(Game.OnScreen("gui: Headshot +10 XP +$5") || PlayerPrefs.GetInt("headshots") > 0);
        Game.Do("tap 5", "click Disconnect", "wait 1");
        Battle(Masher + "|press Fire|wait 0.6|release Fire|frames 2");
        Assert.True(Game.OnScreen("gui: Headshot +10 XP +$5") && Game.Logged("PlayOneShot Headshot"));
        Assert.Equal(PlayerPrefs.GetInt("kills"), 1 + PlayerPrefs.GetInt("headshots"));
    }

    [Fact] // the pause menu lists players with scores, Kick, Spawn (zombies, and bots in Boss mode) up to the maximum, Resume; paused, the controls answer nothing; Kick leaves the room
    public void PauseMenu()
    {
        Game.SignedUp();
        Battle(Masher);
        Assert.StartsWith("  no button \"Spawn\"", Game.Do("click Spawn"));
        Game.Do("tap 5");
        Assert.Equal(4, roomManager.Instance.AllZombies.Count);
        foreach (string text in new[] { "Paused", "[PVT] Alice", " | 0", "Kick", "Zombies: 4", "Spawn", "Bots: 0", "MAX", "Suicide", "Resume", "Disconnect" })
            Assert.True(Game.OnScreen("gui: " + text), text);
        Game.Do("stick 0 1", "tap Fire", "tap 5", "wait 0.5");
        Assert.True(Speed < 0.01f && Game.OnScreen("gui: 6/6") && Game.OnScreen("gui: Paused"));
        for (int i = 4; i < 12; i++)
            Game.Do("click Spawn");
        Assert.True(Game.OnScreen("gui: Zombies: 10") && !Game.OnScreen("gui: Spawn"));
        Game.Do("click Resume", "wait 0.5");
        Assert.False(Game.OnScreen("gui: Paused"));
        Assert.True(Speed > 1);
        Game.Do("tap 5", "click Kick", "frames 2");
        Assert.True(Application.loadedLevel == 0 && Game.OnScreen("gui: Disconnected from the room"));
        Battle(Boss + "|tap 5");
        int zombies = roomManager.Instance.AllZombies.Count, bots = roomManager.Instance.AllBots.Count;
        Game.Do("click Spawn 2");
        Assert.True(Game.OnScreen("gui: Bots: " + (bots + 1)) && Game.OnScreen("gui: Zombies: " + zombies));
        Assert.StartsWith("  no button \"Spawn\" 3", Game.Do("click Spawn 3"));
    }

    [Fact] // the repair zone repairs the car through the account service and shows only while affordable
    public void RepairZone()
    {
        Game.SignedIn(150);
        Battle(Masher);
        Game.Do("stick 0 1");
        Until(() => Car.Life < 100);
        Game.Do("tap 12", "frames 1");
        Assert.True(Game.Logged("Car repaired: 100"));
        Assert.Equal((50, 100), (PlayerPrefs.GetInt("cash"), PlayerPrefs.GetInt("Buggyowns")));
        Assert.True(Game.OnScreen("gui: HP | 100"));
        Game.Do("tap 12");
        Assert.True(Game.Logged("Touch zone 12 is hidden"));
    }

    [Fact] // setAddWep shows one add-on and hides the others; FindAddWeap finds sights and barrels, FindWeapSkin skins, among the room's guns
    public void WeaponAddOns()
    {
        Game.SignedUp();
        Battle();
        wepAddMan addons = Game.Get<wepAddMan>("Addons");
        Game.Do("call Addons setAddWep RedDot");
        Assert.True(addons.myItem == "RedDot" && addons.AddWeapS[0].activeSelf && !addons.AddWeapS[1].activeSelf);
        Game.Do("call Addons setAddWep Silencer");
        Assert.True(addons.myItem == "Silencer" && !addons.AddWeapS[0].activeSelf && addons.AddWeapS[1].activeSelf);
        wepItem gun = Scenes.Guns[0];
        Assert.Same(gun.sightAttachments[0], addons.FindAddWeap("RedDot"));
        Assert.Same(gun.barrelAttachments[0], addons.FindAddWeap("Silencer"));
        Assert.Null(addons.FindAddWeap("Laser"));
        Assert.Same(gun.customSkins[0], addons.FindWeapSkin("Gold"));
        Assert.Null(addons.FindWeapSkin("Camo"));
    }
}
