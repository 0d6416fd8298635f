/*
 * Makes a stalactite hang until something passes beneath it, then drop and settle on the ground.
 * While it hangs, Update casts three rays down. Once Fall has run, Update casts two narrower rays
 * to find the ground and snap the body onto it. Fall turns the body dynamic with gravity and
 * spawns the cloud effect once.
 */
using UnityEngine;

public class Stalactite_CS : MonoBehaviour 
{
	public LayerMask raycastLayerMask;
	public GameObject cloud;
	public GameObject sprite;
	Rigidbody2D body;
	bool fallen;
	int groundCounter;
	public bool fallOnEnemies;

	string soundFall = "Play_fx_stalactite_fall";

	// Use this for initialization
	void Start () 
	{
		body = GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!fallen) {
			RaycastHit2D hit1 = Physics2D.Raycast (new Vector2 (transform.position.x + 1f, transform.position.y - 0.1f), new Vector2 (0f, -1f), 30, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x + 1f, transform.position.y - 0.1f), hit1.point);

			RaycastHit2D hit2 = Physics2D.Raycast (new Vector2 (transform.position.x - 1f, transform.position.y - 0.1f), new Vector2 (0f, -1f), 30, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x - 1f, transform.position.y - 0.1f), hit2.point);

			RaycastHit2D hit3 = Physics2D.Raycast (new Vector2 (transform.position.x, transform.position.y - 0.1f), new Vector2 (0f, -1f), 30, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x, transform.position.y - 0.1f), hit3.point);

			// All three rays must hit something: they sit at -1, 0 and +1 on x, just under the
			// pivot, and are 30 units long. A player under any ray triggers the fall, and with
			// fallOnEnemies so does an object on the "Enemy" layer.
			if (hit1.collider != null && hit2.collider != null && hit3.collider != null) {
				if (hit1.collider.tag == "Player" || hit2.collider.tag == "Player" || hit3.collider.tag == "Player") {
					Fall ();
				}
				if (fallOnEnemies) {
					if (hit1.collider.gameObject.layer == LayerMask.NameToLayer ("Enemy") || hit2.collider.gameObject.layer == LayerMask.NameToLayer ("Enemy") || hit3.collider.gameObject.layer == LayerMask.NameToLayer ("Enemy")) {
						Fall ();
					}
				}
			}
		}

		if (fallen) {
			RaycastHit2D hit1 = Physics2D.Raycast (new Vector2 (transform.position.x+0.45f, transform.position.y-0.1f), new Vector2 (0f, -1f), 30, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x+0.45f, transform.position.y-0.1f), hit1.point);

			RaycastHit2D hit2 = Physics2D.Raycast (new Vector2 (transform.position.x-0.45f, transform.position.y-0.1f), new Vector2 (0f, -1f), 30, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x-0.45f, transform.position.y-0.1f), hit2.point);

			if (hit1.collider != null) {
				if (hit1.collider.tag == "Ground" || hit1.collider.tag == "GroundIce") {
					// diffY is how far the collider's bottom has sunk below the ground hit point.
					// For example, ground at 2.0 and a bottom at 1.8 lift the stalactite by 0.2,
					// then stop and freeze the body. A negative diffY means it is still above
					// ground, so it keeps falling.
					float diffY = hit1.point.y - this.GetComponent<BoxCollider2D> ().bounds.min.y;
					if (diffY >= 0) {
						transform.position = new Vector3 (transform.position.x, transform.position.y + diffY, transform.position.z);
						body.velocity = Vector2.zero;
						body.gravityScale = 0;
						body.isKinematic = true;
					}
				}
			}
			if (hit2.collider != null) {
				if (hit2.collider.tag == "Ground" || hit2.collider.tag == "GroundIce") {
					float diffY = hit2.point.y - this.GetComponent<BoxCollider2D> ().bounds.min.y;
					if (diffY >= 0) {
						transform.position = new Vector3 (transform.position.x, transform.position.y + diffY, transform.position.z);
						body.velocity = Vector2.zero;
						body.gravityScale = 0;
						body.isKinematic = true;
					}
				}
			}
		}

		// Any upward velocity seen here is zeroed, so the stalactite does not rise after a bounce
		// or push.
		if (body.velocity.y > 0) {
			body.velocity = Vector2.zero;
		}
	}

	void Fall()
	{
		// The fallen check matters because Update can call Fall twice in one frame when it sees
		// both a player and an enemy.
		if (!fallen) {
			body.isKinematic = false;
			fallen = true;
			this.GetComponent<Rigidbody2D> ().gravityScale = 2f;
			GameObject c = Instantiate (cloud, transform.parent);
			// The cloud is placed using the sprite child's local offset added directly to this
			// object's world position.
			c.transform.position = transform.position + sprite.transform.localPosition;

			SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, body.gameObject);
			SoundManager_CS.Instance.PostEvent (soundFall, body.gameObject);
		}
	}
}
