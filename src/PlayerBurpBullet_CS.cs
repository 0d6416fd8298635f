/*
 * Makes a projectile that moves horizontally at a fixed speed once SetBullet gives its direction.
 * When it hits a collider or enters a trigger on any layer but two excluded ones, it sends a
 * "Burp" message carrying its own transform to that object, shows its explosion under its own
 * parent and destroys itself. SetBullet must run before the bullet moves, because it fetches the
 * Rigidbody2D and sets the velocity.
 */
using UnityEngine;

public class PlayerBurpBullet_CS : MonoBehaviour
{
    public SpriteRenderer bulletSprite;

    private float speed_x = 12f;
    private Rigidbody2D bulletBody;

    public Transform explosion;

    // Use this for initialization
    void Start()
    {
        
    }
    
    public void SetBullet(bool directionRightRec)
    {
        bulletBody = GetComponent<Rigidbody2D>();

        if (directionRightRec)
        {
            // Facing right flips the sprite with a negative x scale and mirrors the local x
            // offset, so a spawn offset of -0.5 becomes 0.5.
            transform.localScale = new Vector3(-1f, 1f, 1f);
            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            bulletBody.velocity = new Vector2(speed_x, 0f);
        }
        else
        {
            bulletBody.velocity = new Vector2(-speed_x, 0f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    
    
    void OnCollisionEnter2D(Collision2D coll)
    {
        // Contacts on these two layers are ignored, and the bullet survives them.
        if (coll.collider.gameObject.layer != LayerMask.NameToLayer("NoRaycast") &&
            coll.collider.gameObject.layer != LayerMask.NameToLayer("Checkpoint"))
        {
            coll.collider.SendMessage("Burp", transform, SendMessageOptions.DontRequireReceiver); //Burp
            Debug.Log("Burp Coll: " + coll.collider.name);
                        
            // If the explosion is a child of this object, reparenting it first keeps it from being
            // destroyed along with the bullet.
            explosion.SetParent(transform.parent);
            explosion.gameObject.SetActive(true);
            Destroy(gameObject);
            
        }

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("NoRaycast") &&
            other.gameObject.layer != LayerMask.NameToLayer("Checkpoint"))
        {
            Debug.Log("Burp Trigg: " + other.name);
            // DontRequireReceiver lets targets with no Burp method still end the bullet without
            // raising an error.
            other.gameObject.SendMessage("Burp", transform, SendMessageOptions.DontRequireReceiver); //Burp
            explosion.SetParent(transform.parent);
            explosion.gameObject.SetActive(true);
            Destroy(gameObject);
        }
    }
}
