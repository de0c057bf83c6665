// The menu's assets as the project's prefabs hold them: the account object, the guns with their add-ons and
// skins, the shop items, the map entries and room line of the server panel, and the awards ("Awards/...").
// A prefab's buttons call its own scripts, so each copy calls its own.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Build reads Scenes.ClassPrefab for the soldier skins and for every gun's classFor, so it has to
/// run after that field is set; Scenes.Register calls it after BattleAssets.Build.
/// </summary>
public static class MenuAssets
{
    public static GameObject PlayFab, RoomLine;
    public static ShopItem ShopItem;
    public static ShopCarItem CarItem;
    public static mapItem MapItem;
    public static mapItem[] Maps;
    public static SkinItem[] SoldierSkins;

    // Every mode is allowed by some map (quick play and the server panel need one).
    static readonly string[] mapNames = { "Desert", "City", "Arena" };
    /// <summary>
    /// This array runs parallel to mapNames: entry i lists the modes allowed on mapNames[i]. For
    /// example, "City" at index 1 allows Masher and Surrival. Build and Containers index both
    /// arrays with the same i, so the two must keep the same length and order.
    /// </summary>
    static readonly GameModes[][] mapModes =
    {
        new[] { GameModes.PvP, GameModes.Masher },
        new[] { GameModes.Masher, GameModes.Surrival },
        new[] { GameModes.PvP, GameModes.Boss },
    };

    public static void Build()
    {
        // The account object is a prefab carrying PFab.
        PlayFab = EngineHost.CreatePrefab("PFab");
        PlayFab.AddComponent<PFab>();
        // Passing a null gun makes the Camo skin a prefab of its own, not a child of a gun, since
        // it applies to all weapons.
        Scenes.CustomSkinsAllWep = new[] { Skin(null, "Camo", "Camo", 200, Currency.Bucks) };
        // Each Gun call makes a prefab with one attachment of each of the four types and one Gold
        // skin as children.
        Scenes.Guns = new[]
        {
            Gun("AK47", "AK-47", 0, Currency.Bucks),
            Gun("M4", "M4 Carbine", 1500, Currency.Bucks),
            Gun("Sniper", "Sniper Rifle", 30, Currency.Crystals),
        };
        // The soldier's skins: the skin shop shows them, the class prefab's cosmeticMan lists them for the cloud save.
        SoldierSkins = new[] { SoldierSkin("Default", 0, Currency.Bucks), SoldierSkin("Urban", 500, Currency.Bucks), SoldierSkin("Gold", 10, Currency.Crystals) };
        // The shop and the class prefab's cosmeticMan share this one array instance, so they hold
        // the same SkinItem objects.
        Scenes.ClassPrefab.GetComponent<cosmeticMan>().cosmetics = SoldierSkins;
        // These two are row templates. Item copies their child objects into the fields of the same
        // names by reflection.
        ShopItem = Item<ShopItem>("ShopItem");
        CarItem = Item<ShopCarItem>("CarItem");

        // The template map passes no mode list, so Map keeps mapItem's own AllowGameModes value.
        MapItem = Map("MapItem", null);
        Maps = new mapItem[mapNames.Length];
        for (int i = 0; i < Maps.Length; i++)
        {
            Maps[i] = Map(mapNames[i], mapModes[i]);
        }

        // The room line leaves RoomUI.room unset. RoomUI.Start reads room, so whoever copies this
        // prefab must assign room before the copy's Start runs.
        RoomLine = EngineHost.CreatePrefab("RoomLine");
        RoomUI line = RoomLine.AddComponent<RoomUI>();
        line.RoomName = Scenes.Text("LineRoom", RoomLine);
        line.Players = Scenes.Text("LinePlayers", RoomLine);
        line.Map = Scenes.Text("LineMap", RoomLine);
        Scenes.Button("JoinButton", RoomLine, "JOIN", line.Join);

        // The arguments after the texts are the condition key, its value, the prize currency and
        // the prize. First Blood pays 100 Bucks for condition "kills" at value 1.
        Award("AwardFirstBlood", "First Blood|Первая кровь", "Kill an enemy|Убей врага", "kills", 1, Currency.Bucks, 100);
        Award("AwardRecruit", "Recruit|Новобранец", "Join the army|Вступи в армию", "xp", 0, Currency.Crystals, 5);
        Award("AwardSharpshooter", "Sharpshooter|Снайпер", "Make 5 headshots|Попади 5 раз в голову", "headshots", 5, Currency.Crystals, 10);
    }

    /// <summary>
    /// Each call builds new containers with fresh blank icons. AllowGameModes gets the mapModes
    /// arrays themselves, not copies, so changing an element there also changes what Build's maps
    /// were given.
    /// </summary>
    public static mapContainer[] Containers()
    {
        mapContainer[] all = new mapContainer[mapNames.Length];
        for (int i = 0; i < all.Length; i++)
        {
            all[i] = new mapContainer { levelToLoad = mapNames[i], icon = Scenes.Blank(), AllowGameModes = mapModes[i] };
        }
        return all;
    }

    /// <summary>
    /// prefabName serves as both the object name and w.prefabName, which other code joins with
    /// suffixes to form PlayerPrefs keys.
    /// </summary>
    static wepItem Gun(string prefabName, string displayName, int cost, Currency cur)
    {
        GameObject g = EngineHost.CreatePrefab(prefabName);
        wepItem w = g.AddComponent<wepItem>();
        w.prefabName = prefabName;
        w.displayName = displayName;
        w.icon = Scenes.Blank();
        w.cost = cost;
        w.cur = cur;
        w.classFor = Scenes.ClassPrefab;
        w.sightAttachments = new[] { Attach(g, "RedDot", "Red Dot Sight", AttachType.sight, 300, Currency.Bucks) };
        w.barrelAttachments = new[] { Attach(g, "Silencer", "Silencer", AttachType.barrel, 500, Currency.Bucks) };
        w.gearAttachments = new[] { Attach(g, "Laser", "Laser", AttachType.gear, 5, Currency.Crystals) };
        w.magazineAttachments = new[] { Attach(g, "ExtMag", "Extended Magazine", AttachType.magazine, 400, Currency.Bucks) };
        w.customSkins = new[] { Skin(g, "Gold", "Gold", 20, Currency.Crystals) };
        return w;
    }

    /// <summary>
    /// Returns the attachment's child GameObject rather than the attachItem, because the gun's
    /// attachment arrays hold GameObjects.
    /// </summary>
    static GameObject Attach(GameObject gun, string name, string displayName, AttachType type, int cost, Currency cur)
    {
        attachItem a = Scenes.Add<attachItem>(name, gun);
        a.displayName = displayName;
        a.icon = Scenes.Blank();
        a.type = type;
        a.cost = cost;
        a.cur = cur;
        return a.gameObject;
    }

    /// <summary>
    /// A null gun gives a standalone prefab; otherwise the skin is a child of the gun. Both name
    /// fields get displayName, and icon and textureToApply share one blank texture.
    /// </summary>
    static skinItem Skin(GameObject gun, string name, string displayName, int cost, Currency cur)
    {
        skinItem s = gun == null ? EngineHost.CreatePrefab(name).AddComponent<skinItem>() : Scenes.Add<skinItem>(name, gun);
        s.displayName = s.skinDisplayName = displayName;
        s.icon = s.textureToApply = Scenes.Blank();
        s.type = AttachType.skin;
        s.cost = cost;
        s.cur = cur;
        return s;
    }

    // A shop line (ShopItem or ShopCarItem): the root's tap previews, ByButton buys, SelectButton equips.
    static T Item<T>(string name) where T : UIElement
    {
        // T must declare public fields named as in the fields array below. If one is missing,
        // GetField returns null and SetValue throws.
        GameObject g = EngineHost.CreatePrefab(name);
        T item = g.AddComponent<T>();
        // A tap on the row's root calls the copy's own PreviewThisItem, bound through Method.
        Scenes.OnClick(g, Method(item, "PreviewThisItem"));
        item.icon = Scenes.Image("Icon", g);
        object[] parts =
        {
            Scenes.Text("NameField", g), Scenes.Text("PriceField", g), Scenes.Text("Description", g),
            Scenes.Button("ByButton", g, "BUY", Method(item, "BuyThisItem")), Scenes.Button("SelectButton", g, "EQUIP", Method(item, "SelectThisItem")),
            Scenes.Image("CoinsIMG", g), Scenes.Image("CrystalIMG", g),
        };
        // This array is parallel to parts: fields[i] names the field that receives parts[i].
        // Reordering one without the other puts objects into the wrong fields.
        string[] fields = { "NameField", "PriceField", "Description", "ByButton", "SelectButton", "CoinsIMG", "CrystalIMG" };
        for (int i = 0; i < fields.Length; i++)
        {
            typeof(T).GetField(fields[i]).SetValue(item, parts[i]);
        }
        return item;
    }

    /// <summary>
    /// Binds the named instance method of target's type. The method must take no arguments and
    /// return void, otherwise CreateDelegate throws ArgumentException.
    /// </summary>
    static UnityAction Method(object target, string name)
    {
        return (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, name);
    }

    static mapItem Map(string name, GameModes[] modes)
    {
        GameObject g = EngineHost.CreatePrefab(name);
        mapItem m = g.AddComponent<mapItem>();
        Scenes.OnClick(g, m.Select);
        // The map's label shows its name, which also serves as the level to load.
        m.Name = Scenes.Text("Name", g, name);
        m.MapImage = Scenes.Image("MapImage", g);
        m.levelToLoad = name;
        // Null modes keep whatever AllowGameModes the new mapItem already has.
        m.AllowGameModes = modes ?? m.AllowGameModes;
        return m;
    }

    // Names and descriptions "English|Russian".
    static void Award(string name, string title, string description, string condition, int value, Currency cur, int prize)
    {
        // The prefab is registered as "Awards/" + name at the end, which is where AwardsPanel
        // finds it with Resources.LoadAll("Awards").
        GameObject g = EngineHost.CreatePrefab(name);
        Award a = g.AddComponent<Award>();
        Scenes.OnClick(g, a.GetPrizeItself);
        a.NameAwardField = Scenes.Text("AwardName", g);
        a.CostAwardField = Scenes.Text("AwardPrize", g);
        // Element 0 is English and element 1 is Russian. For example, "First Blood|Первая кровь"
        // splits into "First Blood" and "Первая кровь". A text without '|' throws when element 1
        // is read.
        a.NameAwardEN = title.Split('|')[0];
        a.NameAwardRU = title.Split('|')[1];
        a.DescriptionAwardEN = description.Split('|')[0];
        a.DescriptionAwardRU = description.Split('|')[1];
        a.AwardIcon = Scenes.Image("AwardIcon", g);
        a.CrystalIcon = Scenes.Image("CrystalIcon", g);
        a.GoldIcon = Scenes.Image("GoldIcon", g);
        a.DoneIcon = Scenes.Image("DoneIcon", g);
        a.DoneIcon.gameObject.AddComponent<Animator>();
        a.ConditionNameGetPrize = condition;
        a.ConditionValueGetPrize = value;
        a.PrizeCurrency = cur;
        a.Prize = prize;
        EngineHost.RegisterResource("Awards/" + name, g);
    }

    /// <summary>
    /// Objects are named after the skin: "Urban" gives "SkinUrban" with children "SkinUrbanIcon"
    /// and "SkinUrbanTXT".
    /// </summary>
    static SkinItem SoldierSkin(string name, int cost, Currency cur)
    {
        SkinItem s = EngineHost.CreatePrefab("Skin" + name).AddComponent<SkinItem>();
        s.Name = name;
        s.cost = cost;
        s.cur = cur;
        s.icon = Scenes.Image("Skin" + name + "Icon", s.gameObject);
        // The state Text is added before the buttons, whose labels are also Texts, so it comes
        // first under the skin when SkinShop writes the first Text it finds.
        Scenes.Text("Skin" + name + "TXT", s.gameObject);
        // SkinShop.Show finds these two buttons by the names "BuyButton" and "EquipButton", so the
        // names must not change.
        Scenes.Button("BuyButton", s.gameObject, "BUY", s.BuyThisItem);
        Scenes.Button("EquipButton", s.gameObject, "EQUIP", s.EquipThisItem);
        return s;
    }
}
