using UnityEngine;

/// <summary>
/// Relays an animation event to the Spider_CS on the parent object.
/// </summary>
public class SpiderAnimatorEvent_CS : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void EndAnim()
	{
		transform.parent.GetComponent<Spider_CS> ().FallAnimFinish ();
	}
}
