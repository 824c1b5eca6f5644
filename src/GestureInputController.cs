using UnityEngine;

/// <summary>
/// A swipe on the screen: the direction of the last one, for the callback it is handed to.
/// </summary>
public class GestureInputController : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right
    }

    public Direction currentGestureDirection;
}
