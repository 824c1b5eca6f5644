using UnityEngine;

/// <summary>
/// The share view; the function locker keeps it closed.
/// </summary>
public class Share_UGUI : MonoBehaviour
{
}
