using UnityEngine;

/// <summary>
///  The PlatformSpikeRailCreator_CS class creates and destroys the rails of the spike platforms,
///  it visually represents the limits of spike platforms rotation and hide the spike zone.
/// </summary>
[ExecuteInEditMode]
public class PlatformSpikeRailCreator_CS : MonoBehaviour {
    public Transform railObj;
    public int lenght = 5;
    public bool refresh;

    void Start () {
		
	}

    /// <summary>
    /// Runs in the editor too; ticking refresh rebuilds the rails once and clears the flag.
    /// </summary>
    void Update()
    {
        if (refresh)
        {
            refresh = false;
            // Every child SpriteRenderer is destroyed, so any other sprite under this object would
            // be removed as well.
            SpriteRenderer[] rails = transform.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < rails.Length; i++)
            {
                if (rails[i] != null)
                {
                    DestroyImmediate(rails[i].gameObject);
                    rails[i] = null;
                }
            }

            for (int i = 0; i < lenght; i++)
            {
                // railObj may be inactive, so each copy is activated; copies are stacked downward
                // 0.25 units apart, e.g. lenght 5 reaches -1.0.
                Transform rail = Instantiate(railObj, transform);
                rail.localPosition = new Vector3(0f, -0.25f * i, 0f);
                rail.gameObject.SetActive(true);
            }
        }
    }
}
