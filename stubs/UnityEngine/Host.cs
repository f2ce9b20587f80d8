// A plain stand-in for the Unity engine, written from what the scripts call; not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        // The frame's step times timeScale.
        public static float deltaTime;
        public static float timeScale = 1;
        internal static float time, realtimeSinceStartup;
        internal static int frameCount;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Set by the host, in screen pixels.
        public static Vector3 mousePosition;

        /// <summary>
        /// An axis the host never set reads 0 here, where Unity throws for an axis name that is not
        /// set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        // The host holds an axis at a value until it sets it again.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    public static class Application
    {
        internal static bool quitting;

        public static void Quit() => quitting = true;
    }

    // The host's side of the engine: the scene, and the frame loop that Unity runs.
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float realtime)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Empties the scene and sets time, input and the random seed back, as a new run starts.
        public static void Reset()
        {
            scene.Clear();
            destroying.Clear();
            invokes.Clear();
            routines.Clear();
            touching.Clear();
            Time.deltaTime = Time.time = Time.realtimeSinceStartup = Time.frameCount = 0;
            Time.timeScale = 1;
            Input.axes.Clear();
            Input.mousePosition = new Vector3(0, 0, 0);
            Application.quitting = false;
            Random.generator = new System.Random(1);
        }

        // Takes an object and its children out of the scene: a prefab, for Instantiate to copy.
        public static void Prefab(GameObject obj) => Remove(obj, false);

        // The active objects of the scene, parents before their children.
        public static IEnumerable<GameObject> Live() => scene.Where(o => o.activeInHierarchy);

        // Runs one frame of dt seconds; false once the game has called Application.Quit.
        public static bool Frame(float dt)
        {
            Time.frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;

            List<MonoBehaviour> behaviours = Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
                Send(behaviour, "Update");
            foreach (MonoBehaviour behaviour in behaviours)
                Send(behaviour, "LateUpdate");

            foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed)
                    Send(invoke.owner, invoke.method);
            }
            // Coroutines resume after LateUpdate here. Unity resumes those waiting on yield null
            // after Update and before LateUpdate.
            foreach (var routine in routines.Where(r => r.frame <= Time.frameCount && r.realtime <= Time.realtimeSinceStartup).ToList())
            {
                routines.Remove(routine);
                if (!routine.owner.destroyed)
                    Resume(routine.owner, routine.routine);
            }

            // Contacts are found after the scripts' updates here. Unity runs physics and sends its
            // enter messages before Update.
            Touch();

            foreach (GameObject obj in destroying)
            {
                obj.ownTransform.Attach(null);
                Remove(obj, true);
            }
            destroying.Clear();
            return !Application.quitting;
        }

        // yield return null resumes on the next frame, a WaitForSecondsRealtime once that much real time has passed.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.frameCount + 1, Time.realtimeSinceStartup + ((routine.Current as WaitForSecondsRealtime)?.waitTime ?? 0)));
        }

        // A contact starts when the circles of two enabled colliders start to overlap; colliders under one root never touch.
        static void Touch()
        {
            List<Collider2D> colliders = Live().SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.transform.root == b.transform.root || Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendAll(a.gameObject, "OnTriggerEnter2D", b);
                        SendAll(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            touching = now;
        }

        static void SendAll(GameObject obj, string method, object argument)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
                Send(behaviour, method, argument);
        }

        // Finds a message method whatever its access, as Unity does; a behaviour without it is passed over.
        static void Send(MonoBehaviour behaviour, string method, params object[] arguments)
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 0 ? null : arguments, null);
        }

        static void Remove(GameObject obj, bool destroy)
        {
            scene.Remove(obj);
            obj.destroyed = destroy;
            foreach (Component component in obj.components)
                component.destroyed = destroy;
            foreach (Transform child in obj.ownTransform.children)
                Remove(child.gameObject, destroy);
        }
    }
}
