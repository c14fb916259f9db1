// Stands in for the Unity engine (UnityEngine): the objects, components and values that the game's
// scripts use, behaving as Unity does where the game relies on it. The frame loop is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Unity's null: a destroyed object compares equal to null and is false as a bool.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Destroy takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here, and a component passed in stays attached.
            // Unity's Destroy removes such a component from its GameObject.
            if (obj is GameObject go) Engine.destroyQueue.Add(go);
        }

        /// <summary>
        /// Only a GameObject can be copied here, and a component passed in throws
        /// InvalidCastException. Unity copies the component's whole GameObject and returns the
        /// copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)Engine.Clone((GameObject)(Object)original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)(Object)Engine.Clone((GameObject)(Object)original, parent);
        }

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Engine.Clone((GameObject)(Object)original, null);
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        /// <summary>
        /// Passing a component throws InvalidCastException in this stub, whereas Unity keeps the
        /// component's GameObject across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, dontDestroy, isAsset;
        readonly Transform t;

        public GameObject(string name)
        {
            this.name = name;
            t = Attach(new Transform());
            Engine.roots.Add(t);
        }

        public Transform transform { get { return t; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (t.parent != null ? t.parent.gameObject.activeInHierarchy : !isAsset); }
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Activation only wakes scripts that have not yet had Awake. Unity also sends OnEnable and
        /// OnDisable, which this stub never calls.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Engine.AwakeTree(this);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Attach(new T());
            Engine.AwakeTree(this);
            return c;
        }

        // Active objects only, by name or by a path whose first part is found by name.
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.All())
            {
                if (go.name != path[0] || !go.activeInHierarchy) continue;
                Transform found = path.Length > 1 ? go.transform.Find(path[1]) : go.transform;
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException.
            return Engine.All().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// This is a plain field that a new parent neither changes nor derives. In Unity, position
        /// is the world position computed through the hierarchy.
        /// </summary>
        public Vector3 position;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        internal List<Transform> Siblings { get { return parentTransform != null ? parentTransform.children : Engine.roots; } }

        public void SetParent(Transform p)
        {
            Reparent(p);
            Engine.AwakeTree(go);
        }

        internal void Reparent(Transform p)
        {
            Siblings.Remove(this);
            parentTransform = p;
            Siblings.Add(this);
        }

        // A child by name, or by an "a/b" path, active or not.
        public Transform Find(string n)
        {
            Transform found = this;
            foreach (string part in n.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null) return null;
            }
            return found;
        }

        public int GetSiblingIndex() { return Siblings.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    // No sound device here: playing records nothing and is not heard.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public void Play() { }
        public void PlayOneShot(AudioClip audioClip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    // Records the parameters and the state played; there is no animation.
    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string state;
        public void SetBool(string n, bool value) { bools[n] = value; }
        public bool GetBool(string n) { return bools.TryGetValue(n, out bool value) && value; }
        public void Play(string stateName) { state = stateName; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        Material instance;
        // Reading material gives this renderer its own instance, as in Unity.
        public Material material { get { return instance ?? (instance = new Material()); } }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.All())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.tag == "MainCamera" && go.activeInHierarchy) return c;
                }
                return null;
            }
        }
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    // Nothing is drawn here, so a rotation has no effect.
    public struct Quaternion
    {
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion(); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Mathf
    {
        public static int Abs(int value) { return Math.Abs(value); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }
        // The int form excludes max; the float forms include it.
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + value * (max - min); }
        public static float value { get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); } }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame is a fixed 0.02 seconds, whereas Unity measures each frame's real duration,
        /// so timings here are exact and repeat from run to run.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), message + Environment.NewLine);
        }

        public static void LogError(object message) { Log("Error: " + message); }
    }

    // Kept in a file in persistentDataPath: read at first use, written by Save and at quit.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.tsv"); } }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (string[] f in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                    {
                        data[f[0]] = f[1] == "i" ? int.Parse(f[2], CultureInfo.InvariantCulture)
                            : f[1] == "f" ? float.Parse(f[2], CultureInfo.InvariantCulture) : (object)f[2];
                    }
                }
                return data;
            }
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static int GetInt(string key) { return Data.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return Data.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static string GetString(string key) { return Data.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetFloat(string key, float value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value; }
        public static void DeleteAll() { Data.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Data.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public enum SystemLanguage { English, Italian, Spanish, Unknown }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum KeyCode { Escape = 27 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d",
                        Assembly.GetEntryAssembly()?.GetName().Name ?? "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "it": return SystemLanguage.Italian;
                    case "es": return SystemLanguage.Spanish;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static string version { get { return Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3); } }

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.down.Contains(key); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
