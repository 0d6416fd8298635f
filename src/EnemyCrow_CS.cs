/*
 * Drives a flying crow enemy that patrols between two x positions, can swoop at the player, and
 * dies when stomped or hit. Each Update first casts three upward rays to decide whether the player
 * stands on top; OnTriggerEnter2D reads that result to choose between a stomp kill and damaging
 * the player. The crow patrols while charge is false; with charge set it instead watches for the
 * player below and in front of it and starts a timed attack. Both death paths cancel pending
 * invokes, stop tweens, set dead and destroy the parent object after five seconds. Child animation
 * events call attackStop and HitFinish through CrowAnimationEvent_CS.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyCrow_CS : MonoBehaviour {

    public Transform target;

    private Rigidbody2D enemyBody;
    private BoxCollider2D enemyCollider;
    private Animator enemyAnimator;
    private SpriteRenderer enemySprite;

    /// <summary>
    /// The player must be closer than this distance in world units before the attack checks run.
    /// </summary>
    [SerializeField] private float chargeDist = 5.0f;

    /// <summary>
    /// Holds the target's local x, used as a signed patrol width.
    /// </summary>
    private float xDirection;
    private float startX;
    private float leftX;
    private float rightX;
    /// <summary>
    /// Current patrol heading; its Inspector value is the starting direction, and a true value
    /// flips the sprite in Start.
    /// </summary>
    public bool directionRight;
    /// <summary>
    /// When true, the patrol branch in Update is skipped and the crow waits to attack instead.
    /// </summary>
    public bool charge;
    private float collSizeX;
    private PlayerController_CS playerController;
    /// <summary>
    /// Set by Attack and not cleared in this class, so the attack checks in Update stop after the
    /// first attack.
    /// </summary>
    private bool attacking;
    private bool attackEnd;
    private bool dead;
    /// <summary>
    /// Recomputed every Update from the upward rays and read by OnTriggerEnter2D.
    /// </summary>
    private bool playerOnTop;

    /// <summary>
    /// The player may be at most this far below the crow to trigger an attack.
    /// </summary>
    [SerializeField] private float maxHeightDiff = 3.5f;

    public LayerMask raycastLayerMask;
    public Transform enemyHit;
    
    public string soundAttack = "Play_fx_bat_attack";
    public string soundIdle = "Play_fx_bat_idle";
    public string soundDeath = "Play_fx_bat_death";

    // Start is called before the first frame update
    void Start() {
        collSizeX = GetComponent<BoxCollider2D>().size.x;
        enemyBody = GetComponent<Rigidbody2D>();
        enemyCollider = GetComponent<BoxCollider2D>();
        enemyAnimator = GetComponentInChildren<Animator>();
        enemySprite = GetComponentInChildren<SpriteRenderer>();

        startX = transform.localPosition.x;
        xDirection = target.localPosition.x;

        // For example, startX 4 with a target local x of -3 gives leftX 1 and rightX 4, while a
        // target local x of 3 gives 4 and 7.
        if (xDirection > 0) {
            leftX = startX;
            rightX = startX + Mathf.Abs(xDirection);
        } else {
            leftX = startX - Mathf.Abs(xDirection);
            rightX = startX;
        }

        if (directionRight) {
            enemySprite.flipX = true;
        }

        // Each sound event is preceded by setting the "player_distance" parameter to 10 on this
        // object.
        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10.0f, this.gameObject);
        SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
    }

    // Update is called once per frame
    void Update() {
        // The rays start at the collider's left edge, centre and right edge at the crow's pivot
        // height and go 30 units straight up; collSizeX is the collider's unscaled width.
        RaycastHit2D hitRight = Physics2D.Raycast(new Vector2(transform.position.x + collSizeX * 0.5f, transform.position.y), new Vector2(0, 1),
                                                 30.0f, raycastLayerMask);
        Debug.DrawLine(new Vector2(transform.position.x + collSizeX * 0.5f, transform.position.y), hitRight.point);

        RaycastHit2D hitLeft = Physics2D.Raycast(new Vector2(transform.position.x - collSizeX * 0.5f, transform.position.y), new Vector2(0, 1), 30.0f,
                                                   raycastLayerMask);
        Debug.DrawLine(new Vector2(transform.position.x - collSizeX * 0.5f, transform.position.y), hitLeft.point);

        RaycastHit2D hitMiddle = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), new Vector2(0, 1), 30.0f,
                                                   raycastLayerMask);
        Debug.DrawLine(new Vector2(transform.position.x, transform.position.y), hitMiddle.point);

        playerOnTop = false;
        if (hitRight.collider != null || hitLeft.collider != null || hitMiddle.collider != null) {
            if (hitRight.collider != null && hitRight.collider.tag == "Player") {
                // A player counts as on top only if the bottom of its collider is above the crow's
                // pivot, so an overlap from the side does not count.
                if (hitRight.collider.bounds.min.y > transform.position.y) {
                    playerOnTop = true;
                }
            }

            if (hitLeft.collider != null && hitLeft.collider.tag == "Player") {
                if (hitLeft.collider.bounds.min.y > transform.position.y) {
                    playerOnTop = true;
                }
            }

            if (hitMiddle.collider != null && hitMiddle.collider.tag == "Player") {
                if (hitMiddle.collider.bounds.min.y > transform.position.y) {
                    playerOnTop = true;
                }
            }
        }

        // Patrol moves at 2 units/s until the bound is passed, then reverses; flipX true means
        // facing right.
        if (!charge && !dead) {
            if (directionRight) {
                // Local x is compared here because the bounds were taken from localPosition in
                // Start.
                if (rightX > transform.localPosition.x) {
                    enemySprite.flipX = true;
                    enemyBody.velocity = new Vector2(2, 0);
                } else {
                    directionRight = false;
                    enemySprite.flipX = false;
                    enemyBody.velocity = new Vector2(-2, 0);
                }
            } else {
                if (leftX < transform.localPosition.x) {
                    enemySprite.flipX = false;
                    enemyBody.velocity = new Vector2(-2, 0);
                } else {
                    directionRight = true;
                    enemySprite.flipX = true;
                    enemyBody.velocity = new Vector2(2, 0);
                }
            }
        } else if(!attacking && !dead) {
            // The player is looked up by name once; the first frame spent in this branch only
            // caches it.
            if (playerController == null) {
                playerController = GameObject.Find("Player").GetComponent<PlayerController_CS>();
            } else {
                Vector2 enemyPlayer = (transform.position - playerController.transform.position);
                float distPlayer = Mathf.Abs(enemyPlayer.magnitude);

                // An attack requires the player within chargeDist, on the side the crow faces,
                // below it by less than maxHeightDiff, and a 10-unit ray toward it that first hits
                // the Player tag.
                if (distPlayer < chargeDist) {
                    if (directionRight) {
                        if (playerController.transform.position.x > transform.position.x) {
                            if (playerController.transform.position.y < transform.position.y) {
                                if(playerController.transform.position.y > transform.position.y - maxHeightDiff) {
                                    Vector3 direction = playerController.transform.position - transform.position;
                                    // The ray uses raycastLayerMask, so a collider on that mask
                                    // between the crow and the player blocks the attack.
                                    RaycastHit2D hit = Physics2D.Raycast(transform.position, direction.normalized, 10.0f, raycastLayerMask);
                                    Debug.DrawLine(transform.position, hit.point);

                                    if (hit.collider.tag == "Player") {
                                        Attack();
                                    }
                                }
                            }
                        }
                    } else {
                        if (playerController.transform.position.x < transform.position.x) {
                            if (playerController.transform.position.y < transform.position.y) {
                                if(playerController.transform.position.y > transform.position.y - maxHeightDiff) {
                                    Vector3 direction = playerController.transform.position - transform.position;
                                    RaycastHit2D hit = Physics2D.Raycast(transform.position, direction.normalized, 10.0f, raycastLayerMask);
                                    Debug.DrawLine(transform.position, hit.point);

                                    if (hit.collider.gameObject != null && hit.collider.tag == "Player") {
                                        Attack();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the swoop: the root animator gets "attack" or "attackRight" by facing, the sprite
    /// animator gets "attack", and AttackStart and AttackEnd fire 1.2 s and 1.85 s later unless
    /// already pending.
    /// </summary>
    private void Attack() {
        if (!dead) {
            attacking = true;

            if (!directionRight) {
                enemyAnimator.SetBool("attack", true);
            } else {
                enemyAnimator.SetBool("attackRight", true);
            }

            enemySprite.GetComponent<Animator>().SetBool("attack", true);

            if (!IsInvoking("AttackStart")) {
                Invoke("AttackStart", 1.2f);
            }

            if (!IsInvoking("AttackEnd")) {
                Invoke("AttackEnd", 1.85f);
            }

            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10.0f, this.gameObject);
            SoundManager_CS.Instance.PostEvent(soundAttack, this.gameObject);
        }
    }

    private void DestroyThis() {
        Destroy(transform.parent.gameObject);
    }

    private void AttackStart() {

    }

    private void AttackEnd() {
        attackEnd = true;

        // Five seconds after the attack ends, only this object is destroyed, unlike DestroyThis,
        // which removes the parent.
        Invoke("DestroyAfterTime", 5.0f);
    }

    /// <summary>
    /// Called by the sprite's animation event through CrowAnimationEvent_CS to leave the attack
    /// animation.
    /// </summary>
    public void attackStop() {
        enemySprite.GetComponent<Animator>().SetBool("attack", false);
    }

    private void DestroyAfterTime() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Stomp death: CancelInvoke drops any pending attack and destroy timers, the root animator and
    /// DOTween tweens are stopped, the sprite animator gets Hit, and the parent is destroyed after
    /// 5 s.
    /// </summary>
    private void DeathHead() {
        if (!dead) {
            CancelInvoke();
            enemySprite.GetComponent<Animator>().SetBool("Hit", true);
            GetComponent<Animator>().enabled = false;

            transform.DOKill();

            dead = true;

            Invoke("DestroyThis", 5.0f);

            Transform hit = Instantiate(enemyHit, transform.parent);

            float topY = GetComponent<Collider2D>().bounds.max.y;

            // The hit effect is placed at the top edge of the crow's collider.
            hit.position = new Vector3(transform.position.x, topY, transform.position.z);

            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10.0f, this.gameObject);
            SoundManager_CS.Instance.PostEvent(soundDeath, this.gameObject);
        }
    }

    /// <summary>
    /// Uses playerOnTop from the latest Update: if the player is on top, the crow dies and the
    /// player is bounced via EnemyDeathHeadJump; otherwise the player is damaged from the crow's
    /// position.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if (!dead) {
            if (other.tag == "Player") {
                if (playerOnTop) {
                    DeathHead();
                    other.GetComponent<PlayerController_CS>().EnemyDeathHeadJump(transform.position);
                } else {
                    if(playerController == null) {
                        playerController = other.transform.GetComponent<PlayerController_CS>();
                    }
                    playerController.HitPos(transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Same death as DeathHead but without the hit effect; hitPos is not used.
    /// </summary>
    private void Hit(Vector2 hitPos) {
        if (!dead) {
            CancelInvoke();
            enemySprite.GetComponent<Animator>().SetBool("Hit", true);

            GetComponent<Animator>().enabled = false;
            transform.DOKill();

            dead = true;

            Invoke("DestroyThis", 5.0f);

            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10.0f, this.gameObject);
            SoundManager_CS.Instance.PostEvent(soundDeath, this.gameObject);
        }
    }

    /// <summary>
    /// Called at the end of the Hit animation through CrowAnimationEvent_CS; the gravity makes the
    /// body fall, and the object moves to layer 18.
    /// </summary>
    public void HitFinish() {
        GetComponent<Rigidbody2D>().gravityScale = 5.0f;
        gameObject.layer = 18;
    }

    public void Burp() {
        Hit(transform.position);
        GetComponent<Animator>().SetBool("Hit", true);
    }

    /// <summary>
    /// Schedules Burp after delay seconds; Burp kills the crow through Hit.
    /// </summary>
    public void BurpArea(float delay) {
        Invoke("Burp", delay);
    }
}
