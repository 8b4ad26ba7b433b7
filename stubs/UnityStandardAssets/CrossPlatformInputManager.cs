// Stand-in for Unity Standard Assets' CrossPlatformInputManager
// (UnityStandardAssets.CrossPlatformInput): the virtual axes the on-screen controls drive.
// This is a stand-in: the host (or a test) sets the axes with SetAxisValue. An axis that was never
// set reads 0, and AxisExists is true only for axes that were set.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool AxisExists(string name)
        {
            return axes.ContainsKey(name);
        }

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        // A fresh world (UnityHost.Reset) starts with no virtual axes.
        internal static void Reset() => axes.Clear();

        // FOR THE HOST AND TESTS (nothing in the game calls it): sets a virtual axis, as a touch
        // control of the real plug-in would.
        public static void SetAxisValue(string name, float value)
        {
            axes[name] = value;
        }
    }
}
