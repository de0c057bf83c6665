/*
 * Rebuilds the award list each time the panel opens. UpdateInfo first destroys the award copies
 * already in AwardWindow. Then, for each "Awards" prefab, it sets GetPrize on the prefab itself
 * from whether the PlayerPrefs key NameAwardEN exists, instantiates the prefab into the window,
 * links the copy to the prefab through BaseAward and calls FillParams. SetAwardCollected writes
 * such a key, and ClearAwardsCollected deletes the key of every award prefab.
 */
using UnityEngine;

// Lists the award prefabs of Resources "Awards" in AwardWindow; a collected award is the PlayerPrefs key NameAwardEN.
public class AwardsPanel : UIElement
{
    public GameObject AwardWindow;

    public static AwardsPanel Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public override void InitPanel()
    {
        base.InitPanel();
        UpdateInfo();
    }

    public override void UpdateInfo()
    {
        // Passing true also finds inactive copies, so none survive a refresh.
        foreach (Award old in AwardWindow.GetComponentsInChildren<Award>(true))
            Destroy(old.gameObject);
        foreach (GameObject prefab in Resources.LoadAll<GameObject>("Awards"))
        {
            Award baseAward = prefab.GetComponent<Award>();
            // The collected flag is written on the prefab, not on the copy; the copy reaches it
            // through BaseAward.
            baseAward.GetPrize = PlayerPrefs.HasKey(baseAward.NameAwardEN);
            GameObject o = Instantiate(prefab, AwardWindow.transform);
            Award award = o.GetComponent<Award>();
            award.BaseAward = baseAward;
            award.FillParams();
        }
    }

    public void SetAwardCollected(string awardNameEN)
    {
        PlayerPrefs.SetString(awardNameEN, awardNameEN);
    }

    public void ClearAwardsCollected()
    {
        foreach (GameObject prefab in Resources.LoadAll<GameObject>("Awards"))
            PlayerPrefs.DeleteKey(prefab.GetComponent<Award>().NameAwardEN);
    }
}
