// Stand-in for UnityEngine.Input: virtual input that the host sets (axes, keys, mouse buttons,
// touches, acceleration). A key or button set down reads as pressed that frame in GetKeyDown.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only two key codes are named; GetMouseButton adds the button number to Mouse0, so button 1
    /// gives 324, the number Unity names Mouse1.
    /// </summary>
    public enum KeyCode { Escape = 27, Mouse0 = 323 }

    /// <summary>
    /// Keeps four of Unity's Touch members; others such as tapCount and deltaTime are absent.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<KeyCode, int> downSince = new Dictionary<KeyCode, int>();
        static List<Touch> touchList = new List<Touch>();

        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }

        internal static void Reset()
        {
            axes.Clear(); downSince.Clear(); touchList.Clear();
            acceleration = Vector3.zero; mousePosition = Vector3.zero;
        }

        // ---- set by the host ----
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && !downSince.ContainsKey(key)) downSince[key] = Time.frameCount + 1;
            if (!down) downSince.Remove(key);
        }
        public static void SetTouches(params Touch[] touches) => touchList = touches.ToList();

        // ---- read by the game ----
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKey(KeyCode key) => downSince.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => downSince.TryGetValue(key, out int f) && f == Time.frameCount;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];
    }
}
