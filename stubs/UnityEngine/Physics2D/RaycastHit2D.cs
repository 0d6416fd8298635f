// Stand-in for the Unity engine's 2D physics: a raycast's result.
namespace UnityEngine
{
    /// <summary>The nearest collider a ray met; false (collider null) when it met none.</summary>
    public struct RaycastHit2D
    {
        /// <summary>The collider hit, or null.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>Where the ray met the collider (the origin when it starts inside).</summary>
        public Vector2 point { get; internal set; }

        /// <summary>Distance from the origin to the point.</summary>
        public float distance { get; internal set; }

        /// <summary>Normal of the face hit (the reverse direction when the ray starts inside).</summary>
        public Vector2 normal { get; internal set; }

        /// <summary>The collider's attached body, or null.</summary>
        public Rigidbody2D rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        /// <summary>The body's transform, or the collider's when it has no body.</summary>
        public Transform transform
        {
            get
            {
                if (collider == null)
                {
                    return null;
                }
                Rigidbody2D body = rigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
