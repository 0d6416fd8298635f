// Stand-in for the Unity engine's 2D physics: rigid bodies.
namespace UnityEngine
{
    /// <summary>How a body moves: by gravity and pushes, only by its velocity, or not at all.</summary>
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    /// <summary>Axes a body may not move (or turn) along.</summary>
    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePosition | FreezeRotation
    }

    /// <summary>How AddForce acts: spread over the next step, or at once.</summary>
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    /// <summary>
    /// A body moved by the physics step: dynamic bodies fall with gravity, move by their velocity
    /// and are pushed out of solid colliders; kinematic ones only move by their velocity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        private RigidbodyType2D type = RigidbodyType2D.Dynamic;
        private float gravity = 1f;
        private RigidbodyConstraints2D frozen = RigidbodyConstraints2D.None;
        private bool simulate = true;
        private Vector2 speed;

        /// <summary>Force (mass 1) waiting for the next step.</summary>
        internal Vector2 pendingForce;

        public Rigidbody2D()
        {
            World.Hook();
        }

        /// <summary>Velocity in world units a second.</summary>
        public Vector2 velocity
        {
            get { return speed; }
            set { speed = value; }
        }

        /// <summary>Multiplies the downward gravity of 9.81.</summary>
        public float gravityScale
        {
            get { return gravity; }
            set { gravity = value; }
        }

        /// <summary>Dynamic, kinematic or static.</summary>
        public RigidbodyType2D bodyType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>True for a kinematic body; false makes it dynamic.</summary>
        public bool isKinematic
        {
            get { return type == RigidbodyType2D.Kinematic; }
            set { type = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>Frozen axes.</summary>
        public RigidbodyConstraints2D constraints
        {
            get { return frozen; }
            set { frozen = value; }
        }

        /// <summary>When false the body and its colliders take no part in physics at all.</summary>
        public bool simulated
        {
            get { return simulate; }
            set { simulate = value; }
        }

        /// <summary>Adds a force over the next step, or an impulse to the velocity at once (mass 1).</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                speed = new Vector2(speed.x + force.x, speed.y + force.y);
            }
            else
            {
                pendingForce = new Vector2(pendingForce.x + force.x, pendingForce.y + force.y);
            }
        }

        /// <summary>True when the body is frozen along x (axis 0) or y (axis 1).</summary>
        internal bool Frozen(int axis)
        {
            RigidbodyConstraints2D flag = axis == 0 ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY;
            return (frozen & flag) != 0;
        }
    }
}
