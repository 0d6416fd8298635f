using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One episode of the Home carousel: its name in each show, whether it is unlocked, and its
/// background tinted grey or white to show its selection state.
/// </summary>
public class EpisodeItem_CS : MonoBehaviour
{
    public int idx;
    public string[] episodeNames;
    public Image bg;

    private bool unlocked;
    private bool first = true;
    public float shortTimeLapseMove = 0.2f;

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

    public void setSelected(bool selected)
    {
        // The first call applies the colour at once, later ones fade as ShowItem_CS does.
        float duration = first ? 0.0f : shortTimeLapseMove * 0.9f;
        first = false;

        if (!selected)
        {
            bg.DOColor(new Color32(120, 120, 120, 255), duration).SetEase(Ease.OutCirc);
        }
        else
        {
            bg.DOColor(new Color32(255, 255, 255, 255), duration).SetEase(Ease.OutCirc);
        }
    }
}
