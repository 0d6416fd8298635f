/*
 * Tints an item's background grey when unselected and white when selected, keeping full opacity; a
 * first-call flag decides between an instant snap and a short fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowItem_CS : MonoBehaviour
{
    public int idx;

    public Image bg;

    private bool first = true;
    public float shortTimeLapseMove = 0.2f;

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setSelected(bool selected)
    {
        // The first call, whatever its argument, applies the colour with zero duration and clears
        // the flag.
        if (first)
        {
            if (!selected)
            {
                bg.DOColor(new Color32(120, 120, 120, 255), 0.0f).SetEase(Ease.OutCirc);
            }
            else
            {
                bg.DOColor(new Color32(255, 255, 255, 255), 0.0f).SetEase(Ease.OutCirc);
            }

            first = false;
        }
        else
        {
            if (!selected)
            {
                // With the default shortTimeLapseMove of 0.2, this fade lasts 0.18 seconds.
                bg.DOColor(new Color32(120, 120, 120, 255), shortTimeLapseMove * 0.9f).SetEase(Ease.OutCirc);
            }
            else
            {
                bg.DOColor(new Color32(255, 255, 255, 255), shortTimeLapseMove * 0.9f).SetEase(Ease.OutCirc);
            }
        }
    }
}
