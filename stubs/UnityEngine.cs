// Stand-in for the Unity engine: objects, components, transforms, the boxes that stand for the missing
// art, triggers, raycasts, nav agents and the frame loop that the host drives through Engine.Frame.
// No rendering and no rigid-body dynamics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only GameObjects can be cloned here, because any other Object fails the cast; Unity
            // also clones a component and returns the copy's matching component.
            GameObject clone = Engine.Clone((GameObject)original, null);
            clone.name += "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Only components are searched, so asking for GameObject or an asset type such as Material
        /// gives an empty array, where Unity returns those objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            components.Add(transform = new Transform { gameObject = this });
            Engine.Objects.Add(this);
        }
        internal GameObject(GameObject original, Transform parent) : this(original.name)
        {
            tag = original.tag;
            layer = original.layer;
            activeSelf = original.activeSelf;
            components.Clear();
            components.AddRange(original.components.Select(c => c.CloneTo(this)));
            transform = (Transform)components[0];
            transform.SetParentRaw(parent);
        }

        /// <summary>
        /// Only the flag changes, and a newly active behaviour's Awake waits for the next
        /// Engine.Frame, whereas Unity runs Awake and OnEnable inside SetActive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake inside AddComponent on an active object; here it waits for the next
            // Engine.Frame, so fields set right after AddComponent are already in place when Awake
            // runs.
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                t.TakePlaceOf(transform);
                components[0] = transform = t;
            }
            else components.Add(component);
            return component;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        internal virtual Component CloneTo(GameObject owner)
        {
            // MemberwiseClone keeps every reference as it was, so a cloned behaviour still points
            // at the original's objects; Unity's Instantiate redirects references inside the
            // cloned hierarchy to the copies.
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal override Component CloneTo(GameObject owner)
        {
            MonoBehaviour clone = (MonoBehaviour)base.CloneTo(owner);
            clone.awoken = clone.started = false;
            return clone;
        }
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void SetParentRaw(Transform parent) => _parent = parent;
        internal void TakePlaceOf(Transform old)
        {
            (_parent, localPosition, localRotation, localScale) = (old._parent, old.localPosition, old.localRotation, old.localScale);
            foreach (GameObject o in Engine.Objects)
                if (o.transform._parent == old) o.transform._parent = this;
        }

        /// <summary>A new parent keeps the world pose.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                _parent = value;
                position = p;
                rotation = r;
                localScale = value == null ? s : Vector3.Divide(s, value.lossyScale);
            }
        }
        public void SetParent(Transform p) => parent = p;
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition);
            set => localPosition = _parent == null ? value : Vector3.Divide(Quaternion.Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;
        public void Rotate(Vector3 eulers, Space relativeTo) =>
            rotation = relativeTo == Space.World ? Quaternion.Euler(eulers) * rotation : rotation * Quaternion.Euler(eulers);
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            if ((worldPosition - position).sqrMagnitude > 0) rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        /// <summary>
        /// The getter copies the array but not the materials, so the same Material objects come
        /// back, where Unity's materials getter gives per-renderer instances.
        /// </summary>
        public Material[] materials { get => (Material[])_materials.Clone(); set => _materials = (Material[])value.Clone(); }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class Collider : Component
    {
        /// <summary>
        /// An axis-aligned box centred on the position, with the lossy scale as its size and
        /// rotation ignored; Unity's collider bounds follow the collider's shape and rotation.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>The nearest active collider on a layer in the mask that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask >> c.gameObject.layer & 1) == 0) continue;
                // near starts at 0, so a ray that begins inside a box hits it at distance 0;
                // Unity's Raycast does not detect a collider that contains its origin.
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], lo = c.bounds.min[i], hi = c.bounds.max[i];
                    if (d == 0) { if (o < lo || o > hi) far = -1; continue; }
                    near = Math.Max(near, Math.Min((lo - o) / d, (hi - o) / d));
                    far = Math.Min(far, Math.Max((lo - o) / d, (hi - o) / d));
                }
                if (near <= far)
                {
                    found = true;
                    maxDistance = near;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return found;
        }
    }

    /// <summary>There is no navmesh: the engine moves an enabled agent straight toward its destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f;
        public bool updateRotation = true;
        public int areaMask = -1;
        public Vector3 velocity;
        Vector3? destination;
        public float remainingDistance => destination == null ? 0f : Vector3.Distance(transform.position, destination.Value);
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
        internal void Move(float deltaTime)
        {
            if (destination == null) return;
            Vector3 way = destination.Value - transform.position;
            if (way.sqrMagnitude == 0) return;
            velocity = way.normalized * speed;
            // The agent moves at full speed at once and turns to face its way instantly, so
            // acceleration and angularSpeed have no effect.
            transform.position += way.normalized * Mathf.Min(speed * deltaTime, way.magnitude);
            if (updateRotation) transform.rotation = Quaternion.LookRotation(way);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { Delete, P }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() => ints.Clear();
    }

    /// <summary>The frame loop, driven by the host, which plays Unity's part.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        /// <summary>Set by the host: builds the scene of an index.</summary>
        public static Action<int> SceneLoader;
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static int? sceneToLoad;

        /// <summary>GetKeyDown answers true for it in the next frame.</summary>
        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original, parent);
            foreach (GameObject child in Objects.Where(o => o.transform.parent == original.transform).ToList())
                Clone(child, clone.transform);
            return clone;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            (keysDown, keysPressed) = (keysPressed, new HashSet<KeyCode>());
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
                {
                    b.awoken = again = true;
                    Call(b, "Awake");
                }
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Call(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame with the frame's deltaTime, where Unity
                // runs it zero or more times per frame on a fixed timestep.
                Send("FixedUpdate");
                foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>().Where(a => a.enabled)) agent.Move(Time.deltaTime);
                Triggers();
            }
            Send("Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.behaviour != null) Call(due.behaviour, due.method);
            }
            Send("LateUpdate");
            foreach (Object o in doomed.ToList()) Remove(o);
            doomed.Clear();
            if (sceneToLoad is int scene)
            {
                sceneToLoad = null;
                foreach (GameObject o in Objects.ToList()) Remove(o);
                invokes.Clear();
                touching.Clear();
                SceneLoader(scene);
            }
        }

        static void Remove(Object o)
        {
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject go = (GameObject)o;
            foreach (GameObject child in Objects.Where(x => x.transform.parent == go.transform).ToList()) Remove(child);
            Objects.Remove(go);
            go.destroyed = true;
            foreach (Component comp in go.components) comp.destroyed = true;
        }

        static List<MonoBehaviour> Behaviours() => Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled && b != null) Call(b, message);
        }

        /// <summary>Each pair of active colliders whose boxes begin to overlap, or part, tells the behaviours of both.</summary>
        static void Triggers()
        {
            // Every overlapping pair of colliders gets OnTriggerEnter and OnTriggerExit; Unity
            // needs a trigger collider and a Rigidbody in the pair, and sends collision messages
            // to solid pairs.
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Overlap(colliders[i].bounds, colliders[j].bounds)) now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Except(touching)) Tell(a, b, "OnTriggerEnter");
            foreach (var (a, b) in touching.Except(now))
                if (a != null && b != null && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Tell(a, b, "OnTriggerExit");
            touching = now;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            Enumerable.Range(0, 3).All(i => a.min[i] < b.max[i] && b.min[i] < a.max[i]);

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, message, b);
            foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, message, a);
        }

        /// <summary>Messages are found by name, whatever their access; an exception is printed and the frame goes on.</summary>
        static void Call(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || method.GetParameters().Length != args.Length) return;
            try { method.Invoke(b, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object goes and Engine.SceneLoader builds the scene.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
