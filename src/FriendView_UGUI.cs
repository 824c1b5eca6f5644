using UnityEngine;

/// <summary>
/// The friend list; the map screens open it.
/// </summary>
public class FriendView_UGUI : MonoBehaviour
{
}
