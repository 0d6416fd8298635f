using UnityEngine;

/// <summary>
/// Logs how many coins are present when the scene starts.
/// </summary>
public class CoinCounter_CS : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        Debug.Log(FindObjectsOfType<Coin_CS>().Length);
    }

    // Update is called once per frame
    void Update() {
        
    }
}
