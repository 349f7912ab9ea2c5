// Stand-in for Standard Assets' CrossPlatformInputManager: reads the engine's virtual axes and buttons (UnityEngine.Input).
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return Input.GetAxis(name); }
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
        public static bool GetButtonUp(string name) { return Input.GetButtonUp(name); }
    }
}
