// Stand-in for Unity Standard Assets' CrossPlatformInputManager: the game's levels register no virtual
// buttons (the touch controls are its input), so none is ever held.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButton(string name)
        {
            return false;
        }
    }
}
