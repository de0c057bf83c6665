// Shop jobs J9-J13: weapon shop, car shop, soldier skins, awards, currency and cases.
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static void Account(bool ru = false)
    {
        Game.SignedUp(ru);
    }

    static int P(string key) => PlayerPrefs.GetInt(key);
    static string S(string key) => PlayerPrefs.GetString(key);
    static Transform Part(string item, string part) => Commands.Find(item).transform.Find(part);
    static string T(string item, string part) => Part(item, part).GetComponent<Text>().text;
    static bool On(string item, string part) => Part(item, part).gameObject.activeSelf;
    static Award A(string item) => Commands.Find(item).GetComponent<Award>();

    static string Cloud()
    {
        string data = null;
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => data = r.Data["MainData"].Value, null);
        return data;
    }

    [Fact] // J9: weapon list, preview, short of money, buy with Bucks through PFab (owned, equipped, shown, saved)
    public void J9_BuyWeapon()
    {
        Account();
        Game.Do("call WeaponShop InitPanel", "call WeaponPreview/1 PreviewThisItem", "call WeaponDialogContent/2 PreviewThisItem");
        Assert.True(Game.Logged("Weapon shop shows M4 Carbine"));
        Game.Do("call WeaponPreview/1 BuyThisItem");
        Assert.True(Game.OnScreen("AddMoneyTXT: Not enough money"));
        Assert.Equal(0, P("M4owns"));
        Game.Do("call PFab AddBucs 5000", "frames 20", "call WeaponPreview/1 BuyThisItem", "frames 20");
        Assert.True(Game.Logged("Currency subsstract. Total: 3500"));
        Assert.True(Game.OnScreen("CashTXT: 3500"));
        Assert.Equal(1, P("M4owns"));
        Assert.Equal("M4", S("Infantrywep"));
        Assert.Equal("M4 Carbine", T("WeaponPreview/1", "NameField"));
        Assert.Equal("Equiped", T("WeaponPreview/1", "Description"));
        Assert.Contains("M4owns", Cloud());
    }

    [Theory] // J9: the balance is asked from the service; a stale local balance buys nothing, in Bucks or Crystals
    [InlineData(2, "cash", "M4")]
    [InlineData(3, "crystals", "Sniper")]
    public void J9_ServiceBalanceDecides(int line, string currency, string gun)
    {
        Account();
        Game.Do("call WeaponShop InitPanel", "call WeaponPreview/1 PreviewThisItem");
        PlayerPrefs.SetInt(currency, 5000);
        Game.Do("call WeaponDialogContent/" + line + " BuyThisItem", "frames 20");
        Assert.Equal(0, P(currency));
        Assert.Equal(0, P(gun + "owns"));
        Assert.False(Game.OnScreen("AddMoneyTXT"));
        Assert.False(Game.OnScreen("ErrorTXT"));
        Assert.False(Game.Logged("Currency subsstract"));
    }

    [Theory] // J9: Buy, Equip, Equiped and None from ownership, English and Russian
    [InlineData(false, "Equiped", "Equip", "None")]
    [InlineData(true, "Надето", "Надеть", "Нет")]
    public void J9_ItemLabels(bool ru, string equiped, string equip, string none)
    {
        Account(ru);
        PlayerPrefs.SetInt("M4owns", 1);
        Game.Do("call WeaponShop InitPanel", "call WeaponPreview/1 PreviewThisItem");
        Assert.Equal(equiped, T("WeaponDialogContent/1", "Description"));
        Assert.False(On("WeaponDialogContent/1", "SelectButton"));
        Assert.Equal(equip, T("WeaponDialogContent/2", "SelectButton/SelectButtonLabel"));
        Assert.False(On("WeaponDialogContent/2", "ByButton"));
        Assert.True(On("WeaponDialogContent/3", "ByButton"));
        Assert.False(On("WeaponDialogContent/3", "SelectButton"));
        Assert.Equal(none, T("WeaponPreview/2", "Description"));
        Assert.False(On("WeaponPreview/2", "ByButton"));
    }

    [Fact] // J9: PreviewThisItem opens the weapon list, an add-on type's list, add-on and skin previews; SelectThisItem equips; an add-on bought with Crystals
    public void J9_PreviewSelectAndAddOns()
    {
        Account();
        PlayerPrefs.SetInt("M4owns", 1);
        Game.Do("call WeaponShop InitPanel", "call WeaponPreview/1 PreviewThisItem");
        Assert.Equal(3, Commands.Find("WeaponDialogContent").transform.childCount);
        Game.Do("call WeaponDialogContent/2 SelectThisItem");
        Assert.Equal("M4", S("Infantrywep"));
        Assert.True(Game.Logged("Weapon shop shows M4 Carbine"));
        Assert.False(Commands.Find("WeaponDialog").activeSelf);
        Game.Do("call WeaponPreview/4 PreviewThisItem");
        Assert.Equal("gear", T("WeaponDialogContent/1", "NameField"));
        Assert.Equal("Laser", T("WeaponDialogContent/2", "NameField"));
        Game.Do("call WeaponDialogContent/2 PreviewThisItem");
        Assert.True(Game.Logged("Weapon shop shows M4 Carbine with Laser"));
        Game.Do("call PFab AddIronCrystal 7", "frames 5", "call WeaponPreview/4 BuyThisItem", "frames 20");
        Assert.Equal(2, P("crystals"));
        Assert.Equal(1, P("M4Laser"));
        Assert.Equal("Laser", S("M4gear"));
        Assert.Equal("Equiped", T("WeaponPreview/4", "Description"));
        Game.Do("call WeaponPreview/6 PreviewThisItem", "call WeaponDialogContent/2 PreviewThisItem");
        Assert.True(Game.Logged("Weapon shop shows M4 Carbine with Gold"));
    }

    [Fact] // J10: buy a car (owned value = its Life) and an upgrade with Bucks; the preview car wears the upgrade
    public void J10_BuyCarAndUpgrade()
    {
        Account();
        Game.Do("call PFab AddBucs 5000", "frames 5", "call CarShop InitPanel", "call CarPreview/1 PreviewThisItem", "call CarDialogContent/2 BuyThisItem", "frames 20");
        Assert.True(Game.Logged("Car shop shows Tank"));
        Assert.Equal(2000, P("cash"));
        Assert.Equal(200, P("Tankowns"));
        Assert.Equal("Tank", S("Infantrycar"));
        Game.Do("call CarPreview/3 PreviewThisItem", "call CarDialogContent/2 BuyThisItem", "frames 20");
        Assert.Equal(1000, P("cash"));
        Assert.Equal(1, P("TankTurbo"));
        Assert.Equal("Turbo", S("TankEngine"));
        Assert.Equal("Equiped", T("CarPreview/3", "Description"));
        Assert.True(Part("Tank", "Turbo").gameObject.activeSelf);
        Assert.False(Part("Tank", "Armor").gameObject.activeSelf);
        Assert.Contains("TankTurbo", Cloud());
    }

    [Fact] // J10 (Russian): labels, GrenadeLauncher always owned, short of money, upgrade for Crystals, SelectThisItem
    public void J10_CarRules()
    {
        Account(true);
        PlayerPrefs.SetInt("Tankowns", 200);
        Game.Do("call CarShop InitPanel", "call CarPreview/1 PreviewThisItem");
        Assert.Equal("Надето", T("CarDialogContent/1", "Description"));
        Assert.Equal("Надеть", T("CarDialogContent/2", "SelectButton/SelectButtonLabel"));
        Assert.Equal("Нет", T("CarPreview/3", "Description"));
        Game.Do("call CarPreview/2 PreviewThisItem");
        Assert.Equal("Надето", T("CarDialogContent/2", "Description"));
        Assert.False(On("CarDialogContent/2", "ByButton"));
        Assert.False(PlayerPrefs.HasKey("BuggyGrenadeLauncher"));
        Assert.True(On("CarDialogContent/3", "ByButton"));
        Game.Do("call CarDialogContent/3 BuyThisItem", "frames 20");
        Assert.True(Game.OnScreen("AddMoneyTXT"));
        Assert.False(PlayerPrefs.HasKey("BuggyRocket"));
        Game.Do("call PFab AddIronCrystal 5", "frames 5", "call CarPreview/5 PreviewThisItem", "call CarDialogContent/2 BuyThisItem", "frames 20");
        Assert.Equal(0, P("crystals"));
        Assert.Equal(1, P("BuggyArmor"));
        Assert.Equal("Armor", S("BuggyDefence"));
        Assert.True(Part("Buggy", "Armor").gameObject.activeSelf);
        Game.Do("call CarPreview/1 PreviewThisItem", "call CarDialogContent/2 SelectThisItem");
        Assert.Equal("Tank", S("Infantrycar"));
        Assert.True(Game.Logged("Car shop shows Tank"));
    }

    [Fact] // J11: buy a soldier skin through PFab.BuySkin: short of money, owned, equipped, shop refreshed; EquipThisItem
    public void J11_BuySkin()
    {
        Account();
        Game.Do("call SkinShop InitPanel");
        Assert.True(Game.OnScreen("SkinUrbanTXT: Urban - 500 $"));
        Game.Do("call SkinUrban BuyThisItem");
        Assert.True(Game.OnScreen("AddMoneyTXT"));
        Game.Do("call PFab AddBucs 5000", "frames 5", "call SkinUrban BuyThisItem", "frames 20");
        Assert.Equal(4500, P("cash"));
        Assert.Equal(1, P("Urbanowns"));
        Assert.Equal("Urban", S("InfantrySkin"));
        Assert.True(Game.OnScreen("SkinUrbanTXT: Urban - Equiped"));
        Assert.True(Game.OnScreen("SkinDefaultTXT: Default - Equip\n"));
        Game.Do("call SkinDefault EquipThisItem");
        Assert.Equal("Default", S("InfantrySkin"));
    }

    [Fact] // J11: the first CheckEqiped writes "Default"; Default is always owned; a skin in Crystals is paid in Crystals
    public void J11_SkinRules()
    {
        Account();
        PlayerPrefs.DeleteKey("InfantrySkin");
        PlayerPrefs.DeleteKey("Defaultowns");
        Game.Do("call SkinShop InitPanel");
        Assert.Equal("Default", S("InfantrySkin"));
        Assert.True(Game.OnScreen("SkinDefaultTXT: Default - Equiped"));
        Game.Do("call PFab AddIronCrystal 12", "call PFab AddBucs 50", "frames 5", "call SkinGold BuyThisItem", "frames 20");
        Assert.Equal(2, P("crystals"));
        Assert.Equal(50, P("cash"));
        Assert.True(Game.OnScreen("SkinGoldTXT: Gold - Equiped"));
    }

    [Fact] // J12: claiming an award adds its Crystals, marks it collected; the mark survives a cloud save and load
    public void J12_ClaimAward()
    {
        Account();
        Game.Do("call AwardsPanel InitPanel");
        Assert.Equal(3, Commands.Find("AwardWindow").transform.childCount);
        Assert.Equal("Recruit - TAKE!", A("AwardWindow/2").NameAwardField.text);
        Game.Do("call AwardWindow/2 GetPrizeItself", "frames 20");
        Assert.True(Game.Logged("Currency added. Total: 5"));
        Assert.True(Game.OnScreen("CrystalsTXT: 5"));
        Assert.Equal("Recruit", A("AwardWindow/2").NameAwardField.text);
        Game.Do("call PFab SetPlayerStats", "frames 5");
        PlayerPrefs.DeleteKey("Recruit");
        Game.Do("call PFab GetPlayerStats", "frames 20");
        Assert.True(PlayerPrefs.HasKey("Recruit"));
        Assert.Equal("Recruit", A("AwardWindow/2").NameAwardField.text);
        Assert.False(A("AwardWindow/2").GetComponent<Button>().interactable);
    }

    [Theory] // J12: locked, claimable and claimed from the PlayerPrefs counter; a Bucks prize, English and Russian
    [InlineData(false, "First Blood - Kill an enemy", "First Blood - TAKE!", "First Blood")]
    [InlineData(true, "Первая кровь - Убей врага", "Первая кровь - ЗАБРАТЬ!", "Первая кровь")]
    public void J12_AwardStates(bool ru, string locked, string claimable, string claimed)
    {
        Account(ru);
        Game.Do("call AwardsPanel InitPanel");
        Award a = A("AwardWindow/1");
        Assert.Equal(locked, a.NameAwardField.text);
        Assert.False(a.GetComponent<Button>().interactable);
        Assert.False(a.DoneIcon.gameObject.activeSelf);
        PlayerPrefs.SetInt("kills", 1);
        Game.Do("call AwardsPanel InitPanel");
        a = A("AwardWindow/1");
        Assert.Equal(claimable, a.NameAwardField.text);
        Assert.True(a.GetComponent<Button>().interactable);
        Game.Do("call AwardWindow/1 GetPrizeItself", "frames 20");
        a = A("AwardWindow/1");
        Assert.Equal(100, P("cash"));
        Assert.Equal(0, P("crystals"));
        Assert.Equal(claimed, a.NameAwardField.text);
        Assert.Equal(string.Empty, a.CostAwardField.text);
        Assert.True(PlayerPrefs.HasKey("First Blood"));
    }

    [Fact] // J13: AddBucs and AddIronCrystal add to the balance and clear the earned counters; a case gives a gun not owned
    public void J13_AddCurrencyAndBuyCase()
    {
        Account();
        PlayerPrefs.SetInt("addcash", 50);
        PlayerPrefs.SetInt("addcrystals", 3);
        PlayerPrefs.SetInt("M4owns", 1);
        Game.Do("call PFab AddBucs 5000", "call PFab AddIronCrystal 12", "frames 5");
        Assert.Equal(5000, P("cash"));
        Assert.Equal(12, P("crystals"));
        Assert.Equal(0, P("addcash"));
        Assert.Equal(0, P("addcrystals"));
        Game.Do("call PFab BuyCaseForCrystals 5", "frames 20");
        Assert.True(Game.Logged("Currency subsstract. Total: 7"));
        Assert.True(Game.OnScreen("WonTXT: Sniper Rifle"));
        Assert.Equal(1, P("Sniperowns"));
    }

    [Fact] // J13: too few crystals buy nothing; every gun owned; ClearCashe empties the Bucks balance
    public void J13_CaseRulesAndClearCashe()
    {
        Account();
        Game.Do("call PFab AddIronCrystal 4", "call PFab AddBucs 700", "frames 5", "call PFab BuyCaseForCrystals 5", "frames 20");
        Assert.Equal(4, P("crystals"));
        Assert.False(Game.Logged("Case for"));
        Assert.False(Game.OnScreen("WonTXT"));
        PlayerPrefs.SetInt("M4owns", 1);
        PlayerPrefs.SetInt("Sniperowns", 1);
        Game.Do("call PFab BuyCaseForCrystals 4", "frames 20");
        Assert.True(Game.OnScreen("WonTXT: You already own every weapon"));
        Assert.Equal(0, P("crystals"));
        Game.Do("call PFab ClearCashe", "frames 20");
        Assert.Equal(0, P("cash"));
        Assert.True(Game.OnScreen("CashTXT: 0\n"));
    }
}
