/*
 * Plays the checkpoint animation and sound once per activation. CheckpointAnimationEndEvent clears
 * the animator flag so the checkpoint can play again. GetIndex exposes the configured index.
 */
using UnityEngine;

public class Checkpoint_CS : MonoBehaviour
{
    private Animator checkpointAnimator;

    public int index;

    // sounds
    private string soundCheckpoint = "Play_fx_checkpoint";

    // Use this for initialization
    void Start()
    {
        checkpointAnimator = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CheckpointAnimation()
    {
        // The animator bool works as a guard, so repeated calls during playback do nothing.
        if (checkpointAnimator.GetBool("checkpoint") == false)
        {
            checkpointAnimator.SetBool("checkpoint", true);
            SoundManager_CS.Instance.SetRTPCValue("player_distance", 10f, this.gameObject);
            SoundManager_CS.Instance.PostEvent(soundCheckpoint, this.gameObject);
        }
    }

    public void CheckpointAnimationEndEvent()
    {
        // Clearing the bool re-arms CheckpointAnimation for the next activation.
        checkpointAnimator.SetBool("checkpoint", false);
    }

    public int GetIndex()
    {
        return index;
    }
}
