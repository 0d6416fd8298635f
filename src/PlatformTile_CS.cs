/*
 * Runs a platform tile that gives way under the player and comes back later, in one of two modes
 * chosen by the fall and fallStep flags, with fall checked first. The collision callbacks set
 * playerOn, and FixedUpdate turns it into time on the tile in timer. In fall mode the tile shakes
 * its sprite through UpdatePreFalling and then calls StartFalling itself. In fallStep mode it only
 * asks the FallStepManager_CS on its parent to damage tiles, while Damage and StartFalling are
 * public for other callers. StartFalling turns off the collider and effector and fades the sprite
 * out, and after timeRestoreFallen seconds FixedUpdate restores the state saved in Start.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
///  The PlatformTile_CS class manage the platform platform behavior, 
///  including the movement, sound effects and particles.
/// </summary>
public class PlatformTile_CS : MonoBehaviour {
    public bool fall;
    public bool fallStep;
    public Sprite damagedSprite;
    private Sprite normalSprite;
    public SpriteRenderer sprite;
    public ParticleSystem particles;
    private bool damaged;
    public float width = 0.25f;
    /// <summary>
    /// Both positions are captured in Start and written back on restore, because the shake and
    /// other tweens move the tile and its sprite away from them.
    /// </summary>
    private Vector2 positionInitial;
    private Vector2 positionInitialSprite;
    private bool playerOn = false;
    private bool preFalling = false;
    private bool falling = false;
    private bool fallen = false;
    /// <summary>
    /// timer holds contact time in fixed steps; in fallStep mode it also times the restore, while
    /// fall mode uses timeSinceFall for that.
    /// </summary>
    private float timer = 0f;
    private float timerOff = 0f;
    private float timeSinceFall = 0f;
    /// <summary>
    /// Contact time before the tile falls in fall mode; with the 0.08 s grace period this leaves
    /// about 0.62 s of warning shake.
    /// </summary>
    private float timeToFall = 0.7f;
    private float timeRestoreShort = 1.2f;
    private float timeRestoreFallen = 4f;
    private float fadingTime = 0.4f;

    private string soundWarning = "Play_fx_platform_warning";
    private string soundFall = "Play_fx_platform_fall";

	void Start () {
        positionInitial = transform.localPosition;
        if (sprite != null)
        {
            positionInitialSprite = sprite.transform.localPosition;
            normalSprite = sprite.sprite;
        }
    }

    void FixedUpdate()
    {
        if (fall)
        {
            // Once fallen, only the restore countdown runs and player contact is ignored.
            if (fallen)
            {
                timeSinceFall += Time.deltaTime;

                if (timeSinceFall >= timeRestoreFallen)
                {
                    fallen = false;

                    // DOKill(true) completes any running shake or fade first, so it cannot keep
                    // moving the tile or sprite after the positions and alpha below are reset.
                    transform.DOKill(true);
                    sprite.transform.DOKill(true);
                    sprite.transform.localPosition = positionInitialSprite;
                    GetComponent<EdgeCollider2D>().enabled = true;
                    GetComponent<PlatformEffector2D>().enabled = true;
                    sprite.DOFade(1f, fadingTime);
                    transform.localPosition = positionInitial;

                    // Resetting timer makes the next landing start from zero; preFalling was
                    // already cleared in StartFalling.
                    timer = 0f;
                }
            }
            else
            {
                if (playerOn)
                {
                    timer += Time.fixedDeltaTime;
                    timerOff = 0f;

                    // Starts a new dip as soon as the previous one ends, so the tile keeps
                    // trembling while the player stays, and each dip is deeper because its depth
                    // scales with timer.
                    if (preFalling && !DOTween.IsTweening(sprite.transform))
                    {
                        UpdatePreFalling();
                    }

                    // The first 0.08 s of contact is a grace period; after it the warning sound
                    // plays once, because preFalling stays true until the tile falls.
                    if (timer > 0.08f && !preFalling)
                    {
                        preFalling = true;
                        UpdatePreFalling();

                        SoundManager_CS.Instance.SetRTPCValue("player_distance", (10f), sprite.gameObject);
                        SoundManager_CS.Instance.PostEvent(soundWarning, sprite.gameObject);
                    }

                    if (timer > timeToFall)
                    {
                        StartFalling();
                    }
                }
                else
                {
                    // Once contact has passed 0.08 s, the countdown keeps running after the player
                    // leaves, so stepping off no longer saves the tile.
                    if (timer > 0.08f)
                    {
                        timer += Time.fixedDeltaTime;
                        timerOff = 0f;

                        if (preFalling && !DOTween.IsTweening(sprite.transform))
                        {
                            UpdatePreFalling();
                        }

                        if (timer > 0f && !preFalling)
                        {
                            preFalling = true;
                            UpdatePreFalling();
                        }

                        if (timer > timeToFall)
                        {
                            StartFalling();
                        }
                    }

                    // A contact shorter than 0.07 s is forgotten; a brief touch that left timer at
                    // 0.04 resets it to 0.
                    if (timer > 0f && timer < 0.07f)
                    {
                        timer = 0;
                    }
                }
            }
        }
        else if(fallStep)
        {
            // An undamaged tile only watches contact: past 0.06 s it calls damageAll on the
            // parent's FallStepManager_CS on every fixed step the player stays.
            if (!damaged)
            {
                if (playerOn)
                {
                    timer += Time.fixedDeltaTime;
                    timerOff = 0f;

                    if (timer > 0.06f)
                    {
                        transform.parent.GetComponent<FallStepManager_CS>().damageAll();
                    }
                }
                else
                {
                    if (timer > 0f && timer < 0.06f)
                    {
                        timer = 0;
                    }
                }
            }
            else
            {
                // A damaged tile waits here until it has fallen; its restore countdown reuses
                // timer and does not use timeSinceFall.
                if (fallen)
                {
                    timer += Time.fixedDeltaTime;

                    if (timer >= timeRestoreFallen)
                    {
                        fallen = false;

                        transform.DOKill(true);
                        sprite.transform.DOKill(true);
                        sprite.transform.localPosition = positionInitialSprite;
                        GetComponent<EdgeCollider2D>().enabled = true;
                        GetComponent<PlatformEffector2D>().enabled = true;
                        sprite.DOFade(1f, fadingTime);
                        transform.localPosition = positionInitial;

                        // Also clears the damage and puts back the sprite saved in Start, so the
                        // tile can be damaged again.
                        damaged = false;
                        timer = 0f;
                        sprite.sprite = normalSprite;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Logic before the start of falling of the platform tile.
    /// </summary>
    void UpdatePreFalling()
    {
        // Dips the sprite by 0.05 × timer over 0.015 s and returns it through two yoyo loops;
        // timer 0.4 gives a 0.02 unit dip.
        sprite.transform.DOLocalMoveY(sprite.transform.localPosition.y - 0.05f * timer, 0.015f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Execute the falling of the platform tile.
    /// </summary>
    public void StartFalling()
    {
        // The fallen guard makes repeated calls harmless until the restore clears it.
        if (!fallen)
        {
            fallen = true;
            GetComponent<EdgeCollider2D>().enabled = false;
            GetComponent<PlatformEffector2D>().enabled = false;
            sprite.DOFade(0f, fadingTime).SetEase(Ease.InOutSine);
            timeSinceFall = 0f;
            preFalling = false;

            // Moves the particle system onto the tile's parent, so it plays apart from this tile's
            // transform.
            particles.transform.SetParent(transform.parent);
            particles.gameObject.SetActive(true);
            particles.Play();

            SoundManager_CS.Instance.SetRTPCValue("player_distance", (10f), sprite.gameObject);
            SoundManager_CS.Instance.PostEvent(soundFall, sprite.gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            // Counts contact only when the player's position is above the tile's, so touching the
            // tile from below does not start the countdown.
            if(coll.collider.transform.position.y > transform.position.y)
            {
                playerOn = true;
            }
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            // Clears contact whatever the player's height, so any exit stops the countdown in fall
            // mode while timer is still below the grace period.
            playerOn = false;
        }
    }

    public bool getShouldFall()
    {
        // True for a damaged tile that the player is not standing on.
        return damaged && !playerOn;
    }

    public void Damage()
    {
        // Changes only the flag and the sprite; the fall itself needs a separate StartFalling
        // call.
        damaged = true;
        sprite.sprite = damagedSprite;
    }
}
