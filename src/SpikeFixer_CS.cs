/*
 * When refresh is ticked, it makes one pass over every Spike_CS in the scene, including their
 * child sprites. Each sprite at sorting order -5 moves to -6, other orders are left alone, and the
 * flag is cleared.
 */
using UnityEngine;

public class SpikeFixer_CS : MonoBehaviour 
{
	public bool refresh;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (refresh) {
			refresh = false;

			Spike_CS[] spikes = GameObject.FindObjectsOfType<Spike_CS> ();
			foreach (Spike_CS spike in spikes) {
				SpriteRenderer[] spikeSpr = spike.GetComponentsInChildren<SpriteRenderer> ();
				foreach (SpriteRenderer spr in spikeSpr) {
					if (spr.sortingOrder == -5) {
						spr.sortingOrder = -6;
					}
				}
			}
		}
	}
}
