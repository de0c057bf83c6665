/*
 * Holds a car attachment's shop data, and checks through PlayerPrefs keys built from a weapon's
 * prefabName whether this item is bought or equipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class attachCarItem : MonoBehaviour
{
    public GameObject AttachGO;
    public Texture icon;
    public CarAttachType type;
    public string className = "Infantry";
    public string displayName = "Grenade Launcher";
    public string prefabName = "GrenadeLauncher";
    public string description = "Small launcher";
    public string descriptionRU = "Малый гранатомет";
    public int DamageWep = 200;
    public int clipSize;
    public int DamageCar;
    public int MaxLife;
    public int Defence;
    public int Ammo;
    public float MaxSpeed;
    public int cost = 2000;
    public Currency cur;
    public int xpRequired = 100;

    void Start()
    {

    }

    public bool CheckByed(wepItem Wep)
    {
        // A purchase counts only when the int under prefabName plus this object's name is 1; a
        // missing key reads as 0, so it counts as not bought.
        if (PlayerPrefs.GetInt(Wep.prefabName + name) == 1)
        {
            return true;
        }
        else
            return false;
    }
    public bool CheckEqiped(wepItem Wep)
    {
        // Equipped when the string stored under prefabName plus the type's string form equals this
        // object's name.
        if (PlayerPrefs.GetString(Wep.prefabName + type) == name)
        {
            return true;
        }
        else
            return false;
    }
}
