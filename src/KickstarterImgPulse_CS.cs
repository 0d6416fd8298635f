using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pulses the object's scale up to 8 and back forever, with a sharp InExpo ease.
/// </summary>
public class KickstarterImgPulse_CS : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.DOScale(new Vector3(8f, 8f, 8f), 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InExpo);  
    }

    // Update is called once per frame
    void Update()
    {

    }
}
