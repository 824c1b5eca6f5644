using UnityEngine;

/// <summary>
/// Plays a frame-by-frame effect; its frames are art, which is blank here, so there is nothing to step.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    public void Play()
    {
    }
}
