/*
 * Fills the menu's player card. The name and rank come from Lobby.Instance, and xp, kills, deaths,
 * cash and crystals come from PlayerPrefs integer keys. GetInt returns 0 for a missing key, so a
 * new player shows zeros.
 */
using UnityEngine;
using UnityEngine.UI;

// The menu's player card: name, rank (icon in `icon`), xp, kills, deaths, cash, crystals.
public class PlayerStats : UIElement
{
    public Text NameTXT, RankTXT, XpTXT, KillsTXT, DeathsTXT, CashTXT, CrystalsTXT;

    public static PlayerStats Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public override void UpdateInfo()
    {
        NameTXT.text = Lobby.Instance.playerName;
        rankItem rank = Lobby.Instance.curRank;
        // With no rank, the text is empty and the icon keeps its previous texture.
        RankTXT.text = rank != null ? rank.rankName : string.Empty;
        if (icon && rank != null)
            icon.texture = rank.icon;
        XpTXT.text = PlayerPrefs.GetInt("xp").ToString();
        KillsTXT.text = PlayerPrefs.GetInt("kills").ToString();
        DeathsTXT.text = PlayerPrefs.GetInt("deaths").ToString();
        CashTXT.text = PlayerPrefs.GetInt("cash").ToString();
        CrystalsTXT.text = PlayerPrefs.GetInt("crystals").ToString();
    }
}
