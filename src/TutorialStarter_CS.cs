/*
 * On the player's first trigger entry, starts the tutorial on the level controller, unless the
 * game controller marks tutorial idx done.
 */
using UnityEngine;

public class TutorialStarter_CS : MonoBehaviour {

    public int[] cicero;
    public string[] texts;
    private bool started;
    public int idx;
    public int textsAmount = 1;
    // Use this for initialization
    void Start () {
        // Takes the shorter of the two array lengths, e.g. lengths 3 and 5 give 3.
        textsAmount = Mathf.Min(cicero.Length, texts.Length);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !started && !GameController_CS.Instance.getTutorialDone(idx))
        {
            started = true;
            GameObject.FindObjectOfType<LevelController_CS>().StartTutorial(this);
        }
    }
}
