// Stand-in for Unity's object model (a whole engine, not rebuilt): Object with Unity's
// destroyed-equals-null rule, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject,
// coroutines and Invoke. The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;

        string m_Name;

        /// <summary>
        /// A component shares its GameObject's name, as in Unity.
        /// </summary>
        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject != null)
                    c.m_GameObject.name = value;
                else
                    m_Name = value;
            }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && m_Destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            // Destruction happens at once in this stub, including OnDisable and OnDestroy, so the
            // object already compares equal to null on the next line. Unity delays actual
            // destruction until after the current Update loop.
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c)
                c.DestroyComponent();
            else
                obj.m_Destroyed = true;
        }

        public static void Destroy(Object obj, float delay)
        {
            Host.Schedule(delay, () => Destroy(obj));
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
                return (T)(Object)Cloner.Clone(go, parent);
            if (original is Component c)
            {
                GameObject copy = Cloner.Clone(c.gameObject, parent, out Dictionary<object, object> map);
                return (T)map[c];
            }
            // A ScriptableObject, or any Object that is neither a GameObject nor a Component,
            // throws here. Unity's Instantiate can copy any Object.
            throw new NotSupportedException("Instantiate of " + original.GetType().Name);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in Host.SceneObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T t)
                    result.Add(t);
                foreach (Component c in go.m_Components)
                    if (c is T tc && (!(c is Behaviour b) || b.enabled))
                        result.Add(tc);
            }
            return result.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_IsPrefab;
        bool m_Active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsPrefab = Host.m_CreatingPrefab;
            bool isRect = components.Contains(typeof(RectTransform));
            AttachTransform(isRect ? new RectTransform() : new Transform());
            if (!m_IsPrefab)
                Host.Register(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform) && type != typeof(Transform))
                    AddComponent(type);
        }

        internal static GameObject CreatePrefab(string name)
        {
            Host.m_CreatingPrefab = true;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                Host.m_CreatingPrefab = false;
            }
        }

        internal void AttachTransform(Transform transform)
        {
            this.transform = transform;
            transform.m_GameObject = this;
            m_Components.Insert(0, transform);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public bool activeSelf => m_Active;

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active)
                    return false;
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            List<Behaviour> before = LiveBehavioursInTree();
            m_Active = value;
            List<Behaviour> after = LiveBehavioursInTree();
            if (value)
            {
                foreach (Behaviour b in after.Except(before))
                    b.Activate();
            }
            else
            {
                foreach (Behaviour b in before.Except(after))
                    b.CallMessage("OnDisable");
            }
        }

        List<Behaviour> LiveBehavioursInTree()
        {
            return GetComponentsInChildren<Behaviour>(true).Where(b => b.IsLive).ToList();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                Transform old = transform;
                var rect = new RectTransform();
                m_Components.Remove(old);
                AttachTransform(rect);
                rect.TakeOver(old);
                return rect;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (!m_IsPrefab)
                Host.Created(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            result.AddRange(go.m_Components.OfType<T>());
            foreach (Transform child in go.transform.m_Children)
                Collect(child.gameObject, includeInactive, result);
        }

        public void SendMessage(string methodName)
        {
            // A message that no component handles is silently ignored here. Unity's default
            // SendMessage logs an error when there is no receiver.
            foreach (Component c in m_Components.ToList())
                c.CallMessage(methodName);
        }

        public static GameObject Find(string name)
        {
            return Host.SceneObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.m_Children.ToList())
                child.gameObject.DestroyTree();
            foreach (Component c in m_Components.ToList())
                c.DestroyComponent();
            if (transform.parent != null)
                transform.parent.m_Children.Remove(transform);
            m_Destroyed = true;
            Host.Unregister(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public T GetComponentInParent<T>()
        {
            // This stub also searches inactive parents, unlike Unity's GetComponentInParent
            // without arguments, which skips inactive GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        internal virtual void DestroyComponent()
        {
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }

        internal void CallMessage(string methodName)
        {
            MethodInfo method = Host.FindMessage(GetType(), methodName);
            if (method != null)
                method.Invoke(this, null);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;

        internal bool IsLive => !m_Destroyed && m_Enabled && m_GameObject.activeInHierarchy;

        public bool isActiveAndEnabled => IsLive;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                bool wasLive = IsLive;
                m_Enabled = value;
                if (!m_Awoken || m_GameObject.m_IsPrefab)
                    return;
                if (!wasLive && IsLive)
                    CallMessage("OnEnable");
                else if (wasLive && !IsLive)
                    CallMessage("OnDisable");
            }
        }

        internal void Activate()
        {
            if (m_GameObject.m_IsPrefab)
                return;
            // Awake runs here even when the GameObject sits in an inactive hierarchy. Unity holds
            // back Awake until the object first becomes active.
            if (!m_Awoken)
            {
                m_Awoken = true;
                CallMessage("Awake");
                if (m_Destroyed)
                    return;
            }
            if (IsLive)
                CallMessage("OnEnable");
        }

        internal override void DestroyComponent()
        {
            if (m_Awoken && IsLive)
                CallMessage("OnDisable");
            if (m_Awoken)
                CallMessage("OnDestroy");
            base.DestroyComponent();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Host.StartCoroutine(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
                coroutine.m_Stopped = true;
        }

        public void Invoke(string methodName, float time)
        {
            Host.Schedule(time, () =>
            {
                if (this)
                    CallMessage(methodName);
            });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            Host.CallMessage(instance, "Awake");
            Host.CallMessage(instance, "OnEnable");
            return instance;
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Stopped;
        internal bool m_Done;
        internal Func<bool> m_Waiting;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        /// <summary>
        /// Runs the routine to its next yield, unless the current wait has not ended.
        /// </summary>
        internal void Step()
        {
            if (m_Stopped || m_Done)
                return;
            if (!m_Owner || !m_Owner.gameObject.activeInHierarchy)
            {
                m_Stopped = true;
                return;
            }
            if (m_Waiting != null && !m_Waiting())
                return;
            m_Waiting = null;
            if (!m_Routine.MoveNext())
            {
                m_Done = true;
                return;
            }
            object current = m_Routine.Current;
            if (current is WaitForSeconds wait)
            {
                float end = Time.time + wait.m_Seconds;
                m_Waiting = () => Time.time >= end - 0.0001f;
            }
            else if (current is WaitForSecondsRealtime realtime)
            {
                float end = Time.realtimeSinceStartup + realtime.m_Seconds;
                m_Waiting = () => Time.realtimeSinceStartup >= end - 0.0001f;
            }
            else if (current is Coroutine inner)
            {
                m_Waiting = () => inner.m_Done || inner.m_Stopped;
            }
            else
            {
                // Every other yielded value waits one frame here, including a nested IEnumerator.
                // Unity runs a yielded IEnumerator as a nested coroutine before resuming the outer
                // one.
                int frame = Time.frameCount;
                m_Waiting = () => Time.frameCount > frame;
            }
        }
    }

    /// <summary>
    /// Instantiate's deep copy: the GameObject tree with its components and the fields Unity would
    /// serialize; references inside the copy point to the copies, others (assets, scene objects)
    /// are shared. Then Awake and OnEnable run on the copy.
    /// </summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject original, Transform parent)
        {
            return Clone(original, parent, out _);
        }

        public static GameObject Clone(GameObject original, Transform parent, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(original, map, pairs);
            foreach ((Component from, Component to) in pairs)
                CopyFields(from, to, map);
            copy.transform.SetParentLocal(parent);
            foreach ((Component _, Component to) in pairs)
                Host.Created(to);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            // The copy keeps the original's name in this stub, unlike Unity, which appends (Clone)
            // to the name of the root copy.
            var copy = new GameObject(original.name);
            if (original.transform is RectTransform)
                copy.AddComponent(typeof(RectTransform));
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.CopyFrom(original.transform);
            if (!original.activeSelf)
                copy.SetActive(false);
            foreach (Component c in original.m_Components)
            {
                if (c is Transform)
                    continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.m_GameObject = copy;
                if (c is Behaviour b)
                    ((Behaviour)clone).m_Enabled = b.m_Enabled;
                copy.m_Components.Add(clone);
                map[c] = clone;
                pairs.Add((c, clone));
            }
            foreach (Transform child in original.transform.m_Children.ToList())
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.SetParentLocal(copy.transform);
            }
            return copy;
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly;
                    if (!IsEngineType(t) && !serialized)
                        continue;
                    if (TryCopy(f.GetValue(from), map, out object value))
                        f.SetValue(to, value);
                }
            }
        }

        static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return true;
            if (value is Object obj)
            {
                copy = map.TryGetValue(obj, out object mapped) ? mapped : obj;
                return true;
            }
            Type type = value.GetType();
            if (value is Delegate)
                return false;
            if (value is Array array)
            {
                var items = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), map, out object item))
                        items.SetValue(item, i);
                copy = items;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                    if (TryCopy(element, map, out object item))
                        list.Add(item);
                copy = list;
                return true;
            }
            if (type.IsValueType)
                return true;
            if ((type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable)) || IsEngineType(type))
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }
    }
}
