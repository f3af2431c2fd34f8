// Stand-in for Unity's player loop, as the host drives it: Frame runs one frame at a time (scene
// loads, physics, Start, Update, coroutines and Invokes, end-of-frame destruction) and sends the
// lifecycle messages by name. Also Time, Input, Screen, Debug and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Frame
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Delayed> invokes = new List<Delayed>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int frameCount;

        /// <summary>Set by Application.Quit: the host ends.</summary>
        public static bool QuitRequested { get; internal set; }

        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float time; public bool done; }
        class Delayed { public MonoBehaviour owner; public string method; public float time; }

        public static void PressKey(KeyCode key) { keys.Add(key); }

        /// <summary>Finger 0 at a screen position for the next frame.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            touches.Clear();
            touches.Add(new Touch { fingerId = 0, phase = phase, position = position });
        }

        public static void Run()
        {
            SceneManager.CompleteLoads();
            Physics.Step();
            bool started;
            do
            {
                started = false;
                foreach (Behaviour b in Behaviours())
                    if (!b.destroyed && b.onEnabled && !b.started)
                    {
                        b.started = started = true;
                        Send(b, "Start");
                    }
            } while (started);
            foreach (Behaviour b in Behaviours())
                if (!b.destroyed && b.onEnabled && b.started)
                    Send(b, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || !r.owner || !r.owner.gameObject.activeInHierarchy)
                    r.done = true;
                else if (frameCount >= r.frame && Time.time >= r.time - 0.0001f)
                    Step(r);
            }
            routines.RemoveAll(r => r.done);
            foreach (Delayed d in invokes.ToArray())
                if (Time.time >= d.time - 0.0001f)
                {
                    invokes.Remove(d);
                    if (d.owner)
                        Send(d.owner, d.method);
                }
            foreach (Object o in toDestroy.ToArray())
                DestroyNow(o);
            toDestroy.Clear();
            touches.Clear();
            keys.Clear();
            frameCount++;
            Time.time = frameCount * Time.deltaTime;
        }

        /// <summary>For tests: every object, scene, routine, the time and the input are gone.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects)
                o.destroyed = true;
            foreach (Component c in components)
                c.destroyed = true;
            objects.Clear();
            components.Clear();
            toDestroy.Clear();
            routines.Clear();
            invokes.Clear();
            touches.Clear();
            keys.Clear();
            frameCount = 0;
            Time.time = 0;
            QuitRequested = false;
            SceneManager.Reset();
            Physics.Reset();
            GoogleMobileAds.Api.MobileAds.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            TapjoyUnity.Tapjoy.Reset();
        }

        static Behaviour[] Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (Component c in components)
                if (c is Behaviour b)
                    list.Add(b);
            return list.ToArray();
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is Behaviour b)
            {
                b.pendingBuild = SceneManager.building != null;
                Refresh(b);
            }
        }

        /// <summary>Awake and OnEnable of a scene being built wait until the whole scene exists.</summary>
        internal static void FinishBuild()
        {
            foreach (Behaviour b in Behaviours())
                if (b.pendingBuild)
                {
                    b.pendingBuild = false;
                    Refresh(b);
                }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b)
                    Refresh(b);
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed || b.pendingBuild)
                return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed)
                    return;
            }
            bool on = active && b.enabled && b.awoken;
            if (on != b.onEnabled)
            {
                b.onEnabled = on;
                Send(b, on ? "OnEnable" : "OnDisable");
            }
            if (!active)
                foreach (Routine r in routines)
                    if (r.owner == b)
                        r.done = true;
        }

        /// <summary>Calls a message by name, any access; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component target, string message, object arg = null)
        {
            int count = arg == null ? 0 : 1;
            var key = (target.GetType(), message, count);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length == count)
                            method = m;
                messages[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(target, count == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Send(c, message, arg);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                r.done = true;
                Debug.LogException(e);
                return;
            }
            r.frame = frameCount + 1;
            // Only WaitForSeconds delays by time; any other yielded value, including the Coroutine
            // that StartCoroutine returns, resumes on the next frame, whereas Unity waits for a
            // yielded coroutine to finish.
            r.time = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Delayed { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void QueueDestroy(Object o) { toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                if (go.destroyed)
                    return;
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c && !c.destroyed)
            {
                DestroyComponent(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                    Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            components.Remove(c);
        }

        /// <summary>Copies an object with its children and components into the current scene.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + (parent == null ? "(Clone)" : ""), original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.layer = original.layer;
            copy.tag = original.tag;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.SetActive(false);
            foreach (Component c in original.components)
                if (!(c is Transform))
                {
                    Component added = copy.AddComponent(c.GetType());
                    // Fields are copied shallowly, so a field that referred to a child or
                    // component of the original still refers to the original's, unlike Unity's
                    // Instantiate, which points such references at the matching parts of the copy.
                    foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.DeclaringType != typeof(Object) && f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Behaviour))
                            f.SetValue(added, f.GetValue(c));
                }
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, copy.transform);
            copy.SetActive(original.activeSelf);
            return copy;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second, where Unity measures each frame; Time.time is set
        /// only by Frame.Run, as frameCount times this.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only Escape is defined here; Unity's KeyCode has a value for every key.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>What the host set for this frame; mouse button 0 follows finger 0, as on a phone.</summary>
    public static class Input
    {
        public static Touch[] touches { get { return Frame.touches.ToArray(); } }
        public static bool GetKeyDown(KeyCode key) { return Frame.keys.Contains(key); }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 can be down here, driven by finger 0; every other button gives false.
            return button == 0 && Frame.touches.Exists(t => t.fingerId == 0 && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Frame.touches.Exists(t => t.fingerId == 0 && t.phase == TouchPhase.Ended);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the real display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to the process console, where Unity writes to its own console and player log.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Unity stops the player here; this only logs and sets QuitRequested for the host to
            // act on.
            Debug.Log("Application.Quit");
            Frame.QuitRequested = true;
        }
    }
}
