/*
 * Runs a two-option start-screen menu. The vertical axis moves a highlight between the Kickstarter
 * text and the continue text, and Jump acts on the highlighted option. Highlighting gives the
 * chosen text the stored color and bold font, and gives the other text white and the normal font.
 * Option 0 opens a web page through Application.OpenURL, and option 1 loads the Home scene.
 */
using UnityEngine;
using UnityEngine.UI;

using Rewired;

public class KickstarterController_CS : MonoBehaviour
{
    private int selectedOption = 0;

    public Image kickstarterImg;

    public Text kickstarterTxt;
    public Text continueTxt;

    public Font boldFont;
    public Font normalFont;

    public int playerId = 0;
    private Player player;

    private Vector3 moveVector;
    private float moveTimeout = 0.15f;
    private float timeElapsed = 0.15f;

    /// <summary>
    /// Copied from kickstarterTxt's starting color in Start, so the scene's initial style of that
    /// text defines the highlight.
    /// </summary>
    private Color selectedColor;

    private bool logoSoundStarted;

    private string soundLogo = "Play_fx_start_logo";
    private string soundSelect = "Play_fx_start_select";
    private string soundConfirm = "Play_fx_start_confirm";

    // Use this for initialization
    void Awake()
    {
        player = ReInput.players.GetPlayer(playerId);
    }
    void Start()
    {
        selectedColor = kickstarterTxt.color;
    }

    // Update is called once per frame
    void Update()
    {
        // Uses scaled Time.deltaTime, so the 0.15 s repeat delay stops counting whenever
        // Time.timeScale is zero.
        timeElapsed += Time.deltaTime;

        moveVector.y = player.GetAxis("Move Vertical");

        // Up decrements and down increments, wrapping between 0 and 1, so with two options either
        // direction simply toggles. The select sound plays on every accepted step.
        if (moveVector.y > 0.1f && (timeElapsed >= moveTimeout))
        {
			Debug.Log("Test");
            timeElapsed = 0f;

            selectedOption--;
            SoundManager_CS.Instance.UiSoundEvent(soundSelect);
            if (selectedOption < 0)
            {
                selectedOption = 1;
            }

            // Restyles both texts for the new index. The down branch below repeats the same block.
            switch (selectedOption)
            {
                case 0:
                    kickstarterTxt.color = selectedColor;
                    kickstarterTxt.font = boldFont;
                    continueTxt.color = Color.white;
                    continueTxt.font = normalFont;
                    break;
                case 1:
                    kickstarterTxt.color = Color.white;
                    kickstarterTxt.font = normalFont;
                    continueTxt.color = selectedColor;
                    continueTxt.font = boldFont;
                    break;
            }
        }
        else if (moveVector.y < -0.1f && (timeElapsed >= moveTimeout))
        {
            timeElapsed = 0f;

            selectedOption++;
            SoundManager_CS.Instance.UiSoundEvent(soundSelect);
            if (selectedOption > 1)
            {
                selectedOption = 0;
            }

            switch (selectedOption)
            {
                case 0:
                    kickstarterTxt.color = selectedColor;
                    kickstarterTxt.font = boldFont;
                    continueTxt.color = Color.white;
                    continueTxt.font = normalFont;
                    break;
                case 1:
                    kickstarterTxt.color = Color.white;
                    kickstarterTxt.font = normalFont;
                    continueTxt.color = selectedColor;
                    continueTxt.font = boldFont;
                    break;
            }
        }

        // Reacts on button press, not release.
        if (player.GetButtonDown("Jump"))
        {
            switch (selectedOption)
            {
                case 0:
                    SoundManager_CS.Instance.UiSoundEvent(soundConfirm);
                    Application.OpenURL("https://kickstarter.example/projects/studio/game");
                    break;
                case 1:
                    SoundManager_CS.Instance.UiSoundEvent(soundConfirm);
                    Application.LoadLevel("Home");
                    break;
            }
        }
    }
}
