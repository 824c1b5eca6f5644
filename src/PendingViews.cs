using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Placeholders for first-commit views that other issues bring into the build, with only the members their
// callers use, so those callers build. Delete each line when its own file (src/<View>.cs) comes into the build.
public class GameMenuView_UGUI : MonoBehaviour { }
public class GameTaskView_UGUI : MonoBehaviour { }
public class StoryView_UGUI : MonoBehaviour { }
public class UITutorialView_UGUI : MonoBehaviour { public static bool isTutorial { get; private set; } }
public class ContinueView_UGUI : MonoBehaviour { }
public class VictoryView_UGUI : MonoBehaviour { }
public class BoostEffectView_UGUI : MonoBehaviour { }

public class GameHudView_UGUI : MonoBehaviour
{
    public List<Text> GetConditionTxList() { return new List<Text>(); }

    public void PlayFlyBirdAnimation(float seconds) { }

    public Vector3 GetFlyBirdWorldPosition() { return transform.position; }
}
