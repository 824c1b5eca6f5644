using UnityEngine;

/// <summary>
/// Asks friends for hearts; the shop's heart list opens it.
/// </summary>
public class FriendAskHeartView_UGUI : MonoBehaviour
{
}
