using UnityEngine;

/// <summary>
/// Beer pickup that adds one beer for the burps.
/// </summary>
public class Beer_CS : MonoBehaviour
{
    public Transform particles;
    private bool getted = false;

    public bool IsUsed()
    {
        return getted;
    }

    /// <summary>
    /// The particles are reparented before this object is destroyed so the pickup effect outlives
    /// it.
    /// </summary>
    public void Getted()
    {
        getted = true;

        particles.SetParent(transform.parent);
        particles.gameObject.SetActive(true);

        Destroy(gameObject);
    }
}
