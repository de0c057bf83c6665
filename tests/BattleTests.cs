using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static NetworkCar Car => roomManager.Instance.GetCar();

    static float Speed => Car.GetComponent<Rigidbody>().velocity.magnitude;

    static void Menu(params string[] commands)
    {
        Game.SignedUp();
        Game.Do(commands);
    }

    static void Battle(params string[] menu)
    {
        Menu(menu);
        Game.Do("call Lobby quickPlay", "wait 0.2");
    }

    static bool Shown(Component car, string part) => car.transform.Find(part).gameObject.activeSelf;

    static void Serialize(NetworkCar car, PhotonStream stream) =>
        typeof(NetworkCar).GetMethod("OnPhotonSerializeView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(car, new object[] { stream, new PhotonMessageInfo() });

    [Fact] // J16: the chosen car spawns under control; stick drives, aim turns the turret, drag slows, flipped car righted; HUD; sync
    public void SpawnAndDrive()
    {
        Battle();
        Assert.Equal("[PVT] Alice", Car.name);
        Assert.True(Car.m_CarInput.controlable && Car.m_CarInput.CarCamera.activeSelf && !roomManager.Instance.camFollow.activeSelf);
        Assert.True(Shown(Car, "GrenadeLauncher") && !Shown(Car, "Rocket"));
        Assert.True(Game.OnScreen("gui: HP | 100") && Game.OnScreen("gui: SH | 100") && Game.OnScreen("gui: 6/6"));
        Game.Do("stick 0 1", "wait 1");
        Assert.True(Car.transform.position.z > 1 && Speed > 3);
        Game.Do("aim 5");
        Assert.Equal(350, Car.Turret.transform.localRotation.eulerAngles.y, 1);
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

        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Car.transform.rotation = Quaternion.Euler(0, 0, 180);
        Game.Do("frames 1");
        Assert.True(Vector3.Dot(Car.transform.up, Vector3.up) > 0.99f);
    }

    [Fact] // J17: single and held fire per rateOfFire, ammo shown; ray hit damages a "Player" with blood, else ground hit; empty clip; add ammo for a crystal
    public void CarWeapon()
    {
        Battle("call PFab AddIronCrystal 2");
        Game.Do("call roomManager spawnBot Zombie", "tap Fire", "frames 3");
        zombieAi zombie = Game.Get<zombieAi>("Zombie 1");
        Assert.InRange(100 - zombie.health, 30, 49);
        Assert.True(Game.Logged("PlayOneShot GrenadeLauncherShot") && Game.OnScreen("gui: 5/6"));
        Assert.NotNull(Commands.Find("BloodHit"));
        CarWep gun = Game.Get<CarWep>("GrenadeLauncher");
        gun.singleShot = false;
        gun.rateOfFire = 0.1f;
        Game.Do("press Fire", "wait 0.15", "release Fire", "frames 3");
        Assert.True(Game.OnScreen("gui: 3/6"));
        Game.Do("aim 50", "tap Fire", "frames 3");
        Assert.NotNull(Commands.Find("GroundHit"));
        Game.Do("press Fire", "wait 0.5", "release Fire", "frames 3");
        Assert.True(Game.Logged("PlayOneShot EmptyClip") && Game.OnScreen("gui: 0/6"));
        Game.Do("tap 11", "frames 3");
        Assert.True(Game.OnScreen("gui: 6/6"));
        Assert.Equal(1, PlayerPrefs.GetInt("crystals"));
    }

    [Fact] // J19, J17: upgrades bought in the car shop are shown on the menu copy and, by RPC, on the battle car; the rocket fires shells that damage on impact
    public void CarUpgradesAndProjectile()
    {
        Menu("call PFab AddBucs 2500", "call CarShop InitPanel");
        NetworkCar shown = Game.Get<NetworkCar>("Buggy");
        Assert.Equal("GrenadeLauncher", PlayerPrefs.GetString("BuggyWeapoon"));
        Assert.True(Shown(shown, "GrenadeLauncher") && !Shown(shown, "Rocket") && !Shown(shown, "Turbo"));
        Game.Do("call CarPreview/2 PreviewThisItem", "call CarDialogContent/3 BuyThisItem", "wait 1", "call CarDialogContent/3 SelectThisItem",
            "call CarPreview/3 PreviewThisItem", "call CarDialogContent/2 BuyThisItem", "wait 1", "call CarDialogContent/2 SelectThisItem");
        Assert.True(Shown(shown, "Rocket") && Shown(shown, "Turbo") && !Shown(shown, "GrenadeLauncher"));
        Game.Do("call Lobby quickPlay", "wait 0.2");
        Assert.True(Shown(Car, "Rocket") && Shown(Car, "Turbo") && !Shown(Car, "GrenadeLauncher") && !Shown(Car, "ExtraLife"));
        Assert.Equal("Turbo", Car.CheckByedItemOnCar(Car, "Engine").name);
        Assert.Null(Car.CheckByedItemOnCar(Car, "Life"));
        Game.Do("call roomManager spawnBot Zombie", "tap Fire", "wait 0.5");
        Assert.True(Game.Logged("PlayOneShot RocketShot") && Game.Logged("Zombie 1 hit"));
        Assert.Equal(20, Game.Get<zombieAi>("Zombie 1").health);
    }

    [Fact] // J18: damage takes the shield, then life (stored); at 0 the car dies: death counted, feed, follow camera, explosion damages and pushes, wheels gone, destroyed after 3 s
    public void DamageAndDeath()
    {
        Battle();
        PhotonView pv = Car.GetComponent<PhotonView>();
        pv.RPC("ApplyDamage", PhotonTargets.All, 60, "Bot 1", "body");
        pv.RPC("ApplyDamage", PhotonTargets.All, 60, "Bot 1", "body");
        pv.RPC("ApplyDamage", PhotonTargets.All, 30, "Bot 1", "body");
        Game.Do("frames 1");
        Assert.True(Game.OnScreen("gui: HP | 70") && Game.OnScreen("gui: SH | 0"));
        Assert.Equal(70, PlayerPrefs.GetInt("Buggyowns"));
        Game.Do("call roomManager spawnBot Zombie");
        Commands.Find("Zombie 1").transform.position = new Vector3(0, 1.1f, 5);
        Rigidbody crate = Scenes.Add<Rigidbody>("Crate");
        crate.gameObject.AddComponent<BoxCollider>();
        crate.transform.position = new Vector3(3, 1, 0);
        NetworkCar car = Car;
        pv.RPC("ApplyDamage", PhotonTargets.All, 80, "Bot 1", "body");
        Game.Do("frames 2");
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
        Assert.True(Game.Logged("Killed by Bot 1") && Game.OnScreen("gui: Bot 1 killed [PVT] Alice") && roomManager.Instance.camFollow.activeSelf);
        Assert.True(Game.Logged("Zombie 1 killed by [PVT] Alice"));
        Assert.True(crate.velocity.y < 0);
        Assert.False(car.m_CarInput.controlable || car.GetComponent<Collider>().enabled || car.transform.Find("Wheel0").GetComponent<MeshRenderer>().enabled);
        Game.Do("wait 2.5");
        Assert.NotNull(Car);
        Game.Do("wait 0.6");
        Assert.Null(Car);
    }

    [Fact] // J18: ramming damages only above the threshold (blood), hitting a wall shows dirt; the pause menu's Suicide kills the car
    public void RammingAndSuicide()
    {
        Battle();
        Game.Do("call roomManager spawnBot Zombie", "call roomManager spawnBot Zombie");
        zombieAi near = Game.Get<zombieAi>("Zombie 1"), far = Game.Get<zombieAi>("Zombie 2");
        near.transform.position = new Vector3(0, 1.1f, 2.7f);
        far.transform.position = new Vector3(0, 1.1f, 8);
        Scenes.Add<BoxCollider>("Rock").transform.position = new Vector3(0, 1.1f, 10);
        Game.Do("stick 0 1", "wait 2.5");
        Assert.Equal(100, near.health);
        Assert.InRange(far.health, 1, 80);
        Assert.True(Game.Logged("Zombie 2 hit") && !Game.Logged("Zombie 1 hit"));
        Assert.NotNull(Commands.Find("BloodHit"));
        Assert.NotNull(Commands.Find("DirtHit"));
        Game.Do("tap 5", "click Suicide");
        Assert.True(Game.Logged("Killed by World") && Game.Logged("World killed [PVT] Alice"));
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
    }

    static void Kill(string zombie)
    {
        Game.Do("call roomManager spawnBot Zombie");
        Game.Get<zombieAi>(zombie).health = 1;
        Game.Do("tap Fire", "frames 3");
    }

    [Fact] // J20: a kill gives score, XP and cash; the next kill past a rank's XP announces the promotion; headshot bonus; Disconnect saves the stats and returns to the menu
    public void KillRewards()
    {
        Menu();
        PlayerPrefs.SetInt("xp", 95);
        Game.Do("call Lobby quickPlay", "wait 0.2");
        Kill("Zombie 1");
        int xp = PlayerPrefs.GetInt("xp") - 95, cash = PlayerPrefs.GetInt("addcash");
        Assert.InRange(xp, 5, 14);
        Assert.InRange(cash, 20, 49);
        Assert.True(Game.OnScreen("gui: Fragged   +" + xp + " XP +$" + cash) && !Game.Logged("Promoted!"));
        Assert.Equal(1, PhotonNetwork.player.GetScore());
        Kill("Zombie 2");
        Assert.True(Game.Logged("Promoted!") && Game.OnScreen("gui: Promoted!") && Game.OnScreen("gui: Alice promoted to Corporal"));
        Assert.Equal("[CPL] Alice", Car.name);
        cash = PlayerPrefs.GetInt("addcash");
        xp = PlayerPrefs.GetInt("xp");
        PlayerGUI.Instance.gotHeadShot();
        Game.Do("tap 5");
        Assert.True(Game.OnScreen("gui: Headshot +10 XP +$5") && Game.OnScreen("gui:  | 2"));
        Assert.Equal(xp + 10, PlayerPrefs.GetInt("xp"));
        Game.Do("click Disconnect", "frames 2");
        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.True(Game.OnScreen("CashTXT: " + (cash + 5)) && Game.OnScreen("KillsTXT: 2") && Game.OnScreen("DeathsTXT: 1"));
    }

    [Fact] // J20: the pause menu lists players with scores, Kick, Spawn up to the maximum, Resume; Kick leaves the room
    public void PauseMenu()
    {
        Battle("call ServerPanel InitPanel", "select Mode 1", "call ServerPanel ChangeGameMode");
        Game.Do("tap 5");
        int zombies = roomManager.Instance.AllZombies.Count;
        Assert.InRange(zombies, 4, 9);
        foreach (string text in new[] { "Paused", "[PVT] Alice", " | 0", "Kick", "Zombies: " + zombies, "Spawn", "Bots: 0", "MAX", "Suicide", "Resume", "Disconnect" })
            Assert.True(Game.OnScreen("gui: " + text), text);
        for (int i = zombies; i < 12; i++)
            Game.Do("click Spawn");
        Assert.True(Game.OnScreen("gui: Zombies: 10") && !Game.OnScreen("gui: Spawn"));
        Game.Do("click Resume");
        Assert.False(Game.OnScreen("gui: Paused"));
        Game.Do("tap 5", "click Kick", "frames 2");
        Assert.True(Application.loadedLevel == 0 && Game.OnScreen("gui: Disconnected from the room"));
    }

    [Fact] // J20: the repair zone repairs the car through the account service and shows only while affordable
    public void RepairZone()
    {
        Battle("call PFab AddBucs 150");
        PhotonView pv = Car.GetComponent<PhotonView>();
        pv.RPC("ApplyDamage", PhotonTargets.All, 150, "Bot 1", "body");
        pv.RPC("ApplyDamage", PhotonTargets.All, 40, "Bot 1", "body");
        Game.Do("tap 12", "frames 2");
        Assert.True(Game.Logged("Car repaired: 100") && Game.OnScreen("gui: HP | 100") && Game.OnScreen("gui: SH | 100"));
        Assert.Equal(50, PlayerPrefs.GetInt("cash"));
        Game.Do("tap 12");
        Assert.True(Game.Logged("Touch zone 12 is hidden"));
    }

    [Fact] // J21: setAddWep shows one add-on and hides the others; FindAddWeap finds sights and barrels, FindWeapSkin skins, among the room's guns
    public void WeaponAddOns()
    {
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
