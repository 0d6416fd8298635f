using UnityEngine;

/// <summary>
/// Stores the show and episode chosen on the home screen.
/// </summary>
public class HomeController_CS : MonoBehaviour
{
    private int selectedShow;
    private int selectedEpisode;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setSelectedShow(int n)
    {
        selectedShow = n;
    }

    public void setSelectedEpisode(int n)
    {
        selectedEpisode = n;
    }
}
