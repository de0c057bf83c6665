// Stand-in for Unity Standard Assets' CrossPlatformInputManager: virtual buttons that a host holds down.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly HashSet<string> down = new HashSet<string>();

        static CrossPlatformInputManager()
        {
            EngineHost.Resetting += down.Clear;
        }

        public static bool GetButton(string name)
        {
            return down.Contains(name);
        }

        public static void SetButtonDown(string name)
        {
            down.Add(name);
        }

        public static void SetButtonUp(string name)
        {
            down.Remove(name);
        }
    }
}
