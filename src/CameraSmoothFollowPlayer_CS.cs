/*
 * Moves the camera toward the player with a separate SmoothDamp on each axis, aiming at a point
 * playerHight above the player. The background color is chosen from four colors by the sign of the
 * local y position and by the level's IsColor state. A shadow's alpha is derived from the local y
 * position. Shake adds a short random jitter. Following starts only after SetPlayer runs, either
 * when called directly or when FixedUpdate finds an object named "Player".
 */
using UnityEngine;

public class CameraSmoothFollowPlayer_CS : MonoBehaviour
{
    private PlayerController_CS playerController;
    private Transform playerTransform;
    private Rigidbody2D playerBody;
    private LevelController_CS levelController;
    private Camera aCamera;

    public SpriteRenderer shadow;

    /// <summary>
    /// SmoothDamp velocity state carried between steps; it must persist for the damping to stay
    /// smooth.
    /// </summary>
    private float velocityX = 0.0f;
    private float velocityY = 0.0f;

    public float alphaMax = 0.05f;
    public float alphaThreshold = 0.05f;
    public float alphaFactore = 4f;

    public float DampTimeX = 0.3f;
    public float DampTimeY = 0.3f;
    private float posX;
    private float posY;
    private float actualPosY;

    /// <summary>
    /// Vertical offset that keeps the view above the player.
    /// </summary>
    private float playerHight = 4f;

    public Color colorTop;
    public Color colorBottom;

    public Color colorTopBw;
    public Color colorBottomBw;

    private Vector3 destination;

    // only for shake
    float shakeDuration = 0.2f;
    float shake_min = 0.01f;
    float shake_max = 0.2f;

    /// <summary>
    /// SetPlayer sets this to shakeDuration so no shake plays at start; Shake resets it to 0, which
    /// gives 0.2 s of jitter.
    /// </summary>
    private float shakeTimer;

    // Use this for initialization
    void Start()
    {
        aCamera = GetComponent<Camera>();
    }

    public void SetPlayer(PlayerController_CS playerControllerRec)
    {
        playerController = playerControllerRec;
        playerTransform = playerController.transform;
        playerBody = playerTransform.GetComponent<Rigidbody2D>();

        // Snaps the camera onto the player's x and y while keeping its own z.
        transform.position = new Vector3(playerBody.transform.position.x, playerBody.transform.position.y, this.transform.position.z);

        actualPosY = transform.position.y;
        posX = this.transform.position.x;
        // The smoothed y starts playerHight above the snapped position, so the first steps ease
        // toward the destination from there.
        posY = this.transform.position.y + playerHight;
        destination = playerTransform.position;
        destination.y = playerTransform.position.y + playerHight;

        shakeTimer = shakeDuration;
    }

    public void SetLevelController(LevelController_CS levelControllerRec)
    {
        levelController = levelControllerRec;
    }

    public void Shake()
    {
        shakeTimer = 0;
    }

    void FixedUpdate()
    {
        if (levelController != null)
        {
            // A local y of 0 or more selects the top colors, and a negative local y selects the
            // bottom colors.
            if (this.transform.localPosition.y >= 0)
            {
                //top level
                if (levelController.IsColor())
                {
                    // The color is only assigned when it differs from the current one.
                    if (aCamera.backgroundColor != colorTop)
                    {
                        aCamera.backgroundColor = colorTop;
                    }
                }
                else
                {
                    if (aCamera.backgroundColor != colorTopBw)
                    {
                        aCamera.backgroundColor = colorTopBw;
                    }
                }
            }
            else
            {
                // bottom level
                if (levelController.IsColor())
                {
                    if (aCamera.backgroundColor != colorBottom)
                    {
                        aCamera.backgroundColor = colorBottom;
                    }
                }
                else
                {
                    if (aCamera.backgroundColor != colorBottomBw)
                    {
                        aCamera.backgroundColor = colorBottomBw;
                    }
                }
            }
        }

        // The alpha is |y - 15| * alphaMax / 15 * 4 - alphaThreshold, clamped only from above;
        // with the defaults, y = 10 gives 0.0167, and y = 0 gives 0.15, clamped to 0.05.
        float tmpPosY = this.transform.localPosition.y;
        float posYMax = this.transform.localPosition.y - 15f;
        posYMax = Mathf.Abs(posYMax);
        tmpPosY = (alphaMax / 15f) * posYMax;
        tmpPosY = tmpPosY * 4f - alphaThreshold;
        if(tmpPosY > alphaMax)
        {
            tmpPosY = alphaMax;
        }
        shadow.color = new Color(0, 0, 0, tmpPosY);

        if (playerTransform != null)
        {
            destination.x = playerTransform.position.x;

            // Dead zone: the target y moves only when the player's target point is more than 1
            // unit below or 6 units above the camera. It ramps at 15 units per second, and the
            // damping is faster while descending; for example, a camera at 10 with a target point
            // at 7 lowers the destination by 0.3 each 0.02 s step.
            if((playerTransform.position.y + playerHight) < transform.position.y - 1f)
            {
                destination.y = destination.y - Time.fixedDeltaTime * 15f;
                DampTimeY = 0.15f;
            }
            else if ((playerTransform.position.y + playerHight) > transform.position.y +  6f)
            {
                destination.y = destination.y + Time.fixedDeltaTime * 15f;
                DampTimeY = 0.2f;
            }

            destination = new Vector3(destination.x, destination.y, destination.z);
            posX = Mathf.SmoothDamp(posX, destination.x, ref velocityX, DampTimeX);
            posY = Mathf.SmoothDamp(posY, destination.y, ref velocityY, DampTimeY);

            // The SmoothDamp state stays in posX and posY, so the shake offset applied below never
            // feeds back into the follow.
            transform.position = new Vector3(posX, posY, transform.position.z);

            if (shakeTimer < shakeDuration)
            {
                shakeTimer = shakeTimer + Time.fixedDeltaTime;

                // Each axis gets an offset between 0.01 and 0.2 with a random sign, chosen anew
                // every step.
                float posXAdd = UnityEngine.Random.Range(shake_min, shake_max);
                float posYAdd = UnityEngine.Random.Range(shake_min, shake_max);

                if (UnityEngine.Random.value > 0.5f)
                {
                    posXAdd = -posXAdd;
                }

                if (UnityEngine.Random.value > 0.5f)
                {
                    posYAdd = -posYAdd;
                }

                transform.position = new Vector3(transform.position.x + posXAdd, transform.position.y + posYAdd, transform.position.z);
            }
        }
        else
        {
            // Until SetPlayer runs, the camera looks for an object named "Player" every step and
            // sets itself up on it as SetPlayer does.
            GameObject playerObject = GameObject.Find("Player");
            if (playerObject != null)
            {
                SetPlayer(playerObject.GetComponent<PlayerController_CS>());
            }
        }
    }
}
