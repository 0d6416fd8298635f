/*
 * Drives a balloon carrying a bomb. Two downward raycasts, one unit to each side, detect the
 * player below and call Fall. Fall drops the bomb and sends the balloon upward. The bomb child,
 * BombCollision_CS, calls BombTouched on contact. BombTouched freezes the bomb, plays the
 * explosion, applies area damage 0.1 s later, and then either destroys the whole object or
 * restores it through RespawnSelf. BaloonTouched pops the balloon and drops the bomb with lighter
 * gravity than Fall does.
 */
using UnityEngine;

public class BombBaloon_CS : MonoBehaviour
{
    public LayerMask raycastLayerMask;
    public CircleCollider2D bomb;
    public CapsuleCollider2D baloon;
    public float explosionRange;
    public ContactFilter2D enemyContactFilter;
    public bool drop;

    /// <summary>
    /// Blocks Fall from re-triggering every frame; only RespawnSelf clears it.
    /// </summary>
    private bool fallen;
    public bool respawn;

    // sounds
    private string soundBombExplode = "Play_fx_bomb_explode";
    private string soundFall = "Play_fx_bomb_fall";
    private string soundBaloonExplode = "Play_fx_baloon_explode";
    private string soundIdle = "Play_fx_baloon_idle";

    // Use this for initialization
    void Start()
    {
        // Every sound event in this class first sets the "player_distance" parameter to a fixed
        // 10.
        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, baloon.gameObject);
        SoundManager_CS.Instance.PostEvent(soundIdle, baloon.gameObject);
        
    }

    // Update is called once per frame
    void Update()
    {
        if (fallen == false)
        {
            Vector2 positionRight = new Vector2(transform.position.x + 1f, transform.position.y);
            Vector2 directionRight = new Vector2(0f, -1f);
            // Casts straight down up to 30 units, hitting only the layers in raycastLayerMask.
            RaycastHit2D hitRight = Physics2D.Raycast(positionRight, directionRight, 30f, raycastLayerMask);
            Debug.DrawLine(positionRight, hitRight.point);

            Vector2 positionLeft = new Vector2(transform.position.x - 1f, transform.position.y);
            Vector2 directionLeft = new Vector2(0f, -1f);
            RaycastHit2D hitLeft = Physics2D.Raycast(positionLeft, directionLeft, 30f, raycastLayerMask);
            Debug.DrawLine(positionLeft, hitLeft.point);

            // Both rays must hit something; if either one misses, the bomb does not fall, even
            // when the other ray hit the player.
            if (hitRight.collider != null && hitLeft.collider != null)
            {
                if (hitRight.collider.tag == "Player" || hitLeft.collider.tag == "Player")
                {
                    Fall();
                }
            }
        }
    }

    public void BombTouched()
    {
        if (bomb != null)
        {
            bomb.enabled = false;
        }

        if (baloon != null)
        {
            // A balloon still at gravity 0 is hanging, so it pops along with the bomb; after Fall
            // sets it to -0.5, the rising balloon is left alone.
            if (baloon.GetComponent<Rigidbody2D>().gravityScale == 0)
            {
                baloon.enabled = false;
                baloon.GetComponent<Animator>().SetBool("Explosion", true);
                baloon.GetComponent<Animator>().SetBool("Respawn", false);

                SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, baloon.gameObject);
                SoundManager_CS.Instance.PostEvent(soundBaloonExplode, baloon.gameObject);
            }
        }

        bomb.GetComponent<Animator>().SetBool("Explosion", true);
        bomb.GetComponent<Animator>().SetBool("Respawn", false);
        
        // Stops the bomb where it is, so the explosion plays in place.
        bomb.GetComponent<Rigidbody2D>().gravityScale = 0;
        bomb.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        // Damage is applied 0.1 s after the explosion starts.
        Invoke("BombDamage", 0.1f);

        // Without respawn the object is removed after 1.5 s; with respawn it is restored after 2.5
        // s.
        if (respawn == false)
        {
            Invoke("DestroySelf", 1.5f);
        }
        else
        {
            Invoke("RespawnSelf", 2.5f);
        }

        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, bomb.gameObject);
        SoundManager_CS.Instance.PostEvent(soundBombExplode, bomb.gameObject);
    }

    public void BombDamage()
    {
        // The buffer holds 20 entries; contacts beyond 20 are dropped, and unused slots stay null,
        // so each slot is null-checked below.
        Collider2D[] hits = new Collider2D[20];

        Physics2D.OverlapCircle(bomb.transform.position, explosionRange, enemyContactFilter, hits);
        if (hits != null)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i] != null)
                {
                    // Objects on the Enemy layer and objects tagged Box receive "Hit" with the
                    // bomb's position; objects without a receiver are skipped.
                    if (hits[i].gameObject.layer == LayerMask.NameToLayer("Enemy") || hits[i].gameObject.tag == "Box")
                    {
                        hits[i].SendMessage("Hit", (Vector2)bomb.transform.position, SendMessageOptions.DontRequireReceiver);
                    }

                    if (hits[i].gameObject.tag == "Player")
                    {
                        // The player is handled through a direct call rather than a message.
                        hits[i].transform.GetComponent<PlayerController_CS>().HitPos(bomb.transform.position);
                    }
                }
            }
        }
    }

    public void BaloonTouched()
    {
        baloon.enabled = false;

        // Falls at gravity 1, compared with 2 in Fall; the balloon's gravity is left as it was.
        bomb.GetComponent<BombCollision_CS>().setFalling();
        bomb.GetComponent<Animator>().SetBool("Falling", true);
        baloon.GetComponent<Animator>().SetBool("Explosion", true);
        baloon.GetComponent<Animator>().SetBool("Respawn", false);

        bomb.GetComponent<Rigidbody2D>().gravityScale = 1f;

        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, baloon.gameObject);
        SoundManager_CS.Instance.PostEvent(soundBaloonExplode, baloon.gameObject);

        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, bomb.gameObject);
        SoundManager_CS.Instance.PostEvent(soundFall, bomb.gameObject);
    }

    public void Fall()
    {
        fallen = true;

        bomb.GetComponent<BombCollision_CS>().setFalling();
        bomb.GetComponent<Animator>().SetBool("Falling", true);
        bomb.GetComponent<Rigidbody2D>().gravityScale = 2f;
        // Negative gravity makes the released balloon drift upward.
        baloon.GetComponent<Rigidbody2D>().gravityScale = -0.5f;

        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, bomb.gameObject);
        SoundManager_CS.Instance.PostEvent(soundFall, bomb.gameObject);
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }

    public void RespawnSelf()
    {
        // The child components reset their flags and position first; then colliders and animators
        // are re-enabled, and clearing fallen re-arms the player detection.
        bomb.GetComponent<BombCollision_CS>().Respawn();
        baloon.GetComponent<BaloonCollision_CS>().Respawn();
        baloonRespawn();
        BombRespawn();
        fallen = false;
    }

    public void baloonRespawn()
    {
        baloon.enabled = true;
        baloon.GetComponent<Animator>().SetBool("Explosion", false);
        baloon.GetComponent<Animator>().SetBool("Respawn", true);
        baloon.GetComponent<Rigidbody2D>().gravityScale = 0f;
    }

    public void BombRespawn()
    {
        bomb.enabled = true;
        bomb.GetComponent<Animator>().SetBool("Explosion", false);
        bomb.GetComponent<Animator>().SetBool("Falling", false);
        bomb.GetComponent<Animator>().SetBool("Respawn", true);

        // Zero gravity and velocity hold the bomb at its restored position under the balloon.
        bomb.GetComponent<Rigidbody2D>().gravityScale = 0f;
        bomb.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}
