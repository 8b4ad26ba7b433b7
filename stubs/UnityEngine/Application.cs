// Stand-in for UnityEngine.Application, Screen, SystemInfo, QualitySettings, PlayerPrefs,
// Resources, TextAsset, Debug and Social. The game is an Android game, so platform is Android;
// persistentDataPath is the folder the setting GAME_DATA_PATH names (see UnityHost.Reset);
// streamingAssetsPath is file:// + the StreamingAssets folder beside the assembly; OpenURL records
// and prints the URL; Quit stops the host. PlayerPrefs are kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { English = 10, Persian = 41, Unknown = 43 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        internal static string persistentDataPathValue;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath => persistentDataPathValue;
        public static string streamingAssetsPath => "file://" + Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage => SystemLanguage.Persian;

        public static void OpenURL(string url)
        {
            UnityHost.openedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit() => UnityHost.quitRequested = true;

        [Obsolete("Use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAsync(string levelName) => SceneManagement.SceneManager.LoadSceneAsync(levelName);

        /// <summary>Writes a blank PNG (the screen is not rendered here), relative to persistentDataPath.</summary>
        [Obsolete("Use ScreenCapture.CaptureScreenshot")]
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, Texture2D.BlankPng);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>The device's memory in megabytes; this machine's by default, and the host may set another device's.</summary>
        public static int systemMemorySize { get; set; } = MachineMemory;
        static int MachineMemory => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        internal static void Reset() => systemMemorySize = MachineMemory;
        /// <summary>The same on every start of one machine (string.GetHashCode changes with each process).</summary>
        public static string deviceUniqueIdentifier { get; set; } = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName)), 0, 4).ToLowerInvariant() + "0000stand-in";
        public static string deviceModel { get; set; } = "Stand-in Device";
    }

    public static class QualitySettings
    {
        static int level;
        internal static void Reset() => level = 0;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    /// <summary>Kept in one file under persistentDataPath, so they last from run to run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }

        public static void Save() => File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));

        static void Set(string key, string value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0)
            => values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    /// <summary>Loads from the Resources folder beside the assembly; a path names a file without its extension.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
            if (file == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset(File.ReadAllBytes(file)) { objectName = name };
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Sign-in stand-in: the local user's sign-in succeeds.</summary>
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public string userName => "Player";
        public string id => "local-player";
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
    }
}

namespace UnityEngine.Analytics
{
}
