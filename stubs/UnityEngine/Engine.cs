// Stand-in for the Unity engine's player loop (no Unity here): wakes the scene, runs frames,
// destroys at the end of a frame, clones objects and quits. The start program drives it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by this fixed step, unlike Unity, where deltaTime is
        /// measured from real frame times.
        /// </summary>
        public static float deltaTime = 1f / 60f;
        public static bool loaded;
        public static bool quit;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Object> destroyQueue = new List<Object>();
        static Dictionary<System.Type, int> order = new Dictionary<System.Type, int>();
        static Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>The scene's script execution order: lower runs first, 0 by default.</summary>
        public static void SetOrder(System.Type type, int value) { order[type] = value; }

        /// <summary>Called once the scene is built and wired: Awake on every active object.</summary>
        public static void LoadScene()
        {
            loaded = true;
            foreach (Component c in Sorted()) if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        public static void Frame()
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            // Components added during this frame are not started yet, so one sorted list serves every phase.
            List<Component> frame = Sorted();
            foreach (Component c in frame)
                if (c is Behaviour b && Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (Component c in frame) if (c is Behaviour b && Live(b) && b.started) Send(b, "Update");
            foreach (Component c in frame) if (c is Behaviour b && Live(b) && b.started) Send(b, "LateUpdate");
            FlushDestroyed();
            Input.EndFrame();
        }

        /// <summary>Application.Quit: OnApplicationQuit everywhere, then the preferences are written.</summary>
        public static void Quit()
        {
            if (quit) return;
            // Unlike Unity, no OnDisable or OnDestroy follows on quitting; the scene objects are
            // left alive.
            foreach (Component c in Sorted()) if (c is Behaviour b && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            quit = true;
        }

        /// <summary>Every object of the scene, for the start program to find them by name.</summary>
        public static IReadOnlyList<GameObject> sceneObjects { get { return objects; } }

        /// <summary>Unloads the scene: every object is destroyed at once.</summary>
        public static void Reset()
        {
            // Unlike a Unity scene unload, this marks objects destroyed without sending OnDisable
            // or OnDestroy to any script.
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); destroyQueue.Clear();
            loaded = quit = false;
        }

        static bool Live(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        static List<Component> Sorted()
        {
            return components.OrderBy(c => order.TryGetValue(c.GetType(), out int o) ? o : 0).ToList();
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!loaded) return;
            foreach (Component c in Subtree(go).SelectMany(g => g.components).ToList())
            {
                if (!(c is Behaviour b) || !c.gameObject.activeInHierarchy) continue;
                if (!b.awoken) Awaken(b);
                else if (b.enabled) Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in Subtree(go).SelectMany(g => g.components).ToList())
                if (c is Behaviour b && b.awoken && b.enabled) Send(b, "OnDisable");
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform t in go.transform)
                foreach (GameObject g in Subtree(t.gameObject)) yield return g;
        }

        /// <summary>Calls a message method if the script has one; an exception is logged, as the engine does.</summary>
        internal static void Send(Component c, string message)
        {
            System.Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (System.Type t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogError(type.Name + "." + message + ": " + e.InnerException); }
        }

        static void FlushDestroyed()
        {
            List<Object> queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object o in queue)
            {
                if (o.destroyed) continue;
                if (o is GameObject go)
                {
                    go.transform.SetParent(null, false);
                    foreach (GameObject g in Subtree(go).ToList()) Kill(g);
                }
                else if (o is Component c) { c.gameObject.components.Remove(c); Drop(c); }
                else o.destroyed = true;
            }
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.components.ToList()) Drop(c);
            objects.Remove(g);
            g.destroyed = true;
        }

        static void Drop(Component c)
        {
            // Only OnDestroy is sent here, whereas Unity first sends OnDisable to a destroyed
            // behaviour that was enabled on an active object.
            if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
            c.destroyed = true;
            components.Remove(c);
        }

        /// <summary>Clones a GameObject tree with its components, re-pointing references that lie inside it.</summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject root = original is Component oc ? oc.gameObject : original as GameObject;
            if (root == null) return (T)CopyValue(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CloneTree(root, map, pairs);
            copy.name = root.name + "(Clone)";
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            copy.transform.SetParent(parent, false);
            if (loaded && copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject g, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject n = new GameObject(g.name, g.transform is RectTransform ? new[] { typeof(RectTransform) } : new System.Type[0]);
            n.active = g.active;
            map[g] = n;
            map[g.transform] = n.transform;
            pairs.Add((g.transform, n.transform));
            foreach (Component c in g.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)System.Activator.CreateInstance(c.GetType());
                n.Attach(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in g.transform)
                CloneTree(child.gameObject, map, pairs).transform.SetParent(n.transform, false);
            return n;
        }

        static readonly HashSet<string> engineFields = new HashSet<string> { "gameObject", "destroyed", "awoken", "started", "parentTransform", "children" };

        /// <summary>
        /// Every instance field is copied, private and non-serialized ones included, apart from
        /// readonly fields, unlike Unity's Instantiate, which carries over only serialized fields.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (System.Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!(from is Component && engineFields.Contains(f.Name)) && !f.IsInitOnly)
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            System.Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is System.Delegate || v is System.Type || v is MemberInfo || depth > 30) return v;
            if (!t.IsValueType && map.TryGetValue(v, out object done)) return done;
            if (v is System.Array a)
            {
                System.Array na = (System.Array)a.Clone();
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = n;
            for (System.Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
            return n;
        }
    }
}
