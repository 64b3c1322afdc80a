// Stand-in for the engine: objects, game objects, components and their hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Models objects, game objects, components and a transform hierarchy that holds position only,
    /// with activation and Awake routed through EngineHost. Unlike Unity, MonoBehaviour has no
    /// enabled flag and Transform has no rotation or scale.
    /// </summary>
    public class Object
    {
        internal bool m_Destroyed;

        public HideFlags hideFlags;

        /// <summary>
        /// A destroyed object counts as null, as the engine's objects do.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Takes effect at the end of the frame; a game object takes its children with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) EngineHost.s_PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Scenes load additively here and nothing is unloaded, so every object survives.
        }

        public static Object FindObjectOfType(Type type)
        {
            // Searches live components only, so unlike Unity a search for the GameObject type
            // finds nothing.
            return EngineHost.LiveComponents().FirstOrDefault(type.IsInstanceOfType);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private bool m_ActiveSelf = true;

        public string name;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            m_Components.Add(transform);
            EngineHost.s_Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            // Reactivation only awakes behaviours not yet awoken, while Unity also sends OnEnable
            // to each behaviour that becomes active.
            if (was && !activeInHierarchy) EngineHost.Send(this, "OnDisable", true);
            else if (!was && activeInHierarchy) EngineHost.AwakeAll(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type) == null) AddComponent(required.m_Type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            m_Components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                if (EngineHost.s_Building > 0) EngineHost.s_PendingAwake.Add(behaviour);
                else if (activeInHierarchy) EngineHost.Awake(behaviour);
            }
            return component;
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return m_Components.Where(c => !c.m_Destroyed).OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return EngineHost.LiveObjects().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.LiveObjects().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.LiveObjects().Where(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public override string ToString()
        {
            return gameObject.name + " (" + GetType().FullName + ")";
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Looks at this object first, then at its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(gameObject.m_Components.Where(c => !c.m_Destroyed).OfType<T>());
            foreach (var child in transform.m_Children.Where(t => t.gameObject.activeSelf))
            {
                found.AddRange(child.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Transform m_Parent;

        public Vector3 localPosition;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        /// <summary>
        /// Re-parenting keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                Vector3 world = position;
                if (m_Parent != null) m_Parent.m_Children.Remove(this);
                m_Parent = value;
                if (value != null) value.m_Children.Add(this);
                position = world;
            }
        }

        /// <summary>
        /// Rotation is not modelled, so local and world axes are the same.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            localPosition = localPosition + new Vector3(x, y, z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = EngineHost.FindMessage(GetType(), methodName, 1);
            return EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, new[] { value }), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineHost.s_Coroutines.RemoveAll(c => c.m_Owner == this && c.m_Name == methodName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal object m_Wait;
        internal float m_WaitStart;
        internal int m_WaitFrame;
        internal bool m_Done;
    }
}
