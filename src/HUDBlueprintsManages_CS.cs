/*
 * Swaps each Image in a fixed array between a collected and a transparent sprite, so that the
 * first n slots read as filled. Separately, it polls once a second for a LevelController_CS.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDBlueprintsManages_CS : MonoBehaviour {

    public Image[] blueprints;

    public Sprite collected;
    public Sprite transparent;

    private LevelController_CS levelControl;

    private bool ready;

    // Use this for initialization
    void Start()
    {
        searchLevel();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void searchLevel()
    {
        levelControl = FindObjectOfType<LevelController_CS>();

        if (levelControl == null)
        {
            Invoke("searchLevel", 1f);
            return;
        }

        ready = true;
    }

    /// <summary>
    /// Example with 5 images: n = 2 fills slots 0 and 1 and clears slots 2 to 4. An n of 0 or less
    /// clears all of them, and an n at or above the array length fills all of them.
    /// </summary>
    public void setBlueprintsNumber(int n)
    {
        for (int i = 0; i < blueprints.Length; i++)
        {
            if (i < n)
            {
                blueprints[i].sprite = collected;
            }
            else
            {
                blueprints[i].sprite = transparent;
            }
        }
    }
}
