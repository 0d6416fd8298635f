/*
 * Handles the falling stalactite's landing and its strikes. On touching ground it plays the slam,
 * disables its box collider, moves the stalactite under the ground object and copies the ground's
 * layer onto platform. After 0.3 s it makes the parent body kinematic. Enemies and boxes it
 * touches get a "Hit" message with its position, if they handle it.
 */
using UnityEngine;

public class StalactiteSprite_CS : MonoBehaviour 
{
	public Transform platform;

	string soundCrash = "Play_fx_stalactite_crash";

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Ground" || other.tag == "GroundIce") {
			GetComponent<Animator> ().SetBool ("Slam", true);
			GetComponent<BoxCollider2D> ().enabled = false;
			Invoke ("Freeze", 0.3f);
			transform.parent.parent = other.transform;
			platform.gameObject.layer = other.gameObject.layer;

			AkSoundEngine.SetRTPCValue("player_distance", 10F, transform.parent.gameObject);
			AkSoundEngine.PostEvent (soundCrash, transform.parent.gameObject);
		}
		if (other.gameObject.layer == LayerMask.NameToLayer ("Enemy") || other.gameObject.tag == "Box") {
			other.SendMessage ("Hit", (Vector2)transform.position, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Freeze()
	{
		GetComponentInParent<Rigidbody2D> ().bodyType = RigidbodyType2D.Kinematic;
	}
}
