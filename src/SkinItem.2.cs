/*
 * Shop entry for an infantry skin, with its state kept in PlayerPrefs. The equipped skin is the
 * string under "InfantrySkin" matched against Name, and ownership is the int under Name + "owns"
 * equal to 1. Buying checks the stored balance before PFab.Instance.BuySkin.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;

public class SkinItem : UIElement
{

    public Material SkinMaterial;

    /// <summary>
    /// Crystals is paid from the "crystals" balance, and any other currency from "cash".
    /// </summary>
    public Currency cur;

    public int cost;

    void Start()
    {
    }

    public bool CheckEqiped()
    {
        if (PlayerPrefs.HasKey("InfantrySkin") && PlayerPrefs.GetString("InfantrySkin") == Name)
        {

            return true;
        }
        else
        {
            // If no skin has ever been saved, "Default" is written, and only the Default item is
            // equipped.
            if (!PlayerPrefs.HasKey("InfantrySkin"))
            {
                PlayerPrefs.SetString("InfantrySkin", "Default");

                return Name == "Default";
            }
        }

        return false;
    }

    public bool CheckByed()
    {
        // Default always counts as owned, and its "Defaultowns" flag is written once if missing.
        if (Name == "Default")
        {
            if (!PlayerPrefs.HasKey("Defaultowns"))
            {
                PlayerPrefs.SetInt("Defaultowns", 1);
            }

            return true;
        }

        // A missing key or any value other than 1 means not owned.
        if (PlayerPrefs.HasKey(Name + "owns") && PlayerPrefs.GetInt(Name + "owns") == 1)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Same &gt;= balance rule as cars, and a shortfall opens AddMoneyPanel.
    /// </summary>
    public void BuyThisItem()
    {
        if (cur == Currency.Crystals)
        {
            if (PlayerPrefs.GetInt("crystals") >= cost)
            {
              PFab.Instance.BuySkin(this);
            }
            else
            {
                AddMoneyPanel.Instance.InitPanel();
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("cash") >= cost)
            {
                PFab.Instance.BuySkin(this);
            }
            else
            {
                AddMoneyPanel.Instance.InitPanel();
            }
        }
    }

    public void EquipThisItem()
    {
        // CheckEqiped compares every item against this value, so only the item with this Name then
        // reports equipped.
        PlayerPrefs.SetString("InfantrySkin", this.Name);
    }
}
