// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: components reach their object
// and siblings; behaviours have enabled (OnEnable/OnDisable); MonoBehaviours run coroutines and
// Invoke. `new` on a MonoBehaviour gives an object with no GameObject, as in Unity.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool awoken;
        internal int awokenFrame;

        public GameObject gameObject { get => m_gameObject; internal set => m_gameObject = value; }
        public Transform transform => gameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !awoken || destroyed) return;
                Lifecycle.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        /// <summary>
        /// An unknown method name gives a null routine, so nothing starts and nothing is logged;
        /// Unity logs an error instead.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value)
            => Coroutines.Start(this, (IEnumerator)Lifecycle.Call(this, methodName, value));
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        /// <summary>
        /// An unknown method name is skipped silently when its time comes; Unity logs an error for
        /// it.
        /// </summary>
        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);
    }
}
