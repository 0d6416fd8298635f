using UnityEngine;

/// <summary>
/// Saved game values over PlayerPrefs; bools are stored as 1/0 and unset keys read 0/false.
/// </summary>
public class SaveData_CS
{
    private static SaveData_CS instance;

    public static SaveData_CS Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveData_CS();
            }
            return instance;
        }
    }

    public int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
