/*
 * Keeps the chosen mode, room password and map list across level loads. Awake keeps the first
 * instance, destroys any later copy's whole object and marks the kept one to survive loads.
 * GetRuNameOfMode gives the Russian name of each mode and falls back to the enum name for any
 * other value.
 */
using System.Collections.Generic;
using UnityEngine;

// The chosen mode, room password and maps; kept across levels.
public class GameMode : MonoBehaviour
{
    public GameModes Mode;
    public string Passw = string.Empty;
    public string ErrorText = string.Empty;
    public List<mapContainer> AllMaps = new List<mapContainer>();

    public static GameMode Instance { get; private set; }

    void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public string GetRuNameOfMode(GameModes mode)
    {
        switch (mode)
        {
            case GameModes.PvP: return "Игрок против игрока";
            case GameModes.Masher: return "Мясорубка";
            case GameModes.Surrival: return "Выживание";
            case GameModes.Boss: return "Босс";
        }
        return mode.ToString();
    }
}
