using UnityEngine;

/// <summary>
/// Posts the game's sound events to Wwise; kept across scenes and made on first use.
/// </summary>
public class SoundManager_CS : MonoBehaviour
{
    private static SoundManager_CS instance;

    public static SoundManager_CS Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SoundManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SoundManager_CS>();
            }
            return instance;
        }
    }

    public void PostEvent(string eventName, GameObject source)
    {
        AkSoundEngine.PostEvent(eventName, source);
    }

    public void SetRTPCValue(string rtpcName, float value, GameObject source)
    {
        AkSoundEngine.SetRTPCValue(rtpcName, value, source);
    }

    /// <summary>
    /// Menu and HUD sounds have no place in the level, so they are posted on this object.
    /// </summary>
    public void UiSoundEvent(string eventName)
    {
        AkSoundEngine.PostEvent(eventName, gameObject);
    }

    public void TutorialSoundEvent(string eventName)
    {
        AkSoundEngine.PostEvent(eventName, gameObject);
    }
}
