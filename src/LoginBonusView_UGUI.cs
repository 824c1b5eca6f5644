using UnityEngine;

/// <summary>
/// The daily login bonus; the level-start screen opens it once a new day.
/// </summary>
public class LoginBonusView_UGUI : MonoBehaviour
{
}
