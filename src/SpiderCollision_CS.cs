/*
 * Decides whether a player touching the spider came from above, and turns that into either a stomp
 * kill or damage to the player. FixedUpdate casts three upward rays and stores the answer in
 * playerOnTop, which OnTriggerEnter2D reads when something enters the trigger. Every kill path
 * goes through the parent Spider_CS and sets the Animator's "Hit" flag.
 */
using UnityEngine;

public class SpiderCollision_CS : MonoBehaviour 
{
	float collSizeX;
	Spider_CS spider;
	public LayerMask raycastLayerMask;
	bool playerOnTop = false;

	// Use this for initialization
	void Start () 
	{
		collSizeX = GetComponent<BoxCollider2D> ().size.x;
		spider = GetComponentInParent<Spider_CS> ();
	}

	void FixedUpdate()
	{
		// The rays start at the centre and at 0.6 of the box width to either side, reach 30 units
		// up, and only see layers in raycastLayerMask.
		RaycastHit2D hit1 = Physics2D.Raycast (new Vector2 (transform.position.x + collSizeX*0.6f, transform.position.y), new Vector2 (0f, 1f), 30, raycastLayerMask);
		Debug.DrawLine (new Vector2 (transform.position.x + collSizeX*0.6f, transform.position.y), hit1.point);

		RaycastHit2D hit2 = Physics2D.Raycast (new Vector2 (transform.position.x - collSizeX*0.6f, transform.position.y), new Vector2 (0f, 1f), 30, raycastLayerMask);
		Debug.DrawLine (new Vector2 (transform.position.x - collSizeX*0.6f, transform.position.y), hit2.point);

		RaycastHit2D hit3 = Physics2D.Raycast (new Vector2 (transform.position.x, transform.position.y), new Vector2 (0f, 1f), 30, raycastLayerMask);
		Debug.DrawLine (new Vector2 (transform.position.x, transform.position.y), hit3.point);

		// The flag is reset every physics step, so it only reflects the latest casts. A player hit
		// counts only when the bottom of the player's collider is above this object's pivot.
		playerOnTop = false;

		if (hit1.collider != null || hit2.collider != null || hit3.collider != null) {
			if (hit1.collider != null && hit1.collider.tag == "Player") {
				if (hit1.collider.bounds.min.y > transform.position.y) {
					playerOnTop = true;
					Debug.Log ("Hit1");
				}
			}
			if (hit2.collider != null && hit2.collider.tag == "Player") {
				if (hit2.collider.bounds.min.y > transform.position.y) {
					playerOnTop = true;
					Debug.Log ("Hit2");
				}
			}
			if (hit3.collider != null && hit3.collider.tag == "Player") {
				if (hit3.collider.bounds.min.y > transform.position.y) {
					playerOnTop = true;
					Debug.Log ("Hit3");
				}
			}
		}
	}
	
	/// <summary>
	/// If playerOnTop is false when the player enters, the player is hurt instead of the spider.
	/// Objects tagged "Death" kill the spider through Hit.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other) 
	{
		if (other.tag == "Player") {
			if (playerOnTop) {
				spider.HitHead ();
				GetComponent<Animator> ().SetBool ("Hit", true);
				other.GetComponent<PlayerController_CS>().EnemyDeathHeadJump(transform.position);
			} else {
				other.GetComponent<PlayerController_CS> ().HitPos (transform.position);
			}
		} else if (other.tag == "Death") {
			Hit (other.transform.position);
		}
	}

	/// <summary>
	/// Collision callbacks are not raised while the collider is a trigger. HitFinish clears
	/// isTrigger, after which landing on ground sets "Dead".
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.collider.tag == "Ground" || coll.collider.tag == "GroundIce") {
			GetComponent<Animator> ().SetBool ("Dead", true);
		}
	}

	public void HitFinish()
	{
		// Turns the spider into a solid body that falls under gravity, draws at sorting order -6
		// and moves to layer 18.
		GetComponent<Rigidbody2D> ().gravityScale = 2.2f;
		GetComponent<BoxCollider2D> ().isTrigger = false;
		GetComponent<SpriteRenderer> ().sortingOrder = -6;
		gameObject.layer = 18;
	}

	public void Burp()
	{
		spider.Hit (transform.position);
		GetComponent<Animator> ().SetBool ("Hit", true);
	}

	/// <summary>
	/// Burp runs after delay seconds and kills the spider from its own position. A second call
	/// before then queues another Invoke, but Spider_CS.Hit does nothing once dead is set.
	/// </summary>
	public void BurpArea(float delay)
	{
		Invoke ("Burp", delay);
	}

	public void Hit(Vector2 hitPos)
	{
		spider.Hit (hitPos);
		GetComponent<Animator> ().SetBool ("Hit", true);
	}

}
