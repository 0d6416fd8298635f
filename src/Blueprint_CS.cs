/*
 * Tracks one collectible blueprint per level using two save flags. One is a permanent flag keyed
 * by world, level and blueprint number. The other has a "_checkpoint" suffix and records a pickup
 * made before a checkpoint was reached. SetBlueprintFirst clears the checkpoint flag, while
 * SetBlueprintByCheckPoint reads it; either one dims the sprite when the blueprint already counts.
 * Getted marks the pickup in memory, CheckPoint copies it into the checkpoint flag, and EndLevel
 * promotes either a live pickup or the checkpoint flag into the permanent flag.
 */
using UnityEngine;

public class Blueprint_CS : MonoBehaviour
{
    public Transform particles;

    /// <summary>
    /// True only after Getted in the current run; nothing else sets it, and no method here clears
    /// it.
    /// </summary>
    private bool getted;
    public int blueprintNumber;
    /// <summary>
    /// Cached value of the permanent save flag; once true, EndLevel and CheckPoint write nothing
    /// more.
    /// </summary>
    private bool alreadyGetted;
    private bool alreadyGettedCheckpoint;

    private LevelController_CS levelController;
    private SpriteRenderer sprite;
    private bool saved;

    // Use this for initialization
    void Start()
    {
        // Each entry point resolves these references lazily, so either Start or a Set method can
        // run first.
        if (levelController == null)
        {
            levelController = FindObjectOfType<LevelController_CS>();
        }
        if (sprite == null)
        {
            sprite = GetComponentInChildren<SpriteRenderer>();
        }
    }

    public void SetBlueprintFirst()
    {
        if (levelController == null)
        {
            levelController = FindObjectOfType<LevelController_CS>();
        }
        if (sprite == null)
        {
            sprite = GetComponentInChildren<SpriteRenderer>();
        }
        
        // check if blueprint is already collected
        alreadyGetted = SaveData_CS.Instance.GetBool("world_" + levelController.world + "_" + levelController.level + "_blueprint_" + blueprintNumber);
        // Clears the checkpoint flag, so a pickup recorded for an earlier checkpoint does not
        // count on a fresh start.
        SaveData_CS.Instance.SetBool("world_" + levelController.world + "_" + levelController.level + "_blueprint_" + blueprintNumber + "_checkpoint", false);

        if (alreadyGetted)
        {
            // Alpha 0.4 greys out a blueprint that is already collected; it still remains in the
            // scene.
            sprite.color = new Color(1, 1, 1, 0.4f);
        }
    }
    
    public void SetBlueprintByCheckPoint()
    {
        if (levelController == null)
        {
            levelController = FindObjectOfType<LevelController_CS>();
        }
        if (sprite == null)
        {
            sprite = GetComponentInChildren<SpriteRenderer>();
        }

        // check if blueprint is already collected
        alreadyGetted = SaveData_CS.Instance.GetBool("world_" + levelController.world + "_" + levelController.level + "_blueprint_" + blueprintNumber);
        alreadyGettedCheckpoint = SaveData_CS.Instance.GetBool("world_" + levelController.world + "_" + levelController.level + "_blueprint_" + blueprintNumber + "_checkpoint");

        // A checkpoint pickup dims the sprite just as a saved one does.
        if (alreadyGetted || alreadyGettedCheckpoint)
        {
            sprite.color = new Color(1, 1, 1, 0.4f);
        }
    }

    public void EndLevel()
    {
        if (alreadyGetted == false)
        {
            // A checkpoint pickup is promoted even if the blueprint was not touched again after
            // respawning.
            if (getted || alreadyGettedCheckpoint)
            {
                alreadyGetted = true;
                SaveData_CS.Instance.SetBool("world_" + levelController.world + "_" + levelController.level + "_blueprint_" + blueprintNumber, true);
            }
        }
    }

    public void CheckPoint()
    {
        // Writes at most once, and never when the permanent flag is already set.
        if (alreadyGetted == false && alreadyGettedCheckpoint == false)
        {
            if (getted)
            {
                alreadyGettedCheckpoint = true;
                SaveData_CS.Instance.SetBool("world_" + levelController.world + "_" + levelController.level + "_blueprint_" + blueprintNumber + "_checkpoint", true);
            }
        }
    }

    /// <summary>
    /// Reports saved or checkpoint state; the pickup in the current run is reported by IsUsed
    /// instead.
    /// </summary>
    public bool AlreadyGetted()
    {
        if(alreadyGetted || alreadyGettedCheckpoint)
            return true;
        return false;
    }

    public int GetBlueprintNumber()
    {
        return blueprintNumber;
    }

    public bool IsUsed()
    {
        return getted;
    }
    
    public void Getted()
    {
        getted = true;
        // The particles are reparented before Destroy so that they outlive this object and can
        // play.
        particles.SetParent(transform.parent);
        particles.gameObject.SetActive(true);
        Destroy(gameObject);
    }
}
