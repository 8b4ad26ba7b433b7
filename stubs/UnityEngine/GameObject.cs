// Stand-in for UnityEngine.GameObject: name, tag, layer, active self / in hierarchy, its
// components, and the searches by name and tag over live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal SceneManagement.SceneData ownScene;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            objectName = name;
            activeSelfFlag = active;
            // Every object gets a RectTransform in this stub; in Unity a new GameObject gets a
            // plain Transform.
            m_transform = new RectTransform();
            m_transform.gameObject = this;
            m_transform.awoken = true;
            components.Add(m_transform);
            ownScene = SceneManagement.SceneManager.SceneForNewObjects;
            Runtime.Register(this);
        }

        public new string name { get => objectName; set => objectName = value; }
        /// <summary>
        /// Any string is accepted in this stub; Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept in this stub; Unity logs an error for layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && !isAsset && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(transform.root.gameObject.ownScene);

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            var before = GetHierarchy().Select(g => (g, g.activeInHierarchy)).ToList();
            activeSelfFlag = value;
            Lifecycle.ApplyActivationChanges(before);
        }

        internal List<GameObject> GetHierarchy()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform c in list[i].transform.children) list.Add(c.gameObject);
            return list;
        }

        /// <summary>Runs Awake and OnEnable for the components of the active part of a new hierarchy.</summary>
        internal void ActivateHierarchy()
        {
            var before = GetHierarchy().Select(g => (g, false)).ToList();
            Lifecycle.ApplyActivationChanges(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Runtime.FillDefaults(c);
            components.Add(c);
            if (activeInHierarchy) Lifecycle.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
            => GetHierarchy().Where(g => includeInactive || g.ActiveInTree).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => GetHierarchy().Where(g => includeInactive || g.ActiveInTree).SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>Active in its own tree: a prefab asset's active parts count, as Unity searches them.</summary>
        bool ActiveInTree => !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.ActiveInTree);
        /// <summary>
        /// Inactive objects are searched too in this stub; Unity's GetComponentInParent skips
        /// inactive objects unless asked to include them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && (Component)(object)c != null) return c;
            }
            return default;
        }

        /// <summary>An active object by name, or by path ("a/b") from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Runtime.LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Runtime.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Runtime.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Runtime.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
