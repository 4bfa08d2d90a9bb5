// Stand-in for Standard Assets' CrossPlatformInputManager: it hands on to the Unity stand-in's Input.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}
