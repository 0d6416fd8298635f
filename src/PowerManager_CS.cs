/*
 * Tracks which power is selected and shows it through the integer "Power" parameter on two
 * animators, plus a fill on the foreground image. searchLevel polls each second for a
 * LevelController_CS, then reads the number of powers and the starting power and sets ready.
 * MoveRight and MoveLeft are ignored until then and are debounced by stopInputTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class PowerManager_CS : MonoBehaviour
{
    private PlayerController_CS player;

    private LevelController_CS levelControl;

    public Animator powerBG;
    public Animator powerFG;

    private int selectedPower = 0;
    private int powerNumber;

    private float timeSinceLastInput = 0f;
    public float stopInputTime = 0.25f;

    private bool ready;

    // Use this for initialization
    void Start()
    {
        searchLevel();
    }

    void searchLevel()
    {
        levelControl = FindObjectOfType<LevelController_CS>();

        if (levelControl == null)
        {
            Invoke("searchLevel", 1f);
            return;
        }

        powerNumber = levelControl.PowersAvailable();

        int startPower = levelControl.getStartPower();
        // Starting the timer at the limit lets the first move after setup go through without
        // waiting.
        timeSinceLastInput = stopInputTime;

        selectedPower = startPower;

        powerBG.SetInteger("Power", selectedPower);
        powerFG.SetInteger("Power", selectedPower);

        ready = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Uses scaled time, so the debounce stops counting when Time.timeScale is zero.
        timeSinceLastInput += Time.deltaTime;
    }

    public void MoveRight()
    {
        if (ready && timeSinceLastInput >= stopInputTime)
        {
            timeSinceLastInput = 0f;
            selectedPower++;

            // Wraps both ways: with 3 powers, moving right from 2 gives 0, and moving left from 0
            // gives 2.
            if (selectedPower >= powerNumber)
            {
                selectedPower = 0;
            }

            powerBG.SetInteger("Power", selectedPower);
            powerFG.SetInteger("Power", selectedPower);
        }
    }

    public void MoveLeft()
    {
        if (ready && timeSinceLastInput >= stopInputTime)
        {
            timeSinceLastInput = 0f;
            selectedPower--;

            if (selectedPower < 0)
            {
                // Wraps backward from 0 to the last power.
                selectedPower = powerNumber - 1;
            }

            powerBG.SetInteger("Power", selectedPower);
            powerFG.SetInteger("Power", selectedPower);
        }
    }

    public void SetSelectedPower(int n)
    {
        // n is 1-based, so SetSelectedPower(1) selects index 0. This path skips the ready check
        // and the debounce, and leaves the input timer untouched.
        selectedPower = n - 1;

        powerBG.SetInteger("Power", selectedPower);
        powerFG.SetInteger("Power", selectedPower);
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

        // The value is clamped to 0..1 above. The Image is looked up on powerFG's object on every
        // call.
        powerFG.GetComponent<Image>().fillAmount = f;
    }

    public void setPlayer(PlayerController_CS pl)
    {
        player = pl;
    }
}
