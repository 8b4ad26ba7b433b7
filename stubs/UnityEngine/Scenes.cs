// Stand-in for UnityEngine.SceneManagement: the loaded scenes, Single and additive loads, async
// loads held at 0.9 while allowSceneActivation is false, unloading, the active scene and
// DontDestroyOnLoad. Scenes are not written: a loaded scene starts empty and the host registers,
// by name, what each holds (UnityHost.RegisterScene). The build's scene list is the plain list
// shipped with the game (ProjectSettings/EditorBuildSettings.txt beside the assembly).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        internal int readyFrame;
        public bool isDone => done;
        public float progress => progressValue;
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete has run is never called here, unlike Unity, which calls a
        /// completed handler at once when it is added to an operation that is already done.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; progressValue = 1; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal class SceneData
    {
        static int nextHandle;
        internal readonly string name;
        internal readonly int handle = ++nextHandle;
        internal bool isLoaded;
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
        public int handle => data?.handle ?? 0;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return Runtime.LiveObjects().Where(g => g.transform.parent == null && g.ownScene == d).ToArray();
        }
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly List<SceneData> loaded = new List<SceneData>();
        static SceneData active, loading;
        internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad") { isLoaded = true };
        static List<string> buildList;
        static readonly List<(AsyncOperation op, Action run, bool isLoad)> pending = new List<(AsyncOperation, Action, bool)>();
        static readonly List<GameObject> built = new List<GameObject>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static List<string> BuildList
        {
            get
            {
                if (buildList == null)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "EditorBuildSettings.txt");
                    buildList = File.Exists(file)
                        ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList()
                        : new List<string>();
                }
                return buildList;
            }
        }

        internal static int BuildIndexOf(string name) => BuildList.FindIndex(p => Path.GetFileNameWithoutExtension(p) == name);

        internal static SceneData SceneForNewObjects
        {
            get
            {
                if (loading != null) return loading;
                if (active == null)
                {
                    active = new SceneData("Untitled") { isLoaded = true };
                    loaded.Add(active);
                }
                return active;
            }
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            built.Clear();
            active = loading = null;
            DontDestroyScene = new SceneData("DontDestroyOnLoad") { isLoaded = true };
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void NoteBuilt(GameObject go) { if (loading != null) built.Add(go); }

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => BuildList.Count;

        public static Scene GetActiveScene() => new Scene(active);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !loaded.Contains(scene.data)) return false;
            Scene previous = GetActiveScene();
            active = scene.data;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // A child object or an invalid scene is ignored without a word here, where Unity
            // reports an error, since it moves only root GameObjects into a valid scene.
            if (go.transform.parent == null && scene.data != null) go.ownScene = scene.data;
        }

        static bool Known(string name) => UnityHost.scenes.ContainsKey(name) || BuildIndexOf(name) >= 0;

        /// <summary>Loads at the end of the current frame, as Unity loads in the next frame.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
            var op = new AsyncOperation { readyFrame = Time.frameCount };
            pending.Add((op, () => Load(sceneName, mode), true));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return null; }
            var op = new AsyncOperation { readyFrame = Time.frameCount + 1 };
            pending.Add((op, () => Load(sceneName, mode), true));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !loaded.Contains(scene.data)) return null;
            var op = new AsyncOperation { readyFrame = Time.frameCount };
            SceneData d = scene.data;
            pending.Add((op, () => Unload(d), false));
            return op;
        }

        /// <summary>The old synchronous unload: the scene and its objects go at once.</summary>
        public static bool UnloadScene(string sceneName)
        {
            SceneData d = loaded.FirstOrDefault(s => s.name == sceneName);
            if (d == null) return false;
            Unload(d);
            return true;
        }

        /// <summary>Runs the loads and unloads that are due; an async load waits at 0.9 for allowSceneActivation, and later ones wait behind it.</summary>
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var (op, run, isLoad) = pending[0];
                if (Time.frameCount < op.readyFrame) { if (isLoad) op.progressValue = 0.5f; break; }
                if (isLoad && !op.allowSceneActivation) { op.progressValue = 0.9f; break; }
                pending.RemoveAt(0);
                run();
                op.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                // Scenes replaced by a Single load go without raising sceneUnloaded here, though
                // Unity raises sceneUnloaded for each scene a Single load unloads.
                foreach (SceneData s in loaded.ToList()) Unload(s, false);
                active = null;
            }
            var data = new SceneData(name) { isLoaded = true };
            loaded.Add(data);
            if (active == null) active = data;
            built.Clear();
            loading = data;
            try
            {
                if (UnityHost.scenes.TryGetValue(name, out Action build)) build();
            }
            catch (Exception ex) { UnityHost.Report(ex, null, "scene " + name); }
            finally { loading = null; }
            foreach (GameObject go in built.ToList())
                if (!go.destroyed && go.transform.parent == null) go.SetActive(true);
                else if (!go.destroyed && !go.activeSelf) go.SetActive(true);
            built.Clear();
            Time.levelLoadTime = Time.frameTime;
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        static void Unload(SceneData d, bool notify = true)
        {
            foreach (GameObject go in Runtime.LiveObjects().Where(g => g.transform.parent == null && g.ownScene == d))
                if (!go.destroyed) Runtime.DestroyNow(go);
            d.isLoaded = false;
            loaded.Remove(d);
            if (active == d) active = loaded.FirstOrDefault();
            if (notify) sceneUnloaded?.Invoke(new Scene(d));
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
            => buildIndex >= 0 && buildIndex < SceneManager.BuildList.Count ? SceneManager.BuildList[buildIndex] : "";
    }
}
