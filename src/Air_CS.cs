using UnityEngine;

/// <summary>
/// Air pickup that refills the air while in black and white.
/// </summary>
public class Air_CS : MonoBehaviour
{
    public Transform particles;

    /// <summary>
    /// The particles are reparented before this object is destroyed so the pickup effect outlives
    /// it.
    /// </summary>
    public void Getted()
    {
        particles.SetParent(transform.parent);
        particles.gameObject.SetActive(true);

        Destroy(gameObject);
    }
}
