// Host side of the engine stand-in (stand-in only, not part of Unity's API): the scene list, the
// frame loop (1/50 s frames of game time), scene builders, key presses, and a reset for tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Pending = new List<Component>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(float, Action)> s_Scheduled = new List<(float, Action)>();
        static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();
        static string s_RequestedScene;
        static int s_Building;
        internal static bool m_CreatingPrefab;

        /// <summary>
        /// Raised once a frame, after the updates, coroutines and tweens.
        /// </summary>
        public static event Action OnFrame;

        public static bool QuitRequested { get; internal set; }

        public static string ActiveScene { get; private set; } = string.Empty;

        public static IEnumerable<GameObject> SceneObjects => s_Objects.ToList();

        public static void RegisterScene(string name, Action builder)
        {
            s_SceneBuilders[name] = builder;
        }

        /// <summary>
        /// Destroys the current scene's objects and builds the named one now. Objects made while it
        /// builds get Awake and OnEnable afterwards, in the order made, as when Unity opens a scene.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_Objects.ToList())
                if (go && go.transform.parent == null)
                    Object.Destroy(go);
            s_Coroutines.Clear();
            ActiveScene = name;
            Build(s_SceneBuilders[name]);
        }

        /// <summary>
        /// Runs build, then wakes every object it made, in the order made.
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
            if (s_Building == 0)
                WakePending();
        }

        /// <summary>
        /// Makes a prefab: objects made inside build are not part of the scene.
        /// </summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            bool was = m_CreatingPrefab;
            m_CreatingPrefab = true;
            try
            {
                return build();
            }
            finally
            {
                m_CreatingPrefab = was;
            }
        }

        public static void PressKey(KeyCode key)
        {
            s_NextKeys.Add(key);
            RunFrame();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
                RunFrame();
        }

        public static void RunFrame()
        {
            Input.s_KeysDown.Clear();
            Input.s_KeysDown.UnionWith(s_NextKeys);
            s_NextKeys.Clear();

            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // Real time moves on by exactly one frame time each frame here, even while the time
            // scale is zero. In Unity, realtimeSinceStartup follows the wall clock.
            Time.realtimeSinceStartup += FrameTime;

            foreach (MonoBehaviour b in s_Behaviours.ToList())
            {
                if (!b.m_Started && b.IsLive)
                {
                    b.m_Started = true;
                    b.CallMessage("Start");
                }
            }
            foreach (MonoBehaviour b in s_Behaviours.ToList())
                if (b.m_Started && b.IsLive)
                    b.CallMessage("Update");

            foreach (Coroutine c in s_Coroutines.ToList())
                c.Step();
            s_Coroutines.RemoveAll(c => c.m_Done || c.m_Stopped);

            foreach ((float, Action) item in s_Scheduled.ToList())
            {
                if (item.Item1 <= Time.time + 0.0001f)
                {
                    s_Scheduled.Remove(item);
                    item.Item2();
                }
            }

            LeanTween.Update();
            OnFrame?.Invoke();
            Input.s_KeysDown.Clear();

            if (s_RequestedScene != null)
            {
                string scene = s_RequestedScene;
                s_RequestedScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>
        /// Clears the scene, the loaded assets, the tweens and the clock, for a fresh run.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToList())
            {
                try
                {
                    if (go && go.transform.parent == null)
                        Object.Destroy(go);
                }
                catch (Exception e)
                {
                    Debug.Log("Reset: " + (e.InnerException ?? e).Message);
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Scheduled.Clear();
            s_Pending.Clear();
            s_NextKeys.Clear();
            s_RequestedScene = null;
            ActiveScene = string.Empty;
            QuitRequested = false;
            LeanTween.cancelAll();
            Resources.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
        }

        internal static void RequestScene(string name)
        {
            s_RequestedScene = name;
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_Objects.Remove(go);
        }

        /// <summary>
        /// A component made at run time wakes at once; one made while a scene builds waits.
        /// </summary>
        internal static void Created(Component component)
        {
            if (component is MonoBehaviour mono)
                s_Behaviours.Add(mono);
            if (s_Building > 0)
                s_Pending.Add(component);
            else if (component is Behaviour b)
                b.Activate();
        }

        static void WakePending()
        {
            while (s_Pending.Count > 0)
            {
                Component component = s_Pending[0];
                s_Pending.RemoveAt(0);
                if (component is Behaviour b && !b.m_Destroyed)
                    b.Activate();
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void StartCoroutine(Coroutine coroutine)
        {
            coroutine.Step();
            if (!coroutine.m_Done && !coroutine.m_Stopped)
                s_Coroutines.Add(coroutine);
        }

        internal static void Schedule(float delay, Action action)
        {
            s_Scheduled.Add((Time.time + delay, action));
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (!s_Messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Messages[(type, name)] = method;
            }
            return method;
        }

        internal static void CallMessage(object target, string name)
        {
            // A message method is only invoked, and its return value is discarded. So a Start
            // declared to return IEnumerator hands back its routine without running it, unlike
            // Unity, which runs such a Start as a coroutine.
            MethodInfo method = FindMessage(target.GetType(), name);
            if (method != null)
                method.Invoke(target, null);
        }
    }
}
