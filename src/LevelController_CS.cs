/*
 * Reads the world and level from the scene name in Awake, then in Start links itself to the player
 * controller, the HUD, the camera follower and each PowerItem_CS in the scene. Each frame it first
 * tracks petrification, then turns Rewired input into calls on PlayerController_CS unless the
 * player is not playing or the game is paused. An open tutorial swallows all input except Jump,
 * which advances it. SwitchBw, SwitchColor and UpdatePetrify stamp times that the HUD turns into
 * duration and cooldown shares. Completion and tutorial flags go to the save under
 * "world_{world}_{level}" keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

/// <summary>
/// Runs one level: its world and level numbers, the colour and black-and-white maps, the pause,
/// the tutorials, the powers' timers and the player's input.
/// </summary>
public class LevelController_CS : MonoBehaviour
{
    public int world = 1;
    public int level = 1;

    public GameObject colorMap;
    public GameObject bwMap;
    public GameObject tvNoise;

    public int powersAvailable = 2;
    public int playerId = 0;

    /// <summary>
    /// The caps PlayerController_CS applies to beers and hearts.
    /// </summary>
    private int maxBeer = 3;
    private int playerMaxHealth = 3;

    private Player player;
    private PlayerController_CS playerController;
    private HUDManager_CS hudManager;

    private bool isColor = true;
    private bool pause;
    private TutorialStarter_CS tutorial;

    /// <summary>
    /// Start and end times of the last use of each power (0 black and white, 1 petrify); a power
    /// never used has a negative end.
    /// </summary>
    private float[] powerStart = { 0f, 0f };
    private float[] powerEnd = { -1f, -1f };
    private bool petrified;

    void Awake()
    {
        player = ReInput.players.GetPlayer(playerId);

        // Scene names read "Level{world}_{level}", e.g. "Level2_3".
        string[] numbers = SceneManager.GetActiveScene().name.Substring("Level".Length).Split('_');
        world = int.Parse(numbers[0]);
        level = int.Parse(numbers[1]);
    }

    void Start()
    {
        playerController = GameObject.FindWithTag("Player").GetComponent<PlayerController_CS>();
        hudManager = FindObjectOfType<HUDManager_CS>();

        // Camera.main must find a camera tagged MainCamera that carries
        // CameraSmoothFollowPlayer_CS.
        Camera.main.GetComponent<CameraSmoothFollowPlayer_CS>().SetLevelController(this);

        PowerItem_CS[] powerItems = FindObjectsOfType<PowerItem_CS>();
        for (int i = 0; i < powerItems.Length; i++)
        {
            powerItems[i].setLevel(this);
            powerItems[i].setPlayer(playerController);
        }
    }

    void Update()
    {
        UpdatePetrify();

        // UpdatePetrify runs before this gate so petrify times are still stamped while input is
        // ignored. Once paused, this method never reaches StopPause, so the pause ends only
        // through a call to StopPause.
        if (playerController.IsPlaying() == false || pause)
        {
            return;
        }

        if (player.GetButtonDown("Start"))
        {
            StartPause();
            // Returning here keeps the press that opens the pause from also moving the player in
            // the same frame.
            return;
        }

        if (tutorial != null)
        {
            // Only Jump is read here; StopTutorial clears the tutorial and gives movement back.
            if (player.GetButtonDown("Jump"))
            {
                hudManager.TutorialNext();
            }
            return;
        }

        Vector2 moveVector = new Vector2(player.GetAxis("Move Horizontal"), player.GetAxis("Move Vertical"));

        // A dead zone of 0.2 on each axis: an axis value of 0.15 sends nothing, while 0.5 sends
        // InputRight. The two axes are checked separately, so a diagonal sends both a horizontal
        // and a vertical input.
        if (moveVector.x > 0.2f)
        {
            playerController.InputRight();
        }
        else if (moveVector.x < -0.2f)
        {
            playerController.InputLeft();
        }

        if (moveVector.y > 0.2f)
        {
            playerController.InputUp();
        }
        else if (moveVector.y < -0.2f)
        {
            playerController.InputDown();
        }

        // Jump and Run use GetButton and fire every frame the button is held, while the powers use
        // GetButtonDown and fire once per press.
        if (player.GetButton("Jump"))
        {
            playerController.InputJump();
        }

        if (player.GetButton("Run"))
        {
            playerController.InputRun();
        }

        if (player.GetButtonDown("Power1"))
        {
            playerController.InputBurp();
        }

        if (player.GetButtonDown("Power2"))
        {
            playerController.InputBurpArea();
        }

        if (player.GetButtonDown("Power3"))
        {
            playerController.InputAttack_1();
        }

        if (player.GetButtonDown("Power4"))
        {
            // The raw stick vector is passed on, including values inside the 0.2 dead zone.
            playerController.InputAttack_2(moveVector);
        }

        if (player.GetButtonDown("Power Right"))
        {
            playerController.InputSkinRight();
        }

        if (player.GetButtonDown("Power Left"))
        {
            playerController.InputSkinLeft();
        }
    }

    /// <summary>
    /// Records when the player's petrification starts and ends, for the power icons.
    /// </summary>
    void UpdatePetrify()
    {
        // Times are stamped only when the state changes: the start when petrification begins and
        // the end when it stops.
        if (playerController.IsPetrified() != petrified)
        {
            petrified = playerController.IsPetrified();

            if (petrified)
            {
                powerStart[1] = Time.time;
            }
            else
            {
                powerEnd[1] = Time.time;
            }
        }
    }

    public int GetMaxBeer()
    {
        return maxBeer;
    }

    public int getPlayerMaxHealth()
    {
        return playerMaxHealth;
    }

    public int getStartPower()
    {
        return 0;
    }

    public int PowersAvailable()
    {
        return powersAvailable;
    }

    public bool IsColor()
    {
        return isColor;
    }

    public void SwitchBw()
    {
        isColor = false;
        colorMap.SetActive(false);
        bwMap.SetActive(true);
        tvNoise.SetActive(false);
        powerStart[0] = Time.time;
    }

    public void SwitchColor()
    {
        isColor = true;
        bwMap.SetActive(false);
        colorMap.SetActive(true);
        tvNoise.SetActive(false);
        powerEnd[0] = Time.time;
    }

    public Transform GetActiveMap()
    {
        return isColor ? colorMap.transform : bwMap.transform;
    }

    public void StartTvNoise()
    {
        tvNoise.SetActive(true);
    }

    public void StartPause()
    {
        pause = true;
        // With timeScale at 0, FixedUpdate stops and Time.time stops advancing until StopPause
        // sets it back to 1.
        Time.timeScale = 0f;
        hudManager.startPause();
    }

    public bool IsPause()
    {
        return pause;
    }

    public void StopPause()
    {
        pause = false;
        Time.timeScale = 1f;
        hudManager.pauseClosed();
    }

    public void StartTutorial(TutorialStarter_CS tut)
    {
        tutorial = tut;
        hudManager.StartTutorial(tut);
    }

    public void StopTutorial()
    {
        // A tutorial must be open. For world 1, level 2 and idx 0 the key is
        // "world_1_2_tutorial_0", the key GameController_CS.getTutorialDone reads.
        SaveData_CS.Instance.SetBool("world_" + world + "_" + level + "_tutorial_" + tutorial.idx, true);
        tutorial = null;
    }

    public void EndLevel()
    {
        // For example, "world_1_2_done" unlocks episode idx 2 of show 0 in EpisodeItem_CS.setShow.
        SaveData_CS.Instance.SetBool("world_" + world + "_" + level + "_done", true);
    }

    /// <summary>
    /// The share of the power's time left while it is in use, else 0. Black and white lasts the
    /// player's airTimeMax, petrify its petrificationTime.
    /// </summary>
    public float getPowerDurationPercentage(int idx)
    {
        bool inUse = idx == 0 ? !isColor : petrified;

        if (inUse == false)
        {
            return 0f;
        }

        // With airTimeMax 10, a switch at t=4 and now t=7, this gives 1 - 3/10 = 0.7. Past the
        // full time the clamp holds the result at 0.
        return Mathf.Clamp01(1f - (Time.time - powerStart[idx]) / PowerTime(idx));
    }

    /// <summary>
    /// The share recharged since the power's last use, over the same time; 1 when never used.
    /// </summary>
    public float getPowerCooldownPercentage(int idx)
    {
        if (powerEnd[idx] < 0f)
        {
            return 1f;
        }

        // With petrificationTime 5, an end at t=20 and now t=22, this gives 0.4. From t=25 on, the
        // clamp holds the result at 1.
        return Mathf.Clamp01((Time.time - powerEnd[idx]) / PowerTime(idx));
    }

    float PowerTime(int idx)
    {
        // Any idx other than 0 uses the petrify time.
        return idx == 0 ? playerController.airTimeMax : playerController.petrificationTime;
    }
}
