/*
 * Fades the pause overlay's CanvasGroup in and out and highlights one of two entries, resume or
 * home, with a bold font and a stored color. Start captures the fonts and color from the texts as
 * placed in the scene, and searchLevel polls once a second for a LevelController_CS.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PauseMenu_CS : MonoBehaviour
{
    private LevelController_CS levelControl;

    public float fadeDuration;
    private float timeElapsed;
    private bool active;

    private bool ready;

    public Text resumeText;
    public Text homeText;
    public Text kickstarterText;

    private Font normalFont;
    private Font boldFont;

    private Color redColor;

    private string soundSelect = "Play_fx_start_select";
    private string soundStart = "Play_fx_pause_start";
    private string soundEnd = "Play_fx_pause_end";

    // Use this for initialization
    void Start()
    {
        // homeText supplies the plain style and resumeText the highlighted one, so the scene has
        // to start with resume highlighted.
        normalFont = homeText.font;
        boldFont = resumeText.font;
        redColor = resumeText.color;
        searchLevel();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void searchLevel()
    {
        levelControl = FindObjectOfType<LevelController_CS>();

        if (levelControl == null)
        {
            Invoke("searchLevel", 1f);
            return;
        }

        ready = true;
    }

    public void startPause()
    {
        active = true;

        // SetUpdate(true) runs the fade on unscaled time, so it plays even when Time.timeScale is
        // zero.
        GetComponent<CanvasGroup>().DOFade(1f, fadeDuration).SetUpdate(true);

        SoundManager_CS.Instance.UiSoundEvent(soundStart);
    }

    public void pauseClosed()
    {
        active = false;

        // The closing fade runs on scaled time.
        GetComponent<CanvasGroup>().DOFade(0f, fadeDuration).SetUpdate(false);

        SoundManager_CS.Instance.UiSoundEvent(soundEnd);
    }

    /// <summary>
    /// Only 0 and 1 change anything. Any other value leaves the texts as they are and plays no
    /// sound.
    /// </summary>
    public void setSelected(int n)
    {
        if (n == 0)
        {
            resumeText.font = boldFont;
            resumeText.color = redColor;

            homeText.font = normalFont;
            homeText.color = Color.white;

            SoundManager_CS.Instance.UiSoundEvent(soundSelect);
        }

        if (n == 1)
        {
            resumeText.font = normalFont;
            resumeText.color = Color.white;

            homeText.font = boldFont;
            homeText.color = redColor;

            SoundManager_CS.Instance.UiSoundEvent(soundSelect);
        }
    }
}
