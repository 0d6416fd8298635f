/*
 * Drives an air gauge: the gauge is shown or hidden by toggling its parent object, and its image
 * fill is set from a fraction. On start it looks for a LevelController_CS and tries again every
 * second until one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirManager_CS : MonoBehaviour
{
    public GameObject airParent;
    public Image airAmount;
    LevelController_CS levelControl;
    bool ready = false;

	// Use this for initialization
	void Start ()
    {
        searchLevel();
	}

    // Update is called once per frame
    void Update ()
    {
	
	}

    void searchLevel()
    {
        levelControl = FindObjectOfType<LevelController_CS>();
        if(levelControl == null)
        {
            Invoke("searchLevel", 1f);
        }
        else
        {
            ready = true;
        }
    }

    public void activateAir()
    {
        airParent.SetActive(true);
    }
    public void deactivateAir()
    {
        airParent.SetActive(false);
    }

    /// <summary>
    /// Clamps the input to 0..1 before assigning it, so 1.3 shows a full gauge and -0.2 an empty
    /// one.
    /// </summary>
    public void setPercentageFill(float f)
    {
        if(f < 0)
        {
            f = 0;
        }
        if (f > 1)
        {
            f = 1;
        }
        airAmount.fillAmount = f;
    }
}
