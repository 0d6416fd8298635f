/*
 * Runs a security camera whose laser sweeps back and forth below it, raycasts along the beam each
 * physics step and shoots the player on contact. FixedUpdate calls Target, which updates
 * laserDirection, draws the line to the first hit on raycastLayerMask and checks
 * raycastLayerMask_2 for the player. A player hit starts a timed chain of Fire, ResetFire,
 * StopFirePause and SetCanFire. That chain flags firing, aims at the player for a while and then
 * rearms. Burp stuns the camera for 3 seconds, which hides the beam and freezes all of this.
 */
using UnityEngine;

public class LaserCamera_CS : MonoBehaviour {

	private Animator cameraAnimator;

	private PlayerController_CS playerController;

	private LineRenderer laserLine;
	/// <summary>
	/// Sweeping changes only x, and the x / |y| ratio is what gets compared with angle. This keeps
	/// the limits valid even after tracking leaves a normalized vector.
	/// </summary>
	private Vector2 laserDirection;

	public bool directionRight = true;

	/// <summary>
	/// With monoDirection the camera always sweeps the same way and snaps back to its start at the
	/// end, instead of reversing.
	/// </summary>
	public bool monoDirection = false;
	public bool startRight = false;
	public bool startLeft = false;

	public float angle = 0.75f;
	public float speed = 0.01f;
	public float pauseTime = 1f;
	private bool firstStart = true;

	public GameObject particleGround;

	public Transform laserStartPoint;

	public LayerMask raycastLayerMask;
	public LayerMask raycastLayerMask_2;

	private bool canFire = true;
	private bool firing = false;
	private bool firePause = false;

	public bool followPlayer = true;

	private float laserStartSize;
	private Color laserStartColor;

	private Vector2 hitPos;

	private bool stunned = false;

	private bool pauseForChangeDirection = false;

	private string soundIdle = "Play_fx_surveillance_camera_idle";
	private string soundLaserHit = "Play_fx_surveillance_camera_laser_hit";

	// Use this for initialization
	void Start ()
	{
		cameraAnimator = GetComponentInChildren<Animator>();
		laserLine = GetComponentInChildren<LineRenderer>();

		// Mono cameras start at the side opposite their sweep direction. Otherwise, startLeft or
		// startRight picks the starting side.
		if (directionRight == true && monoDirection == true)
		{
			laserDirection = new Vector2(-angle, -1);
		}
		else if (directionRight == false && monoDirection == true)
		{
			laserDirection = new Vector2(angle, -1);
		}
		else
		{
			if (startLeft)
			{
				laserDirection = new Vector2(-angle, -1);
			}
			else if (startRight)
			{
				ChangeDirectionRight();
				laserDirection = new Vector2(angle, -1);
			}
			else
			{
				laserDirection = new Vector2(angle, -1);
			}
		}


		laserStartSize = 0.13f;
		laserStartColor = laserLine.startColor;
	}

	void FixedUpdate()
	{
		if (!stunned)
		{
			laserLine.gameObject.SetActive(true);
			Target();

			if (!firing)
			{
				laserLine.startWidth = laserStartSize;
				laserLine.endWidth = laserStartSize;
				laserLine.startColor = laserStartColor;
				laserLine.endColor = laserStartColor;
			}
			else
			{
				// While firing, the width and gray level are re-rolled every step so the beam
				// flickers. Otherwise the stored size and color are restored.
				float power = Random.Range(0.2f, 0.3f);
				laserLine.startWidth = power;
				laserLine.endWidth = power;
				float light = Random.Range(0.4f, 1f);
				laserLine.startColor = new Color(light, light, light);
				laserLine.endColor = new Color(light, light, light);
			}
		}
		else
		{
			laserLine.gameObject.SetActive(false);
		}
	}

	void Target()
	{
		// Between a hit and StopFirePause the beam follows the player, but only toward aims that
		// point clearly downward (normalized y below -0.25).
		if (firePause && followPlayer)
		{
			if (playerController != null)
			{
				Vector2 nLaserDirection = playerController.transform.position - laserLine.transform.position;
				nLaserDirection.Normalize();

				if (nLaserDirection.y < -0.25f)
					laserDirection = nLaserDirection;
			}
		}
		else
		{
			if (directionRight)
			{
				// Example with angle 0.75, speed 0.01 and a 0.02 s fixed step: x grows by 0.0002
				// per step, so a full sweep from -0.75 to 0.75 takes 7500 steps, or 150 seconds.
				if ((laserDirection.x / Mathf.Abs(laserDirection.y)) < angle)
				{
					laserDirection = new Vector2(laserDirection.x + (speed * Time.fixedDeltaTime), laserDirection.y);
				}
				else
				{
					// While waiting, the ratio stays at the limit on every step, so IsInvoking
					// stops another call from being queued each step.
					if (!IsInvoking("ChangeDirectionLeft"))
						Invoke("ChangeDirectionLeft", pauseTime);
				}
			}
			else
			{
				if ((laserDirection.x / Mathf.Abs(laserDirection.y)) > -angle)
				{
					laserDirection = new Vector2(laserDirection.x - (speed * Time.fixedDeltaTime), laserDirection.y);
				}
				else
				{
					// The first time the left limit is reached, the camera turns at once instead
					// of waiting pauseTime.
					if (!firstStart)
					{
						if (!IsInvoking("ChangeDirectionRight"))
							Invoke("ChangeDirectionRight", pauseTime);
					}
					else
					{
						firstStart = false;
						ChangeDirectionRight();
					}
				}
			}
		}

		RaycastHit2D hit = Physics2D.Raycast(laserStartPoint.position, laserDirection, 50, raycastLayerMask);
		// The line's points are in laserStartPoint's local space, so the start is its origin and
		// the end is the first hit on raycastLayerMask within 50 units.
		laserLine.SetPosition(0, laserStartPoint.transform.InverseTransformPoint(laserStartPoint.position));
		laserLine.SetPosition(1, laserStartPoint.transform.InverseTransformPoint(hit.point));

		// A second ray on another mask decides player hits and places the ground particles.
		RaycastHit2D hit_2 = Physics2D.Raycast(laserStartPoint.position, laserDirection, 50, raycastLayerMask_2);

		if (hit_2)
		{
			if (hit_2.collider.tag == "Player" && canFire == true)
			{
				playerController = hit_2.transform.GetComponent<PlayerController_CS>();
				hitPos = hit_2.point;
				Fire();
			}

			// While tracking and not firing, a player still in the beam restarts the pending
			// StopFirePause timer, which extends the tracking.
			if (hit_2.collider.tag == "Player" && firing == false && firePause == true)
			{
				if (IsInvoking("StopFirePause"))
				{
					CancelInvoke("StopFirePause");
					Invoke("StopFirePause", pauseTime);
				}
			}

			particleGround.SetActive(true);
			particleGround.transform.position = hit_2.point;
		}
		else
		{
			particleGround.SetActive(false);
		}
	}

	void ChangeDirectionLeft()
	{
		// Mono cameras keep directionRight and jump back to the left limit to sweep again, while
		// the others just reverse.
		if (!monoDirection)
			directionRight = false;
		else
			laserDirection = new Vector2(-angle, -1);

		// The player_distance parameter is set to a fixed 10 before each sound event.
		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, gameObject);
		SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
	}

	void ChangeDirectionRight()
	{
		if (!monoDirection)
			directionRight = true;
		else
			laserDirection = new Vector2(angle, -1);

		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, gameObject);
		SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
	}

	void Fire()
	{
		firing = true;
		firePause = true;
		canFire = false;

		cameraAnimator.SetBool("fire", true);

		if (playerController) {
			playerController.HitPos(hitPos);
		}

		Debug.Log("Test");
		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, gameObject);
		SoundManager_CS.Instance.PostEvent(soundLaserHit, gameObject);

		// With the defaults, firing lasts 0.7 s and rearming follows pauseTime (1 s) later, so a
		// player held in the beam can be hit about every 1.7 s.
		Invoke("ResetFire", 0.7f);
	}

	void ResetFire()
	{
		cameraAnimator.SetBool("fire", false);

		firing = false;

		Invoke("StopFirePause", pauseTime);

		Invoke("SetCanFire", pauseTime);
	}

	void SetCanFire()
	{
		canFire = true;
	}

	void StopFirePause()
	{
		firePause = false;
	}

	public void Burp()
	{
		StartStunned();
	}

	/// <summary>
	/// While stunned, FixedUpdate hides the beam and skips Target, so neither sweeping nor
	/// detection runs until ResetStunned fires 3 s later.
	/// </summary>
	void StartStunned()
	{
		stunned = true;

		cameraAnimator.SetBool("stunned", true);

		Invoke("ResetStunned", 3f);
	}

	void ResetStunned()
	{
		cameraAnimator.SetBool("stunned", false);

		stunned = false;
	}
}
