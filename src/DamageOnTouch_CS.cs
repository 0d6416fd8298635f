using UnityEngine;

/// <summary>
/// Hurts the player on entering this trigger, passing this object's position to HitPos.
/// </summary>
public class DamageOnTouch_CS : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    private void OnTriggerEnter2D(Collider2D other) {
        // Assumes any collider tagged "Player" carries PlayerController_CS.
        if (other.tag == "Player") {
            other.GetComponent<PlayerController_CS>().HitPos(transform.position);
        }
    }
}
