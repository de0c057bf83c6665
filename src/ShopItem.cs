/*
 * Shop entry that is one of three kinds: a weapon (Wep set, no Upgrade, empty Name), an upgrade or
 * skin for Wep (Upgrade set), or a named empty upgrade slot (no Upgrade, Name set). Start derives
 * button and label state from CheckByed and CheckEqiped, then fills in name, price, icon and
 * currency image. The preview, select and buy handlers branch on the same kind test and call into
 * WeaponShop, PlayerPrefs and PFab.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : UIElement
{
    public Text NameField;
    public Text PriceField;
    public Text Description;
    public GameObject ByButton;
    public GameObject SelectButton;
    public RawImage CoinsIMG;
    public RawImage CrystalIMG;
    public wepItem Wep;
    public attachItem Upgrade;
    /// <summary>
    /// Upgrade type passed to the select dialog when this entry is an empty slot.
    /// </summary>
    public AttachType EmptyUpgradeType;
    /// <summary>
    /// Set by BuyThisItem; while true, PreviewThisItem opens a selection dialog instead of a
    /// preview.
    /// </summary>
    public bool Selected;

    /// <summary>
    /// A bought item hides the buy button; an item that is also equipped hides the equip button too
    /// and shows the equipped label.
    /// </summary>
    public void Start()
    {
        CoinsIMG.gameObject.SetActive(false);
        CrystalIMG.gameObject.SetActive(false);
        Description.text = string.Empty;
        if (CheckByed())
        {
            if (CheckEqiped())
            {
                ByButton.SetActive(false);
                SelectButton.SetActive(false);
                if (Lang.Selected == Language.RU)
                {
                    Description.text = Lang.EquipedBTNRU;
                }
                else
                {
                    Description.text = "Equiped";
                }
            }
            else
            {
                ByButton.SetActive(false);
                SelectButton.SetActive(true);
                if (Lang.Selected == Language.RU)
                {
                    SelectButton.GetComponentInChildren<Text>().text = Lang.EquipBTNRU;
                }
                else
                {
                    SelectButton.GetComponentInChildren<Text>().text = "Equip";
                }
            }
        }
        else
        {
            ByButton.SetActive(true);
            SelectButton.SetActive(false);
            CheckBalance();
        }
        if (Wep && !Upgrade && Name == string.Empty)
        {
            NameField.text = Wep.displayName;
            PriceField.text = Wep.cost.ToString();
            icon.texture = Wep.icon;
            // Only Crystals and Bucks have a currency image; any other Currency value shows
            // neither.
            if (Wep.cur == Currency.Crystals)
            {
                CrystalIMG.gameObject.SetActive(true);
            }
            else
            {
                if (Wep.cur == Currency.Bucks)
                {
                    CoinsIMG.gameObject.SetActive(true);
                }
            }
        }
        else if (Upgrade == null)
        {
            NameField.text = Name;
            if (Lang.Selected == Language.RU)
            {
                Description.text = Lang.NoneRU;
            }
            else
            {
                Description.text = "None";
            }
            // Hides the buy button turned on earlier, since CheckByed reports false for every
            // empty slot; returning here leaves price and icon unset.
            ByButton.SetActive(false);
            SelectButton.SetActive(false);
            return;
        }
        else
        {
            NameField.text = Upgrade.displayName;
            PriceField.text = Upgrade.cost.ToString();
            icon.texture = Upgrade.icon;
            if (Upgrade.cur == Currency.Crystals)
            {
                CrystalIMG.gameObject.SetActive(true);
            }
            else
            {
                if (Upgrade.cur == Currency.Bucks)
                {
                    CoinsIMG.gameObject.SetActive(true);
                }
            }
        }
    }

    public void CheckBalance()
    {

    }

    /// <summary>
    /// Weapons ask Wep, and upgrades ask Upgrade with Wep as context; empty slots report false.
    /// CheckByed below follows the same pattern.
    /// </summary>
    public bool CheckEqiped()
    {
        if (Wep && !Upgrade && Name == string.Empty)
        {
            if (Wep.CheckEqiped() == true)
            {
                return true;
            }
            return false;
        }
        else if (Upgrade)
        {
            if (Upgrade.CheckEqiped(Wep) == true)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public bool CheckByed()
    {
        if (Wep && !Upgrade && Name == string.Empty)
        {
            if (Wep.CheckByed() == true)
            {
                return true;
            }
            return false;
        }
        else if (Upgrade)
        {
            if (Upgrade.CheckByed(Wep) == true)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// The Selected branches come first, so a bought item opens WeaponShop's selection dialogs
    /// while an unselected one is previewed. Skins use PreviewSkin and other upgrade types use
    /// PreviewUpgrade.
    /// </summary>
    public void PreviewThisItem()
    {
        if (Selected && Wep && !Upgrade && Name == string.Empty)
        {
            WeaponShop.Instance.SelectWepDialog();
        }
        else if (Selected && Upgrade)
        {
            WeaponShop.Instance.SelectUpgradeDialog(Wep, Upgrade.type);
        }
        else if (Selected && Wep && Name != string.Empty)
        {
            WeaponShop.Instance.SelectUpgradeDialog(Wep, EmptyUpgradeType);
        }
        else if (Wep && !Upgrade && Name == string.Empty)
        {
            WeaponShop.Instance.PreviewWep(Wep);
        }
        else if (Wep && Upgrade && Upgrade.type != AttachType.skin)
        {
            WeaponShop.Instance.PreviewUpgrade(Upgrade, Wep);
        }
        else if (Wep && Upgrade && Upgrade.type == AttachType.skin)
        {
            WeaponShop.Instance.PreviewSkin(Upgrade, Wep);
        }
    }

    /// <summary>
    /// The weapon choice is stored under "Infantrywep". An upgrade is stored under the weapon's
    /// prefabName followed by the AttachType name, so each weapon keeps one choice per type.
    /// </summary>
    public void SelectThisItem()
    {
        if (Wep && !Upgrade && Name == string.Empty)
        {
            PlayerPrefs.SetString("Infantrywep", Wep.prefabName);
            WeaponShop.Instance.PreviewWep(Wep);
        }
        else if (Wep && Upgrade)
        {
            // Concatenating the enum gives its name, e.g. type skin produces prefabName + "skin".
            PlayerPrefs.SetString(Wep.prefabName + Upgrade.type, Upgrade.name);
            if (Upgrade.type == AttachType.skin)
            {
                WeaponShop.Instance.PreviewSkin(Upgrade, Wep);
            }
            else
            {
                WeaponShop.Instance.PreviewUpgrade(Upgrade, Wep);
            }
        }
    }

    /// <summary>
    /// Compares the PlayerPrefs "crystals" or "cash" balance with the cost in the item's currency.
    /// If it is short, AddMoneyPanel opens and the method returns with Selected unchanged.
    /// Otherwise it calls PFab.BuyItemForBucs with Wep and the upgrade (null for a weapon).
    /// </summary>
    public void BuyThisItem()
    {
        if (Wep && !Upgrade && Name == string.Empty)
        {
            if (Wep.cur == Currency.Crystals)
            {
                if (PlayerPrefs.GetInt("crystals") >= Wep.cost)
                {
                    PFab.Instance.BuyItemForBucs(Wep, null);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                    return;
                }
            }
            else
            {
                // Any currency other than Crystals is checked against "cash".
                if (PlayerPrefs.GetInt("cash") >= Wep.cost)
                {
                    PFab.Instance.BuyItemForBucs(Wep, null);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                    return;
                }
            }
        }
        else if (Upgrade)
        {
            if (Upgrade.cur == Currency.Crystals)
            {
                if (PlayerPrefs.GetInt("crystals") >= Upgrade.cost)
                {
                    PFab.Instance.BuyItemForBucs(Wep, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                    return;
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("cash") >= Upgrade.cost)
                {
                    PFab.Instance.BuyItemForBucs(Wep, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                    return;
                }
            }
        }
        // Set right after the purchase call, and also for an empty slot, which takes neither
        // branch.
        Selected = true;
        return;
    }
}
