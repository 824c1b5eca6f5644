using UnityEngine;

/// <summary>
/// The event scene; the mission map returns to it.
/// </summary>
public class EventSceenView_UGUI : MonoBehaviour
{
}
