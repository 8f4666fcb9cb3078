// Stand-in for the Unity engine (UnityEngine), written for this project: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        string _name;
        internal bool dying, destroyed;
        public HideFlags hideFlags;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static Object Instantiate(Object original)
        {
            Transform t = (original as GameObject ?? ((Component)original).gameObject).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var olds = new List<GameObject>();
            Collect(src, olds);
            foreach (GameObject g in olds)
            {
                map[g] = (Object)g.MemberwiseClone();
                foreach (Component k in g.components) map[k] = (Object)k.MemberwiseClone();
            }
            foreach (GameObject g in olds)
            {
                var c = (GameObject)map[g];
                Repoint(c, map);
                c.inScene = true;
                c.dying = c.destroyed = false;
                foreach (Component k in c.components)
                {
                    Repoint(k, map);
                    k.dying = k.destroyed = false;
                    if (k is MonoBehaviour b) b.awoken = b.started = false;
                }
                SceneRunner.objects.Add(c);
            }
            var root = (GameObject)map[src];
            root.name = src.name + "(Clone)";
            root.transform.parentRef = null;
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            SceneRunner.AwakeAll(root);
            return map[original];
        }

        static void Collect(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform t in g.transform.children) Collect(t.gameObject, list);
        }

        static void Repoint(object o, Dictionary<Object, Object> map)
        {
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType.IsClass) f.SetValue(o, Copy(f.GetValue(o), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v is Object ob) return map.TryGetValue(ob, out Object c) ? c : v;
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < n.Length; i++) n.SetValue(Copy(n.GetValue(i), map), i);
                return n;
            }
            Type g = v?.GetType();
            if (g == null || !g.IsGenericType) return v;
            if (g.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(g);
                foreach (object e in (IList)v) n.Add(Copy(e, map));
                return n;
            }
            return g.GetGenericTypeDefinition() == typeof(Dictionary<,>) ? Activator.CreateInstance(g, v) : v;
        }

        public static void Destroy(Object o)
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it and logs an
            // error.
            if (o is null || o is Transform) return;
            if (o is GameObject g) MarkDying(g); else o.dying = true;
            SceneRunner.pending.Add(o);
        }

        static void MarkDying(GameObject g)
        {
            g.dying = true;
            foreach (Component c in g.components) c.dying = true;
            foreach (Transform t in g.transform.children) MarkDying(t.gameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject g in SceneRunner.objects)
            {
                if (!g.activeInHierarchy) continue;
                if (g is T tg) list.Add(tg);
                foreach (Component c in g.components) if (c is T tc) list.Add(tc);
            }
            return list.ToArray();
        }
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene = true;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            SceneRunner.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) SceneRunner.AwakeAll(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string typeName) { return SceneRunner.FindType(typeName) is Type t ? AddComponent(t) : null; }
        Component AddComponent(Type type)
        {
            foreach (RequireComponentAttribute r in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && inScene && activeInHierarchy) SceneRunner.Awake(b);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            InChildren(this, list);
            return list.ToArray();
        }
        static void InChildren<T>(GameObject g, List<T> list)
        {
            if (!g.activeInHierarchy) return;
            list.AddRange(g.components.OfType<T>());
            foreach (Transform t in g.transform.children) InChildren(t.gameObject, list);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool any = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && SceneRunner.Method(b.GetType(), methodName) is MethodInfo m)
                {
                    any = true;
                    SceneRunner.Invoke(m, b, value);
                }
            // Unity logs this through Debug.LogError; the stub writes it to standard output
            // instead.
            if (!any) Console.Out.WriteLine("Error: SendMessage " + methodName + " has no receiver!");
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public static GameObject Find(string name) { return SceneRunner.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
        /// <summary>
        /// A tag that was never defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, whereas Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return SceneRunner.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.collider; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        /// <summary>
        /// Returns nothing, unlike Unity, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { SceneRunner.StartCoroutine(this, routine); }
        public static void print(object message) { Debug.Log(message); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponentAttribute : Attribute
    {
        internal Type type;
        public RequireComponentAttribute(Type type) { this.type = type; }
    }
}
