using UnityEngine;

/// <summary>
/// One episode of the Home carousel: a ShowItem_CS, tinted the same way to show its selection
/// state, with its name in each show and whether it is unlocked.
/// </summary>
public class EpisodeItem_CS : ShowItem_CS
{
    public string[] episodeNames;

    private bool unlocked;

    /// <summary>
    /// The first episode is always open; episode idx opens once episode idx - 1 of the same show
    /// is done, e.g. show 0, idx 2 reads "world_1_2_done".
    /// </summary>
    public void setShow(int show)
    {
        unlocked = idx == 0 || SaveData_CS.Instance.GetBool("world_" + (show + 1) + "_" + idx + "_done");
    }

    public bool getUnlocked()
    {
        return unlocked;
    }
}
