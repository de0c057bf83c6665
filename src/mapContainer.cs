/*
 * A serializable map entry: its level name, its icon and the game modes it allows.
 */
using UnityEngine;

[System.Serializable]
public class mapContainer
{
    public string levelToLoad;
    public Texture icon;
    public GameModes[] AllowGameModes;
}
