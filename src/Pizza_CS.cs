using UnityEngine;

/// <summary>
/// Pizza pickup that heals the player.
/// </summary>
public class Pizza_CS : MonoBehaviour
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
