/*
 * On the player's first collision, the intact tiles are swapped for their broken version. A later
 * collision destroys this object and shows its particles, but only if the player is petrified and
 * the vertical relative speed exceeds 0.05.
 */
using UnityEngine;

public class TileBreakable_CS : MonoBehaviour {

    public GameObject tiles;
    public GameObject tilesBroken;
    public GameObject particles;


	void Start () {
        
	}

    void Update () {
	}

    private void OnCollisionEnter2D(Collision2D coll) {
        if (coll.collider.tag == "Player") {
            
            if (tiles.activeInHierarchy) {
                tiles.SetActive(false);
                tilesBroken.SetActive(true);
            }
            else {
                
                PlayerController_CS player = coll.collider.GetComponent<PlayerController_CS>();
                if (player.IsPetrified())
                {
                    if(Mathf.Abs(coll.relativeVelocity.y) > 0.05f)
                    {
                        // Reparents the particles so they outlive the Destroy below.
                        particles.transform.SetParent(transform.parent);
                        particles.SetActive(true);

                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
