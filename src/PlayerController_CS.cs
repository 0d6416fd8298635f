/*
 * Runs a 2D platformer player through fixed physics steps. Input methods set one-shot flags.
 * FixedUpdate refreshes ground and wall state with raycasts, picks one movement mode (normal,
 * ladder, burp, stunned, switching, death or level exit), writes the working velocity back to the
 * Rigidbody2D and then clears the flags. Animation events from PlayerAnimator_CS call the public
 * *Event methods to end timed states such as world switching, sword attacks, petrification and
 * stun, while Invoke timers drive delayed effects and cooldowns. Start places the player at the
 * saved checkpoint and restores coin and blueprint counts, and trigger callbacks handle pickups,
 * checkpoints, ladders, hazards and the level exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;

public class PlayerController_CS : MonoBehaviour
{
    /// <summary>
    /// Tuning values in world units per second or seconds. velocity_Jump is the upward speed held
    /// while the jump button stays down, for at most jump_time seconds.
    /// </summary>
    public float velocity_Horizontal = 2.0f;
    public float velocity_Run_Horizontal = 2.0f;
    public float velocity_Ladder = 1.0f;
    public float velocity_Jump = 4.0f;
    public float jump_time = 0.3f;
    /// <summary>
    /// runningTimeMax seeds runningTimeCounter; airTimeMax is how many seconds the player survives
    /// in the black-and-white world before the air timer kills them.
    /// </summary>
    public float runningTimeMax = 2.0f;
    public float airTimeMax = 5.0f;
    public LayerMask raycastLayerMask;
    public LayerMask burpEffectLayerMask;
    /// <summary>
    /// Radius of the overlap circle that ApplySwordAttackDamage searches around the player's
    /// position.
    /// </summary>
    private float swordAttackRange = 1.6f;
    public float petrificationTime = 4.0f;
    private bool canPetrify = true;
    private bool canAttackSword = true;
    private List<Collider2D> groundColliding = new List<Collider2D>();
    private Rigidbody2D playerBody;
    private BoxCollider2D playerCollider;
    private PlayerAnimator_CS playerAnimator;
    /// <summary>
    /// One-shot input flags. The Input* methods set them, FixedUpdate reads them, and they are
    /// cleared at the end of every physics step, so a held button must be reported again each step.
    /// </summary>
    private bool inputLeft, inputRight, inputUp, inputDown;
    private bool inputJump;
    private bool inputBurp, inputBurpArea;
    private bool inputSwitch;
    private bool inputRun;
    private bool inputAttack_1, inputAttack_2;
    private bool inputJumpSmooth;
    private bool burp;
    private bool switching;
    private bool isBw;
    /// <summary>
    /// death is the fatal state that routes FixedUpdate to UpdateDeath. deathWater picks the water
    /// animation, and deathStart makes the death sequence run only once.
    /// </summary>
    private bool death, deathWater, deathStart;
    /// <summary>
    /// stunned diverts FixedUpdate into UpdateStunned. stunnedStuff marks that the knockback for
    /// the current hit has been applied, and stunnedHead selects the stronger knockback used for
    /// head hits.
    /// </summary>
    private bool stunned, stunnedStuff, stunnedHead;
    private bool switchingSkin;
    private bool endTvFlag;
    private LevelController_CS levelController;
    private float runningTimeCounter;
    private float airTimeCounter;
    private float petrificationTimer;
    private float petrificationStaminaCounter;
    private bool jumping;
    private float jump_timer;
    /// <summary>
    /// Refreshed by CheckCollision at the start of every physics step. onGroundIce is only set
    /// together with onGround.
    /// </summary>
    private bool onGround, onGroundIce;
    private bool canJump;
    /// <summary>
    /// Cleared by CheckRightHit and CheckLeftHit when a non-box wall is within reach on that side,
    /// which stops UpdateWalk from moving toward it.
    /// </summary>
    private bool canWalkRight, canWalkLeft;
    private bool falling;
    private bool canSwitch;
    /// <summary>
    /// pushingBoxLeft and pushingBoxRight come from the side raycasts. pushingBox is the state
    /// UpdateWalk derives from them, and it blocks burping and world switching.
    /// </summary>
    private bool pushingBoxLeft, pushingBoxRight, pushingBox;
    private bool canAttack;
    private bool attackingSword;
    private bool petrified;
    private bool petrifiedAnimationEnd;
    private bool walkTired;
    /// <summary>
    /// Raycast probe points in the player's local space. The top pair is fixed in Start, and the
    /// bottom pair is rebuilt in every CheckCollision because it depends on facing.
    /// </summary>
    private Vector3 topLeftLocal, topRightLocal, btmLeftLocal, btmRightLocal;
    private Vector3 btmCenterLocal;
    private Vector2 prevVelocity;
    /// <summary>
    /// verticalGap lifts every probe above the collider edge. A player standing on flat ground
    /// therefore reads a downward hit distance of about 0.08 rather than 0, and the ground
    /// thresholds add this gap back.
    /// </summary>
    private float verticalGap = 0.08f;
    private float horizonatlGap = 0.001f;
    /// <summary>
    /// horizonatlFront and horizonatlBack widen the bottom probes sideways: 0.01 on the facing side
    /// and 0.2 behind the player.
    /// </summary>
    private float horizonatlFront = 0.01f;
    private float horizonatlBack = 0.2f;
    public LineRenderer lineBottomLeft;
    public LineRenderer lineBottomRight;
    private bool hitLeft;
    /// <summary>
    /// inDamageArea is recomputed on every CheckDamageArea call. damageByArea latches after a hit
    /// so that standing in the area does not hit again on every step.
    /// </summary>
    private bool damageByArea, inDamageArea;
    private float damageAreaFlashCounter;
    private bool jumpingUp;
    private bool swordAttackDamage;
    private bool immortalByHit;
    private bool petrifyGrounded;
    private bool enemyDeathHeadJumped;
    private bool enemyDeathHeadJumping;
    /// <summary>
    /// Jump-shot state: while jumpShotTimer is positive, UpdateJumpShot replaces the velocity with
    /// inputJumpShotDirection times jumpShotSpeedMultiplier. A direction of (1, 0) moves the player
    /// at 50 units per second for 0.15 seconds.
    /// </summary>
    private bool inputJumpShotFlag;
    private Vector2 inputJumpShotDirection;
    private float jumpShotTimer;
    private float jumpShotDuration = 0.15f;
    private float jumpShotSpeedMultiplier = 50f;
    /// <summary>
    /// Edges of the BoxCollider2D in local space, derived once in Start from the collider's offset
    /// and size.
    /// </summary>
    private float top, btm;
    private float left, right;
    public ContactFilter2D damageAreaContactFilter;
    public ContactFilter2D enemyContactFilter;
    public Transform staminaSprite;
    public GameObject staminaBar;
    private bool running;
    private bool canRun;
    public Transform airSprite;
    public GameObject airBar;
    private int selectedSkin = 1;
    private bool isPlaying;
    private int lifeAvailable = 3;
    private int lifeMax = 3;
    private int beerNumber = 0;
    private bool canSwitchSkin = true;
    private Transform endTv;
    /// <summary>
    /// Working copy of the rigidbody velocity. It is read at the start of FixedUpdate, changed by
    /// the Update* methods and written back near the end, so each method overrides the components
    /// that earlier ones set.
    /// </summary>
    private Vector2 velocity;
    public PlayerBurpBullet_CS burpBullet;
    public Transform burpAreaEffect;
    private HUDManager_CS hudManager;
    /// <summary>
    /// When true, UpdateFalling keeps all fall animations stopped. CheckBottomHit resets it to
    /// false each time the feet hit ground.
    /// </summary>
    private bool inheritVelocityFlag;
    private Vector2 inheritVelocity;
    private Rigidbody2D inheritVelocityBody;
    /// <summary>
    /// Parent captured in Start. CheckBottomHit restores it every step before it may reparent the
    /// player to a moving platform.
    /// </summary>
    private Transform originalParent;
    private bool directionRight = true;
    /// <summary>
    /// true means no stomp bounce is pending. EnemyDeathHeadJump clears it, and the next UpdateJump
    /// consumes the bounce and sets it again.
    /// </summary>
    private bool enemyDeathHeadJumpDone = true;
    private bool enemyDeathHeadJumpRight = false;
    private bool enemyDeathHeadJumpLeft = false;
    public ParticleSystem dustParticles;
    /// <summary>
    /// Running totals shown on the HUD and saved under per-level keys when the player enters the
    /// exit.
    /// </summary>
    private int blueprintTot = 0, coinTot = 0;
    private bool onLadderCollider;
    private Collider2D ladderCollider;
    private bool onLadder;
    private float jumpInputTime = 0.3f, jumpInputTimer;
    public Transform hitAnimation;
    private CameraSmoothFollowPlayer_CS myCamera;
    private bool jumpFromLadder;
    /// <summary>
    /// Full petrification stamina in seconds. Petrifying needs a full counter, drains it at 1 per
    /// second while petrified and refills it at the same rate afterwards.
    /// </summary>
    private float petrificationStamina = 5f;
    private GameObject antenna;
    /// <summary>
    /// Filled in Start with every coin and blueprint in the scene, so that checkpoints and the
    /// level end can notify all of them.
    /// </summary>
    public Coin_CS[] coinsVect;
    public Blueprint_CS[] blueprintVect;
    private string soundEndVortex = "end_level_vortex_take";
    private string soundError = "Play_fx_error_power";
    private bool lowAirFlag;
    private bool inAir;
    private bool slipperOnIce;
    public GameObject lightBlendDimensional;


    private void Start()
    {

        // Fixes the render rate at 60 frames per second; the physics step rate is separate.
        Application.targetFrameRate = 60;

        // Starts full, because UpdatePowers_W2 only allows petrifying when the counter has reached
        // petrificationStamina.
        petrificationStaminaCounter = petrificationStamina;
        originalParent = transform.parent;
        playerBody = GetComponent<Rigidbody2D>();
        playerCollider = GetComponent<BoxCollider2D>();
        playerAnimator = GetComponent<PlayerAnimator_CS>();

        hudManager = GameObject.Find("HUD").GetComponent<HUDManager_CS>();

        levelController = GameObject.Find("LevelController").GetComponent<LevelController_CS>();

        // Edges come from the collider's centre offset plus or minus half its size. With offset.y
        // 0 and size.y 1, for example, top is 0.5 and btm is -0.5.
        top = (playerCollider.offset.y) + (playerCollider.size.y / 2);
        btm = (playerCollider.offset.y) - (playerCollider.size.y / 2);
        left = (playerCollider.offset.x) - (playerCollider.size.x / 2);
        right = (playerCollider.offset.x) + (playerCollider.size.x / 2);

        // The top probes sit verticalGap above the head and horizonatlGap outside each side. They
        // do not depend on facing, so they are computed only once.
        topLeftLocal = new Vector3(left - horizonatlGap, top + verticalGap, 0f);
        topRightLocal = new Vector3(right + horizonatlGap, top + verticalGap, 0f);

        playerAnimator.SetColor();
        playerAnimator.SetSkin(1);

        runningTimeCounter = runningTimeMax;
        airTimeCounter = airTimeMax;

        staminaBar.SetActive(false);

        // Read before SetLevelStarted is called at the end of Start, so it reflects the state from
        // before this load.
        bool levelStartFirst = GameController_CS.Instance.LevelFirstStart();
        int checkPointIndex = SaveData_CS.Instance.GetInt("checkpoint");

        GameObject[] checkPointVector = GameObject.FindGameObjectsWithTag("Checkpoint");

        Checkpoint_CS checkPoint = null;
        // Finds the checkpoint whose index matches the saved one. Setting i to Length ends the
        // loop at the first match.
        for (int i = 0; i < checkPointVector.Length; i++)
        {
            if (checkPointIndex == checkPointVector[i].GetComponent<Checkpoint_CS>().index)
            {
                checkPoint = checkPointVector[i].GetComponent<Checkpoint_CS>();
                i = checkPointVector.Length;
            }
        }


        // Falls back to the checkpoint with index 0 when the saved index matches none or the level
        // is starting for the first time. If no index-0 checkpoint exists, the earlier match, if
        // any, is kept.
        if (checkPoint == null || levelStartFirst)
        {
            for (int i = 0; i < checkPointVector.Length; i++)
            {
                if (checkPointVector[i].GetComponent<Checkpoint_CS>().index == 0)
                {
                    checkPoint = checkPointVector[i].GetComponent<Checkpoint_CS>();
                    i = checkPointVector.Length;
                }
            }
        }

        // With no checkpoint found, the player stays where the scene placed them.
        if (checkPoint != null)
        {
            // The player spawns at a fixed offset up and to the right of the checkpoint's
            // position, and keeps their own z.
            transform.position = new Vector3(checkPoint.transform.position.x + 0.618f, checkPoint.transform.position.y + 0.7579956f, transform.position.z);
        }


        // Marks the player as playing one second after the scene starts; other objects can poll
        // that through IsPlaying.
        Invoke("SetPlaying", 1.0f);

        myCamera = Camera.main.GetComponent<CameraSmoothFollowPlayer_CS>();
        myCamera.SetPlayer(this);

        coinsVect = GameObject.FindObjectsOfType<Coin_CS>();

        // On a first start coins reset to their first state; otherwise each coin restores the
        // state recorded at the last checkpoint.
        if (levelStartFirst)
        {
            for (int i = 0; i < coinsVect.Length; i++)
            {
                coinsVect[i].SetCoinFirst();
            }
        }
        else
        {
            for (int i = 0; i < coinsVect.Length; i++)
            {
                coinsVect[i].SetCoinByCheckPoint();
            }
        }

        // The HUD total is recounted from the coins' restored state rather than kept in this
        // object, so it survives the scene reload that follows a death.
        for (int i = 0; i < coinsVect.Length; i++)
        {
            if (coinsVect[i].AlreadyGetted())
            {
                coinTot++;
            }
        }

        hudManager.setCoins(coinTot);



        // Blueprints follow the same restore-then-recount sequence as coins.
        blueprintVect = GameObject.FindObjectsOfType<Blueprint_CS>();
        if (levelStartFirst)
        {
            for (int i = 0; i < blueprintVect.Length; i++)
            {
                blueprintVect[i].SetBlueprintFirst();
            }
        }
        else
        {
            for (int i = 0; i < blueprintVect.Length; i++)
            {
                blueprintVect[i].SetBlueprintByCheckPoint();
            }
        }

        for (int i = 0; i < blueprintVect.Length; i++)
        {
            if (blueprintVect[i].AlreadyGetted())
            {
                blueprintTot++;
            }
        }

        hudManager.setBlueprint(blueprintTot);


        // Called last so that the LevelFirstStart result read above reflects the state from before
        // this load.
        GameController_CS.Instance.SetLevelStarted();

    }



    /// <summary>
    /// Facing used by burp bullets, sword hits, ground probes and knockback. UpdateWalk and
    /// UpdateStunned set it.
    /// </summary>
    public bool IsDirectionRight()
    {
        return directionRight;
    }

    private void SetPlaying()
    {

        isPlaying = true;

        playerAnimator.SetStart();
    }

    public bool IsPlaying()
    {

        return isPlaying;
    }

    /// <summary>
    /// Main physics step. Collision is checked first so that every movement method sees fresh
    /// ground and wall flags, and all input flags are consumed and cleared at the end.
    /// </summary>
    private void FixedUpdate()
    {


        CheckCollision();

        // inAir remembers whether the previous step was airborne, so Grounded fires only on the
        // step the player lands.
        if (onGround == false)
        {
            inAir = true;
        }
        else
        {
            if (inAir == true)
            {
                inAir = false;
                playerAnimator.Grounded();
            }
        }

        //load velocity from player rigidbody
        velocity = playerBody.velocity;

        // Normal play; death and the level exit take the else branch further down.
        if (death == false && endTvFlag == false)
        {
            //check stunned
            if (stunned == false && burp == false && switchingSkin == false)
            {
                // Clears kinematic mode every step. The ladder, burp, attack, petrify and switch
                // code sets it again as needed, so a state that stops setting it falls back to
                // physics on its own.
                playerBody.isKinematic = false;

                //Check ladder
                bool ladderUp = false;
                bool ladderDown = false;

                // Ladder bounds are only measured while up or down is held. Without vertical input
                // both ladderUp and ladderDown stay false.
                if (inputUp || inputDown)
                {

                    if (onLadderCollider && ladderCollider != null)
                    {
                        //calcolo dell'ultimo scalino
                        float ladderMax = ladderCollider.bounds.max.y;
                        float ladderMin = ladderCollider.bounds.min.y;

                        float playerMax = playerCollider.bounds.max.y;
                        float playerMin = playerCollider.bounds.min.y;

                        //controllo la posizione del player rispetto alla scala
                        if (ladderMin > playerMin)
                        {
                            ladderDown = false;
                        }
                        else
                        {
                            ladderDown = true;
                        }

                        if ((ladderMax - 0.2f) < playerMin)
                        {
                            ladderUp = false;
                        }
                        else
                        {
                            ladderUp = true;
                        }

                    }



                    // Grabs the ladder. Climbing up needs the player's pivot to be higher than the
                    // ladder's pivot; climbing down needs no jump input on the same step. Both
                    // snap x to the ladder's x and switch to kinematic motion.
                    if (onLadderCollider && onLadder == false)
                    {
                        if (inputUp && ladderUp)
                        {
                            if (ladderCollider.transform.position.y < transform.position.y)
                            {
                                playerBody.isKinematic = true;
                                onLadder = true;
                                playerBody.transform.position = new Vector3(ladderCollider.transform.position.x, playerBody.transform.position.y, playerBody.transform.position.z);
                            }
                        }

                        if (inputDown && ladderDown && inputJump == false)
                        {
                            playerBody.isKinematic = true;
                            onLadder = true;
                            playerBody.transform.position = new Vector3(ladderCollider.transform.position.x, playerBody.transform.position.y, playerBody.transform.position.z);
                        }

                    }
                }



                // Off the ladder. A petrified player, or one changing skin, skips walking,
                // jumping, burping, damage areas, antenna checks, dust and fall animations, but
                // the skin powers below still run.
                if (onLadder == false)
                {
                    playerAnimator.SetLadderStop();

                    if (petrified == false && switchingSkin == false)
                    {
                        CheckDamageArea();
                        CheckAntenna();

                        // While a world switch is in progress, walking, running, jumping and
                        // burping are skipped, so velocity keeps the rigidbody's value.
                        if (switching == false)
                        {
                            UpdateWalk();
                            UpdateRun();
                            UpdateJump();
                            UpdateBurp();
                        }

                        UpdateDustParticles();
                        UpdateFalling();
                    }

                    // Skin 1 gets world switching and the jump shot, and skin 2 gets sword and
                    // petrification. Any other value falls to UpdateSwitch, which only acts for
                    // skin 1 and otherwise just plays the error sound on a switch press.
                    switch (selectedSkin)
                    {
                        case 1:
                            UpdateSwitch();
                            UpdateJumpShot();
                            break;
                        case 2:
                            UpdatePowers_W2();
                            break;
                        default:
                            UpdateSwitch();
                            break;
                    }

                }
                else
                {
                    // Ladder mode: gravity is off, motion is kinematic, and climbing runs at a
                    // fixed 2 units per second with no sideways movement.
                    CheckDamageArea();
                    playerAnimator.SetLadder();


                    playerBody.gravityScale = 0;
                    playerBody.isKinematic = true;
                    playerAnimator.WalkStop();

                    // Reaching the ladder's top or bottom limit releases it, zeroes velocity and
                    // restores gravityScale 4.
                    if (inputUp)
                    {
                        if (ladderUp == true)
                        {
                            velocity.y = +2.0f;
                            velocity.x = 0;
                            onLadder = true;
                            playerAnimator.SetLadderMove(true);
                        }
                        else
                        {
                            onLadder = false;
                            velocity = Vector2.zero;
                            playerBody.isKinematic = false;
                            playerBody.gravityScale = 4f;
                        }


                    }
                    else
                    {
                        if (inputDown)
                        {
                            if (ladderDown)
                            {
                                velocity.y = -2.0f;
                                velocity.x = 0;
                                onLadder = true;
                                playerAnimator.SetLadderMove(true);
                            }
                            else
                            {
                                onLadder = false;
                                velocity = Vector2.zero;
                                playerBody.isKinematic = false;
                                playerBody.gravityScale = 4f;
                            }
                        }
                        else
                        {
                            velocity.y = 0;
                            velocity.x = 0;
                            playerAnimator.SetLadderMove(false);
                        }
                    }


                    // Walking out of the ladder trigger releases the ladder the same way, even
                    // while up or down is held.
                    if (onLadderCollider == false)
                    {
                        onLadder = false;


                        velocity = Vector2.zero;
                        playerBody.isKinematic = false;
                        playerBody.gravityScale = 4f;
                    }

                    // Jumping without up held releases the ladder. jumpFromLadder blocks
                    // UpdateJump from starting a new jump until the jump input stops, so the press
                    // that leaves the ladder only drops the player.
                    if (inputJump && (inputUp == false))
                    {
                        onLadder = false;

                        playerBody.isKinematic = false;
                        playerBody.gravityScale = 4f;

                        ladderUp = false;
                        ladderDown = false;

                        moveJumpReleased = true;
                        jumpFromLadder = true;
                    }
                    else
                    {
                        jumpFromLadder = false;
                    }

                }

            }
            else
            {
                // A burp holds the player still and kinematic until BurpEndEvent clears burp.
                if (burp)
                {
                    if (burp)
                    {
                        playerBody.isKinematic = true;
                        velocity = Vector2.zero;
                    }
                    else
                    {
                        playerBody.isKinematic = false;
                    }
                }
                else
                {
                    // While stunned, UpdateStunned applies the knockback. Skin switches and world
                    // switches freeze the player in place.
                    if (stunned)
                    {
                        UpdateStunned();
                    }
                    else
                    {
                        if (switchingSkin || switching)
                        {
                            velocity = Vector2.zero;
                            playerBody.isKinematic = true;
                        }
                    }
                }
            }

            // The air timer only runs for skin 1; other skins hide the air bar.
            if (selectedSkin == 1)
            {
                UpdateBw();
            }
            else
            {
                airBar.SetActive(false);
            }

        }
        else
        {
            // Death runs its one-time sequence. During the level exit the fall animation plays
            // while DOTween moves the player.
            if (death)
            {
                UpdateDeath();
            }
            else
            {

                if (endTvFlag)
                {
                    falling = true;
                    playerAnimator.Fall();
                }

            }
        }


        // Caps falling speed at 12 units per second. Upward speed is not capped.
        if (velocity.y < -12f)
        {
            velocity.y = -12f;
        }



        // Once dead, velocity is no longer written, so the rigidbody keeps moving under its own
        // physics, with the x position frozen by UpdateDeath.
        if (death == false)
        {
            playerBody.velocity = velocity;
        }
        else
        {

        }




        //reset input
        inputJump = false;
        // Clearing here makes every input a one-step pulse. The next FixedUpdate sees a button
        // only if the input code calls the matching Input* method again in between.
        inputLeft = inputRight = false;
        inputUp = inputDown = false;
        inputSwitch = false;
        inputBurp = false;
        inputBurpArea = false;
        inputRun = false;
        inputAttack_1 = false;
        inputAttack_2 = false;




        //store velocity from this update
        prevVelocity = new Vector2(playerBody.velocity.x, playerBody.velocity.y);

        // The damage flash plays while stunned, while standing in a damage area and during
        // post-hit invulnerability.
        if (death == false)
        {
            if (stunned)
            {
                playerAnimator.DamageArea(true);
            }
            else
            {
                if (inDamageArea || immortalByHit)
                {
                    playerAnimator.DamageArea(true);
                }
                else
                {
                    playerAnimator.DamageArea(false);
                }
            }
        }


    }


    /// <summary>
    /// Dust only plays while the player is grounded on non-ice ground and moving sideways. On ice
    /// the particle system keeps whatever state it had before.
    /// </summary>
    private void UpdateDustParticles()
    {

        if (onGroundIce)
        {

        }
        else
        {
            if (onGround)
            {

                if (playerBody.velocity.x > 0f)
                {

                    // Moving right puts the emitter on the left side at its existing distance and
                    // mirrors it, so dust trails behind the player; the left-moving case mirrors
                    // this.
                    dustParticles.transform.localPosition = new Vector3(-(Mathf.Abs(dustParticles.transform.localPosition.x)), 0, 0);
                    dustParticles.transform.localScale = new Vector3(-1, 1, 1);

                    if (dustParticles.isStopped)
                    {
                        dustParticles.Play();
                    }
                }
                else
                {
                    if (playerBody.velocity.x < 0f)
                    {

                        dustParticles.transform.localPosition = new Vector3(+(Mathf.Abs(dustParticles.transform.localPosition.x)), 0, 0);
                        dustParticles.transform.localScale = new Vector3(1, 1, 1);

                        if (dustParticles.isStopped)
                        {
                            dustParticles.Play();
                        }
                    }
                    else
                    {
                        if (dustParticles.isPlaying)
                        {
                            dustParticles.Stop();
                        }
                    }
                }

            }
            else
            {
                if (dustParticles.isPlaying)
                {
                    dustParticles.Stop();
                }
            }
        }





    }

    /// <summary>
    /// Runs on every step after death but does its work once, guarded by deathStart. It freezes x,
    /// plays the normal or water death, and reloads the scene after 2 seconds.
    /// </summary>
    private void UpdateDeath()
    {
        if (deathStart == false)
        {

            deathStart = true;

            immortalByHit = false;
            playerBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;


            if (!deathWater)
            {
                playerAnimator.Death();

            }
            else
            {

                playerAnimator.DeathWater();
                // A water death also turns the body kinematic and the collider into a trigger, and
                // stops all motion.
                playerBody.isKinematic = true;
                playerCollider.isTrigger = true;
                velocity = Vector2.zero;
                playerBody.velocity = velocity;
                playerBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
            }

            playerAnimator.StopFlash();
            Invoke("AfterDeath", 2f);
        }
        else
        {
        }


    }


    /// <summary>
    /// Reloading the active scene runs Start again, which respawns the player at the saved
    /// checkpoint.
    /// </summary>
    private void AfterDeath()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    /// <summary>
    /// falling comes from CheckBottomHit: true when ground is more than 0.1 below the probe, false
    /// when ground is closer or the player is grounded. Downward speed plays Fall or FallGround
    /// depending on it, and any other case stops the fall animation.
    /// </summary>
    public void UpdateFalling()
    {





        if ((playerBody.velocity.y < 0f && falling) && (inheritVelocityFlag == false))
        {
            playerAnimator.Fall();
        }
        else
        {
            if ((playerBody.velocity.y < 0f && falling == false) && (inheritVelocityFlag == false))
            {
                playerAnimator.FallGround();
            }
            else
            {
                playerAnimator.FallStop();
            }
        }
    }

    /// <summary>
    /// In the black-and-white world the air timer drains by one fixed step per physics step and
    /// kills the player at zero. Leaving that world refills it at once.
    /// </summary>
    public void UpdateBw()
    {

        if (isBw)
        {
            airBar.SetActive(true);

            airTimeCounter -= Time.fixedDeltaTime;
            if (airTimeCounter < 0f)
            {
                airTimeCounter = 0f;
                death = true;
            }
            else
            {
                // LowAir fires once when the timer drops under 20% of the maximum: with airTimeMax
                // 5, below 1 second. The flag re-arms when air rises above that level again.
                if (airTimeCounter < (airTimeMax * 0.2f))
                {
                    if (lowAirFlag == false)
                    {
                        lowAirFlag = true;
                        playerAnimator.LowAir();
                    }
                }
                else
                {
                    lowAirFlag = false;
                }
            }


            // Fill fraction of remaining air. With 5 seconds maximum and 2.5 left, the HUD fill
            // and the bar's x scale are both 0.5.
            float scale = (1.0f / airTimeMax) * airTimeCounter;
            hudManager.SetPowerFill(scale);
            airSprite.localScale = new Vector3(scale, 1f, 1f);
        }
        else
        {
            airBar.SetActive(false);
            airTimeCounter = airTimeMax;
        }

    }

    /// <summary>
    /// Requires the jump button to be released between jumps. UpdateJump clears it when a jump
    /// starts and sets it again once the input is absent.
    /// </summary>
    private bool moveJumpReleased = true;

    /// <summary>
    /// Target world of the most recent switch: true for colour. UpdateSwitch flips it when a switch
    /// starts, SwitchEndEvent applies it, and skin changes are refused while it is false.
    /// </summary>
    private bool isColor = true;

    /// <summary>
    /// Sets the horizontal velocity from left and right input. Right takes priority when both are
    /// held. Running uses velocity_Run_Horizontal, pushing a box halves the walk speed, and sword
    /// attacks or petrification block walking.
    /// </summary>
    void UpdateWalk()
    {
        if (inputRight == false && inputLeft == false)
        {
            pushingBox = false;
            playerAnimator.PushStop();
        }

        bool slippering = false;

        if ((inputRight && canWalkRight) && (petrified == false) && (attackingSword == false))
        {
            if (jumping == false && falling == false && onGround == true)
            {
                playerAnimator.Walk();
            }
            else
            {
                playerAnimator.WalkStop();
            }


            if (inputRun && canRun && (pushingBoxRight == false))
            {
                if (jumping == false && falling == false && onGround == true)
                {
                    playerAnimator.Run();
                }
                else
                {
                    playerAnimator.RunStop();
                }

                running = true;

                // On normal ground the run speed is set at once. On ice the player only
                // accelerates toward it, at 4 units per second squared, and a speed already above
                // the target is kept.
                float targetVelocity_X = 0f;
                targetVelocity_X = velocity_Run_Horizontal;


                if (onGroundIce == false)
                {
                    velocity.x = targetVelocity_X;
                }
                else
                {
                    if (velocity.x < targetVelocity_X)
                    {
                        velocity.x += (Time.fixedDeltaTime * 4f);
                        if (velocity.x > targetVelocity_X)
                        {
                            velocity.x = targetVelocity_X;
                        }
                    }
                }

                pushingBox = false;
                playerAnimator.PushStop();
            }
            else
            {
                // Walking speed: pushing a box or walkTired halves it, but walkTired does not slow
                // the player during a jump.
                float targetVelocity_X = 0f;

                if (pushingBoxRight == false)
                {
                    if (walkTired == false)
                    {
                        targetVelocity_X = velocity_Horizontal;
                    }
                    else
                    {
                        if (jumping == false)
                        {
                            targetVelocity_X = velocity_Horizontal * 0.5f;
                        }
                        else
                        {
                            targetVelocity_X = velocity_Horizontal;
                        }
                    }

                    pushingBox = false;
                    playerAnimator.PushStop();
                }
                else
                {
                    targetVelocity_X = velocity_Horizontal * 0.5f;
                    playerAnimator.Push();
                    pushingBox = true;
                }

                if (onGroundIce == false)
                {
                    velocity.x = targetVelocity_X;
                }
                else
                {
                    // Ice acceleration to the right: at a 0.02 second step each step adds 0.08, so
                    // reaching a walk speed of 2 from rest takes 25 steps.
                    if (velocity.x < targetVelocity_X)
                    {
                        velocity.x += (Time.fixedDeltaTime * 4f);
                        if (velocity.x > targetVelocity_X)
                        {
                            velocity.x = targetVelocity_X;
                        }
                    }
                }


                playerAnimator.RunStop();

                running = false;
            }


            directionRight = true;
            playerAnimator.DirectionRight();
        }
        else
        {
            if ((inputLeft && canWalkLeft) && (petrified == false) && (attackingSword == false))
            {
                if (jumping == false && falling == false && onGround == true)
                {
                    playerAnimator.Walk();
                }
                else
                {
                    playerAnimator.WalkStop();
                }


                if (inputRun && canRun && (pushingBoxLeft == false))
                {
                    if (jumping == false && falling == false && onGround == true)
                    {
                        playerAnimator.Run();
                    }
                    else
                    {
                        playerAnimator.RunStop();
                    }

                    running = true;

                    float targetVelocity_X = 0f;
                    // Leftward movement mirrors the right case, but on ice it accelerates at 2
                    // units per second squared rather than 4.
                    targetVelocity_X = -velocity_Run_Horizontal;
                    if (onGroundIce == false)
                    {
                        velocity.x = targetVelocity_X;
                    }
                    else
                    {
                        if (velocity.x > targetVelocity_X)
                        {
                            velocity.x -= (Time.fixedDeltaTime * 2f);
                            if (velocity.x < targetVelocity_X)
                            {
                                velocity.x = targetVelocity_X;
                            }
                        }
                    }

                    pushingBox = false;
                    playerAnimator.PushStop();
                }
                else
                {
                    float targetVelocity_X = 0f;
                    if (pushingBoxLeft == false)
                    {
                        if (walkTired == false)
                        {
                            targetVelocity_X = -velocity_Horizontal;
                        }
                        else
                        {
                            if (jumping == false)
                            {
                                targetVelocity_X = -velocity_Horizontal * 0.5f;
                            }
                            else
                            {
                                targetVelocity_X = -velocity_Horizontal;
                            }
                        }

                        pushingBox = false;
                        playerAnimator.PushStop();
                    }
                    else
                    {
                        targetVelocity_X = -velocity_Horizontal * 0.5f;
                        playerAnimator.Push();
                        pushingBox = true;
                    }


                    if (onGroundIce == false)
                    {
                        velocity.x = targetVelocity_X;
                    }
                    else
                    {
                        if (velocity.x > targetVelocity_X)
                        {
                            velocity.x -= (Time.fixedDeltaTime * 2f);
                            if (velocity.x < targetVelocity_X)
                            {
                                velocity.x = targetVelocity_X;
                            }
                        }
                    }

                    playerAnimator.RunStop();

                    running = false;
                }

                directionRight = false;
                playerAnimator.DirectionLeft();
            }
            else
            {
                // With no horizontal input the player stops at once on normal ground. On ice speed
                // decays toward zero by 2 units per second squared, and slippering stays true
                // while some speed is left.
                if (onGroundIce == false)
                {
                    velocity.x = 0f;
                }
                else
                {
                    if (velocity.x > 0f)
                    {
                        velocity.x -= (Time.fixedDeltaTime * 2f);
                        if (velocity.x < 0f)
                        {
                            velocity.x = 0f;
                        }
                        else
                        {
                            slippering = true;
                        }
                    }
                    else
                    {
                        if (velocity.x < 0f)
                        {
                            velocity.x += (Time.fixedDeltaTime * 2f);
                            if (velocity.x > 0f)
                            {
                                velocity.x = 0f;
                            }
                            else
                            {
                                slippering = true;
                            }
                        }
                    }
                }

                playerAnimator.WalkStop();
                playerAnimator.RunStop();
                running = false;
            }

        }



        // The slide animation starts and ends only when the sliding state changes, so it is not
        // restarted on every step.
        if (slippering)
        {
            if (slipperOnIce == false)
            {
                slipperOnIce = true;
                playerAnimator.SlipperOnIceStart();
            }

        }
        else
        {
            if (slipperOnIce)
            {
                slipperOnIce = false;
                playerAnimator.SlipperOnIceEnd();
            }

        }

    }

    /// <summary>
    /// Sets canRun to true on every step, so in UpdateWalk running depends only on inputRun and box
    /// pushing.
    /// </summary>
    void UpdateRun()
    {
        //implementato in UpdateWalk
        canRun = true;
    }

    /// <summary>
    /// Handles three jump sources in priority order: a queued bounce off a defeated enemy, an
    /// ongoing bounce, and a normal jump whose height grows while the button is held, up to
    /// jump_time.
    /// </summary>
    void UpdateJump()
    {
        if ((enemyDeathHeadJumpDone == false) && (enemyDeathHeadJumpRight || enemyDeathHeadJumpLeft))
        {
            canJump = false;
            jumping = true;
            jumpingUp = true;
            playerAnimator.Jump();
            enemyDeathHeadJumpDone = true;
            enemyDeathHeadJumped = true;
            enemyDeathHeadJumping = true;
            enemyDeathHeadJumpRight = false;
            enemyDeathHeadJumpLeft = false;
            jump_timer = 0f;

            // With jump held, the bounce sets 4 × 8.55 = 34.2 units per second at the default jump
            // speed. Without it, 4.8 is added to an upward speed or replaces a downward one.
            if (inputJump)
            {
                moveJumpReleased = false;
                velocity.y = +velocity_Jump * 8.55f;
            }
            else
            {
                if (velocity.y > 0)
                {
                    velocity.y = velocity.y + (velocity_Jump * 1.2f);
                }
                else
                {
                    velocity.y = velocity_Jump * 1.2f;
                }
            }
        }
        else
        {
            // Continues the bounce by holding velocity_Jump until jump_timer reaches jump_time.
            // This replaces the large initial bounce speed from the next physics step on. Inside
            // FixedUpdate, Time.deltaTime equals the fixed step.
            if (enemyDeathHeadJumping)
            {
                jump_timer += Time.deltaTime;

                if (jump_timer < jump_time)
                {
                    velocity.y = +velocity_Jump;
                }
                else
                {
                    canJump = false;
                    enemyDeathHeadJumping = false;
                }
            }
            else
            {
                if (onGround || onLadder)
                {
                    canJump = true;

                    // A jump starts only on a press made after the button was released, and not on
                    // the press that left a ladder. Jumping while still on a ladder releases it
                    // first.
                    if (inputJump && (moveJumpReleased == true) && (jumpFromLadder == false))
                    {
                        if (onLadder)
                        {
                            onLadder = false;

                            velocity = Vector2.zero;
                            playerBody.isKinematic = false;
                            playerBody.gravityScale = 4f;
                            playerAnimator.SetLadderStop();
                        }

                        jump_timer = 0f;
                        canJump = false;
                        jumping = true;
                        jumpingUp = true;

                        playerAnimator.Jump();
                        velocity.y = +velocity_Jump;
                        moveJumpReleased = false;
                    }
                    else
                    {
                        if (inputJump && moveJumpReleased == false)
                        {
                            playerAnimator.JumpStop();
                            jumping = false;
                        }
                        else
                        {
                            if (inputJump == false)
                            {
                                playerAnimator.JumpStop();
                                jumping = false;
                            }
                        }
                    }

                }
                else
                {
                    // Holding jump in the air keeps upward speed at velocity_Jump until jump_timer
                    // reaches jump_time: with 0.3 seconds and 0.02 second steps, about 15 steps.
                    // Releasing early lets gravity take over, which shortens the jump.
                    if (inputJump && jumping && (moveJumpReleased == false))
                    {
                        jump_timer += Time.deltaTime;

                        if (jump_timer < jump_time)
                        {
                            velocity.y = +velocity_Jump;
                        }
                    }
                    else
                    {
                        canJump = false;
                        // The jump animation stops once the body starts moving down, and the timer
                        // is reset for the next jump.
                        if (playerBody.velocity.y < 0f)
                        {
                            playerAnimator.JumpStop();
                            jumpingUp = false;
                            jump_timer = 0f;
                        }

                    }
                }

                if (inputJump == false)
                {
                    moveJumpReleased = true;
                    jumpFromLadder = false;
                }
            }
        }




    }

    /// <summary>
    /// A burp costs one beer and blocks movement until BurpEndEvent. The projectile or area effect
    /// spawns 0.2 seconds later. It is refused while attacking, in the black-and-white world or
    /// pushing a box, and an error sound plays when no beer is left or an effect is still pending.
    /// </summary>
    void UpdateBurp()
    {
        if (attackingSword == false && isBw == false && pushingBox == false)
        {



            if (inputBurp && burp == false && beerNumber > 0)
            {


                // IsInvoking guards against two pending effects. Beer is only spent when the
                // effect is actually scheduled.
                if (IsInvoking("BurpEffect") == false)
                {
                    beerNumber--;
                    hudManager.SetBeer(beerNumber);
                    playerAnimator.Burp();
                    burp = true;
                    Invoke("BurpEffect", 0.2f);
                }
                else
                {
                    if (inputBurp)
                    {
                        SoundManager_CS.Instance.UiSoundEvent(soundError);
                    }
                }
            }
            else
            {
                if (inputBurpArea && burp == false && beerNumber > 0)
                {
                    if (IsInvoking("BurpEffectArea") == false)
                    {
                        beerNumber--;
                        hudManager.SetBeer(beerNumber);
                        playerAnimator.BurpArea();
                        burp = true;
                        Invoke("BurpEffectArea", 0.2f);
                    }
                    else
                    {
                        if (inputBurpArea)
                        {
                            SoundManager_CS.Instance.UiSoundEvent(soundError);
                        }
                    }
                }
                else
                {
                    if (inputBurp || inputBurpArea)
                    {
                        SoundManager_CS.Instance.UiSoundEvent(soundError);
                    }
                }
            }
        }

        // Being stunned cancels any effect that has not spawned yet, so a hit during the 0.2
        // second wind-up costs the beer without producing the burp.
        if (stunned)
        {
            playerAnimator.StopBurp();

            if (IsInvoking("BurpEffect"))
            {
                CancelInvoke("BurpEffect");
            }
            if (IsInvoking("BurpEffectArea"))
            {
                CancelInvoke("BurpEffectArea");
            }
        }
    }

    /// <summary>
    /// A world switch needs skin 1, an antenna in range (canSwitch from CheckAntenna), no burp, no
    /// switch already running, no jump and no box pushing. The target world is the opposite of the
    /// level's current one, TV noise starts after 0.75 seconds, and SwitchEndEvent completes the
    /// switch.
    /// </summary>
    void UpdateSwitch()
    {
        if ((selectedSkin == 1) && (inputSwitch && canSwitch && burp == false && switching == false && jumping == false && pushingBox == false))
        {
            velocity = Vector2.zero;
            playerBody.isKinematic = true;
            switching = true;

            if (antenna != null)
            {
                antenna.GetComponent<Antenna_CS>().Activate();
            }

            if (levelController.IsColor())
            {
                isColor = false;
                playerAnimator.SwitchBw();
            }
            else
            {
                isColor = true;
                playerAnimator.SwitchColor();
            }

            Invoke("StartTvNoise", 0.75f);
        }
        else
        {
            if (inputSwitch)
            {
                SoundManager_CS.Instance.UiSoundEvent(soundError);
            }
        }
    }

    /// <summary>
    /// Interrupts a world switch, for example when stunned. It cancels the pending TV noise and
    /// gives control back to physics without applying the new world.
    /// </summary>
    void StopSwitch()
    {
        if (IsInvoking("StartTvNoise"))
        {
            CancelInvoke("StartTvNoise");
        }

        switching = false;
        playerBody.isKinematic = false;
        playerAnimator.SwitchEnd();



    }

    /// <summary>
    /// Applies the knockback once per hit, guarded by stunnedStuff. hitLeft is true when the source
    /// was to the right of the player, which sends them left. Head hits push 8 units per second to
    /// the right or 5 to the left; body hits push 3 either way, always with 8 upward.
    /// </summary>
    void UpdateStunned()
    {
        if (stunnedStuff == false)
        {
            stunnedStuff = true;
            canAttackSword = false;
            // Cancels any sword attack and its pending damage and any world switch in progress.
            // canAttackSword is set before AttackEndEvent, which may enable it again at once if
            // grounded or after 0.5 seconds in the air.
            AttackEndEvent();
            StopSwitch();
            StopAttack();


            if (stunnedHead)
            {
                stunnedHead = false;
                if (!hitLeft)
                {
                    velocity.x = 8f;
                    velocity.y = +8f;
                }
                else
                {
                    velocity.x = -5f;
                    velocity.y = +8f;
                }
            }
            else
            {
                if (!hitLeft)
                {
                    velocity.x = 3f;
                    velocity.y = +8f;
                }
                else
                {
                    velocity.x = -3f;
                    velocity.y = +8f;
                }
            }
        }


        // The player faces against the knockback, toward where the hit came from.
        if (velocity.x > 0f)
        {
            directionRight = false;
            playerAnimator.DirectionLeft();
        }
        else
        {
            directionRight = true;
            playerAnimator.DirectionRight();
        }

    }

    /// <summary>
    /// The bullet is created as a child so that it starts at the player, then moved under the
    /// active map so it does not follow the player afterwards.
    /// </summary>
    public void BurpEffect()
    {
        PlayerBurpBullet_CS bullet = Instantiate(burpBullet, transform);
        bullet.gameObject.SetActive(true);
        bullet.SetBullet(directionRight);
        bullet.transform.SetParent(levelController.GetActiveMap());
    }

    /// <summary>
    /// Clones the burpAreaEffect template at the template's own current position and places the
    /// clone under the player's parent.
    /// </summary>
    public void BurpEffectArea()
    {
        Transform areaEffect = Instantiate(burpAreaEffect);
        areaEffect.SetParent(transform.parent);
        areaEffect.position = burpAreaEffect.position;
        areaEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// A queued jump shot spawns the area effect and starts the timer. On the following steps the
    /// velocity is replaced by the shot velocity until the timer runs out, and then set to zero.
    /// </summary>
    public void UpdateJumpShot()
    {
        if (inputJumpShotFlag && (jumpShotTimer <= 0f))
        {
            inputJumpShotFlag = false;
            jumpShotTimer = jumpShotDuration;
            BurpEffectArea();
        }
        else
        {
            if (jumpShotTimer > 0f)
            {
                inputJumpShotFlag = false;
                float shotVelocity_X = inputJumpShotDirection.x * jumpShotSpeedMultiplier;
                float shotVelocity_Y = inputJumpShotDirection.y * jumpShotSpeedMultiplier;
                velocity = new Vector2(shotVelocity_X, shotVelocity_Y);
                jumpShotTimer -= Time.fixedDeltaTime;

                if (jumpShotTimer <= 0f)
                {
                    velocity = new Vector2(0f, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Skin 2 powers. The sword takes priority over petrification. Petrifying needs full stamina,
    /// which drains while petrified. Petrification ends when stamina is empty, or on a second press
    /// once the petrify animation has finished.
    /// </summary>
    public void UpdatePowers_W2()
    {

        if (selectedSkin == 2)
        {
            if (petrified == false)
            {
                if ((inputAttack_1 && canAttackSword && burp == false && stunned == false && petrified == false))
                {
                    Attack();
                }
                else
                {
                    if (inputAttack_2 && canPetrify && burp == false && stunned == false && attackingSword == false)
                    {
                        if (petrificationStaminaCounter >= petrificationStamina)
                        {
                            if (petrified == false)
                            {
                                StartPetrify();
                            }
                        }
                        else
                        {
                            if (inputAttack_2)
                            {
                                SoundManager_CS.Instance.UiSoundEvent(soundError);
                            }

                        }
                    }
                }
            }

            if (petrified)
            {
                if (petrificationStaminaCounter <= 0f)
                {
                    StopPetrify();
                }
                else
                {
                    petrificationStaminaCounter -= Time.fixedDeltaTime;
                    if (petrificationStaminaCounter <= 0f)
                    {
                        petrificationStaminaCounter = 0f;
                        StopPetrify();
                    }
                    else
                    {
                        UpdatePetrified();

                        if (inputAttack_2)
                        {
                            if (petrifiedAnimationEnd)
                            {
                                StopPetrify();
                            }
                        }

                    }

                }
            }
            else
            {
                // Stamina refills by one fixed step per step while not petrified. After
                // StopPetrify empties it, the default 5 seconds must pass before the next petrify.
                if (petrificationStaminaCounter < petrificationStamina)
                {
                    petrificationStaminaCounter += Time.fixedDeltaTime;
                    if (petrificationStaminaCounter > petrificationStamina)
                    {
                        petrificationStaminaCounter = petrificationStamina;
                    }
                }
            }

            // HUD fill is the stamina fraction: 2.5 out of 5 shows 0.5.
            float scale = (1.0f / petrificationStamina) * petrificationStaminaCounter;
            hudManager.SetPowerFill(scale);

        }


        // During a sword swing the player stops on normal ground and slides to a stop on ice. When
        // neither grounded nor on ice, the player hovers: kinematic with no vertical speed.
        if (attackingSword)
        {
            if ((onGround && !onGroundIce))
            {
                velocity.x = 0f;
            }
            else
            {
                if (onGroundIce)
                {
                    if (velocity.x > 0f)
                    {
                        if (canWalkRight)
                        {
                            velocity.x -= (Time.fixedDeltaTime * 2f);
                            if (velocity.x < 0f)
                            {
                                velocity.x = 0f;
                            }
                        }
                        else
                        {
                            velocity.x = 0f;
                        }
                    }
                    else
                    {
                        if (velocity.x < 0f)
                        {
                            if (canWalkLeft)
                            {
                                velocity.x += (Time.fixedDeltaTime * 2f);
                                if (velocity.x > 0f)
                                {
                                    velocity.x = 0f;
                                }

                            }
                            else
                            {
                                velocity.x = 0f;
                            }
                        }
                    }
                }
                else
                {
                    playerBody.isKinematic = true;
                    velocity.y = 0f;
                }
            }

            // Damage starts 0.15 seconds after Attack and repeats on every step until
            // AttackEndEvent clears it, so one swing can call Hit on the same target more than
            // once.
            if (swordAttackDamage)
            {
                ApplySwordAttackDamage();
            }
        }

    }

    /// <summary>
    /// canAttackSword stays false until AttackEndEvent schedules ResetAttack, which prevents a new
    /// swing before the animation ends.
    /// </summary>
    void Attack()
    {
        canAttackSword = false;
        attackingSword = true;
        playerAnimator.Attack();
        Invoke("SetSwordAttackDamage", 0.15f);
    }

    void SetSwordAttackDamage()
    {
        swordAttackDamage = true;
    }

    /// <summary>
    /// Ends the swing without the cooldown handling in AttackEndEvent, and drops the pending damage
    /// start.
    /// </summary>
    void StopAttack()
    {
        attackingSword = false;
        playerAnimator.StopAttack();
        if (IsInvoking("SetSwordAttackDamage"))
        {
            CancelInvoke("SetSwordAttackDamage");
        }
    }

    /// <summary>
    /// Collects up to 20 overlaps within swordAttackRange through enemyContactFilter. It hits
    /// objects on the Enemy layer or tagged Box that overlap the player vertically and lie on the
    /// side the player faces.
    /// </summary>
    void ApplySwordAttackDamage()
    {
        Collider2D[] colliderOverlap = new Collider2D[20];
        Physics2D.OverlapCircle((Vector2)transform.position, swordAttackRange, enemyContactFilter, colliderOverlap);
        if (colliderOverlap != null)
        {
            for (int i = 0; i < colliderOverlap.Length; i++)
            {
                if (colliderOverlap[i] != null)
                {

                    if ((colliderOverlap[i].gameObject.layer == LayerMask.NameToLayer("Enemy")) || (colliderOverlap[i].gameObject.tag == "Box"))
                    {



                        Vector3 objPos = colliderOverlap[i].transform.position;
                        // The test is a plain vertical-overlap check between the
                        // target and the player.
                        float objBtm = objPos.y - colliderOverlap[i].bounds.extents.y;
                        float objTop = objPos.y + colliderOverlap[i].bounds.extents.y;
                        float playerBtm = playerCollider.transform.position.y - playerCollider.bounds.extents.y;
                        float playerTop = playerCollider.transform.position.y + playerCollider.bounds.extents.y;

                        if (objBtm <= playerTop && objTop >= playerBtm)
                        {
                            if (directionRight)
                            {
                                if (colliderOverlap[i].transform.position.x > transform.position.x)
                                {

                                    // Sends Hit with the player's position to every script on the
                                    // target. DontRequireReceiver means a target without a Hit
                                    // method is skipped silently.
                                    colliderOverlap[i].SendMessage("Hit", (Vector2)transform.position, SendMessageOptions.DontRequireReceiver);
                                }
                            }
                            else
                            {
                                if (directionRight == false)
                                {
                                    if (colliderOverlap[i].transform.position.x < transform.position.x)
                                    {

                                        colliderOverlap[i].SendMessage("Hit", (Vector2)transform.position, SendMessageOptions.DontRequireReceiver);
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
    /// Animation events for a skin change, called in this order by the animator. The first freezes
    /// the player through switchingSkin, the second swaps to the new skin's visuals, and the last
    /// gives control back.
    /// </summary>
    public void SwitchSkinStartStartEvent()
    {
        switchingSkin = true;
        playerAnimator.SwitchSkinStartStop();
    }

    public void SwitchSkinStartEndEvent()
    {
        playerAnimator.SwitchSkinEnd();
        playerAnimator.SetSkin(selectedSkin);
    }

    public void SwitchSkinEndStartEvent()
    {
        playerAnimator.SwitchSkinEndStop();
    }

    public void SwitchSkinEndEndEvent()
    {
        switchingSkin = false;
    }

    /// <summary>
    /// Called at the end of the swing animation and from UpdateStunned. On ground the next swing is
    /// allowed at once; in the air only after 0.5 seconds, which stops repeated mid-air hovering
    /// swings.
    /// </summary>
    public void AttackEndEvent()
    {
        attackingSword = false;
        playerBody.isKinematic = false;
        swordAttackDamage = false;
        if (IsInvoking("ResetAttack"))
        {
            CancelInvoke("ResetAttack");
        }

        if (onGround || onGroundIce)
        {
            ResetAttack();
        }
        else
        {
            Invoke("ResetAttack", 0.5f);
        }

        playerAnimator.StopAttack();
    }

    void ResetAttack()
    {
        canAttackSword = true;
    }


    /// <summary>
    /// Freezes the player as stone: kinematic, no gravity, no velocity. UpdatePetrified then
    /// handles any sliding.
    /// </summary>
    void StartPetrify()
    {
        if (petrified == false)
        {

            playerAnimator.Petrify();
            petrified = true;
            playerBody.isKinematic = true;
            velocity = Vector2.zero;
            playerBody.gravityScale = 0;
            petrificationTimer = 0f;
        }
    }

    /// <summary>
    /// Animation event: the turn-to-stone animation has finished, which allows the second press
    /// that ends petrification.
    /// </summary>
    public void PetrifyAnimationEndEvent()
    {
        PetrifyAnimationEnd();
    }

    public void PetrifyDustAnimationStartEvent()
    {
    }

    public void PetrifyDustAnimationEndEvent()
    {
        playerAnimator.PetrifyDustEnd();
    }

    /// <summary>
    /// Empties stamina, which makes UpdatePowers_W2 end petrification on the next check and
    /// restarts the recharge from zero.
    /// </summary>
    void StopPetrify()
    {
        petrificationStaminaCounter = 0f;
        playerAnimator.StopPetrify();

        petrifiedAnimationEnd = false;
    }

    /// <summary>
    /// The stone becomes dynamic with gravityScale 30, so it drops quickly. If airborne, its
    /// velocity is zeroed before the fall.
    /// </summary>
    void PetrifyAnimationEnd()
    {
        petrifiedAnimationEnd = true;
        playerBody.isKinematic = false;
        playerBody.gravityScale = 30f;

        if (onGround == false && onGroundIce == false)
        {
            velocity.y = 0f;
            velocity.x = 0f;
        }
    }

    /// <summary>
    /// Animation event that ends petrification: normal gravity returns and the player is
    /// invulnerable for 0.5 seconds. A pending reset is replaced so this window is not cut short.
    /// </summary>
    public void PetrifyAnimationEndEndEvent()
    {
        petrificationTimer = 0f;
        petrified = false;
        petrifyGrounded = false;
        playerBody.isKinematic = false;
        playerBody.gravityScale = 4f;

        immortalByHit = true;

        if (IsInvoking("ResetImmortalByHit"))
        {
            CancelInvoke("ResetImmortalByHit");
        }

        Invoke("ResetImmortalByHit", 0.5f);
    }


    /// <summary>
    /// While petrified, sideways speed decays by 2 units per second squared on ice and in the air,
    /// and drops to zero on normal ground. The dust effect plays once at the first ground or ice
    /// contact.
    /// </summary>
    void UpdatePetrified()
    {
        if (onGroundIce)
        {
            if (petrifyGrounded == false)
            {
                petrifyGrounded = true;
                playerAnimator.PetrifyDust();
            }

            if (velocity.x > 0f)
            {
                velocity.x -= (Time.fixedDeltaTime * 2f);
                if (velocity.x < 0f)
                {
                    velocity.x = 0f;
                }
            }
            else
            {
                if (velocity.x < 0f)
                {
                    velocity.x += (Time.fixedDeltaTime * 2f);
                    if (velocity.x > 0f)
                    {
                        velocity.x = 0f;
                    }
                }
            }

        }
        else
        {
            if (onGround == false)
            {
                if (velocity.x > 0f)
                {
                    velocity.x -= (Time.fixedDeltaTime * 2f);
                    if (velocity.x < 0f)
                    {
                        velocity.x = 0f;
                    }
                }
                else
                {
                    if (velocity.x < 0f)
                    {
                        velocity.x += (Time.fixedDeltaTime * 2f);
                        if (velocity.x > 0f)
                        {
                            velocity.x = 0f;
                        }
                    }
                }

            }
            else
            {
                if (onGround)
                {
                    if (petrifyGrounded == false)
                    {
                        petrifyGrounded = true;
                        playerAnimator.PetrifyDust();
                    }
                    velocity.x = 0f;
                }
            }
        }
    }

    public bool IsPetrified()
    {
        return petrified;
    }

    /// <summary>
    /// Resets the ground flags, casts three rays down from the bottom probes and passes the nearest
    /// hit to CheckBottomHit. It then casts two rays on each side, from the top and bottom corners,
    /// and passes the nearer one to CheckRightHit or CheckLeftHit.
    /// </summary>
    void CheckCollision()
    {
        onGround = false;
        onGroundIce = false;
        falling = false;

        btmLeftLocal = Vector3.zero;
        btmRightLocal = Vector3.zero;
        btmCenterLocal = new Vector2(0f, (btm + verticalGap));
        // The probe behind the player is pushed out 0.2 and the one in front 0.01, so the player
        // stays grounded while backing off a ledge.
        if (directionRight)
        {
            btmLeftLocal = new Vector3(left - horizonatlBack, btm + verticalGap, 0f);
            btmRightLocal = new Vector3(right + horizonatlFront, btm + verticalGap, 0f);
        }
        else
        {
            btmLeftLocal = new Vector3(left - horizonatlFront, btm + verticalGap, 0f);
            btmRightLocal = new Vector3(right + horizonatlBack, btm + verticalGap, 0f);
        }


        Vector2 topLeftWorld = (Vector2)transform.TransformPoint(topLeftLocal);
        Vector2 topRightWorld = (Vector2)transform.TransformPoint(topRightLocal);
        Vector2 btmLeftWorld = (Vector2)transform.TransformPoint(btmLeftLocal);
        Vector2 btmRightWorld = (Vector2)transform.TransformPoint(btmRightLocal);
        Vector2 btmCenterWorld = (Vector2)transform.TransformPoint(btmCenterLocal);

        // Rays start verticalGap above the feet and reach 50 units, so any ground within that
        // range is found, even while airborne.
        RaycastHit2D hitBtmLeft = Physics2D.Raycast(btmLeftWorld, new Vector2(0f, -1f), 50f, raycastLayerMask);
        RaycastHit2D hitBtmRight = Physics2D.Raycast(btmRightWorld, new Vector2(0f, -1f), 50f, raycastLayerMask);
        RaycastHit2D hitBtmCenter = Physics2D.Raycast(btmCenterWorld, new Vector2(0f, -1f), 50f, raycastLayerMask);

        List<RaycastHit2D> hitList = new List<RaycastHit2D>();
        List<Vector2> posList = new List<Vector2>();

        if (hitBtmLeft.collider != null)
        {
            hitList.Add(hitBtmLeft);
            posList.Add(btmLeftWorld);
        }
        if (hitBtmRight.collider != null)
        {
            hitList.Add(hitBtmRight);
            posList.Add(btmRightWorld);
        }
        if (hitBtmCenter.collider != null)
        {
            hitList.Add(hitBtmCenter);
            posList.Add(btmCenterWorld);
        }
        if (hitList.Count > 0)
        {

            //controllo il punto piu vicino

            RaycastHit2D hit = hitList[0];
            Vector2 pos = posList[0];
            // The hit with the shortest ray distance wins. Its distance is measured again as the
            // vertical gap between probe and hit point: a probe at y 1.08 over ground at y 1.0
            // gives 0.08, which is below the 0.1 ground threshold.
            for (int i = 0; i < hitList.Count; i++)
            {
                if (Mathf.Abs(hitList[i].distance) < Mathf.Abs(hit.distance))
                {
                    hit = hitList[i];
                    pos = posList[i];
                }
            }

            float distance = Mathf.Abs(hit.point.y - pos.y);

            CheckBottomHit(hit, distance);
        }


        // Side rays reach 5000 units. When both hit, the nearer one decides. When neither hits,
        // walking that way is allowed and no box is being pushed.
        RaycastHit2D hitRight1 = Physics2D.Raycast(topRightWorld, new Vector2(1f, 0f), 5000f, raycastLayerMask);
        RaycastHit2D hitRight2 = Physics2D.Raycast(btmRightWorld, new Vector2(1f, 0f), 5000f, raycastLayerMask);
        if ((hitRight1.collider != null) && (hitRight2.collider != null))
        {
            if (Mathf.Abs(hitRight1.distance) < Mathf.Abs(hitRight2.distance))
            {
                float distance = Mathf.Abs(hitRight1.point.x - topRightWorld.x);
                CheckRightHit(hitRight1, distance);
            }
            else
            {
                float distance = Mathf.Abs(hitRight2.point.x - btmRightWorld.x);
                CheckRightHit(hitRight2, distance);
            }
        }
        else
        {
            if (hitRight1.collider != null)
            {
                float distance = Mathf.Abs(hitRight1.point.x - topRightWorld.x);
                CheckRightHit(hitRight1, distance);
            }
            else
            {
                if (hitRight2.collider != null)
                {
                    float distance = Mathf.Abs(hitRight2.point.x - btmRightWorld.x);
                    CheckRightHit(hitRight2, distance);
                }
                else
                {
                    pushingBoxRight = false;
                    canWalkRight = true;
                }

            }
        }



        RaycastHit2D hitLeft1 = Physics2D.Raycast(topLeftWorld, new Vector2(-1f, 0f), 5000f, raycastLayerMask);
        RaycastHit2D hitLeft2 = Physics2D.Raycast(btmLeftWorld, new Vector2(-1f, 0f), 5000f, raycastLayerMask);
        if ((hitLeft1.collider != null) && (hitLeft2.collider != null))
        {
            if (Mathf.Abs(hitLeft1.distance) < Mathf.Abs(hitLeft2.distance))
            {
                float distance = Mathf.Abs(hitLeft1.point.x - topLeftWorld.x);
                CheckLeftHit(hitLeft1, distance);
            }
            else
            {
                float distance = Mathf.Abs(hitLeft2.point.x - btmLeftWorld.x);
                CheckLeftHit(hitLeft2, distance);
            }
        }
        else
        {
            if (hitLeft1.collider != null)
            {
                float distance = Mathf.Abs(hitLeft1.point.x - topLeftWorld.x);
                CheckLeftHit(hitLeft1, distance);
            }
            else
            {
                if (hitLeft2.collider != null)
                {
                    float distance = Mathf.Abs(hitLeft2.point.x - btmLeftWorld.x);
                    CheckLeftHit(hitLeft2, distance);
                }
                else
                {
                    pushingBoxLeft = false;
                    canWalkLeft = true;
                }
            }
        }

    }

    void CheckTopHit(RaycastHit2D hit, float distance)
    {

    }

    /// <summary>
    /// Classifies the ground under the player. The player is reparented to originalParent on every
    /// step and only re-attached to a moving platform while standing on it, so leaving the platform
    /// detaches them on the next step.
    /// </summary>
    void CheckBottomHit(RaycastHit2D hit, float distance)
    {
        onGround = false;
        onGroundIce = false;
        falling = false;
        transform.SetParent(originalParent);
        if (hit.collider.tag == "Ground" || hit.collider.tag == "GroundIce" || hit.collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            // Vertical speed is measured in the parent's frame, so riding a moving platform does
            // not count as rising or falling.
            float vel_Y = transform.parent.InverseTransformDirection(playerBody.velocity).y;

            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("PlatformMoving"))
            {
                // Moving platforms get a looser test: within 0.14 + 0.08 = 0.22 and not rising
                // faster than 5. Static ground needs within 0.1 and no more than 1 upward.
                if ((distance < 0.14f + verticalGap) && vel_Y <= 5f)
                {
                    onGround = true;
                    falling = false;

                    if (hit.collider.tag == "GroundIce")
                    {
                        onGroundIce = true;
                    }
                }
                else
                {
                    // Not grounded: a gap over 0.1 counts as falling, and a smaller gap leaves
                    // falling false. Both forbid jumping.
                    if (distance > 0.1f)
                    {
                        canJump = false;
                        falling = true;
                    }
                    else
                    {
                        canJump = false;
                        falling = false;
                    }
                }
            }
            else
            {
                if ((distance < 0.02f + verticalGap) && vel_Y <= 1f)
                {
                    onGround = true;
                    falling = false;

                    if (hit.collider.tag == "GroundIce")
                    {
                        onGroundIce = true;
                    }
                }
                else
                {
                    if (distance > 0.1f)
                    {
                        canJump = false;
                        falling = true;
                    }
                    else
                    {
                        canJump = false;
                        falling = false;
                    }
                }
            }


            inheritVelocityFlag = false;
            if (onGround || onGroundIce)
            {
                // Parenting to the platform makes the player move with it.
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("PlatformMoving"))
                {
                    transform.SetParent(hit.collider.transform);
                }
                else
                {
                    inheritVelocityFlag = false;
                }
            }
        }
        else
        {
            // Ground tagged Death kills the player within 0.1. A Water-layer hazard selects the
            // water death, and a farther hazard just counts as falling.
            if (hit.collider.tag == "Death")
            {
                if (distance < 0.02f + verticalGap)
                {
                    onGround = true;
                    death = true;

                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Water"))
                    {
                        deathWater = true;
                    }
                }
                else
                {
                    falling = true;
                }
            }
            else
            {
                // Boxes use the same thresholds as static ground, so the player can stand on them.
                if (hit.collider.tag == "Box")
                {
                    float vel_Y = transform.parent.InverseTransformDirection(playerBody.velocity).y;

                    if (distance < 0.02f + verticalGap && vel_Y <= 1)
                    {
                        onGround = true;
                        falling = false;

                        if (hit.collider.tag == "GroundIce")
                        {
                            onGroundIce = true;
                        }
                    }
                    else
                    {
                        if (distance > 0.1f)
                        {
                            canJump = false;
                            falling = true;
                        }
                        else
                        {
                            canJump = false;
                            falling = false;
                        }
                    }
                }
                else { }
            }
        }
    }

    void CheckRightHit(RaycastHit2D hit, float distance)
    {
        // Box contact within 0.08 + 0.001 sets the push flag but keeps walking allowed, so
        // UpdateWalk moves the player against the box at half speed.
        if (hit.collider.tag == "Box")
        {
            if (distance < 0.08f + horizonatlGap)
            {
                canWalkRight = true;
                pushingBoxRight = true;
            }
            else
            {
                pushingBoxRight = false;
                canWalkRight = true;
            }
        }
        else
        {
            // A non-box wall closer than 0.021 blocks walking right, as on the left side.
            if (distance < 0.02f + horizonatlGap)
            {
                if (hit.collider.tag != "Box")
                {
                    canWalkRight = false;
                    pushingBoxRight = false;
                }
                else
                {
                    canWalkRight = true;
                    pushingBoxRight = true;
                }
            }
            else
            {
                pushingBoxRight = false;
                canWalkRight = true;
            }
        }
    }

    void CheckLeftHit(RaycastHit2D hit, float distance)
    {
        // Left-side mirror of CheckRightHit, with the same box and wall distances.
        if (hit.collider.tag == "Box")
        {
            if (distance < 0.08f + horizonatlGap)
            {
                canWalkLeft = true;
                pushingBoxLeft = true;
            }
            else
            {
                pushingBoxLeft = false;
                canWalkLeft = true;
            }
        }
        else
        {
            if (distance < 0.02f + horizonatlGap)
            {
                if (hit.collider.tag != "Box")
                {
                    canWalkLeft = false;
                    pushingBoxLeft = false;
                }
                else
                {
                    pushingBoxLeft = true;
                    canWalkLeft = true;
                }
            }
            else
            {
                pushingBoxLeft = false;
                canWalkLeft = true;
            }
        }
    }

    //control

    //move
    public void InputLeft()
    {
        // Input methods only set flags. FixedUpdate clears them after each step, so callers must
        // call them again for every step the button is held.
        inputLeft = true;
    }

    public void InputRight()
    {
        inputRight = true;
    }

    public void InputRun()
    {
        inputRun = true;
    }

    /// <summary>
    /// Clears the run flag before the end of the step, so running stops on the next physics step
    /// even if InputRun was already sent in this one.
    /// </summary>
    public void InputRunKeyUp()
    {
        inputRun = false;
    }

    public void InputUp()
    {
        inputUp = true;
    }

    public void InputDown()
    {
        inputDown = true;
    }

    public void InputJump()
    {
        inputJump = true;
    }

    public void InputStopHorizontal()
    {
        inputLeft = false;
        inputRight = false;
    }

    //burp

    public void InputBurp()
    {
        inputBurp = true;
    }

    public void InputBurpArea()
    {
        inputBurpArea = true;
    }


    //Switch

    public void InputAttack_1()
    {
        // One button serves both skins: on skin 1 it starts a world switch, on skin 2 a sword
        // attack.
        inputSwitch = true;
        inputAttack_1 = true;
    }

    //Petrify

    public void InputAttack_2(Vector2 direction_rec)
    {
        // The direction parameter is ignored, and skin 1 ignores this input entirely.
        if (selectedSkin == 1)
        {
        }
        else
        {
            inputAttack_2 = true;
        }


    }


    /// <summary>
    /// Cycles to the next skin and wraps after the last one: with 2 powers, 2 goes to 3, which
    /// exceeds 2, so it wraps to 1. Refused while in the black-and-white world, petrified, dead,
    /// switching worlds or stunned, and within the 1 second cooldown.
    /// </summary>
    public void InputSkinRight()
    {
        if ((isColor) && (petrified == false) && (canSwitchSkin) && (levelController.PowersAvailable() > 1) && (death == false) && (deathWater == false) && (switching == false) && (stunned == false))
        {
            canSwitchSkin = false;
            selectedSkin += 1;

            if (selectedSkin > levelController.PowersAvailable())
            {
                selectedSkin = 1;
            }

            hudManager.SetSelectedPower(selectedSkin);

            playerAnimator.SwitchSkinStart();

            if (IsInvoking("ResetSwitchingSkin"))
            {
                CancelInvoke("ResetSwitchingSkin");
            }

            Invoke("ResetSwitchingSkin", 1f);

            // The new skin starts with a full power meter: air for skin 1, petrify stamina for
            // skin 2.
            if (selectedSkin == 1)
            {
                airTimeCounter = airTimeMax;
                hudManager.SetPowerFill(1f);
            }
            else
            {
                if (selectedSkin == 2)
                {
                    petrificationStaminaCounter = petrificationStamina;
                }
            }
        }
        else
        {
            // The error sound is skipped during a world switch or the cooldown, so a repeated
            // press is not punished.
            if ((switching == false) && canSwitchSkin)
            {
                SoundManager_CS.Instance.UiSoundEvent(soundError);
            }
        }
    }

    public void InputSkinLeft()
    {
        if ((isColor) && (petrified == false) && (canSwitchSkin) && (levelController.PowersAvailable() > 1) && (death == false) && (deathWater == false) && (switching == false) && (stunned == false))
        {
            canSwitchSkin = false;
            // Steps backwards through the skins: from 1, selectedSkin drops to 0 and wraps to the
            // highest available power.
            selectedSkin -= 1;

            if (selectedSkin < 1)
            {
                selectedSkin = levelController.PowersAvailable();
            }

            hudManager.SetSelectedPower(selectedSkin);

            playerAnimator.SwitchSkinStart();

            if (IsInvoking("ResetSwitchingSkin"))
            {
                CancelInvoke("ResetSwitchingSkin");
            }

            Invoke("ResetSwitchingSkin", 1f);

            if (selectedSkin == 1)
            {
                airTimeCounter = airTimeMax;
                hudManager.SetPowerFill(1f);
            }
            else
            {
                if (selectedSkin == 2)
                {
                    petrificationStaminaCounter = petrificationStamina;
                }
            }
        }
        else
        {
            if ((switching == false) && canSwitchSkin)
            {
                SoundManager_CS.Instance.UiSoundEvent(soundError);
            }
        }
    }

    void ResetSwitchingSkin()
    {
        canSwitchSkin = true;
    }

    /// <summary>
    /// A head hit. hitLeft records that the source was to the right, which sends the player left.
    /// Ignored while invulnerable, petrified or changing skin. It takes a life, and the hit
    /// animation plays only if the player survives.
    /// </summary>
    public void HitPosHead(Vector2 hitPos)
    {
        if (!immortalByHit && (petrified == false) && (switchingSkin == false))
        {
            if (hitPos.x > transform.position.x)
            {
                hitLeft = true;
            }
            else
            {
                hitLeft = false;
            }

            stunned = true;
            stunnedHead = true;
            stunnedStuff = false;
            GetDamage();
            if (death == false)
            {
                Transform anim = Instantiate(hitAnimation, transform);
                anim.localPosition = Vector2.zero;
                anim.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same as HitPosHead but with the weaker body knockback.
    /// </summary>
    public void HitPos(Vector2 hitPos)
    {
        if (!immortalByHit && (petrified == false) && (switchingSkin == false))
        {
            if (hitPos.x > transform.position.x)
            {
                hitLeft = true;
            }
            else
            {
                hitLeft = false;
            }

            stunned = true;
            stunnedStuff = false;
            GetDamage();
            if (death == false)
            {
                Transform anim = Instantiate(hitAnimation, transform);
                anim.localPosition = Vector2.zero;
                anim.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The caller gives the knockback side directly. Damage areas pass directionRight, which knocks
    /// the player backwards relative to their facing.
    /// </summary>
    public void Hit(bool hitLeftRec)
    {
        if (!immortalByHit && (petrified == false) && (switchingSkin == false))
        {

            hitLeft = hitLeftRec;

            stunned = true;
            stunnedStuff = false;
            GetDamage();

            // The offset hit animation only appears once death is set, either because GetDamage
            // took the last life or because a Death trigger set it before calling.
            if (death == true)
            {
                Transform anim = Instantiate(hitAnimation, transform);
                if (hitLeft)
                {
                    anim.localPosition = new Vector3(0.35f, 0f, 0f);
                }
                else
                {
                    anim.localPosition = new Vector3(-0.35f, 0f, 0f);
                }
                anim.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Queues a bounce for the next UpdateJump, which turns it into an upward jump. Only the side
    /// flags differ by hit position, and UpdateJump clears both.
    /// </summary>
    public void EnemyDeathHeadJump(Vector2 hitPos)
    {
        enemyDeathHeadJumpDone = false;

        if (hitPos.x > transform.position.x)
        {
            enemyDeathHeadJumpRight = true;
        }
        else
        {
            enemyDeathHeadJumpLeft = true;
        }
    }

    /// <summary>
    /// Takes one life unless invulnerable or already dead. Losing the last of 3 sets death.
    /// Otherwise the stun animation plays and the player is invulnerable for 2 seconds. A hit also
    /// cancels a burp in progress.
    /// </summary>
    void GetDamage()
    {
        if (lifeAvailable > 0)
        {
            if (immortalByHit == false && death == false)
            {
                lifeAvailable--;
                hudManager.setHealth(lifeAvailable);
                myCamera.Shake();
                if (lifeAvailable <= 0)
                {
                    death = true;
                }
                else
                {
                    playerAnimator.StartStunned();
                    immortalByHit = true;

                    // An already pending reset is kept, so the invulnerability ends at that
                    // earlier time instead of being extended.
                    if (IsInvoking("ResetImmortalByHit") == false)
                    {
                        Invoke("ResetImmortalByHit", 2.0f);
                    }
                }

                if (burp)
                {
                    playerAnimator.StopBurp();
                    burp = false;

                    if (IsInvoking("BurpEffect"))
                    {
                        CancelInvoke("BurpEffect");
                    }
                    if (IsInvoking("BurpEffectArea"))
                    {
                        CancelInvoke("BurpEffectArea");
                    }
                }
            }
        }
    }

    void ResetImmortalByHit()
    {
        immortalByHit = false;
    }

    public bool IsImmortal()
    {
        return immortalByHit;
    }

    public bool IsSwitchingSkin()
    {
        return switchingSkin;
    }


    public Vector2 GetVelocity()
    {
        return playerBody.velocity;
    }

    /// <summary>
    /// Dispatches trigger contacts by tag, then by layer. Each pickup tells its object it was taken
    /// through Getted, and the object's IsUsed state prevents counting it twice.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Checkpoint")
        {
            Checkpoint_CS checkPoint = other.GetComponent<Checkpoint_CS>();
            if (checkPoint != null)
            {

                // The save and the animation only happen for a checkpoint different from the saved
                // one. Life refill and the coin and blueprint snapshots happen on every touch.
                if (SaveData_CS.Instance.GetInt("checkpoint") != checkPoint.GetIndex())
                {
                    checkPoint.CheckpointAnimation();
                    SaveData_CS.Instance.SetInt("checkpoint", checkPoint.GetIndex());
                }
            }

            lifeAvailable = lifeMax;
            hudManager.setHealth(lifeAvailable);

            for (int i = 0; i < coinsVect.Length; i++)
            {
                coinsVect[i].CheckPoint();
            }
            for (int i = 0; i < blueprintVect.Length; i++)
            {
                blueprintVect[i].CheckPoint();
            }
        }
        else
        {
            if (other.tag == "Beer")
            {
                Beer_CS beer = other.GetComponent<Beer_CS>();
                if (beer.IsUsed() == false)
                {
                    // Beer is capped at 3, but the pickup is still consumed when the player is
                    // full.
                    if (beerNumber < 3)
                    {
                        beerNumber++;
                    }

                    hudManager.SetBeer(beerNumber);
                }
                beer.Getted();
            }
            else
            {
                if (other.tag == "Pizza")
                {
                    Pizza_CS pizza = other.GetComponent<Pizza_CS>();
                    // Pizza heals one life up to lifeMax. A used pizza is left alone.
                    if (pizza.IsUsed() == false)
                    {
                        if (lifeAvailable < lifeMax)
                        {
                            lifeAvailable++;
                            hudManager.setHealth(lifeAvailable);
                        }
                        pizza.Getted();
                    }

                }
                else
                {
                    if (other.tag == "Coin")
                    {
                        Coin_CS coin = other.GetComponent<Coin_CS>();
                        // A coin collected before this load, or already used, is consumed without
                        // being counted again.
                        if ((coin.AlreadyGetted() == false) && (coin.IsUsed() == false))
                        {
                            coinTot++;
                            hudManager.setCoins(coinTot);
                        }
                        coin.Getted();
                    }
                    else
                    {
                        if (other.tag == "Blueprint")
                        {
                            Blueprint_CS blueprint = other.GetComponent<Blueprint_CS>();
                            if ((blueprint.AlreadyGetted() == false) && (blueprint.IsUsed() == false))
                            {
                                if (blueprintTot < 3)
                                {
                                    blueprintTot++;
                                    hudManager.setBlueprint(blueprintTot);
                                }
                            }
                            blueprint.Getted();
                        }
                        else
                        {
                            if (other.tag == "EndTv")
                            {
                                // Entering the exit stops physics, floats the player 1 unit up
                                // over 1 second with DOTween, saves this level's coin and
                                // blueprint totals and pulls the player into the exit a second
                                // later.
                                if (running)
                                {
                                    playerAnimator.RunStop();
                                }
                                playerBody.simulated = false;
                                playerBody.isKinematic = true;

                                transform.DOMove(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), 1f).SetEase(Ease.Linear);

                                endTvFlag = true;
                                endTv = other.transform;

                                SaveData_CS.Instance.SetInt("world_" + levelController.world + "_" + levelController.level + "_coins", coinTot);
                                SaveData_CS.Instance.SetInt("world_" + levelController.world + "_" + levelController.level + "_blueprints", blueprintTot);

                                Invoke("MoveIntoTheTv", 1f);
                            }
                            else
                            {
                                if (other.tag == "Ladder")
                                {
                                    onLadderCollider = true;
                                    ladderCollider = other;
                                }
                                else
                                {
                                    if (other.tag == "Air")
                                    {
                                        Air_CS air = other.GetComponent<Air_CS>();
                                        air.Getted();

                                        airTimeCounter = airTimeMax;

                                        float scale = (1.0f / airTimeMax) * airTimeCounter;
                                        hudManager.SetPowerFill(scale);
                                        airSprite.localScale = new Vector3(scale, 1f, 1f);
                                    }
                                    else
                                    {
                                        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
                                        {
                                            // An enemy trigger only damages the player here while
                                            // on a ladder. A stunned EnemySoldier_CS does no harm,
                                            // and any other enemy always hits.
                                            if (onLadder)
                                            {
                                                EnemySoldier_CS enemy = other.transform.GetComponent<EnemySoldier_CS>();
                                                if (enemy != null)
                                                {
                                                    if (enemy.IsStunned() == false)
                                                    {
                                                        HitPos(other.transform.position);
                                                    }
                                                }
                                                else
                                                {
                                                    HitPos(other.transform.position);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (other.gameObject.tag == "Death")
                                            {
                                                // death is set before Hit, so GetDamage takes no
                                                // life and Hit plays its death-side hit animation.
                                                death = true;
                                                Hit(directionRight);
                                            }
                                        }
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
    /// Leaving the ladder trigger clears the ladder, which also releases the player in FixedUpdate
    /// if they are climbing.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Ladder")
        {
            onLadderCollider = false;
            ladderCollider = null;
        }
    }

    /// <summary>
    /// Shrinks the player into the exit over 0.5 seconds, ends the level, notifies every coin and
    /// blueprint and leaves the scene after 3 seconds.
    /// </summary>
    void MoveIntoTheTv()
    {
        transform.DOMove(endTv.position, 0.5f).SetEase(Ease.InCirc);
        transform.DOScale(Vector2.zero, 0.5f).SetEase(Ease.InCirc);
        levelController.EndLevel();

        for (int i = 0; i < coinsVect.Length; i++)
        {
            coinsVect[i].EndLevel();
        }

        for (int i = 0; i < blueprintVect.Length; i++)
        {
            blueprintVect[i].EndLevel();
        }

        SoundManager_CS.Instance.UiSoundEvent(soundEndVortex);
        Invoke("GoHome", 3f);
    }

    void GoHome()
    {
        // The scene loaded next depends on the game controller's demo flag.
        if (GameController_CS.Instance.IsPublisherDemo())
        {
            SceneManager.LoadScene("Home");
        }
        else
        {
            SceneManager.LoadScene("Kickstarter_Scene");
        }

    }



    private void StartTvNoise()
    {
        levelController.StartTvNoise();
    }

    /// <summary>
    /// Animation event that completes a world switch: control returns, air is refilled, a light
    /// effect spawns at the player with no parent, and the level and player visuals switch to the
    /// world chosen in isColor.
    /// </summary>
    public void SwitchEndEvent()
    {
        switching = false;
        inputSwitch = false;
        playerAnimator.SwitchEnd();
        playerBody.isKinematic = false;
        airTimeCounter = airTimeMax;

        hudManager.SetPowerFill(1f);

        GameObject lightB = Instantiate(lightBlendDimensional,null);
        lightB.transform.position = transform.position;
        lightB.SetActive(true);

        // isBw follows the chosen world and is what starts or stops the air timer in UpdateBw.
        if (isColor)
        {
            isBw = false;
            levelController.SwitchColor();
            playerAnimator.SetColor();
        }
        else
        {
            isBw = true;
            levelController.SwitchBw();
            playerAnimator.SetBw();
        }
    }

    public void DeathStartEvent()
    {
        playerAnimator.DeathReset();
    }

    public void DeathWaterStartEvent()
    {
        playerAnimator.DeathWaterReset();
    }

    public void DeathEndEvent()
    {
        playerAnimator.StopFlash();
    }

    /// <summary>
    /// Stops the stun animation if still stunned and alive. StunnedEndEvent later clears the stun
    /// so that FixedUpdate resumes normal movement.
    /// </summary>
    public void StunnedStartEvent()
    {
        if (stunned && !death)
        {
            playerAnimator.StopStunned();
        }
    }

    public void StunnedEndEvent()
    {
        stunned = false;
        stunnedStuff = false;
    }

    /// <summary>
    /// Runs every step: finds the nearest Antenna-tagged object within 10 units, reports signal
    /// strength to the HUD and allows world switching only within 0.9 units of it.
    /// </summary>
    void CheckAntenna()
    {
        GameObject[] antennaVect = GameObject.FindGameObjectsWithTag("Antenna");
        float initialDistance = 10f;
        float minDistance = 0.9f;

        float distance = initialDistance;
        if (antennaVect != null)
        {
            for (int i = 0; i < antennaVect.Length; i++)
            {
                if (antennaVect[i] != null)
                {
                    float dist = Mathf.Abs((antennaVect[i].transform.position - transform.position).magnitude);
                    if (dist < distance)
                    {
                        distance = dist;
                        antenna = antennaVect[i];
                    }
                }

            }
        }

        // Signal is (10 - distance) / 10: an antenna 4 units away gives 0.6. The HUD also receives
        // (10 - 0.9) / 10 = 0.91, the signal level at which switching becomes possible.
        float wifiValue = 0f;
        if (distance <= initialDistance)
        {
            wifiValue = (initialDistance - distance) / initialDistance;
        }

        hudManager.setWifi(wifiValue, (initialDistance - minDistance) / initialDistance);

        // The last antenna found is remembered. When none is within 10 units, distance stays at
        // 10, so that antenna is set offline and switching is refused.
        if (antenna != null)
        {
            if (distance < minDistance)
            {
                antenna.GetComponent<Antenna_CS>().SetOnline();
                canSwitch = true;
            }
            else
            {
                antenna.GetComponent<Antenna_CS>().SetOffLine();
                canSwitch = false;
            }
        }
    }


    /// <summary>
    /// Collects up to 20 colliders overlapping the player through damageAreaContactFilter and flags
    /// contact with the Damage layer. Damage lands on entry, then again each time ResetDamageArea
    /// clears the latch after 1.5 seconds while the player is still inside.
    /// </summary>
    void CheckDamageArea()
    {
        Collider2D[] colliderOverlap = new Collider2D[20];
        Physics2D.OverlapCollider(playerCollider, damageAreaContactFilter, colliderOverlap);
        inDamageArea = false;
        if (colliderOverlap != null)
        {
            for (int i = 0; i < colliderOverlap.Length; i++)
            {
                if (colliderOverlap[i] != null)
                {
                    if (colliderOverlap[i].gameObject.layer == LayerMask.NameToLayer("Damage"))
                    {
                        inDamageArea = true;
                    }
                }
            }
        }

        if (inDamageArea)
        {

            // Leaving the area clears the latch at once, so re-entering hurts straight away. A
            // reset still pending from earlier can then clear the latch early.
            if (damageByArea == false)
            {
                damageByArea = true;
                ApplyDamageArea();
            }
        }
        else
        {
            damageByArea = false;
        }
    }

    void ApplyDamageArea()
    {
        if (inDamageArea)
        {
            Hit(directionRight);
            Invoke("ResetDamageArea", 1.5f);
        }
    }

    void ResetDamageArea()
    {
        damageByArea = false;
    }

    public bool IsDeath()
    {
        return death;
    }

    /// <summary>
    /// Sets the death flag directly, skipping lives and hit handling. FixedUpdate then runs the
    /// normal death sequence.
    /// </summary>
    public void TestDeath()
    {
        death = true;
    }

    /// <summary>
    /// Animation event ending a burp. It gives movement back and makes burping possible again.
    /// </summary>
    public void BurpEndEvent()
    {
        burp = false;
        inputBurp = false;
        playerAnimator.StopBurp();
    }



}
