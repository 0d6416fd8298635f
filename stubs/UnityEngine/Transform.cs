// Stand-in for the Unity engine: transforms (2D: position, z rotation, scale) and the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, z rotation and scale of an object relative to its parent. A point's world
    /// position is found by scaling, turning and moving it through each transform up to the root.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPos;
        private float localAngle;
        private Vector3 scale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        /// <summary>The topmost parent (this when it has none).</summary>
        public Transform root
        {
            get { return (object)parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return Children().GetEnumerator();
        }

        /// <summary>A copy of the child list, safe while the hierarchy changes.</summary>
        internal Transform[] Children()
        {
            return children.ToArray();
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return (object)parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>The scales multiplied up to the root (rotation ignored).</summary>
        public Vector3 lossyScale
        {
            get { return (object)parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
        }

        /// <summary>The z angle (degrees) relative to the parent, within [0, 360).</summary>
        public Vector3 localEulerAngles
        {
            get { return new Vector3(0f, 0f, Wrap(localAngle)); }
            set { localAngle = value.z; }
        }

        /// <summary>The world z angle (degrees), within [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get { return new Vector3(0f, 0f, Wrap(WorldAngle())); }
            set { localAngle = value.z - ParentAngle(); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, WorldAngle()); }
            set { eulerAngles = value.eulerAngles; }
        }

        private float WorldAngle()
        {
            return localAngle + ParentAngle();
        }

        private float ParentAngle()
        {
            return (object)parentTransform == null ? 0f : parentTransform.WorldAngle();
        }

        /// <summary>A local point in world space.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector2 turned = Turn(new Vector2(point.x * scale.x, point.y * scale.y), localAngle);
            Vector3 result = new Vector3(turned.x + localPos.x, turned.y + localPos.y, point.z * scale.z + localPos.z);
            return (object)parentTransform == null ? result : parentTransform.TransformPoint(result);
        }

        /// <summary>A world point in local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (object)parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector2 turned = Turn(new Vector2(p.x - localPos.x, p.y - localPos.y), -localAngle);
            return new Vector3(Divide(turned.x, scale.x), Divide(turned.y, scale.y), Divide(p.z - localPos.z, scale.z));
        }

        /// <summary>A world direction in local space (rotation only).</summary>
        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            Vector2 turned = Turn(direction, -WorldAngle());
            return new Vector3(turned.x, turned.y, direction.z);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// Moves this object under newParent (null: to the root), keeping its world position,
        /// angle and scale when worldPositionStays, else its local values.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            for (Transform t = newParent; (object)t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    return;
                }
            }
            Vector3 worldPos = position;
            float worldAngle = WorldAngle();
            Vector3 worldScale = lossyScale;
            Link(newParent);
            if (worldPositionStays)
            {
                position = worldPos;
                localAngle = worldAngle - ParentAngle();
                Vector3 parentScale = (object)newParent == null ? Vector3.one : newParent.lossyScale;
                scale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            RefreshTree();
        }

        /// <summary>Moves this transform under newParent (last child) without touching local values or sending messages.</summary>
        internal void Link(Transform newParent)
        {
            if ((object)parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if ((object)newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        /// <summary>Runs Refresh on every component of this object and below (after an active change).</summary>
        internal void RefreshTree()
        {
            foreach (Component c in gameObject.components.ToArray())
            {
                c.Refresh();
            }
            foreach (Transform child in Children())
            {
                child.RefreshTree();
            }
        }

        /// <summary>Takes old's local values, its place under its parent and its children.</summary>
        internal void TakePlaceOf(Transform old)
        {
            CopyLocal(old);
            parentTransform = old.parentTransform;
            if ((object)parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
            old.children.Clear();
            old.parentTransform = null;
        }

        /// <summary>Copies the local position, angle and scale of other.</summary>
        internal void CopyLocal(Transform other)
        {
            localPos = other.localPos;
            localAngle = other.localAngle;
            scale = other.scale;
        }

        /// <summary>An angle in degrees brought within [0, 360).</summary>
        internal static float Wrap(float degrees)
        {
            float result = degrees % 360f;
            if (result < 0f)
            {
                result += 360f;
            }
            return result >= 360f ? 0f : result;
        }

        /// <summary>v turned by degrees about the origin (counter-clockwise).</summary>
        internal static Vector2 Turn(Vector2 v, float degrees)
        {
            if (degrees == 0f)
            {
                return v;
            }
            double rad = degrees * System.Math.PI / 180.0;
            double c = System.Math.Cos(rad);
            double s = System.Math.Sin(rad);
            return new Vector2((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    /// <summary>
    /// The transform of a UI object. anchoredPosition is the local x and y (anchors and pivot
    /// are taken at the parent's centre). See GameObject for how an object gets one.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get
            {
                return localPosition;
            }
            set
            {
                localPosition = new Vector3(value.x, value.y, localPosition.z);
            }
        }
    }
}
