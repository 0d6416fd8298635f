// Stand-in for the Unity engine: the player loop the host drives (frames, scene loads, destruction, invokes).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does around the scripts, driven by the host: the object registry,
    /// the frame loop, scene loads, deferred destruction, invokes and printed output.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Every printed line goes here.</summary>
        public static System.Action<string> Output = System.Console.WriteLine;

        /// <summary>Builds the named scene's objects; false when the scene is unknown.</summary>
        public static System.Func<string, bool> SceneBuilder;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>Raised at the end of Reset.</summary>
        public static event System.Action OnReset;

        /// <summary>Raised first thing each frame.</summary>
        public static event System.Action BeforeFrame;

        /// <summary>Raised after Update and the invokes each frame: (scaled, unscaled) delta time.</summary>
        public static event System.Action<float, float> TweenUpdate;

        /// <summary>Raised in each fixed step after the scripts' FixedUpdate, with the step (0.02).</summary>
        public static event System.Action<float> PhysicsStep;

        private const double FrameTime = 1.0 / 60.0;
        private const double Step = 0.02;
        private const double Epsilon = 1e-6;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static double accumulator;
        private static long invokeCount;

        /// <summary>The active scene's name.</summary>
        internal static string SceneName = "";

        /// <summary>The scene to load at the end of this frame, or null.</summary>
        internal static string PendingScene;

        /// <summary>True while SceneBuilder runs: Awake and OnEnable wait until it returns.</summary>
        internal static bool Building;

        /// <summary>The PlayerPrefs folder; setting it loads that folder's prefs file (fresh if none).</summary>
        public static string SaveFolder
        {
            get { return PlayerPrefs.Folder; }
            set { PlayerPrefs.Folder = value; }
        }

        /// <summary>Names a layer for LayerMask.NameToLayer/LayerToName.</summary>
        public static void RegisterLayer(int number, string name)
        {
            LayerMask.Names[number] = name;
        }

        /// <summary>
        /// Makes root's hierarchy a prefab asset: no messages, no Awake, not found by Find,
        /// FindWithTag or FindObjectOfType(s); Instantiate of it makes a live scene object.
        /// Build prefabs during a scene build (or mark them before adding scripts), so that no
        /// Awake has run on them.
        /// </summary>
        public static void MarkPrefab(GameObject root)
        {
            root.prefabRoot = true;
        }

        /// <summary>
        /// Unloads every object not kept by DontDestroyOnLoad, builds the named scene through
        /// SceneBuilder with Awake deferred, prints "[scene] NAME", then runs the deferred
        /// Awake/OnEnable in creation order.
        /// </summary>
        public static void LoadSceneNow(string name)
        {
            PendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parent == null && !go.keptOnLoad)
                {
                    DestroyObject(go);
                }
            }
            SceneName = name;
            bool known;
            Building = true;
            try
            {
                known = SceneBuilder == null || SceneBuilder(name);
            }
            finally
            {
                Building = false;
            }
            Print(known ? "[scene] " + name : "[error] Scene '" + name + "' couldn't be loaded");
            MonoBehaviour[] waiting = deferred.ToArray();
            deferred.Clear();
            foreach (MonoBehaviour script in waiting)
            {
                script.Refresh();
            }
        }

        /// <summary>Runs one frame of 1/60 s (see the contract for the order).</summary>
        public static void Frame()
        {
            Raise(BeforeFrame);
            Time.frameCount++;
            double scaled = FrameTime * Time.timeScale;
            Time.unscaledDeltaTime = (float)FrameTime;
            Time.now += scaled;
            accumulator += scaled;
            while (accumulator >= Step - Epsilon)
            {
                accumulator -= Step;
                Time.deltaTime = Time.fixedDeltaTime;
                StartScripts();
                foreach (MonoBehaviour script in Scripts())
                {
                    if (script.Live && script.started)
                    {
                        script.Call("FixedUpdate");
                    }
                }
                Raise(PhysicsStep, (float)Step);
            }
            Time.deltaTime = (float)scaled;
            StartScripts();
            Message("Update");
            RunInvokes();
            Raise(TweenUpdate, (float)scaled, (float)FrameTime);
            foreach (GameObject go in LiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Animator animator in go.GetComponents<Animator>())
                    {
                        animator.Advance((float)scaled);
                    }
                }
            }
            Message("LateUpdate");
            RunDestroys();
            if (PendingScene != null)
            {
                LoadSceneNow(PendingScene);
            }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Destroys every object without messages (DontDestroyOnLoad ones too), sets time, frame
        /// count and scene back, clears pending invokes, destroys, loads and QuitRequested, then
        /// raises OnReset.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            deferred.Clear();
            destroys.Clear();
            invokes.Clear();
            PendingScene = null;
            QuitRequested = false;
            Building = false;
            SceneName = "";
            accumulator = 0;
            Time.now = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Time.unscaledDeltaTime = 0f;
            Raise(OnReset);
        }

        internal static void Print(string line)
        {
            Output?.Invoke(line);
        }

        /// <summary>Prints an exception thrown by a script as Unity's console would show it.</summary>
        internal static void Report(System.Exception e, string where)
        {
            Print("[error] " + e.GetType().Name + ": " + e.Message + " (" + where + ")");
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>Scene objects (not prefabs, not destroyed) in creation order, active or not.</summary>
        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> result = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && !go.IsPrefab)
                {
                    result.Add(go);
                }
            }
            return result;
        }

        /// <summary>Keeps a script for the Refresh that follows the scene build.</summary>
        internal static void Defer(MonoBehaviour script)
        {
            if (!deferred.Contains(script))
            {
                deferred.Add(script);
            }
        }

        private static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour script)
                    {
                        result.Add(script);
                    }
                }
            }
            return result;
        }

        private static void StartScripts()
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.Live && !script.started)
                {
                    script.started = true;
                    script.Call("Start");
                }
            }
        }

        private static void Message(string name)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.Live && script.started)
                {
                    script.Call(name);
                }
            }
        }

        /// <summary>Raises each handler, printing what one throws so that the frame goes on.</summary>
        private static void Raise(System.Delegate action, params object[] args)
        {
            if (action == null)
            {
                return;
            }
            foreach (System.Delegate handler in action.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Report(e.InnerException ?? e, handler.Method.DeclaringType?.Name + "." + handler.Method.Name);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> pending in destroys.ToArray())
            {
                if (pending.Value <= Time.now + Epsilon)
                {
                    destroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        /// <summary>Destroys an object (with its children) or a component now, with OnDisable and OnDestroy.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || obj is Transform)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyObject(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour script)
                {
                    Farewell(script);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invokes.RemoveAll(i => ReferenceEquals(i.Target, c));
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyObject(GameObject root)
        {
            if (root.destroyed || root.dying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(root.transform, tree);
            foreach (GameObject go in tree)
            {
                go.dying = true;
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour script)
                    {
                        Farewell(script);
                    }
                }
            }
            root.transform.Link(null);
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                objects.Remove(go);
            }
            invokes.RemoveAll(i => i.Target.destroyed);
        }

        private static void Collect(Transform t, List<GameObject> tree)
        {
            tree.Add(t.gameObject);
            foreach (Transform child in t.Children())
            {
                Collect(child, tree);
            }
        }

        /// <summary>OnDisable (when enabled) and OnDestroy (when awoken) for a script going away.</summary>
        private static void Farewell(MonoBehaviour script)
        {
            if (script.onEnabled)
            {
                script.onEnabled = false;
                script.Call("OnDisable");
            }
            if (script.awoken && !script.destroyed)
            {
                script.Call("OnDestroy");
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            if (!Object.IsNull(target))
            {
                invokes.Add(new Invocation(target, method, Time.now + delay, repeat, invokeCount++));
            }
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.Target, target) && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => ReferenceEquals(i.Target, target) && (method == null || i.Method == method));
        }

        /// <summary>Calls the invokes due by now, earliest first.</summary>
        private static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.Due <= Time.now + Epsilon);
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Order.CompareTo(b.Order));
            foreach (Invocation invocation in due)
            {
                if (!invokes.Contains(invocation))
                {
                    continue;
                }
                MonoBehaviour target = invocation.Target;
                if (invocation.Repeat < 0f || Object.IsNull(target))
                {
                    invokes.Remove(invocation);
                }
                else
                {
                    invocation.Due += invocation.Repeat;
                }
                if (Object.IsNull(target) || target.gameObject.IsPrefab)
                {
                    continue;
                }
                if (!target.Call(invocation.Method))
                {
                    invokes.Remove(invocation);
                    Print("[error] Trying to Invoke method: " + target.GetType().Name + "." + invocation.Method + " couldn't be called.");
                }
            }
        }

        /// <summary>A pending Invoke or InvokeRepeating.</summary>
        private sealed class Invocation
        {
            public readonly MonoBehaviour Target;
            public readonly string Method;
            public readonly float Repeat;
            public readonly long Order;
            public double Due;

            public Invocation(MonoBehaviour target, string method, double due, float repeat, long order)
            {
                Target = target;
                Method = method;
                Due = due;
                Repeat = repeat;
                Order = order;
            }
        }
    }
}
