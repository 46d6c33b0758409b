// Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering and UnityEngine.Networking), which
// no registry serves: a plain replacement that lets the plug-in run outside the game. It keeps a scene
// of GameObjects, advances simulated time in fixed ticks (Simulation.Step), runs coroutines, answers
// overlap queries over colliders, and has an animator that keeps what it is told. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Networking;

#pragma warning disable CS0660, CS0661 // Equals stays reference equality, as the engine's own does for live objects.

namespace UnityEngine
{
    /// <summary>
    /// Engine state lives in static lists: the scene roots, the running coroutines and the timed
    /// destroys. Simulation.Step drains those lists one fixed tick at a time. Lifecycle messages
    /// are looked up by reflection and called at once, not at a later point in the frame as in
    /// Unity. Cloning copies the source hierarchy and then points every reference inside the copy
    /// at the copied object.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;
        private static Transform assetHolder;

        // Parent of every asset and prefab: inactive, so nothing under it runs or is found by physics.
        internal static Transform assetRoot
        {
            get
            {
                if (assetHolder is null)
                {
                    GameObject holder = new GameObject("Assets");
                    holder.SetActive(false);
                    assetHolder = holder.transform;
                }
                return assetHolder;
            }
        }

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;

        public static bool operator ==(Object x, Object y) => x ? ReferenceEquals(x, y) : !y;

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, copy =>
            {
                copy.position = position;
                copy.rotation = rotation;
            });
        }

        /// <summary>
        /// Unlike Unity, which destroys an object at the end of the frame, this stub destroys it at
        /// once. The object counts as gone for the rest of the caller's code, and its OnDestroy has
        /// already run.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void Destroy(Object obj, float t) => Simulation.destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is Component component && !(obj is Transform))
            {
                GameObject.Send(component, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                GameObject.roots.Remove(gameObject);
                foreach (GameObject part in gameObject.Hierarchy(false).ToList())
                {
                    foreach (Component each in part.components)
                    {
                        GameObject.Send(each, "OnDestroy");
                        each.destroyed = true;
                    }
                    part.destroyed = true;
                }
            }
            obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.Scene().SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();
        }

        // Copies the original's whole hierarchy; a reference inside the copy that pointed into the
        // original points at its copy, and lists, arrays and dictionaries are copied, not shared.
        private static Object Clone(Object original, Transform parent, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, Object> map = new Dictionary<object, Object>();
            GameObject copy = source.Copy(map);
            copy.name = source.name + "(Clone)";
            foreach (Component component in map.Values.OfType<Component>().Where(each => !(each is Transform)))
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(component, Remap(field.GetValue(component), map));
                    }
                }
            }
            copy.transform.parent = parent;
            place?.Invoke(copy.transform);
            copy.Activate();
            return map[original];
        }

        private static object Remap(object value, Dictionary<object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(Remap(item, map));
                    }
                    return listCopy;
                case IDictionary dictionary:
                    IDictionary dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        dictionaryCopy[entry.Key] = Remap(entry.Value, map);
                    }
                    return dictionaryCopy;
                case ValueType _ when !value.GetType().IsPrimitive && !(value is Enum):
                    foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        field.SetValue(value, Remap(field.GetValue(value), map));
                    }
                    return value;
                default:
                    return value;
            }
        }

        internal Object ShallowCopy() => (Object)this.MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal readonly List<Component> components = new List<Component>();
        public int layer;

        public GameObject(string name) : this(name, true)
        {
        }

        private GameObject(string name, bool inScene)
        {
            this.name = name;
            this.components.Add(new Transform { gameObject = this });
            if (inScene)
            {
                roots.Add(this);
            }
        }

        public Transform transform => (Transform)this.components[0];

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => this.activeSelf && (this.transform.parent is null || this.transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag. Unlike Unity, switching an object on or off here calls no
        /// Awake, OnEnable or OnDisable. Messages are sent only when an object is cloned or a
        /// component is added.
        /// </summary>
        public void SetActive(bool value) => this.activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)this.AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            this.components.Add(component);
            this.Activate(new List<Component> { component });
            return component;
        }

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => this.components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => this.GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity, whose GetComponentsInChildren leaves out inactive children by default,
        /// this walks inactive parts too. GetComponentInChildren above goes through this method, so
        /// it can return a component on an inactive child.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => this.Hierarchy(false).SelectMany(part => part.components.OfType<T>()).ToArray();

        internal static IEnumerable<GameObject> Scene() => roots.ToList().Where(root => root.activeSelf).SelectMany(root => root.Hierarchy(true));

        internal IEnumerable<GameObject> Hierarchy(bool activeOnly)
        {
            yield return this;
            foreach (Transform child in this.transform.children.ToList())
            {
                if (!activeOnly || child.gameObject.activeSelf)
                {
                    foreach (GameObject part in child.gameObject.Hierarchy(activeOnly))
                    {
                        yield return part;
                    }
                }
            }
        }

        internal GameObject Copy(Dictionary<object, Object> map)
        {
            GameObject copy = new GameObject(this.name, false) { layer = this.layer, activeSelf = this.activeSelf };
            Transform copyTransform = copy.transform;
            copyTransform.localPosition = this.transform.localPosition;
            copyTransform.localRotation = this.transform.localRotation;
            copyTransform.localScale = this.transform.localScale;
            map[this] = copy;
            map[this.transform] = copyTransform;
            foreach (Component component in this.components.Skip(1))
            {
                Component componentCopy = (Component)component.ShallowCopy();
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
                map[component] = componentCopy;
            }
            foreach (Transform child in this.transform.children)
            {
                child.gameObject.Copy(map).transform.parent = copyTransform;
            }
            return copy;
        }

        internal void Activate() => this.Activate(this.Hierarchy(true).SelectMany(part => part.components).ToList());

        // Awake and OnEnable of each component, then Start of each, when the object is active.
        private void Activate(List<Component> all)
        {
            if (!this.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in all)
            {
                Send(component, "Awake");
                Send(component, "OnEnable");
            }
            // Start runs right after every Awake and OnEnable, within the same call. In Unity it
            // waits until just before the component's first update.
            foreach (Component component in all)
            {
                Send(component, "Start");
            }
        }

        // Calls the engine's message on a component that declares it, as the engine does.
        internal static void Send(Component component, string message)
        {
            string key = component.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = component.GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method == null || !component)
            {
                return;
            }
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => this.gameObject.transform;

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => this.gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // A new parent keeps the local position; scale plays no part in where a child stands.
        public Transform parent
        {
            get => this.parentTransform;
            // Unity's parent setter keeps the world position and recomputes the local one. Here
            // the local values are kept, so a reparented child moves along with its new parent.
            set
            {
                if (this.parentTransform is null)
                {
                    GameObject.roots.Remove(this.gameObject);
                }
                else
                {
                    this.parentTransform.children.Remove(this);
                }
                this.parentTransform = value;
                if (value is null)
                {
                    GameObject.roots.Add(this.gameObject);
                }
                else
                {
                    value.children.Add(this);
                }
            }
        }

        public Vector3 position
        {
            get => this.parentTransform is null ? this.localPosition : this.parentTransform.position + this.parentTransform.rotation * this.localPosition;
            set => this.localPosition = this.parentTransform is null ? value : Quaternion.Inverse(this.parentTransform.rotation) * (value - this.parentTransform.position);
        }

        public Quaternion rotation
        {
            get => this.parentTransform is null ? this.localRotation : this.parentTransform.rotation * this.localRotation;
            set => this.localRotation = this.parentTransform is null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value;
        }

        public Vector3 forward => this.rotation * Vector3.forward;

        /// <summary>
        /// Unity's Find also accepts a path such as "a/b" and follows it down. This stub matches
        /// only a direct child whose name is exactly the argument.
        /// </summary>
        public Transform Find(string n) => this.children.FirstOrDefault(child => child.gameObject.name == n);

        public void Rotate(float xAngle, float yAngle, float zAngle) => this.localRotation = this.localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.Resume();
            return coroutine;
        }
    }

    // Runs until its first yield at once, then on the tick its wait ends; it stops with its behaviour.
    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal float wakeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Resume()
        {
            running.Remove(this);
            if (this.owner && this.routine.MoveNext())
            {
                this.wakeTime = Time.time + ((this.routine.Current as WaitForSeconds)?.seconds ?? 0f);
                running.Add(this);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        // A tick of 1/64 s, which sums exactly in floats.
        public static float fixedDeltaTime = 1f / 64f;

        public static float time { get; internal set; }
    }

    // Stand-in only: the game loop. Each fixed tick calls FixedUpdate of the active behaviours, resumes
    // the coroutines whose wait is over, and destroys what was due to be destroyed.
    public static class Simulation
    {
        internal static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();

        public static void Step(float seconds)
        {
            for (int tick = (int)Math.Round(seconds / Time.fixedDeltaTime); tick > 0; tick--)
            {
                Time.time += Time.fixedDeltaTime;
                float due = Time.time + 0.0001f;
                foreach (Component component in GameObject.Scene().SelectMany(gameObject => gameObject.components).ToList())
                {
                    GameObject.Send(component, "FixedUpdate");
                }
                foreach (Coroutine coroutine in Coroutine.running.Where(each => each.wakeTime <= due).ToList())
                {
                    coroutine.Resume();
                }
                foreach (KeyValuePair<float, Object> pending in destroys.Where(each => each.Key <= due).ToList())
                {
                    destroys.Remove(pending);
                    Object.DestroyImmediate(pending.Value);
                }
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public static Vector2 zero => new Vector2();
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float magnitude => (float)Math.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z);

        public Vector3 normalized => this.magnitude > 1E-05f ? this * (1f / this.magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", this.x, this.y, this.z);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Quaternion turned = rotation * new Quaternion(point.x, point.y, point.z, 0f) * Inverse(rotation);
            return new Vector3(turned.x, turned.y, turned.z);
        }

        public static Quaternion Inverse(Quaternion rotation) => new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);

        // Degrees about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Turn(y, Vector3.up) * Turn(x, new Vector3(1f, 0f, 0f)) * Turn(z, Vector3.forward);

        private static Quaternion Turn(float degrees, Vector3 axis)
        {
            float sine = (float)Math.Sin(degrees * Math.PI / 360.0);
            return new Quaternion(axis.x * sine, axis.y * sine, axis.z * sine, (float)Math.Cos(degrees * Math.PI / 360.0));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }

    public static class Physics
    {
        // The colliders of active scene objects on a layer of the mask whose nearest point is in reach.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return GameObject.Scene()
                .Where(gameObject => (layerMask & 1 << gameObject.layer) != 0)
                .SelectMany(gameObject => gameObject.components.OfType<Collider>())
                .Where(collider => Vector3.Distance(collider.ClosestPoint(position), position) <= radius)
                .ToArray();
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material;

        public virtual Vector3 ClosestPoint(Vector3 position) => this.transform.position;
    }

    // Taken as a ball of its radius round its centre.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 middle = this.transform.position + this.transform.rotation * this.center;
            return Vector3.Distance(position, middle) <= this.radius ? position : Vector3.MoveTowards(middle, position, this.radius);
        }
    }

    public class PhysicMaterial : Object
    {
    }

    public enum RigidbodyInterpolation
    {
        None
    }

    public enum CollisionDetectionMode
    {
        Discrete
    }

    public enum RigidbodyConstraints
    {
        None
    }

    public class Rigidbody : Component
    {
        public float mass;
        public float drag;
        public float angularDrag;
        public bool useGravity;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
    }

    public struct AnimatorStateInfo
    {
        // Stand-in: the state's name, which the engine keeps only as a hash.
        public string name;
        public float length;
    }

    public class Animator : Component
    {
        private readonly List<string> layers = new List<string>();
        private readonly Dictionary<int, string> states = new Dictionary<int, string>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// Unity returns -1 for a layer name the controller does not have. This stub adds any
        /// unknown name as a new layer and returns its index, so no name is ever rejected.
        /// </summary>
        public int GetLayerIndex(string layerName)
        {
            if (!this.layers.Contains(layerName))
            {
                this.layers.Add(layerName);
            }
            return this.layers.IndexOf(layerName);
        }

        public void SetFloat(string name, float value) => this.parameters[name] = value;

        public void SetBool(string name, bool value) => this.parameters[name] = value;

        /// <summary>
        /// Unity clears a trigger once a transition consumes it. Here the value stays true until
        /// the same name is set again.
        /// </summary>
        public void SetTrigger(string name) => this.parameters[name] = true;

        public bool GetBool(string name) => this.parameters.TryGetValue(name, out object value) && value is bool set && set;

        /// <summary>
        /// The fixedTime argument is ignored, and only the state name is recorded for the layer.
        /// Unity starts the state at that point in its timeline.
        /// </summary>
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) => this.states[layer] = stateName;

        /// <summary>
        /// This body is empty. Unity's Animator.Update advances the animator by deltaTime, but here
        /// nothing moves, so a layer's state changes only through PlayInFixedTime.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        // The placeholder's states have no clip, and an empty state lasts one second.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            this.states.TryGetValue(layerIndex, out string stateName);
            return new AnimatorStateInfo { name = stateName, length = 1f };
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isStopped { get; private set; }

        public void Stop() => this.isStopped = true;
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
        public Texture texture;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public static class Resources
    {
        // The game's own prefabs come from the game stand-in.
        public static T Load<T>(string path) where T : Object => RoR2.GamePrefabs.Load(path) as T;
    }

    public class AssetBundle : Object
    {
        private readonly List<Object> assets = new List<Object>();

        // A placeholder bundle is text: a line an asset, with its kind (Sprite or GameObject), its
        // name and the full names of the components on it; lines that start with # are comments.
        public static AssetBundle LoadFromStream(Stream stream)
        {
            AssetBundle bundle = new AssetBundle();
            using (StreamReader reader = new StreamReader(stream))
            {
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length < 2 || words[0].StartsWith("#"))
                    {
                        continue;
                    }
                    if (words[0] == "Sprite")
                    {
                        bundle.assets.Add(new Sprite { name = words[1], texture = new Texture { name = words[1] } });
                        continue;
                    }
                    GameObject asset = new GameObject(words[1]);
                    asset.transform.parent = assetRoot;
                    foreach (string component in words.Skip(2))
                    {
                        asset.AddComponent(Type.GetType(component, true));
                    }
                    bundle.assets.Add(asset);
                }
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => this.assets.OfType<T>().FirstOrDefault(asset => asset.name == name);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        On
    }
}

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute
    {
    }

    public static class NetworkServer
    {
        public static bool active;
    }

    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value)
        {
            this.Value = value;
        }

        public uint Value { get; }

        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2) => c1.Value == c2.Value;

        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2) => c1.Value != c2.Value;

        public override bool Equals(object obj) => obj is NetworkInstanceId other && other == this;

        public override int GetHashCode() => (int)this.Value;
    }

    public class NetworkIdentity : MonoBehaviour
    {
        private static uint lastId;
        public bool localPlayerAuthority;

        // Stand-in: the host grants authority; there are no remote machines to take it.
        public bool hasAuthority;

        public NetworkInstanceId netId { get; private set; }

        /// <summary>
        /// In Unity's networking the server assigns netId when it spawns the object. This stub
        /// numbers each identity from a shared counter when Awake runs, so ids start at 1 and 0
        /// stays free to mean none.
        /// </summary>
        private void Awake() => this.netId = new NetworkInstanceId(++lastId);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkInstanceId netId => this.GetComponent<NetworkIdentity>().netId;

        public bool hasAuthority => this.GetComponent<NetworkIdentity>().hasAuthority;
    }

    public class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer)
        {
        }

        public virtual void Deserialize(NetworkReader reader)
        {
        }
    }

    public class NetworkWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        public NetworkWriter()
        {
            this.writer = new BinaryWriter(this.stream);
        }

        public byte[] ToArray() => this.stream.ToArray();

        public void Write(bool value) => this.writer.Write(value);

        public void Write(uint value) => this.writer.Write(value);

        public void Write(float value) => this.writer.Write(value);

        public void Write(string value) => this.writer.Write(value);

        public void Write(Vector3 value)
        {
            this.Write(value.x);
            this.Write(value.y);
            this.Write(value.z);
        }

        public void Write(Quaternion value)
        {
            this.Write(value.x);
            this.Write(value.y);
            this.Write(value.z);
            this.Write(value.w);
        }

        // A GameObject goes by the net id of its identity; 0 stands for none.
        public void Write(GameObject value) => this.Write(value ? value.GetComponent<NetworkIdentity>().netId.Value : 0u);
    }

    public class NetworkReader
    {
        private readonly BinaryReader reader;

        public NetworkReader(byte[] buffer)
        {
            this.reader = new BinaryReader(new MemoryStream(buffer));
        }

        public bool ReadBoolean() => this.reader.ReadBoolean();

        public uint ReadUInt32() => this.reader.ReadUInt32();

        public float ReadSingle() => this.reader.ReadSingle();

        public string ReadString() => this.reader.ReadString();

        public Vector3 ReadVector3() => new Vector3(this.ReadSingle(), this.ReadSingle(), this.ReadSingle());

        public Quaternion ReadQuaternion() => new Quaternion(this.ReadSingle(), this.ReadSingle(), this.ReadSingle(), this.ReadSingle());

        public GameObject ReadGameObject()
        {
            uint id = this.ReadUInt32();
            return Object.FindObjectsOfType<NetworkIdentity>().FirstOrDefault(identity => identity.netId.Value == id)?.gameObject;
        }
    }
}

namespace UnityEngine.Networking.Match
{
    internal class NetworkMatch
    {
    }
}

namespace UnityEngine.Networking.Types
{
    internal class NetworkID
    {
    }
}
