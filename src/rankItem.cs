/*
 * A serializable rank; roomManager.updateRank picks the last rank whose xp the player has reached.
 */
using UnityEngine;

[System.Serializable]
public class rankItem
{
    public string rankName;
    public string abbreviation;
    public int xp;
    public Texture icon;
}
