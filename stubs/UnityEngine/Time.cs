// Stand-in for UnityEngine.Time: virtual time that the host advances frame by frame, so a test can
// run minutes of game time at once. Inside FixedUpdate, time and deltaTime are the fixed step's.
namespace UnityEngine
{
    public static class Time
    {
        internal static float frameTime, frameDelta, fixedTimeValue, unscaled, unscaledDelta, levelLoadTime;
        internal static int frames;
        internal static bool inFixedStep;

        public static float time => inFixedStep ? fixedTimeValue : frameTime;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime => unscaled;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float realtimeSinceStartup => unscaled;
        public static float timeSinceLevelLoad => frameTime - levelLoadTime;
        public static int frameCount => frames;

        internal static void Advance(float dt)
        {
            frames++;
            unscaledDelta = dt;
            unscaled += dt;
            frameDelta = dt * timeScale;
            frameTime += frameDelta;
        }

        internal static void Reset()
        {
            frameTime = frameDelta = fixedTimeValue = unscaled = unscaledDelta = levelLoadTime = 0;
            frames = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
