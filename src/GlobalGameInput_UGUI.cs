using UnityEngine;

/// <summary>
/// The overlay that takes input over every screen; opened once start-up has synced.
/// </summary>
public class GlobalGameInput_UGUI : MonoBehaviour
{
}
