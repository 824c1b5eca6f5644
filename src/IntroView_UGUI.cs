using UnityEngine;

/// <summary>
/// The title shown while the game loads; closed when the game starts.
/// </summary>
public class IntroView_UGUI : MonoBehaviour
{
}
