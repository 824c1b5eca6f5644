using UnityEngine;

/// <summary>
/// The mailbox; the map screens open it.
/// </summary>
public class MailView_UGUI : MonoBehaviour
{
}
