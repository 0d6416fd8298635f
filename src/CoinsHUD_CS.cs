using UnityEngine;
using UnityEngine.UI;

public class CoinsHUD_CS : MonoBehaviour
{
    public Text text;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Negative counts are ignored and the previous value stays shown.
    /// </summary>
    public void SetCoins(int c)
    {
        if (c >= 0)
        {
            text.text = string.Empty + c;
        }
    }
}
