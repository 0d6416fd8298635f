// Stand-in for the Unity engine's 2D physics: collision details given to OnCollisionEnter2D/Exit2D.
namespace UnityEngine
{
    /// <summary>What a solid contact reports about the other side.</summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D other, Rigidbody2D otherBody, Vector2 relative)
        {
            collider = other;
            rigidbody = otherBody;
            relativeVelocity = relative;
        }

        /// <summary>The other collider.</summary>
        public Collider2D collider { get; private set; }

        /// <summary>The other collider's body, or null.</summary>
        public Rigidbody2D rigidbody { get; private set; }

        /// <summary>This side's velocity minus the other side's, at the moment of contact.</summary>
        public Vector2 relativeVelocity { get; private set; }

        /// <summary>The other side's body object, or its collider's object when it has no body.</summary>
        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
        }

        /// <summary>The transform of gameObject.</summary>
        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }
}
