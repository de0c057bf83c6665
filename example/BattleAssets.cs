// The battle's prefabs as the project holds them: the cars with their weapons and upgrades, the view (the main
// camera) and the soldier on the turret, the soldier class, "Zombie" and "Bot", the shell, the explosion and the
// hit effects; Resources by prefab name.
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public static class BattleAssets
{
    public static GameObject Blood, Dirt, GroundHit, Explosion, Shell, Selection;

    public static void Build()
    {
        Blood = EngineHost.CreatePrefab("BloodHit");
        Dirt = EngineHost.CreatePrefab("DirtHit");
        GroundHit = EngineHost.CreatePrefab("GroundHit");
        Selection = EngineHost.CreatePrefab("Selection");
        Selection.AddComponent<MeshRenderer>();
        Explosion = Resource("Explosion");
        Explosion.AddComponent<PhotonView>();
        Explosion.AddComponent<explosionDmg>();
        Shell = Resource("Shell");
        Shell.transform.localScale = Vector3.one * 0.3f;
        Shell.AddComponent<Rigidbody>();
        Shell.AddComponent<BoxCollider>();
        Shell.AddComponent<PhotonView>();
        Shell.AddComponent<projectile>();
        NetDamage hit = Shell.AddComponent<NetDamage>();
        hit.CollisionEnterDamage = 2;
        hit.bloodHit = Blood;
        hit.dirtHit = Dirt;
        // The car's muzzle ray, 0.5 above the spawn points, meets a zombie's head and a bot's body.
        Scenes.Zombie = Bot("Zombie", 100, 0.75f);
        Scenes.Bot = Bot("Bot", 150, 1.6f);
        Scenes.ClassPrefab = Soldier();
        Scenes.Cars = new[] { Car("Buggy", 100, 0, Currency.Bucks, 100, Currency.Bucks), Car("Tank", 200, 3000, Currency.Bucks, 1, Currency.Crystals) };
    }

    static GameObject Resource(string name)
    {
        GameObject g = EngineHost.CreatePrefab(name);
        EngineHost.RegisterResource(name, g);
        return g;
    }

    // A body box of the given height standing on the spawn point's floor, and a "Head" box on top of it.
    static GameObject Bot(string name, int health, float height)
    {
        GameObject g = Resource(name);
        g.tag = "Player";
        g.AddComponent<Rigidbody>();
        BoxCollider body = g.AddComponent<BoxCollider>();
        body.size = new Vector3(1, height, 1);
        body.center = new Vector3(0, height / 2 - 0.5f, 0);
        GameObject head = Scenes.Obj("Head", g);
        head.transform.localPosition = new Vector3(0, height - 0.25f, 0);
        head.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        g.AddComponent<PhotonView>();
        g.AddComponent<zombieAi>().health = health;
        return g;
    }

    static NetworkCar Car(string name, int life, int cost, Currency cur, int repair, Currency repairCur)
    {
        GameObject car = Resource(name);
        car.tag = "Player";
        car.AddComponent<Rigidbody>().mass = 1500;
        // Low enough to pass under a zombie's head.
        BoxCollider box = car.AddComponent<BoxCollider>();
        box.size = new Vector3(2, 0.7f, 4);
        box.center = new Vector3(0, -0.15f, 0);
        car.AddComponent<AudioSource>();
        car.AddComponent<PhotonView>();
        CarController drive = car.AddComponent<CarController>();
        drive.m_WheelMeshes = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject w = drive.m_WheelMeshes[i] = Scenes.Obj("Wheel" + i, car);
            w.transform.localPosition = new Vector3(i % 2 * 2 - 1, -0.3f, i / 2 * 3 - 1.5f);
            w.AddComponent<MeshRenderer>();
        }
        NetworkCar nc = car.AddComponent<NetworkCar>();
        nc.prefabName = nc.displayName = name;
        nc.description = nc.descriptionRU = name;
        nc.icon = Scenes.Blank();
        nc.Life = life;
        nc.Cost = cost;
        nc.CostCurrency = cur;
        nc.RepairCost = repair;
        nc.RepairCurrency = repairCur;
        nc.DamageSFX = new[] { Scenes.Clip("CarHit") };
        nc.ShootSFX = Scenes.Clip("Shot");
        nc.ExplosionPrefab = Explosion;
        nc.Turret = Scenes.Obj("Turret", car);
        nc.Turret.transform.localPosition = new Vector3(0, 0.3f, 0);
        // Out of the car's box at any turret angle, so that shells and rays leave it.
        nc.muzzle = Scenes.Obj("Muzzle", nc.Turret);
        nc.muzzle.transform.localPosition = new Vector3(0, 0.2f, 3);
        // The driver's view turns with the turret: it is the main camera that picks voxels and culls.
        CarInput input = car.GetComponent<CarInput>();
        GameObject view = input.CarCamera = Scenes.Obj("CarCamera", nc.Turret, false);
        view.tag = "MainCamera";
        view.transform.localPosition = new Vector3(0, 2.6f, -6);
        view.transform.localRotation = Quaternion.Euler(16, 0, 0);
        view.AddComponent<Camera>();
        view.AddComponent<OCCamera>();
        CameraEventsSender looks = view.AddComponent<CameraEventsSender>();
        looks.Range = 15;
        looks.DustFromChunk = Dirt;
        looks.SelectBlockPrefab = looks.DeleteBlockPrefab = Selection;
        // The soldier rides on the turret, standing on the car's roof.
        GameObject soldier = Object.Instantiate(Scenes.ClassPrefab, nc.Turret.transform);
        soldier.name = "Soldier";
        soldier.transform.localPosition = new Vector3(0, -0.1f, 0);
        car.AddComponent<CarAerodynamics>();
        NetDamage nd = car.AddComponent<NetDamage>();
        nd.bloodHit = Blood;
        nd.dirtHit = Dirt;
        car.AddComponent<attachCarMan>();
        PlayerGUI gui = car.AddComponent<PlayerGUI>();
        gui.isCar = true;
        gui.killStreaksInOrder = new[] { Scenes.Clip("DoubleKill"), Scenes.Clip("TripleKill"), Scenes.Clip("MultiKill"), Scenes.Clip("Rampage") };
        gui.bloodyScreens = new Texture[] { Scenes.Blank() };
        gui.promotion = Scenes.Clip("Promotion");
        gui.gotKillSound = Scenes.Clip("Kill");
        gui.gotHeadShotSFX = Scenes.Clip("Headshot");
        gui.head = Scenes.Zombie.transform.Find("Head").GetComponent<Collider>();
        nc.AllAwalAttachments = new[]
        {
            Weapon(nc, "GrenadeLauncher", "Grenade Launcher", 0, null, false),
            Weapon(nc, "Rocket", "Rocket Launcher", 1500, Shell, true),
            Upgrade(car, "Turbo", "Turbo Engine", CarAttachType.Engine, 1000, Currency.Bucks),
            Upgrade(car, "ExtraLife", "Extra Life", CarAttachType.Life, 800, Currency.Bucks),
            Upgrade(car, "Armor", "Armor", CarAttachType.Defence, 5, Currency.Crystals),
        };
        return nc;
    }

    // Hidden until NetworkCar.ApplyUpgrades shows the equipped ones.
    static attachCarItem Upgrade(GameObject car, string name, string display, CarAttachType type, int cost, Currency cur)
    {
        attachCarItem a = Scenes.Obj(name, car, false).AddComponent<attachCarItem>();
        a.prefabName = name;
        a.displayName = a.description = a.descriptionRU = display;
        a.icon = Scenes.Blank();
        a.type = type;
        a.cost = cost;
        a.cur = cur;
        return a;
    }

    // Ray mode without a projectile, else it fires the projectile prefab; single shot, or fire while held.
    static attachCarItem Weapon(NetworkCar nc, string name, string display, int cost, GameObject shell, bool singleShot)
    {
        attachCarItem a = Upgrade(nc.gameObject, name, display, CarAttachType.Weapoon, cost, Currency.Bucks);
        CarWep w = a.gameObject.AddComponent<CarWep>();
        w.SpawnProjectile = shell;
        w.ProjectileSpawnPoints = new GameObject[0];
        w.shootSpeed = 40;
        w.singleShot = singleShot;
        w.rateOfFire = 0.1f;
        w.Turret = nc.Turret;
        w.muzzle = nc.muzzle.transform;
        w.anim = a.gameObject.AddComponent<Animator>();
        w.shootSFX = Scenes.Clip(name + "Shot");
        w.EndAmmoSFX = Scenes.Clip("EmptyClip");
        w.groundHit = GroundHit;
        w.bloodHit = Blood;
        w.hitMarker = Scenes.Blank();
        return a;
    }

    // The soldier: hands camera (handsAnim), weapon holder, gun with its add-ons (wepAddMan).
    static GameObject Soldier()
    {
        GameObject s = EngineHost.CreatePrefab("Infantry");
        characterControls cc = s.AddComponent<characterControls>();
        s.AddComponent<cosmeticMan>();
        cc.fpsCam = Scenes.Obj("HandsCam", s);
        cc.fpsCam.transform.localPosition = new Vector3(0, 1.6f, 0);
        cc.fpsCam.AddComponent<Camera>();
        cc.fpsCam.AddComponent<handsAnim>().anim = cc.fpsCam.AddComponent<Animator>();
        GameObject gun = Scenes.Obj("Gun", Scenes.Obj("Weapons", cc.fpsCam));
        gun.transform.parent.gameObject.AddComponent<wepManager>();
        gun.AddComponent<gunScript>();
        GameObject addons = Scenes.Obj("Addons", gun);
        addons.AddComponent<wepAddMan>().AddWeapS = new[] { Scenes.Obj("RedDot", addons, false), Scenes.Obj("Silencer", addons, false) };
        return s;
    }
}
