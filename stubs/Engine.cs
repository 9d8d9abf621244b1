/*
 * Stand-in for the Unity engine's object model and player loop (UnityEngine): Object, GameObject,
 * Component, Transform, Behaviour, MonoBehaviour with its messages, coroutines and Invoke, and the
 * part that a host drives (Engine): scenes registered by index, the frame loop (FixedUpdate every
 * 0.02 s of game time, then Update) and a log of what a player would see or hear that no text shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects and components sit in one static list that Engine walks frame by frame: FixedUpdate,
    /// then Update, then Invoke calls that are due, coroutines, tweens, animations and the end of
    /// input, and a scene that was asked for is built only after all of these. Build and Clone hold
    /// a loading flag while they make objects, so that Awake and OnEnable wait until the whole
    /// hierarchy exists.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original);
        }

        /// <summary>
        /// Destruction takes effect at once, so the object equals null straight after the call and
        /// no OnDestroy message is sent; Unity waits until the end of the current frame and then
        /// sends OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        internal bool inScene = true;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf) return false;
                return transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!Engine.loading && transform.root.gameObject.inScene) Engine.Log((value ? "shown: " : "hidden: ") + Engine.Path(transform));
            Engine.Changed(this, was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (!Engine.loading && activeInHierarchy) Engine.Enable(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeSelf) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Every ancestor is searched, inactive ones too, starting with this object; Unity's
        /// GetComponentInParent without its includeInactive argument returns only components on
        /// active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // What the engine does when the component's object becomes active.
        internal virtual void OnEngineEnable()
        {
        }

        internal virtual Component CloneTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        /// <summary>
        /// A public field here, so one axis can be assigned in place, as DOLocalMoveY does; in
        /// Unity localPosition is a property, and assigning one axis of the copy it returns does
        /// not compile.
        /// </summary>
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform root => parent == null ? this : parent.root;

        // Finds a child by name, or a descendant by a path such as "Coin/CoinTxt"; inactive ones too.
        public Transform Find(string n)
        {
            Transform found = this;
            foreach (string part in n.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null) return null;
            }
            return found;
        }

        /// <summary>
        /// The local position and scale stay as they were; Unity's SetParent keeps the world
        /// position by default and changes localPosition to do so.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            else gameObject.inScene = true;
            Engine.Changed(gameObject, was);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it sends no OnEnable or OnDisable, unlike Unity, where changing
        /// enabled sends them at once.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (co.routine == routine) co.done = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
        }

        internal override Component CloneTo(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CloneTo(owner);
            copy.awoken = copy.started = copy.onEnabled = false;
            return copy;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal float resumeAt;
        internal long frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // The host's side of the engine: it registers the scenes, runs the frames and reads the log.
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        public const float frameTime = 0.02f;
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<string> log = new List<string>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static bool loading;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int pendingScene = -1;
        static long frames;

        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy).ToList();

        // Takes an object out of the scene, as a prefab asset is: its clones join the scene.
        public static GameObject Prefab(GameObject go)
        {
            go.inScene = false;
            return go;
        }

        public static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        public static void Log(string line)
        {
            log.Add(line);
        }

        // Everything goes, kept objects too, and the clock starts again.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Destroy(go);
            coroutines.Clear();
            invokes.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            log.Clear();
            Input.EndFrame();
            quit = false;
            pendingScene = -1;
            frames = 0;
            Time.time = 0;
        }

        internal static void LoadScene(int index)
        {
            pendingScene = index;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frameTime) && !quit; i++) Frame();
        }

        /// <summary>
        /// FixedUpdate runs exactly once per frame, with deltaTime equal to frameTime, so Run(1)
        /// gives 50 frames and 50 FixedUpdate calls; Unity runs FixedUpdate zero or more times in a
        /// frame, depending on how long the frame took.
        /// </summary>
        public static void Frame()
        {
            frames++;
            Time.time = (float)(frames * (double)frameTime);
            Time.deltaTime = frameTime;
            foreach (MonoBehaviour b in Live())
            {
                if (b.gameObject.activeInHierarchy) Send(b, "FixedUpdate");
            }
            foreach (MonoBehaviour b in Live())
            {
                if (b.gameObject.activeInHierarchy) Send(b, "Update");
            }
            foreach (Invocation inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Send(inv.owner, inv.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && (!co.owner || !co.owner.gameObject.activeInHierarchy)) co.done = true;
                if (co.done) coroutines.Remove(co);
                else if (Ready(co)) Step(co);
            }
            DG.Tweening.DOTween.Update(frameTime);
            foreach (Animation anim in Objects.SelectMany(o => o.components.OfType<Animation>()).ToList())
            {
                anim.Advance(frameTime);
            }
            Input.EndFrame();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.persistent).ToList()) Destroy(go);
                Build(scenes[index]);
                Log("scene " + index + " loaded");
            }
        }

        // Builds objects as a scene holds them: their Awake and OnEnable run once all are made.
        public static void Build(Action builder)
        {
            int first = objects.Count;
            loading = true;
            try
            {
                builder();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
            {
                if (go.activeInHierarchy) Wake(go);
            }
        }

        // Live behaviours get Start before their first FixedUpdate or Update.
        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started && b.awoken && b.enabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            return live.Where(b => !b.destroyed && b.enabled && b.started && b.gameObject.activeInHierarchy).ToList();
        }

        internal static void Changed(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (loading || now == wasActive) return;
            if (now) Wake(go);
            else Sleep(go);
        }

        static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!c.destroyed && go.activeInHierarchy) Enable(c);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeInHierarchy) Wake(child.gameObject);
            }
        }

        internal static void Enable(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
            {
                c.OnEngineEnable();
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnabled && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.onEnabled).ToList())
            {
                b.onEnabled = false;
                Send(b, "OnDisable");
                foreach (Coroutine co in coroutines.Where(co => co.owner == b)) co.done = true;
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                Kill(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.onEnabled) Send(b, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            loading = true;
            GameObject copy = Copy(source, null, map);
            loading = false;
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    }
                }
            }
            if (copy.activeInHierarchy) Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) go.transform.SetParent(parent);
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component k = c.CloneTo(go);
                go.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _:
                    return Time.time >= co.resumeAt;
                case Coroutine inner:
                    return inner.done;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return frames > co.frame;
            }
        }

        static void Step(Coroutine co)
        {
            co.frame = frames;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                LogException(co.owner.GetType().Name + " coroutine", e);
                return;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            else if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
        }

        // Calls a message such as Update or a method named in Invoke, as the engine does by name.
        internal static void Send(Object target, string method)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, method)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(type.Name + "." + method, e.InnerException);
            }
        }

        public static void LogException(string where, Exception e)
        {
            Log("exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
        }
    }
}
