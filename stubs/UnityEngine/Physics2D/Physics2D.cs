// Stand-in for the Unity engine's 2D physics: the queries (raycast and overlaps).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Queries over the live colliders (enabled, on active scene objects, with a simulated body or
    /// none). Triggers are hit too, and a shape around a ray's origin is hit at distance 0.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>Every layer but 2, "Ignore Raycast".</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest collider on the mask's layers along the ray, within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = new RaycastHit2D();
            float length = Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (length == 0f || distance < 0f)
            {
                return best;
            }
            Vector2 way = new Vector2(direction.x / length, direction.y / length);
            foreach (Collider2D collider in World.Live())
            {
                if (!OnMask(collider, layerMask))
                {
                    continue;
                }
                float at;
                Vector2 normal;
                if (Cast(collider.WorldBox(), origin, way, distance, out at, out normal) && (best.collider == null || at < best.distance))
                {
                    best.collider = collider;
                    best.distance = at;
                    best.normal = normal;
                    best.point = new Vector2(origin.x + way.x * at, origin.y + way.y * at);
                }
            }
            return best;
        }

        /// <summary>Puts the colliders the circle touches that pass the filter into results; returns how many.</summary>
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D collider in World.Live())
            {
                if (count < results.Length && contactFilter.Keeps(collider) && Touches(collider.WorldBox(), point, radius))
                {
                    results[count++] = collider;
                }
            }
            return count;
        }

        /// <summary>
        /// Puts the colliders that overlap the given one and pass the filter into results (not the
        /// collider itself nor those of its own body); returns how many.
        /// </summary>
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            if (collider == null || !World.IsLive(collider))
            {
                return count;
            }
            Box box = collider.WorldBox();
            Rigidbody2D body = collider.attachedRigidbody;
            foreach (Collider2D other in World.Live())
            {
                if (count >= results.Length || other == collider || (body != null && other.attachedRigidbody == body))
                {
                    continue;
                }
                if (contactFilter.Keeps(other) && box.Overlaps(other.WorldBox(), 0f))
                {
                    results[count++] = other;
                }
            }
            return count;
        }

        internal static bool OnMask(Collider2D collider, int layerMask)
        {
            return ((layerMask >> collider.gameObject.layer) & 1) != 0;
        }

        /// <summary>True when the circle touches the box.</summary>
        private static bool Touches(Box box, Vector2 point, float radius)
        {
            float dx = point.x - Mathf.Clamp(point.x, box.MinX, box.MaxX);
            float dy = point.y - Mathf.Clamp(point.y, box.MinY, box.MaxY);
            return dx * dx + dy * dy <= radius * radius;
        }

        /// <summary>Where a ray of unit direction way enters the box within distance (0 when it starts inside).</summary>
        private static bool Cast(Box box, Vector2 origin, Vector2 way, float distance, out float at, out Vector2 normal)
        {
            float near = 0f;
            float far = distance;
            normal = new Vector2(-way.x, -way.y);
            for (int axis = 0; axis < 2; axis++)
            {
                float from = axis == 0 ? origin.x : origin.y;
                float step = axis == 0 ? way.x : way.y;
                if (Mathf.Abs(step) < 1e-9f)
                {
                    if (from < box.Min(axis) || from > box.Max(axis))
                    {
                        at = 0f;
                        return false;
                    }
                    continue;
                }
                float enter = ((step > 0f ? box.Min(axis) : box.Max(axis)) - from) / step;
                float leave = ((step > 0f ? box.Max(axis) : box.Min(axis)) - from) / step;
                if (enter > near)
                {
                    near = enter;
                    normal = axis == 0 ? new Vector2(-Mathf.Sign(step), 0f) : new Vector2(0f, -Mathf.Sign(step));
                }
                far = Mathf.Min(far, leave);
            }
            at = near;
            return near <= far;
        }
    }
}
