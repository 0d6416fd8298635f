using UnityEngine;

/// <summary>
/// A rifle soldier's shot: flies straight along x, hurts the player it hits and is removed by
/// ground and boxes.
/// </summary>
public class SoldierBullet_CS : MonoBehaviour
{
    private PlayerController_CS player;

    public void SetVelocity(float x)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(x, 0f);
    }

    /// <summary>
    /// The shooter's player may still be null; the bullet then hurts the player it touches.
    /// </summary>
    public void Setplayer(PlayerController_CS playerRec)
    {
        player = playerRec;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            PlayerController_CS target = player != null ? player : other.GetComponent<PlayerController_CS>();
            target.HitPos(transform.position);
            Destroy(gameObject);
        }
        else if (other.tag == "Ground" || other.tag == "GroundIce" || other.tag == "Box")
        {
            Destroy(gameObject);
        }
    }
}
