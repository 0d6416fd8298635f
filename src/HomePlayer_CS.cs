/*
 * Moves two home-screen figures, player and doc, along x at fixed speeds between a start and an
 * end bound, and plays the player's walk-and-jump into a vortex that ends by starting a level. The
 * walk methods only set direction flags; Update moves each figure every frame and clears its flags
 * when it reaches or passes either bound, snapping it onto that bound. The vortex sequence chains
 * through Invoke and tween completion callbacks, and Load then starts the level from the saved
 * show and episode.
 */
using UnityEngine;
using DG.Tweening;

public class HomePlayer_CS : MonoBehaviour {
    public RectTransform player;
    public RectTransform playerSprite;
    public RectTransform doc;
    public RectTransform Vortex;

    private bool walkingRightPlayer = false;
    private bool walkingRightDoc = false;

    private bool walkingLeftPlayer = false;
    private bool walkingLeftDoc = false;

    /// <summary>
    /// Captured in Start; each start position is one bound of its figure's walk, and the public end
    /// value is the other.
    /// </summary>
    private float startXPlayer;
    private float startXDoc;
    public float endXPlayer;
    public float endXDoc;

    private float walkVortexTime = 1.3f;
    /// <summary>
    /// Local units per second; Update multiplies these by Time.deltaTime.
    /// </summary>
    private float playerSpeed = 900f;
    private float docSpeed = 1900f;

    public string soundPlayerJump = "Player_home_jump";

	// Use this for initialization
	void Start ()
    {
        startXPlayer = player.transform.localPosition.x;
        startXDoc = doc.transform.localPosition.x;
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(walkingLeftPlayer || walkingRightPlayer)
        {
            if(walkingLeftPlayer)
            {
                player.localPosition = new Vector3(player.localPosition.x - playerSpeed * Time.deltaTime, player.localPosition.y, player.localPosition.z);
            }
            if (walkingRightPlayer)
            {
                player.localPosition = new Vector3(player.localPosition.x + playerSpeed * Time.deltaTime, player.localPosition.y, player.localPosition.z);
            }

            // Walking left stops at startXPlayer and walking right stops at endXPlayer, so
            // endXPlayer is expected to be greater. Stopping also resets the scale from the
            // mirrored -1 used when walking back.
            if (player.transform.localPosition.x <= startXPlayer)
            {
                walkingLeftPlayer = false;
                walkingRightPlayer = false;
                playerSprite.GetComponent<Animator>().SetBool("walk", false);
                player.transform.localScale = new Vector3(1f, 1f, 1f);
                player.transform.localPosition = new Vector3(startXPlayer, player.transform.localPosition.y, player.transform.localPosition.z);
            }

            if (player.transform.localPosition.x >= endXPlayer)
            {
                walkingRightPlayer = false;
                walkingLeftPlayer = false;
                playerSprite.GetComponent<Animator>().SetBool("walk", false);
                player.transform.localScale = new Vector3(1f, 1f, 1f);
                player.transform.localPosition = new Vector3(endXPlayer, player.transform.localPosition.y, player.transform.localPosition.z);
            }
        }

        if (walkingRightDoc || walkingLeftDoc)
        {
            if (walkingLeftDoc)
            {
                doc.localPosition = new Vector3(doc.localPosition.x - docSpeed * Time.deltaTime, doc.localPosition.y, doc.localPosition.z);
            }
            if (walkingRightDoc)
            {
                doc.localPosition = new Vector3(doc.localPosition.x + docSpeed * Time.deltaTime, doc.localPosition.y, doc.localPosition.z);
            }

            // The doc runs the opposite way: forward decreases x toward endXDoc, and backward
            // returns to startXDoc.
            if (doc.transform.localPosition.x >= startXDoc)
            {
                walkingRightDoc = false;
                walkingLeftDoc = false;
                doc.transform.localScale = new Vector3(1f, 1f, 1f);
                doc.transform.localPosition = new Vector3(startXDoc, doc.transform.localPosition.y, doc.transform.localPosition.z);
            }

            if (doc.transform.localPosition.x <= endXDoc)
            {
                walkingRightDoc = false;
                walkingLeftDoc = false;
                doc.transform.localScale = new Vector3(1f, 1f, 1f);
                doc.transform.localPosition = new Vector3(endXDoc, doc.transform.localPosition.y, doc.transform.localPosition.z);
            }
        }
    }

    public void WalkForwardPlayer()
    {
        walkingRightPlayer = true;
        walkingLeftPlayer = false;
        playerSprite.GetComponent<Animator>().SetBool("walk", true);
        player.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    public void WalkBackwardsPlayer()
    {
        walkingRightPlayer = false;
        walkingLeftPlayer = true;
        playerSprite.GetComponent<Animator>().SetBool("walk", true);
        // A negative x scale mirrors the figure to face left.
        player.transform.localScale = new Vector3(-1f, 1f, 1f);
    }

    /// <summary>
    /// Forward sets the left flag for the doc, matching its reversed bounds in Update.
    /// </summary>
    public void walkForwardDoc()
    {
        walkingRightDoc = false;
        walkingLeftDoc = true;
    }
    public void WalkBackwardsDoc()
    {
        walkingRightDoc = true;
        walkingLeftDoc = false;
    }

    public void PlayerWalkVortex()
    {
        playerSprite.GetComponent<Animator>().SetBool("walk", true);
        Vortex.DOScale(Vector3.one, 0.17f).SetEase(Ease.InOutSine);
        // Timings as fractions of walkVortexTime (1.3 s): the jump starts at 0.39 s, rises for
        // 0.52 s and falls for 0.39 s, so the fall ends together with this 1.3 s walk tween.
        player.DOMoveX(Vortex.position.x - 80f, walkVortexTime);
        Invoke("PlayerJumpStartVortex", walkVortexTime * 0.3f);
    }
    public void PlayerJumpStartVortex()
    {
        SoundManager_CS.Instance.UiSoundEvent(soundPlayerJump);
        playerSprite.GetComponent<Animator>().SetBool("Jump", true);
        // The rise moves the sprite rather than the player parent, so the walk tween on the
        // parent's x keeps running.
        playerSprite.DOMoveY(Vortex.position.y + 160f, walkVortexTime * 0.4f).SetEase(Ease.OutCirc).OnComplete(PlayerJumpFallVortex);
    }
    
    public void PlayerJumpFallVortex()
    {
        playerSprite.GetComponent<Animator>().SetBool("Fall", true);
        playerSprite.DOMoveY(Vortex.position.y + 60f, walkVortexTime * 0.3f).SetEase(Ease.InCirc).OnComplete(PlayerSuckedVortex);
    }

    public void PlayerSuckedVortex()
    {
        // Stops any tweens still running on both transforms, so they do not compete with the pull
        // into the vortex.
        DOTween.Kill(player);
        DOTween.Kill(playerSprite);

        player.DOMove(Vortex.position, 0.5f).SetEase(Ease.InCirc);
        player.DOScale(Vector2.zero, 0.5f).SetEase(Ease.InCirc);

        // The 0.6 s delay lets the 0.5 s shrink finish first.
        Invoke("Load", 0.6f);
    }

    public void Load()
    {
        // Saved indices are zero-based; adding one gives the one-based show and episode numbers
        // passed to StartLevel.
        int selectedShow = SaveData_CS.Instance.GetInt("lastPlayedShow" + GameController_CS.Instance.getUserCode()) + 1;
        int selectedEpisode = SaveData_CS.Instance.GetInt("lastPlayedEpisode" + GameController_CS.Instance.getUserCode()) + 1;

        GameController_CS.Instance.StartLevel(selectedShow, selectedEpisode);
    }
}
