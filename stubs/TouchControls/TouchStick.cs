// Stand-in for the touch controls asset's TouchStick: a thumb stick a host holds at a position; it
// answers (0, 0) while the controller is disabled.
using System;
using UnityEngine;

public class TouchStick : TouchableControl
{
    Vector2 position;

    // Each axis -1..1; (0, 0) lets go.
    public void HostMove(Vector2 position)
    {
        this.position = new Vector2(Math.Clamp(position.x, -1f, 1f), Math.Clamp(position.y, -1f, 1f));
    }

    public float GetAxis(string axisName)
    {
        if (!ControllerEnabled)
        {
            return 0f;
        }
        return axisName == "Horizontal" ? position.x : axisName == "Vertical" ? position.y : 0f;
    }
}
