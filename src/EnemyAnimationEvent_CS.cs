using UnityEngine;

/// <summary>
/// Forwards animation events to the parent via SendMessage, so the parent needs methods with these
/// exact names.
/// </summary>
public class EnemyAnimationEvent_CS : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void AttackEnd() {
        transform.parent.SendMessage("AttackEndEvent");
    }

    public void AttackShoot() {
        transform.parent.SendMessage("AttackShootEvent");
    }

    public void DeathStart() {
        transform.parent.SendMessage("DeathStartEvent");
    }

    public void DeathEnd() {
        transform.parent.SendMessage("DeathEndEvent");
    }
}
