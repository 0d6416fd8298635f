/*
 * A trigger hazard: when the player enters it and at least half a second has passed since its last
 * strike, it sets the Animator's Attack flag, plays the attack sound and, 0.2 seconds later,
 * passes its own position to the player's HitPos. AttackEnd clears the flag.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Tentacle_CS : MonoBehaviour {

    private PlayerController_CS player;
    private float damageDelay = 0.5f;
    /// <summary>
    /// Starts equal to damageDelay so the first contact can strike at once.
    /// </summary>
    private float elapsedTime = 0.5f;

    private string soundAttack = "Play_fx_tentacle_attack";
    private string soundIdle = "Play_fx_tentacle_idle";

	void Start () {
        SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, gameObject);
        SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
    }
	
	void Update () {
        elapsedTime += Time.deltaTime;
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && elapsedTime >= damageDelay)
        {
            this.GetComponent<Animator>().SetBool("Attack", true);
            player = other.GetComponent<PlayerController_CS>();
            Invoke("DamageDeal", 0.2f);
            elapsedTime = 0;

            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, gameObject);
            SoundManager_CS.Instance.PostEvent(soundAttack, gameObject);
        }
    }

    public void DamageDeal() {
        player.HitPos(transform.position);
    }

    public void AttackEnd()
    {
        this.GetComponent<Animator>().SetBool("Attack", false);
    }
}
