/*
 * Routes game state into the individual HUD widgets and drives a two-entry pause menu from Rewired
 * input. Other code calls the thin setters, and each setter forwards to one widget. searchPlayer
 * and searchLevel poll once a second until the tagged player and a LevelController_CS exist, and
 * the player is then handed to the health, wifi and power widgets. While the level reports a
 * pause, Update reads the vertical axis and the Jump and Power1 buttons, keeps the chosen entry in
 * selectedPause and mirrors it to PauseMenu_CS.
 */
using UnityEngine;

using Rewired;

public class HUDManager_CS : MonoBehaviour
{
    private PlayerController_CS playerController;
    private LevelController_CS level;

    public HealthManager_CS healthMan;
    public WifiManager_CS wifiMan;
    public PowerManager_CS powerMan;
    public AirManager_CS airMan;
    public StaminaManager_CS staminaMan;
    public BeerManager_CS beerMan;
    public HUDBlueprintsManages_CS blueprintMan;
    public PauseMenu_CS pauseMenu;
    public CoinsHUD_CS coinsMan;

    public CiceroneHUD_CS cicerone;

    private int selectedPause;

    public int playerId = 0;
    private Player player;

    private Vector3 moveVector;
    /// <summary>
    /// Minimum seconds between two menu steps. timeElapsed starts equal to it, so the first stick
    /// push after load registers at once.
    /// </summary>
    private float moveTimeout = 0.17f;
    private float timeElapsed = 0.17f;

    private string soundConfirm = "Play_fx_pause_confirm";
    private string soundHome = "Play_fx_pause_home";

    // Use this for initialization
    void Awake()
    {
        player = ReInput.players.GetPlayer(playerId);
    }
    void Start()
    {
        searchPlayer();
        searchLevel();
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the repeat delay counting even when Time.timeScale is zero during a
        // pause.
        timeElapsed += Time.unscaledDeltaTime;

        // Until searchLevel finds the LevelController_CS there is no pause to navigate.
        if (level != null && level.IsPause())
        {
            moveVector.y = player.GetAxis("Move Vertical");

            // Up moves the selection back and down moves it forward, both wrapping over entry 0
            // (resume) and entry 1 (leave). Holding the stick steps once every 0.17 s.
            if (moveVector.y > 0.1f && (timeElapsed >= moveTimeout))
            {
                timeElapsed = 0f;

                selectedPause--;

                if (selectedPause < 0)
                {
                    selectedPause = 1;
                }

                pauseMenu.setSelected(selectedPause);
            }
            else if (moveVector.y < -0.1f && (timeElapsed >= moveTimeout))
            {
                timeElapsed = 0f;

                selectedPause++;

                if (selectedPause > 1)
                {
                    selectedPause = 0;
                }

                pauseMenu.setSelected(selectedPause);
            }

            // Acts on button release. Entry 0 only ends the pause. Entry 1 ends the pause and then
            // loads Home in the publisher demo, or Kickstarter_Scene otherwise.
            if (player.GetButtonUp("Jump"))
            {
                Debug.Log("Test");
                switch (selectedPause)
                {
                    case 0:
                        SoundManager_CS.Instance.UiSoundEvent(soundConfirm);
                        level.StopPause();
                        break;
                    case 1:
                        level.StopPause();
                        SoundManager_CS.Instance.UiSoundEvent(soundConfirm);
                        SoundManager_CS.Instance.UiSoundEvent(soundHome);
                        if (GameController_CS.Instance.IsPublisherDemo())
                            UnityEngine.SceneManagement.SceneManager.LoadScene("Home");
                        else
                            UnityEngine.SceneManagement.SceneManager.LoadScene("Kickstarter_Scene");
                        break;
                }
            }

            // Power1 resumes the game whatever entry is selected.
            if (player.GetButtonDown("Power1"))
            {
                level.StopPause();
            }
        }
    }

    void searchPlayer()
    {
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        // FindGameObjectWithTag returns null when nothing carries the tag, so the retry below
        // covers both a missing object and a missing component.
        playerController = playerObject != null ? playerObject.GetComponent<PlayerController_CS>() : null;

        if (playerController == null)
        {
            Invoke("searchPlayer", 1f);
            return;
        }

        // Only these three widgets receive the player. The others are fed through the setters
        // below.
        healthMan.setPlayer(playerController);
        wifiMan.setPlayer(playerController);
        powerMan.setPlayer(playerController);
    }

    void searchLevel()
    {
        level = FindObjectOfType<LevelController_CS>();

        if (level == null)
        {
            // Retries once a second, as PauseMenu_CS and PowerManager_CS do.
            Invoke("searchLevel", 1f);
        }
    }

    public void setHealth(int hp)
    {
        healthMan.setHealth(hp);
    }

    public void setWifi(float wifi, float distOk)
    {
        wifiMan.setSignal(wifi, distOk);
    }

    public void PowerRight()
    {
        powerMan.MoveRight();
    }

    public void PowerLeft()
    {
        powerMan.MoveLeft();
    }

    public void SetSelectedPower(int n)
    {
        powerMan.SetSelectedPower(n);
    }

    public void SetPowerFill(float f)
    {
        powerMan.setPercentageFill(f);
    }

    public void activateAir()
    {
        airMan.activateAir();
    }

    public void deactivateAir()
    {
        airMan.deactivateAir();
    }

    public void setAirFill(float f)
    {
        airMan.setPercentageFill(f);
    }

    public void setStaminaFill(float f)
    {
        staminaMan.setPercentageFill(f);
    }

    public void SetBeer(int n)
    {
        beerMan.SetBeer(n);
    }

    public void setBlueprint(int n)
    {
        blueprintMan.setBlueprintsNumber(n);
    }

    public void startPause()
    {
        pauseMenu.startPause();
        // The index is reset here and the highlight in pauseClosed, so after a pause closed
        // through pauseClosed, the next one starts with both on entry 0.
        selectedPause = 0;
    }

    public void pauseClosed()
    {
        Debug.Log("Test A");
        pauseMenu.pauseClosed();
        Debug.Log("Test B");
        // setSelected(0) also plays the menu's select sound.
        pauseMenu.setSelected(0);
        Debug.Log("Test C");
    }

    public void setCoins(int c)
    {
        coinsMan.SetCoins(c);
    }

    public void StartTutorial(TutorialStarter_CS tut)
    {
        cicerone.StartTutorial(tut);
    }

    public void TutorialNext()
    {
        cicerone.NextPressed();
    }
}
