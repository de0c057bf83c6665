// Cloud save of the player (PFab.SetAllPlayerPrefs / GetAllPlayerPrefs, through JsonUtility).
[System.Serializable]
public class CBPlayer
{
    public string plName;
    public int XP;
    public int Kills;
    public int Deaths;
    public int HeadSH;
    public int Rounds;
    public int GraphQual;
    public float Sensetive;
    public float Volume;
    public int Sound;
    public int AD;
    public int Feedback;
    /// <summary>
    /// These three arrays start empty. The car and award arrays below start null until something
    /// sets them.
    /// </summary>
    public string[] AllWeapItems = new string[0];
    public string[] AllItems = new string[0];
    public string[] AllItemValues = new string[0];
    public string[] AllCars;
    public int[] AllCarsLife;
    public string[] AllCarItems;
    public string[] AllCarItemsValues;
    public string[] AllGetAwards;
}
