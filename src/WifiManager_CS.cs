/*
 * Maps a signal strength, clamped to 0..1, onto one of four sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class WifiManager_CS : MonoBehaviour
{
    private PlayerController_CS player;

    public Image wifi;
    public Sprite[] signal;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setPlayer(PlayerController_CS pl)
    {
        player = pl;
    }

    public void setSignal(float n, float distOk)
    {
        if (n > 1)
        {
            n = 1;
        }
        if (n < 0)
        {
            n = 0;
        }

        // Later checks override earlier ones, and signal needs at least four sprites. Example with
        // distOk 0.8: 0.1 gives sprite 0, 0.5 gives sprite 1, 0.7 gives sprite 2 and 0.85 gives
        // sprite 3.
        wifi.sprite = signal[0];

        if (n >= 0.2f)
        {
            wifi.sprite = signal[1];
        }
        if (n >= 0.6f)
        {
            wifi.sprite = signal[2];
        }
        if (n >= distOk)
        {
            wifi.sprite = signal[3];
        }
    }
}
