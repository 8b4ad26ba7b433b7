using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test is a player on a fresh device: its own persistentDataPath, and the game started the way
/// the device starts it. Starting again on the same device is a new process, so the game's static
/// state starts over too.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable(UnityHost.DataPathVariable, dataPath);
        // Unless a test starts the server stand-in, the game's requests go where nothing listens.
        Environment.SetEnvironmentVariable(GameScenes.ServerUrlVariable, "http://127.0.0.1:1/");
    }

    /// <summary>Starts the game as a new process on this device would.</summary>
    protected void StartGame()
    {
        ResetStatics();
        GameScenes.Start();
    }

    /// <summary>
    /// From the splash screen to the garage of a player who has done the tutorial (J36 plays it):
    /// the message box shows, OK lets the garage in.
    /// </summary>
    protected void EnterGarage()
    {
        Assert.True(UnityHost.RunUntil(() => Splash != null && Splash.messageBox.activeSelf, 60), "the message box shows " + string.Join("\n", UnityHost.exceptions));
        StaticValues.tutorialCompleted = true;
        StaticValues.UpdateData("m2", "True");
        Splash.MessageBoxOk();
        Assert.True(UnityHost.RunUntil(() => SharedMenuData.topMenu != null && SharedMenuData.selectedCar != null, 30), "the garage comes up");
        UnityHost.RunFrames(2);
    }

    protected static SplashScreen Splash => UnityEngine.Object.FindObjectOfType<SplashScreen>();

    protected static void NoErrors() => Assert.Empty(UnityHost.exceptions);

    protected static bool Loaded(string scene) => UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).isLoaded;

    /// <summary>A value the game keeps in table G.</summary>
    protected static string Stored(string key) => ExecDbQuery.GetString("G", key, "");

    /// <summary>The leaderboard menu's scene: its scripts on the root, the row prefab for the boards.</summary>
    protected static void BuildLeaderBoardMenu()
    {
        GameObject go = UnityHost.Build("LeaderBoardMenu", typeof(LeaderBoardMenu), typeof(LeaderBoardController), typeof(LeaderBoardItem));
        LeaderBoardMenu menu = go.GetComponent<LeaderBoardMenu>();
        menu.leaderBoardController = go.GetComponent<LeaderBoardController>();
        menu.leaderBoardController.itemPrefab = UnityHost.Prefab("LeaderBoardRow", typeof(LeaderBoardItem));
        menu.playerScore = go.GetComponent<LeaderBoardItem>();
    }

    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// Puts every static field of the game and its plug-ins back to the value it had before the
    /// first start (a copy of it), as a new process would have it. The engine resets itself.
    /// </summary>
    static void ResetStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine") || type.IsGenericTypeDefinition
                    || type.IsDefined(typeof(CompilerGeneratedAttribute), false) || type.DeclaringType != null && type.DeclaringType.IsDefined(typeof(CompilerGeneratedAttribute), false))
                    continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = Copy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            }
        }
        foreach (var pair in initialStatics)
            pair.Key.SetValue(null, Copy(pair.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
    }

    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    static object Copy(object o, Dictionary<object, object> seen)
    {
        if (o == null || o is string || o is Type || o is Delegate || o is UnityEngine.Object || o.GetType().IsPrimitive || o.GetType().IsEnum) return o;
        if (seen.TryGetValue(o, out object done)) return done;
        object copy = memberwiseClone.Invoke(o, null);
        seen[o] = copy;
        if (copy is Array array)
        {
            for (int i = 0; i < array.Length; i++) array.SetValue(Copy(array.GetValue(i), seen), i);
            return copy;
        }
        for (Type t = o.GetType(); t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.FieldType.IsPrimitive) f.SetValue(copy, Copy(f.GetValue(o), seen));
        return copy;
    }

    public virtual void Dispose()
    {
        Environment.SetEnvironmentVariable(UnityHost.DataPathVariable, null);
        Environment.SetEnvironmentVariable(GameScenes.ServerUrlVariable, null);
        UnityHost.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
