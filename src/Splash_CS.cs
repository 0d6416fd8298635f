using UnityEngine;

/// <summary>
/// Shows the splash for 1 second, then loads StartScene.
/// </summary>
public class Splash_CS : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Invoke ("GoToStart", 1f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void GoToStart()
	{
		Application.LoadLevel ("StartScene");
	}
}
