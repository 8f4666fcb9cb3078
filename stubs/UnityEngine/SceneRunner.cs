// Stand-in for the Unity engine (UnityEngine), written for this project: the host frame loop (SceneRunner), Input, Time, Screen, Random, Debug, LayerMask.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>Not a Unity API: drives the scene one frame at a time for tests and the console start.</summary>
    public static class SceneRunner
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pending = new List<Object>();
        internal static int frame;
        static bool stepping;
        static List<(MonoBehaviour owner, IEnumerator routine, int due)> coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        static GameObject mouseOver, mouseDownOn;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            stepping = true;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && Ready(b))
                {
                    b.started = true;
                    if (!b.awoken) Awake(b);
                    Call(b, "Start", null);
                }
            // FixedUpdate runs exactly once per Step here, while Unity may run it zero or several
            // times in one frame.
            Phase("FixedUpdate");
            Physics.Step();
            Mouse();
            Phase("Update");
            foreach (var c in coroutines.ToArray())
            {
                if (!c.owner.dying && !c.owner.destroyed && (!Live(c.owner) || c.due > frame)) continue;
                coroutines.Remove(c);
                // Whatever the routine yields, it resumes on the next frame; unlike Unity, this
                // stub ignores yield instructions such as WaitForSeconds.
                if (Live(c.owner) && c.routine.MoveNext()) coroutines.Add((c.owner, c.routine, frame + 1));
            }
            Phase("LateUpdate");
            foreach (MonoBehaviour b in Behaviours())
                if (b.gameObject.GetComponent<Camera>() is Camera cam && cam.enabled) Call(b, "OnPostRender", null);
            // OnGUI is called once per Step here, while Unity may call it several times a frame,
            // once for each GUI event.
            Phase("OnGUI");
            foreach (Object o in pending.ToArray()) Remove(o);
            pending.Clear();
            Input.prevButtons = new HashSet<string>(Input.buttons);
            Input.prevKeys = new HashSet<KeyCode>(Input.keys);
            Input.mousePrev = Input.mouseHeld;
            frame++;
            stepping = false;
        }

        public static void SetButton(string name, bool held) { if (held) Input.buttons.Add(name); else Input.buttons.Remove(name); }
        public static void SetKey(KeyCode key, bool held) { if (held) Input.keys.Add(key); else Input.keys.Remove(key); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetMouse(Vector3 position, bool held) { Input.mousePosition = position; Input.mouseHeld = held; }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            go.inScene = false;
            foreach (Transform t in go.transform) Prefab(t.gameObject);
            return go;
        }

        public static void Clear()
        {
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear();
            pending.Clear();
            coroutines.Clear();
            Physics.triggers.Clear();
            Physics.contacts.Clear();
            mouseOver = mouseDownOn = null;
            Input.buttons.Clear(); Input.prevButtons.Clear(); Input.keys.Clear(); Input.prevKeys.Clear(); Input.axes.Clear();
            Input.mousePosition = Vector3.zero;
            Input.mouseHeld = Input.mousePrev = false;
            SetScreen(960, 600);
            Random.seed = 0;
            frame = 0;
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                if (g.transform.parentRef != null) g.transform.parentRef.children.Remove(g.transform);
                Forget(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
        }

        static void Forget(GameObject g)
        {
            objects.Remove(g);
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform t in g.transform.children) Forget(t.gameObject);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Ready(MonoBehaviour b) { return !b.dying && !b.destroyed && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy; }
        static bool Live(MonoBehaviour b) { return b.started && Ready(b); }

        static void Phase(string message)
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, message, null);
        }

        static void Call(MonoBehaviour b, string message, object arg)
        {
            if ((message == "Start" || Live(b)) && Method(b.GetType(), message) is MethodInfo m) Invoke(m, b, arg);
        }

        /// <summary>Sends a host message to every live behaviour of the object.</summary>
        internal static void Send(GameObject go, string message, object arg = null)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour b) Call(b, message, arg);
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            if (Method(b.GetType(), "Awake") is MethodInfo m) Invoke(m, b, null);
        }

        internal static void AwakeAll(GameObject g)
        {
            if (!g.inScene || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b && !b.awoken) Awake(b);
            foreach (Transform t in g.transform) AwakeAll(t.gameObject);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Invoke(MethodInfo m, MonoBehaviour b, object arg)
        {
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine, stepping ? frame + 1 : frame));
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a != typeof(Component).Assembly))
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
                found = ts.FirstOrDefault(t => t != null && t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (found != null) break;
            }
            return types[name] = found;
        }

        static void Mouse()
        {
            GameObject over = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                cam.MouseRay(out Vector3 origin, out Vector3 direction);
                List<RaycastHit> hits = Physics.Cast(origin, direction, float.PositiveInfinity, -1);
                if (hits.Count > 0) over = Physics.Body(hits[0].collider) is Rigidbody rb ? rb.gameObject : hits[0].collider.gameObject;
            }
            if (Input.GetMouseButtonDown(0))
            {
                if (over != null) Send(over, "OnMouseDown");
                mouseDownOn = over;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (mouseDownOn != null) Send(mouseDownOn, "OnMouseUp");
                mouseDownOn = null;
            }
            else if (Input.mouseHeld && mouseDownOn != null) Send(mouseDownOn, "OnMouseDrag");
            if (mouseOver != null && mouseOver != over) Send(mouseOver, "OnMouseExit");
            if (over != null) Send(over, "OnMouseOver");
            mouseOver = over;
        }
    }

    public static class Input
    {
        internal static HashSet<string> buttons = new HashSet<string>(), prevButtons = new HashSet<string>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool mouseHeld, mousePrev;
        public static Vector3 mousePosition { get; internal set; }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !prevButtons.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !prevKeys.Contains(key); }
        /// <summary>
        /// These two methods track only button 0 and give false for any other button, while Unity
        /// reports the other mouse buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mousePrev; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mousePrev; }
    }

    /// <summary>
    /// Only two keys exist here, while Unity's KeyCode has far more.
    /// </summary>
    public enum KeyCode { Space = 32, E = 101 }

    public static class Time
    {
        /// <summary>
        /// Time comes from stepped frames at a fixed 1/60 s, while Unity's deltaTime varies with
        /// each frame's real duration.
        /// </summary>
        public static float time { get { return SceneRunner.frame / 60f; } }
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is whatever SetScreen or Clear set (960 by 600 at first), not the size
        /// of a real window as in Unity.
        /// </summary>
        public static int width { get; internal set; } = 960;
        public static int height { get; internal set; } = 600;
    }

    public static class Random
    {
        static int _seed;
        static System.Random rng = new System.Random(0);
        public static int seed { get { return _seed; } set { _seed = value; rng = new System.Random(value); } }
        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine(message); }
        /// <summary>
        /// The context argument is ignored here, while Unity links the message to that object in
        /// the Console.
        /// </summary>
        public static void LogWarning(object message, Object context) { Console.Out.WriteLine(message); }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        static int next = 8;
#pragma warning disable CS0414 // held for the conversion; nothing reads it back
        int value;
#pragma warning restore CS0414
        public static implicit operator LayerMask(int layer) { return new LayerMask { value = layer }; }
        public static int NameToLayer(string layerName)
        {
            // An unknown name here gets the next free layer from 8 up, or -1 once past 31, while
            // Unity gives -1 for any layer that is not defined.
            if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = next > 31 ? -1 : next++;
            return layer;
        }
    }
}
