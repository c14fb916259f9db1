// Stands in for the Unity engine's player loop: Awake/Start/Update, Invoke, coroutines, deferred
// Destroy, Instantiate and scene loads. The host (the Unity player's part) drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour behaviour, IEnumerator routine, float time)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        static bool building;

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Takes a built object out of the scene: an asset that is instantiated, never updated or found.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go.transform);
            go.isAsset = true;
            return go;
        }

        public static void PressKey(KeyCode key) { pressed.Add(key); }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !QuitRequested; i--) Frame();
        }

        /// <summary>Destroys everything, DontDestroyOnLoad objects too, and drops all pending work.</summary>
        public static void Reset()
        {
            foreach (Transform root in roots.ToArray()) DestroyNow(root.gameObject);
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            pressed.Clear();
            down.Clear();
            pendingScene = null;
            QuitRequested = false;
            Time.time = 0f;
        }

        /// <summary>
        /// Only Start and Update are sent each frame. Awake is also sent when objects wake, and so
        /// are methods named by Invoke. Unlike Unity, OnEnable, OnDisable, LateUpdate, FixedUpdate
        /// and OnDestroy are never called.
        /// </summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            down.UnionWith(pressed);
            pressed.Clear();
            bool started;
            do
            {
                started = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy && !destroyQueue.Contains(b.gameObject))
                    {
                        b.started = started = true;
                        Call(b, "Start");
                    }
                }
            } while (started);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var due in invokes.Where(i => Due(i.time)).ToList())
            {
                invokes.Remove(due);
                if (!due.behaviour.destroyed) Call(due.behaviour, due.method);
            }
            foreach (var due in coroutines.Where(c => Due(c.time)).ToList())
            {
                coroutines.Remove(due);
                Step(due.behaviour, due.routine);
            }
            FlushDestroys();
            if (pendingScene != null) LoadPendingScene();
            down.Clear();
        }

        // Time adds up in float steps, so a time that falls on a frame is due on that frame.
        static bool Due(float time) { return time <= Time.time + 0.0001f; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (Transform root in roots.ToArray())
                if (!root.gameObject.dontDestroy) DestroyNow(root.gameObject);
            // Unity sets the inspector's fields before any Awake, so Awake waits for the builder.
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (Transform root in roots.ToArray()) AwakeTree(root.gameObject);
            FlushDestroys();
        }

        internal static IEnumerable<GameObject> All()
        {
            List<GameObject> all = new List<GameObject>();
            void Add(Transform t) { all.Add(t.gameObject); foreach (Transform c in t.children) Add(c); }
            foreach (Transform root in roots) Add(root);
            return all;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return All().SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        // Any access level, no parameters; an exception is logged and the frame goes on, as in Unity.
        static void Call(MonoBehaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
                methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e);
            Debug.LogError(e);
        }

        internal static void Step(MonoBehaviour b, IEnumerator routine)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { LogException(e); return; }
            // Only WaitForSeconds sets a delay, and any other yielded value counts as no wait. So
            // a routine started in Start or Update that yields null takes its next step later in
            // that same frame. Unity resumes it on the next frame, and runs a yielded IEnumerator
            // as a nested coroutine that it waits for.
            if (more) coroutines.Add((b, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0f)));
        }

        static void FlushDestroys()
        {
            foreach (GameObject go in destroyQueue.ToArray()) DestroyNow(go);
            destroyQueue.Clear();
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            go.transform.Siblings.Remove(go.transform);
            void Mark(Transform t)
            {
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                foreach (Transform child in t.children) Mark(child);
            }
            Mark(go.transform);
        }

        // Copies the whole tree; each component gets Unity's serialised fields, and references into
        // the copied tree point at the copies.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.Reparent(parent);
            AwakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, map).transform.Reparent(copy.transform);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialised = f.IsPublic || f.IsDefined(typeof(SerializeField)) || type.Assembly == typeof(Engine).Assembly;
                    // A public field of a type that Unity does not serialise, such as a
                    // Dictionary, is copied here by reference, so the original and the copy share
                    // it. Unity leaves the copy with the value from its field initialiser.
                    if (serialised && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            if (value is Object[] array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
                return copy;
            }
            if (value is UnityEventBase e)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(e.GetType());
                // Every listener is copied, including those added by AddListener at run time.
                // Unity's Instantiate copies only the persistent listeners set in the inspector.
                copy.listeners.AddRange(e.listeners.Select(d => d.Target is Object t && map.TryGetValue(t, out object target)
                    ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d));
                return copy;
            }
            if (value is Dictionary<string, bool> bools) return new Dictionary<string, bool>(bools);
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public GameObject pointerDrag;
        public Vector2 position;
    }

    public static class ExecuteEvents
    {
        /// <summary>Calls each active and enabled component of the target that handles T; false when none does.</summary>
        public static bool Execute<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> functor)
        {
            bool handled = false;
            if (!target.activeInHierarchy) return false;
            foreach (Component c in target.components.ToArray())
            {
                if (!(c is T handler) || c is Behaviour b && !b.enabled) continue;
                handled = true;
                try { functor(handler, eventData); }
                catch (Exception e) { Engine.LogException(e); }
            }
            return handled;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool preserveAspect;
    }

    public class LayoutElement : Behaviour
    {
        public float preferredWidth, preferredHeight, flexibleWidth, flexibleHeight;
    }

    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // Clamped to 0..maxValue; the listeners hear every change.
        public float value
        {
            get { return current; }
            set
            {
                // The lower bound is fixed at 0 in this stub, whereas Unity's Slider clamps to its
                // settable minValue..maxValue.
                float clamped = Math.Clamp(value, 0f, maxValue);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }
}
