using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Copy of AudioSource "hardware" properties that can be captured
/// from existing sources and applied to others.
/// </summary>
public class AudioSourcePresetData:BaseData
{
    // Mandatory:
    public int priority;

    // Optional (use defaults or initialize to something more appropriate):
    public string sound = string.Empty;
    /// <summary>
    /// These defaults apply whenever a config row leaves the field out.
    /// </summary>
    public float dopplerLevel = 1f;
    public AudioRolloffMode rolloff = AudioRolloffMode.Linear;
    public float minDistance = 5f;
    public float maxDistance = 25f;
    public float pitch = 1f;
    public float panLevel = 1f;

    // Methods:
    public void Capture(AudioSource src)
    {
        // Capture and Apply copy the same seven properties. sound is neither captured nor applied.
        dopplerLevel = src.dopplerLevel;
        rolloff = src.rolloffMode;
        minDistance = src.minDistance;
        maxDistance = src.maxDistance;
        pitch = src.pitch;
        panLevel = src.panLevel;
        priority = src.priority;
    }

    public void Apply(AudioSource dest)
    {
        dest.dopplerLevel = dopplerLevel;
        dest.rolloffMode = rolloff;
        dest.minDistance = minDistance;
        dest.maxDistance = maxDistance;
        dest.pitch = pitch;
        dest.panLevel = panLevel;
        dest.priority = priority;
    }
}
