using DG.DeAudio;
using System;
using UnityEngine;

/// <summary>
/// Represents a sound that can be played to give some feedback to the player
/// </summary>
[Serializable]
public class Sound
{
    /// <summary>
    /// Clip defaults to the FX audio group.
    /// </summary>
    public DeAudioClipData Clip = new DeAudioClipData(DeAudioGroupId.FX, false);   // Sound settings
    public bool IsLocked { get; set; }                                           // When true, this sounds bypasses LockDuration
    public bool SingleInstance = false;                                          // Should only one sound be allowed to play at the same time

    /// <summary>
    /// The tooltip states this value is ignored when SingleInstance is checked.
    /// </summary>
    [ConditionalHide("SingleInstance", true, Inverse = true)]
    [Tooltip("Forbid to play again this sound if it has been started less than LockDuration seconds ago.\n" +
            "It will be ignored if SingleInstance is checked.")]
    public float LockDuration = 0.25f;                                           // Min elapsed time (s) before being able to play this sound again
    /// <summary>
    /// Per the field comment, 0.5 gives a pitch between 0.75 and 1.25. The 0..2 range keeps the
    /// lowest pitch at 0 or above.
    /// </summary>
    [Range(0.0f, 2.0f)]
    public float PitchVariation = 0.0f;                                          // +/- this/2 from '1.0' pitch will be applied (actual pitch is calculated from this value when launching the function).
}
