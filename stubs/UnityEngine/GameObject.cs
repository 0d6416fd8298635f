// Stand-in for the Unity engine: game objects, their components, finding and messages.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object in the scene: a Transform plus components, a tag, a layer and an active flag.
    /// To give it a RectTransform (UI), call AddComponent&lt;RectTransform&gt;(): it replaces the
    /// Transform, keeping its parent, children and local values; the replaced Transform then
    /// counts as destroyed (so add it before keeping references to the transform).
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool prefabRoot;
        internal bool dying;
        internal bool active = true;
        private Transform ownTransform;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return active; }
        }

        /// <summary>Active itself and every parent active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                Transform parent = ownTransform.parent;
                return active && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Part of a prefab asset (EngineHost.MarkPrefab): gets no messages and is not found.</summary>
        internal bool IsPrefab
        {
            get
            {
                Transform parent = ownTransform.parent;
                return prefabRoot || ((object)parent != null && parent.gameObject.IsPrefab);
            }
        }

        /// <summary>Activates or deactivates; scripts below get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            ownTransform.RefreshTree();
        }

        /// <summary>
        /// Adds a component; a script gets Awake and OnEnable now when the object is active
        /// (during a scene build, after the builder returns). A RectTransform replaces the Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                return (T)(Component)(ownTransform as RectTransform ?? UseTransform(new RectTransform()));
            }
            T c = (T)System.Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            c.Refresh();
            return c;
        }

        /// <summary>Puts t in place of the current Transform (same parent, children and local values).</summary>
        internal Transform UseTransform(Transform t)
        {
            t.gameObject = this;
            t.TakePlaceOf(ownTransform);
            ownTransform.destroyed = true;
            components[0] = t;
            ownTransform = t;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T match && !c.destroyed)
                {
                    return match;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T match && !c.destroyed)
                {
                    result.Add(match);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Depth first on this object and its children, active ones first; when only inactive
        /// objects hold one, that one (Unity would give null there).
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false, true);
            if (found.Count == 0)
            {
                Collect(found, true, true);
            }
            return found.Count > 0 ? found[0] : default(T);
        }

        /// <summary>Depth first on this object and its active children.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false, false);
            return found.ToArray();
        }

        /// <summary>This object's or the nearest parent's component of type T.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; (object)t != null; t = t.parent)
            {
                T match = t.gameObject.GetComponent<T>();
                if (match != null)
                {
                    return match;
                }
            }
            return default(T);
        }

        private bool Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in components)
            {
                if (c is T match && !c.destroyed)
                {
                    found.Add(match);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in ownTransform.Children())
            {
                if (child.gameObject.Collect(found, includeInactive, firstOnly) && firstOnly)
                {
                    return true;
                }
            }
            return false;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls methodName (public or private, 0 or 1 parameter) on every script of this active
        /// object; prints an [error] line when none has it, unless DontRequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (destroyed || !activeInHierarchy || IsPrefab)
            {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour script && !script.destroyed)
                {
                    received |= script.Call(methodName, value, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                EngineHost.Print("[error] SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>The first active scene object with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>The first active scene object with this tag, or null.</summary>
        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>Every active scene object with this tag, in creation order.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
