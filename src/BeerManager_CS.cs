/*
 * Builds a row of beer icons once a LevelController_CS is found: the template icon is cloned up to
 * the level's maximum beer count. SetBeer then marks how many beers are collected by swapping each
 * icon's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeerManager_CS : MonoBehaviour
{
    public GameObject beer;
    public float beerOffset;
    public Sprite collected;
    public Sprite used;

    GameObject[] beers;
    LevelController_CS levelControl;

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
            int beerAmount = levelControl.GetMaxBeer();

            beers = new GameObject[beerAmount];
            // The template itself fills slot 0, so a maximum of 3 creates only two clones.
            beers[0] = beer;
            for(int i = 1; i < beerAmount; i++)
            {
                GameObject g = Instantiate(beer);
                g.transform.SetParent(transform, false);
                // Each clone is shifted along x from the template by i times beerOffset and keeps
                // its own y and z. With an offset of 40, clone 2 sits 80 units right of the
                // template.
                g.transform.localPosition = new Vector3(beer.transform.localPosition.x + i * beerOffset, g.transform.localPosition.y, g.transform.localPosition.z);
                beers[i] = g;

            }
            SetBeer(0);
        }
    }

    /// <summary>
    /// Icons whose index is below n get the collected sprite and the rest get the used one. On four
    /// icons, SetBeer(2) gives collected, collected, used, used.
    /// </summary>
    public void SetBeer(int n)
    {
        for(int i = 0; i < beers.Length; i++)
        {
            if(i < n)
            {
                beers[i].GetComponent<Image>().sprite = collected;
            }
            else
            {
                beers[i].GetComponent<Image>().sprite = used;
            }
        }
    }
}
