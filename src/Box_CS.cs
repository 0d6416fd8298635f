/*
 * Runs a pushable, breakable box each physics step unless it is kinematic. Short raycasts look at
 * each side: a box touching on the left, right or top blocks pushing, water just below makes the
 * box float, and ground below sets onGround. These results and the player-contact flags from the
 * collision callbacks then select the Rigidbody2D constraints. Drag sounds start and stop with
 * horizontal motion on the ground. Hit, a burp, or a petrified player landing on top replaces the
 * box with boxBroken.
 */
using UnityEngine;

public class Box_CS : MonoBehaviour
{
    private Transform playerTransform;
    private Rigidbody2D boxBody;
    private BoxCollider2D boxCollider;
    public bool breakable;
    public bool kinematic;
    private bool broken;
    public Transform boxBroken;

    /// <summary>
    /// Reset to true every step before the checks; any single check can clear it for that step.
    /// </summary>
    private bool canPush = true;
    /// <summary>
    /// Set by OnCollisionEnter2D and cleared by OnCollisionExit2D when the player touches or leaves
    /// the box.
    /// </summary>
    private bool playerFlag;
    private bool playerHead;
    private int boxes;
    private bool floating;
    private bool floatingSet;
    private bool onGround;
    private bool dragging;

    // sounds
    private string soundDragStart = "Play_fx_box_drag_start";
    private string soundDragStop = "Play_fx_box_drag_stop";

    // Use this for initialization
    void Start()
    {
        boxBody = GetComponent<Rigidbody2D>();
        // Kinematic boxes skip all of the per-step logic in FixedUpdate.
        boxBody.isKinematic = kinematic;
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void FixedUpdate()
    {
        if (kinematic == false)
        {
            canPush = true;
            CheckLeft();
            CheckRight();
            CheckTop();
            CheckBottom();

            // A player underneath takes precedence and freezes the box completely, so it cannot
            // slide off or push down.
            if (playerHead == true)
            {
                boxBody.constraints = RigidbodyConstraints2D.FreezeAll;
                boxBody.velocity = Vector2.zero;
            }
            else if (canPush == true && playerFlag == true)
            {
                // Only a player in contact, with no box jammed beside or on top, frees horizontal
                // movement.
                boxBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
            else
            {
                // X stays frozen otherwise, so the box only falls vertically.
                boxBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
            }

            // While floating, the drag sound is stopped and a random upward push of 5 to 7.5 each
            // step, with gravity reduced to 0.5, makes the box bob on the water.
            if (floating)
            {
                if (dragging)
                {
                    dragging = false;
                    SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, this.gameObject);
                    SoundManager_CS.Instance.PostEvent(soundDragStop, this.gameObject);
                }
                
                float force = UnityEngine.Random.Range(5, 7.5f);
                boxBody.AddForce(new Vector2(0, force), ForceMode2D.Force);
                boxBody.gravityScale = 0.5f;
            }
            else
            {
                boxBody.gravityScale = 2f;

                if (onGround)
                {
                    // Any nonzero horizontal speed on the ground counts as dragging; the start
                    // sound posts only on the transition into dragging.
                    if (boxBody.velocity.x != 0)
                    {
                        if (dragging == false)
                        {
                            dragging = true;
                            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, this.gameObject);
                            SoundManager_CS.Instance.PostEvent(soundDragStart, this.gameObject);
                        }
                    }
                    else
                    {
                        if (dragging)
                        {
                            dragging = false;
                            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, this.gameObject);
                            SoundManager_CS.Instance.PostEvent(soundDragStop, this.gameObject);
                        }
                    }
                }
                else
                {
                    // Leaving the ground, for example by being pushed off a ledge, ends the drag
                    // sound.
                    if (dragging)
                    {
                        dragging = false;
                        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, this.gameObject);
                        SoundManager_CS.Instance.PostEvent(soundDragStop, this.gameObject);
                    }
                }
            }
        }
    }

    void CheckLeft()
    {
        // The ray starts 0.001 outside the collider edge so it does not hit the box's own
        // collider; a box within 0.05 counts as touching.
        Vector2 positionLeft = new Vector2(boxCollider.bounds.min.x - 0.001f, transform.position.y);
        Vector2 directionLeft = new Vector2(-1f, 0);
        RaycastHit2D hitLeft = Physics2D.Raycast(positionLeft, directionLeft, 1f);
        Debug.DrawLine(positionLeft, hitLeft.point);

        if (hitLeft.collider != null && hitLeft.collider.tag == "Box")
        {
            if (hitLeft.distance < 0.05f)
            {
                canPush = false;
            }
        }
    }

    void CheckRight()
    {
        Vector2 positionRight = new Vector2(boxCollider.bounds.max.x + 0.001f, transform.position.y);
        Vector2 directionRight = new Vector2(1f, 0);
        RaycastHit2D hitRight = Physics2D.Raycast(positionRight, directionRight, 1f);
        Debug.DrawLine(positionRight, hitRight.point);

        if (hitRight.collider != null && hitRight.collider.tag == "Box")
        {
            if (hitRight.distance < 0.05f)
            {
                canPush = false;
            }
        }
    }

    private void CheckTop()
    {
        // A box stacked on top also blocks pushing.
        Vector2 positionTop = new Vector2(transform.position.x, boxCollider.bounds.max.y + 0.001f);
        Vector2 directionTop = new Vector2(0, 1f);
        RaycastHit2D hitTop = Physics2D.Raycast(positionTop, directionTop, 1f);
        Debug.DrawLine(positionTop, hitTop.point);

        if (hitTop.collider != null && hitTop.collider.tag == "Box")
        {
            if (hitTop.distance < 0.05f)
            {
                canPush = false;
            }
        }
    }

    void CheckBottom()
    {
        // Recomputed every step; in the water branch, onGround keeps its previous value.
        floating = false;

        Vector2 positionBottom = new Vector2(transform.position.x, boxCollider.bounds.min.y - 0.001f);
        Vector2 directionBottom = new Vector2(0, -1f);
        RaycastHit2D hitBottom = Physics2D.Raycast(positionBottom, directionBottom, 1f);
        Debug.DrawLine(positionBottom, hitBottom.point);

        if (hitBottom.collider != null && hitBottom.collider.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            // Water counts only within 0.15 units, so a box above the surface still falls
            // normally.
            if (hitBottom.distance < 0.15f)
            {
                floating = true;
            }
        }
        else if (hitBottom.collider != null)
        {
            // Only colliders tagged Ground or GroundIce count as ground; other boxes do not.
            if (hitBottom.collider.gameObject.tag == "Ground" || hitBottom.collider.gameObject.tag == "GroundIce")
            {
                onGround = true;
            }
            else
            {
                onGround = false;
            }
        }
        else
        {
            onGround = false;
        }
    }

    public void Burp(Transform playerTransformRec)
    {
        playerTransform = playerTransformRec;
        BurpEffect();
    }

    public void BurpArea(float delay)
    {
        Invoke("BurpEffect", delay);
    }

    public void Hit(Vector2 hitPos)
    {
        // Non-breakable boxes log the message but otherwise ignore hits.
        Debug.Log("Break");
        if (breakable)
        {
            Break();
        }
    }

    private void BurpEffect()
    {
        if (breakable)
        {
            Break();
        }
    }
    
    private void Break()
    {
        broken = true;
        // The broken version is moved to the parent and to this position before Destroy, so it
        // stays in the scene.
        boxBroken.SetParent(transform.parent);
        boxBroken.position = transform.position;
        boxBroken.gameObject.SetActive(true);
        Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            playerFlag = true;

            // The player's bottom above the box's top means the player landed on it; only a
            // petrified player moving vertically faster than 0.1 relative to the box breaks it.
            if (coll.collider.bounds.min.y > boxCollider.bounds.max.y)
            {
                PlayerController_CS playerController = coll.collider.transform.GetComponent<PlayerController_CS>();

                if (playerController.IsPetrified())
                {
                    if (Mathf.Abs(coll.relativeVelocity.y) > 0.1f)
                    {
                        Break();
                    }
                }
            }
            else if (coll.collider.bounds.max.y < boxCollider.bounds.min.y)
            {
                playerHead = true;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            // Both flags clear together on any exit of the player.
            playerFlag = false;
            playerHead = false;
        }
    }
}
