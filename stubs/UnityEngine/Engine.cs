// Stand-in for the Unity engine (UnityEngine), which is not on these machines: the frame loop,
// bodies, contacts, taps, input, time, assets and preferences, as plainly as the game's scripts
// need them. Engine, Input's setters and Resources.Register are the host's side, not the engine's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f; // fixed step, in scaled seconds
        const float Eps = 1e-4f;
        public static readonly List<GameObject> scene = new List<GameObject>();
        public static bool quit;
        internal static readonly Dictionary<GameObject, float> destroyAt = new Dictionary<GameObject, float>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Call> routines = new List<Call>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
        static GameObject pressed;
        static float fixedLeft;

        /// <summary>An Invoke, InvokeRepeating or coroutine waiting for its time.</summary>
        internal class Call
        {
            public MonoBehaviour behaviour;
            public string method;
            public IEnumerator routine;
            public float at, rate;
        }

        /// <summary>Empties the scene and puts time, input, sound and preferences back to a new start.</summary>
        public static void Reset()
        {
            foreach (var g in scene)
                g.inScene = false;
            scene.Clear(); destroyAt.Clear(); invokes.Clear(); routines.Clear(); touching.Clear();
            Resources.assets.Clear(); PlayerPrefs.values.Clear();
            pressed = null; quit = false; fixedLeft = 0;
            Time.time = Time.deltaTime = 0; Time.timeScale = 1; AudioListener.volume = 1;
            Input.held.Clear(); Input.heldBefore.Clear(); Input.touches = new Touch[0];
            Input.mouseHeld = Input.mouseBefore = false; Input.acceleration = new Vector3();
        }

        /// <summary>
        /// One frame of the given length: Awake and Start for new behaviours, fixed steps, taps,
        /// due invokes and coroutines, Update, then the destroys that are due.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            StartNew();
            for (fixedLeft += Time.deltaTime; fixedLeft > Step - Eps; fixedLeft -= Step)
                FixedStep();
            if (Input.mouseHeld && !Input.mouseBefore)
            {
                pressed = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.transform.gameObject : null;
                SendAll(pressed, "OnMouseDown");
            }
            if (!Input.mouseHeld && Input.mouseBefore)
                SendAll(pressed, "OnMouseUp");
            for (Call c; (c = invokes.Where(i => i.at <= Time.time + Eps).OrderBy(i => i.at).FirstOrDefault()) != null; )
            {
                if (c.rate > 0) c.at += c.rate; else invokes.Remove(c);
                if (c.behaviour.gameObject.activeInHierarchy)
                    Send(c.behaviour, c.method);
            }
            // Coroutines here keep running while their object is inactive and stop only when it is
            // removed. Unity stops them when the object is deactivated.
            foreach (var r in routines.Where(r => r.at <= Time.time + Eps).ToList())
                Resume(r);
            StartNew();
            foreach (var b in Behaviours())
                Send(b, "Update");
            Input.heldBefore = new HashSet<KeyCode>(Input.held);
            Input.mouseBefore = Input.mouseHeld;
            foreach (var g in destroyAt.Where(d => d.Value <= Time.time + Eps).Select(d => d.Key).ToList())
                Remove(g);
        }

        static List<MonoBehaviour> Behaviours() =>
            scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void StartNew()
        {
            var fresh = Behaviours().Where(b => !b.started).ToList();
            fresh.ForEach(b => b.started = true);
            // Awake runs only at the next frame here. Unity calls it inside Instantiate or
            // AddComponent for an active object.
            fresh.ForEach(b => Send(b, "Awake"));
            fresh.ForEach(b => Send(b, "Start"));
        }

        static void FixedStep()
        {
            foreach (var b in Behaviours().Where(b => b.started))
                Send(b, "FixedUpdate");
            var live = scene.Where(g => g.activeInHierarchy).ToList();
            foreach (var g in live)
                if (g.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                {
                    // Bodies move only by their velocity here, with no gravity. In Unity, a new
                    // Rigidbody2D falls under gravity by default.
                    g.transform.position += (Vector3)(body.velocity * Step);
                    g.transform.rotation.z += body.angularVelocity * Step;
                }
            var boxes = live.Where(g => g.GetComponent<Collider2D>() is Collider2D c && c.enabled).ToList();
            var now = new HashSet<(GameObject, GameObject)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    GameObject a = boxes[i], b = boxes[j];
                    if ((a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) || !Overlap(a.transform, b.transform))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
                    if (ca.isTrigger || cb.isTrigger)
                    {
                        SendAll(a, "OnTriggerEnter2D", cb);
                        SendAll(b, "OnTriggerEnter2D", ca);
                    }
                    else
                    {
                        SendAll(a, "OnCollisionEnter2D", new Collision2D { gameObject = b });
                        SendAll(b, "OnCollisionEnter2D", new Collision2D { gameObject = a });
                    }
                }
            touching = now;
        }

        /// <summary>
        /// Boxes here ignore rotation, unlike Unity colliders, which turn with their object.
        /// </summary>
        static bool Overlap(Transform a, Transform b) =>
            Math.Abs(a.position.x - b.position.x) < (Math.Abs(a.localScale.x) + Math.Abs(b.localScale.x)) / 2
            && Math.Abs(a.position.y - b.position.y) < (Math.Abs(a.localScale.y) + Math.Abs(b.localScale.y)) / 2;

        internal static bool Holds(Transform t, Vector3 p) =>
            Math.Abs(t.position.x - p.x) <= Math.Abs(t.localScale.x) / 2 && Math.Abs(t.position.y - p.y) <= Math.Abs(t.localScale.y) / 2;

        static void SendAll(GameObject g, string message, object arg = null)
        {
            if (g != null && g.activeInHierarchy)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    Send(b, message, arg);
        }

        // As the engine does, a script's exception is printed and the game goes on.
        static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Resume(Call r)
        {
            routines.Remove(r);
            try
            {
                if (!r.routine.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            // A yield of anything but WaitForSeconds resumes after 0.0002 s of scaled time, so
            // while timeScale is 0 it waits until time moves again. In Unity, yield null resumes
            // on the next frame.
            r.at = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : 2 * Eps);
            routines.Add(r);
        }

        internal static GameObject Copy(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var g = Clone(original, null);
            g.name = original.name + "(Clone)";
            // The copy is always active here. In Unity, a copy of an inactive original stays
            // inactive.
            g.active = true;
            g.transform.position = position ?? original.transform.position;
            g.transform.rotation = rotation ?? original.transform.rotation;
            return g;
        }

        static GameObject Clone(GameObject o, Transform parent)
        {
            var g = new GameObject(o.name) { tag = o.tag, active = o.active };
            Transform t = g.transform, ot = o.transform;
            t.localScale = ot.localScale; t.rotation = ot.rotation; t.local = ot.local; t.parentT = parent;
            parent?.children.Add(t);
            foreach (var c in o.components.Where(c => c != ot).Select(c => c.Clone()))
            {
                if (c is MonoBehaviour b)
                    b.started = false;
                g.Add(c);
            }
            foreach (var child in ot.children)
                Clone(child.gameObject, t);
            return g;
        }

        /// <summary>Takes an object and its children out of the scene: destroyed, or kept as an asset.</summary>
        internal static void Remove(GameObject g)
        {
            // Only the top object leaves its parent; its children go with it.
            g.inScene = false;
            if (g.transform.parentT?.gameObject.inScene == true)
                g.transform.parentT.children.Remove(g.transform);
            foreach (var child in g.transform.children)
                Remove(child.gameObject);
            scene.Remove(g);
            destroyAt.Remove(g);
            invokes.RemoveAll(c => c.behaviour.gameObject == g);
            routines.RemoveAll(c => c.behaviour.gameObject == g);
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1.0f;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { Space, LeftArrow, RightArrow, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets what is held; the scripts read it.</summary>
    public static class Input
    {
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        public static bool mouseHeld;
        internal static bool mouseBefore;
        public static Vector3 mousePosition, acceleration;
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);

        /// <summary>
        /// Any button other than 0 gives false here, unlike Unity, which also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseBefore;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The host's asset: kept outside the scene, copied in by Instantiate.</summary>
        public static void Register(string path, GameObject asset)
        {
            Engine.Remove(asset);
            assets[path] = asset;
        }

        // Missing art loads as a blank placeholder of that name.
        public static Object Load(string path)
        {
            // Unity returns null for a path with no asset; this stub makes one instead.
            if (!assets.ContainsKey(path))
                Register(path, new GameObject(path));
            return assets[path];
        }

        /// <summary>
        /// The type is ignored here, unlike Unity, which loads only an asset of that type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => Load(path);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => values.GetValueOrDefault(key, defaultValue);

        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open " + url);

        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
