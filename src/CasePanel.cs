/*
 * Opens a case. BuyCaseItself collects the guns whose PlayerPrefs key prefabName + "owns" is not
 * 1, picks one at random, sets that key to 1, and shows its name and icon before starting PFab's
 * SetPlayerStats coroutine. If every gun is already owned, it only shows the localized message and
 * returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Opens a bought case: a random weapon not yet owned becomes owned and is shown in WonTXT and `icon`.
public class CasePanel : UIElement
{
    public Text WonTXT;

    public static CasePanel Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void BuyCaseItself(int crystals)
    {
        // Only the base panel opening runs here; this class has no InitPanel override.
        base.InitPanel();
        List<wepItem> left = new List<wepItem>();
        foreach (wepItem gun in Lobby.Instance.guns)
            if (PlayerPrefs.GetInt(gun.prefabName + "owns") != 1)
                left.Add(gun);
        if (left.Count == 0)
        {
            if (Lang.Selected == Language.RU)
            {
                WonTXT.text = Lang.AllWeaponsOwnedRU;
            }
            else
            {
                WonTXT.text = "You already own every weapon";
            }
            // The crystals value is used only in these log lines; this method changes no balance.
            Debug.Log("Case for " + crystals + " crystals: every weapon already owned");
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count -
        // 1 can be drawn.
        wepItem won = left[Random.Range(0, left.Count)];
        PlayerPrefs.SetInt(won.prefabName + "owns", 1);
        WonTXT.text = won.displayName;
        if (icon)
            icon.texture = won.icon;
        Debug.Log("Case for " + crystals + " crystals: won " + won.displayName);
        PFab.Instance.StartCoroutine(PFab.Instance.SetPlayerStats(0));
    }
}
