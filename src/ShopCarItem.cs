/*
 * Shows one shop entry that stands for a car, one of a car's upgrades, or an empty upgrade slot,
 * and handles the player's preview, equip and buy actions on it. Start sets the buttons from the
 * ownership and equipped checks, then fills in the name, price, icon and currency icon. The action
 * methods pass the work to CarShop.Instance, save the equipped choice in PlayerPrefs, or hand a
 * purchase to PFab.Instance after checking the balance stored in PlayerPrefs.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;

public class ShopCarItem : UIElement
{
    public Text NameField;

    public Text PriceField;

    public Text Description;

    public GameObject ByButton;

    public GameObject SelectButton;

    public RawImage CoinsIMG;

    public RawImage CrystalIMG;

    /// <summary>
    /// When Upgrade is null this entry is the car itself; otherwise it is Upgrade fitted to this
    /// car.
    /// </summary>
    public NetworkCar car;

    public attachCarItem Upgrade;

    /// <summary>
    /// Used only by PreviewThisItem for an empty slot (non-empty Name), to open the upgrade dialog
    /// for this attach type.
    /// </summary>
    public CarAttachType EmptyUpgradeType;

    /// <summary>
    /// Switches PreviewThisItem from previewing to opening the select dialogs.
    /// </summary>
    public bool Selected;

    public void Start()
    {
        // Both currency icons start hidden, so at most one is shown below, and a currency that is
        // neither Crystals nor Bucks shows none.
        CoinsIMG.gameObject.SetActive(false);
        CrystalIMG.gameObject.SetActive(false);
        Description.text = string.Empty;

        // There are three button states: owned and equipped shows no buttons and an "Equiped"
        // label, owned but not equipped shows Equip, and not owned shows Buy.
        if (CheckByed())
        {
            if (CheckEqiped())
            {
                ByButton.SetActive(false);
                SelectButton.SetActive(false);
                // Russian uses the Lang constant, and every other language gets the English
                // literal.
                if (Lang.Selected == Language.RU) {
                    Description.text = Lang.EquipedBTNRU;
                } else {
                    Description.text = "Equiped";
                }
            }
            else
            {
                ByButton.SetActive(false);
                SelectButton.SetActive(true);
                if (Lang.Selected == Language.RU) {
                    SelectButton.GetComponentInChildren<Text>().text = Lang.EquipBTNRU;
                } else {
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

        // A non-empty Name marks an "empty upgrade" slot. It only takes this branch when a car is
        // set, there is no upgrade and Name is empty; an upgrade item shows its upgrade, and any other
        // slot shows Name with a "None" description.
        if (car != null && Upgrade == null && Name == string.Empty)
        {
            NameField.text = car.displayName;
            PriceField.text = car.Cost.ToString();
            this.icon.texture = car.icon;

            if (car.CostCurrency == Currency.Crystals)
            {
                CrystalIMG.gameObject.SetActive(true);
            }
            else if (car.CostCurrency == Currency.Bucks)
            {
                CoinsIMG.gameObject.SetActive(true);
            }
        }
        else if (Upgrade != null)
        {
            NameField.text = Upgrade.displayName;
            PriceField.text = Upgrade.cost.ToString();
            this.icon.texture = Upgrade.icon;

            if (Upgrade.cur == Currency.Crystals)
            {
                CrystalIMG.gameObject.SetActive(true);
            }
            else if (Upgrade.cur == Currency.Bucks)
            {
                CoinsIMG.gameObject.SetActive(true);
            }
        }
        else
        {
            // This slot branch runs after the ownership states and hides both buttons whatever
            // they were set to.
            NameField.text = Name;
            if (Lang.Selected == Language.RU) {
                Description.text = Lang.NoneRU;
            } else {
                Description.text = "None";
            }
            ByButton.SetActive(false);
            SelectButton.SetActive(false);
        }
    }

    public void CheckBalance()
    {
    }

    /// <summary>
    /// With a car and no upgrade it asks the car about itself, and otherwise it asks the car about
    /// the car and Upgrade pair.
    /// </summary>
    public bool CheckEqiped()
    {
        if (car != null && Upgrade == null)
        {
            if (car.CheckCarEqiped())
            {
                return true;
            }
        }
        else
        {
            if (car.CheckCarUpgradeEqiped(car, Upgrade))
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckByed()
    {
        if (car != null && Upgrade == null)
        {
            if (car.CheckCarByed())
            {
                return true;
            }
        }
        else
        {
            if (car.CheckCarUpgradeByed(car, Upgrade))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks run in order, so a selected slot with a non-empty Name opens the upgrade dialog
    /// before car or Upgrade are looked at. For example, with Selected false, car set and Upgrade
    /// null, the call falls through to PreviewCar.
    /// </summary>
    public void PreviewThisItem()
    {
        if (Selected && Name != string.Empty)
        {
            CarShop.Instance.SelectUpgradeDialog(car, EmptyUpgradeType);
        }
        else if (Selected && car != null && Upgrade == null)
        {
            CarShop.Instance.SelectCarDialog();
        }
        else if (Selected && car != null && Upgrade != null)
        {
            CarShop.Instance.SelectUpgradeDialog(car, Upgrade.type);
        }
        else if (!Selected && car != null && Upgrade != null)
        {
            CarShop.Instance.PreviewUpgrade(car, Upgrade);
        }
        else
        {
            CarShop.Instance.PreviewCar(car);
        }
    }

    /// <summary>
    /// A car choice is stored under "Infantrycar". An upgrade choice is stored under car.prefabName
    /// joined with Upgrade.type's string form, so each car keeps one choice per upgrade type. Both
    /// cases then re-preview the car.
    /// </summary>
    public void SelectThisItem()
    {
        if (car != null && Upgrade == null)
        {
            PlayerPrefs.SetString("Infantrycar", car.name);
            CarShop.Instance.PreviewCar(car);
        }
        else
        {
            PlayerPrefs.SetString(car.prefabName + Upgrade.type, Upgrade.name);
            CarShop.Instance.PreviewCar(car);
        }
    }

    /// <summary>
    /// The balance key depends on the currency: Crystals reads "crystals" and any other currency
    /// reads "cash". The check is &gt;=, so cost 500 with 500 crystals buys, while 300 opens
    /// AddMoneyPanel. For a car, BuyCar gets a null Upgrade.
    /// </summary>
    public void BuyThisItem()
    {
        if (car != null && Upgrade == null)
        {
            if (car.CostCurrency == Currency.Crystals)
            {
                if (PlayerPrefs.GetInt("crystals") >= car.Cost)
                {
                    PFab.Instance.BuyCar(car, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                    return;
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("cash") >= car.Cost)
                {
                    PFab.Instance.BuyCar(car, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                    return;
                }
            }
        }
        else
        {
            if (Upgrade.cur == Currency.Crystals)
            {
                if (PlayerPrefs.GetInt("crystals") >= Upgrade.cost)
                {
                    PFab.Instance.BuyCar(car, Upgrade);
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
                    PFab.Instance.BuyCar(car, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                    return;
                }
            }
        }
        // Selected is set only when the purchase was attempted: a balance too low returns above.
        Selected = true;
    }
}
