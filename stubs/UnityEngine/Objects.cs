// Stand-in for the Unity engine's objects and components (UnityEngine), which is not on these
// machines: only the members that the game's scripts call. Engine.cs runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original) => Engine.Copy((GameObject)original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Copy((GameObject)original, position, rotation);

        // Only game objects are destroyed by the scripts; null is passed over.
        public static void Destroy(Object obj, float t = 0.0f)
        {
            // A component passed here is left in place, unlike Unity, which removes it from its
            // object.
            if (obj is GameObject g)
                Engine.destroyAt[g] = System.Math.Min(Time.time + t, Engine.destroyAt.GetValueOrDefault(g, float.MaxValue));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, inScene = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here, unlike Unity, which also calls OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// A tag that nothing uses gives an empty array here, unlike Unity, which throws for a tag
        /// not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0.0f);

        // A rate of 0 calls once.
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call { behaviour = this, method = methodName, at = Time.time + time, rate = repeatRate });

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Call { behaviour = this, routine = routine });
    }

    /// <summary>
    /// A child keeps its offset from its parent when the parent moves; turn and scale are its own.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 local;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentT == null ? local : parentT.position + local;
            set => local = parentT == null ? value : value - parentT.position;
        }

        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 axis, float angle) => rotation.z += axis.z * angle;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            position = point + Quaternion.Euler(0, 0, axis.z * angle) * (position - point);
            Rotate(axis, angle);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity; // degrees a second

        // Mass 1: forces act over one fixed step.
        public void AddForceAtPosition(Vector2 force, Vector2 position) => velocity += force * Engine.Step;

        public void AddTorque(float torque) => angularVelocity += torque;
    }

    /// <summary>A box of the object's localScale around its position.</summary>
    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>The 3D collider that taps hit, a box of the object's localScale in x and y.</summary>
    public class Collider : Component { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct Material
    {
        public Color color;
        public Vector2 mainTextureOffset;

        public Material() { color = new Color(1, 1, 1, 1); mainTextureOffset = new Vector2(); }

        public void SetTextureOffset(string name, Vector2 value) => mainTextureOffset = value;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true here once set, unlike Unity, where it turns false when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume = 1.0f;
    }

    public class Camera : Component
    {
        public float aspect = 1.0f;

        /// <summary>
        /// The first active camera in the scene counts here, unlike Unity, which uses the camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // A screen point is an x/y offset from the camera.
        public Ray ScreenPointToRay(Vector3 pos) => new Ray { origin = transform.position + new Vector3(pos.x, pos.y, 0) };
    }

    /// <summary>Every ray here looks along +z, from the camera.</summary>
    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // Hits the nearest active object ahead whose 3D collider's box holds the ray's x and y.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit
            {
                transform = Engine.scene.Where(g => g.activeInHierarchy && g.GetComponent<Collider>() != null
                    && g.transform.position.z >= ray.origin.z && Engine.Holds(g.transform, ray.origin))
                    .OrderBy(g => g.transform.position.z).FirstOrDefault()?.transform
            };
            return hitInfo.transform != null;
        }
    }
}
