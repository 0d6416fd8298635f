using UnityEngine;
using DG.Tweening;

/// <summary>
/// Spins the vortex forever: 360 degrees every 2 seconds, added to the current local rotation with
/// linear easing so the loop has no visible seam.
/// </summary>
public class EndTv_CS : MonoBehaviour {
    public Transform vortex;
    // Start is called before the first frame update
    void Start() {
        vortex.DOLocalRotate(new Vector3(0, 0, 360), 2.0f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
    }

    // Update is called once per frame
    void Update() {
        
    }
}
