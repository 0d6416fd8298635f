using UnityEngine;

/// <summary>
/// Called from an animation event; removes the whole parent object, not just this child.
/// </summary>
public class DestroyOnAnimationEnd_CS : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    public void OnAnimationEnd() {
        Destroy(transform.parent.gameObject);
    }
}
