/*
 * Relays the checkpoint animation's end event from this child object to the parent's
 * Checkpoint_CS.
 */
using UnityEngine;

public class CheckpointAnimationEvent_CS : MonoBehaviour {
    private void Start() {
        
    }

    private void Update() {
        
    }

    public void CheckpointAnimationEndEvent() {
        transform.parent.GetComponent<Checkpoint_CS>().CheckpointAnimationEndEvent();
    }
}
