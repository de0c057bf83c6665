using UnityEngine;

// A weapon add-on: owned when PlayerPrefs wep.prefabName+name is 1, equipped when wep.prefabName+type names it.
public class attachItem : MonoBehaviour
{
    public string displayName;
    public Texture icon;
    public AttachType type;
    public int cost;
    public Currency cur;

    public bool CheckByed(wepItem wep)
    {
        return PlayerPrefs.GetInt(wep.prefabName + name) == 1;
    }

    public bool CheckEqiped(wepItem wep)
    {
        return PlayerPrefs.GetString(wep.prefabName + type) == name;
    }
}
