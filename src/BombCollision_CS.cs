/*
 * Sits on the bomb collider and forwards trigger contacts, burps and hits to the parent
 * BombBaloon_CS through BombTouched. The exploded flag guards only the player-contact path. Once
 * falling is set, contact with any trigger sets off the bomb. Respawn restores the flags and the
 * start position.
 */
using UnityEngine;

public class BombCollision_CS : MonoBehaviour
{
    private bool falling;
    private bool exploded;
    // for respawn
    private Vector3 startPos;

    // Use this for initialization
    void Start()
    {
        // A local position is stored so the bomb returns to the same spot relative to its balloon.
        startPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && exploded == false)
        {
            GetComponentInParent<BombBaloon_CS>().BombTouched();
            exploded = true;
        }
        else if (falling)
        {
            GetComponentInParent<BombBaloon_CS>().BombTouched();
        }
    }

    public void setFalling()
    {
        falling = true;
    }

    public void DestroySelf()
    {
        // Removes only this bomb, and only when the parent does not respawn.
        if (GetComponentInParent<BombBaloon_CS>().respawn == false)
        {
            Destroy(gameObject);
        }
    }

    public void Burp()
    {
        GetComponentInParent<BombBaloon_CS>().BombTouched();
        exploded = true;
    }

    public void BurpArea(float delay)
    {
        // Schedules the detonation; BurpArea_CS passes a delay of 0.
        Invoke("Burp", delay);
    }

    /// <summary>
    /// The hit position is ignored; any hit detonates the bomb.
    /// </summary>
    public void Hit(Vector2 hitPos)
    {
        GetComponentInParent<BombBaloon_CS>().BombTouched();
        exploded = true;
    }

    public void Respawn()
    {
        exploded = false;
        falling = false;
        transform.localPosition = startPos;
    }
}
