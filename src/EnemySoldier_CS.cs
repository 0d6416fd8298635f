/*
 * Runs one enemy soldier that patrols, chases, punches or shoots, can be stunned, and dies from
 * stomps, boxes or death zones. Each physics step FixedUpdate first calls CheckCollision, which
 * casts horizontal and vertical rays and sets the shared flags (chasing, attacking, attackPause,
 * changeDirectionPause, death). FixedUpdate then turns those flags into velocity, sprite flip,
 * animator bools and sounds. Delayed Invoke callbacks clear the flags again: AttackPauseOff,
 * ChangeDirectionPauseOff, SetChasingFalse and StunnedOff. Other code drives the soldier through
 * Hit, Burp, BurpArea and the animation-event methods, and each sound event is preceded by setting
 * the "player_distance" RTPC to 10.
 */
using UnityEngine;

public class EnemySoldier_CS : MonoBehaviour
{

    /// <summary>
    /// Picks speedRun over speedWalk while chasing. Together with runPunch it also decides whether
    /// an idle soldier is stopped and whether Attack starts the attack animation.
    /// </summary>
    public bool canRun = true;
    /// <summary>
    /// Attack returns without effect when this is false, so such a soldier only fights through
    /// AttackHead.
    /// </summary>
    public bool runPunch = true;
    /// <summary>
    /// When set, a soldier that is not chasing or attacking walks back and forth between leftX and
    /// rightX.
    /// </summary>
    public bool patrol;

    /// <summary>
    /// Only the stomp in AttackHead decrements this; the other death paths set death directly and
    /// ignore it.
    /// </summary>
    public int life = 1;

    public float speedWalk = 2f;
    public float speedRun = 4f;

    /// <summary>
    /// Reach used behind the soldier in AttackHead-free checks and as the reach when a stunned
    /// soldier looks backwards.
    /// </summary>
    public float attackDistance = 0.4f;
    public float rifleAttackDistance = 4f;
    /// <summary>
    /// Reach in the facing direction; Start replaces it with rifleAttackDistance for rifle
    /// soldiers, and PlayerHit also uses it to confirm a punch.
    /// </summary>
    private float currentAttackDistance = 0.4f;
    /// <summary>
    /// In chase mode, a player seen in the facing direction closer than this, but beyond reach,
    /// sets chasing.
    /// </summary>
    public float chaseDistance = 6f;
    /// <summary>
    /// Seconds between the start of a punch and PlayerHit checking the range again, so a player who
    /// steps away in time is not hit.
    /// </summary>
    public float damageDelay = 0.4f;
    /// <summary>
    /// Seconds for which attackPause blocks movement and new attacks after each attack.
    /// </summary>
    public float attackPauseTime = 1.2f;
    private float deathPauseTime = 2f;
    /// <summary>
    /// A lower horizontal ray hitting a non-player object nearer than this counts as a wall and
    /// makes the soldier pause and turn.
    /// </summary>
    private float wallDistanceMax = 0.7f;

    /// <summary>
    /// Local x of destination; its sign decides on which side of the start point the patrol range
    /// lies.
    /// </summary>
    private float xDirection;
    public bool chase;
    /// <summary>
    /// Current facing. The sprite's flipX mirrors it: true means facing right.
    /// </summary>
    public bool directionRight;
    public bool rifle;

    /// <summary>
    /// Start reads its local x without a null check, so it must be assigned.
    /// </summary>
    public Transform destination;

    private Rigidbody2D enemyBody;
    private BoxCollider2D enemyCollider;
    private Animator enemyAnimator;
    private SpriteRenderer enemySprite;

    /// <summary>
    /// Corner, edge and centre points of the collider in local space; CheckCollision and PlayerHit
    /// transform them to world space each time, so they follow the soldier.
    /// </summary>
    private Vector3 topLeftLocal;
    private Vector3 topRightLocal;
    private Vector3 btmLeftLocal;
    private Vector3 btmRightLocal;

    private Vector3 leftCenterLocal;
    private Vector3 rightCenterLocal;

    private Vector3 bottomCenterLocal;
    private Vector3 topCenterLocal;

    public LayerMask raycastLayerMask;

    private float verticalGap;
    private float horizonatlGap;

    /// <summary>
    /// attacking blocks a new attack until AttackEndEvent clears it; attackPause freezes movement
    /// until AttackPauseOff.
    /// </summary>
    private bool attacking;
    private bool chasing;
    private bool attackPause;
    private bool hitLeft;
    private bool canPatrol;
    private bool stunned;
    /// <summary>
    /// Set while the soldier waits before turning at a wall or ledge; ChangeDirectionPauseOff flips
    /// the facing and clears it one second later.
    /// </summary>
    private bool changeDirectionPause;

    /// <summary>
    /// When false, trigger contact with a "Death" object does not kill this soldier.
    /// </summary>
    public bool canDeath = true;

    /// <summary>
    /// With shootTimed, Start calls Shot repeatedly every timedShotDelay seconds; such soldiers
    /// also skip wall checks and never shoot from Attack.
    /// </summary>
    public float timedShotDelay;
    public bool shootTimed;
    /// <summary>
    /// Delay between Attack and Shot for rifle soldiers that do not shoot on a timer.
    /// </summary>
    public float bulletDelay;

    /// <summary>
    /// Patrol range bounds in local x, derived in Start from the start position and destination.
    /// </summary>
    private float startX;
    private float leftX;
    private float rightX;

    private bool death;

    /// <summary>
    /// Cached from the first ray hit that reaches Attack or AttackHead; it stays null until then,
    /// which also gates player-contact damage in OnTriggerEnter2D.
    /// </summary>
    PlayerController_CS playerController;

    [Header("Sounds")]
    public string soundIdle = "Play_fx_soldier_idle";
    public string soundWalk = "Play_fx_soldier_walk";
    public string soundRun = "Play_fx_soldier_run";
    public string soundDeath = "Play_fx_soldier_death";
    public string soundPunch = "Play_fx_soldier_punch";
    public string soundFire = "Play_fx_soldier_fire";
    public string soundStunned = "Play_fx_soldier_stunned";

    [HideInInspector]
    public SoldierBullet_CS soldierBullet;
    /// <summary>
    /// Local offset of the bullet template, recorded in Start; Shot mirrors its x to the facing
    /// side.
    /// </summary>
    private Vector2 bulletStartPos;
    /// <summary>
    /// Prefab spawned by DeathHead and Hit at the soldier's position.
    /// </summary>
    public Transform enemyHit;

    private float deathPauseTimer;
    private bool hitted;

    /// <summary>
    /// World x of the last Burp source; ChangeDirectionByStunned turns the soldier toward it.
    /// </summary>
    private float burpPosX;

    // Use this for initialization
    void Start()
    {

        // Set before the rifle check below so rifle soldiers end up with rifleAttackDistance
        // instead.
        currentAttackDistance = attackDistance;

        if (soldierBullet != null)
        {
            // Read before any bullet is spawned, because Shot needs this offset for every shot.
            bulletStartPos = soldierBullet.transform.localPosition;
        }

        enemyBody = GetComponent<Rigidbody2D>();
        enemyCollider = GetComponent<BoxCollider2D>();
        enemyAnimator = GetComponentInChildren<Animator>();
        enemySprite = GetComponentInChildren<SpriteRenderer>();

        // Kinematic with no gravity, the body moves only through the velocity FixedUpdate assigns;
        // as a trigger, contacts arrive in OnTriggerEnter2D instead of physical collisions.
        enemyBody.isKinematic = true;
        enemyBody.gravityScale = 0f;

        enemyCollider.isTrigger = true;

        if (rifle == true) 
        {
            currentAttackDistance = rifleAttackDistance;
        }

        startX = this.transform.localPosition.x;

        // Example: startX 3 and destination x -5 take the else branch, giving leftX -2 and rightX
        // 3; destination x 5 would give leftX 3 and rightX 8.
        xDirection = destination.localPosition.x;

        if (xDirection > 0)
        {
            leftX = startX;
            rightX = startX + Mathf.Abs(xDirection);
        }
        else 
        {
            leftX = startX - Mathf.Abs(xDirection);
            rightX = startX;
        }

        // Collider edges in local space. Example: offset (0, 0.1) and size (0.6, 1.2) give top
        // 0.7, bottom -0.5, left -0.3 and right 0.3.
        float enemyTopY = enemyCollider.offset.y + (enemyCollider.size.y / 2f);
        float enemyBottomY = enemyCollider.offset.y - (enemyCollider.size.y / 2f);
        float enemyLeftX = enemyCollider.offset.x - (enemyCollider.size.x / 2f);
        float enemyRightX = enemyCollider.offset.x + (enemyCollider.size.x / 2f);

        // Corner points for the vertical rays, moved outward by horizonatlGap and inward by
        // verticalGap.
        topLeftLocal = new Vector3(enemyLeftX - horizonatlGap, enemyTopY - verticalGap, 0f);
        topRightLocal = new Vector3(enemyRightX + horizonatlGap, enemyTopY - verticalGap, 0f);
        btmLeftLocal = new Vector3(enemyLeftX - horizonatlGap, enemyBottomY + verticalGap, 0f);
        btmRightLocal = new Vector3(enemyRightX + horizonatlGap, enemyBottomY + verticalGap, 0f);

        // Centre points on each edge; PlayerHit uses the side ones only as start points of its
        // debug lines.
        leftCenterLocal = new Vector3(enemyLeftX, 0f, 0f);
        rightCenterLocal = new Vector3(enemyRightX, 0f, 0f);
        bottomCenterLocal = new Vector3(0f, enemyBottomY, 0f);
        topCenterLocal = new Vector3(0f, enemyTopY, 0f);

        if (patrol == true)
        {
            canPatrol = true;
        }

        if (directionRight == true)
        {
            // Makes the initial sprite facing match directionRight before the first physics step.
            enemySprite.flipX = true;
        }

        if (shootTimed == true) 
        {
            // The first shot comes after timedShotDelay, then one more every timedShotDelay
            // seconds while stunned and death are both false at call time.
            InvokeRepeating("Shot", timedShotDelay, timedShotDelay);
        }

        // The distance RTPC is set before posting, as before every sound in this class.
        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
        SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
    }

    void FixedUpdate()
    {
        // Reset every step; nothing else in this class reads it.
        canPatrol = true;
        if (death == false)
        {
            // A dead player freezes the soldier in place and skips all ray checks until the player
            // is alive again.
            if (playerController != null && playerController.IsDeath())
            {
                // A walking or running enemy plays the idle sound once, as it stops.
                if (enemyAnimator.GetBool("run") == true || enemyAnimator.GetBool("walk") == true)
                {
                    SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                    SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
                }
                enemyAnimator.SetBool("run", false);
                enemyAnimator.SetBool("walk", false);
                enemyBody.velocity = new Vector2(0, 0);
            }
            else
            {
                // Runs first so the flags it sets (attack, chase, pause, death) steer movement in
                // this same step.
                CheckCollision();
                // Normal movement only when no attack pause, death, stun or turn pause is active.
                if (attackPause == false && death == false && stunned == false && changeDirectionPause == false)
                {
                    if (changeDirectionPause == false)
                    {
                        if (chasing == true)
                        {

                            // Chasing overrides patrol: run or walk toward the facing direction,
                            // starting the sound only when the animator bool changes.
                            float tempSpeed = speedWalk;
                            if (canRun == true)
                            {
                                if (enemyAnimator.GetBool("run") == false)
                                {
                                    enemyAnimator.SetBool("run", true);
                                    SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                                    SoundManager_CS.Instance.PostEvent(soundRun, this.gameObject);
                                }
                                tempSpeed = speedRun;
                            }
                            else
                            {
                                if (enemyAnimator.GetBool("walk") == false)
                                {
                                    enemyAnimator.SetBool("walk", true);
                                    SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                                    SoundManager_CS.Instance.PostEvent(soundWalk, this.gameObject);
                                }
                                tempSpeed = speedWalk;
                            }

                            if (directionRight == true)
                            {
                                enemySprite.flipX = true;
                                enemyBody.velocity = new Vector2(tempSpeed, 0);
                            }
                            else
                            {
                                enemySprite.flipX = false;
                                enemyBody.velocity = new Vector2(-tempSpeed, 0);
                            }
                        }
                        else if (patrol == true && attacking == false)
                        {
                            if (enemyAnimator.GetBool("run") == true)
                            {
                                enemyAnimator.SetBool("run", false);
                            }
                            if (enemyAnimator.GetBool("walk") == false)
                            {
                                enemyAnimator.SetBool("walk", true);
                                SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                                SoundManager_CS.Instance.PostEvent(soundWalk, this.gameObject);
                            }
                            if (directionRight == true)
                            {
                                // Example with leftX -2 and rightX 3: walking right at x 3.1 fails
                                // this test, so the soldier turns left in the same step and walks
                                // back until x reaches -2.
                                if (rightX > this.transform.localPosition.x)
                                {
                                    enemySprite.flipX = true;
                                    enemyBody.velocity = new Vector2(2, 0);
                                }
                                else
                                {
                                    directionRight = false;
                                    enemySprite.flipX = false;
                                    enemyBody.velocity = new Vector2(-2, 0);
                                }
                            }
                            else
                            {
                                if (leftX < this.transform.localPosition.x)
                                {
                                    enemySprite.flipX = false;
                                    enemyBody.velocity = new Vector2(-2, 0);
                                }
                                else
                                {
                                    directionRight = true;
                                    enemySprite.flipX = true;
                                    enemyBody.velocity = new Vector2(2, 0);
                                }
                            }
                        }
                        else
                        {
                            // Neither chasing nor patrolling: stop the walk or run animation and
                            // play idle once.
                            if (enemyAnimator.GetBool("run") == true || enemyAnimator.GetBool("walk") == true)
                            {
                                enemyAnimator.SetBool("walk", false);
                                enemyAnimator.SetBool("run", false);
                                SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                                SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
                            }
                            // Equivalent to "canRun is false or runPunch is true"; a running
                            // soldier without runPunch keeps its last velocity.
                            if ((canRun == true && runPunch == true) || canRun == false)
                            {
                                enemyBody.velocity = new Vector2(0, 0);
                            }
                        }
                    }
                }
                else if (attackPause == true && death == false && stunned == false)
                {
                    if (enemyAnimator.GetBool("run") == true || enemyAnimator.GetBool("walk") == true)
                    {
                        enemyAnimator.SetBool("walk", false);
                        enemyAnimator.SetBool("run", false);
                        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                        SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
                    }
                    enemyBody.velocity = new Vector2(0, 0);
                    if (directionRight == true)
                    {
                        enemySprite.flipX = true;
                    }
                    else
                    {
                        enemySprite.flipX = false;
                    }
                }
                else if (death == true)
                {

                    if (enemyAnimator.GetBool("walk") == true || enemyAnimator.GetBool("run") == true || enemyAnimator.GetBool("attack") == true)
                    {
                        enemyAnimator.SetBool("walk", false);
                        enemyAnimator.SetBool("run", false);
                        enemyAnimator.SetBool("attack", false);
                    }
                    attacking = false;

                    if (enemyAnimator.GetBool("death") == false)
                    {
                        enemyAnimator.SetBool("death", true);
                        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                        SoundManager_CS.Instance.PostEvent(soundDeath, this.gameObject);
                    }
                    enemyBody.velocity = new Vector2(0, 0);
                    // Removing the collider stops further triggers; StunnedOff tests this
                    // reference to tell a dead soldier from a living one.
                    Destroy(enemyCollider);
                }
                else if (stunned == true && !IsInvoking("StunnedOff"))
                {

                    if (enemyAnimator.GetBool("walk") == true || enemyAnimator.GetBool("run") == true || enemyAnimator.GetBool("attack") == true)
                    {
                        enemyAnimator.SetBool("walk", false);
                        enemyAnimator.SetBool("run", false);
                        enemyAnimator.SetBool("attack", false);
                    }
                    attacking = false;

                    if (enemyAnimator.GetBool("burped") == false)
                    {

                        enemyAnimator.SetBool("burped", true);
                        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                        SoundManager_CS.Instance.PostEvent(soundStunned, this.gameObject);
                    }
                    enemyBody.velocity = new Vector2(0, 0);

                    Invoke("StunnedOff", 3);
                }
                else
                {
                    if (enemyAnimator.GetBool("walk") == true || enemyAnimator.GetBool("run") == true)
                    {
                        enemyAnimator.SetBool("walk", false);
                        enemyAnimator.SetBool("run", false);
                        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                        SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
                    }
                    enemyBody.velocity = new Vector2(0, 0);
                }
            }
        }
        else
        {
            if (enemyAnimator.GetBool("walk") == true || enemyAnimator.GetBool("run") == true || enemyAnimator.GetBool("attack") == true)
            {
                enemyAnimator.SetBool("walk", false);
                enemyAnimator.SetBool("run", false);
                enemyAnimator.SetBool("attack", false);
            }

            if (enemyAnimator.GetBool("death") == false)
            {
                enemyAnimator.SetBool("death", true);
                Debug.Log("Death");
                SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                SoundManager_CS.Instance.PostEvent(soundDeath, this.gameObject);
            }
            enemyBody.velocity = new Vector2(0, 0);
            Destroy(enemyCollider);
        }
    }

    void StunnedOff()
    {
        // A soldier whose collider was destroyed on death stays stunned and does not recover.
        if (enemyCollider != null)
        {
            stunned = false;

            if (enemyAnimator.GetBool("burped") == true)
            {
                enemyAnimator.SetBool("burped", false);
                // A quarter second after recovering, the soldier turns toward the burp source.
                Invoke("ChangeDirectionByStunned", 0.25f);
                SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
            }
        }
    }

    void ChangeDirectionByStunned()
    {
        // Example: burp at x 2 and soldier at x 5 makes the soldier face left, toward the burp;
        // BurpArea does not update burpPosX, so the last Burp's value is used.
        if (burpPosX < this.transform.position.x)
        {
            enemySprite.flipX = false;
            directionRight = false;
        }
        else
        {
            enemySprite.flipX = true;
            directionRight = true;
        }
    }

    /// <summary>
    /// Ends an attack so CheckCollision may start another; attackPause is cleared separately by
    /// AttackPauseOff.
    /// </summary>
    public void AttackEndEvent()
    {
        attacking = false;
        enemyAnimator.SetBool("attack", false);
        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
        SoundManager_CS.Instance.PostEvent(soundIdle, this.gameObject);
    }

    public void AttackShootEvent()
    {

    }

    /// <summary>
    /// Clears the animator's "death" bool once the death animation has started.
    /// </summary>
    public void DeathStartEvent()
    {
        enemyAnimator.SetBool("death", false);
    }

    /// <summary>
    /// The death animation has ended: the body is removed.
    /// </summary>
    public void DeathEndEvent()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Invoked with a one-second delay, so a chase continues for a second after the player leaves
    /// range or is hidden.
    /// </summary>
    void SetChasingFalse()
    {
        chasing = false;
    }

    void CheckCollision()
    {

        // Local ray points are moved to world space here, so they follow the soldier's position,
        // rotation and scale.
        Vector3 topCenterWorld = this.transform.TransformPoint(this.topCenterLocal);

        Vector3 topLeftWorld = this.transform.TransformPoint(this.topLeftLocal);
        Vector3 topRightWorld = this.transform.TransformPoint(this.topRightLocal);

        Vector3 btmLeftWorld = this.transform.TransformPoint(this.btmLeftLocal);
        Vector3 btmRightWorld = this.transform.TransformPoint(this.btmRightLocal);


        RaycastHit2D frontRaycastTop;
        // Horizontal rays from fixed offsets around the pivot: "front" rays always point left and
        // "back" rays right, whatever the facing. The upper pair looks for the player, the lower
        // pair for walls.
        frontRaycastTop = Physics2D.Raycast(new Vector2(this.transform.position.x, this.transform.position.y + 0.35f), new Vector2(-1, 0), 40, raycastLayerMask);

        RaycastHit2D frontRaycastBottom;
        frontRaycastBottom = Physics2D.Raycast(new Vector2(this.transform.position.x, this.transform.position.y - 0.4f), new Vector2(-1, 0), 40, raycastLayerMask);

        RaycastHit2D backRaycastTop;
        backRaycastTop = Physics2D.Raycast(new Vector2(this.transform.position.x, this.transform.position.y + 0.35f), new Vector2(1, 0), 40, raycastLayerMask);

        RaycastHit2D backRaycastBottom;
        backRaycastBottom = Physics2D.Raycast(new Vector2(this.transform.position.x, this.transform.position.y - 0.4f), new Vector2(1, 0), 40, raycastLayerMask);


        // Vertical rays: upward ones find a player on the head, downward ones from the bottom
        // corners find the ground ahead.
        RaycastHit2D topCenter = Physics2D.Raycast(topCenterWorld, new Vector2(0, 1), 10, raycastLayerMask);
        Debug.DrawLine(topCenterWorld, topCenter.point);

        RaycastHit2D topRight = Physics2D.Raycast(topRightWorld, new Vector2(0, 1), 10, raycastLayerMask);
        Debug.DrawLine(topRightWorld, topRight.point);

        RaycastHit2D topLeft = Physics2D.Raycast(topLeftWorld, new Vector2(0, 1), 10, raycastLayerMask);
        Debug.DrawLine(topLeftWorld, topLeft.point);

        RaycastHit2D btmLeft = Physics2D.Raycast(btmLeftWorld, new Vector2(0, -1), 10, raycastLayerMask);
        Debug.DrawLine(btmLeftWorld, btmLeft.point);

        RaycastHit2D btmRight = Physics2D.Raycast(btmRightWorld, new Vector2(0, -1), 10, raycastLayerMask);
        Debug.DrawLine(btmRightWorld, btmRight.point);


        // A player less than 0.4 above any of the three top points triggers AttackHead; once
        // attacking is set, later rays in this step are skipped.
        if (topCenter.collider != null)
        {
            if (topCenter.collider != null && topCenter.collider.tag == "Player" && topCenter.distance < 0.4 && attacking == false)
            {
                AttackHead(topCenter);
            }
        }

        if (topRight.collider != null)
        {
            if (topRight.collider != null && topRight.collider.tag == "Player" && topRight.distance < 0.4 && attacking == false)
            {
                AttackHead(topRight);
            }
        }

        if (topLeft.collider != null)
        {
            if (topLeft.collider != null && topLeft.collider.tag == "Player" && topLeft.distance < 0.4 && attacking == false)
            {
                AttackHead(topLeft);
            }
        }

        bool stop = false;

        // Ledge check on the facing side: ground more than 0.2 below the corner means an edge.
        // Example: ground 0.5 below gives a pause and a turn one second later; a drop deeper than
        // 10 gives no hit and no turn.
        if (btmLeft.collider != null)
        {
            if (btmLeft.collider != null && directionRight == false && btmLeft.distance > 0.2 && changeDirectionPause == false)
            {
                changeDirectionPause = true;
                stop = true;
                if (IsInvoking("ChangeDirectionPauseOff") == false)
                {
                    // The IsInvoking guard keeps a single turn scheduled, because each
                    // ChangeDirectionPauseOff call flips the facing and two would cancel out.
                    Invoke("ChangeDirectionPauseOff", 1);
                }
            }
        }

        if (btmRight.collider != null)
        {
            if (btmRight.collider != null && directionRight == true && btmRight.distance > 0.2 && changeDirectionPause == false)
            {
                changeDirectionPause = true;
                stop = true;
                if (IsInvoking("ChangeDirectionPauseOff") == false)
                {
                    Invoke("ChangeDirectionPauseOff", 1);
                }
            }
        }


        // Wall check on the facing side with the lower ray; any hit not named "Player" nearer than
        // wallDistanceMax starts the same pause-and-turn.
        if (stop == false && !shootTimed)
        {

            if (directionRight == false)
            {
                if (frontRaycastBottom.collider != null && frontRaycastBottom.collider.name != "Player" && frontRaycastBottom.distance < wallDistanceMax)
                {
                    changeDirectionPause = true;
                    stop = true;
                    if (IsInvoking("ChangeDirectionPauseOff") == false)
                    {
                        Invoke("ChangeDirectionPauseOff", 1);
                    }
                }
            }
            else
            {
                if (backRaycastBottom.collider != null && backRaycastBottom.collider.name != "Player" && backRaycastBottom.distance < wallDistanceMax)
                {
                    // Same wall rule for a soldier facing right, using the rightward lower ray.
                    changeDirectionPause = true;
                    stop = true;
                    if (IsInvoking("ChangeDirectionPauseOff") == false)
                    {
                        Invoke("ChangeDirectionPauseOff", 1);
                    }
                }
            }
        }

        // Player detection only runs when no ledge or wall stop was found this step.
        if (stop == false)
        {
            // Facing left, the leftward upper ray is the one in front of the soldier.
            if (directionRight == false)
            {
                float tempAttackDistance;

                if (frontRaycastTop.collider != null)
                {
                    if (chase == false)
                    {
                        if (frontRaycastTop.collider.tag == "Player")
                        {
                            tempAttackDistance = currentAttackDistance;

                            if (directionRight == true)
                            {
                                tempAttackDistance = attackDistance;
                            }

                            // A player in front and within reach is attacked unless this soldier
                            // shoots on a timer or an attack pause is active.
                            if (frontRaycastTop.distance < tempAttackDistance && attacking == false)
                            {
                                if (directionRight == true && stunned == false)
                                {
                                    directionRight = false;
                                    enemySprite.flipX = false;
                                }
                                if (shootTimed == false && attackPause == false)
                                    Attack(frontRaycastTop);
                            }
                        }
                    }
                    else
                    {
                        // Chase mode. Example with reach 0.4 and chaseDistance 6: player at 0.3 is
                        // attacked, at 3 sets chasing, at 10 clears chasing after one second.
                        if (frontRaycastTop.collider.tag == "Player")
                        {
                            tempAttackDistance = currentAttackDistance;

                            if (directionRight == true)
                            {
                                tempAttackDistance = attackDistance;
                            }
                            if (frontRaycastTop.distance < tempAttackDistance && attacking == false)
                            {
                                if (directionRight == true && stunned == false)
                                {
                                    directionRight = false;
                                    enemySprite.flipX = false;
                                }
                                if (shootTimed == false && attackPause == false)
                                    Attack(frontRaycastTop);
                            }
                            else if (frontRaycastTop.distance < chaseDistance)
                            {
                                if (directionRight == false)
                                {
                                    chasing = true;
                                }
                            }
                            else
                            {
                                if (directionRight == false && !IsInvoking("SetChasingFalse"))
                                {
                                    Invoke("SetChasingFalse", 1);
                                }
                            }
                        }
                        else
                        {
                            // The first hit in front is not the player, so the chase ends one
                            // second later.
                            if (directionRight == false && !IsInvoking("SetChasingFalse"))
                            {
                                Invoke("SetChasingFalse", 1);
                            }
                        }
                    }
                }

                // A player right behind (closer than 0.5) makes the soldier turn and attack.
                if (backRaycastTop.collider != null && backRaycastTop.collider.tag == "Player")
                {
                    if (stunned == false)
                    {
                        if (Mathf.Abs(backRaycastTop.distance) < 0.5f && attacking == false)
                        {
                            directionRight = true;
                            enemySprite.flipX = true;
                            Attack(backRaycastTop);
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(backRaycastTop.distance) < attackDistance && attacking == false)
                            Attack(backRaycastTop);
                    }
                }
            }
            else
            {
                // Mirror of the left-facing case: the rightward upper ray is now the one in front.
                float tempAttackDistance;

                if (backRaycastTop.collider != null)
                {
                    if (chase == false)
                    {
                        if (backRaycastTop.collider.tag == "Player")
                        {

                            tempAttackDistance = currentAttackDistance;

                            if (directionRight == false)
                            {
                                tempAttackDistance = attackDistance;
                            }

                            if (backRaycastTop.distance < tempAttackDistance && attacking == false)
                            {
                                if (directionRight == false && stunned == false)
                                {
                                    directionRight = true;
                                    enemySprite.flipX = true;
                                }

                                // Attack here is not gated by shootTimed; Attack itself checks
                                // attackPause and skips the delayed shot for timed shooters.
                                Attack(backRaycastTop);
                            }
                        }
                    }
                    else
                    {
                        if (backRaycastTop.collider.tag == "Player")
                        {
                            tempAttackDistance = currentAttackDistance;

                            if (directionRight == false)
                            {
                                tempAttackDistance = attackDistance;
                            }

                            if (backRaycastTop.distance < tempAttackDistance && attacking == false)
                            {
                                if (directionRight == false && stunned == false)
                                {
                                    directionRight = true;
                                    enemySprite.flipX = true;
                                }
                                Attack(backRaycastTop);
                            }
                            else if (backRaycastTop.distance < chaseDistance)
                            {
                                if (directionRight == true)
                                {
                                    chasing = true;
                                }
                            }
                            else
                            {
                                if (directionRight == true && !IsInvoking("SetChasingFalse"))
                                {
                                    Invoke("SetChasingFalse", 1);
                                }
                            }
                        }
                        else
                        {
                            if (directionRight == true && !IsInvoking("SetChasingFalse"))
                            {
                                Invoke("SetChasingFalse", 1);
                            }
                        }
                    }
                }

                // A player right behind a right-facing soldier makes it turn left and attack.
                if (frontRaycastTop.collider != null && frontRaycastTop.collider.tag == "Player")
                {
                    if (stunned == false)
                    {
                        if (Mathf.Abs(frontRaycastTop.distance) < 0.5f && attacking == false)
                        {
                            directionRight = false;
                            enemySprite.flipX = false;
                            Attack(frontRaycastTop);
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(frontRaycastTop.distance) < attackDistance && attacking == false)
                            Attack(frontRaycastTop);
                    }
                }
            }
        }
        else
        {
            // A wall or ledge stop ends any chase at once, so the soldier does not run into the
            // wall or off the edge.
            chasing = false;
        }
    }

    /// <summary>
    /// Flips the facing chosen at a wall or ledge and ends the pause; FixedUpdate then moves the
    /// soldier the other way.
    /// </summary>
    void ChangeDirectionPauseOff()
    {
        if (directionRight == false)
        {
            directionRight = true;
        }
        else
        {
            directionRight = false;
        }

        changeDirectionPause = false;
    }

    void Attack(RaycastHit2D hit)
    {
        if (playerController == null)
        {
            // The hit object must carry PlayerController_CS, because the check below calls IsDeath
            // on it.
            playerController = hit.transform.GetComponent<PlayerController_CS>();
        }
        // An attack starts only if none is paused, the soldier is neither stunned nor dead and the
        // player is alive.
        if (runPunch == true && stunned == false && attackPause == false && playerController.IsDeath() == false && death == false)
        {
            attacking = true;
            attackPause = true;
            chasing = false;
            // Records at swing start which way the player is knocked; PlayerHit later passes it to
            // the player's Hit.
            hitLeft = !directionRight;

            if ((canRun == true && runPunch == true) || canRun == false)
            {
                if (enemyAnimator.GetBool("attack") == false)
                {
                    enemyAnimator.SetBool("attack", true);
                    // Only melee soldiers post the punch sound here; rifle soldiers post the fire
                    // sound in Shot.
                    if(rifle == false)
                    {
                        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                        SoundManager_CS.Instance.PostEvent(soundPunch, this.gameObject);
                    }
                }
            }

            if (rifle == true)
            {
                // Rifle soldiers fire after bulletDelay; timed shooters already fire from
                // InvokeRepeating.
                if (shootTimed == false)
                    Invoke("Shot", bulletDelay);
            }
            else
            {
                // Melee damage is delayed, and PlayerHit checks the range again when it runs.
                Invoke("PlayerHit", damageDelay);
            }
            // attackPause is cleared on a timer while attacking is cleared by AttackEndEvent, so
            // the two can end at different times.
            Invoke("AttackPauseOff", attackPauseTime);
        }
    }

    void AttackHead(RaycastHit2D hit)
    {
        if (playerController == null)
        {
            playerController = hit.transform.GetComponent<PlayerController_CS>();
        }
        // Not stunned: a player landing on the head is punched back, unless the player is
        // petrified, in which case the soldier dies instead.
        if (stunned == false)
        {
            if (death == false && playerController.IsDeath() == false)
            {
                if (playerController.IsPetrified() == false)
                {
                    if (attacking == false && attackPause == false)
                    {
                        attacking = true;
                        attackPause = true;
                        chasing = false;
                        hitLeft = !directionRight;

                        if (enemyAnimator.GetBool("attack") == false)
                        {
                            enemyAnimator.SetBool("attack", true);
                            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                            SoundManager_CS.Instance.PostEvent(soundPunch, this.gameObject);
                        }

                        // Head counterattack: damage and the end of the attack both come 0.04
                        // seconds later, and the soldier turns toward the player.
                        playerController = hit.transform.GetComponent<PlayerController_CS>();
                        if (IsInvoking("PlayerHitHead") == false)
                        {
                            Invoke("PlayerHitHead", 0.04f);
                        }
                        Invoke("AttackEndEvent", 0.04f);

                        Invoke("AttackPauseOff", attackPauseTime);

                        if (playerController.transform.position.x > this.transform.position.x)
                        {
                            directionRight = true;
                        }
                        else
                        {
                            directionRight = false;
                        }
                    }
                }
                else
                {
                    death = true;
                    DeathHead();
                }
            }
        }
        else
        {
            // Stunned and the player is falling (negative vertical velocity): the stomp hurts the
            // soldier. The player object must have a Rigidbody2D.
            if (playerController.GetComponent<Rigidbody2D>().velocity.y < 0)
            {
                // hitted makes this stomp branch run at most once for this soldier, even when
                // several head rays hit in one step.
                if (hitted == false)
                {
                    hitted = true;
                    playerController = hit.transform.GetComponent<PlayerController_CS>();
                    playerController.EnemyDeathHeadJump(this.transform.position);
                    DeathHead();
                    // Example: life 1 drops to 0 and death is set, so FixedUpdate runs the death
                    // branch in this same step.
                    life--;

                    if (life <= 0)
                    {
                        death = true;
                    }
                }
            }
            else
            {
                // Stunned but the player is not falling: same counterattack as above, though
                // PlayerHitHead deals no damage while stunned is still true.
                if (death == false && playerController.IsDeath() == false)
                {
                    if (playerController.IsPetrified() == false)
                    {
                        attacking = true;
                        attackPause = true;
                        chasing = false;
                        hitLeft = !directionRight;

                        if (enemyAnimator.GetBool("attack") == false)
                        {
                            enemyAnimator.SetBool("attack", true);
                            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
                            SoundManager_CS.Instance.PostEvent(soundPunch, this.gameObject);
                        }

                        playerController = hit.transform.GetComponent<PlayerController_CS>();
                        if (IsInvoking("PlayerHitHead") == false)
                        {
                            Invoke("PlayerHitHead", 0.04f);
                        }
                        Invoke("AttackEndEvent", 0.04f);

                        Invoke("AttackPauseOff", attackPauseTime);

                        if (playerController.transform.position.x > this.transform.position.x)
                        {
                            directionRight = true;
                        }
                        else
                        {
                            directionRight = false;
                        }
                    }
                    else
                    {
                        death = true;
                        DeathHead();
                    }
                }
            }
        }
    }

    void DeathHead()
    {
        // Spawned under the soldier's parent, then placed at the soldier's x and the top of the
        // first Collider2D found on it or its children.
        Transform headDeath = Instantiate(enemyHit, transform.parent);
        float topY = transform.GetComponentInChildren<Collider2D>().bounds.max.y;
        headDeath.position = new Vector3(transform.position.x, topY, transform.position.z);
    }

    void Shot()
    {
        // Timed shots also come through here, so a stunned or dead soldier skips them.
        if (stunned == false && death == false)
        {
            if (enemyAnimator.GetBool("attack") == false)
            {
                enemyAnimator.SetBool("attack", true);
            }
            Debug.Log("Shot: " + soundFire);
            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10, this.gameObject);
            SoundManager_CS.Instance.PostEvent(soundFire, this.gameObject);
            // Instantiated as a child so the local offset below is relative to the soldier.
            SoldierBullet_CS bullet = Instantiate(soldierBullet, transform);
            if (directionRight == true)
            {
                // The bullet starts on the facing side: its x offset is mirrored to match and its
                // speed is 8 in the facing direction.
                bullet.transform.localPosition = new Vector3(Mathf.Abs(bulletStartPos.x), bulletStartPos.y, 0);
                bullet.SetVelocity(8f);
            }
            else
            {
                bullet.transform.localPosition = new Vector3(-Mathf.Abs(bulletStartPos.x), bulletStartPos.y, 0);
                bullet.SetVelocity(-8f);
            }
            // playerController is null until Attack or AttackHead has cached it, which a timed
            // shooter may not have done yet.
            bullet.Setplayer(playerController);
            // Moved to the soldier's grandparent so the bullet no longer follows the soldier's
            // movement.
            bullet.transform.SetParent(transform.parent.parent);
            bullet.gameObject.SetActive(true);
        }
    }

    void AttackPauseOff()
    {
        attackPause = false;
    }

    void PlayerHitHead()
    {
        // Head damage is skipped while the soldier is stunned, even though the counterattack
        // itself ran.
        if (playerController != null)
        {
            if (stunned == false)
                playerController.HitPosHead(transform.position);
        }
    }

    void PlayerHit()
    {
        if (death == false && stunned == false)
        {
            Vector3 leftCenterWorld = this.transform.TransformPoint(this.leftCenterLocal);
            Vector3 rightCenterWorld = this.transform.TransformPoint(this.rightCenterLocal);

            // Casts again from the pivot in both directions; only the ray on the facing side
            // decides the hit.
            RaycastHit2D raycastLeft = Physics2D.Raycast(transform.position, new Vector2(-1, 0), 10, raycastLayerMask);
            Debug.DrawLine(leftCenterWorld, raycastLeft.point);
            RaycastHit2D raycastRight = Physics2D.Raycast(transform.position, new Vector2(1, 0), 10, raycastLayerMask);
            Debug.DrawLine(rightCenterWorld, raycastRight.point);

            if (directionRight == true)
            {
                // Example with currentAttackDistance 0.4: a player at 0.3 is hit; one who moved to
                // 0.6 during damageDelay is not.
                if (raycastRight.collider != null && raycastRight.collider.tag == "Player" && Mathf.Abs(raycastRight.distance) < currentAttackDistance)
                {
                    playerController.Hit(hitLeft);
                }
            }
            else
            {
                if (raycastLeft.collider != null && raycastLeft.collider.tag == "Player" && Mathf.Abs(raycastLeft.distance) < currentAttackDistance)
                {
                    playerController.Hit(hitLeft);
                }
            }
        }
    }

    /// <summary>
    /// Kills the soldier and spawns the enemyHit prefab at its position; FixedUpdate's death branch
    /// then stops movement and removes the collider.
    /// </summary>
    public void Hit(Vector2 hitPos)
    {
        if (death == false)
        {
            death = true;
        }
        Transform headDeath = Instantiate(enemyHit, transform.parent);
        headDeath.position = transform.position;
    }

    /// <summary>
    /// Stuns at once and records the source's x so the soldier turns toward it after recovering.
    /// </summary>
    public void Burp(Transform burpTransform)
    {
        burpPosX = burpTransform.position.x;
        StartStunned();
    }

    /// <summary>
    /// Stuns after delay seconds; an already stunned soldier schedules nothing, and burpPosX is
    /// left unchanged.
    /// </summary>
    public void BurpArea(float delay)
    {
        if (stunned == false)
            Invoke("StartStunned", delay);
    }

    /// <summary>
    /// Only sets the flag; FixedUpdate's stunned branch stops the soldier, plays the stun animation
    /// and schedules StunnedOff.
    /// </summary>
    void StartStunned()
    {
        stunned = true;
    }

    public bool IsStunned()
    {
        return stunned;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Touching the player damages it only after playerController has been cached by an attack
        // and while the soldier is not stunned.
        if (other.gameObject != null && other.tag == "Player" && stunned == false && playerController != null)
        {
            playerController.HitPos(transform.position);
        } 
        else if (other.tag == "Box")
        {
            // The box's speed is read before it is bounced upward with velocity (0, 4). Example:
            // speed 3 kills the soldier, speed 0.5 does not; the box needs an attached
            // Rigidbody2D.
            float tempForceMagnitude = Mathf.Abs(other.attachedRigidbody.velocity.magnitude);
            other.attachedRigidbody.velocity = new Vector2(0, 4);

            if (tempForceMagnitude > 1)
            {
                death = true;
                DeathHead();
            }
        }
        else if (other.tag == "Death" && canDeath == true)
        {
            // Death zones kill through Hit, unless canDeath is false.
            Hit(other.transform.position);
        }
    }
}
