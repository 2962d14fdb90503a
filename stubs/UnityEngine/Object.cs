// Stand-in for the Unity engine (not Unity's code): objects, components and scripts, with only the
// members the game's scripts and host/ call. Frames, scenes and physics are run by Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Player.destroyQueue.Add((obj, Time.time + t)); }
        /// <summary>
        /// Marks the root of the given object's tree as kept, whereas Unity keeps only root objects
        /// and warns when given a child on its own.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { GameObject go = obj as GameObject ?? (obj as Component)?.gameObject; go.transform.root.gameObject.keep = true; }
        /// <summary>
        /// Only GameObjects can be cloned here; any other Object fails the cast, while Unity also
        /// clones components and assets.
        /// </summary>
        public static Object Instantiate(Object original) { return Player.Clone((GameObject)original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = Player.Clone((GameObject)original, position);
            go.transform.rotation = rotation;
            return go;
        }
        public static Object FindObjectOfType(Type type) { return Player.SceneComponents<Component>(false).FirstOrDefault(type.IsInstanceOfType); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Player.SceneComponents<T>(false).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, isPrefab;
        bool _active = true;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Player.roots.Add(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform))) Attach((Component)Activator.CreateInstance(t, true));
            Player.Awake(components);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Player.InitFields(c);
            return c;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null ? !isPrefab : transform.parent.gameObject.activeInHierarchy); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            List<MonoBehaviour> inside = transform.Tree().SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().ToList();
            if (value) Player.Awake(inside);
            else Player.coroutines.RemoveAll(c => inside.Contains(c.owner));
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            Player.Awake(new Component[] { c });
            return c;
        }

        public void SendMessage(string methodName)
        {
            bool found = false;
            foreach (Component c in components.ToList())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null) continue;
                found = true;
                Player.Call(c, m);
            }
            if (!found) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Animation animation { get { return gameObject.animation; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 position
        {
            // Rotation is ignored: the world position is the parent's position plus the local
            // position scaled by the parent's lossy scale, where Unity also applies the parent's
            // rotation.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                Vector3 s = _parent.lossyScale, d = value - _parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }
        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (_parent != null) _parent.children.Remove(this); else Player.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else Player.roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }

        internal IEnumerable<Transform> Tree() { return new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree())); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, sizeDelta, offsetMax, offsetMin;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = this };
            Player.coroutines.Add(c);
            try { c.Step(); }
            catch { Player.coroutines.Remove(c); throw; }
            return c;
        }

        public void StopAllCoroutines() { Player.coroutines.RemoveAll(c => c.owner == (object)this); }

        /// <summary>
        /// Runs as a coroutine, so StopAllCoroutines cancels it too, while in Unity an Invoke is
        /// cancelled by CancelInvoke and not by StopAllCoroutines.
        /// </summary>
        public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time)); }
        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Player.Call(this, GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        object wait;
        int frame;
        float resumeAt;

        internal void Step()
        {
            if (!routine.MoveNext()) { done = true; Player.coroutines.Remove(this); return; }
            wait = routine.Current;
            frame = Time.frameCount;
            resumeAt = Time.time + ((wait as WaitForSeconds)?.seconds ?? 0f);
        }

        internal bool Ready()
        {
            if (wait is Coroutine c) return c.done;
            if (wait is WWW w) return w.isDone;
            // Any other wait, WaitForEndOfFrame and null included, resumes no earlier than the
            // next frame; Unity resumes WaitForEndOfFrame at the end of the same frame.
            return Time.frameCount > frame && Time.time >= resumeAt - 1e-4f;
        }
    }
}
