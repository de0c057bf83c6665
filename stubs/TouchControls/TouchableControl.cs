// Stand-in for the touch controls asset's TouchableControl: base of zones and sticks, found by its
// id under the TouchController; a control whose GUI is hidden takes no touch, and while the
// controller is disabled its controls answer nothing.
using UnityEngine;

public abstract class TouchableControl : MonoBehaviour
{
    public int id;

    public bool GuiEnabled { get; private set; } = true;

    public void EnableGUI()
    {
        GuiEnabled = true;
    }

    public void DisableGUI()
    {
        GuiEnabled = false;
    }

    protected bool ControllerEnabled
    {
        get
        {
            TouchController controller = GetComponentInParent<TouchController>();
            return controller == null || controller.ControllerEnabled;
        }
    }

    // A host's touch counts from the next frame that runs.
    protected static int NextFrame
    {
        get { return Time.frameCount + 1; }
    }
}
