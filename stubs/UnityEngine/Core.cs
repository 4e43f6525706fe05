// Stand-in for the Unity engine's object model (UnityEngine): game objects, components,
// behaviours and their lifecycle messages, transforms, coroutines and the frame loop that the
// host runs. Rules: shared/design.md, "The engine stand-in".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped here; Unity draws it above the field in the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        public string name;
        /// <summary>
        /// Any non-null reference tests true here; Unity's check also gives false once the object
        /// has been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = !Engine.loading;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => inScene && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        /// <summary>
        /// An undefined tag just gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public override string ToString() => name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, enableSent, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                OnEnabledChanged();
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value && !enableSent) { enableSent = true; Engine.Send(this, "OnEnable"); }
                else if (!value && enableSent) { enableSent = false; Engine.Send(this, "OnDisable"); }
            }
        }

        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log($"Coroutine couldn't be started because {gameObject.name} is inactive");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopAllCoroutines() => Engine.StopAll(this);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position; Quaternion r = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
            if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
        }

        public Vector3 position
        {
            // World position combines only the parent's offset and rotation; there is no scale, so
            // unlike in Unity a scaled parent does not stretch child positions.
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position);
        }
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        internal IEnumerable<Transform> Children => children;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal double? resumeAt;
        internal bool realtime, done;
        internal int frame;
        internal Coroutine waitFor;
    }

    public class YieldInstruction { }
    /// <summary>
    /// Step does not special-case this type, so a coroutine that yields it resumes on the next
    /// frame after Update; Unity resumes it at the end of the same frame.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
        public static float timeScale = 1f;
        public static double time, unscaledTime;
        public static int frameCount;
    }

    public static class Debug
    {
        public static readonly List<string> log = new List<string>();
        public static readonly List<Exception> exceptions = new List<Exception>();
        /// <summary>
        /// Messages are only kept in log and never printed, unlike Unity's console.
        /// </summary>
        public static void Log(object message) => log.Add(message?.ToString());

        /// <summary>As in Unity, a script's exception is logged and the frame goes on.</summary>
        public static void LogException(Exception e)
        {
            exceptions.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    /// <summary>
    /// The host's side of the engine: loading a scene, running frames, finding objects.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        public static event Action reset;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Empties the world and starts loading a scene: objects made now wake at Load.</summary>
        public static void BeginLoad()
        {
            objects.Clear();
            coroutines.Clear();
            Time.timeScale = 1f; Time.time = Time.unscaledTime = 0; Time.deltaTime = 0; Time.frameCount = 0;
            Debug.log.Clear();
            Debug.exceptions.Clear();
            reset?.Invoke();
            loading = true;
        }

        /// <summary>Ends loading: Awake for every component in the active hierarchy, then OnEnable.</summary>
        public static void Load()
        {
            loading = false;
            foreach (var o in objects) o.inScene = true;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>().ToList();
            foreach (var b in live)
                if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in live)
                if (b.awoken && b.enabled && !b.enableSent && b.gameObject.activeInHierarchy) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);
        public static IEnumerable<GameObject> All => objects;
        public static IEnumerable<T> FindAll<T>() => objects.SelectMany(o => o.components).OfType<T>();

        public static void Run(float seconds, float frame = 0.02f)
        {
            for (int i = 0; i < (int)Math.Round(seconds / frame); i++) Frame(frame);
        }

        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            foreach (var b in Live().ToList())
                if (!b.started && IsLive(b)) { b.started = true; Send(b, "Start"); }
            // Only Start and Update are sent each frame; FixedUpdate and LateUpdate, which Unity
            // also calls, never run here.
            foreach (var b in Live().ToList())
                if (b.started && IsLive(b)) Send(b, "Update");
            foreach (var a in FindAll<AI.NavMeshAgent>().ToList()) a.Move(Time.deltaTime);
            // Triggers are checked once per frame after Update; Unity handles them in its fixed
            // physics step, which comes before Update.
            Physics.UpdateTriggers();
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                bool ready = c.waitFor != null ? c.waitFor.done
                    : c.resumeAt is double at ? (c.realtime ? Time.unscaledTime : Time.time) >= at - 1e-6
                    : Time.frameCount > c.frame;
                if (ready) Step(c);
            }
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>();
        static bool IsLive(Behaviour b) => b.enabled && b.awoken && b.gameObject.activeInHierarchy;

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Stop(c); return; }
            c.waitFor = c.routine.Current as Coroutine;
            c.resumeAt = null; c.realtime = false; c.frame = Time.frameCount;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
                case WaitForSecondsRealtime r: c.realtime = true; c.resumeAt = Time.unscaledTime + r.seconds; break;
            }
        }

        static void Stop(Coroutine c) { c.done = true; coroutines.Remove(c); }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner).ToList()) Stop(c);
        }

        internal static void Wake(Component c)
        {
            if (c is not Behaviour b) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enableSent && b.gameObject.activeInHierarchy) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (go.activeInHierarchy) Wake(c);
            foreach (var child in go.transform.Children.ToList())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in coroutines.Where(c => c.owner.gameObject == go).ToList()) Stop(c);
            foreach (var b in go.components.OfType<Behaviour>().ToList())
                if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
            foreach (var child in go.transform.Children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
                messages[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
