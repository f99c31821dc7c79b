// Stand-in for the Standard Assets' cross-platform input: on a phone the on-screen joysticks set the
// axes; here the host does.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0f;
        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}
