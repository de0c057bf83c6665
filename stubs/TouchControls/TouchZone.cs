// Stand-in for the touch controls asset's TouchZone (a button or drag area): a host presses,
// releases and drags it; "just pressed" holds during the first frame after the press.
using UnityEngine;

public class TouchZone : TouchableControl
{
    bool pressed;
    int pressFrame = -1, releaseFrame = -1, dragFrame = -1;
    Vector2 drag;

    public void HostPress()
    {
        if (!GuiEnabled || !ControllerEnabled)
        {
            Debug.Log("Touch zone " + id + (GuiEnabled ? " does not answer: the controller is disabled" : " is hidden"));
            return;
        }
        if (!pressed)
        {
            pressed = true;
            pressFrame = NextFrame;
        }
    }

    public void HostRelease()
    {
        if (pressed)
        {
            pressed = false;
            releaseFrame = NextFrame;
        }
    }

    // The finger moves by delta (as "Mouse X", "Mouse Y") during the next frame.
    public void HostSetDelta(Vector2 delta)
    {
        drag = delta;
        dragFrame = NextFrame;
    }

    // Mid-frame: pressed and released again before the frame ran (a tap).
    public bool UniPressed(bool trueOnMidFramePress, bool trueOnMidFrameRelease)
    {
        return ControllerEnabled && (pressed || (trueOnMidFramePress && pressFrame == Time.frameCount)
            || (trueOnMidFrameRelease && releaseFrame == Time.frameCount));
    }

    public bool JustUniPressed(bool trueOnMidFramePress, bool trueOnMidFrameRelease = false)
    {
        return ControllerEnabled && pressFrame == Time.frameCount && (pressed || trueOnMidFramePress || trueOnMidFrameRelease);
    }

    public float GetAxis(string axisName)
    {
        if (dragFrame != Time.frameCount || !ControllerEnabled)
        {
            return 0f;
        }
        return axisName == "Mouse X" ? drag.x : axisName == "Mouse Y" ? drag.y : 0f;
    }
}
