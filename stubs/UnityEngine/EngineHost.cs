// Stand-in for the engine: the frame loop, which the host program (or a test) drives. This class is
// not an engine name; it is the host's handle on the stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simplified engine frame for a host or test. Build runs scene builders and then
    /// Awake. Step advances time and runs Start, Update, coroutines, a physics pass, OnGUI, pending
    /// scene loads and pending destruction, in that order. Unlike Unity, physics runs once per
    /// frame with the frame's delta after Update, not on a fixed step before it. OnEnable and
    /// OnDestroy are never sent.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();
        internal static readonly Dictionary<int, float> s_ClipLengths = new Dictionary<int, float>();
        internal static int s_Building;
        private static bool s_InFrame;
        private static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        private static readonly List<Action> s_PendingLoads = new List<Action>();
        private static readonly HashSet<Tuple<Collider2D, Collider2D>> s_Overlaps = new HashSet<Tuple<Collider2D, Collider2D>>();
        private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> s_Messages = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

        /// <summary>
        /// Every line Debug wrote, in order.
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>
        /// The text drawn through GUILayout in the last frame's OnGUI calls.
        /// </summary>
        public static readonly List<string> GuiText = new List<string>();

        /// <summary>
        /// Registers a scene builder; the order of registration is the build order.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Runs a builder as scene loading does: Awake comes after the builder has set every field.
        /// </summary>
        public static void Build(Action build)
        {
            s_Building++;
            try
            {
                build();
            }
            finally
            {
                s_Building--;
            }
            if (s_Building > 0) return;
            var pending = s_PendingAwake.ToList();
            s_PendingAwake.Clear();
            foreach (var behaviour in pending)
            {
                if (behaviour.gameObject.activeInHierarchy) Awake(behaviour);
            }
        }

        public static void Hold(KeyCode key) { s_Held.Add(key); }

        public static void Release(KeyCode key) { s_Held.Remove(key); }

        public static void ReleaseAll() { s_Held.Clear(); }

        /// <summary>
        /// Sets how long an Animator state takes to play once (1 s when unset).
        /// </summary>
        public static void SetClipLength(string state, float seconds)
        {
            s_ClipLengths[Animator.StringToHash(state)] = seconds;
        }

        /// <summary>
        /// Forgets every object, scene, key and log line, for a fresh run.
        /// </summary>
        public static void Reset()
        {
            s_Objects.Clear(); s_PendingDestroy.Clear(); s_PendingAwake.Clear(); s_Coroutines.Clear();
            s_Held.Clear(); s_Previous.Clear(); s_ClipLengths.Clear(); s_Scenes.Clear(); s_PendingLoads.Clear();
            s_Overlaps.Clear(); Log.Clear(); GuiText.Clear(); s_Building = 0;
            Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
            RenderSettings.ambientLight = default(Color);
        }

        /// <summary>
        /// Runs one frame: Start, Update, coroutines, physics and triggers, OnGUI, then the end of the
        /// frame (scene loads and destruction).
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            s_InFrame = true;
            foreach (var behaviour in LiveBehaviours().Where(b => !b.m_Started).ToList())
            {
                behaviour.m_Started = true;
                var routine = Invoke(behaviour, "Start") as IEnumerator;
                if (routine != null) StartCoroutine(behaviour, routine, null);
            }
            foreach (var behaviour in LiveBehaviours().Where(b => b.m_Started).ToList())
            {
                if (behaviour.gameObject.activeInHierarchy && !behaviour.m_Destroyed) Invoke(behaviour, "Update");
            }
            RunCoroutines();
            Physics(deltaTime);
            GuiText.Clear();
            // OnGUI is invoked once per frame here, while Unity calls it several times per frame,
            // once for each GUI event such as layout and repaint.
            foreach (var behaviour in LiveBehaviours().ToList()) Invoke(behaviour, "OnGUI");
            var loads = s_PendingLoads.ToList();
            s_PendingLoads.Clear();
            foreach (var load in loads) Build(load);
            var destroys = s_PendingDestroy.ToList();
            s_PendingDestroy.Clear();
            foreach (var obj in destroys) DestroyNow(obj);
            s_Previous.Clear();
            s_Previous.UnionWith(s_Held);
            s_InFrame = false;
        }

        internal static void LoadScene(string name, int index)
        {
            int i = name != null ? s_Scenes.FindIndex(s => s.Key == name) : index;
            if (i < 0 || i >= s_Scenes.Count) throw new ArgumentException("Scene is not registered: " + (name ?? index.ToString()));
            s_PendingLoads.Add(s_Scenes[i].Value);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return s_Objects.Where(o => o.activeInHierarchy);
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            return LiveObjects().SelectMany(o => o.m_Components).Where(c => !c.m_Destroyed);
        }

        private static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return LiveComponents().OfType<MonoBehaviour>().Where(b => b.m_Awoken);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.m_Awoken) return;
            behaviour.m_Awoken = true;
            Invoke(behaviour, "Awake");
        }

        internal static void AwakeAll(GameObject obj)
        {
            foreach (var behaviour in obj.m_Components.OfType<MonoBehaviour>().ToList()) Awake(behaviour);
            foreach (var child in obj.transform.m_Children.ToList())
            {
                if (child.gameObject.activeSelf) AwakeAll(child.gameObject);
            }
        }

        /// <summary>
        /// Sends a message to the awoken behaviours of an object, and of its active children when asked.
        /// </summary>
        internal static void Send(GameObject obj, string message, bool children, params object[] args)
        {
            foreach (var behaviour in obj.m_Components.OfType<MonoBehaviour>().Where(b => b.m_Awoken && !b.m_Destroyed).ToList())
            {
                Invoke(behaviour, message, args);
            }
            if (!children) return;
            foreach (var child in obj.transform.m_Children.ToList())
            {
                if (child.gameObject.activeSelf) Send(child.gameObject, message, true, args);
            }
        }

        /// <summary>
        /// Finds an instance method by name and parameter count on the type or its bases, private ones
        /// included.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            var key = Tuple.Create(type, name, parameters);
            MethodInfo found;
            if (s_Messages.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return s_Messages[key] = found;
        }

        private static object Invoke(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = FindMessage(behaviour.GetType(), message, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var coroutine = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs a coroutine to its next yield; one that throws is logged and stopped. Outside a frame,
        /// the host's call counts as part of the next frame.
        /// </summary>
        private static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutine.m_Done = true;
                s_Coroutines.Remove(coroutine);
                return;
            }
            coroutine.m_Wait = coroutine.m_Routine.Current;
            coroutine.m_WaitStart = Time.time;
            coroutine.m_WaitFrame = Time.frameCount + (s_InFrame ? 0 : 1);
        }

        private static void RunCoroutines()
        {
            foreach (var coroutine in s_Coroutines.ToList())
            {
                if (!s_Coroutines.Contains(coroutine)) continue;
                if (!coroutine.m_Owner || !coroutine.m_Owner.gameObject.activeInHierarchy)
                {
                    s_Coroutines.Remove(coroutine);
                    continue;
                }
                var seconds = coroutine.m_Wait as WaitForSeconds;
                var inner = coroutine.m_Wait as Coroutine;
                bool ready = seconds != null ? Time.time >= coroutine.m_WaitStart + seconds.m_Seconds - 1e-4f
                    : inner != null ? inner.m_Done
                    : Time.frameCount > coroutine.m_WaitFrame;
                if (ready) Advance(coroutine);
            }
        }

        private static void Physics(float deltaTime)
        {
            foreach (var body in LiveComponents().OfType<Rigidbody2D>().ToList()) body.Step(deltaTime);
            foreach (var body in LiveComponents().OfType<Rigidbody>().ToList()) body.Step(deltaTime);
            var colliders = LiveComponents().OfType<BoxCollider2D>().ToList();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    // Only BoxCollider2D shapes are tested, and any overlapping pair with a
                    // trigger counts. Unity sends trigger messages only when one of the two has a
                    // Rigidbody2D.
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        now.Add(Tuple.Create<Collider2D, Collider2D>(a, b));
                    }
                }
            }
            // Only enter and exit are sent; Unity also sends OnTriggerStay2D each frame while a
            // pair stays overlapped.
            foreach (var pair in now.Where(p => !s_Overlaps.Contains(p)).ToList()) Touch(pair, "OnTriggerEnter2D");
            foreach (var pair in s_Overlaps.Where(p => !now.Contains(p)).ToList()) Touch(pair, "OnTriggerExit2D");
            s_Overlaps.Clear();
            s_Overlaps.UnionWith(now);
        }

        private static void Touch(Tuple<Collider2D, Collider2D> pair, string message)
        {
            if (pair.Item1 && pair.Item2)
            {
                Send(pair.Item1.gameObject, message, false, pair.Item2);
                Send(pair.Item2.gameObject, message, false, pair.Item1);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var gameObject = obj as GameObject;
            if (gameObject == null)
            {
                var component = (Component)obj;
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour.m_Awoken && component.gameObject.activeInHierarchy) Invoke(behaviour, "OnDisable");
                component.m_Destroyed = true;
                component.gameObject.m_Components.Remove(component);
                return;
            }
            if (gameObject.activeInHierarchy) Send(gameObject, "OnDisable", true);
            if (gameObject.transform.parent != null) gameObject.transform.parent.m_Children.Remove(gameObject.transform);
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            foreach (var child in gameObject.transform.m_Children.ToList()) MarkDestroyed(child.gameObject);
            foreach (var component in gameObject.m_Components) component.m_Destroyed = true;
            gameObject.m_Destroyed = true;
            s_Objects.Remove(gameObject);
        }
    }
}
