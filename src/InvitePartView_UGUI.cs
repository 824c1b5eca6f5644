using UnityEngine;

/// <summary>
/// The friend invite; FunctionLocker names it.
/// </summary>
public class InvitePartView_UGUI : MonoBehaviour
{
}
