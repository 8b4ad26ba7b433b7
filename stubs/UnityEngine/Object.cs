// Stand-in for UnityEngine.Object, the base of every engine object: names, destruction at the end
// of the frame (a destroyed object compares == null and is false as a bool), Instantiate as a
// deep copy of a hierarchy, DontDestroyOnLoad and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for the engine object base: equality, the bool conversion, Destroy and the
    /// searches all go through Runtime, which keeps the list of live GameObjects and a queue of
    /// pending destructions that ProcessDestroys empties. Instantiate runs Runtime.Clone, which
    /// builds the new hierarchy with CopyHierarchy and then copies each component's serialized
    /// fields with CopyFields and CopyValue, remapping references that point inside the copied
    /// hierarchy. FillPlaceholders and FillDefaults use the same field selection, SerializedFields,
    /// to give a component the non-null values the serializer would leave.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.gameObject != null ? c.gameObject.name : objectName;
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        public HideFlags hideFlags { get; set; }


        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Runtime.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored here, so an asset is destroyed like any other
            // object; Unity refuses to destroy an asset unless the flag is true.
            if (IsAlive(obj)) Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // Unity honours DontDestroyOnLoad only for a root GameObject or a component on one,
            // and warns otherwise; this stub moves the whole root of any hierarchy into the
            // persistent scene.
            go.transform.root.gameObject.ownScene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>Active, live objects only, as Unity returns them.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Runtime.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Clone(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Runtime.Clone(original, parent, null, null, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Runtime.Clone(original, null, position, rotation, true);

        /// <summary>Copies the serialized state of an asset (material, sprite, clip) for Instantiate.</summary>
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++nextId);
            return copy;
        }
    }

    /// <summary>
    /// The engine's bookkeeping: live objects, pending destruction and the deep copy behind
    /// Instantiate. Reached through UnityHost by the host.
    /// </summary>
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed && !o.isAsset).ToList();

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToList()) go.destroyed = true;
            objects.Clear();
            pendingDestroy.Clear();
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0) pendingDestroy.Add((obj, -1));
            else pendingDestroy.Add((obj, Time.time + t));
        }

        /// <summary>Runs the destructions that are due: the end-of-frame ones and those whose delay has passed.</summary>
        internal static void ProcessDestroys()
        {
            var due = pendingDestroy.Where(p => p.at < 0 || p.at <= Time.time).ToList();
            foreach (var p in due) pendingDestroy.Remove(p);
            foreach (var p in due) if (Object.IsAlive(p.obj)) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform destroys its whole GameObject in this stub, while Unity
            // refuses to destroy a Transform and leaves the object as it is.
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.gameObject);
            else if (obj is Component c)
            {
                GameObject owner = c.gameObject;
                if (c is Behaviour b && owner != null && owner.activeInHierarchy && b.enabled && b.awoken) Lifecycle.Call(b, "OnDisable");
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                if (c.awoken) Lifecycle.Call(c, "OnDestroy");
                c.destroyed = true;
                owner?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            bool wasActive = go.activeInHierarchy;
            var all = go.GetHierarchy();
            if (wasActive)
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToList())
                        if (c is Behaviour b && b.enabled && b.awoken && g.activeInHierarchy) Lifecycle.Call(b, "OnDisable");
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToList())
                {
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    if (c.awoken) Lifecycle.Call(c, "OnDestroy");
                }
            go.transform.DetachFromParent();
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        // ---- Instantiate: a deep copy of the hierarchy, references inside the copy remapped ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Object asset = original.CloneAsset();
                asset.objectName = original.objectName + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(sourceGo, map, parent == null);
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, (Component)pair.Value, map);
            copy.name = sourceGo.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
                if (worldPositionStays && !position.HasValue) { t.position = sourceGo.transform.position; t.rotation = sourceGo.transform.rotation; }
            }
            else
            {
                t.localPosition = sourceGo.transform.position;
                t.localRotation = sourceGo.transform.rotation;
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            copy.ActivateHierarchy();
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map, bool isRoot)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.activeSelfFlag = src.activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            dst.transform.CopyRectFrom(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component nc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                RunConstructor(nc);
                nc.gameObject = dst;
                if (nc is Behaviour nb) nb.enabledFlag = ((Behaviour)c).enabledFlag;
                dst.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children.ToList())
            {
                GameObject cc = CopyHierarchy(child.gameObject, map, false);
                cc.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        static void RunConstructor(object o)
        {
            ConstructorInfo ctor = o.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            ctor?.Invoke(o, null);
        }

        internal static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        /// <summary>Fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized]. Engine stand-ins copy all their fields.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains("k__BackingField") && !engine) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) && f.Name != "enabledFlag") continue;
                if (!CopyValue(f.GetValue(src), f.FieldType, map, 0, out object v)) continue;
                f.SetValue(dst, v);
            }
        }

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null) return true;
            if (value is Object uo) { result = map.TryGetValue(uo, out Object m) ? m : uo; return true; }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return true;
            if (depth > 7) return false;
            if (value is Array arr)
            {
                Type et = vt.GetElementType();
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    if (CopyValue(arr.GetValue(i), et, map, depth + 1, out object e)) na.SetValue(e, i);
                result = na;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object e in (IList)value)
                    nl.Add(CopyValue(e, et, map, depth + 1, out object ce) ? ce : null);
                result = nl;
                return true;
            }
            // Dictionary fields are copied here as a shallow copy of their entries; Unity's
            // serializer does not serialize dictionaries, so a real Instantiate does not carry
            // their contents over to the copy.
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in (IDictionary)value) nd[e.Key] = e.Value;
                result = nd;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt))
            {
                object n = RuntimeHelpers.GetUninitializedObject(vt);
                RunConstructor(n);
                CopyFields(value, n, map);
                result = n;
                return true;
            }
            return IsEngineTypeValue(vt);
        }

        static bool IsEngineTypeValue(Type vt) => IsEngineType(vt);

        /// <summary>
        /// Serialized fields as loading a scene leaves them: strings, lists, arrays and [Serializable]
        /// classes are never null, and null references to engine objects get blank placeholders
        /// (missing art is a blank placeholder). Arrays and lists keep what the host set.
        /// </summary>
        internal static void FillPlaceholders(Component c) => FillFields(c, c.GetType(), c.gameObject, 0, true);

        /// <summary>What the serializer gives a new component: no null strings, lists, arrays or [Serializable] classes.</summary>
        internal static void FillDefaults(Component c) => FillFields(c, c.GetType(), c.gameObject, 0, false);

        static void FillFields(object target, Type type, GameObject owner, int depth, bool placeholders)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value != null && !(value is Object o && !Object.IsAlive(o)))
                {
                    if (!ft.IsValueType && ft.IsDefined(typeof(SerializableAttribute), false) && !(value is IList) && depth < 7)
                        FillFields(value, value.GetType(), owner, depth + 1, placeholders);
                    continue;
                }
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (!placeholders) continue;
                    Object placeholder = Placeholder(ft, f.Name, owner);
                    if (placeholder != null) f.SetValue(target, placeholder);
                }
                else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(ft) && depth < 7)
                {
                    object n = RuntimeHelpers.GetUninitializedObject(ft);
                    RunConstructor(n);
                    FillFields(n, ft, owner, depth + 1, placeholders);
                    f.SetValue(target, n);
                }
            }
        }

        internal static bool NeedsPlaceholder(Type t) => IsEngineType(t) || typeof(UI.Text).IsAssignableFrom(t);

        static Object Placeholder(Type type, string name, GameObject owner)
        {
            if (!NeedsPlaceholder(type) || type.IsAbstract) return null;
            if (type == typeof(GameObject))
            {
                GameObject g = new GameObject(name);
                g.transform.SetParent(owner.transform, false);
                return g;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = new GameObject(name, false);
                g.transform.SetParent(owner.transform, false);
                Component comp = type == typeof(Transform) || type == typeof(RectTransform) ? g.transform : g.AddComponent(type);
                g.activeSelfFlag = true;
                return comp;
            }
            Object asset = (Object)RuntimeHelpers.GetUninitializedObject(type);
            RunConstructor(asset);
            asset.objectName = name;
            return asset;
        }
    }
}
