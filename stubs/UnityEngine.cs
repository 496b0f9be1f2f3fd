// Stand-in for the Unity engine, which can't run here and is not rebuilt: only the members the
// game's scripts call, with plain objects and console lines in place of rendering, sound and
// vibration. Host is the host's part, which Unity itself plays and no script calls: the scenes of
// the build settings and the call that runs one frame. Nothing else is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part: scenes[n] creates scene n's objects; RunFrame runs one frame of the given
    /// length: the answers due from the last frame, a pending level load, then Start and Update.
    /// </summary>
    public static class Host
    {
        public static Action[] scenes = new Action[0];
        static readonly List<Action> due = new List<Action>();

        internal static void NextFrame(Action answer)
        {
            due.Add(answer);
        }

        public static void RunFrame(float seconds)
        {
            Action[] answers = due.ToArray();
            due.Clear();
            foreach (Action answer in answers)
            {
                answer();
            }
            if (Application.pendingLevel >= 0)
            {
                GameObject.live.RemoveAll(o => !Object.kept.Contains(o));
                Time.timeSinceLevelLoad = 0;
                Application.loadedLevel = Application.pendingLevel;
                Application.pendingLevel = -1;
                scenes[Application.loadedLevel]();
            }
            Time.deltaTime = seconds * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            List<MonoBehaviour> behaviours = GameObject.live.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.Running)
                {
                    behaviour.started = true;
                    behaviour.Call("Start", null);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.Running)
                {
                    behaviour.Call("Update", null);
                }
            }
        }
    }

    public class Object
    {
        internal static readonly HashSet<Object> kept = new HashSet<Object>();
        public string name;

        public static void Destroy(Object obj)
        {
            GameObject.live.Remove(obj as GameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            kept.Add(target);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;
        public Transform transform { get; } = new Transform();

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Awake and OnEnable run here when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf && component is MonoBehaviour behaviour)
            {
                behaviour.Call("Awake", null);
                behaviour.Call("OnEnable", null);
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method, private ones included, on every MonoBehaviour of the object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= behaviour.Call(methodName, value);
            }
            if (!received)
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            return live.Find(o => o.activeSelf && o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return live.Find(o => o.activeSelf && o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal bool Running => gameObject.activeSelf && GameObject.live.Contains(gameObject);

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        internal bool Call(string method, object value)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
            {
                return false;
            }
            object[] args = info.GetParameters().Length == 0 ? null : new[] { value };
            info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }
    }

    public class Transform
    {
        public Vector3 position;
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public class Collider : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("Sound: " + clip.name);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }

    /// <summary>
    /// Kept in memory; Save writes them to a file in the working directory, which the first use
    /// in a later run reads back.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        internal static int pendingLevel = -1;
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// Takes effect at the start of the next frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            pendingLevel = index;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
