/*
 * Fills one power's icon every frame from the LevelController_CS percentages for power idx.
 * setLevel must be called before the first Update, because levelCtr is read without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerItem_CS : MonoBehaviour
{
    public Image loaded;

    public bool hasDuration;

    public int idx;

    private PlayerController_CS player;

    private LevelController_CS levelCtr;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Powers without a duration always show their cooldown. The others show remaining duration
        // while it is above zero, then fall back to cooldown.
        if (hasDuration == false)
        {
            loaded.fillAmount = levelCtr.getPowerCooldownPercentage(idx);
        }
        else
        {
            if (levelCtr.getPowerDurationPercentage(idx) > 0)
            {
                loaded.fillAmount = levelCtr.getPowerDurationPercentage(idx);
            }
            else
            {
                loaded.fillAmount = levelCtr.getPowerCooldownPercentage(idx);
            }
        }
    }

    public void setPlayer(PlayerController_CS pl)
    {
        player = pl;
    }

    public void setLevel(LevelController_CS lv)
    {
        levelCtr = lv;
    }
}
