/*
 * Drives a spider that drops on a web from its resting spot to a target height, pauses, climbs
 * back and repeats. Start records the web scale and the resting position, and the cycle runs as
 * chained Invoke calls: StartFall, then FallFinish, then StartClimb, then StartFall again.
 * Untriggered spiders loop on their own, while triggered ones drop only when Update's rays see the
 * player below. LateUpdate stretches the web to follow the spider's height. Hit and HitHead set
 * dead, which stops the web from following, cancels every pending step and kills the running
 * tween.
 */
using UnityEngine;
using DG.Tweening;

public class Spider_CS : MonoBehaviour 
{
	public Animator spider;
	public Transform web;
	public float scalePerUnit;
	public Transform target;
	public bool triggered;
	public LayerMask raycastLayerMask;
	public float timeIdle = 1.5f;
	public float durationFall = 0.2f;
	public float timeFallen = 0.5f;
	public float durationClimb = 0.4f;

	private float webStartScale;
	private Vector3 startPos;
	private bool dead;
	public Transform enemyHit;

	string soundAttack = "Play_fx_spider_move";
	string soundIdle = "Play_fx_spider_idle";
	string soundDeath = "Play_fx_spider_death";


	void Start () 
	{
		webStartScale = web.localScale.y;
		startPos = spider.transform.localPosition;

		// Untriggered spiders start their first drop after timeIdle. Triggered spiders wait for
		// Update to see the player.
		if (!triggered)	Invoke ("StartFall", timeIdle);

		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, this.gameObject);
		SoundManager_CS.Instance.PostEvent (soundIdle, this.gameObject);

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (triggered && !dead) {
			RaycastHit2D hit1 = Physics2D.Raycast (new Vector2 (transform.position.x + 1f, transform.position.y), new Vector2 (0f, -1f), 20, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x + 1f, transform.position.y), hit1.point);

			RaycastHit2D hit2 = Physics2D.Raycast (new Vector2 (transform.position.x - 1f, transform.position.y), new Vector2 (0f, -1f), 20, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x - 1f, transform.position.y), hit2.point);

			RaycastHit2D hit3 = Physics2D.Raycast (new Vector2 (transform.position.x + 0.33f, transform.position.y), new Vector2 (0f, -1f), 20, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x + 0.33f, transform.position.y), hit3.point);

			RaycastHit2D hit4 = Physics2D.Raycast (new Vector2 (transform.position.x - 0.33f, transform.position.y), new Vector2 (0f, -1f), 20, raycastLayerMask);
			Debug.DrawLine (new Vector2 (transform.position.x - 0.33f, transform.position.y), hit4.point);

			// All four downward rays must hit something: they sit at -1, -0.33, +0.33 and +1 on x
			// and are 20 units long. At least one must hit the player, or a queued drop is
			// cancelled. A drop starts only when no cycle step is pending, so only one cycle runs
			// at a time.
			if (hit1.collider != null && hit2.collider != null && hit3.collider != null && hit4.collider != null) {
				if (hit1.collider.tag == "Player" || hit2.collider.tag == "Player" || hit3.collider.tag == "Player" || hit4.collider.tag == "Player") {
					if (!IsInvoking("StartFall") && !IsInvoking("StartClimb") && !IsInvoking("FallFinish")) {
						StartFall ();
					}
				} else if (IsInvoking ("StartFall")) {
					CancelInvoke ("StartFall");
				}
			} else if (IsInvoking ("StartFall")) {
				CancelInvoke ("StartFall");
			}
		}


	}

	void LateUpdate()
	{
		if (!dead) {
			// The web's y-scale grows as the spider's local y goes down. For example, a start
			// scale of 1, scalePerUnit of 0.5 and the spider at y = -4 give a scale of 1 + 2 = 3.
			web.localScale = new Vector3 (web.localScale.x, webStartScale - spider.transform.localPosition.y * scalePerUnit, web.localScale.z);
		}
	}

	void StartFall()
	{
		spider.transform.DOLocalMoveY(target.localPosition.y,durationFall).SetEase(Ease.OutBack);
		// "Fallen" is set at 58% of the drop time, while the OutBack ease is still overshooting.
		// With durationFall at 0.2 this is 0.116 s in.
		Invoke ("FallFinish", durationFall * 0.58f);

		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, this.gameObject);
		SoundManager_CS.Instance.PostEvent (soundAttack, this.gameObject);
	}

	void StartClimb()
	{
		spider.transform.DOLocalMoveY(startPos.y,durationClimb);
		Invoke ("StartFall", timeIdle);
	}

	void FallFinish()
	{
		spider.SetBool ("Fallen", true);
		Invoke ("StartClimb", timeFallen);
	}


	public void FallAnimFinish()
	{
		// Clears the flag that FallFinish set.
		spider.SetBool ("Fallen", false);
	}

	public void Hit(Vector2 hitPos)
	{
		if (!dead) {
			// CancelInvoke with no arguments drops every pending cycle step, and DOKill stops the
			// current move so the spider stays where it was hit. The dead check makes any repeated
			// hit do nothing.
			CancelInvoke ();
			spider.transform.DOKill ();
			dead = true;
			web.GetComponent<SpriteRenderer> ().DOFade (0f, 0.3f).SetEase (Ease.InOutSine);

			SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, this.gameObject);
			SoundManager_CS.Instance.PostEvent (soundDeath, this.gameObject);
		}
	}

	public void HitHead()
	{
		if (!dead) {
			CancelInvoke ();
			spider.transform.DOKill ();
			dead = true;
			web.GetComponent<SpriteRenderer> ().DOFade (0f, 0.3f).SetEase (Ease.InOutSine);

			// The enemyHit instance is placed at the spider's x, at the top of the first child
			// collider found.
			Transform hit = Instantiate (enemyHit, transform.parent);
			float maxY = this.transform.GetComponentInChildren<Collider2D>().bounds.max.y;
			hit.position = new Vector3 (transform.position.x, maxY, transform.position.z);

			SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, this.gameObject);
			SoundManager_CS.Instance.PostEvent (soundDeath, this.gameObject);
		}
	}
}
