/*
 * Tracks one collectible coin across a level run with two saved flags keyed by world, level and
 * coinNumber: a permanent flag and a checkpoint flag. A setup method reads the flags and dims
 * coins collected earlier. Getted marks a pickup and destroys the coin. CheckPoint stores a pickup
 * as the checkpoint flag, and EndLevel promotes either kind to the permanent flag.
 */
using UnityEngine;

public class Coin_CS : MonoBehaviour {
    public Transform particles;
    /// <summary>
    /// True once the player picks the coin up during the current play session; only Getted sets it.
    /// </summary>
    private bool getted = false;
    public int coinNumber = 0;
    /// <summary>
    /// Mirrors the permanent save flag, e.g. key "world_1_2_coin_3" for world 1, level 2, coin 3.
    /// </summary>
    private bool alreadyGetted;
    /// <summary>
    /// Mirrors the checkpoint save flag, whose key is the permanent key plus "_checkpoint".
    /// </summary>
    private bool alreadyGettedCheckpoint;
    private LevelController_CS levelController;

    private SpriteRenderer sprite;
    private bool saved;

    void Start() {
        if (levelController == null) {
            levelController = FindObjectOfType<LevelController_CS>();
        }

        if (sprite == null) {
            sprite = GetComponentInChildren<SpriteRenderer>();
        }
    }

    /// <summary>
    /// Setup for a fresh start of the level: it reads the permanent flag and clears any checkpoint
    /// flag from an earlier attempt, so a pickup made before a checkpoint in a previous run does
    /// not carry over.
    /// </summary>
    public void SetCoinFirst() {
        if (levelController == null) {
            levelController = FindObjectOfType<LevelController_CS>();
        }

        if (sprite == null) {
            sprite = GetComponentInChildren<SpriteRenderer>();
        }

        alreadyGetted = SaveData_CS.Instance.GetBool("world_" + levelController.world + "_" + levelController.level + "_coin_" + coinNumber);
        SaveData_CS.Instance.SetBool("world_" + levelController.world + "_" + levelController.level + "_coin_" + coinNumber + "_checkpoint", false);

        // Collected coins stay in the level but are drawn at 40% alpha.
        if(alreadyGetted) {
            sprite.color = new Color(1, 1, 1, 0.4f);
        }
    }

    /// <summary>
    /// Setup when resuming from a checkpoint: both flags are read, so a coin taken before the
    /// checkpoint shows as collected without yet being written as permanent.
    /// </summary>
    public void SetCoinByCheckPoint() {
        if (levelController == null) {
            levelController = FindObjectOfType<LevelController_CS>();
        }

        if (sprite == null) {
            sprite = GetComponentInChildren<SpriteRenderer>();
        }

        alreadyGetted = SaveData_CS.Instance.GetBool("world_" + levelController.world + "_" + levelController.level + "_coin_" + coinNumber);
        alreadyGettedCheckpoint = SaveData_CS.Instance.GetBool("world_" + levelController.world + "_" + levelController.level + "_coin_" + coinNumber + "_checkpoint");

        if (alreadyGetted || alreadyGettedCheckpoint) {
            sprite.color = new Color(1, 1, 1, 0.4f);
        }
    }

    /// <summary>
    /// Writes the permanent flag if the coin was picked up in this run or before the last
    /// checkpoint; a coin that is already permanent is left untouched.
    /// </summary>
    public void EndLevel() {
        if (!alreadyGetted) {
            if (getted || alreadyGettedCheckpoint) {
                alreadyGetted = true;
                SaveData_CS.Instance.SetBool("world_" + levelController.world + "_" + levelController.level + "_coin_" + coinNumber, true);
            }
        }
    }

    /// <summary>
    /// Records a pickup made since the last checkpoint so that respawning there keeps it; does
    /// nothing if either flag is already set.
    /// </summary>
    public void CheckPoint() {
        if (!alreadyGetted && !alreadyGettedCheckpoint) {
            if(getted) {
                alreadyGettedCheckpoint = true;
                SaveData_CS.Instance.SetBool("world_" + levelController.world + "_" + levelController.level + "_coin_" + coinNumber + "_checkpoint", true);
            }
        }
    }

    public bool AlreadyGetted() {
        if(alreadyGetted || alreadyGettedCheckpoint) {
            return true;
        }

        return false;
    }
    public int GetCoinNumber() {
        return coinNumber;
    }

    public bool IsUsed() {
        return getted;
    }

    public void Getted() {
        getted = true;

        // Picking up a coin that was already recorded plays its particles in half-transparent
        // white instead of their default colour.
        if(alreadyGetted || alreadyGettedCheckpoint) {
            ParticleSystem particleSystem = particles.GetComponentInChildren<ParticleSystem>();
            ParticleSystem.MainModule mainModule = particleSystem.main;
            mainModule.startColor = new ParticleSystem.MinMaxGradient(new Color(1, 1, 1, 0.5f));
        }

        // The particles are moved to the coin's parent before the coin is destroyed, so they
        // outlive it.
        particles.SetParent(transform.parent);
        particles.gameObject.SetActive(true);

        Destroy(gameObject);
    }
}
