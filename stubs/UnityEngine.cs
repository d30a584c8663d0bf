// Stand-in for the Unity engine (UnityEngine): objects, components, the frame loop, input, maths and
// PlayerPrefs, with only the members the game's scripts call and the few the host drives them with.
// Nothing is rendered, no sound is output and no physics is simulated: the host delivers contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it runs one frame per call, the way the player loop would.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static double time;
        internal static int frame;

        /// <summary>
        /// Only Update and OnGUI messages are sent; unlike Unity's player loop, no FixedUpdate or
        /// LateUpdate is ever called.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            Input.NextFrame();
            StartNew();
            Each("Update");
            foreach (var r in routines.ToArray()) {
                if (routines.Contains(r) && r.frame < frame && time >= r.until && !r.Step()) routines.Remove(r);
            }
            foreach (var a in Behaviours<Animator>()) {
                if (a.enabled && a.gameObject.activeInHierarchy) a.Advance(Time.deltaTime);
            }
            GUILayout.labels.Clear();
            Each("OnGUI");
            foreach (var g in destroyed.ToArray()) Remove(g);
            destroyed.Clear();
        }

        // Forgets every object, coroutine, saved value and service state: a fresh start of the game.
        public static void Reset()
        {
            foreach (var g in GameObject.all.ToArray()) Remove(g);
            destroyed.Clear();
            time = frame = 0;
            Input.held = false;
            Input.NextFrame();
            PlayerPrefs.DeleteAll();
            SceneManager.active = default;
            Social.Active = new SocialPlatforms.GameCenter.GameCenterPlatform();
            Advertisements.Advertisement.ready = true;
            Advertisements.Advertisement.outcome = Advertisements.ShowResult.Finished;
        }

        // Behaviours added since the last frame: all Awake and OnEnable first, then Start.
        static void StartNew()
        {
            while (true) {
                var fresh = Behaviours<MonoBehaviour>().Where(b => !b.awoken && b.gameObject.activeInHierarchy).ToList();
                foreach (var b in fresh) {
                    b.awoken = true;
                    Call(b, "Awake");
                    if (b.enabled) Call(b, "OnEnable");
                }
                var starting = Behaviours<MonoBehaviour>().Where(b => b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy).ToList();
                if (fresh.Count == 0 && starting.Count == 0) return;
                foreach (var b in starting) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void Each(string method)
        {
            foreach (var b in Behaviours<MonoBehaviour>()) {
                if (b.started && b.enabled && b.gameObject.alive && b.gameObject.activeInHierarchy) Call(b, method);
            }
        }

        static List<T> Behaviours<T>() => GameObject.all.SelectMany(g => g.components.OfType<T>()).ToList();

        // Calls a script's message method by name, whatever its access, as the engine does.
        internal static void Call(object target, string method, object arg = null)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            object result = null;
            try {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            } catch (TargetInvocationException e) {
                // The script's own exception propagates and aborts the rest of the frame, whereas
                // Unity logs an exception from a message and carries on.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        }

        internal static void Remove(GameObject root)
        {
            var tree = root.Tree().ToList();
            root.transform.parent = null;
            foreach (var g in tree) {
                g.alive = false;
                GameObject.all.Remove(g);
            }
            Stop(tree);
        }

        internal static void Stop(List<GameObject> tree) => routines.RemoveAll(r => tree.Contains(r.owner.gameObject));
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator body;
        public double until;
        public int frame;

        // Runs the body to its next yield; false once it has ended.
        public bool Step()
        {
            frame = Engine.frame;
            if (!body.MoveNext()) return false;
            until = body.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
            return true;
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only GameObjects can be cloned; passing a component fails the cast. Children are not
            // copied. Components are shallow copies whose references still point to the original
            // objects, whereas Unity clones the hierarchy and remaps internal references.
            var source = (GameObject)(Object)original;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components) copy.components.Add(c.CopyTo(copy));
            return (T)(Object)copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Destroying a component does nothing here; Unity would remove it.
            if (obj is GameObject g) Engine.destroyed.Add(g);
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, alive = true;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            all.Add(this);
            foreach (var t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        // Deactivating stops the coroutines below; reactivating calls OnEnable again.
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was == activeInHierarchy) return;
            var tree = Tree().ToList();
            // No OnDisable is sent on deactivation, unlike Unity.
            if (!value) {
                Engine.Stop(tree);
                return;
            }
            foreach (var b in tree.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) {
                if (b.awoken && b.enabled) Engine.Call(b, "OnEnable");
            }
        }

        public Component AddComponent(Type type)
        {
            // Unlike Unity, AddComponent calls neither Awake nor OnEnable; StartNew calls them on
            // the next frame.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// The transform is not in components, so GetComponent&lt;Transform&gt;() gives null here,
        /// unlike Unity.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // This object and its active children, in hierarchy order.
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SendMessage(string methodName, object value = null)
        {
            // With no receiver nothing happens, whereas Unity's default SendMessage logs an error.
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) Engine.Call(c, methodName, value);
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component CopyTo(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour b) b.awoken = b.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled {
            get => on;
            set {
                if (on == value) return;
                on = value;
                // Disabling sends no OnDisable, unlike Unity.
                if (value && this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) Engine.Call(b, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs to the first yield now; the loop resumes it after each frame's Update.
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, body = routine };
            if (r.Step()) Engine.routines.Add(r);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Position, rotation and scale, each relative to the parent; world values are derived from them.
    /// </summary>
    public class Transform : Component
    {
        Transform up_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // Keeps the local values, as SetParent(parent, false) does.
        public Transform parent {
            get => up_;
            set {
                up_?.children.Remove(this);
                up_ = value;
                value?.children.Add(this);
            }
        }

        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), Vector3.Inverse(parent.lossyScale));
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class RectTransform : Transform
    {
    }

    public static class Time
    {
        // The loop's fixed step: 50 frames a second.
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// The host sets the pointer's screen position and whether button 0 is held before each frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool held;
        static bool was, down, up;

        internal static void NextFrame()
        {
            down = held && !was;
            up = !held && was;
            was = held;
        }

        /// <summary>
        /// The button number is ignored: every button reads the single held flag.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButtonUp(int button) => up;
    }

    /// <summary>
    /// An orthographic camera over a 720 x 1280 pixel screen.
    /// </summary>
    public class Camera : Behaviour
    {
        const float width = 720, height = 1280;
        public float orthographicSize = 5;

        public static Camera main => GameObject.all.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float unitsPerPixel => 2 * orthographicSize / height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            // The camera's rotation is ignored here, unlike Unity.
            return new Vector3(c.x + (position.x - width / 2) * unitsPerPixel, c.y + (position.y - height / 2) * unitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / unitsPerPixel + width / 2, (position.y - c.y) / unitsPerPixel + height / 2, position.z - c.z);
        }
    }

    /// <summary>
    /// An in-memory store; a fresh start (Engine.Reset or DeleteAll) empties it.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and are lost when the process ends, while Unity saves
        /// PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();

        public static int GetInt(string key) => store.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static string GetString(string key) => store.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => store[key] = value;
        public static void SetString(string key, string value) => store[key] = value;
        public static bool HasKey(string key) => store.ContainsKey(key);
        public static void DeleteAll() => store.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// States without transitions: CrossFade and Play switch the current state and restart its time. The host
    /// sets a state's clip length (1 s when not set) and the method an event at the end of its clip sends.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
        public readonly Dictionary<string, string> events = new Dictionary<string, string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "";
        float time;

        /// <summary>
        /// Gives string.GetHashCode rather than Unity's hash, so its values only agree within one
        /// process.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, time / length);

        float length => lengths.TryGetValue(state, out var l) ? l : 1;

        internal void Advance(float deltaTime)
        {
            bool playing = time < length;
            time += deltaTime;
            if (playing && time >= length && events.TryGetValue(state, out var method)) gameObject.SendMessage(method);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
        public bool IsName(string name) => state == name;
    }

    /// <summary>
    /// Holds a velocity that forces change; nothing moves it.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        // A force acts for one step, as the engine's default force mode does.
        public void AddForce(Vector2 force) => velocity += force * (Time.deltaTime / mass);
    }

    public enum RigidbodyConstraints2D
    {
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
        public Vector2 point;
    }

    /// <summary>
    /// A contact the host delivers: the other object and where it was touched.
    /// </summary>
    public class Collision2D
    {
        public Collision2D(GameObject other, Vector2 normal, Vector2 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { normal = normal, point = point } };
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint2D[] contacts { get; }
    }

    public class SpringJoint2D : Behaviour
    {
        public float frequency;
    }

    /// <summary>
    /// Records the clips it played; a disabled source plays nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            if (enabled && gameObject.activeInHierarchy) played.Add(clip);
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class LineRenderer : Component
    {
        public readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class GUIStyle
    {
    }

    public static class GUILayout
    {
        // What OnGUI drew this frame.
        public static readonly List<string> labels = new List<string>();
        public static void Label(string text, GUIStyle style) => labels.Add(text);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are discarded, while Unity's RangeAttribute keeps them.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
