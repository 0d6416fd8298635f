/*
 * Shows a stamina bar that comes fully into view whenever its value is set, and fades back to
 * fadeAmount after staying untouched for timeBeforeDisappear seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StaminaManager_CS : MonoBehaviour
{
    public Image staminaParent;
    public Image staminaAmount;

    private LevelController_CS levelControl;

    public float timeBeforeDisappear;
    public float fadeDuration;
    public float fadeAmount;

    private float timeElapsed;

    private bool ready;

    // Use this for initialization
    void Start()
    {
        searchLevel();
    }

    // Update is called once per frame
    void Update()
    {
        // Counting starts only once the fade-in reaches exactly alpha 1. Once the fade-out begins,
        // alpha drops below 1 and the timer idles until the next setPercentageFill.
        if (staminaAmount.color.a == 1f)
        {
            timeElapsed += Time.deltaTime;

            if (timeElapsed > timeBeforeDisappear)
            {
                // Killing with complete set to true jumps any running fade to its end value before
                // the new fade starts.
                DOTween.Kill(staminaAmount, true);
                DOTween.Kill(staminaParent, true);
                staminaAmount.DOFade(fadeAmount, fadeDuration).SetEase(Ease.InOutSine);
                staminaParent.DOFade(fadeAmount, fadeDuration).SetEase(Ease.InOutSine);
                timeElapsed = 0f;
            }
        }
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

    public void setPercentageFill(float f)
    {
        if (f < 0)
        {
            f = 0;
        }

        if (f > 1)
        {
            f = 1;
        }

        staminaAmount.fillAmount = f;

        // Each call finishes any running fade and restarts both the fade-in and the idle timer.
        // The bar therefore fades out only timeBeforeDisappear seconds after the last update.
        DOTween.Kill(staminaAmount, true);
        DOTween.Kill(staminaParent, true);
        staminaAmount.DOFade(1, fadeDuration).SetEase(Ease.InOutSine);
        staminaParent.DOFade(1, fadeDuration).SetEase(Ease.InOutSine);
        timeElapsed = 0f;
    }
}
