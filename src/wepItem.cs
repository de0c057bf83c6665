/*
 * A shop weapon's price, class and add-on lists, with ownership and equip checks that read
 * PlayerPrefs keys built from prefabName.
 */
using UnityEngine;

// A weapon of the shop: owned when PlayerPrefs prefabName+"owns" is 1, equipped when "Infantrywep" names it.
public class wepItem : MonoBehaviour
{
    public string displayName;
    public string prefabName;
    public Texture icon;
    public int cost;
    public Currency cur;
    public GameObject classFor;
    public GameObject[] sightAttachments = new GameObject[0];
    public GameObject[] barrelAttachments = new GameObject[0];
    public GameObject[] gearAttachments = new GameObject[0];
    public GameObject[] magazineAttachments = new GameObject[0];
    public skinItem[] customSkins = new skinItem[0];

    public bool CheckByed()
    {
        // GetInt returns 0 for a missing key, so a weapon never bought counts as not owned.
        return PlayerPrefs.GetInt(prefabName + "owns") == 1;
    }

    public bool CheckEqiped()
    {
        // All weapons compare against this one key, so at most one reads as equipped.
        return PlayerPrefs.GetString("Infantrywep") == prefabName;
    }
}
