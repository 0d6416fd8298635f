using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game-wide state kept across scenes and made on first use: build settings, the last played
/// show and episode, level starts and the totals read from the save.
/// </summary>
public class GameController_CS : MonoBehaviour
{
    private static GameController_CS instance;

    public bool publisherDemo;
    public string userCode = "";

    /// <summary>
    /// Home offers two shows of three episodes each.
    /// </summary>
    private int showsCount = 2;
    private int episodesCount = 3;

    private bool levelFirstStart = true;

    public static GameController_CS Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("GameController");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GameController_CS>();
            }
            return instance;
        }
    }

    public bool IsPublisherDemo()
    {
        return publisherDemo;
    }

    public string getUserCode()
    {
        return userCode;
    }

    public int getLastPlayedShow()
    {
        return SaveData_CS.Instance.GetInt("lastPlayedShow" + userCode);
    }

    public int getLastPlayedEpisode()
    {
        return SaveData_CS.Instance.GetInt("lastPlayedEpisode" + userCode);
    }

    public void setLastPlayedShow(int show)
    {
        SaveData_CS.Instance.SetInt("lastPlayedShow" + userCode, show);
    }

    /// <summary>
    /// Show and episode are 1-based: StartLevel(1, 2) loads "Level1_2" from its first checkpoint.
    /// </summary>
    public void StartLevel(int show, int episode)
    {
        SaveData_CS.Instance.SetInt("checkpoint", 0);
        levelFirstStart = true;
        SceneManager.LoadScene("Level" + show + "_" + episode);
    }

    public bool LevelFirstStart()
    {
        return levelFirstStart;
    }

    public void SetLevelStarted()
    {
        levelFirstStart = false;
    }

    public bool getTutorialDone(int idx)
    {
        LevelController_CS level = FindObjectOfType<LevelController_CS>();
        return SaveData_CS.Instance.GetBool("world_" + level.world + "_" + level.level + "_tutorial_" + idx);
    }

    public int getBllueprints()
    {
        int total = 0;
        for (int show = 1; show <= showsCount; show++)
        {
            for (int episode = 1; episode <= episodesCount; episode++)
            {
                total += SaveData_CS.Instance.GetInt("world_" + show + "_" + episode + "_blueprints");
            }
        }
        return total;
    }
}
