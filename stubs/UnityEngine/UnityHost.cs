// Stand-in for the Unity player itself (not part of Unity's API): the host (the example, a test)
// resets the world, registers what each scene holds, builds scene objects, and advances frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>The setting that names the persistentDataPath folder.</summary>
        public const string DataPathVariable = "GAME_DATA_PATH";

        /// <summary>Length of one frame in unscaled seconds.</summary>
        public static float frameTime = 1f / 60f;

        /// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static bool quitRequested;
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>The Android packages installed on the device (none unless the host adds them).</summary>
        public static readonly HashSet<string> installedApps = new HashSet<string>();

        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>A fresh world: no objects, scenes or time; persistentDataPath from the setting, made the current directory.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            Lifecycle.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset();
            SystemInfo.Reset();
            QualitySettings.Reset();
            SceneManagement.SceneManager.Reset();
            exceptions.Clear();
            openedUrls.Clear();
            installedApps.Clear();
            scenes.Clear();
            quitRequested = false;
            string path = Environment.GetEnvironmentVariable(DataPathVariable);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
            Application.persistentDataPathValue = Path.GetFullPath(path);
            Directory.CreateDirectory(Application.persistentDataPathValue);
            Directory.SetCurrentDirectory(Application.persistentDataPathValue);
            PlayerPrefs.Load();
        }

        /// <summary>Registers what a scene holds: the builder runs when the scene loads, and what it creates joins that scene.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Builds a scene object as loading a scene does: a GameObject holding the given components, whose
        /// null serialized references to engine objects are filled with blank placeholders. It stays inactive,
        /// so the host can set fields first; a scene's builder objects are activated when the load ends,
        /// otherwise the host calls SetActive(true).
        /// </summary>
        public static GameObject Build(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, false);
            foreach (Type t in components) go.AddComponent(t);
            foreach (Component c in go.components) Runtime.FillPlaceholders(c);
            SceneManagement.SceneManager.NoteBuilt(go);
            return go;
        }

        /// <summary>
        /// Builds an asset (a prefab): the same as Build, but it belongs to no scene and never runs;
        /// Instantiate makes live copies of it.
        /// </summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true) { isAsset = true, ownScene = null };
            foreach (Type t in components) go.AddComponent(t);
            foreach (Component c in go.components) Runtime.FillPlaceholders(c);
            return go;
        }

        public static T Build<T>(string name = null) where T : Component
            => Build(name ?? typeof(T).Name, typeof(T)).GetComponent<T>();

        /// <summary>Runs one frame: fixed steps, Start, Update, Invoke, coroutines, LateUpdate, scene loads, end of frame, destroys.</summary>
        public static void Frame()
        {
            // What the host did between frames (a tap) belongs to the frame that ended: its
            // destroys take effect before the next frame starts.
            Runtime.ProcessDestroys();
            Time.Advance(frameTime);
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.frameTime)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Lifecycle.RunStarts();
                    Lifecycle.Broadcast("FixedUpdate");
                    Physics.Step();
                    Coroutines.Resume(Coroutine.Phase.Fixed);
                }
                finally { Time.inFixedStep = false; }
            }
            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            Invokes.Run();
            Coroutines.Resume(Coroutine.Phase.Frame);
            Lifecycle.Broadcast("LateUpdate");
            SceneManagement.SceneManager.ProcessPending();
            Coroutines.Resume(Coroutine.Phase.EndOfFrame);
            Runtime.ProcessDestroys();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) Frame();
        }

        /// <summary>Runs frames for this many unscaled seconds.</summary>
        public static void RunSeconds(float seconds) => RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / frameTime)));

        /// <summary>Runs frames until the condition holds or the unscaled time runs out; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end || quitRequested) return false;
                Frame();
            }
            return true;
        }

        /// <summary>The player goes to the background (true) or comes back (false): OnApplicationPause on every running component.</summary>
        public static void Pause(bool paused) => Lifecycle.Broadcast("OnApplicationPause", paused, false);

        internal static void Report(Exception ex, Component c, string message)
        {
            exceptions.Add(ex);
            Console.Error.WriteLine("Exception in " + c?.GetType().Name + "." + message + ": " + ex);
        }
    }
}
