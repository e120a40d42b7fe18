using System;
using UnityEngine;

/// <summary>
/// A sound with the ranges its pitch and volume are picked from, and where it plays.
/// </summary>
[Serializable]
public class AudioClipsGroup
{
    public AudioClip sound;
    public float minPitch = 1f;
    public float maxPitch = 1f;
    public float minVolume = 1f;
    public float maxVolume = 1f;
    public Vector3 position;
}
