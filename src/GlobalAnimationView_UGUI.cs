using UnityEngine;

/// <summary>
/// The overlay for animations over every screen; opened once start-up has synced.
/// </summary>
public class GlobalAnimationView_UGUI : MonoBehaviour
{
}
