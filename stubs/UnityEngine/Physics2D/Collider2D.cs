// Stand-in for the Unity engine's 2D physics: colliders, all handled as axis-aligned boxes.
namespace UnityEngine
{
    /// <summary>An axis-aligned box in world units, the shape every collider is taken as.</summary>
    internal struct Box
    {
        public float MinX;
        public float MinY;
        public float MaxX;
        public float MaxY;

        public Box(float centreX, float centreY, float width, float height)
        {
            MinX = centreX - width / 2f;
            MaxX = centreX + width / 2f;
            MinY = centreY - height / 2f;
            MaxY = centreY + height / 2f;
        }

        public float Min(int axis)
        {
            return axis == 0 ? MinX : MinY;
        }

        public float Max(int axis)
        {
            return axis == 0 ? MaxX : MaxY;
        }

        /// <summary>This box moved by (dx, dy).</summary>
        public Box Shifted(float dx, float dy)
        {
            Box moved = this;
            moved.MinX += dx;
            moved.MaxX += dx;
            moved.MinY += dy;
            moved.MaxY += dy;
            return moved;
        }

        /// <summary>True when the boxes overlap, or come closer than margin.</summary>
        public bool Overlaps(Box other, float margin)
        {
            return MinX < other.MaxX + margin && other.MinX < MaxX + margin
                && MinY < other.MaxY + margin && other.MinY < MaxY + margin;
        }
    }

    /// <summary>
    /// Base of the 2D colliders. Its box is the shape's box scaled by the transform's lossyScale and
    /// centred at the transform's world position; rotation is ignored.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        private bool trigger;
        private Vector2 shift;

        protected Collider2D()
        {
            World.Hook();
        }

        /// <summary>A trigger reports overlaps but never pushes.</summary>
        public bool isTrigger
        {
            get { return trigger; }
            set { trigger = value; }
        }

        /// <summary>Centre of the shape in the object's local space.</summary>
        public Vector2 offset
        {
            get { return shift; }
            set { shift = value; }
        }

        /// <summary>The Rigidbody2D on this object or its nearest parent that has one, else null.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>The world box of the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Box box = WorldBox();
                Vector3 centre = new Vector3((box.MinX + box.MaxX) / 2f, (box.MinY + box.MaxY) / 2f, transform.position.z);
                return new Bounds(centre, new Vector3(box.MaxX - box.MinX, box.MaxY - box.MinY, 0f));
            }
        }

        /// <summary>
        /// The shape's centre (relative to the object's position) and size, both already scaled by
        /// scale (the signed lossy scale).
        /// </summary>
        internal abstract void Shape(Vector2 scale, out Vector2 centre, out Vector2 size);

        /// <summary>The collider's box in the world now.</summary>
        internal Box WorldBox()
        {
            Vector3 position = transform.position;
            Vector3 lossy = transform.lossyScale;
            Vector2 centre;
            Vector2 size;
            Shape(new Vector2(lossy.x, lossy.y), out centre, out size);
            return new Box(position.x + centre.x, position.y + centre.y, Mathf.Abs(size.x), Mathf.Abs(size.y));
        }

        /// <summary>The offset scaled (and so flipped) by the signed scale.</summary>
        internal Vector2 ScaledOffset(Vector2 scale)
        {
            return new Vector2(shift.x * scale.x, shift.y * scale.y);
        }
    }

    /// <summary>A box collider.</summary>
    public class BoxCollider2D : Collider2D
    {
        private Vector2 extent = new Vector2(1f, 1f);

        /// <summary>Width and height in local units.</summary>
        public Vector2 size
        {
            get { return extent; }
            set { extent = value; }
        }

        internal override void Shape(Vector2 scale, out Vector2 centre, out Vector2 size)
        {
            centre = ScaledOffset(scale);
            size = new Vector2(extent.x * scale.x, extent.y * scale.y);
        }
    }

    /// <summary>A circle collider, taken as its bounding box.</summary>
    public class CircleCollider2D : Collider2D
    {
        private float range = 0.5f;

        /// <summary>Radius in local units (scaled by the larger of the scale's axes).</summary>
        public float radius
        {
            get { return range; }
            set { range = value; }
        }

        internal override void Shape(Vector2 scale, out Vector2 centre, out Vector2 size)
        {
            centre = ScaledOffset(scale);
            float side = 2f * range * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            size = new Vector2(side, side);
        }
    }

    /// <summary>A capsule collider, taken as its bounding box.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        private Vector2 extent = new Vector2(0.5f, 1f);

        /// <summary>Width and height in local units.</summary>
        public Vector2 size
        {
            get { return extent; }
            set { extent = value; }
        }

        internal override void Shape(Vector2 scale, out Vector2 centre, out Vector2 size)
        {
            centre = ScaledOffset(scale);
            size = new Vector2(extent.x * scale.x, extent.y * scale.y);
        }
    }

    /// <summary>An edge collider, taken as the thin box around its points.</summary>
    public class EdgeCollider2D : Collider2D
    {
        private Vector2[] line = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        /// <summary>The edge's points in local units.</summary>
        public Vector2[] points
        {
            get { return line; }
            set { line = value; }
        }

        internal override void Shape(Vector2 scale, out Vector2 centre, out Vector2 size)
        {
            float minX = 0f;
            float minY = 0f;
            float maxX = 0f;
            float maxY = 0f;
            for (int i = 0; line != null && i < line.Length; i++)
            {
                Vector2 p = line[i];
                minX = i == 0 ? p.x : Mathf.Min(minX, p.x);
                minY = i == 0 ? p.y : Mathf.Min(minY, p.y);
                maxX = i == 0 ? p.x : Mathf.Max(maxX, p.x);
                maxY = i == 0 ? p.y : Mathf.Max(maxY, p.y);
            }
            Vector2 shifted = ScaledOffset(scale);
            centre = new Vector2(shifted.x + (minX + maxX) / 2f * scale.x, shifted.y + (minY + maxY) / 2f * scale.y);
            size = new Vector2((maxX - minX) * scale.x, (maxY - minY) * scale.y);
        }
    }
}
