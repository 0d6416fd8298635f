/*
 * Runs a spike's repeating cycle: it sits lowered by yOffset, rises partway as a warning, shoots
 * out to full height, then retracts and starts again. Start lowers the spike, shrinks its box
 * collider and schedules the first warning and activation. After that, StartActivate and
 * StartDeactivate reschedule each other through Invoke. With fixedPos set, nothing is moved or
 * scheduled.
 */
using UnityEngine;
using DG.Tweening;

public class Spike_CS : MonoBehaviour 
{
	public Transform spike;
	public float startDelay;
	public float activationOffset;
	public float activationDuration;
	public float deactivationOffset;
	public float deactivationDuration;

	float startY;
	float preActivationTime = 1.2f;
	float yOffset = 0.6f;
	float ySizeColl = 0.2f;
	float yOffsetColl = 0.1f;
	public bool fixedPos;

	string soundDanger = "Play_fx_spike_danger";
	string soundOut = "Play_fx_spike_out";
	string soundIn = "Play_fx_spike_in";

	// Use this for initialization
	void Start () 
	{
		if (!fixedPos) {
			startY = spike.localPosition.y - yOffset;
			spike.localPosition = new Vector3 (spike.localPosition.x, startY, spike.localPosition.z);

			// If the first activation comes sooner than preActivationTime (1.2 s), the warning
			// plays at once. Otherwise it plays 0.3 s before activation. For example, an offset of
			// 2 and a delay of 0.1 give a warning at 1.8 s and activation at 2.1 s.
			if (activationOffset + startDelay < preActivationTime) {
				PreActivation ();
			} else {
				Invoke ("PreActivation", activationOffset + startDelay - 0.3f);
			}
			Invoke ("StartActivate", activationOffset + startDelay);

			spike.GetComponent<BoxCollider2D> ().size = new Vector2 (spike.GetComponent<BoxCollider2D> ().size.x, ySizeColl);
			spike.GetComponent<BoxCollider2D> ().offset = new Vector2 (0f, yOffsetColl);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void PreActivation()
	{
		// The warning rises to 45% of the full travel, which is 0.27 units with the 0.6 yOffset.
		spike.DOLocalMoveY (startY + yOffset*0.45f, 0.05f).SetEase (Ease.InOutSine);

		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, spike.gameObject);
		SoundManager_CS.Instance.PostEvent (soundDanger, spike.gameObject);
	}

	void StartActivate()
	{
		spike.DOLocalMoveY (startY + yOffset, activationDuration).SetEase (Ease.InOutSine);
		Invoke ("StartDeactivate", activationDuration + deactivationOffset);

		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, spike.gameObject);
		SoundManager_CS.Instance.PostEvent (soundOut, spike.gameObject);
	}

	void StartDeactivate()
	{
		spike.DOLocalMoveY (startY, deactivationDuration).SetEase (Ease.InOutSine);
		// This test reduces to activationOffset < 0.3, where there is no room for a 0.3 s lead. In
		// that case the retract tween is killed and the warning plays at once.
		if (deactivationDuration + activationOffset - 0.3f < deactivationDuration) {
			spike.DOKill ();
			PreActivation ();
		} else {
			Invoke ("PreActivation", deactivationDuration + activationOffset - 0.3f);
		}
		Invoke ("StartActivate", deactivationDuration + activationOffset);

		SoundManager_CS.Instance.SetRTPCValue("player_distance", 10F, spike.gameObject);
		SoundManager_CS.Instance.PostEvent (soundIn, spike.gameObject);
	}
}
