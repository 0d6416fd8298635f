/*
 * Builds a row of heart images once a LevelController_CS is found, then shows health by giving the
 * first hp hearts a full sprite and the rest an empty one. searchLevel retries every second,
 * clones heartBase for each heart beyond the first, and finally calls setHealth with the maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HealthManager_CS : MonoBehaviour
{
    private PlayerController_CS player;

    public Image[] hearts;

    public GameObject heartBase;
    public float heartOffset;
    public float heartOffsetY;

    public Sprite fullHeart;
    public Sprite emptyHeart;

    private LevelController_CS levelControl;

    // Use this for initialization
    void Start()
    {
        searchLevel();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setPlayer(PlayerController_CS pl)
    {
        player = pl;
    }

    void searchLevel()
    {
        levelControl = FindObjectOfType<LevelController_CS>();

        if (levelControl == null)
        {
            Invoke("searchLevel", 1f);
            return;
        }

        int maxHp = levelControl.getPlayerMaxHealth();

        // Replaces any array set in the Inspector, with heartBase's own Image as heart 0.
        // getPlayerMaxHealth must return at least 1, because slot 0 is written unconditionally.
        hearts = new Image[maxHp];

        hearts[0] = heartBase.GetComponent<Image>();

        for (int i = 1; i < maxHp; i++)
        {
            GameObject go = Instantiate(heartBase);
            go.transform.SetParent(transform, false);

            // Each clone is shifted right of the base: with base x 0 and heartOffset 40, three
            // hearts sit at x 0, 40 and 80.
            go.transform.localPosition = new Vector3(heartBase.transform.localPosition.x + (i * heartOffset), go.transform.localPosition.y, go.transform.localPosition.z);

            hearts[i] = go.GetComponent<Image>();
        }

        setHealth(maxHp);
    }

    /// <summary>
    /// An hp above the heart count marks every heart full, and an hp of 0 or less marks every heart
    /// empty.
    /// </summary>
    public void setHealth(int hp)
    {
        for (int i = 0; i < hearts.Length; i++)
        {
            if (i < hp)
            {
                hearts[i].sprite = fullHeart;
            }
            else
            {
                hearts[i].sprite = emptyHeart;
            }
        }
    }
}
