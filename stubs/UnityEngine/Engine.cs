// Stand-in for Unity's engine services (a whole engine, not rebuilt): time, application,
// screen, camera, input, log, player prefs, remote settings, analytics, attributes, events, and
// the renderer and sound parts, which only keep what was set; a sound that starts playing is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Engine services here answer fixed or stored values instead of querying a device. Time's
    /// clock values can be set only from this assembly, and Input reports only keys placed in its
    /// set. PlayerPrefs round-trip through a JSON file, and Animator and AudioSource keep what was
    /// played so it can be checked.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer,
        Android,
        IPhonePlayer,
        WebGLPlayer
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Portuguese,
        Spanish,
        Unknown
    }

    public static class Application
    {
        /// <summary>
        /// Unlike Unity, which reports the running device and build, these return fixed values:
        /// always focused, never the editor, a Linux player, version 1.0 and English.
        /// </summary>
        public static bool isFocused => true;
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        /// <summary>
        /// The folder named by UNITY_PERSISTENT_DATA_PATH, else save/ in the working folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen, where Unity reports the real window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;

        /// <summary>
        /// An orthographic camera at the origin: the screen centre is world (0, 0).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unlike Unity, the camera's transform is ignored, and z passes through unchanged
            // instead of being taken as the distance from the camera. With size 10, unitsPerPixel
            // is 20 / 1920, so screen (1080, 1920) maps to world (5.625, 10).
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            return new Vector3((position.x - Screen.width / 2f) * unitsPerPixel,
                               (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        Return,
        Space
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json in the persistent data folder, read and written on each call.
    /// </summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        static void Write(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs));
        }

        public static string GetString(string key)
        {
            return Read().TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Write(key, value);
        }

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : 0;
        }

        public static void SetInt(string key, int value)
        {
            Write(key, value.ToString());
        }
    }

    /// <summary>
    /// No remote settings service is reachable, so every key answers its default.
    /// </summary>
    public static class RemoteSettings
    {
        public static int GetInt(string key, int defaultValue)
        {
            return defaultValue;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    public class Animator : Behaviour
    {
        readonly List<(string, float, Action)> m_Events = new List<(string, float, Action)>();

        public float speed = 1f;

        /// <summary>
        /// The last state played, for the host to read.
        /// </summary>
        public string CurrentState { get; private set; }

        /// <summary>
        /// speed is stored but ignored here: events are scheduled at their raw time, whereas in
        /// Unity an animator at speed 2 reaches an event set at 1 s after 0.5 s.
        /// </summary>
        public void Play(string stateName)
        {
            CurrentState = stateName;
            foreach ((string state, float time, Action action) in m_Events)
                if (state == stateName)
                    Host.Schedule(time, action);
        }

        /// <summary>
        /// Host side: an animation event of a state's clip, sent that long after the state plays.
        /// </summary>
        public void AddEvent(string stateName, float time, Action action)
        {
            m_Events.Add((stateName, time, action));
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        float m_StartTime;
        bool m_Playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying => m_Playing && clip != null && (loop || Time.time - m_StartTime < clip.length);

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
            if (clip != null)
                Debug.Log("Sound played: " + clip.name + " (" + gameObject.name + ")");
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>
    /// No analytics service here: each event and its data go to the log.
    /// </summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty
                : " {" + string.Join(", ", eventData.Select(pair => pair.Key + ": " + pair.Value)) + "}";
            Debug.Log("Analytics event: " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase<TDelegate> where TDelegate : Delegate
    {
        protected readonly List<TDelegate> m_Listeners = new List<TDelegate>();

        public void AddListener(TDelegate call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(TDelegate call)
        {
            m_Listeners.RemoveAll(listener => listener.Equals(call));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (UnityAction listener in m_Listeners.ToList())
                listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in m_Listeners.ToList())
                listener(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> listener in m_Listeners.ToList())
                listener(arg0, arg1);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// As in Unity, a load happens at the end of the frame: the current scene's objects are
    /// destroyed and the named scene is built by the builder the host registered.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.ActiveScene };
        }
    }
}
