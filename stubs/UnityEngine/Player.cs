// Stand-in for the Unity engine's player loop (not Unity's code): scenes built by registered builders,
// frames at a fixed 1/60 s step (Start, Update, coroutines, physics, deferred destroys, scene load),
// cloning, and the input that host/ and tests feed in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<MonoBehaviour> pendingAwake;
        static string pendingScene;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static bool mouseUp;
        internal static Vector3 mousePosition;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static int Errors;

        public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Clears every object, coroutine and input: a fresh start for host/ and tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToList()) DestroyNow(go);
            coroutines.Clear(); destroyQueue.Clear(); touching.Clear(); keysDown.Clear(); OpenedUrls.Clear();
            pendingScene = null; mouseUp = false; QuitRequested = false; Errors = 0;
            Time.frameCount = 0; Time.time = 0;
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) { Debug.Log("Scene '" + name + "' couldn't be loaded"); return; }
            foreach (GameObject go in roots.Where(r => !r.keep).ToList()) DestroyNow(go);
            Application.loadedLevelName = name;
            Console.WriteLine("scene: " + name);
            pendingAwake = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                List<MonoBehaviour> awake = pendingAwake;
                pendingAwake = null;
                Awake(awake);
            }
        }

        internal static void LoadAtEndOfFrame(string name) { pendingScene = name; }

        public static void Tap(float x, float y) { mousePosition = new Vector3(x, y, 0); mouseUp = true; }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>Takes a built object out of the scene, so it serves only as a prefab to clone.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            go.isPrefab = true;
            return go;
        }

        public static void Run(float seconds) { for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Step(); }

        public static void Step()
        {
            foreach (MonoBehaviour b in SceneComponents<MonoBehaviour>(true).Where(b => !b.started).ToList())
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            }
            foreach (MonoBehaviour b in SceneComponents<MonoBehaviour>(true).Where(b => b.started).ToList())
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.owner == null) { coroutines.Remove(c); continue; }
                if (!c.Ready()) continue;
                try { c.Step(); }
                catch (Exception e) { coroutines.Remove(c); Report(e); }
            }
            // Physics runs once per frame, after Update and the coroutines, with the frame's 1/60
            // s step, where Unity steps physics at its own fixed rate before Update.
            Physics();
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; Load(s); }
            mouseUp = false;
            keysDown.Clear();
            Time.frameCount++;
            Time.time += Time.deltaTime;
        }

        static void Physics()
        {
            List<Collider2D> colliders = SceneComponents<Collider2D>(false).ToList();
            foreach (Rigidbody2D body in SceneComponents<Rigidbody2D>(false).ToList())
            {
                if (body.isKinematic) continue;
                // Unlike Unity, gravity has no scale setting and solid colliders do not stop a
                // body; a body only falls, moves and meets triggers.
                body.velocity += new Vector2(0, -9.81f * Time.deltaTime);
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                foreach (Collider2D own in body.gameObject.components.OfType<Collider2D>())
                {
                    foreach (Collider2D trigger in colliders.Where(t => t.isTrigger && t.gameObject != body.gameObject))
                    {
                        // Only OnTriggerEnter2D is sent, and only to the moving body's scripts;
                        // Unity also sends it to the trigger's scripts and sends stay and exit
                        // messages.
                        if (!own.Overlaps(trigger)) { touching.Remove((own, trigger)); continue; }
                        if (!touching.Add((own, trigger))) continue;
                        foreach (MonoBehaviour m in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                        {
                            MethodInfo method = m.GetType().GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                            if (method != null) Call(m, method, trigger);
                        }
                    }
                }
            }
        }

        /// <summary>Components of the scene's objects, depth first; only those of active objects unless all is set.</summary>
        internal static IEnumerable<T> SceneComponents<T>(bool all)
        {
            return roots.ToList().SelectMany(r => r.transform.Tree())
                .Where(t => all || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.ToList()).OfType<T>();
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) Call(c, m);
        }

        internal static void Call(Component c, MethodInfo m, params object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e) { Errors++; Console.WriteLine("Exception: " + e); }

        internal static void Awake(IEnumerable<Component> components)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (pendingAwake != null) { pendingAwake.Add(b); continue; }
                if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Tree().Reverse())
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Like Unity's serializer: public List and array fields of a script are never null.</summary>
        internal static void InitFields(Component c)
        {
            foreach (FieldInfo f in Serialized(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Non-public fields of types in the same assembly as Player also count as
                    // serialized here, so Clone copies them and InitFields fills them, while Unity
                    // needs SerializeField for a private field.
                    if (f.IsNotSerialized || (!f.IsPublic && t.Assembly != typeof(Player).Assembly)) continue;
                    yield return f;
                }
            }
        }

        /// <summary>Instantiate: copies the tree with its components; references inside the tree point at the copies.</summary>
        internal static GameObject Clone(GameObject original, Vector3? position = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                // Instances of plain classes are shared between the original and the copy here,
                // while Unity copies serializable ones by value.
                foreach (FieldInfo f in Serialized(pair.Key.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                InitFields((Component)pair.Value);
            }
            if (position.HasValue) copy.transform.position = position.Value;
            Awake(copy.transform.Tree().SelectMany(t => t.gameObject.components));
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            if (parent != null) go.transform.SetParent(parent, false);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
