using UnityEngine;

/// <summary>
/// Parent of a group of fallStep PlatformTile_CS: a step on one damages them all, and the group
/// falls together once the player has left every tile.
/// </summary>
public class FallStepManager_CS : MonoBehaviour
{
    private PlatformTile_CS[] tiles;
    private bool damaged;

    void Start()
    {
        tiles = GetComponentsInChildren<PlatformTile_CS>();
    }

    void FixedUpdate()
    {
        if (damaged)
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                if (tiles[i].getShouldFall() == false)
                {
                    return;
                }
            }

            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i].StartFalling();
            }

            damaged = false;
        }
    }

    public void damageAll()
    {
        if (damaged == false)
        {
            damaged = true;

            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i].Damage();
            }
        }
    }
}
