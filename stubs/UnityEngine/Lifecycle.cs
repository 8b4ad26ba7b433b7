// Stand-in for the Unity player's message loop: lifecycle methods are found by reflection on each
// component's own methods (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationPause, trigger and collision messages) and called in Unity's order.
// An exception in a message is logged and kept, and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<Component> started = new HashSet<Component>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && !Runtime.IsEngineType(t); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[(type, name)] = m;
            return m;
        }

        internal static bool Has(Component c, string name) => Find(c.GetType(), name) != null;

        /// <summary>Calls a message on a component; returns what it returned (an IEnumerator Start, say).</summary>
        internal static object Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                object result = m.Invoke(c, args);
                if (name == "Start" && result is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                UnityHost.Report(ex.InnerException ?? ex, c, name);
                return null;
            }
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            c.awokenFrame = Time.frameCount;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void ApplyActivationChanges(List<(GameObject go, bool was)> before)
        {
            foreach (var (go, was) in before)
            {
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == was) continue;
                foreach (Component c in go.components.ToList())
                {
                    if (c.destroyed || go.activeInHierarchy != now) continue;
                    if (now)
                    {
                        if (!c.awoken) Awaken(c);
                        else if (c is Behaviour b && b.enabled) Call(b, "OnEnable");
                    }
                    else
                    {
                        if (c is Behaviour b && b.enabled && b.awoken) Call(b, "OnDisable");
                        if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    }
                }
            }
        }

        static List<Behaviour> Running()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in Runtime.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Behaviour b && b.enabled && b.awoken && !b.destroyed) list.Add(b);
            }
            return list;
        }

        static bool StillRunning(Behaviour b) => !b.destroyed && b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy;

        /// <summary>Start runs once, before the component's first FixedUpdate or Update, from the frame after it woke.</summary>
        internal static void RunStarts()
        {
            foreach (Behaviour b in Running())
                if (!started.Contains(b) && b.awokenFrame < Time.frameCount && StillRunning(b))
                {
                    started.Add(b);
                    Call(b, "Start");
                }
        }

        /// <summary>
        /// Only enabled behaviours get the message here, unlike Unity, which also sends trigger and
        /// collision messages to disabled MonoBehaviours.
        /// </summary>
        internal static void Broadcast(string message, object arg = null, bool startedOnly = true)
        {
            foreach (Behaviour b in Running())
                if ((!startedOnly || started.Contains(b)) && StillRunning(b) && Has(b, message)) Call(b, message, arg);
        }

        internal static void Reset() => started.Clear();
    }
}
