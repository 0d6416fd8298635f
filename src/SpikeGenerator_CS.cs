/*
 * When refresh is set, it deletes every child spike and spawns spikesAmount new ones from the
 * spike prefab in a row, copying the timing settings onto each one.
 */
using UnityEngine;

public class SpikeGenerator_CS : MonoBehaviour 
{
	public Spike_CS spike;
	Spike_CS[] spikes;
	public bool refresh;
	public bool fixedPos;
	public float cumulativeDelay = 0.1f;
	public float activationOffset = 2f;
	public float activationDuration = 0.2f;
	public float deactivationOffset = 1f;
	public float deactivationDuration = 0.2f;
	public int spikesAmount = 10;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (refresh) {
			refresh = false;

			Spike_CS[] spkls = GetComponentsInChildren<Spike_CS> ();
			for (int i = 0; i < spkls.Length; i++) {
				// DestroyImmediate removes the old spikes right away, so they are gone before the
				// new row is built.
				DestroyImmediate (spkls [i].gameObject);
			}

			// The delay is increased before it is assigned, so the first spike starts at
			// cumulativeDelay rather than zero. With 0.1 the spikes get 0.1, 0.2, 0.3 and so on.
			// Positions follow x = 0.25 + 0.31·i, so spike 2 sits at 0.87.
			float delay = 0;
			for (int i = 0; i < spikesAmount; i++) {
				Spike_CS spk = Instantiate (spike, this.transform.position, Quaternion.identity);
				spk.transform.SetParent (this.transform);
				spk.transform.localPosition = new Vector3 (0.25f + (0.31f)*i, 0f, spk.transform.localPosition.z);
				spk.activationDuration = activationDuration; 
				delay += cumulativeDelay;
				spk.startDelay = delay;
				spk.activationOffset = activationOffset; 
				spk.deactivationDuration = deactivationDuration;
				spk.deactivationOffset = deactivationOffset;
				spk.fixedPos = fixedPos;
			}
		}
	}
}
