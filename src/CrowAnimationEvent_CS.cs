using UnityEngine;

/// <summary>
/// Relays animation events from the crow's child sprite to EnemyCrow_CS on the parent, which must
/// exist.
/// </summary>
public class CrowAnimationEvent_CS : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void stopAttack() {
        transform.parent.GetComponent<EnemyCrow_CS>().attackStop();
    }

    public void HitFinish() {
        transform.parent.GetComponent<EnemyCrow_CS>().HitFinish();
    }
}
