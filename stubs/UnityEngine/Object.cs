// Stand-in for the Unity engine: the base object, its null semantics, Instantiate, Destroy and finding.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false.
    /// </summary>
    public class Object
    {
        private string objectName = "";

        /// <summary>Set when the object is really gone (end of frame after Destroy, or DestroyImmediate).</summary>
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>True when o is null or destroyed.</summary>
        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>A copy of original's whole object (see Cloner); for a component, its copy in the clone.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>A copy placed under parent with original's local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>A copy at a world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        /// <summary>A copy under parent at a world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }

        /// <summary>Destroys obj at the end of this frame, or t scaled seconds later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                EngineHost.QueueDestroy(obj, t);
            }
        }

        /// <summary>Destroys obj now.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineHost.DestroyNow(obj);
            }
        }

        /// <summary>Keeps the root of target's hierarchy across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go))
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        /// <summary>The first component (or GameObject) of type T on an active scene object, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every component (or GameObject) of type T on active scene objects, in creation order; prefabs are skipped.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        /// <summary>The same, with the inactive scene objects too when includeInactive.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T self)
                {
                    result.Add(self);
                }
                foreach (Component c in go.components)
                {
                    if (c is T match && !c.destroyed)
                    {
                        result.Add(match);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>A shallow copy, for Instantiate of assets and engine components.</summary>
        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }
    }

    /// <summary>A placeholder sprite asset known by its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A placeholder font asset known by its name.</summary>
    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A placeholder material asset known by its name.</summary>
    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }
}
