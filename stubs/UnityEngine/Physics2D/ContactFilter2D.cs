// Stand-in for the Unity engine's 2D physics: the filter of the overlap queries.
namespace UnityEngine
{
    /// <summary>
    /// Which colliders an overlap query keeps. A default filter keeps every collider (triggers too);
    /// with useLayerMask only those on the mask's layers.
    /// </summary>
    public struct ContactFilter2D
    {
        /// <summary>When true only colliders on layerMask's layers are kept.</summary>
        public bool useLayerMask;

        /// <summary>The layers kept when useLayerMask is on.</summary>
        public LayerMask layerMask;

        /// <summary>Keeps only the mask's layers.</summary>
        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        /// <summary>True when the collider passes the filter.</summary>
        internal bool Keeps(Collider2D collider)
        {
            return !useLayerMask || Physics2D.OnMask(collider, layerMask);
        }
    }
}
