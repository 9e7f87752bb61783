// Stand-in for Unity's object model (no Unity here): Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject and the attributes the scripts carry.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name = "";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        /// <summary>Destroyed at the end of the frame, as the engine does.</summary>
        public static void Destroy(Object o) { if (!(o is null)) Engine.destroyQueue.Add(o); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent); }

        /// <summary>
        /// Only components are searched, so a GameObject type gives null in this stub. Unity also
        /// finds active GameObjects.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.components)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) return t;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform;

        public GameObject(string name = "GameObject", params System.Type[] types)
        {
            this.name = name;
            bool rect = types.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (System.Type t in types) if (t != typeof(RectTransform)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) Engine.Activate(this);
            if (wasActive && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(System.Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                RectTransform r = new RectTransform();
                r.CopyPlaceFrom(transform);
                components.Remove(transform);
                Engine.components.Remove(transform);
                transform = r;
                Attach(r);
                return r;
            }
            Component c = (Component)System.Activator.CreateInstance(type);
            Attach(c);
            if (Engine.loaded && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        /// <summary>
        /// Ancestors are searched whether active or not in this stub. Unity's GetComponentInParent
        /// without includeInactive returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs in this stub. Unity's CreateInstance also calls Awake and
        /// OnEnable on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class SerializeField : System.Attribute { }
    public class HideInInspector : System.Attribute { }
    /// <summary>
    /// The type is discarded and AddComponent never reads this attribute. In Unity, adding a script
    /// that carries it also adds the required component.
    /// </summary>
    public class RequireComponent : System.Attribute { public RequireComponent(System.Type type) { } }
    public class TextAreaAttribute : System.Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class CreateAssetMenuAttribute : System.Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
