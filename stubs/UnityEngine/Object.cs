// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy and the
// messages Unity sends to scripts (Awake, OnEnable, OnDisable, Start), plus Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Removes a game object with its children and components from the scene.</summary>
        public static void Destroy(GameObject go)
        {
            // Unity's Destroy waits until the end of the frame, sends OnDestroy and also takes
            // single components. Here only game objects are taken, the tree goes at once, and only
            // OnDisable is sent.
            if (!Alive(go)) return;
            go.transform.parent?.children.Remove(go.transform);
            go.transform.parentTransform = null;
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.Running) mb.Send("OnDisable");
                c.destroyed = true;
            }
            go.destroyed = true;
            Engine.objects.Remove(go);
        }

        /// <summary>Copies a game object with its children and components into the scene at the root.
        /// Fields that point inside the copied tree point at the copies; others are kept.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            if (copy.activeSelf) Engine.Activate(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { layer = original.layer, active = original.activeSelf };
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true), false);
            foreach (Transform child in original.transform)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>Copies the fields Unity would serialize: public ones and those marked SerializeField.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = f.GetValue(from);
                    // Only arrays are copied and remapped. A List or a serializable class held in
                    // a field is shared by the original and the copy, whereas Unity copies it and
                    // remaps the references inside.
                    if (value is Array array)
                    {
                        var arrayCopy = (Array)array.Clone();
                        for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
                        value = arrayCopy;
                    }
                    f.SetValue(to, Remap(value, map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map) =>
            value is Object o && map.TryGetValue(o, out var copy) ? copy : value;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform(), false);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component c, bool wake)
        {
            c.gameObject = this;
            components.Add(c);
            if (wake && activeInHierarchy && c is MonoBehaviour mb) mb.Wake();
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Attach((Component)Activator.CreateInstance(typeof(T), true), true);

        /// <summary>The first component of type T or of a type derived from it.</summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Engine.Activate(this, value);
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal bool Running => !destroyed && awoken && enabled && gameObject.activeInHierarchy;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled && !destroyed) Send("OnEnable");
        }

        /// <summary>Calls the message method of this name, private ones included, if the script has it.</summary>
        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || method.GetParameters().Length != args.Length) return;
            try { method.Invoke(this, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 localPositionValue;
        [SerializeField] internal Quaternion localRotationValue = Quaternion.identity;
        [SerializeField] internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        /// <summary>Setting the parent keeps the world position and turn, as in Unity.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                bool before = gameObject.activeInHierarchy;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                // Unity's parent setter also adjusts localScale to keep the world scale. Here
                // localScale stays as it is, so the world scale follows the new parent.
                position = p;
                rotation = r;
                if (before != gameObject.activeInHierarchy) Engine.Activate(gameObject, !before);
            }
        }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(p, lossyScale);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>The host's side of the engine stand-in: it runs frames and clears the scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>Sends Awake and OnEnable, or OnDisable, down a tree whose activity changed.</summary>
        internal static void Activate(GameObject go, bool active)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (active) mb.Wake();
                else if (mb.awoken && mb.enabled) mb.Send("OnDisable");
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Activate(child.gameObject, active);
        }

        static List<MonoBehaviour> Scripts() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Runs one frame: Start for new scripts; while time runs, one fixed step
        /// (FixedUpdate, Rigidbody2D moves, contacts); then Update.</summary>
        public static void Frame(float seconds = 0.02f)
        {
            foreach (var mb in Scripts())
                if (mb.Running && !mb.started)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            // Unity runs as many fixed steps as fixedDeltaTime fits into the elapsed time, so zero
            // or several per frame. Here exactly one runs per frame while timeScale is above 0,
            // and there is no LateUpdate or coroutine step.
            if (Time.timeScale > 0)
            {
                foreach (var mb in Scripts())
                    if (mb.Running) mb.Send("FixedUpdate");
                Physics2D.Step();
            }
            foreach (var mb in Scripts())
                if (mb.Running) mb.Send("Update");
        }

        /// <summary>Empties the scene and resets time, input-free state and saved prefs.</summary>
        public static void Reset()
        {
            objects.Clear();
            Physics2D.Reset();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            Time.time = 0;
        }
    }
}
