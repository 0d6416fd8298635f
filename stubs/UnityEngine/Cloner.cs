// Stand-in for the Unity engine: Instantiate's copy of an object hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a whole hierarchy: names (the root gets "(Clone)"), tags, layers, active flags and
    /// components. A script copy is a fresh instance (its field initialisers run) with its public
    /// and [SerializeField] fields copied; engine components are shallow copies fixed up by
    /// AfterClone. Copied references to objects inside the hierarchy point at their copies.
    /// Awake/OnEnable run on the copies once they are placed.
    /// </summary>
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            if (Object.IsNull(original))
            {
                throw new System.ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
            {
                Object asset = original.CloneShallow();
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is MonoBehaviour script)
                {
                    CopyFields(script, (MonoBehaviour)pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if ((object)parent != null)
            {
                t.Link(parent);
            }
            if (place)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if ((object)parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            t.RefreshTree();
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        /// <summary>Copies src and its children (without Refresh, so no message runs yet).</summary>
        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name);
            if (src.transform is RectTransform)
            {
                copy.UseTransform(new RectTransform());
            }
            copy.transform.CopyLocal(src.transform);
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.active = src.activeSelf;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component cc = c.CloneFor(copy);
                    copy.components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in src.transform.Children())
            {
                CopyTree(child.gameObject, map).transform.Link(copy.transform);
            }
            return copy;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]) of a script.</summary>
        private static void CopyFields(MonoBehaviour src, MonoBehaviour dst, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (System.Type type = src.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), true);
                    if (serialized && !field.IsInitOnly && !field.IsDefined(typeof(System.NonSerializedAttribute), false) && Copyable(field.FieldType))
                    {
                        field.SetValue(dst, Copy(field.GetValue(src), map));
                    }
                }
            }
        }

        /// <summary>Types Unity would serialize: values, strings, engine objects, and arrays or lists of them.</summary>
        private static bool Copyable(System.Type type)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Copyable(type.GetElementType());
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Copyable(type.GetGenericArguments()[0]);
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (value is System.Array array)
            {
                System.Array copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Copy(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Copy(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
