using System.Collections.Generic;
using Alsanor.Hex4;
using UnityEngine;

/// <summary>
/// The companion's skill button in a level: its icon and the ready marker.
/// </summary>
public class GameSkillView_UGUI : MonoBehaviour
{
    public GameObject skillObj;
    public GameObject skillReady;
    public bool _isEnergStorageComplete;
}

/// <summary>
/// The tutorial over the level's views: the step it shows.
/// </summary>
public class TutorialGameView_UGUI : MonoBehaviour
{
    public readonly List<GameTutorialConfig.GameTutorialInfo.TutorialStepInfo> steps = new List<GameTutorialConfig.GameTutorialInfo.TutorialStepInfo>();

    public void ShowTutorial(GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step)
    {
        steps.Add(step);
    }

    public void ClearTutorialSteps()
    {
        steps.Clear();
    }
}

/// <summary>
/// Shown when a treasure level is cleared.
/// </summary>
public class TreasureBoxLevelCompleted_UGUI : MonoBehaviour
{
}
