using UnityEngine;

/// <summary>
/// The loading screen opened while a level starts. Its own code is not in the source; nothing here
/// closes it.
/// </summary>
public class LoadingLevelView_UGUI : MonoBehaviour { }
