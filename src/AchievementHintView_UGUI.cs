using UnityEngine;

/// <summary>
/// The popup the achievement mediator opens for achievements that have just reached their goal.
/// </summary>
public class AchievementHintView_UGUI : MonoBehaviour
{
}
