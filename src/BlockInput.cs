using UnityEngine;

/// <summary>
/// Blocks the UI's input for a while, so that a tap cannot start an action twice. No input device exists
/// here: the lock records until when input is blocked.
/// </summary>
public class BlockInput
{
    public static readonly BlockInput Instance = new BlockInput();

    public float lockedUntil { get; private set; }

    public void LockUI(float seconds)
    {
        lockedUntil = Mathf.Max(lockedUntil, Time.time + seconds);
    }
}
