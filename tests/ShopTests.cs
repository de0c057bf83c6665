// Shop tests: weapon shop, car shop, soldier skins, awards, cases; bought with the balances the service holds.
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game through Game.Do command strings and then reads the results back from
/// PlayerPrefs, on-screen Text, the log and the cloud save. SignedIn's first two numbers are the
/// Bucks and Crystals balances; this is traced from the purchases below, for example 600 minus a
/// 500 $ skin leaves 100.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so asserting 0 also covers a key that was
    /// never written.
    /// </summary>
    static int P(string key) => PlayerPrefs.GetInt(key);
    static string S(string key) => PlayerPrefs.GetString(key);
    static string T(string path) => Game.Get<Text>(path).text;
    static Award A(string item) => Game.Get<Award>(item);

    [Fact] // weapon list, preview, short of money, buy with Bucks through PFab (owned, equipped, shown, saved)
    public void BuyWeapon()
    {
        Game.SignedIn(2000);
        // Pressing Buy on entry 3 and then closing AddMoneyPanel shows that 2000 is not enough for
        // it. Tapping the entry's body only loads that entry into the preview.
        Game.Do("tap WeaponsButton", "tap WeaponPreview/1", "tap WeaponDialogContent/3/ByButton", "tap AddMoneyPanelClose", "tap WeaponDialogContent/3");
        Assert.True(Game.Logged("Weapon shop shows Sniper Rifle"));
        Game.Do("tap WeaponPreview/1/ByButton");
        Assert.True(Game.OnScreen("AddMoneyTXT: Not enough money"));
        Game.Do("tap AddMoneyPanelClose", "tap WeaponPreview/1", "tap WeaponDialogContent/2", "tap WeaponPreview/1/ByButton", "wait 1");
        // Starting at 2000 and ending at 500 means the M4 took 1500 through the service.
        Assert.True(Game.Logged("Currency subsstract. Total: 500"));
        Assert.True(Game.OnScreen("CashTXT: 500"));
        // Three values are compared at once: the M4 is owned, the Sniper is still not owned, and
        // the M4 is now the equipped infantry weapon.
        Assert.Equal((1, 0, "M4"), (P("M4owns"), P("Sniperowns"), S("Infantrywep")));
        Assert.Equal("M4 Carbine", T("WeaponPreview/1/NameField"));
        Assert.Equal("Equiped", T("WeaponPreview/1/Description"));
        // The ownership key must also reach the cloud save, not only the local PlayerPrefs.
        Assert.Contains("M4owns", Game.Cloud());
    }

    [Theory] // the balance is asked from the service: spent elsewhere, a stale local balance buys nothing and frees the menu
    [InlineData("tap WeaponsButton|tap WeaponPreview/1|tap WeaponDialogContent/2|tap WeaponPreview/1/ByButton", "M4owns")]
    [InlineData("tap CarsButton|tap CarPreview/1|tap CarDialogContent/2/ByButton", "Tankowns")]
    [InlineData("tap SkinsButton|tap SkinGold/BuyButton", "Goldowns")]
    [InlineData("tap CaseButton", "M4owns")]
    public void ServiceBalanceDecides(string buy, string owned)
    {
        Game.SignedIn(5000, 12);
        // These calls drain both currencies on the service with null callbacks. The locally cached
        // 5000 and 12 go stale, and only the service balance can refuse the purchase.
        PlayFabClientAPI.SubtractUserVirtualCurrency(new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "US", Amount = 5000 }, null, null);
        PlayFabClientAPI.SubtractUserVirtualCurrency(new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "CR", Amount = 12 }, null, null);
        // The trailing wait gives the service reply time to arrive. Splitting on '|' turns each
        // InlineData row into separate commands.
        Game.Do((buy + "|wait 1").Split('|'));
        // Both local balances end up at the service's zero, and the item key is absent or 0.
        Assert.Equal((0, 0, 0), (P("cash"), P("crystals"), P(owned)));
        // A refused purchase must show no money or error panel, log no subtraction and leave
        // BusyPanel hidden, so the menu stays usable.
        Assert.False(Game.OnScreen("AddMoneyTXT") || Game.OnScreen("ErrorTXT") || Game.Logged("Currency subsstract") || Game.Shown("BusyPanel"));
    }

    [Theory] // Buy, Equip, Equiped and None from ownership, English and Russian
    [InlineData(false, "Equiped", "Equip", "None")]
    [InlineData(true, "Надето", "Надеть", "Нет")]
    public void ItemLabels(bool ru, string equiped, string equip, string none)
    {
        // The player owns only the M4. The ru flag switches every label checked below.
        Game.SignedIn(0, 0, ru, new CBPlayer { AllWeapItems = new[] { "M4owns" } });
        Game.Do("tap WeaponsButton", "tap WeaponPreview/1");
        // Entry 1 is already equipped, so it shows the equipped label and no Select button.
        Assert.Equal(equiped, T("WeaponDialogContent/1/Description"));
        Assert.False(Game.Shown("WeaponDialogContent/1/SelectButton"));
        // Entry 2, the owned M4, offers Equip instead of Buy. Entry 3 is not owned, so it offers
        // Buy only.
        Assert.Equal(equip, T("WeaponDialogContent/2/SelectButton/SelectButtonLabel"));
        Assert.False(Game.Shown("WeaponDialogContent/2/ByButton"));
        Assert.True(Game.Shown("WeaponDialogContent/3/ByButton") && !Game.Shown("WeaponDialogContent/3/SelectButton"));
        Assert.Equal(none, T("WeaponPreview/2/Description"));
        // Game.Do returns a report string. A preview slot that shows None has no Buy button to
        // tap.
        Assert.StartsWith("  ByButton is not on the screen", Game.Do("tap WeaponPreview/2/ByButton"));
    }

    [Fact] // the preview opens the weapon list, an add-on type's list, add-on and skin previews; Equip equips; an add-on bought with Crystals
    public void PreviewSelectAndAddOns()
    {
        Game.SignedIn(0, 7, data: new CBPlayer { AllWeapItems = new[] { "M4owns" } });
        Game.Do("tap WeaponsButton", "tap WeaponPreview/1");
        // The weapon list here has exactly three entries.
        Assert.Equal(3, Commands.Find("WeaponDialogContent").transform.childCount);
        // Equipping from the list saves the weapon, reloads the preview with it and closes the
        // dialog.
        Game.Do("tap WeaponDialogContent/2/SelectButton");
        Assert.Equal("M4", S("Infantrywep"));
        Assert.True(Game.Logged("Weapon shop shows M4 Carbine") && !Game.Shown("WeaponDialog"));
        Game.Do("tap WeaponPreview/4");
        // Preview slot 4 opens an add-on type's list. Entry 1 holds the type name and entry 2
        // holds the first add-on.
        Assert.Equal(("gear", "Laser"), (T("WeaponDialogContent/1/NameField"), T("WeaponDialogContent/2/NameField")));
        Game.Do("tap WeaponDialogContent/2");
        Assert.True(Game.Logged("Weapon shop shows M4 Carbine with Laser"));
        // The Laser is bought with Crystals: 7 minus 2 shows it cost 5. Ownership is stored under
        // the weapon name plus the add-on, and the slot choice is stored under the weapon name
        // plus "gear".
        Game.Do("tap WeaponPreview/4/ByButton", "wait 1");
        Assert.Equal((2, 1, "Laser"), (P("crystals"), P("M4Laser"), S("M4gear")));
        Assert.Equal("Equiped", T("WeaponPreview/4/Description"));
        // Slot 6 is a skin preview, and the skin is shown on the equipped M4.
        Game.Do("tap WeaponPreview/6", "tap WeaponDialogContent/2");
        Assert.True(Game.Logged("Weapon shop shows M4 Carbine with Gold"));
    }

    [Fact] // buy a car (owned value = its Life) and an upgrade with Bucks; the preview car wears the upgrade
    public void BuyCarAndUpgrade()
    {
        Game.SignedIn(5000);
        // 5000 minus 3000 leaves 2000. The owned value for the Tank is its Life of 200 rather than
        // 1.
        Game.Do("tap CarsButton", "tap CarPreview/1", "tap CarDialogContent/2/ByButton", "wait 1");
        Assert.True(Game.Logged("Car shop shows Tank"));
        Assert.Equal((2000, 200, "Tank"), (P("cash"), P("Tankowns"), S("Infantrycar")));
        // The upgrade costs 1000. It is stored under the car name plus the upgrade and selected
        // under the car name plus "Engine".
        Game.Do("tap CarPreview/3", "tap CarDialogContent/2/ByButton", "wait 1");
        Assert.Equal((1000, 1, "Turbo"), (P("cash"), P("TankTurbo"), S("TankEngine")));
        Assert.Equal("Equiped", T("CarPreview/3/Description"));
        // Only the bought upgrade's child object on the preview Tank is active.
        Assert.True(Game.Shown("Tank/Turbo") && !Game.Shown("Tank/Armor"));
        Assert.Contains("TankTurbo", Game.Cloud());
    }

    [Fact] // the car shop in Russian: labels, GrenadeLauncher always owned, short of money, upgrade for Crystals, Equip a car
    public void CarRules()
    {
        // The Tank is owned with Life 200. Balances are 0 Bucks and 5 Crystals, with Russian
        // labels.
        Game.SignedIn(0, 5, true, new CBPlayer { AllCars = new[] { "Tankowns" }, AllCarsLife = new[] { 200 } });
        Game.Do("tap CarsButton", "tap CarPreview/1");
        Assert.Equal("Надето", T("CarDialogContent/1/Description"));
        Assert.Equal("Надеть", T("CarDialogContent/2/SelectButton/SelectButtonLabel"));
        // Slot 3 is empty, so it shows the Russian "None" label.
        Assert.Equal("Нет", T("CarPreview/3/Description"));
        Game.Do("tap CarPreview/2");
        Assert.Equal("Надето", T("CarDialogContent/2/Description"));
        // GrenadeLauncher counts as equipped without any PlayerPrefs key, and it has no Buy
        // button.
        Assert.False(Game.Shown("CarDialogContent/2/ByButton") || PlayerPrefs.HasKey("BuggyGrenadeLauncher"));
        Game.Do("tap CarDialogContent/3/ByButton", "wait 1");
        // With 0 Bucks the Rocket cannot be bought, and no ownership key is written.
        Assert.True(Game.OnScreen("AddMoneyTXT"));
        Assert.False(PlayerPrefs.HasKey("BuggyRocket"));
        Game.Do("tap AddMoneyPanelClose", "tap CarDialogContent/3");
        // The preview car is Buggy, so Buggy is the equipped car before Equip is used on the Tank.
        Assert.True(Game.Logged("Car shop shows Buggy with Rocket"));
        Game.Do("tap CarPreview/5", "tap CarDialogContent/2/ByButton", "wait 1");
        // The Armor takes all 5 Crystals and is selected under "BuggyDefence".
        Assert.Equal((0, 1, "Armor"), (P("crystals"), P("BuggyArmor"), S("BuggyDefence")));
        Assert.True(Game.Shown("Buggy/Armor"));
        // Equip on the owned Tank switches the saved car and the preview.
        Game.Do("tap CarPreview/1", "tap CarDialogContent/2/SelectButton");
        Assert.Equal("Tank", S("Infantrycar"));
        Assert.True(Game.Logged("Car shop shows Tank"));
    }

    [Fact] // the first look writes "Default" (always owned); short of money; a skin bought in Bucks or Crystals is owned and equipped; Equip
    public void BuySkin()
    {
        Game.SignedIn(600, 12);
        // Opening the skin list writes "Default" as the equipped skin when none is set.
        Game.Do("tap SkinsButton");
        Assert.Equal("Default", S("InfantrySkin"));
        Assert.True(Game.OnScreen("SkinDefaultTXT: Default - Equiped") && Game.OnScreen("SkinUrbanTXT: Urban - 500 $"));
        Assert.False(Game.Shown("SkinDefault/BuyButton") || Game.Shown("SkinDefault/EquipButton"));
        Game.Do("tap SkinUrban/BuyButton", "wait 1");
        // 600 minus 500 leaves 100. The bought skin is owned and equipped at once.
        Assert.Equal((100, 1, "Urban"), (P("cash"), P("Urbanowns"), S("InfantrySkin")));
        // The Equip label ends in a newline, so the texts must match exactly including "\n".
        Assert.True(Game.OnScreen("SkinUrbanTXT: Urban - Equiped") && Game.OnScreen("SkinDefaultTXT: Default - Equip\n"));
        Assert.False(Game.Shown("SkinUrban/BuyButton"));
        Game.Do("tap SkinDefault/EquipButton");
        Assert.Equal("Default", S("InfantrySkin"));
        Assert.True(Game.OnScreen("SkinUrbanTXT: Urban - Equip\n"));
        // Gold costs Crystals, 12 down to 2, and cash stays at 100.
        Game.Do("tap SkinGold/BuyButton", "wait 1");
        Assert.Equal((2, 100), (P("crystals"), P("cash")));
        Assert.True(Game.OnScreen("SkinGoldTXT: Gold - Equiped"));
    }

    [Fact] // claiming adds the prize and marks the award collected in the cloud save; the list stays one set through later saves
    public void ClaimAward()
    {
        Game.SignedIn();
        Game.Do("tap AwardsButton");
        // The award window has three children.
        Assert.Equal(3, Commands.Find("AwardWindow").transform.childCount);
        // The " - TAKE!" suffix marks a claimable award.
        Assert.Equal("Recruit - TAKE!", A("AwardWindow/2").NameAwardField.text);
        Game.Do("tap AwardWindow/2", "wait 1");
        // The Recruit prize is 5 Crystals.
        Assert.True(Game.Logged("Currency added. Total: 5") && Game.OnScreen("CrystalsTXT: 5"));
        Assert.Equal("Recruit", A("AwardWindow/2").NameAwardField.text);
        // Once claimed, the award cannot be tapped again.
        Assert.StartsWith("  AwardRecruit(Clone) can't be used now", Game.Do("tap AwardWindow/2"));
        // The award name must appear exactly once in the cloud save's AllGetAwards list.
        Assert.Contains("\"AllGetAwards\":[\"Recruit\"]", Game.Cloud());
        // Buying a case triggers another save. The child count afterwards shows the award list was
        // not rebuilt in duplicate.
        Game.Do("tap AwardsPanelClose", "tap CaseButton", "wait 1");
        Assert.True(Game.Logged("Case for 5 crystals"));
        Assert.Equal(3, Commands.Find("AwardWindow").transform.childCount);
    }

    [Theory] // locked, then claimable after a kill in battle, then claimed; a Bucks prize, English and Russian
    [InlineData(false, "First Blood - Kill an enemy", "First Blood - TAKE!", "First Blood")]
    [InlineData(true, "Первая кровь - Убей врага", "Первая кровь - ЗАБРАТЬ!", "Первая кровь")]
    public void AwardStates(bool ru, string locked, string claimable, string claimed)
    {
        Game.SignedIn(0, 0, ru);
        Game.Do("tap AwardsButton");
        Assert.Equal(locked, A("AwardWindow/1").NameAwardField.text);
        Assert.False(A("AwardWindow/1").DoneIcon.gameObject.activeSelf);
        // A locked award refuses the tap and its DoneIcon stays off.
        Assert.EndsWith("can't be used now\n", Game.Do("tap AwardWindow/1"));
        // This creates a mode 1 server and fires for half a second so an enemy is killed.
        Game.Do("tap AwardsPanelClose", "tap ServersButton", "select Mode 1", "tap CreateButton", "wait 0.5", "press Fire", "wait 0.5", "release Fire", "frames 3");
        // The battle pays its own earnings into addcash. They are read here so the award's 100 can
        // be checked on top of them.
        int earned = P("addcash");
        // "tap 5" opens the menu. The Disconnect button text depends on the language.
        Game.Do("tap 5", "click " + (ru ? Lang.DisconnectRU : "Disconnect"), "wait 1", "tap AwardsButton");
        Assert.Equal(claimable, A("AwardWindow/1").NameAwardField.text);
        Game.Do("tap AwardWindow/1", "wait 1");
        // First Blood pays 100 Bucks and no Crystals.
        Assert.Equal((earned + 100, 0), (P("cash"), P("crystals")));
        Assert.Equal(claimed, A("AwardWindow/1").NameAwardField.text);
        // A claimed award clears its cost text and records its name as a PlayerPrefs key.
        Assert.Equal(string.Empty, A("AwardWindow/1").CostAwardField.text);
        Assert.True(PlayerPrefs.HasKey("First Blood"));
    }

    [Fact] // a case costs 5 Crystals and gives a gun not owned; with every gun owned it says so; too few Crystals buy nothing
    public void BuyCases()
    {
        Game.SignedIn(0, 12, data: new CBPlayer { AllWeapItems = new[] { "M4owns" } });
        Game.Do("tap CaseButton", "wait 1");
        // 12 minus 5 leaves 7, and the gun won is the one not yet owned.
        Assert.True(Game.Logged("Currency subsstract. Total: 7") && Game.OnScreen("WonTXT: Sniper Rifle"));
        Assert.Equal(1, P("Sniperowns"));
        Game.Do("tap CaseButton", "wait 1");
        // With every weapon now owned, the case reports that instead of a gun.
        Assert.True(Game.OnScreen("WonTXT: You already own every weapon"));
        Game.Do("tap CasePanelClose", "tap CaseButton", "wait 1");
        // The balance ends at 2 with CasePanelWindow hidden, so the third case, opened with too
        // few Crystals, bought nothing.
        Assert.Equal(2, P("crystals"));
        Assert.False(Game.Shown("CasePanelWindow"));
    }
}
