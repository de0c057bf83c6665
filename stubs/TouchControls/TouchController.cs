// Stand-in for the touch controls asset's TouchController (a singleton in this game): finds the
// TouchZone and TouchStick components under its object by id.
using UnityEngine;

// Zone ids of the named zones (Mini1 is the add-ammo button, zone 11).
public enum ZoneType
{
    Fire = 10,
    Mini1 = 11
}

public class TouchController : MonoBehaviour
{
    public static TouchController Instance { get; private set; }

    public bool automaticMode;

    public bool ControllerEnabled { get; private set; } = true;

    static TouchController()
    {
        EngineHost.Resetting += () => Instance = null;
    }

    void Awake()
    {
        Instance = this;
    }

    public TouchZone GetZone(int id)
    {
        return Find<TouchZone>(id);
    }

    public TouchZone GetZone(ZoneType zoneType)
    {
        return Find<TouchZone>((int)zoneType);
    }

    public TouchStick GetStick(int id)
    {
        return Find<TouchStick>(id);
    }

    T Find<T>(int id) where T : TouchableControl
    {
        foreach (T control in gameObject.GetComponentsInChildren<T>())
        {
            if (control.id == id)
            {
                return control;
            }
        }
        return null;
    }

    public void EnableController()
    {
        ControllerEnabled = true;
    }

    public void DisableController()
    {
        ControllerEnabled = false;
    }
}
