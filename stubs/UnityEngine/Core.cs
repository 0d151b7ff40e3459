// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours and
// transforms. Behaviours get Unity's messages, found by name whatever their access.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : IsNull(this) && o == null;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        /// <summary>
        /// An active, live T of the loaded scene, or null.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go.activeInHierarchy)
                {
                    T found = go.components.OfType<T>().FirstOrDefault();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// src destroys whole GameObjects only.
        /// </summary>
        public static void Destroy(Object obj) => ((GameObject)obj).DestroyTree();

        /// <summary>
        /// Copies the original's whole GameObject tree; references inside the tree point at the
        /// copies. The copy wakes at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject root = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            Engine.Deferred(() => root.CopyTree(null, map));
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b)
            {
                Engine.Woken(b);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.Tree())
                {
                    yield return go;
                }
            }
        }

        internal IEnumerable<Behaviour> Behaviours() => Tree().SelectMany(go => go.components.OfType<Behaviour>()).ToList();

        /// <summary>
        /// Raises OnEnable and OnDisable on the behaviours whose active state changes, waking those
        /// that never woke.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            var before = Behaviours().Where(b => b.IsLive).ToList();
            active = value;
            foreach (Behaviour b in Behaviours())
            {
                if (!value && before.Contains(b))
                {
                    b.Send("OnDisable");
                }
                else if (value && b.gameObject.activeInHierarchy && b.woken)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        b.Send("Awake");
                    }
                    if (b.enabled && !before.Contains(b))
                    {
                        b.Send("OnEnable");
                    }
                }
            }
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Behaviour b in Behaviours().Where(b => b.IsLive))
            {
                b.Send("OnDisable");
            }
            foreach (GameObject go in Tree())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            transform.SetParent(null);
            Engine.Objects.Remove(this);
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.active = active;
            map[this] = copy;
            map[transform] = copy.transform;
            transform.CopyTo(copy.transform);
            copy.transform.SetParent(parent, false);
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(copy.transform, map);
            }
            if (parent == null)
            {
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).isEnabled = b.isEnabled;
            }
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// What the component shows in the screen dump, or null.
        /// </summary>
        internal virtual string Describe() => null;
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool woken, awoken, started;

        /// <summary>
        /// Woken, enabled and on an active object: it gets Start, Update, OnGUI and pointer events.
        /// </summary>
        internal bool IsLive => woken && awoken && isEnabled && !destroyed && gameObject.activeInHierarchy;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                bool wasLive = IsLive;
                isEnabled = value;
                if (IsLive != wasLive)
                {
                    Send(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal void Send(string message)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                for (Type t = GetType(); method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(GetType(), message)] = method;
            }
            method?.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTransform;

        public void SetParent(Transform value, bool worldPositionStays = true)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? q : parentTransform.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRotation) * ((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        internal virtual void CopyTo(Transform to)
        {
            to.localPosition = localPosition;
            to.localRotation = localRotation;
            to.localScale = localScale;
        }
    }

    /// <summary>
    /// UI sits on an overlay canvas: its position is in screen pixels and its rect is centred on
    /// it, sizeDelta wide and high.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        internal bool Contains(Vector2 p)
        {
            Vector3 c = position;
            return Math.Abs(p.x - c.x) <= sizeDelta.x / 2 && Math.Abs(p.y - c.y) <= sizeDelta.y / 2;
        }

        internal override void CopyTo(Transform to)
        {
            base.CopyTo(to);
            ((RectTransform)to).sizeDelta = sizeDelta;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// With an overlay canvas the camera is null and the point is in screen pixels.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
