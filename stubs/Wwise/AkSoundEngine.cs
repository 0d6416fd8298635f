// Stand-in for Wwise's AkSoundEngine: posted events are printed, RTPC values are kept; nothing is played.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The sound engine calls the scripts make.</summary>
public static class AkSoundEngine
{
    private static readonly Dictionary<(string, GameObject), float> rtpcValues = new Dictionary<(string, GameObject), float>();
    private static uint lastPlayingId;

    static AkSoundEngine()
    {
        EngineHost.OnReset += () =>
        {
            rtpcValues.Clear();
            lastPlayingId = 0;
        };
    }

    /// <summary>Prints "[sound] NAME (OBJECTNAME)" and returns a new playing id.</summary>
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        string objectName = gameObject != null ? gameObject.name : "null";
        EngineHost.Output("[sound] " + eventName + " (" + objectName + ")");
        return ++lastPlayingId;
    }

    /// <summary>Keeps the game parameter's value for this object.</summary>
    public static void SetRTPCValue(string name, float value, GameObject gameObject)
    {
        rtpcValues[(name, gameObject)] = value;
    }
}
