// Stand-in for the Unity engine's 2D physics: effectors.
namespace UnityEngine
{
    /// <summary>Base of the 2D effectors; only its enabled state matters here.</summary>
    public class Effector2D : Behaviour
    {
    }

    /// <summary>
    /// While enabled, makes the colliders on its object one-way: bodies pass from below and are
    /// held only when they come from above.
    /// </summary>
    public class PlatformEffector2D : Effector2D
    {
    }
}
